/*
 * Shows the features of an IFeatureProvider in a grid. A TableView fills the control. Assigning a
 * provider, directly or through the view's Data, binds its Features collection to the grid, hides
 * columns that are not feature attributes, replaces attribute captions with display names and fits
 * the column widths. Selection changes in the grid are re-raised to subscribers. SetSelectedRow
 * works the other way, selecting the grid row at the feature's position in the provider.
 */
namespace DalreNix.Plugins.SharpMapGis.Forms
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using ObraZo.Controls;
    using ObraZo.Controls.Swf.Table;
    using NetTopologySuite.Extensions.Features;
    using SharpMap.Api;
    using SharpMap.Data.Providers;

    public class FeatureProviderAttributeTable : UserControl, IView
    {
        private IFeatureProvider featureProvider;
        private Image image;
        private readonly TableView tableView;
        private IContainer components;

        public FeatureProviderAttributeTable()
        {
            InitializeComponent();
            
            tableView = new TableView {Dock = DockStyle.Fill};
            // Subscribed once here, so the public SelectedRowChanged event only relays; the
            // original sender, the inner table view, is passed through unchanged.
            tableView.SelectedRowChanged += TableViewSelectionChanged;
            Controls.Add(tableView);
        }

        public ITableView TableView
        {
            get { return tableView; }
        }

        public event EventHandler<SelectedRowChangedEventArgs> SelectedRowChanged;

        private void TableViewSelectionChanged(object sender, SelectedRowChangedEventArgs args)
        {
            if(SelectedRowChanged != null)
            {
                SelectedRowChanged(sender, args);
            }
        }

        public IFeatureProvider FeatureProvider
        {
            get { return featureProvider; }
            // Assigning null only clears the stored provider; the grid is not rebound, so it keeps
            // whatever it showed before.
            set
            {
                featureProvider = value;

                if (featureProvider != null)
                {
                    tableView.Data = featureProvider.Features;

                    // This step and the next both match grid columns by Name against the same
                    // attribute list; a column absent from that list is hidden and keeps its
                    // caption.
                    HideNonFeatureAttributes();

                    ApplyFeatureAttributeDisplayNames();

                    // automatically resize column widths according to contents
                    tableView.BestFitColumns();
                }
            }
        }

        private void ApplyFeatureAttributeDisplayNames()
        {
            var attributeNames = GetAttributeNames();
            for (var i = 0; i < tableView.ColumnCount; i++)
            {
                var column = tableView.Columns[i];
                if (attributeNames.Contains(column.Name))
                {
                    column.Caption = FeatureAttributeAccessorHelper.GetAttributeDisplayName(featureProvider.FeatureType, column.Name);
                }
            }
        }

        private void HideNonFeatureAttributes()
        {
            var attributeNames = GetAttributeNames();
            for (var i = 0; i < tableView.ColumnCount; i++)
            {
                var column = tableView.Columns[i];
                if (!attributeNames.Contains(column.Name))
                {
                    column.Visible = false;
                }
            }
        }

        /// <summary>
        /// For a DataTable the names are its column captions; for any other feature collection they
        /// come from the helper for the provider's FeatureType.
        /// </summary>
        private IList<string> GetAttributeNames()
        {
            var attributeNames = new List<string>();
            if ((featureProvider.Features) is DataTable)
            {
                var dataTable = ((DataTable) featureProvider.Features);
                attributeNames.AddRange(dataTable.Columns.Cast<DataColumn>().Select(column => column.Caption));
            }
            else
            {
                attributeNames = FeatureAttributeAccessorHelper.GetAttributeNames(featureProvider.FeatureType).ToList();
            }
            return attributeNames;
        }

        #region IView Members

        public object Data
        {
            get { return FeatureProvider; }
            // A value that is not an IFeatureProvider makes this cast throw InvalidCastException;
            // null passes through and is handled by the setter.
            set { FeatureProvider = (IFeatureProvider) value; }
        }

        public Image Image
        {
            get
            {
                return image;
            }
            set
            {
                image = value;
            }
        }

        public void EnsureVisible(object item)
        {
        }

        public ViewInfo ViewInfo { get; set; }

        #endregion
        
        /// <summary>
        /// Returns false and leaves the selection unchanged when the provider does not contain the
        /// feature, which IndexOf reports as -1. Otherwise the provider index is used directly as
        /// the display row index, so index 3 selects the fourth displayed row.
        /// </summary>
        public bool SetSelectedRow(GeoAPI.Extensions.Feature.IFeature feature)
        {
            var index = FeatureProvider.IndexOf(feature);

            if(index == -1)
            {
                return false;
            }

            tableView.SelectedDisplayRowIndex = index;

            return true;

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            AutoScaleMode = AutoScaleMode.Font;
            Name = "VectorLayerAttributeTable";
            Size = new Size(563, 476);
        }
    }
}
