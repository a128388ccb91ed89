using System.Collections.Generic;
using GeoAPI.CoordinateSystems.Transformations;
using GeoAPI.Geometries;

namespace SharpMap.CoordinateSystems.Transformations
{
    /// <summary>
    /// Transforms coordinates (of grids and samples drawn again and again) into the map system and
    /// keeps the results, until the transformation changes.
    /// </summary>
    public class CoordinateTransformationCache
    {
        private readonly Dictionary<Coordinate, Coordinate> cache = new Dictionary<Coordinate, Coordinate>();
        private ICoordinateTransformation transformation;

        public void SetTransformation(ICoordinateTransformation coordinateTransformation)
        {
            lock (cache)
            {
                transformation = coordinateTransformation;
                cache.Clear();
            }
        }

        /// <summary>
        /// The coordinate in the map system (the coordinate itself without a transformation).
        /// </summary>
        public Coordinate PerformProjection(Coordinate world)
        {
            if (transformation == null || world == null)
            {
                return world;
            }
            lock (cache)
            {
                Coordinate projected;
                if (!cache.TryGetValue(world, out projected))
                {
                    var result = transformation.MathTransform.Transform(new[] { world.X, world.Y });
                    projected = new Coordinate(result[0], result[1]);
                    cache[new Coordinate(world)] = projected;
                }
                return projected;
            }
        }
    }
}
