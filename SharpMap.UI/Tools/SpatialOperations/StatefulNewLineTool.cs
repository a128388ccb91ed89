using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Features;
using NetTopologySuite.Geometries;
using SharpMap.Api;
using SharpMap.UI.Mapping;

namespace SharpMap.UI.Tools.SpatialOperations
{
    /// <summary>
    /// Draws lines (or, with <see cref="CloseLine"/>, polygons as closed lines) on the map that are
    /// kept as long as the tool is active: the masks of the spatial operations. They are not added
    /// to a layer; <see cref="Lines"/> holds them (map coordinates) until the tool is deactivated.
    /// </summary>
    public class StatefulNewLineTool : NewLineTool
    {
        private readonly List<IFeature> lines = new List<IFeature>();

        public StatefulNewLineTool() : base(null, "draw line")
        {
        }

        /// <summary>
        /// Ends each line at its first point, making polygons.
        /// </summary>
        public bool CloseLine { get; set; }

        /// <summary>
        /// The lines drawn since the tool was activated.
        /// </summary>
        public IEnumerable<IFeature> Lines
        {
            get { return lines; }
        }

        public void ClearLines()
        {
            lines.Clear();
            Invalidate();
        }

        protected override void OnLineEnded(ILineString line)
        {
            var coordinates = line.Coordinates.ToList();
            if (CloseLine)
            {
                if (coordinates.Count < 3)
                {
                    return;
                }
                coordinates.Add(new Coordinate(coordinates[0].X, coordinates[0].Y));
            }
            lines.Add(new Feature { Geometry = new LineString(coordinates.ToArray()) });
        }

        public override void Render(Graphics graphics, IMap map)
        {
            using (var pen = CreateDrawingPen())
            using (var fill = new SolidBrush(Color.FromArgb(50, Color.DarkOrange)))
            {
                foreach (var line in lines.Select(l => (ILineString) l.Geometry))
                {
                    var points = MapGeometries.ToImage(line.Coordinates, map);
                    if (CloseLine)
                    {
                        graphics.FillPolygon(fill, points, FillMode.Alternate);
                    }
                    graphics.DrawLines(pen, points);
                }
            }
            base.Render(graphics, map);
        }

        protected override void OnActiveChanged()
        {
            base.OnActiveChanged();
            if (!IsActive)
            {
                lines.Clear();
            }
        }
    }
}
