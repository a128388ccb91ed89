/*
 * Lets the user click sample points into a target vector layer. Each left click while the tool is
 * active stores the point twice: as a layer-coordinate geometry in the layer's data source, and as
 * a map-coordinate feature in points, which Render draws as small circles. Points are cleared when
 * the target changes or the tool is deactivated, while the data source keeps its geometries.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Features;
using SharpMap.Api;
using SharpMap.Layers;
using SharpMap.UI.Mapping;
using Point = NetTopologySuite.Geometries.Point;

namespace SharpMap.UI.Tools.SpatialOperations
{
    /// <summary>
    /// Picks sample points on the map: each click adds a point to the data source of
    /// <see cref="TargetLayer"/> (in the layer's coordinate system), which the tool draws itself.
    /// <see cref="Points"/> holds the points picked (map coordinates) while the tool is active.
    /// </summary>
    public class SamplePointTool : MapTool
    {
        private readonly List<IFeature> points = new List<IFeature>();
        private VectorLayer targetLayer;

        public SamplePointTool()
        {
            Name = "pick samples";
        }

        public VectorLayer TargetLayer
        {
            get { return targetLayer; }
            set
            {
                // Changing the target drops the picks shown for the previous one.
                targetLayer = value;
                points.Clear();
                if (targetLayer != null && Map != null)
                {
                    // The layer is linked only when both the layer and the map are set.
                    targetLayer.Map = Map;
                }
                Invalidate();
            }
        }

        public IEnumerable<IFeature> Points
        {
            get { return points; }
        }

        public override void OnMouseDown(Coordinate worldPosition, MouseEventArgs e)
        {
            if (!IsActive || e.Button != MouseButtons.Left || targetLayer == null || targetLayer.DataSource == null)
            {
                return;
            }
            var mapPoint = new Point(worldPosition.X, worldPosition.Y);
            // The data source gets the point converted by ToLayerGeometry, while points keeps the
            // map point for drawing.
            targetLayer.DataSource.Add(MapGeometries.ToLayerGeometry(targetLayer, mapPoint));
            // Makes the layer draw itself again with the added geometry.
            targetLayer.RenderRequired = true;
            points.Add(new Feature { Geometry = mapPoint });
            Invalidate();
        }

        public override void OnKeyDown(KeyEventArgs e)
        {
            if (IsActive && e.KeyCode == Keys.Escape && MapControl != null)
            {
                // Escape hands control back to the map control's select tool.
                MapControl.ActivateTool(MapControl.SelectTool);
            }
        }

        public override void Render(Graphics graphics, IMap map)
        {
            if (targetLayer == null || !targetLayer.Visible)
            {
                return;
            }
            using (var pen = new Pen(Color.Black))
            {
                // The fill falls back to aqua when the layer has no style fill.
                var fill = targetLayer.Style != null && targetLayer.Style.Fill != null ? targetLayer.Style.Fill : Brushes.Aqua;
                foreach (var point in points.Select(p => p.Geometry.Coordinate))
                {
                    var p = map.WorldToImage(point);
                    // Draws an 8 by 8 pixel circle centred on the point, reaching 4 pixels to each
                    // side.
                    graphics.FillEllipse(fill, p.X - 4, p.Y - 4, 8, 8);
                    graphics.DrawEllipse(pen, p.X - 4, p.Y - 4, 8, 8);
                }
            }
        }

        protected override void OnActiveChanged()
        {
            base.OnActiveChanged();
            if (!IsActive)
            {
                // Points are kept only for the current activation.
                points.Clear();
            }
            Invalidate();
        }
    }
}
