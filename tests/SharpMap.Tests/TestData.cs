using System.Collections.Generic;
using System.Linq;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Coverages;
using NetTopologySuite.Extensions.Features;
using NetTopologySuite.Extensions.Grids;
using NetTopologySuite.Geometries;
using ObraZo.Utils.Collections.Generic;
using SharpMap.Api;
using SharpMap.Api.SpatialOperations;
using SharpMap.Data.Providers;
using SharpMap.SpatialOperations;

namespace SharpMap.Tests
{
    /// <summary>
    /// Made data for the tests: grids, coverages, point clouds, masks, and a set holding data.
    /// </summary>
    internal static class TestData
    {
        /// <summary>
        /// A set whose input is the data of the provider, as the spatial operation view makes it.
        /// </summary>
        public static ISpatialOperationSet CreateSet(IFeatureProvider provider)
        {
            var set = new SpatialOperationSet { Name = "set" };
            set.Inputs.Add(new SpatialOperationData(set) { Name = "input", FeatureType = provider.FeatureType, Provider = provider });
            return set;
        }

        /// <summary>
        /// 4 by 3 cells of 10 by 10 with their centres at x = 0, 10, 20, 30 and y = 0, 10, 20;
        /// value = x + y.
        /// </summary>
        public static RegularGridCoverage CreateRegularGrid()
        {
            var grid = new RegularGridCoverage(4, 3, 10, 10);
            var values = new List<double>();
            foreach (var y in grid.Y.Values)
            {
                foreach (var x in grid.X.Values)
                {
                    values.Add(x + y);
                }
            }
            grid.SetValues(values);
            return grid;
        }

        /// <summary>
        /// Nodes on a 3 by 3 raster of 10 m (numbered row by row from the lower left), its 12
        /// edges and its 4 square cells.
        /// </summary>
        public static UnstructuredGrid CreateUnstructuredGrid(bool withCells = true)
        {
            var vertices = new List<Coordinate>();
            for (var j = 0; j < 3; j++)
            {
                for (var i = 0; i < 3; i++)
                {
                    vertices.Add(new Coordinate(i * 10, j * 10));
                }
            }
            var links = new List<int[]>();
            for (var j = 0; j < 3; j++)
            {
                for (var i = 0; i < 2; i++)
                {
                    links.Add(new[] { j * 3 + i + 1, j * 3 + i + 2 });
                    links.Add(new[] { i * 3 + j + 1, (i + 1) * 3 + j + 1 });
                }
            }
            var cells = new[,] { { 1, 2, 5, 4 }, { 2, 3, 6, 5 }, { 4, 5, 8, 7 }, { 5, 6, 9, 8 } };
            return UnstructuredGridFactory.CreateFromVertexAndEdgeList(vertices, ToArray(links), withCells ? cells : null);
        }

        public static PointCloudFeatureProvider CreatePointCloud(params double[] xyzTriples)
        {
            var points = new List<IPointValue>();
            for (var i = 0; i < xyzTriples.Length; i += 3)
            {
                points.Add(new PointValue { X = xyzTriples[i], Y = xyzTriples[i + 1], Value = xyzTriples[i + 2] });
            }
            return new PointCloudFeatureProvider { PointCloud = new PointCloud { PointValues = points } };
        }

        /// <summary>
        /// A mask with one closed polygon (as drawn on the map) around the box.
        /// </summary>
        public static FeatureCollection CreateMask(double minX, double minY, double maxX, double maxY)
        {
            return CreateMask(new Feature
                                  {
                                      Geometry = new Polygon(new LinearRing(new[]
                                          {
                                              new Coordinate(minX, minY), new Coordinate(maxX, minY), new Coordinate(maxX, maxY),
                                              new Coordinate(minX, maxY), new Coordinate(minX, minY)
                                          }))
                                  });
        }

        public static FeatureCollection CreateMask(params IFeature[] features)
        {
            return new FeatureCollection(new EventedList<IFeature>(features), typeof(Feature));
        }

        public static double[] Values(IFeatureProvider provider)
        {
            return ((ICoverage) provider.GetFeature(0)).GetValues<double>().ToArray();
        }

        public static double[] PointValues(IFeatureProvider provider)
        {
            return provider.Features.Cast<IPointValue>().Select(p => p.Value).ToArray();
        }

        private static int[,] ToArray(IList<int[]> rows)
        {
            var result = new int[rows.Count, 2];
            for (var i = 0; i < rows.Count; i++)
            {
                result[i, 0] = rows[i][0];
                result[i, 1] = rows[i][1];
            }
            return result;
        }
    }
}
