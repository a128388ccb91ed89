using System.Collections.Generic;
using System.Drawing;

namespace SharpMap.Rendering.Optimize
{
    /// <summary>
    /// Cells with a value colour: the cells of a regular grid to be merged into fewer polygons.
    /// </summary>
    internal interface IIndexedValueGrid
    {
        int GetCellCount();

        /// <summary>
        /// The corners of the cell, counterclockwise from the lower left.
        /// </summary>
        IEnumerable<PointF> GetVerticesPoints(int cellIndex);

        Color GetFillColor(int cellIndex);
    }
}
