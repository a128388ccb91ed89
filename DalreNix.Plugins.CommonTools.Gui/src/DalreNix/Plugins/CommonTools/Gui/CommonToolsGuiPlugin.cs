/*
 * Plugs the common tools into the gui. It registers the views and wizards opened for functions,
 * text documents, links and the import and export objects. It also registers the chart property
 * pages, the project tree presenters and a context menu that generates data in a series. Activate
 * adds a time navigator at the bottom and a chart legend at the right, then follows changes of the
 * active document view. On each change it hands the active view to the navigator when it is time
 * navigable, and its chart to the legend when it is a chart view. Deactivate drops that
 * subscription and removes both tool windows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Controls.Swf;
using ObraZo.Controls.Swf.Charting;
using ObraZo.Controls.Swf.Charting.Series;
using ObraZo.Functions;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using DalreNix.Plugins.CommonTools.Functions;
using DalreNix.Plugins.CommonTools.Gui.Forms;
using DalreNix.Plugins.CommonTools.Gui.Forms.Charting;
using DalreNix.Plugins.CommonTools.Gui.Forms.Functions;
using DalreNix.Plugins.CommonTools.Gui.Properties;
using DalreNix.Plugins.Series.Forms;
using DalreNix.Plugins.Series.Forms.GridProperties;
using log4net;
using Mono.Addins;

namespace DalreNix.Plugins.CommonTools.Gui
{
    /// <summary>
    /// Gui of the common tools: views of functions, time series, text documents and web links,
    /// the wizards of the time series, project import and export, the time navigator and chart
    /// legend tool windows for the active view, chart property pages and the generate data menu
    /// of time series.
    /// </summary>
    [Extension(typeof(IPlugin))]
    public class CommonToolsGuiPlugin : GuiPlugin
    {
        /// <summary>
        /// Only the generate data wizard writes to this log, recording the message of any exception
        /// it throws.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(CommonToolsGuiPlugin));

        /// <summary>
        /// Both tool windows are kept across Deactivate and Activate. Each is recreated only once
        /// it has been disposed.
        /// </summary>
        private TimeSeriesNavigator timeSeriesNavigator;
        private ChartLegendView chartLegendView;

        public override string Name
        {
            get { return "CommonToolsGuiPlugin"; }
        }

        public override string DisplayName
        {
            get { return Resources.CommonToolsGuiPlugin_DisplayName_DalreNix_Common_Tools_Plugin__UI_; }
        }

        public override string Description
        {
            get { return Resources.CommonToolsGuiPlugin_DisplayName_DalreNix_Common_Tools_Plugin__UI_; }
        }

        public override string FileFormatVersion
        {
            get { return "1.1.0.0"; }
        }

        public override void Activate()
        {
            InitializeTimeSeriesNavigationControl();
            InitializeChartLegendView();
            // On the first activation the legend does not exist yet when the navigator's
            // initialization updates the tool windows. It therefore gets the active chart only at
            // the next change of the active view.
            Gui.DocumentViews.ActiveViewChanged += DocumentViewsActiveViewChanged;
            base.Activate();
        }

        public override void Deactivate()
        {
            Gui.DocumentViews.ActiveViewChanged -= DocumentViewsActiveViewChanged;
            // the tool windows go; Activate adds them again
            Gui.ToolWindowViews.Remove(timeSeriesNavigator);
            Gui.ToolWindowViews.Remove(chartLegendView);
            base.Deactivate();
        }

        public override IEnumerable<ViewInfo> GetViewInfoObjects()
        {
            // Function views are titled with the function's name.
            yield return new ViewInfo<IFunction, MultipleFunctionView>
                             {
                                 Description = Resources.MultipleFunctionView_MultipleFunctionView_Function_view,
                                 Image = Resources.TimeSeries,
                                 GetViewName = (v, o) => o.Name
                             };
            yield return new ViewInfo<TextDocument, TextDocumentView>
                             {
                                 Description = Resources.CommonToolsGuiPlugin_GetViewInfoObjects_Text_editor,
                                 Image = Resources.TextDocument,
                                 GetViewName = (v, o) => o.Name
                             };
            yield return new ViewInfo<Url, UrlView>
                             {
                                 Description = Resources.CommonToolsGuiPlugin_GetViewInfoObjects_Browser,
                                 GetViewName = (v, o) => o.Name
                             };
            yield return new ViewInfo<TimeSeriesCsvFileImporter, TimeSeriesCsvImportWizard>
                             {
                                 Description = Resources.TimeSeriesCsvImportWizard_TimeSeriesCsvImportWizard_CSV_files
                             };
            // The import dialog takes its file filter from the importer it is opened for, right
            // after it is created.
            yield return new ViewInfo<ProjectImporter, ImportProjectFolderWizardDialog>
                             {
                                 Description = Resources.ImportProjectFolderWizardDialog_ImportProjectFolderWizardDialog_Import_project,
                                 AfterCreate = (v, o) => v.FileFilter = o.FileFilter
                             };
            yield return new ViewInfo<ProjectItemExporter, ExportProjectFolderWizardDialog>
                             {
                                 Description = Resources.CommonToolsGuiPlugin_GetViewInfoObjects_Export_from_project
                             };
        }

        /// <summary>
        /// Charts, their axes and series are shown through the chart property pages.
        /// </summary>
        public override IEnumerable<PropertyInfo> GetPropertyInfos()
        {
            yield return new PropertyInfo { ObjectType = typeof(IChart), PropertyType = typeof(ChartProperties) };
            yield return new PropertyInfo { ObjectType = typeof(IChartSeries), PropertyType = typeof(ChartSeriesProperties) };
            yield return new PropertyInfo { ObjectType = typeof(IAreaChartSeries), PropertyType = typeof(AreaChartSeriesProperties) };
        }

        public override IEnumerable<ITreeNodePresenter> GetProjectTreeViewNodePresenters()
        {
            // The function presenter is given this plugin.
            yield return new FunctionNodePresenter { GuiPlugin = this };
            yield return new TextDocumentFromFileNodePresenter();
        }

        /// <summary>
        /// Generate data in series, for a time series (or a function without arguments) that is
        /// not linked to another's; enabled for a single argument.
        /// </summary>
        public override IMenuItem GetContextMenu(object sender, object data)
        {
            // Only tree nodes supply a data item, so for any other sender the linked check is
            // skipped.
            var dataItem = sender is ITreeNode ? ((ITreeNode) sender).Tag as IDataItem : null;
            var function = data as IFunction;
            // Non-functions, variables and functions behind a linked data item get no menu.
            if (function == null || function is IVariable || (dataItem != null && dataItem.IsLinked))
            {
                return null;
            }
            // A function whose first argument is not a time gets no menu. A function without
            // arguments passes this check and gets a disabled item below.
            if (function.Arguments.Count > 0 && function.Arguments[0].ValueType != typeof(DateTime))
            {
                return null;
            }

            var menuItem = new ToolStripMenuItem(Resources.CommonToolsGuiPlugin_CommonToolsGuiPlugin_Generate_Data_in_Series___, Resources.GenerateData,
                                                 (s, e) => ShowGenerateDataSeriesWizard(function))
                               {
                                   Enabled = function.Arguments.Count == 1 && function.Components.Count > 0
                               };
            var contextMenu = new ContextMenuStrip();
            contextMenu.Items.Add(menuItem);
            return new MenuItemContextMenuStripAdapter(contextMenu);
        }

        public void InitializeTimeSeriesNavigationControl()
        {
            // The navigator from an earlier activation is added again, unless it was disposed, in
            // which case a new one is made.
            if (timeSeriesNavigator == null || timeSeriesNavigator.IsDisposed)
            {
                timeSeriesNavigator = new TimeSeriesNavigator { JumpToLast = true };
            }
            Gui.ToolWindowViews.Add(timeSeriesNavigator, ViewLocation.Bottom);
            // Hands the current active view to the navigator right away instead of waiting for a
            // change.
            UpdateToolWindowsForActiveView();
        }

        public void InitializeChartLegendView()
        {
            if (chartLegendView == null || chartLegendView.IsDisposed)
            {
                chartLegendView = new ChartLegendView(this);
            }
            // The title is set every time, including on a legend kept from an earlier activation.
            chartLegendView.Text = Resources.CommonToolsGuiPlugin_InitializeChartLegendView_Chart;
            Gui.ToolWindowViews.Add(chartLegendView, ViewLocation.Right);
        }

        /// <summary>
        /// Fills the function from a start with an interval (for times: today in steps of ten
        /// minutes) with a constant per component.
        /// </summary>
        private static void ShowGenerateDataSeriesWizard(IFunction function)
        {
            // The menu is enabled only for one argument, so Arguments[0] exists here.
            var argument = function.Arguments[0];
            try
            {
                using (var wizard = new GenerateDataSeriesWizard(function, argument))
                {
                    // Only a time argument gets presets: today from midnight to the next midnight
                    // in steps of ten minutes, which is 144 steps, filled with the first
                    // component's default value.
                    if (argument.ValueType == typeof(DateTime))
                    {
                        wizard.StartValue = DateTime.Today;
                        wizard.EndValue = DateTime.Today.AddDays(1);
                        wizard.IntervalValue = new TimeSpan(0, 10, 0);
                        wizard.Value = function.Components[0].DefaultValue;
                    }
                    wizard.ShowDialog();
                }
            }
            catch (Exception exception)
            {
                // A failure of the wizard is logged by its message only and is not shown to the
                // user.
                log.Error(exception.Message);
            }
        }

        private void DocumentViewsActiveViewChanged(object sender, EventArgs e)
        {
            UpdateToolWindowsForActiveView();
        }

        private void UpdateToolWindowsForActiveView()
        {
            var activeView = Gui.DocumentViews.ActiveView;
            if (timeSeriesNavigator != null && !timeSeriesNavigator.IsDisposed)
            {
                // With no active view, or one that is not time navigable, the navigator is
                // cleared.
                timeSeriesNavigator.Data = activeView as ITimeNavigatable;
            }
            if (chartLegendView != null && !chartLegendView.IsDisposed)
            {
                var chartView = activeView as IChartView;
                // The legend is cleared in the same way unless the active view is a chart view.
                chartLegendView.Data = chartView != null ? chartView.Chart : null;
            }
        }
    }
}
