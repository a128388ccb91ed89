/*
 * Places one vector per flow link, anchored at the link center computed from the grid vertices, so
 * value index i belongs to flow link i.
 */
using NetTopologySuite.Extensions.Grids;
using GeoAPI.Geometries;

namespace SharpMap.Layers
{
    internal class UnstructuredGridFlowLinkVectorCoverageLayer : UnstructuredGridVectorCoverageLayerBase
    {
        protected override int GetPointCount(UnstructuredGrid grid)
        {
            return grid.FlowLinks.Count;
        }

        protected override Coordinate GetPoint(UnstructuredGrid grid, int i)
        {
            return grid.FlowLinks[i].GetCenter(grid.Vertices);
        }
    }
}
