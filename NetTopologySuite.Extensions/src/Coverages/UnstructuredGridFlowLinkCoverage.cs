using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Grids;

namespace NetTopologySuite.Extensions.Coverages
{
    /// <summary>
    /// A coverage with a value for each of the flow links of an unstructured grid, located at the middle of the edge of each flow link.
    /// </summary>
    public class UnstructuredGridFlowLinkCoverage : UnstructuredGridCoverage
    {
        public UnstructuredGridFlowLinkCoverage() : base("flow links")
        {
        }

        public UnstructuredGridFlowLinkCoverage(UnstructuredGrid grid, bool isTimeDependent)
            : base(grid, "flow links", "flowlink_index", isTimeDependent)
        {
        }

        protected override int GetElementCount()
        {
            return Grid.FlowLinks.Count;
        }

        protected override Coordinate GetElementLocation(int index)
        {
            return Grid.FlowLinks[index].Edge.GetEdgeCenter(Grid);
        }
    }
}
