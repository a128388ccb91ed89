/*
 * Shows a coverage twice, as a map layer in the upper panel and as a value table in the lower, and
 * keeps the two selections in step. Setting Coverage drops the previous layer, hands the coverage
 * to the table, builds a new layer and zooms the map to it. A layer whose data range has a NaN or
 * infinite bound is refused. Selection changes from either side are copied to the other through
 * two handlers that share one flag, so a copy does not echo back. A time selection reaches both
 * child views before listeners are told.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Utils;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.SharpMapGis.Forms;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using GeoAPI.Extensions.Coverages;
using log4net;
using SharpMap.Api.Layers;
using SharpMap.Layers;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms.CoverageViews
{
    /// <summary>
    /// A coverage in a map and, below it, as a table of its values; rows selected in the table are
    /// selected in the map and the other way round.
    /// </summary>
    public class CoverageView : UserControl, ICompositeView, ITimeNavigatable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(CoverageView));

        private readonly MapView mapView;
        private readonly CoverageTableView coverageTableView;
        /// <summary>
        /// The map comes first and the table second; ChildViews returns this same list.
        /// </summary>
        private readonly IEventedList<IView> childViews = new EventedList<IView>();
        private ICoverage coverage;
        /// <summary>
        /// The layer currently in the map for the coverage, or null. The Coverage setter removes it
        /// before adding a new one, so the map holds at most one coverage layer.
        /// </summary>
        private ILayer coverageLayer;
        /// <summary>
        /// True while one side's selection is being copied to the other. Both handlers return at
        /// once while it is set, which stops the map and the table from setting each other in a
        /// loop.
        /// </summary>
        private bool synchronizingSelection;

        public event Action CurrentTimeSelectionChanged;

        public event Action TimesChanged;

        public CoverageView()
        {
            var splitContainer = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, SplitterDistance = 300 };
            mapView = new MapView { Dock = DockStyle.Fill };
            coverageTableView = new CoverageTableView { Dock = DockStyle.Fill };
            splitContainer.Panel1.Controls.Add(mapView);
            splitContainer.Panel2.Controls.Add(coverageTableView);
            Controls.Add(splitContainer);
            childViews.Add(mapView);
            childViews.Add(coverageTableView);

            var zoomToItem = new ToolStripMenuItem(Resources.CoverageView_AddTableView_Zoom_to, null, (s, e) => ZoomToSelection());
            coverageTableView.ContextMenuStrip = new ContextMenuStrip();
            coverageTableView.ContextMenuStrip.Items.Add(zoomToItem);

            // These two subscriptions are the only link between the selections, and both handlers
            // check synchronizingSelection.
            coverageTableView.SelectedFeaturesChanged += TableSelectedFeaturesChanged;
            mapView.MapControl.SelectTool.SelectionChanged += MapSelectionChanged;
        }

        public object Data
        {
            get { return Coverage; }
            // This is an explicit cast: null clears the view, and any object that is not an
            // ICoverage throws InvalidCastException.
            set { Coverage = (ICoverage) value; }
        }

        public ICoverage Coverage
        {
            get { return coverage; }
            set
            {
                // The old layer is removed first, so switching coverages never leaves two coverage
                // layers in the map.
                if (coverageLayer != null)
                {
                    mapView.Map.Layers.Remove(coverageLayer);
                    coverageLayer = null;
                }

                coverage = value;
                coverageTableView.Data = coverage;
                // Raised before the null check, so listeners also refresh when the coverage is
                // cleared and Times becomes empty.
                if (TimesChanged != null)
                {
                    TimesChanged();
                }
                if (coverage == null)
                {
                    return;
                }

                coverageLayer = SharpMapLayerFactory.CreateMapLayerForCoverage(coverage, null);
                if (coverageLayer == null)
                {
                    return;
                }
                // A NaN or infinite bound, such as a MinDataValue of NaN, is logged as an error
                // and no layer is kept. The table still holds the coverage set above.
                if (IsExtraordinary(coverageLayer.MinDataValue) || IsExtraordinary(coverageLayer.MaxDataValue))
                {
                    log.Error(Resources.CoverageView_Coverage_Spatial_data_Min_Max_have_an_extraordinary_value__NaN__negative_positive_infinity___Cannot_initialize_mapview_);
                    coverageLayer = null;
                    return;
                }
                coverageLayer.Visible = true;
                coverageTableView.Layer = coverageLayer;
                mapView.Map.Layers.Add(coverageLayer);
                // The zoom runs after the layer is added, so the extents include it.
                mapView.Map.ZoomToExtents();
            }
        }

        /// <summary>
        /// The table of the coverage's values.
        /// </summary>
        public ITableView TableView
        {
            get { return coverageTableView.TableView; }
        }

        public Image Image { get; set; }

        public ViewInfo ViewInfo { get; set; }

        public IEventedList<IView> ChildViews
        {
            get { return childViews; }
        }

        public void EnsureVisible(object item)
        {
            mapView.EnsureVisible(item);
            coverageTableView.EnsureVisible(item);
        }

        #region ITimeNavigatable

        public IEnumerable<DateTime> Times
        {
            // A new list is built on each call from the coverage's time values. With no coverage,
            // or one that is not time dependent, the result is an empty sequence.
            get { return coverage != null && coverage.IsTimeDependent ? coverage.Time.Values.Cast<DateTime>().ToList() : Enumerable.Empty<DateTime>(); }
        }

        public DateTime? TimeSelectionStart { get; protected set; }

        public DateTime? TimeSelectionEnd
        {
            // In single selection mode only the start is kept, so the end is always null.
            get { return null; }
        }

        public TimeSelectionMode SelectionMode
        {
            get { return TimeSelectionMode.Single; }
        }

        public SnappingMode SnappingMode
        {
            get { return SnappingMode.Nearest; }
        }

        public TimeNavigatableLabelFormatProvider CustomDateTimeFormatProvider
        {
            get { return null; }
        }

        /// <summary>
        /// Shows the map and the table at the time.
        /// </summary>
        public virtual void SetCurrentTimeSelection(DateTime? start, DateTime? end)
        {
            // The start is stored and passed to both children before the event is raised, so
            // handlers find the views already at the new time.
            TimeSelectionStart = start;
            mapView.SetCurrentTimeSelection(start, end);
            coverageTableView.SetCurrentTimeSelection(start, end);
            if (CurrentTimeSelectionChanged != null)
            {
                CurrentTimeSelectionChanged();
            }
        }

        #endregion

        private static bool IsExtraordinary(double value)
        {
            // True for NaN and for both infinities; every finite value passes.
            return double.IsNaN(value) || double.IsInfinity(value);
        }

        private void ZoomToSelection()
        {
            // Only the first selected row is zoomed to, and with nothing selected nothing happens.
            var feature = coverageTableView.SelectedFeatures.FirstOrDefault();
            if (feature != null)
            {
                mapView.EnsureVisible(feature);
            }
        }

        private void TableSelectedFeaturesChanged(object sender, EventArgs e)
        {
            if (synchronizingSelection)
            {
                return;
            }
            // The flag is reset in finally, so an exception while copying does not leave both
            // handlers switched off.
            synchronizingSelection = true;
            try
            {
                // The map receives a list copy of the table's current selection.
                mapView.MapControl.SelectedFeatures = coverageTableView.SelectedFeatures.ToList();
            }
            finally
            {
                synchronizingSelection = false;
            }
        }

        private void MapSelectionChanged(object sender, EventArgs e)
        {
            if (synchronizingSelection)
            {
                return;
            }
            synchronizingSelection = true;
            try
            {
                // This mirrors the table handler: the map's selection goes to the table under the
                // same flag.
                coverageTableView.SelectedFeatures = mapView.MapControl.SelectedFeatures.ToList();
            }
            finally
            {
                synchronizingSelection = false;
            }
        }

        bool IView.Visible
        {
            get { return Visible; }
        }
    }
}
