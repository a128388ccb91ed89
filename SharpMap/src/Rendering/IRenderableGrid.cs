using System.Collections.Generic;
using GeoAPI.Geometries;

namespace SharpMap.Rendering
{
    /// <summary>
    /// A grid as the grid renderers draw it: vertices, edges between two vertices and cells around
    /// vertices, all by index.
    /// </summary>
    public interface IRenderableGrid
    {
        IList<Coordinate> Vertices { get; }

        int NumEdges { get; }

        /// <summary>
        /// A blocked edge (a dam) is drawn in its own way.
        /// </summary>
        bool IsEdgeBlocked(int edgeIndex);

        int NumCells { get; }

        int GetVertexFromIndexForEdge(int edgeIndex);

        int GetVertexToIndexForEdge(int edgeIndex);

        Coordinate GetCellCenter(int cellIndex);

        IList<int> GetCellIndicesForVertex(int vertexIndex);

        IList<int> GetVertexIndicesForCell(int cellIndex);
    }
}
