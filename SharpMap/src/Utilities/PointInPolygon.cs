namespace SharpMap.Utilities
{
    /// <summary>
    /// Tells whether a point lies inside a polygon given by the coordinates of its vertices.
    /// </summary>
    public static class PointInPolygon
    {
        /// <summary>
        /// Crossing test over the first <paramref name="n"/> vertices (the polygon is closed
        /// between the last and the first). Points on the boundary may fall on either side.
        /// </summary>
        public static bool IsPointInPolygon(double x, double y, int n, double[] xs, double[] ys)
        {
            var inside = false;
            for (int i = 0, j = n - 1; i < n; j = i++)
            {
                if ((ys[i] > y) != (ys[j] > y) &&
                    x < (xs[j] - xs[i]) * (y - ys[i]) / (ys[j] - ys[i]) + xs[i])
                {
                    inside = !inside;
                }
            }
            return inside;
        }
    }
}
