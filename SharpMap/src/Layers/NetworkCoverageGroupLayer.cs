/*
 * Draws a network coverage through two child layers that share one coverage and one theme. The
 * location child draws each location as a point. The segment child draws a line between each pair
 * of neighbouring locations on a branch. Setting the coverage or the theme on the group passes it
 * down to both children, so they show the same data. Both children read their numbers through
 * NetworkCoverageValues, which gives one double per location. Values are matched to locations by
 * position, so the order of the locations and of the first component's values must agree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GeoAPI.Extensions.CoordinateSystems;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Features;
using NetTopologySuite.Geometries;
using ObraZo.Functions.Filters;
using ObraZo.Utils.Collections.Generic;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.Data.Providers;
using SharpMap.Rendering;
using SharpMap.Styles;

namespace SharpMap.Layers
{
    /// <summary>
    /// Shows a network coverage: its locations as points and the segments between neighbouring
    /// locations on a branch as lines, both in the theme colour of their value (a segment gets the
    /// mean of its two ends).
    /// </summary>
    public class NetworkCoverageGroupLayer : GroupLayer, ICoverageLayer
    {
        /// <summary>
        /// Backing field for NetworkCoverage; each child keeps its own reference, and the setter
        /// below updates all three together.
        /// </summary>
        private INetworkCoverage networkCoverage;

        public NetworkCoverageGroupLayer() : base("network coverage")
        {
            // The two children are assigned only here, so the coverage and theme setters can
            // always reach them.
            LocationLayer = new NetworkCoverageLocationLayer { Name = "locations" };
            SegmentLayer = new NetworkCoverageSegmentLayer { Name = "segments" };
            Layers.Add(LocationLayer);
            Layers.Add(SegmentLayer);
            // The child list is locked only after both children are added, so the group keeps
            // exactly these two; Map.ReplaceLayer lifts the flag for the moment of a swap.
            LayersReadOnly = true;
        }

        public virtual NetworkCoverageLocationLayer LocationLayer { get; private set; }

        public virtual NetworkCoverageSegmentLayer SegmentLayer { get; private set; }

        public virtual INetworkCoverage NetworkCoverage
        {
            get { return networkCoverage; }
            set
            {
                networkCoverage = value;
                LocationLayer.NetworkCoverage = value;
                SegmentLayer.NetworkCoverage = value;
                // The location child has just built a new data source and the segment child has
                // flagged itself; this flags the group as well.
                RenderRequired = true;
            }
        }

        public virtual ICoverage Coverage
        {
            get { return NetworkCoverage; }
            // A coverage that is not an INetworkCoverage makes the cast throw
            // InvalidCastException; null passes through and clears both children.
            set { NetworkCoverage = (INetworkCoverage) value; }
        }

        /// <summary>
        /// The theme of the locations and segments.
        /// </summary>
        public override ITheme Theme
        {
            // Only the location child is read; it agrees with the segment child as long as the
            // theme is set through this property.
            get { return LocationLayer.Theme; }
            set
            {
                LocationLayer.Theme = value;
                SegmentLayer.Theme = value;
            }
        }

        public virtual IComparable MinValue
        {
            // Taken from the first component only; null when there is no coverage or it has no
            // components.
            get { return networkCoverage != null && networkCoverage.Components.Count > 0 ? (IComparable) networkCoverage.Components[0].MinValue : null; }
        }

        public virtual IComparable MaxValue
        {
            get { return networkCoverage != null && networkCoverage.Components.Count > 0 ? (IComparable) networkCoverage.Components[0].MaxValue : null; }
        }

        /// <summary>
        /// Draws a route (or another coverage without values to show) in one colour: its
        /// locations as squares and its segments as thick lines.
        /// </summary>
        public static void SetupRouteLayerTheme(NetworkCoverageGroupLayer layer, Color color)
        {
            // With no theme, both children fall back to their Style, which is what the next two
            // statements replace.
            layer.Theme = null;
            layer.LocationLayer.Style = new VectorStyle
                                            {
                                                GeometryType = typeof(IPoint),
                                                Fill = new SolidBrush(color),
                                                Shape = ShapeType.Square,
                                                ShapeSize = 8,
                                                EnableOutline = true
                                            };
            layer.SegmentLayer.Style = new VectorStyle
                                           {
                                               GeometryType = typeof(ILineString),
                                               Line = new Pen(Color.FromArgb(128, color), 6)
                                           };
        }
    }

    /// <summary>
    /// The locations of a network coverage.
    /// </summary>
    public class NetworkCoverageLocationLayer : VectorLayer
    {
        private INetworkCoverage networkCoverage;

        public NetworkCoverageLocationLayer()
        {
            Style = new VectorStyle { GeometryType = typeof(IPoint), ShapeSize = 8, EnableOutline = true };
        }

        public virtual INetworkCoverage NetworkCoverage
        {
            get { return networkCoverage; }
            set
            {
                networkCoverage = value;
                // The location list is copied into a new list when the coverage is set, so the
                // data source only follows later changes of the locations after the coverage is
                // set again.
                DataSource = value != null
                                 ? new FeatureCollection((IList) value.Locations.Values.Cast<INetworkLocation>().ToList(), typeof(INetworkLocation)) { CoordinateSystem = value.CoordinateSystem }
                                 : null;
            }
        }

        public override ICoordinateSystem CoordinateSystem
        {
            get { return networkCoverage != null ? networkCoverage.CoordinateSystem : null; }
        }

        /// <summary>
        /// Replaces the feature loop of VectorLayer, because a location's style comes from its
        /// value by index rather than from the feature itself.
        /// </summary>
        public override void OnRender(Graphics g, IMap map)
        {
            if (networkCoverage == null)
            {
                return;
            }
            var values = NetworkCoverageValues.GetCurrentValues(networkCoverage);
            var locations = networkCoverage.Locations.Values.Cast<INetworkLocation>().ToList();
            // Stops at the shorter of the two lists: with 5 locations and 3 values, only the first
            // 3 locations are drawn.
            for (var i = 0; i < locations.Count && i < values.Count; i++)
            {
                // A theme style that is not a VectorStyle becomes null through the cast, and that
                // location is skipped.
                var style = Theme != null ? Theme.GetStyle(values[i]) as VectorStyle : Style;
                var geometry = GetMapGeometry(locations[i]);
                if (style != null && style.Enabled && geometry != null)
                {
                    VectorRenderingHelper.RenderGeometry(g, map, geometry, style, DefaultPointSymbol, ClippingEnabled);
                }
            }
        }
    }

    /// <summary>
    /// The segments between neighbouring locations on each branch of a network coverage.
    /// </summary>
    public class NetworkCoverageSegmentLayer : VectorLayer
    {
        private INetworkCoverage networkCoverage;

        public NetworkCoverageSegmentLayer()
        {
            Style = new VectorStyle { GeometryType = typeof(ILineString), Line = new Pen(Color.Black, 3) };
        }

        public virtual INetworkCoverage NetworkCoverage
        {
            get { return networkCoverage; }
            set
            {
                networkCoverage = value;
                RenderRequired = true;
            }
        }

        public override ICoordinateSystem CoordinateSystem
        {
            get { return networkCoverage != null ? networkCoverage.CoordinateSystem : null; }
        }

        /// <summary>
        /// A null envelope makes Map.GetExtents skip this layer, so zooming to extents follows the
        /// locations only.
        /// </summary>
        public override GeoAPI.Geometries.Envelope Envelope
        {
            get { return null; }
        }

        public override void OnRender(Graphics g, IMap map)
        {
            if (networkCoverage == null)
            {
                return;
            }
            var values = NetworkCoverageValues.GetCurrentValues(networkCoverage);
            var locations = networkCoverage.Locations.Values.Cast<INetworkLocation>().ToList();
            // Each location is paired with its value by its original index before filtering and
            // grouping, so the pairing survives both; locations beyond the values get NaN, and
            // locations without a branch or geometry are dropped.
            var indexed = locations.Select((l, i) => new { Location = l, Value = i < values.Count ? values[i] : double.NaN })
                                   .Where(x => x.Location.Branch != null && x.Location.Geometry != null)
                                   .GroupBy(x => x.Location.Branch);
            foreach (var branch in indexed)
            {
                // Sorting by chainage makes neighbours along the branch consecutive, so each
                // segment joins two adjacent locations.
                var ordered = branch.OrderBy(x => x.Location.Chainage).ToList();
                for (var i = 1; i < ordered.Count; i++)
                {
                    // Mean of the two ends: values 2.0 and 4.0 give 3.0; a NaN at either end gives
                    // NaN, which then goes to the theme as is.
                    var value = (ordered[i - 1].Value + ordered[i].Value) / 2;
                    var style = Theme != null ? Theme.GetStyle(value) as VectorStyle : Style;
                    if (style == null || !style.Enabled)
                    {
                        continue;
                    }
                    // The segment is a straight line between the two location points and does not
                    // follow the branch geometry between them.
                    var segment = new LineString(new[] { ordered[i - 1].Location.Geometry.Coordinate, ordered[i].Location.Geometry.Coordinate });
                    // Wrapped in a Feature so it goes through GetMapGeometry in the same way the
                    // location points do.
                    var geometry = GetMapGeometry(new Feature { Geometry = segment });
                    VectorRenderingHelper.RenderGeometry(g, map, geometry, style, DefaultPointSymbol, ClippingEnabled);
                }
            }
        }
    }

    /// <summary>
    /// The values of a network coverage per location, at the first time when it depends on time.
    /// </summary>
    internal static class NetworkCoverageValues
    {
        public static IList<double> GetCurrentValues(INetworkCoverage coverage)
        {
            if (coverage.Components.Count == 0)
            {
                return new double[0];
            }
            var values = coverage.IsTimeDependent && coverage.Time.Values.Count > 0
                             ? coverage.Components[0].GetValues(new VariableValueFilter<DateTime>(coverage.Time, coverage.Time.Values[0]))
                             : coverage.Components[0].GetValues();
            return values.Cast<object>().Select(System.Convert.ToDouble).ToList();
        }
    }
}
