namespace DalreNix.Plugins.SharpMapGis.ImportExport
{
    /// <summary>
    /// How the rows of a network coverage CSV file give their locations: by branch name and
    /// chainage, or by x and y coordinates (snapped onto the network).
    /// </summary>
    public enum NetworkLocationImportFormat
    {
        BranchChainage,
        XYValues,

        /// <summary>
        /// The names the import wizard uses for <see cref="BranchChainage"/> and <see cref="XYValues"/>.
        /// </summary>
        BranchIdAndChainage = BranchChainage,
        XYCoordinates = XYValues
    }
}
