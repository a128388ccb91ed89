using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GeoAPI.Geometries;
using SharpMap.Api;

namespace SharpMap.Rendering.Optimize
{
    /// <summary>
    /// Class that can be used to render big Regular Grid Coverage as a SharpMap geometry.
    /// Instead of colourizing each cell in a Regular Grid Coverage separately, 
    /// this class only colourizes cells where neighbour cells have a different colour. 
    /// </summary>
    internal class OptimizedRegularGridRenderableGrid : IRenderableGrid
    {
        /// <summary>
        /// Each entry is one polygon (merged cells), indexed in step with fillColorsArray.
        /// </summary>
        private readonly IEnumerable<PointF>[] verticesPointsArray;
        private readonly Color[] fillColorsArray;

        public OptimizedRegularGridRenderableGrid(IEnumerable<IEnumerable<PointF>> verticesPoints, IEnumerable<Color> fillColors)
        {
            verticesPointsArray = verticesPoints.ToArray();
            fillColorsArray = fillColors.ToArray(); // should have the same number of elements as verticesPointsArray
        }

        public OptimizedRegularGridRenderableGrid(IIndexedValueGrid indexedRectilinearValueVerticesGrid)
        {
            if (indexedRectilinearValueVerticesGrid == null)
            {
                verticesPointsArray = new IEnumerable<PointF>[0];
                fillColorsArray = new Color[0];
                return;
            }

            var verticesPointsList = new List<IEnumerable<PointF>>();
            var fillColorsList = new List<Color>();
            var cellCount = indexedRectilinearValueVerticesGrid.GetCellCount();
            var previousCellFillColor = Color.Transparent;
            // Starts as four default points; it is never compared while the previous colour is
            // still transparent.
            var previousCellRectangle = new PointF[4];
            for (var cellIndex = 0; cellIndex < cellCount; cellIndex++)
            {
                var cellFillColor = indexedRectilinearValueVerticesGrid.GetFillColor(cellIndex);
                // Transparent cells are skipped, so they also break a run: the next coloured cell
                // cannot match the last stored edge unless the two rectangles touch.
                if (cellFillColor != Color.Transparent)
                {
                    // Vertices are counterclockwise from the lower-left: 0 lower-left, 1
                    // lower-right, 2 upper-right, 3 upper-left.
                    var cellRectangle = indexedRectilinearValueVerticesGrid.GetVerticesPoints(cellIndex).ToArray();
                    // check if this this cell can be extended with the cell on the left. Vertices of cell on left are at index 1 and 2
                    if (cellFillColor == previousCellFillColor && previousCellRectangle[1] == cellRectangle[0] && previousCellRectangle[2] == cellRectangle[3])
                    {
                        // Widens the open run to the right. Cells are visited row by row, so only
                        // horizontal neighbours merge.
                        previousCellRectangle[1] = cellRectangle[1];
                        previousCellRectangle[2] = cellRectangle[2];
                    }
                    else
                    {
                        if (previousCellFillColor != Color.Transparent) // no previous cell yet ( first coloured cell in loop)
                        {
                            // The previous run is finished; it is stored with its own colour
                            // before being replaced.
                            verticesPointsList.Add(previousCellRectangle); // add previous cell y but not first loop ( where there is no previous cell )
                            fillColorsList.Add(previousCellFillColor);
                        }

                        // store this cell as reference for the next cell
                        previousCellRectangle = cellRectangle;
                        previousCellFillColor = cellFillColor;
                    }
                }
            }
            // add previous cell y, because it is not added in the loop
            if (previousCellFillColor != Color.Transparent)
            {
                verticesPointsList.Add(previousCellRectangle);
                fillColorsList.Add(previousCellFillColor);
            }

            verticesPointsArray = verticesPointsList.ToArray();
            fillColorsArray = fillColorsList.ToArray();
        }

        /// <summary>
        /// These properties are never set here and stay at their default values.
        /// </summary>
        public IList<Coordinate> Vertices { get; private set; }
        public int NumEdges { get; private set; }

        /// <summary>
        /// Cell indices start at 0. Each cell (contour polygon) gets a unique number
        /// with respect to its lower left corner.
        /// </summary>
        public int NumCells
        {
            get { return verticesPointsArray.Length; }
        }

        public IEnumerable<PointF> GetVerticesPoints(int cellIndex)
        {
            return verticesPointsArray[cellIndex];
        }

        public Color GetFillColor(int cellIndex)
        {
            return fillColorsArray[cellIndex];
        }

        // The merged cells are polygons with a colour, drawn as they are; they have no edges or
        // grid topology.
        public bool IsEdgeBlocked(int edgeIndex) { throw new System.NotSupportedException(); }
        public int GetVertexFromIndexForEdge(int edgeIndex) { throw new System.NotSupportedException(); }
        public int GetVertexToIndexForEdge(int edgeIndex) { throw new System.NotSupportedException(); }
        public Coordinate GetCellCenter(int cellIndex) { throw new System.NotSupportedException(); }
        public IList<int> GetCellIndicesForVertex(int vertexIndex) { throw new System.NotSupportedException(); }
        public IList<int> GetVertexIndicesForCell(int cellIndex) { throw new System.NotSupportedException(); }
    }
}
