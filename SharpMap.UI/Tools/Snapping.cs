using System.Linq;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.Editors.Snapping;
using SharpMap.UI.Mapping;

namespace SharpMap.UI.Tools
{
    /// <summary>
    /// Snaps the points of a feature edited or drawn in a layer to the features its snap rules
    /// (those of the layer's feature editor) name: to the nearest coordinate of such a feature
    /// within the pixel gravity of the rule.
    /// </summary>
    internal static class Snapping
    {
        /// <summary>
        /// The snapped position (map coordinates) of a point of the edited feature, or null when no
        /// rule snaps it; <paramref name="required"/> tells whether an obligatory rule applies to
        /// the point.
        /// </summary>
        public static Coordinate Snap(ILayer layer, IMap map, Coordinate worldPosition, bool isStart, bool isEnd,
                                      IFeature editedFeature, out bool required)
        {
            required = false;
            if (layer == null || map == null || layer.FeatureEditor == null || layer.FeatureEditor.SnapRules == null)
            {
                return null;
            }

            Coordinate best = null;
            var bestDistance = double.MaxValue;
            foreach (var rule in layer.FeatureEditor.SnapRules)
            {
                var snapRule = rule as SnapRule;
                if (snapRule != null && !AppliesTo(snapRule.SnapRole, isStart, isEnd))
                {
                    continue;
                }
                if (snapRule != null && snapRule.Obligatory)
                {
                    required = true;
                }

                var gravity = (snapRule != null ? snapRule.PixelGravity : 4) * map.PixelWidth;
                var box = new Envelope(worldPosition.X - gravity, worldPosition.X + gravity,
                                       worldPosition.Y - gravity, worldPosition.Y + gravity);
                foreach (var candidateLayer in map.GetAllLayers(false).Where(l => l.Visible))
                {
                    foreach (var feature in candidateLayer.GetFeatures(box).Where(f => f != editedFeature && rule.CanSnapTo(candidateLayer, f)))
                    {
                        var geometry = MapGeometries.GetMapGeometry(candidateLayer, feature);
                        if (geometry == null)
                        {
                            continue;
                        }
                        foreach (var coordinate in geometry.Coordinates)
                        {
                            var dx = coordinate.X - worldPosition.X;
                            var dy = coordinate.Y - worldPosition.Y;
                            var distance = System.Math.Sqrt(dx * dx + dy * dy);
                            if (distance <= gravity && distance < bestDistance)
                            {
                                bestDistance = distance;
                                best = new Coordinate(coordinate.X, coordinate.Y);
                            }
                        }
                    }
                }
            }
            return best;
        }

        private static bool AppliesTo(SnapRole role, bool isStart, bool isEnd)
        {
            switch (role)
            {
                case SnapRole.AllTrackers:
                    return true;
                case SnapRole.Start:
                    return isStart;
                case SnapRole.End:
                    return isEnd;
                case SnapRole.StartAndEnd:
                    return isStart || isEnd;
                default:
                    return false;
            }
        }
    }
}
