using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using log4net;
using NetTopologySuite.Geometries;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.Layers;
using SharpMap.UI.Mapping;

namespace SharpMap.UI.Tools
{
    /// <summary>
    /// Draws a new line with the mouse: each click adds a point, a double click (or Enter) ends the
    /// line, Escape drops it. The line is added to the first layer the layer filter accepts (through
    /// its data source); its points snap by the layer's snap rules. A tool with
    /// <see cref="MaxPoints"/> set ends the line when it has that many points.
    /// </summary>
    public class NewLineTool : MapTool
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(NewLineTool));

        protected readonly List<Coordinate> Points = new List<Coordinate>();
        private Coordinate mousePosition;

        public NewLineTool(Func<ILayer, bool> layerFilter, string name) : base(layerFilter)
        {
            Name = name;
        }

        /// <summary>
        /// The number of points after which the line ends (0: ended by a double click).
        /// </summary>
        public int MaxPoints { get; set; }

        /// <summary>
        /// The layer new lines are added to.
        /// </summary>
        public virtual VectorLayer VectorLayer
        {
            get { return Layers.OfType<VectorLayer>().FirstOrDefault(l => l.DataSource != null && !l.ReadOnly); }
        }

        public override void OnMouseDown(Coordinate worldPosition, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || !IsActive || e.Clicks > 1)
            {
                return;
            }

            bool required;
            var snapped = Snapping.Snap(VectorLayer, Map, worldPosition, Points.Count == 0, MaxPoints > 0 && Points.Count == MaxPoints - 1, null, out required);
            if (snapped == null && required)
            {
                return;
            }
            Points.Add(snapped ?? worldPosition);
            IsBusy = true;

            if (MaxPoints > 0 && Points.Count >= MaxPoints)
            {
                EndLine();
            }
            Invalidate();
        }

        public override void OnMouseMove(Coordinate worldPosition, MouseEventArgs e)
        {
            mousePosition = worldPosition;
            if (Points.Count > 0)
            {
                Invalidate();
            }
        }

        public override void OnMouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (IsActive && e.Button == MouseButtons.Left && Points.Count > 0)
            {
                EndLine();
            }
        }

        public override void OnKeyDown(KeyEventArgs e)
        {
            if (!IsActive)
            {
                return;
            }
            if (e.KeyCode == Keys.Escape)
            {
                Cancel();
            }
            else if (e.KeyCode == Keys.Enter && Points.Count > 0)
            {
                EndLine();
            }
        }

        public override void Cancel()
        {
            Points.Clear();
            base.Cancel();
            Invalidate();
        }

        /// <summary>
        /// Ends the line drawn: a line of at least two points is kept (see <see cref="OnLineEnded"/>).
        /// </summary>
        public void EndLine()
        {
            var coordinates = Points.ToList();
            Points.Clear();
            IsBusy = false;
            if (coordinates.Count >= 2)
            {
                OnLineEnded(new LineString(coordinates.ToArray()));
            }
            Invalidate();
        }

        /// <summary>
        /// Adds the ended line (map coordinates) to the target layer and selects it.
        /// </summary>
        protected virtual void OnLineEnded(ILineString line)
        {
            var layer = VectorLayer;
            if (layer == null)
            {
                log.WarnFormat("No layer to add a line to for tool {0}", Name);
                return;
            }
            var feature = layer.DataSource.Add(MapGeometries.ToLayerGeometry(layer, line));
            layer.RenderRequired = true;
            if (feature != null && MapControl != null)
            {
                MapControl.SelectTool.Clear();
                MapControl.SelectTool.AddSelection(layer, feature);
            }
        }

        /// <summary>
        /// Draws the line being drawn, up to the mouse.
        /// </summary>
        public override void Render(Graphics graphics, IMap map)
        {
            if (Points.Count == 0)
            {
                return;
            }
            var points = Points.Concat(mousePosition != null ? new[] { mousePosition } : new Coordinate[0]).ToArray();
            using (var pen = CreateDrawingPen())
            {
                if (points.Length > 1)
                {
                    graphics.DrawLines(pen, MapGeometries.ToImage(points, map));
                }
            }
            MapGeometries.DrawTrackers(graphics, map, Points);
        }

        protected virtual Pen CreateDrawingPen()
        {
            return new Pen(Color.DarkOrange, 2);
        }

        protected override void OnActiveChanged()
        {
            base.OnActiveChanged();
            if (!IsActive)
            {
                Points.Clear();
                IsBusy = false;
            }
        }
    }
}
