/*
 * Reprojects geometries and envelopes through an IMathTransform. The geometry overloads all hand
 * the work to the NetTopologySuite GeometryTransform, and the short overloads use one shared
 * GeometryFactory. The point and line helpers cast the result back to the kind they were given.
 * TransformBox does not transform the box as a polygon: it transforms eight sample points on its
 * edge and takes their bounding box.
 */
using GeoAPI.CoordinateSystems.Transformations;
using GeoAPI.Geometries;
using NetTopologySuite.Geometries;

namespace SharpMap.CoordinateSystems.Transformations
{
    /// <summary>
    /// Transforms geometries and boxes from one coordinate system to another.
    /// </summary>
    public static class GeometryTransform
    {
        /// <summary>
        /// Shared by every overload that takes no factory, so all their results are built by this
        /// one factory with its default settings.
        /// </summary>
        private static readonly GeometryFactory factory = new GeometryFactory();

        public static IGeometry TransformGeometry(IGeometry geometry, IMathTransform transform)
        {
            return TransformGeometry(factory, geometry, transform);
        }

        public static IGeometry TransformGeometry(GeometryFactory geometryFactory, IGeometry geometry, IMathTransform transform)
        {
            return NetTopologySuite.CoordinateSystems.Transformations.GeometryTransform.TransformGeometry(geometryFactory, geometry, transform);
        }

        public static IPoint TransformPoint(IPoint point, IMathTransform transform)
        {
            // The cast throws InvalidCastException if the transformed result is not an IPoint.
            return (IPoint) TransformGeometry(point, transform);
        }

        public static ILineString TransformLineString(ILineString line, IMathTransform transform)
        {
            // The cast throws InvalidCastException if the transformed result is not an
            // ILineString.
            return (ILineString) TransformGeometry(line, transform);
        }

        /// <summary>
        /// The box around the transformed corners and edge midpoints of the box.
        /// </summary>
        public static Envelope TransformBox(Envelope box, IMathTransform transform)
        {
            // A null reference or a null (empty) envelope is returned unchanged and is never
            // transformed.
            if (box == null || box.IsNull)
            {
                return box;
            }
            var midX = (box.MinX + box.MaxX) / 2;
            var midY = (box.MinY + box.MaxY) / 2;
            // The points go round the box. The midpoints catch the bulge of an edge that curves
            // under the transform; for a box (0,0)-(10,4) they lie at x 5 and y 2.
            var points = new[]
                             {
                                 new[] { box.MinX, box.MinY }, new[] { midX, box.MinY }, new[] { box.MaxX, box.MinY },
                                 new[] { box.MaxX, midY }, new[] { box.MaxX, box.MaxY }, new[] { midX, box.MaxY },
                                 new[] { box.MinX, box.MaxY }, new[] { box.MinX, midY }
                             };
            // Starts as a null envelope, so the first ExpandToInclude sets it to exactly that
            // point.
            var result = new Envelope();
            foreach (var p in transform.TransformList(points))
            {
                result.ExpandToInclude(p[0], p[1]);
            }
            return result;
        }
    }
}
