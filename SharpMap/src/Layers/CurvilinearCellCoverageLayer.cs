/*
 * Finds the grid cell under a query point and returns it as a feature whose geometry is the cell
 * outline. The point is first mapped back into the coverage's own coordinates, then matched to the
 * cell with the nearest center, and kept only if that cell's polygon actually contains or touches
 * it. Cells are drawn by a flat per-cell renderer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Units;
using ObraZo.Utils;
using ObraZo.Utils.Reflection;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Coverages;
using NetTopologySuite.Extensions.Features;
using NetTopologySuite.Geometries;
using SharpMap.Api.Layers;
using SharpMap.Editors;
using SharpMap.Rendering;
using SharpMap.Rendering.Thematics;

namespace SharpMap.Layers
{
    public class CurvilinearCellCoverageLayer : CurvilinearCoverageBaseLayer
    {
        /// <summary>
        /// A new renderer instance is created on each access.
        /// </summary>
        protected override IGridCoverageRenderer Renderer => new GridCellFlatCoverageRenderer();
        public override IEnumerable<IFeature> GetFeatures(IGeometry geometry, bool useCustomRenderers = true)
        {
            // Only concrete Point geometries are handled; any other geometry, or a missing grid,
            // yields no features.
            IPoint point = geometry as Point;
            IRenderableGrid grid = GetRenderableGrid();

            if (grid == null || point == null)
            {
                yield break;
            }

            if (CoordinateTransformation != null)
            {
                try
                {
                    // The map-side transformation is inverted so the point is in the coverage's
                    // coordinates; if the inversion or transform throws, no feature is returned.
                    point = SharpMap.CoordinateSystems.Transformations.GeometryTransform.TransformPoint(point, CoordinateTransformation.MathTransform.Inverse());
                }
                catch (Exception)
                {
                    yield break;
                }
            }


            CurvilinearCell cell = GetCellAtLocation(grid, point.Coordinate);
            if (cell == null)
            {
                yield break;
            }

            // The cell's vertex indices are resolved to coordinates in the order the grid lists
            // them.
            var vertices = cell.VertexIndices.Select(i => grid.Vertices[i]).ToList();

            // Polygon needs closed linear ring, so append first vertice
            LinearRing linearRing = new LinearRing((vertices.Concat(new[] {vertices[0]})).ToArray());

            var polygon = new Polygon(linearRing);

            // The nearest center need not lie in the cell that holds the point, for example when
            // the point is outside the grid, so the polygon test rejects such matches.
            if (!polygon.Intersects(point))
            {
                yield break;
            }

            if (Coverage is IRegularGridCoverage)
            {
                // With cell-center positioning the center is used directly; otherwise half a cell
                // is subtracted, e.g. center X 15 with DeltaX 10 gives X 10.
                bool isCellCenter = ((IRegularGridCoverage) Coverage).PointPosition == RegularGridPointPosition.CellCenter;
                var gridCell = new RegularGridCoverageCell
                {
                    Geometry = linearRing,
                    X = isCellCenter ? cell.CellCenter.X : cell.CellCenter.X - ((IRegularGridCoverage) Coverage).DeltaX / 2.0,
                    Y = isCellCenter ? cell.CellCenter.Y : cell.CellCenter.Y - ((IRegularGridCoverage) Coverage).DeltaY / 2.0,
                    RegularGridCoverage = (IRegularGridCoverage) Coverage
                };
                yield return gridCell;
            }
            else
            {
                yield return new Feature
                {
                    Geometry = linearRing
                };
            }
        }

        /// <summary>
        /// Scans every cell, so the cost grows with NumCells; on equal distances the lower index
        /// wins because the comparison is strict. Returns null when the grid has no cells.
        /// </summary>
        private static CurvilinearCell GetCellAtLocation(IRenderableGrid grid, Coordinate coordinate)
        {
            var minimalDistance = double.MaxValue;
            var closestCellIndex = -1;

            for (var i = 0; i < grid.NumCells; i++)
            {
                // Just take the Cell center
                var cellCenter = grid.GetCellCenter(i);
                var dist = NetTopologySuite.Extensions.Geometries.GeometryHelper.Distance(coordinate.X, coordinate.Y, cellCenter.X, cellCenter.Y);
                if (dist < minimalDistance)
                {
                    closestCellIndex = i;
                    minimalDistance = dist;
                }
            }

            if (closestCellIndex == -1)
            {
                return null;
            }

            var cell = new CurvilinearCell(grid.GetVertexIndicesForCell(closestCellIndex).ToArray(), grid.GetCellCenter(closestCellIndex));
            return cell;
        }
    }
}
