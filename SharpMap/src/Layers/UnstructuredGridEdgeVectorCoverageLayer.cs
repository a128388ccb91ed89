/*
 * Places one vector per grid edge, anchored at the edge center computed from the grid, so value
 * index i belongs to edge i.
 */
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Grids;

namespace SharpMap.Layers
{
    public class UnstructuredGridEdgeVectorCoverageLayer : UnstructuredGridVectorCoverageLayerBase
    {
        protected override int GetPointCount(UnstructuredGrid grid)
        {
            return grid.Edges.Count;
        }

        protected override Coordinate GetPoint(UnstructuredGrid grid, int i)
        {
            return grid.Edges[i].GetEdgeCenter(grid);
        }
    }
}
