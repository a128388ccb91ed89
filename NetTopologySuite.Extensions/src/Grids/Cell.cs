using GeoAPI.Geometries;

namespace NetTopologySuite.Extensions.Grids
{
    /// <summary>
    /// A cell (face) of an unstructured grid: the indices of its corner vertices in order, and its
    /// centre.
    /// </summary>
    public class Cell
    {
        public Cell()
        {
            VertexIndices = new int[0];
        }

        public Cell(int[] vertexIndices)
        {
            VertexIndices = vertexIndices;
        }

        public int[] VertexIndices { get; set; }

        public double CenterX { get; set; }

        public double CenterY { get; set; }

        public Coordinate Center
        {
            get { return new Coordinate(CenterX, CenterY); }
        }
    }
}
