using System;
using System.Linq;
using System.Windows.Forms;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using log4net;
using SharpMap.Api.Layers;
using SharpMap.UI.Mapping;
using Point = NetTopologySuite.Geometries.Point;

namespace SharpMap.UI.Tools
{
    /// <summary>
    /// Adds a point feature where the map is clicked, to the first layer the layer filter accepts
    /// (through its data source, so the feature is of the layer's type); the new feature is selected.
    /// The point snaps by the layer's snap rules.
    /// </summary>
    public class NewPointFeatureTool : MapTool
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(NewPointFeatureTool));

        public NewPointFeatureTool(Func<ILayer, bool> layerFilter, string name) : base(layerFilter)
        {
            Name = name;
        }

        /// <summary>
        /// The layer new features are added to.
        /// </summary>
        public ILayer TargetLayer
        {
            get { return Layers.FirstOrDefault(l => l.DataSource != null && !l.ReadOnly); }
        }

        public override void OnMouseDown(Coordinate worldPosition, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || !IsActive)
            {
                return;
            }
            AddFeature(worldPosition);
        }

        /// <summary>
        /// Adds a point feature at the world position (map coordinates) to the target layer; null
        /// when there is no target layer or an obligatory snap rule finds nothing to snap to.
        /// </summary>
        public IFeature AddFeature(Coordinate worldPosition)
        {
            var layer = TargetLayer;
            if (layer == null)
            {
                log.WarnFormat("No layer to add a feature to for tool {0}", Name);
                return null;
            }

            bool required;
            var snapped = Snapping.Snap(layer, Map, worldPosition, true, true, null, out required);
            if (snapped == null && required)
            {
                return null;
            }
            var position = snapped ?? worldPosition;

            var geometry = MapGeometries.ToLayerGeometry(layer, new Point(position.X, position.Y));
            var feature = layer.DataSource.Add(geometry);
            layer.RenderRequired = true;
            if (feature != null && MapControl != null)
            {
                MapControl.SelectTool.Clear();
                MapControl.SelectTool.AddSelection(layer, feature);
            }
            return feature;
        }
    }
}
