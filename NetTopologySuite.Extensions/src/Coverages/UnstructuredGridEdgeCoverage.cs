using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Grids;

namespace NetTopologySuite.Extensions.Coverages
{
    /// <summary>
    /// A coverage with a value for each of the edges of an unstructured grid, located at the middle of each edge.
    /// </summary>
    public class UnstructuredGridEdgeCoverage : UnstructuredGridCoverage
    {
        public UnstructuredGridEdgeCoverage() : base("edges")
        {
        }

        public UnstructuredGridEdgeCoverage(UnstructuredGrid grid, bool isTimeDependent)
            : base(grid, "edges", "edge_index", isTimeDependent)
        {
        }

        protected override int GetElementCount()
        {
            return Grid.Edges.Count;
        }

        protected override Coordinate GetElementLocation(int index)
        {
            return Grid.Edges[index].GetEdgeCenter(Grid);
        }
    }
}
