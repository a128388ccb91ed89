/*
 * Hosts a map control that fills the view, adds an export-to-image tool to it and starts with an
 * empty map named "map". Replacing the map moves the layer-collection subscription to the new map
 * and raises TimesChanged, as does any change of the layers, so a time navigator can reread Times.
 * Times merges the times of all time-navigatable layers, and a selected time is passed on to each
 * of them before the layers are marked for redrawing. The CanAddPoint switch is applied both when
 * it is set and whenever a tool is activated afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Utils;
using ObraZo.Utils.Collections;
using DalreNix.Plugins.SharpMapGis.Properties;
using DalreNix.Plugins.SharpMapGis.Tools;
using SharpMap;
using SharpMap.Api.Layers;
using SharpMap.UI.Forms;
using SharpMap.UI.Tools;

namespace DalreNix.Plugins.SharpMapGis.Forms
{
    /// <summary>
    /// View of a map: the map control showing the map with its tools (select, pan and zoom with the
    /// mouse, legend, export as image in the context menu). The view steps through the times of
    /// its time-dependent layers (their times together) for the time navigator.
    /// </summary>
    public class MapView : UserControl, IView, ITimeNavigatable
    {
        private readonly MapControl mapControl;
        private DateTime? timeSelectionStart;
        private DateTime? timeSelectionEnd;
        private bool canAddPoint = true;

        public event Action CurrentTimeSelectionChanged;

        public event Action TimesChanged;

        public MapView()
        {
            mapControl = new MapControl { Dock = DockStyle.Fill };
            mapControl.Tools.Add(new ExportMapToImageMapTool { Name = "export map as image" });
            // Watching tool activation keeps CanAddPoint in force when a point tool is picked
            // later.
            mapControl.ToolActivated += MapControlToolActivated;
            Controls.Add(mapControl);
            Map = new Map { Name = "map" };
        }

        public MapControl MapControl
        {
            get { return mapControl; }
        }

        public Map Map
        {
            get { return (Map) mapControl.Map; }
            set
            {
                // The handler is removed from the previous map's layers, so a replaced map no
                // longer raises TimesChanged for this view.
                var oldMap = mapControl.Map;
                if (oldMap != null)
                {
                    oldMap.Layers.CollectionChanged -= LayersCollectionChanged;
                }
                mapControl.Map = value;
                if (value != null)
                {
                    value.Layers.CollectionChanged += LayersCollectionChanged;
                    Text = value.Name;
                }
                // Raised on every replacement, including a replacement with null, because the set
                // of time-dependent layers may differ.
                OnTimesChanged();
            }
        }

        #region IView Members

        public object Data
        {
            get { return Map; }
            set { Map = (Map) value; }
        }

        public Image Image
        {
            get { return Resources.Map; }
            set { }
        }

        public ViewInfo ViewInfo { get; set; }

        /// <summary>
        /// Zooms to the item: a layer of the map or a feature shown in it (which is selected).
        /// </summary>
        public void EnsureVisible(object item)
        {
            var layer = item as ILayer;
            // A layer with no envelope, or an empty one, is not zoomed to; the item is then tried
            // as a feature.
            if (layer != null && layer.Envelope != null && !layer.Envelope.IsNull)
            {
                Map.ZoomToFit(layer.Envelope);
                return;
            }
            var feature = item as GeoAPI.Extensions.Feature.IFeature;
            if (feature != null && feature.Geometry != null)
            {
                var extent = feature.Geometry.EnvelopeInternal;
                // A new envelope is built from the geometry's values, so expanding it leaves the
                // geometry's own envelope unchanged.
                var box = new GeoAPI.Geometries.Envelope(extent.MinX, extent.MaxX, extent.MinY, extent.MaxY);
                // The margin is half the larger side, but at least 5% of Map.Zoom, so a point or a
                // very small feature still gets a visible area. For a 200 by 50 feature at a zoom
                // of 1000 the margin is max(100, 50) = 100, which gives a 400 by 250 box.
                var margin = Math.Max(Math.Max(box.MaxX - box.MinX, box.MaxY - box.MinY) * 0.5, Map.Zoom * 0.05);
                box.ExpandBy(margin, margin);
                Map.ZoomToFit(box);
                // The feature is selected after zooming, replacing any previous selection.
                mapControl.SelectedFeatures = new[] { feature };
            }
        }

        #endregion

        #region editing switches

        /// <summary>
        /// The tools adding points may be used.
        /// </summary>
        public bool CanAddPoint
        {
            get { return canAddPoint; }
            set
            {
                canAddPoint = value;
                // Turning the switch off while a point-adding tool is active falls back to the
                // select tool; turning it on activates nothing.
                if (!value && mapControl.Tools.OfType<NewPointFeatureTool>().Any(t => t.IsActive))
                {
                    mapControl.ActivateTool(mapControl.SelectTool);
                }
            }
        }

        public bool CanSelectItem
        {
            get { return mapControl.SelectTool.CanSelect; }
            set { mapControl.SelectTool.CanSelect = value; }
        }

        public bool CanDeleteItem
        {
            get { return mapControl.SelectTool.CanDelete; }
            set { mapControl.SelectTool.CanDelete = value; }
        }

        public bool CanMoveItem
        {
            get { return mapControl.SelectTool.CanMove; }
            set { mapControl.SelectTool.CanMove = value; }
        }

        /// <summary>
        /// Features may be moved along their lines (network locations along branches): moved as
        /// their interactors allow.
        /// </summary>
        public bool CanMoveItemLinear
        {
            get { return mapControl.SelectTool.CanMove; }
            set { mapControl.SelectTool.CanMove = value; }
        }

        private void MapControlToolActivated(object sender, EventArgs<IMapTool> e)
        {
            // Undoes the activation of a point-adding tool while adding points is switched off.
            if (!canAddPoint && e.Value is NewPointFeatureTool)
            {
                mapControl.ActivateTool(mapControl.SelectTool);
            }
        }

        #endregion

        #region ITimeNavigatable Members

        private IEnumerable<ITimeNavigatable> TimeNavigatableLayers
        {
            // Layers are collected from Map.GetAllLayers(true) and copied into a list; with no map
            // the view has no time-dependent layers.
            get { return Map == null ? Enumerable.Empty<ITimeNavigatable>() : Map.GetAllLayers(true).OfType<ITimeNavigatable>().ToList(); }
        }

        public IEnumerable<DateTime> Times
        {
            // A layer with null Times adds nothing, and times shared by several layers appear
            // once, in ascending order. For example, layers with times {1, 3} and {2, 3} give {1,
            // 2, 3}.
            get { return TimeNavigatableLayers.SelectMany(l => l.Times ?? Enumerable.Empty<DateTime>()).Distinct().OrderBy(t => t).ToList(); }
        }

        public DateTime? TimeSelectionStart
        {
            get { return timeSelectionStart; }
        }

        public DateTime? TimeSelectionEnd
        {
            get { return timeSelectionEnd; }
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
        /// Shows the time-dependent layers at the time.
        /// </summary>
        public void SetCurrentTimeSelection(DateTime? start, DateTime? end)
        {
            // Stored so that TimeSelectionStart and TimeSelectionEnd report the last selection
            // that was passed on.
            timeSelectionStart = start;
            timeSelectionEnd = end;
            foreach (var layer in TimeNavigatableLayers)
            {
                layer.SetCurrentTimeSelection(start, end);
            }
            // Layers are marked for rendering only after all of them have the new time, and
            // CurrentTimeSelectionChanged is raised last.
            foreach (var layer in TimeNavigatableLayers.OfType<ILayer>())
            {
                layer.RenderRequired = true;
            }
            if (CurrentTimeSelectionChanged != null)
            {
                CurrentTimeSelectionChanged();
            }
        }

        private void LayersCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            OnTimesChanged();
        }

        private void OnTimesChanged()
        {
            if (TimesChanged != null)
            {
                TimesChanged();
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && mapControl.Map != null)
            {
                // Releases the subscription on the current map's layers so the map does not keep
                // raising events into a disposed view.
                mapControl.Map.Layers.CollectionChanged -= LayersCollectionChanged;
            }
            base.Dispose(disposing);
        }
    }
}
