namespace GeoAPI.Extensions.Coverages
{
    /// <summary>
    /// Where the point of a regular grid lies in its cell.
    /// </summary>
    public enum RegularGridPointPosition
    {
        /// <summary>
        /// The point is the cell's centre.
        /// </summary>
        CellCenter,

        /// <summary>
        /// The point is the cell's upper right corner.
        /// </summary>
        NorthEast
    }
}
