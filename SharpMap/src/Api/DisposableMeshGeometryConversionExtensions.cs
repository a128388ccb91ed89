/*
 * Converts the flat arrays of a DisposableMeshGeometry into lists of Cell, Coordinate and Edge
 * objects. Face nodes and edge nodes are stored row by row in single arrays. GetBlockFromArray
 * cuts one fixed-size row out at a time for CreateCells and CreateEdges.
 */
using System.Collections.Generic;
using System.Linq;
using GeoAPI.Extensions.Networks;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Grids;

namespace SharpMap.Api
{
    public static class DisposableMeshGeometryConversionExtensions
    {
        public static IList<Cell> CreateCells(this DisposableMeshGeometry mesh)
        {
            var cells = new List<Cell>();

            for (int i = 0; i < mesh.numberOfFaces; i++)
            {
                var faceNodes = GetBlockFromArray(mesh.faceNodes, mesh.maxNumberOfFaceNodes, i);
                // Rows are maxNumberOfFaceNodes wide, so shorter faces are padded with -999. For
                // example, with width 4, face 2 reads entries 8 to 11, and a triangle keeps its
                // three real nodes.
                cells.Add(new Cell(faceNodes.Where(j => j != -999).ToArray())
                {
                    CenterX = mesh.faceX[i],
                    CenterY = mesh.faceY[i]
                });
            }

            return cells;
        }

        public static IList<Coordinate> CreateVertices(this DisposableMeshGeometry mesh)
        {
            return mesh.xNodes
                .Select((t, i) => new Coordinate(t, mesh.yNodes[i], mesh.zNodes[i]))
                .ToList();
        }

        public static IList<Edge> CreateEdges(this DisposableMeshGeometry mesh)
        {
            var edges = new List<Edge>();
            for (int i = 0; i < mesh.numberOfEdges; i++)
            {
                // Each edge takes two consecutive entries, so edge i uses positions 2i and 2i+1.
                var edgeNodes = GetBlockFromArray(mesh.edgeNodes, 2, i);
                edges.Add(new Edge(edgeNodes[0], edgeNodes[1]));
            }
            return edges;
        }

        private static T[] GetBlockFromArray<T>(T[] fullArray, int blockSize, int blockIndex)
        {
            var block = new T[blockSize];

            var startIndexForArray = blockIndex * blockSize;

            System.Array.Copy(fullArray, startIndexForArray, block, 0, blockSize);

            return block;
        }
    }
}
