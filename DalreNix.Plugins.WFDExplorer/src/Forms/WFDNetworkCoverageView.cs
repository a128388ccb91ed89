/*
 * A map view that draws a WFD network coverage as one group layer of four feature-coverage layers
 * over the project's network: surface water unit points, drainage basin points, surface water unit
 * polygons and water body polygons. RefreshData rebuilds that group on each call. It keeps each
 * sublayer's current visibility by name, removes the old group, builds a new one and zooms to it.
 * RefreshData runs when Data or WFDProject is set, when a link or node tag filter changes, when
 * the variable's ReferenceConcentration changes and when Suspended is cleared. A layer is built
 * only when both coverage and project are set.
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
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.SharpMapGis.Gui.Forms;
using DalreNix.Plugins.SharpMapGis.Forms;
using DalreNix.Plugins.SharpMapGis.Gui.Forms.CoverageViews;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Properties;
using DalreNix.Plugins.WFDExplorer.Services;
using GeoAPI.Geometries;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.Layers;
using SharpMap.Rendering;
using SharpMap.Styles;
using SharpMap.UI.Tools;
using SharpMap.UI.Tools.Decorations;

namespace DalreNix.Plugins.WFDExplorer.Forms
{
    public class WFDNetworkCoverageView : CoverageView, ICompositeView, ITimeNavigatable, IContextAwareView, IWFDProjectView
    {
        /// <summary>
        /// These names label the sublayers and are the keys GetLayerVisibility uses to carry each
        /// sublayer's visibility across rebuilds.
        /// </summary>
        private const string swuPointLayerName = "Surface water units (point)";
        private const string basinPointLayerName = "Drainage basins (point)";
        private const string swuPolygonsLayerName = "Surface water units (polygons)";
        private const string waterbodyPolygonsLayerName = "Water bodies (polygons)";

        private IWFDProject wfdProject;
        private readonly MapView mapView;

        /// <summary>
        /// Holds only the map view, which the constructor adds.
        /// </summary>
        private readonly IEventedList<IView> childViews = new EventedList<IView>();

        private IWFDNetworkCoverage coverage;
        private GroupLayer substanceFeatureCoverageLayer;

        /// <summary>
        /// Only the tag-filter handler checks this flag. Setting Data or WFDProject and a
        /// ReferenceConcentration change still rebuild the layer while suspended.
        /// </summary>
        private bool suspended;

        public WFDNetworkCoverageView()
        {
            // Removes whatever controls the base constructor added, so the map view fills the
            // control alone.
            Controls.Clear();

            mapView = new MapView
            {
                Dock = DockStyle.Fill
            };

            mapView.MapControl.GetToolByType<LegendTool>().Visible = true;

            Controls.Add(mapView);

            ChildViews.Add(mapView);
        }

        public object Data
        {
            get
            {
                return coverage;
            }
            set
            {
                // Unhooks from the previous variable so the old coverage no longer triggers
                // refreshes of this view.
                if (coverage != null && coverage.WFDVariable != null)
                {
                    coverage.WFDVariable.PropertyChanged -= WFDVariablePropertyChanged;
                }

                // Null is accepted. Any other value that is not an IWFDNetworkCoverage throws
                // InvalidCastException.
                coverage = (IWFDNetworkCoverage)value;

                base.Data = coverage;

                RefreshData();

                if (coverage != null && coverage.WFDVariable != null)
                {
                    coverage.WFDVariable.PropertyChanged += WFDVariablePropertyChanged;
                }
            }
        }

        public Image Image
        {
            get { return Resources.layers; }
            set { }
        }

        public virtual IViewContext ViewContext
        {
            // A new context is returned on every get, and assignments are ignored.
            get { return new WFDNetworkCoverageViewContext(); }
            set { }
        }

        public IWFDProject WFDProject
        {
            get { return wfdProject; }
            set
            {
                // Moves both filter subscriptions to the new project. The handlers assume each
                // project's WFDNetwork is non-null.
                if (wfdProject != null)
                {
                    wfdProject.WFDNetwork.WFDLinkTagFilter.CollectionChanged -= WFDNetworkTagFilterChanged;
                    wfdProject.WFDNetwork.WFDNodeTagFilter.CollectionChanged -= WFDNetworkTagFilterChanged;
                }

                wfdProject = value;

                if (wfdProject != null)
                {
                    wfdProject.WFDNetwork.WFDLinkTagFilter.CollectionChanged += WFDNetworkTagFilterChanged;
                    wfdProject.WFDNetwork.WFDNodeTagFilter.CollectionChanged += WFDNetworkTagFilterChanged;
                }

                RefreshData();
            }
        }

        public bool Suspended
        {
            get
            {
                return suspended;
            }
            set
            {
                suspended = value;

                // Suspending drops the group from the map. Resuming rebuilds it, but since the
                // group is then gone, each sublayer gets its default visibility rather than its
                // previous one.
                if (suspended)
                {
                    RemoveCoverageLayer();
                }
                else
                {
                    RefreshData();
                }
            }
        }

        public SnappingMode SnappingMode
        {
            get { return SnappingMode.CurrentMonth; }
        }

        public IEventedList<IView> ChildViews
        {
            get { return childViews; }
        }

        public bool HandlesChildViews
        {
            get { return true; }
        }

        public virtual void SetCurrentTimeSelection(DateTime? start, DateTime? end)
        {
            // Only time-dependent coverages with a built group respond to time selection.
            if (coverage == null || !coverage.IsTimeDependent || substanceFeatureCoverageLayer == null)
            {
                return;
            }

            // The view and map view keep the raw start. Only the sublayers get the month-snapped
            // start below, and end is passed as null throughout.
            TimeSelectionStart = start;
            mapView.SetCurrentTimeSelection(start, null);

            foreach (var layer in substanceFeatureCoverageLayer.Layers)
            {
                var timeNavigatable = layer as ITimeNavigatable;

                if (timeNavigatable != null)
                {
                    if (start.HasValue)
                    {
                        var snappedStart = SnappingCalculator.GetStartTime(this, SnappingMode.CurrentMonth, start.Value, null);

                        timeNavigatable.SetCurrentTimeSelection(snappedStart, null);
                    }
                    else
                    {
                        timeNavigatable.SetCurrentTimeSelection(start, null);
                    }
                }                
            }

            // Marks the existing group for rendering instead of rebuilding it.
            RefreshMapView();
        }

        public void RefreshData()
        {
            // True when at least one WaterBody feature has a geometry. This decides which
            // sublayers are visible by default.
            bool containsGeometry = coverage != null
                && coverage.Features.OfType<WaterBody>().Any(wb => wb.Geometry != null);

            // The defaults apply only when no such sublayer exists yet. Without water body
            // geometry, both point layers show and the water body polygons stay hidden. With
            // geometry, it is the reverse. Surface water unit polygons default to hidden either
            // way.
            bool swuCoverageVisibility = GetLayerVisibility(swuPointLayerName, !containsGeometry);
            bool dbCoverageVisibility = GetLayerVisibility(basinPointLayerName, !containsGeometry);
            bool swuPolygonCoverageVisibility = GetLayerVisibility(swuPolygonsLayerName);
            bool waterbodyCoverageVisibility = GetLayerVisibility(waterbodyPolygonsLayerName, containsGeometry);

            // This must come after the visibility reads, because removal clears the group they are
            // read from.
            RemoveCoverageLayer();

            if (coverage != null && wfdProject != null)
            {
                substanceFeatureCoverageLayer = CreateSubstanceFeatureCoverageLayer(
                    swuCoverageVisibility,
                    dbCoverageVisibility,
                    swuPolygonCoverageVisibility,
                    waterbodyCoverageVisibility);

                // The group goes in at index 0 of the map's layers, and the map zooms to the
                // group's envelope.
                mapView.Map.Layers.Insert(0, substanceFeatureCoverageLayer);
                mapView.Map.ZoomToFit(substanceFeatureCoverageLayer.Envelope);
            }

            // Renders even when no group was built, so a removed group disappears from the map.
            mapView.Map.Render();
        }

        protected virtual GroupLayer CreateSubstanceFeatureCoverageLayer(
            bool swuCoverageVisibility, 
            bool dbCoverageVisibility, 
            bool swuPolygonCoverageVisibility,
            bool waterbodyCoverageVisibility)
        {   
            var swuPointStyle = CoverageThemeBuilder.CreatePointStyle(ShapeType.Ellipse, Color.WhiteSmoke, Color.Black);
            var dbPointStyle = CoverageThemeBuilder.CreatePointStyle(ShapeType.Arrow, Color.WhiteSmoke, Color.Black);

            var polygonFeatureStyle = new VectorStyle
                {
                    GeometryType = typeof(IPolygon),
                    Shape = ShapeType.Arrow,
                    Outline = new Pen(Color.Black, 1)
                };

            // The group takes the coverage's name. Both polygon layers share one style, and the
            // water body layer is the only one built unselectable.
            return new GroupLayer(coverage.Name)
                {
                    Layers = new EventedList<ILayer>(new List<FeatureCoverageLayer>
                        {
                            CreateLayer(swuPointLayerName, swuPointStyle, WFDNetworkFeatureCoverageType.SurfaceWaterUnitPoint, swuCoverageVisibility),
                            CreateLayer(basinPointLayerName, dbPointStyle, WFDNetworkFeatureCoverageType.DrainageBasinPoint, dbCoverageVisibility),
                            CreateLayer(swuPolygonsLayerName, polygonFeatureStyle, WFDNetworkFeatureCoverageType.SurfaceWaterUnitPolygon, swuPolygonCoverageVisibility),
                            CreateLayer(waterbodyPolygonsLayerName, polygonFeatureStyle, WFDNetworkFeatureCoverageType.WaterBodyPolygon, waterbodyCoverageVisibility, false)}.Cast<ILayer>())
                };
        }

        /// <summary>
        /// Returns null when there is no coverage. A supplied renderer keeps its own coverage type,
        /// and only its Network is set. wfdProject must be non-null here.
        /// </summary>
        protected FeatureCoverageLayer CreateLayer(string name, VectorStyle style, 
            WFDNetworkFeatureCoverageType wfdNetworkFeatureCoverageType, bool visible = false, bool selectable = true, WFDNetworkFeatureCoverageRenderer renderer = null)
        {
            if (coverage == null)
            {
                return null;
            }

            var wfdNetworkFeatureCoverageRenderer = renderer ?? new WFDNetworkFeatureCoverageRenderer
            {
                WFDNetworkFeatureCoverageType = wfdNetworkFeatureCoverageType
            };

            wfdNetworkFeatureCoverageRenderer.Network = wfdProject.WFDNetwork;
            
            return new FeatureCoverageLayer(wfdNetworkFeatureCoverageRenderer)
            {
                Name = name,
                Coverage = coverage,
                Selectable = selectable,
                Theme = CoverageThemeBuilder.BuildTheme(coverage, style),
                Visible = visible
            };
        }

        private void RefreshMapView()
        {
            // Assumes the group exists. Its only caller, SetCurrentTimeSelection, checks that
            // first.
            substanceFeatureCoverageLayer.RenderRequired = true;
        }

        private void WFDNetworkTagFilterChanged(object sender, EventArgs e)
        {
            if (Suspended)
            {
                return;
            }

            RefreshData();
        }

        private void RemoveCoverageLayer()
        {
            if (substanceFeatureCoverageLayer != null)
            {
                mapView.Map.Layers.Remove(substanceFeatureCoverageLayer);
            }

            substanceFeatureCoverageLayer = null;
        }

        /// <summary>
        /// Takes the first sublayer of the current group with this name. Returns defaultValue when
        /// there is no group or no sublayer of that name.
        /// </summary>
        private bool GetLayerVisibility(string layerName, bool defaultValue = false)
        {
            ILayer layer = substanceFeatureCoverageLayer != null 
                ? substanceFeatureCoverageLayer.Layers.FirstOrDefault(l => l.Name == layerName) : null;
            
            return layer == null ? defaultValue : layer.Visible;
        }

        private void WFDVariablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every other property change of the variable is ignored.
            if (e.PropertyName != "ReferenceConcentration")
            {
                return;
            }

            RefreshData();
        }
    }
}
