using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.CoordinateSystems.Transformations;
using SharpMap.Layers;
using SharpMap.Rendering;

namespace SharpMap.UI.Mapping
{
    /// <summary>
    /// Geometries of features in map coordinates, as the map tools find and draw them.
    /// </summary>
    public static class MapGeometries
    {
        private const int TrackerSize = 6;

        /// <summary>
        /// The geometry of the feature in map coordinates (transformed when the layer is in another
        /// coordinate system than the map).
        /// </summary>
        public static IGeometry GetMapGeometry(ILayer layer, IFeature feature)
        {
            var baseLayer = layer as Layer;
            return baseLayer != null ? baseLayer.GetMapGeometry(feature) : feature.Geometry;
        }

        /// <summary>
        /// The geometry (map coordinates) in the coordinate system of the layer.
        /// </summary>
        public static IGeometry ToLayerGeometry(ILayer layer, IGeometry mapGeometry)
        {
            if (layer == null || layer.CoordinateTransformation == null)
            {
                return mapGeometry;
            }
            return GeometryTransform.TransformGeometry(mapGeometry, layer.CoordinateTransformation.MathTransform.Inverse());
        }

        /// <summary>
        /// Draws the geometry (map coordinates) into the image of the map: polygons filled and
        /// outlined, lines with the pen, points as small circles.
        /// </summary>
        public static void Draw(Graphics g, IMap map, IGeometry geometry, Pen pen, Brush fill)
        {
            var polygon = geometry as IPolygon;
            if (polygon != null)
            {
                VectorRenderingHelper.DrawPolygon(g, polygon, fill, pen, false, map);
                return;
            }
            var line = geometry as ILineString;
            if (line != null)
            {
                VectorRenderingHelper.DrawLineString(g, line, pen, map);
                return;
            }
            var point = geometry as IPoint;
            if (point != null)
            {
                var p = map.WorldToImage(point.Coordinate);
                g.DrawEllipse(pen, p.X - TrackerSize, p.Y - TrackerSize, 2 * TrackerSize, 2 * TrackerSize);
                return;
            }
            var collection = geometry as IGeometryCollection;
            if (collection != null)
            {
                foreach (var part in collection.Geometries)
                {
                    Draw(g, map, part, pen, fill);
                }
            }
        }

        /// <summary>
        /// Draws a small square on each coordinate of the geometry.
        /// </summary>
        public static void DrawTrackers(Graphics g, IMap map, IGeometry geometry)
        {
            DrawTrackers(g, map, geometry.Coordinates);
        }

        /// <summary>
        /// Draws a small square on each coordinate (up to a thousand).
        /// </summary>
        public static void DrawTrackers(Graphics g, IMap map, IEnumerable<Coordinate> coordinates)
        {
            if (coordinates == null || coordinates.Count() > 1000)
            {
                return;
            }
            foreach (var coordinate in coordinates.Distinct())
            {
                var p = map.WorldToImage(coordinate);
                var rectangle = new RectangleF(p.X - TrackerSize / 2f, p.Y - TrackerSize / 2f, TrackerSize, TrackerSize);
                g.FillRectangle(Brushes.White, rectangle);
                g.DrawRectangle(Pens.Black, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
            }
        }

        public static PointF[] ToImage(Coordinate[] coordinates, IMap map)
        {
            return coordinates.Select(map.WorldToImage).ToArray();
        }
    }
}
