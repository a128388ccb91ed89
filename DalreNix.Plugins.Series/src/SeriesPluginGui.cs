/*
 * Keeps the time-series navigator and chart legend tool windows in step with the active document
 * view and the current selection, and offers a context menu that generates data for functions
 * keyed by date/time. Activate starts a one-time background creation of a TableView, builds or
 * reuses the tool windows, syncs them to whatever view is already active, and then subscribes to
 * selection and active-view events. Deactivate and Dispose remove those same subscriptions. The
 * private ActiveView setter moves the drag-drop and map-layer handlers from the old view to the
 * new one, then recomputes which ITimeNavigatable the navigator shows. The static fields are
 * shared by every instance of this plugin GUI.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Controls.Swf;
using ObraZo.Controls.Swf.Charting;
using ObraZo.Controls.Swf.Table;
using ObraZo.Functions;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Workflow;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Shell.Gui;
using ObraZo.Shell.Gui.Swf;
using ObraZo.Units;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using DalreNix.Plugins.Series.Forms;
using DalreNix.Plugins.CommonTools.Gui.Forms.Charting;
using DalreNix.Plugins.CommonTools.Gui.Forms.Functions;
using DalreNix.Plugins.CommonTools.Gui.Properties;
using DalreNix.Plugins.SharpMapGis.Forms;
using GeoAPI.Extensions.Coverages;
using log4net;
using SharpMap;
using SharpMap.Layers;

namespace DalreNix.Plugins.Series
{
    public class SeriesPluginGui : PluginGuiBase<SeriesPluginGui>, IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(SeriesPluginGui));
        /// <summary>
        /// Shared by all instances and reused until disposed; Dispose clears the reference, so the
        /// next InitializeChartLegendView builds a new one.
        /// </summary>
        private static ChartLegendView chartLegendView;
        private TimeSeriesNavigator timeSeriesNavigator;
        private IView activeView;
        /// <summary>
        /// Set once InitializeTableView has run, and never reset here; Activate only sets IsActive
        /// itself after this is true.
        /// </summary>
        private static bool isInitialized;
        /// <summary>
        /// Created by InitializeTableView on a background thread and held in this static field
        /// until Dispose disposes it.
        /// </summary>
        private static TableView speedUpTableView;

        public SeriesPluginGui()
        {
            InitializeComponent();
        }

        public override void Activate()
        {
            if (!isInitialized)
            {
                // On the first activation, IsActive is set by this thread when InitializeTableView
                // finishes, not by Activate further down.
                var initializeTablesThread = new Thread(InitializeTableView) {Priority = ThreadPriority.BelowNormal};
                initializeTablesThread.Start();
            }

            InitializeFunctionTreeView();
            InitializeTimeSeriesNavigationControl();
            InitializeChartLegendView();

            // Syncs the tool windows to the view that is already active, because the handlers
            // subscribed below only react to later changes.
            if (Gui != null && Gui.DocumentViews != null && Gui.DocumentViews.ActiveView != null)
            {
                DocumentViewsActiveViewChanged(Gui, null);
            }

            Gui.SelectionChanged += GuiSelectionChanged;
            Gui.DocumentViews.ActiveViewChanged += DocumentViewsActiveViewChanged;
            // Tool-window changes use the same handler, which always reads
            // Gui.DocumentViews.ActiveView, whichever collection raised the event.
            Gui.ToolWindowViews.ActiveViewChanged += DocumentViewsActiveViewChanged;

            // activate only when initialization finished.
            if (isInitialized)
            {
                IsActive = true;
            }
        }

        public override void Deactivate()
        {
            // Removes exactly the three handlers that Activate adds.
            Gui.SelectionChanged -= GuiSelectionChanged;
            Gui.DocumentViews.ActiveViewChanged -= DocumentViewsActiveViewChanged;
            Gui.ToolWindowViews.ActiveViewChanged -= DocumentViewsActiveViewChanged;

            base.Deactivate();
        }

        #region IGuiPlugin members

        /// <summary>
        /// The menu is returned only for an IFunction that is not an IVariable, whose tree-node
        /// data item (if there is one) is an unlinked Output, and whose first argument (if there is
        /// one) holds DateTime values. For example, a function with arguments (DateTime, int) gets
        /// the menu, but with the item disabled.
        /// </summary>
        public override IMenuItem GetContextMenu(object sender, object data)
        {
            if (data is IFunction)
            {
                var function = (IFunction) data;

                if (function is IVariable)
                {
                    return null;
                }

                var node = sender as TreeNode;
                
                if (node != null && node.Tag is IDataItem)
                {
                    // only provide generate option for output functions which are not linked.
                    if (((IDataItem) node.Tag).Role != DataItemRole.Output)
                    {
                        return null;
                    }

                    if (((IDataItem) node.Tag).IsLinked)
                    {
                        return null;
                    }
                }

                if (function.Arguments.Count > 0 && function.Arguments[0].ValueType != typeof (DateTime))
                {
                    return null;
                }

                // The Tag carries the function to the click handler, which reads Arguments[0];
                // because the item is enabled only for exactly one argument, that handler is never
                // reached for a zero-argument function.
                generateDataInSeriesToolStripMenuItem.Tag = function;

                // only enable generate menu if we have a single argument function
                generateDataInSeriesToolStripMenuItem.Enabled = function.Arguments.Count == 1;

                // Each call wraps the same designer-built menu, so its item always reflects the
                // most recently queried function.
                return new MenuItemContextMenuStripAdapter(generateDataMenu);
            }

            return null;
        }

        public void InitializeTimeSeriesNavigationControl()
        {
            // A disposed navigator cannot be re-added, so a fresh one is built; JumpToLast is set
            // only on creation.
            if (timeSeriesNavigator == null || timeSeriesNavigator.IsDisposed)
            {
                timeSeriesNavigator = new TimeSeriesNavigator
                {
                    JumpToLast = true,
                };
            }

            Gui.ToolWindowViews.Add(timeSeriesNavigator);
            // Pushes the current view's navigable data into the navigator, which may be new.
            UpdateTimeSeriesNavigatorControlForActiveView();
        }

        public void InitializeFunctionTreeView()
        {
        }

        public void InitializeChartLegendView()
        {
            // The static legend survives across instances and is rebuilt only when it is missing
            // or disposed.
            if (chartLegendView == null || chartLegendView.IsDisposed)
            {
                chartLegendView = new ChartLegendView(this);
            }

            chartLegendView.Text = "Chart Contents";

            if (Gui.ToolWindowViews != null)
            {
                Gui.ToolWindowViews.Add(chartLegendView, ViewLocation.Right);
                Gui.ToolWindowViews.ActiveView = chartLegendView;
            }
        }

        [InvokeRequired]
        public void InitializeTableView()
        {
            // Guards against a second run, since Activate may start this method again before the
            // flag is set.
            if (isInitialized)
            {
                return;
            }

            // Construction failures are swallowed, so isInitialized and IsActive are still set and
            // activation completes.
            try
            {
                // do this in a new thread: no instant feedback is required when opening a table (as opposed to navigation toolbar etc)
                speedUpTableView = new TableView();
            }
            catch (Exception)
            {
                // don´t worry
            }
            isInitialized = true;
            IsActive = true;
        }

        #endregion

        /// <summary>
        /// Resolves the selection to a function: a data item is replaced by its Value, and a Map
        /// yields the Coverage of its first ICoverageLayer. For a map with layers [vector, coverage
        /// A, coverage B], A is chosen. Anything else is null unless it is itself an IFunction.
        /// </summary>
        private void GuiSelectionChanged(object sender, SelectedItemChangedEventArgs e)
        {
            var selection = Gui.Selection;

            // if selection is a dataitem - get its value ...
            if (selection is IDataItem)
            {
                selection = (selection as IDataItem).Value;
            }

            // if selection is a function - it is ours ...
            var function = selection as IFunction;

            var map = selection as Map;
            if (map != null)
            {
                foreach (var layer in map.Layers.OfType<ICoverageLayer>())
                {
                    function = layer.Coverage;
                    break;
                }
            }

            SetSelectedFunction(function);
        }

        /// <summary>
        /// The legend follows the first active IChartView and is cleared when there is none.
        /// </summary>
        private void UpdateChartLegendView()
        {
            if (chartLegendView == null)
            {
                return;
            }

            var chartView = Gui.DocumentViews.GetActiveViews<IChartView>().FirstOrDefault();

            if (chartView != null)
            {
                if (chartLegendView.Data != chartView.Data)
                {
                    chartLegendView.Data = chartView.Chart;
                }
            }
            else
            {
                chartLegendView.Data = null;
            }
        }

        private void SetSelectedFunction(IFunction function)
        {
            SetFunctionTreeView(function);
        }

        private void SetFunctionTreeView(IFunction function)
        {
        }

        private void SetTimeSeriesNavigationControlData(ITimeNavigatable timeNavigatable)
        {
            timeSeriesNavigator.Data = timeNavigatable;
        }

        /// <summary>
        /// Write-only; it is the single place where per-view subscriptions are moved.
        /// </summary>
        private IView ActiveView
        {
            set
            {
                // Re-assigning the same view is a no-op, which avoids subscribing the handlers
                // twice.
                if (activeView == value)
                {
                    return;
                }

                if (activeView != null)
                {
                    // The previous view must be a Control, or this cast throws.
                    var viewControl = (Control) activeView;
                    viewControl.DragOver -= ActiveView_DragOver;
                    viewControl.DragDrop -= ActiveView_DragDrop;

                    var mapView = activeView as MapView;
                    if (mapView != null)
                    {
                        var map = mapView.Map;
                        if (map != null && map.Layers != null)
                        {
                            // Detaches from the old map's layers so its later changes no longer
                            // update the navigator.
                            map.Layers.CollectionChanged -= mapViewLayersCollectionChanged;
                        }
                    }
                }

                activeView = value;

                if (activeView == null)
                {
                    // With no active view, the navigator is cleared and nothing new is subscribed.
                    SetTimeSeriesNavigationControlData(null);
                    return;
                }

                var view = activeView as MapView;

                if (view != null)
                {
                    MapView mapView = view;
                    Map map = mapView.Map;
                    if (map != null)
                    {
                        // Adding or removing layers can change what is navigable in time, so each
                        // layer change re-runs the navigator update.
                        map.Layers.CollectionChanged += mapViewLayersCollectionChanged;
                    }
                }

                var chartView = activeView as ChartView;
                // Drag handlers are attached only to ChartView. The unconditional detach above is
                // harmless for other views, because removing a handler that was never added does
                // nothing.
                if (chartView != null)
                {
                    var chart = chartView;
                    chart.DragOver += ActiveView_DragOver;
                    chart.DragDrop += ActiveView_DragDrop;
                }

                UpdateTimeSeriesNavigatorControlForActiveView();
            }
        }

        private void DocumentViewsActiveViewChanged(object sender, EventArgs e)
        {
            ActiveView = Gui.DocumentViews.ActiveView;
            UpdateChartLegendView();
        }

        private void mapViewLayersCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            UpdateTimeSeriesNavigatorControlForActiveView();
        }

        /// <summary>
        /// Priority: the active view itself if it is ITimeNavigatable, otherwise the first match
        /// found inside a composite view, otherwise null.
        /// </summary>
        private void UpdateTimeSeriesNavigatorControlForActiveView()
        {
            var timeNavigatable = activeView as ITimeNavigatable;

            if (timeNavigatable != null)
            {
                timeSeriesNavigator.Data = timeNavigatable;
                return;
            }

            var compositeView = activeView as ICompositeView;

            if (compositeView != null)
            {
                var view = compositeView;
                var timeNavigatableView = FindTimeNavigatableViewInChildViews(view);
                timeSeriesNavigator.Data = timeNavigatableView;
                return;
            }

            timeSeriesNavigator.Data = null;
        }

        /// <summary>
        /// Depth-first search. Direct children are checked first, and the first ITimeNavigatable
        /// wins, with a warning if several exist. Only then is each child searched in order. For
        /// children [table, composite[map]], where only the map is navigable, the map is found at
        /// the second level.
        /// </summary>
        private static ITimeNavigatable FindTimeNavigatableViewInChildViews(IView view)
        {
            var compositeView = view as ICompositeView;

            if (compositeView != null)
            {
                var timeNavigatableView = compositeView.ChildViews.OfType<ITimeNavigatable>();

                if (timeNavigatableView.Count() > 1)
                {
                    log.WarnFormat("View of type {0} has multiple ITimeNavigatable ChildViews: ambiguous.", view.GetType());
                }

                if (timeNavigatableView.Count() > 0)
                {
                    return timeNavigatableView.First();
                }

                foreach (IView childView in compositeView.ChildViews)
                {
                    var childViewTimeNavigatableView = FindTimeNavigatableViewInChildViews(childView);

                    if (childViewTimeNavigatableView != null)
                    {
                        return childViewTimeNavigatableView;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Allows a copy drop only for a dragged data item whose value is a Chart or a Function.
        /// Drags that carry no IDataItem leave the effect untouched.
        /// </summary>
        private static void ActiveView_DragOver(object sender, DragEventArgs e)
        {
            var draggedDataItem = e.Data.GetData(typeof (IDataItem)) as IDataItem;

            if (draggedDataItem == null)
            {
                return;
            }

            var dataItem = draggedDataItem;
            var value = dataItem.Value;

            if (value is Chart || value is ObraZo.Functions.Function)
            {
                e.Effect = DragDropEffects.Copy;
                return;
            }

            e.Effect = DragDropEffects.None;
        }

        private void ActiveView_DragDrop(object sender, DragEventArgs e)
        {
            var draggedDataItem = e.Data.GetData(typeof (IDataItem)) as IDataItem;
            if (draggedDataItem == null)
            {
                return;
            }

            object value = draggedDataItem.Value;
            // Dropping a Chart replaces the active view's data; only ChartView has this handler
            // attached, so activeView is that chart view.
            if (value is Chart)
            {
                // The view gets the Chart held by the dragged data item.
                activeView.Data = value;
            }
            else if (value is ObraZo.Functions.Function)
            {
                log.Warn("TODO: show dialog and select which part of function should be shown on a chart and select series type.");
            }
        }

        private void GenerateDataInSeriesToolStripMenuItemClick(object sender, EventArgs e)
        {
            // The function was stored in the Tag by GetContextMenu; Arguments[0] exists because
            // the item is enabled only for single-argument functions.
            var function = (IFunction) generateDataInSeriesToolStripMenuItem.Tag;
            var argument = function.Arguments[0];
            try
            {
                var gdsWizard = new GenerateDataSeriesWizard(function, argument);

                if (argument.ValueType == typeof (DateTime))
                {
                    // Prefills today at midnight through tomorrow at midnight in 10-minute steps,
                    // which is 144 intervals, using the first component's default value.
                    gdsWizard.StartValue = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                    gdsWizard.EndValue = DateTime.Today.AddDays(1);
                    gdsWizard.IntervalValue = new TimeSpan(0, 10, 0);
                    gdsWizard.Value = function.Components[0].DefaultValue;
                }

                gdsWizard.ShowDialog();
            }
            catch (Exception ex)
            {
                // Any failure building or showing the wizard is logged by message only and does
                // not propagate.
                log.Error(ex.Message);
            }
        }

        public override Rectangle DisplayRectangle
        {
            get
            {
                return base.DisplayRectangle;
            }
        }

        #region Dismantling logic

        /// <summary>
        /// Cleanup some stuff.
        /// </summary>
        public void Dispose()
        {
            // timeSeriesNavigator is created in InitializeTimeSeriesNavigationControl, so Dispose
            // expects Activate to have run.
            base.Dispose();
            timeSeriesNavigator.Dispose();

            timeSeriesNavigator = null;

            // Drops the shared legend for every instance; the next activation creates a new one.
            chartLegendView = null;

            // Unsubscribes in case Deactivate was not called first; removing handlers that are
            // already gone has no effect.
            if (Gui != null)
            {
                Gui.SelectionChanged -= GuiSelectionChanged;
                Gui.DocumentViews.ActiveViewChanged -= DocumentViewsActiveViewChanged;
                Gui.ToolWindowViews.ActiveViewChanged -= DocumentViewsActiveViewChanged;
            }

            if (speedUpTableView != null)
            {
                speedUpTableView.Dispose();
                // isInitialized stays true, so the background TableView creation is not repeated
                // in this process.
                speedUpTableView = null;
            }

            generateDataInSeriesToolStripMenuItem = null;

            if (!isInitialized)
            {
                // just let the application receive any pending notifications
                // did this to prevent UnsafeNativeMethods.GetMessage error
                Thread.Sleep(100);
                Application.DoEvents();
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer-owned components, including the context menu, before the base
            // cleanup.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            this.generateDataMenu = new ContextMenuStrip(components);
            this.generateDataInSeriesToolStripMenuItem = new ClonableToolStripMenuItem();
            this.generateDataMenu.SuspendLayout();
            this.SuspendLayout();

            this.generateDataMenu.Items.AddRange(new ToolStripItem[] {this.generateDataInSeriesToolStripMenuItem});
            this.generateDataMenu.Name = "generateDataMenu";
            this.generateDataMenu.Size = new Size(210, 48);
            this.generateDataInSeriesToolStripMenuItem.Image = Resources.GenerateData;
            this.generateDataInSeriesToolStripMenuItem.Name = "generateDataInSeriesToolStripMenuItem";
            this.generateDataInSeriesToolStripMenuItem.Size = new Size(209, 22);
            this.generateDataInSeriesToolStripMenuItem.Text = "Generate data in series...";
            this.generateDataInSeriesToolStripMenuItem.Click += GenerateDataInSeriesToolStripMenuItemClick;
            // 
            // SeriesPluginGui
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "SeriesPluginGui";
            this.generateDataMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Shared context menu returned, wrapped in an adapter, by GetContextMenu.
        /// </summary>
        private ContextMenuStrip generateDataMenu;
        /// <summary>
        /// Its Tag and Enabled state are set on each GetContextMenu call; Dispose sets this field
        /// to null.
        /// </summary>
        private ClonableToolStripMenuItem generateDataInSeriesToolStripMenuItem;
        private IContainer components;
    }
}
