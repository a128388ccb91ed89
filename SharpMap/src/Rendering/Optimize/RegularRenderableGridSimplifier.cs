using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Geometries;
using GeoAPI.CoordinateSystems.Transformations;
using SharpMap.Api;

namespace SharpMap.Rendering.Optimize
{
    /// <summary>
    /// Class that can be used to render big Regular Grid Coverage as a SharpMap geometry.
    /// Instead of colorizing each cell in a Regular Grid Coverage separately, 
    /// this class only colorizes cells where neighbor cells have a different colour. 
    /// </summary>
    internal static class RegularRenderableGridSimplifier
    {
        /// <summary>
        /// mathTransform maps coverage coordinates to map coordinates; null means the coverage is
        /// drawn in the map's own coordinate system.
        /// </summary>
        public static IRenderableGrid GetOptimizedGrid(IRegularGridCoverage regularGridCoverage, IMathTransform mathTransform, IMap map, IList<double> values, ITheme theme)
        {
            if (mathTransform != null)
            {
                // direct simplify of a transformed Coverage is to slow, so we lookup all cells that can have colour on the SharpMap in the Transformed coverage space 
                // by running trough pixel on the map.
                // The number of elements that are checked is depended on the size of the RegularGridCoverage and its positioning in the transformed space (for instance falling outside the SharpMap view)
                return GetTransformedOptimizedGrid(regularGridCoverage, mathTransform, map, values, theme);
            }
            return GetOptimizedGrid(regularGridCoverage, map, values, theme);
        }

        private static IRenderableGrid GetOptimizedGrid(IRegularGridCoverage regularGridCoverage, IMap map, IList<double> values, ITheme theme)
        {
            var indexedCartesianValueVerticesGrid = new IndexedCartesianValueVerticesGrid(regularGridCoverage, values, theme);
            var cartesianVerticesGrid = new CartesianVerticesGrid(map);
            // Can pass null when the coverage lies outside the view; the renderable grid is then
            // empty.
            return new OptimizedRegularGridRenderableGrid(IntersectWithMaxOnePointInEachCell(indexedCartesianValueVerticesGrid, cartesianVerticesGrid));
        }

        private static IRenderableGrid GetTransformedOptimizedGrid(IRegularGridCoverage regularGridCoverage, IMathTransform mathTransform, IMap map, IList<double> values, ITheme theme)
        {
            // because we have a sheared grid there's no way to exactly cut the grid on the extents of a view map
            // so we cut it as exactly as possible.
            if (regularGridCoverage.SizeX <= 0 || regularGridCoverage.SizeY <= 0)
            {
                // can't render empty coverage cell count == 0, layerWmsDecorator renderBounds has NaN values ( for instance new RegularGridCoverage())
                return null;
            }

            // Product of the map's per-pixel width and height, which can be read as the area of
            // one pixel in map units.
            var viewMapPixelSize = map.PixelHeight * map.PixelWidth;
            var transformedSurfaceSize = EstimateTransformedSurfaceSize(regularGridCoverage, mathTransform);
            // transformed coverage cell size
            var estimatedTransformedCellSizeInMeters = transformedSurfaceSize / regularGridCoverage.SizeX / regularGridCoverage.SizeY;
            // When a pixel is larger than a cell, walking the pixels needs fewer lookups than
            // walking the cells; otherwise the cells are walked.
            if (viewMapPixelSize > estimatedTransformedCellSizeInMeters)
            {
                return GetOptimizedGridByRunningThroughViewMapCells(regularGridCoverage, mathTransform, map, values, theme);
            }
            else
            {
                return GetOptimizedGridByRunningThroughRegularGridCoverageCells(regularGridCoverage, mathTransform, map, values, theme);
            }
        }

        /// <summary>
        /// cut indexedCartesianValueGrid to the extents of cartesianVerticesGrid. 
        /// The indexedCartesianValueGrid is extended with half a cell at all sides for the cutting
        /// </summary>
        /// <param name="indexedCartesianValueVerticesGrid"></param>
        /// <param name="cartesianVerticesGrid"></param>
        /// <returns></returns>
        private static FilteredIndexedCartesianValueVerticesGrid IntersectWithMaxOnePointInEachCell(IndexedCartesianValueVerticesGrid indexedCartesianValueVerticesGrid,
                                                                                                    CartesianVerticesGrid cartesianVerticesGrid)
        {
            var indexedCartesianValueGridEnvelope = new Envelope(indexedCartesianValueVerticesGrid.MinX, indexedCartesianValueVerticesGrid.MaxX, indexedCartesianValueVerticesGrid.MinY, indexedCartesianValueVerticesGrid.MaxY);
            var intersectingCartesianVerticesGridEnvelope = new Envelope(cartesianVerticesGrid.MinX, cartesianVerticesGrid.MaxX, cartesianVerticesGrid.MinY, cartesianVerticesGrid.MaxY);
            var intersectionEnvelope = indexedCartesianValueGridEnvelope.Intersection(intersectingCartesianVerticesGridEnvelope);
            if (intersectionEnvelope.IsNull)  // no intersection
            {
                return null;
            }
            // GetSubSet only keeps cells whose centre is inside the envelope. Adding half a cell
            // on each side keeps the border cells that only partly overlap the view.
            intersectionEnvelope.ExpandBy(0.5 * indexedCartesianValueVerticesGrid.CellSizeX, 0.5 * indexedCartesianValueVerticesGrid.CellSizeY);
            var subset = indexedCartesianValueVerticesGrid.GetSubSet(intersectionEnvelope);
            if (subset == null)
            {
                return null;
            }
            return GetMaxOneGridPointInEachCompareGridCell(subset, cartesianVerticesGrid);
        }

        private static FilteredIndexedCartesianValueVerticesGrid GetMaxOneGridPointInEachCompareGridCell(IndexedCartesianValueVerticesGrid indexedCartesianValueVerticesGrid,
                                                                                                         CartesianVerticesGrid compareVerticesGrid)
        {
            // When screen cells are no bigger than data cells, every data cell can get its own
            // pixel, so nothing is filtered.
            if (compareVerticesGrid.CellSizeX <= indexedCartesianValueVerticesGrid.CellSizeX &&
                compareVerticesGrid.CellSizeY <= indexedCartesianValueVerticesGrid.CellSizeY)
            {
                return new FilteredIndexedCartesianValueVerticesGrid(indexedCartesianValueVerticesGrid);
            }

            var indicesX = new List<int>();
            if (compareVerticesGrid.CellSizeX <= indexedCartesianValueVerticesGrid.CellSizeX)
            {
                indicesX.AddRange(new FilteredIndexedCartesianValueVerticesGrid(indexedCartesianValueVerticesGrid).CellIndexX);
            }
            else
            {
                var minY = indexedCartesianValueVerticesGrid.MinY;
                var maxY = indexedCartesianValueVerticesGrid.MaxY;
                var xVertices = compareVerticesGrid.GetVerticesX().ToArray();
                // For each pixel column, the first data column whose centre falls in it is kept,
                // so at most one data column is kept per pixel.
                for (var index = 1; index < xVertices.Length; index++)
                {
                    var verticalCompareLine = new Envelope(xVertices[index - 1], xVertices[index], minY, maxY);
                    var subset = indexedCartesianValueVerticesGrid.GetSubSet(verticalCompareLine);
                    if (subset != null)
                    {
                        // The column relative to this grid is the offset difference modulo the
                        // underlying row width. This assumes the subset starts in the same row as
                        // its parent, which holds because the envelope spans the full height.
                        indicesX.Add((subset.CellIndexOffSet - indexedCartesianValueVerticesGrid.CellIndexOffSet) % indexedCartesianValueVerticesGrid.ValueVerticesGrid.CellCountX);
                    }
                }
            }

            var indicesY = new List<int>();
            if (compareVerticesGrid.CellSizeY <= indexedCartesianValueVerticesGrid.CellSizeY)
            {
                indicesY.AddRange(new FilteredIndexedCartesianValueVerticesGrid(indexedCartesianValueVerticesGrid).CellIndexY);
            }
            else
            {
                var minX = indexedCartesianValueVerticesGrid.MinX;
                var maxX = indexedCartesianValueVerticesGrid.MaxX;
                var yVertices = compareVerticesGrid.GetVerticesY().ToArray();
                for (var index = 1; index < yVertices.Count(); index++)
                {
                    var horizontalCompareLine = new Envelope(minX, maxX, yVertices[index - 1], yVertices[index]);
                    var subset = indexedCartesianValueVerticesGrid.GetSubSet(horizontalCompareLine);
                    if (subset != null)
                    {
                        // The row relative to this grid is the offset difference divided by the
                        // underlying row width.
                        indicesY.Add((subset.CellIndexOffSet - indexedCartesianValueVerticesGrid.CellIndexOffSet) / indexedCartesianValueVerticesGrid.ValueVerticesGrid.CellCountX);
                    }
                }

            }
            return new FilteredIndexedCartesianValueVerticesGrid(indexedCartesianValueVerticesGrid, indicesX, indicesY);
        }

        /// <summary>
        /// get a list of coverage cells that intersect with the viewMap extent. Cells that intersect multiple times are simplified to result just 1 time.
        /// </summary>
        /// <param name="regularGridCoverage"></param>
        /// <param name="mathTransform"> transform from the regular grid grid coordinates to the wmsView grid coordinates</param>
        /// <param name="viewMapTransformed"></param>
        /// <param name="theme"></param>
        /// <returns></returns>
        private static IRenderableGrid GetOptimizedGridByRunningThroughRegularGridCoverageCells(IRegularGridCoverage regularGridCoverage, 
                                                                                                IMathTransform mathTransform, 
                                                                                                IMap viewMapTransformed, 
                                                                                                IList<double> values, 
                                                                                                ITheme theme)
        {
            // Points on the view's border are taken back into coverage space to find the coverage
            // cells inside the view.
            var inverseMathTransform = mathTransform.Inverse();
            var indexedCartesianValueVerticesGrid = new CartesianValueVerticesGrid(regularGridCoverage, values, theme);
            var cartesianVerticesGrid = new CartesianVerticesGrid(viewMapTransformed);
            // Only up to about 100 points per edge are used, which keeps the transform cheap; the
            // border polygon is therefore approximate.
            var cartesianVerticesGridPoints = GetSomeEdgePoints(cartesianVerticesGrid, 100);
            var transformedCartesianVerticesGridPoints = inverseMathTransform.TransformList(cartesianVerticesGridPoints);
            var wmsViewCenter = cartesianVerticesGrid.GetCenter();
            var coverageCenter = inverseMathTransform.Transform(wmsViewCenter);

            // The centre helps decide which side of the border polygon is inside.
            var cellIndices = indexedCartesianValueVerticesGrid.GetIntersectionCellIndices(transformedCartesianVerticesGridPoints, coverageCenter);
            var verticesPointsList = new List<IEnumerable<PointF>>();
            var fillColorList = new List<Color>();
            foreach (var cellIndex in cellIndices)
            {
                var cellValue = indexedCartesianValueVerticesGrid.GetValue(cellIndex);
                var cellFillColor = theme.GetFillColor(cellValue);
                if (cellFillColor != Color.Transparent)
                {
                    var cellRectangle = indexedCartesianValueVerticesGrid.GetVertices(cellIndex); //transform to wmsView coordinates
                    // Each cell is transformed separately and is not merged, because transformed
                    // cells are not axis-aligned.
                    var pixelRectangle = mathTransform.TransformList(cellRectangle);
                    verticesPointsList.Add(pixelRectangle.ToPointFArray());
                    fillColorList.Add(cellFillColor);
                }
            }
            return new OptimizedRegularGridRenderableGrid(verticesPointsList, fillColorList);
        }

        /// <summary>
        /// get a list of coverage cell values that intersect with the viewMap extent. 
        /// Cells with intersect multiple cells of the viewMap are simplified to result just 1 time.
        /// </summary>
        /// <param name="regularGridCoverage"></param>
        /// <param name="mathTransform"> transform from the regular grid grid coordinates to the wmsView grid coordinates</param>
        /// <param name="viewMapTransformed"></param>
        /// <param name="theme"></param>
        /// <returns></returns>
        private static IRenderableGrid GetOptimizedGridByRunningThroughViewMapCells(IRegularGridCoverage regularGridCoverage, 
                                                                                    IMathTransform mathTransform, 
                                                                                    IMap viewMapTransformed, 
                                                                                    IList<double> values, 
                                                                                    ITheme theme)
        {
            var inverseMathTransform = mathTransform.Inverse();
            var indexedCartesianValueVerticesGrid = new CartesianValueVerticesGrid(regularGridCoverage, values, theme);
            var indexedCartesianValueVerticesGridPoints = GetSomeEdgePoints(indexedCartesianValueVerticesGrid, 100);
            var transformedIndexedCartesianValueVerticesGridPoints = mathTransform.TransformList(indexedCartesianValueVerticesGridPoints);
            
            var wmsViewCenter = indexedCartesianValueVerticesGrid.GetCenter();
            var transformedWmsViewCenter = mathTransform.Transform(wmsViewCenter);

            var viewMapCartesianVerticesGrid = new CartesianVerticesGrid(viewMapTransformed);

            var viewMapCellIndices = viewMapCartesianVerticesGrid.GetIntersectionCellIndices(transformedIndexedCartesianValueVerticesGridPoints,
                                                                                             transformedWmsViewCenter);
            // Transparent acts as "no open run yet".
            var fillColor = Color.Transparent;
            var previousPixelRectangle = new PointF[4];
            var verticesPointsList = new List<IEnumerable<PointF>>();
            var fillColorsList = new List<Color>();
            foreach (var viewMapCellIndex in viewMapCellIndices)
            {
                var viewMapCellCenter = viewMapCartesianVerticesGrid.GetCellCenter(viewMapCellIndex);
                // Each pixel is sampled at its centre, so a coverage cell that covers several
                // pixels is looked up once per pixel.
                var indexedCartesianValueVerticesGridCellCenter = inverseMathTransform.Transform(viewMapCellCenter);
                // Returns null when the sampled point lies outside the coverage; such pixels are
                // skipped.
                var indexedCartesianValueVerticesGridIndex = indexedCartesianValueVerticesGrid.GetCellIndex(indexedCartesianValueVerticesGridCellCenter);
                if (indexedCartesianValueVerticesGridIndex != null)
                {
                    var coverageValue = indexedCartesianValueVerticesGrid.GetValue((int)indexedCartesianValueVerticesGridIndex);
                    var cellFillColor = theme.GetFillColor(coverageValue);
                    if (cellFillColor != Color.Transparent) // no estimate possible as next cell can have another height grid size as cartesian grid ( the grid can have curves )
                    {
                        // pixels are in negative y direction from wmsView coordinates
                        var pixelRectangle = viewMapCartesianVerticesGrid.GetVerticesAsPointFArray(viewMapCellIndex);

                        // check if this this cell can be extended with the cell on the left. 
                        // Because the pixels are in counterclockwise order rectangle 1 and 2 are the ones that have the same x coordinates. rectangle 0 and 3 have the same y coordinates 
                        if (cellFillColor == fillColor && previousPixelRectangle[1] == pixelRectangle[0] && previousPixelRectangle[2] == pixelRectangle[3])
                        {
                            previousPixelRectangle[1] = pixelRectangle[1];
                            previousPixelRectangle[2] = pixelRectangle[2];
                        }
                        else
                        {
                            // previous pixel rectangle id done, add to lists
                            if (fillColor != Color.Transparent) // == initial fillColor
                            {
                                verticesPointsList.Add(previousPixelRectangle);
                                fillColorsList.Add(fillColor);
                            }
                            // pixel rectangle will be previous in next loop
                            previousPixelRectangle = pixelRectangle;
                            fillColor = cellFillColor;
                        }

                    }
                }
            }

            // add previous cell, because it is not added in the loop
            if (fillColor != Color.Transparent) // == initial fillColor
            {
                verticesPointsList.Add(previousPixelRectangle);
                fillColorsList.Add(fillColor);
            }
            return new OptimizedRegularGridRenderableGrid(verticesPointsList, fillColorsList);
        }

        /// <summary>
        // estimates surface by polygon estimation. Supports polygons that are not convex.
        // http://en.wikipedia.org/wiki/Polygon#Area_and_centroid
        // http://mathworld.wolfram.com/PolygonArea.html
        /// </summary>
        /// <param name="regularGridCoverage"></param>
        /// <param name="mathTransform"></param>
        /// <returns></returns>
        private static double EstimateTransformedSurfaceSize(IRegularGridCoverage regularGridCoverage, IMathTransform mathTransform)
        {
            // Ten points per edge are enough for an area estimate that only chooses between the
            // two strategies.
            var vertices = GetSomeEdgePoints(new CartesianVerticesGrid(regularGridCoverage), 10);
            return PolygonAreaSize(mathTransform.TransformList(vertices));

        }

        /// <summary>
        /// Shoelace formula. The absolute value makes the vertex order irrelevant. Example: the
        /// unit square (0,0),(1,0),(1,1),(0,1) gives 1.
        /// </summary>
        private static double PolygonAreaSize(IList<double[]> vertices)
        {
            double sum = 0;
            var numberOfVertices = vertices.Count;

            for (var vertex = 0; vertex < numberOfVertices; vertex++)
            {
                // The wrap back to index 0 closes the polygon.
                var vertex1 = (vertex + 1) % numberOfVertices;
                sum = sum + vertices[vertex][0] * vertices[vertex1][1];
                sum = sum - vertices[vertex1][0] * vertices[vertex][1];
            }
            sum = System.Math.Abs(sum) / 2;
            return sum;
        }


        /// <summary>
        /// get some vertices on the edge of a simple gird as an indexedCartesianValueGrid is too big
        /// the extreme of an cartesianVerticesGrid is the same as the extremes on an indexedCartesianValueGrid
        /// </summary>
        /// <param name="indexedCartesianValueGrid"></param>
        /// <param name="maximumNumberOfPointsOnEachEdge"></param>
        /// <returns></returns>
        private static IList<double[]> GetSomeEdgePoints(CartesianVerticesGrid indexedCartesianValueGrid, int maximumNumberOfPointsOnEachEdge = 0)
        {
            var edgePoints = new List<double[]>();
            // The step in cells keeps each edge to at most about maximum + 1 points. Example: 1000
            // cells with a maximum of 100 give a step of 11, so about 91 points.
            var xStep = maximumNumberOfPointsOnEachEdge > 0 ? indexedCartesianValueGrid.CellCountX / maximumNumberOfPointsOnEachEdge + 1 : 1;
            var yStep = maximumNumberOfPointsOnEachEdge > 0 ? indexedCartesianValueGrid.CellCountY / maximumNumberOfPointsOnEachEdge + 1 : 1;
            // The edges are walked counterclockwise: bottom, right, top, left. Each loop excludes
            // its end corner, so no corner appears twice.
            for (var x = indexedCartesianValueGrid.MinX; x < indexedCartesianValueGrid.MaxX; x = x + xStep * indexedCartesianValueGrid.CellSizeX)
            {
                edgePoints.Add(new[] { x, indexedCartesianValueGrid.MinY });
            }
            for (var y = indexedCartesianValueGrid.MinY; y < indexedCartesianValueGrid.MaxY; y = y + yStep * indexedCartesianValueGrid.CellSizeY)
            {
                edgePoints.Add(new[] { indexedCartesianValueGrid.MaxX, y });
            }
            for (var x = indexedCartesianValueGrid.MaxX; x > indexedCartesianValueGrid.MinX; x = x - xStep * indexedCartesianValueGrid.CellSizeX)
            {
                edgePoints.Add(new[] { x, indexedCartesianValueGrid.MaxY });
            }
            for (var y = indexedCartesianValueGrid.MaxY; y > indexedCartesianValueGrid.MinY; y = y - yStep * indexedCartesianValueGrid.CellSizeY)
            {
                edgePoints.Add(new[] { indexedCartesianValueGrid.MinX, y });
            }
            return edgePoints;
        }

        private static PointF[] ToPointFArray(this IEnumerable<double[]> doubleArrayList)
        {
            return doubleArrayList.Select(vertex => new PointF((float)vertex[0], (float)vertex[1])).ToArray();
        }
    }
}
