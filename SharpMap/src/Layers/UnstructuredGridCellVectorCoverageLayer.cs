/*
 * Places one vector per grid cell, anchored at the cell's center, so value index i belongs to cell
 * i.
 */
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Grids;

namespace SharpMap.Layers
{
    public class UnstructuredGridCellVectorCoverageLayer : UnstructuredGridVectorCoverageLayerBase
    {
        protected override int GetPointCount(UnstructuredGrid grid)
        {
            return grid.Cells.Count;
        }

        protected override Coordinate GetPoint(UnstructuredGrid grid, int i)
        {
            return grid.Cells[i].Center;
        }
    }
}
