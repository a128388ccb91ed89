using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Grids;

namespace NetTopologySuite.Extensions.Coverages
{
    /// <summary>
    /// A coverage with a value for each of the cells of an unstructured grid, located at the centre of each cell.
    /// </summary>
    public class UnstructuredGridCellCoverage : UnstructuredGridCoverage
    {
        public UnstructuredGridCellCoverage() : base("cells")
        {
        }

        public UnstructuredGridCellCoverage(UnstructuredGrid grid, bool isTimeDependent)
            : base(grid, "cells", "cell_index", isTimeDependent)
        {
        }

        protected override int GetElementCount()
        {
            return Grid.Cells.Count;
        }

        protected override Coordinate GetElementLocation(int index)
        {
            return Grid.Cells[index].Center;
        }
    }
}
