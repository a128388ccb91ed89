/*
 * Shows a list of metric collections in the upper table and, below it, the metric classes of the
 * collection that has focus. Data feeds the list into a binding source. Focus changes in the upper
 * table and change events from the list all reach SelectedMetricCollectionChanged, which rebuilds
 * the lower table, the button states and the group caption. The import reads the network and
 * ecological variables saved when WFDProject is set. Both import and delete refresh the lower
 * table themselves, because it is bound to a copied list and not to the collection's metrics.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Controls.Swf;
using ObraZo.Controls.Swf.Table;
using ObraZo.Utils;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Editing;
using ObraZo.Utils.Globalization;
using DalreNix.Plugins.WFDExplorer.DataObjects.Metrics;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Extensions;
using DalreNix.Plugins.WFDExplorer.Importers;
using DalreNix.Plugins.WFDExplorer.Properties;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.Forms.Metrics
{
    public partial class MetricCollectionListView : UserControl, IWFDProjectView
    {
        private IEventedList<MetricCollection> data;

        public MetricCollectionListView()
        {
            // InitializeComponent has to run first. The two setup calls use the controls and
            // binding sources it creates, and the metric columns they caption come from the
            // MetricClassWrapper type it assigns to the binding source.
            InitializeComponent();
            InitializeMetricCollectionsTableView();
            InitializeMetricsTableViewAndButtons();
        }

        public object Data
        {
            get 
            { 
                return data; 
            }
            set
            {
                // Unhooks the previous list so that its later changes no longer refresh this view.
                if (data != null)
                {
                    data.CollectionChanged -= SelectedMetricCollectionChanged;
                    data.PropertyChanged -= SelectedMetricCollectionChanged;
                }

                // The cast throws InvalidCastException for any non-null value that is not an
                // IEventedList<MetricCollection>. A null value passes and empties the upper table
                // below.
                data = (IEventedList<MetricCollection>)value;

                if (data == null)
                {
                    metricCollectionsTableViewBindingSource.DataSource = null;
                    return;
                }

                metricCollectionsTableViewBindingSource.DataSource = data;
                // Any add, remove or property change in the list rebuilds the lower table, since
                // the focused collection may be the one affected.
                data.CollectionChanged += SelectedMetricCollectionChanged;
                data.PropertyChanged += SelectedMetricCollectionChanged;
            }
        }
        public Image Image { get { return Resources.ruler; } set { } }

        public void EnsureVisible(object item) { }
        public ViewInfo ViewInfo { get; set; }

        public IWFDProject WFDProject
        {
            get { return null; }
            // The getter always returns null. The setter keeps only the network and the combined
            // variables, which the import later passes to MetricImporter.
            set
            {
                var wfdProject = value;
                if (wfdProject != null)
                {
                    Network = wfdProject.WFDNetwork;
                    // Concat is deferred, so the control variables and then the metrics are
                    // enumerated only when the sequence is read, not here.
                    EcologicalVariables = wfdProject.KnowledgeBaseModel.SupportedControlVariables.Concat(
                        wfdProject.KnowledgeBaseModel.SupportedMetrics);
                }
                else
                {
                    Network = null;
                    EcologicalVariables = null;
                }
            }
        }

        private IWFDNetwork Network { get; set; }
        private IEnumerable<IEcologicalVariable> EcologicalVariables { get; set; }

        private MetricCollection SelectedMetricCollection
        {
            // Null when no row has focus or when the focused row object is not a MetricCollection.
            // Every caller treats that as nothing selected.
            get { return metricCollectionsTableView.CurrentFocusedRowObject as MetricCollection; }
        }
        
        private void InitializeMetricCollectionsTableView()
        {
            metricCollectionsTableView.Data = metricCollectionsTableViewBindingSource;
            metricCollectionsTableView.AddColumn("Name", Resources.MetricCollectionListView_InitializeMetricCollectionsTableView_Name);
            metricCollectionsTableView.AddColumn("Description", Resources.MetricCollectionListView_InitializeMetricCollectionsTableView_Description);
            metricCollectionsTableView.BestFitColumns(false);
        }

        private void InitializeMetricsTableViewAndButtons()
        {
            metricsTableView.Data = metricsTableViewBindingSource;
            // Captions are assigned by position, so the generated columns must come in the order
            // NodeId, Variable, ClassNumber, LowerLimit, UpperLimit.
            metricsTableView.Columns[0].Caption = Resources.MetricCollectionListView_InitializeMetricsTableViewAndButtons_Node_id;
            metricsTableView.Columns[1].Caption = Resources.MetricCollectionListView_InitializeMetricsTableViewAndButtons_Variable;
            metricsTableView.Columns[2].Caption = Resources.MetricCollectionListView_InitializeMetricsTableViewAndButtons_Class_number;
            metricsTableView.Columns[3].Caption = Resources.MetricCollectionListView_InitializeMetricsTableViewAndButtons_Lower_limit;
            metricsTableView.Columns[4].Caption = Resources.MetricCollectionListView_InitializeMetricsTableViewAndButtons_Upper_limit;
            // With this formatter, float.MaxValue in the upper limit column appears as a blank
            // cell.
            metricsTableView.Columns[4].CustomFormatter = new UpperLimitFormatter();
            // Both buttons start disabled because no collection has focus yet.
            importMetricsButton.Enabled = false;
            deleteAllMetricsButton.Enabled = false;
            metricsTableView.BestFitColumns(false);
        }

        private void SelectedMetricCollectionChanged(object sender, EventArgs e)
        {
            UpdateMetricsTableViewAndButtons();
            UpdateMetricsGroupBox();
        }

        private void UpdateMetricsTableViewAndButtons()
        {
            var selectedMetricCollection = SelectedMetricCollection;

            // Both buttons are reset first, so every return path leaves them matching the current
            // selection.
            importMetricsButton.Enabled = false;
            deleteAllMetricsButton.Enabled = false;

            if(selectedMetricCollection == null)
            {
                metricsTableViewBindingSource.DataSource = null;
                return;
            }

            importMetricsButton.Enabled = true;

            // Each metric expands into its class wrappers, and ToList copies them. The table
            // therefore shows a snapshot that changes only when this method runs again. For
            // example, two metrics with three classes each give six rows and enable Delete All.
            var metricClassWrappers =
                selectedMetricCollection.Metrics.SelectMany(m => m.MetricClassWrappers()).ToList();

            metricsTableViewBindingSource.DataSource = metricClassWrappers;

            if(metricClassWrappers.Any())
            {
                deleteAllMetricsButton.Enabled = true;
            }
        }

        private void UpdateMetricsGroupBox()
        {
            var selectedMetricCollection = SelectedMetricCollection;
            // When no collection has focus, the caption is formatted with an empty name.
            metricsGroupBox.Text = string.Format(Resources.MetricCollectionListView_UpdateMetricsGroupBox_Metric_group_box_text, selectedMetricCollection != null ? selectedMetricCollection.Name : "");
        }

        private void ImportMetricsButtonClick(object sender, EventArgs e)
        {

            var openFileDialog = new OpenFileDialog
            {
                Title = Resources.MetricCollectionListView_ImportMetricsButtonClick_Find_and_select_the_file_to_import,
                Filter = @"Comma separated files (*.csv)|*.csv",
                FilterIndex = 1,
                RestoreDirectory = false,
            };

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // The lambda reads SelectedMetricCollection when MetricImporter invokes it, not at
                // the moment of the click.
                MetricImporter.ImportData(
                    openFileDialog.FileName, ImporterHelper.FileType.CsvFile, () => MetricImporter.ImportMetrics(openFileDialog.FileName, Network, EcologicalVariables, SelectedMetricCollection), Resources.MetricCollectionListView_ImportMetricsButtonClick_Imported_metrics);
            }
            // Runs whether or not a file was chosen, rebuilding the snapshot so that imported
            // metrics appear.
            UpdateMetricsTableViewAndButtons();
        }

        private void DeleteAllMetricsButtonClick(object sender, EventArgs e)
        {
            var selectedMetricCollection = SelectedMetricCollection;
            if (selectedMetricCollection == null) return;
            // The Clear sits between BeginEdit and EndEdit under an edit action labelled "Removing
            // metrics".
            selectedMetricCollection.BeginEdit(new DefaultEditAction("Removing metrics"));
            selectedMetricCollection.Metrics.Clear();
            selectedMetricCollection.EndEdit();
            // Needed because the lower table holds a copied list and would otherwise keep showing
            // the removed classes.
            UpdateMetricsTableViewAndButtons();
        }
    }

    /// <summary>
    /// Row type for the lower table. Its five properties are the source of the generated columns
    /// captioned in InitializeMetricsTableViewAndButtons.
    /// </summary>
    public class MetricClassWrapper
    {
        public string NodeId { get; set; }
        public string Variable { get; set; }
        public int ClassNumber { get; set; }
        public float LowerLimit { get; set; }
        public float UpperLimit { get; set; }
    }

    public class UpperLimitFormatter : ICustomFormatter
    {
        /// <summary>
        /// Takes a float directly, or any argument whose text parses as a float. Text that cannot
        /// be parsed gives an empty cell. For example, 2.5f is written with
        /// RegionalSettingsManager.RealNumberFormat, while float.MaxValue is shown blank.
        /// </summary>
        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            float value;
            if (arg is float) value = (float)arg;
            else if (!float.TryParse(arg.ToString(), out value)) return "";

            if (value != float.MaxValue) return value.ToString(RegionalSettingsManager.RealNumberFormat);
            return "";
        }
    }
}
