/*
 * Decides which grid elements are worth drawing and shrinks the matching value lists with them.
 * Element locations go through the layer-to-map projection and become image pixels by the map. An
 * element is kept only if it lies in or near the view and is the first to land in its pixel block.
 * Reduce then picks the values of the kept indices in the same order. The result is wrapped in
 * SubsetRenderableGrid, whose indices 0..n-1 lead back to the original elements; regular grid
 * coverages go whole to RegularRenderableGridSimplifier instead.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Geometries;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.Layers;
using SharpMap.Rendering.Optimize;

namespace SharpMap.Rendering
{
    /// <summary>
    /// Thins out the elements of large grids before drawing: elements outside the view are left
    /// out, and of elements drawn with a fixed pixel size (points, labels) at most one per block of
    /// that size is kept; lines at most one per pixel. Values are thinned out with their elements.
    /// Regular grid coverages are drawn as merged polygons of equally coloured cells.
    /// </summary>
    public class RenderableGridSimplifier
    {
        /// <summary>
        /// May be null, in which case Project leaves coordinates unchanged.
        /// </summary>
        private readonly Func<Coordinate, Coordinate> projection;

        /// <param name="projection">From layer to map coordinates.</param>
        public RenderableGridSimplifier(Func<Coordinate, Coordinate> projection)
        {
            this.projection = projection;
        }

        /// <summary>
        /// The cells of the regular grid coverage of the layer in the view, as polygons of merged
        /// cells with their colours; null where that does not apply (no regular grid coverage,
        /// elements drawn with a fixed size).
        /// </summary>
        public IRenderableGrid GetOptimizedGridForRegularGridCoverage(ILayer layer, GridElementType elementType, int fixedSize,
                                                                      IList<double> values, ITheme theme)
        {
            var coverageLayer = layer as ICoverageLayer;
            var coverage = coverageLayer != null ? coverageLayer.Coverage as IRegularGridCoverage : null;
            // Merged cells need a regular grid drawn as cells at data size, a theme, a map and
            // exactly one value per cell (SizeX × SizeY, so a 10 × 20 grid needs 200 values); in
            // any other case the result is null.
            if (coverage == null || elementType != GridElementType.Cells || fixedSize > 0 || values == null ||
                theme == null || layer.Map == null || values.Count != coverage.SizeX * coverage.SizeY)
            {
                return null;
            }
            var mathTransform = layer.CoordinateTransformation != null ? layer.CoordinateTransformation.MathTransform : null;
            return RegularRenderableGridSimplifier.GetOptimizedGrid(coverage, mathTransform, layer.Map, values, theme);
        }

        /// <summary>
        /// The grid reduced to the elements worth drawing, with <paramref name="values"/> reduced
        /// alike when <paramref name="reduceValues"/> and they are given per element.
        /// </summary>
        public IRenderableGrid GetQuadTreeOptimizedGrid(ILayer layer, IRenderableGrid grid, GridElementType elementType, int fixedSize,
                                                        bool reduceValues, ref IList<double> values)
        {
            // Without reduceValues the grid comes back whole even with a map, so elements and
            // values always stay the same length.
            if (grid == null || layer.Map == null || !reduceValues)
            {
                return grid;
            }

            var map = layer.Map;
            switch (elementType)
            {
                case GridElementType.Vertices:
                {
                    // Vertices are thinned by their own positions and edges by their midpoints,
                    // one element per fixedSize pixel block, or per pixel when fixedSize is 0 or
                    // less.
                    var kept = Thin(map, Enumerable.Range(0, grid.Vertices.Count), i => grid.Vertices[i], fixedSize);
                    values = Reduce(values, kept, grid.Vertices.Count);
                    return new SubsetRenderableGrid(grid, GridElementType.Vertices, kept);
                }
                case GridElementType.Edges:
                {
                    var kept = Thin(map, Enumerable.Range(0, grid.NumEdges), i => EdgeCenter(grid, i), fixedSize);
                    values = Reduce(values, kept, grid.NumEdges);
                    return new SubsetRenderableGrid(grid, GridElementType.Edges, kept);
                }
                default:
                {
                    var view = map.Envelope;
                    // Cells drawn at a fixed pixel size are thinned by their centres like points;
                    // cells drawn at data size are all kept when their projected bounding box
                    // meets the view, so no visible cell is dropped.
                    var kept = fixedSize > 0
                                   ? Thin(map, Enumerable.Range(0, grid.NumCells), grid.GetCellCenter, fixedSize)
                                   : Enumerable.Range(0, grid.NumCells).Where(c => CellInView(grid, c, view)).ToList();
                    values = Reduce(values, kept, grid.NumCells);
                    return new SubsetRenderableGrid(grid, GridElementType.Cells, kept);
                }
            }
        }

        /// <summary>
        /// The indices of the elements to draw (those in the view, at most one per pixel), with
        /// <paramref name="values"/> reduced to the same elements when asked.
        /// </summary>
        public IList<int> ReduceElementsAndValuesToRender<T>(ILayer layer, IList<T> elements, Func<T, RectangleF> boundingBox,
                                                             bool reduceValues, ref IList<double> values)
        {
            var map = layer.Map;
            IList<int> kept;
            // Without a map there is no view or pixel grid, so every element is kept.
            if (map == null)
            {
                kept = Enumerable.Range(0, elements.Count).ToList();
            }
            else
            {
                var occupied = new HashSet<long>();
                var view = map.Envelope;
                kept = new List<int>();
                for (var i = 0; i < elements.Count; i++)
                {
                    var box = boundingBox(elements[i]);
                    // RectangleF Top and Bottom are its smaller and larger Y, so this Envelope
                    // spans the whole box.
                    if (!view.Intersects(new Envelope(box.Left, box.Right, box.Top, box.Bottom)))
                    {
                        continue;
                    }
                    var pixel = map.WorldToImage(new Coordinate(box.X + box.Width / 2, box.Y + box.Height / 2));
                    // The first element whose box centre lands on a pixel takes it and later ones
                    // there are dropped, so the order of elements decides which one survives.
                    if (occupied.Add(PixelKey(pixel, 1)))
                    {
                        kept.Add(i);
                    }
                }
            }
            if (reduceValues)
            {
                values = Reduce(values, kept, elements.Count);
            }
            return kept;
        }

        /// <summary>
        /// Elements more than one block outside the image are skipped. For blockSize 10 on an 800 ×
        /// 600 image, pixels from -10 to 810 across and -10 to 610 down still count, so symbols
        /// straddling an edge are drawn.
        /// </summary>
        private IList<int> Thin(IMap map, IEnumerable<int> indices, Func<int, Coordinate> location, int fixedSize)
        {
            // A fixedSize of 0 or less falls back to one-pixel blocks.
            var blockSize = Math.Max(1, fixedSize);
            var occupied = new HashSet<long>();
            var width = map.Size.Width;
            var height = map.Size.Height;
            var kept = new List<int>();
            foreach (var i in indices)
            {
                var pixel = map.WorldToImage(Project(location(i)));
                if (pixel.X < -blockSize || pixel.Y < -blockSize || pixel.X > width + blockSize || pixel.Y > height + blockSize)
                {
                    continue;
                }
                if (occupied.Add(PixelKey(pixel, blockSize)))
                {
                    kept.Add(i);
                }
            }
            return kept;
        }

        private bool CellInView(IRenderableGrid grid, int cell, Envelope view)
        {
            // An empty envelope grown by each projected corner gives the cell's bounding box in
            // map coordinates, the same space as the view.
            var box = new Envelope();
            foreach (var vertex in grid.GetVertexIndicesForCell(cell))
            {
                box.ExpandToInclude(Project(grid.Vertices[vertex]));
            }
            return view.Intersects(box);
        }

        private static Coordinate EdgeCenter(IRenderableGrid grid, int edge)
        {
            var from = grid.Vertices[grid.GetVertexFromIndexForEdge(edge)];
            var to = grid.Vertices[grid.GetVertexToIndexForEdge(edge)];
            return new Coordinate((from.X + to.X) / 2, (from.Y + to.Y) / 2);
        }

        private Coordinate Project(Coordinate c)
        {
            return projection != null ? projection(c) : c;
        }

        /// <summary>
        /// Puts the row in the high 32 bits and the column in the low 32; pixel (25.5, 13) with
        /// blockSize 10 gives column 2, row 1, key (1 &lt;&lt; 32) ^ 2. Floor keeps negative pixels
        /// in their own block, so -3 lands in column -1, not 0.
        /// </summary>
        private static long PixelKey(PointF pixel, int blockSize)
        {
            var column = (long) Math.Floor(pixel.X / blockSize);
            var row = (long) Math.Floor(pixel.Y / blockSize);
            return (row << 32) ^ (column & 0xffffffffL);
        }

        /// <summary>
        /// Values that are null or not one per element are passed through untouched; otherwise
        /// values [5, 6, 7] with kept [0, 2] become [5, 7].
        /// </summary>
        private static IList<double> Reduce(IList<double> values, IList<int> kept, int elementCount)
        {
            if (values == null || values.Count != elementCount)
            {
                return values;
            }
            return kept.Select(i => values[i]).ToList();
        }

        /// <summary>
        /// Some of the vertices, edges or cells of a grid (by their indices in the grid).
        /// </summary>
        private class SubsetRenderableGrid : IRenderableGrid
        {
            private readonly IRenderableGrid grid;
            private readonly GridElementType elementType;
            private readonly IList<int> indices;
            private readonly IList<Coordinate> vertices;

            public SubsetRenderableGrid(IRenderableGrid grid, GridElementType elementType, IList<int> indices)
            {
                this.grid = grid;
                this.elementType = elementType;
                this.indices = indices;
                // Only a vertex subset has a reduced vertex list; edge and cell subsets keep the
                // full list because the vertex indices they forward from the wrapped grid still
                // point into it.
                vertices = elementType == GridElementType.Vertices ? indices.Select(i => grid.Vertices[i]).ToList() : grid.Vertices;
            }

            public IList<Coordinate> Vertices
            {
                get { return vertices; }
            }

            /// <summary>
            /// A subset of one element type reports none of the others, so edge drawing finds no
            /// cells and vice versa.
            /// </summary>
            public int NumEdges
            {
                get { return elementType == GridElementType.Edges ? indices.Count : 0; }
            }

            public bool IsEdgeBlocked(int edgeIndex)
            {
                // The subset index is turned through indices into the wrapped grid's index; the
                // other forwarding members do the same.
                return grid.IsEdgeBlocked(indices[edgeIndex]);
            }

            public int NumCells
            {
                get { return elementType == GridElementType.Cells ? indices.Count : 0; }
            }

            public int GetVertexFromIndexForEdge(int edgeIndex)
            {
                return grid.GetVertexFromIndexForEdge(indices[edgeIndex]);
            }

            public int GetVertexToIndexForEdge(int edgeIndex)
            {
                return grid.GetVertexToIndexForEdge(indices[edgeIndex]);
            }

            public Coordinate GetCellCenter(int cellIndex)
            {
                return grid.GetCellCenter(indices[cellIndex]);
            }

            public IList<int> GetCellIndicesForVertex(int vertexIndex)
            {
                throw new NotSupportedException();
            }

            public IList<int> GetVertexIndicesForCell(int cellIndex)
            {
                return grid.GetVertexIndicesForCell(indices[cellIndex]);
            }
        }
    }
}
