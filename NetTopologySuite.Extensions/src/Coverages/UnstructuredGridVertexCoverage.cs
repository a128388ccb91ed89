using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Grids;

namespace NetTopologySuite.Extensions.Coverages
{
    /// <summary>
    /// A coverage with a value for each of the vertices of an unstructured grid, located at each vertex.
    /// </summary>
    public class UnstructuredGridVertexCoverage : UnstructuredGridCoverage
    {
        public UnstructuredGridVertexCoverage() : base("vertices")
        {
        }

        public UnstructuredGridVertexCoverage(UnstructuredGrid grid, bool isTimeDependent)
            : base(grid, "vertices", "vertex_index", isTimeDependent)
        {
        }

        protected override int GetElementCount()
        {
            return Grid.Vertices.Count;
        }

        protected override Coordinate GetElementLocation(int index)
        {
            return Grid.Vertices[index];
        }
    }
}
