namespace DalreNix.Plugins.CommonTools.Functions
{
    /// <summary>
    /// What the time series CSV importer makes of the value columns of a file.
    /// </summary>
    public enum CsvImporterMode
    {
        /// <summary>One time series with a component per value column.</summary>
        OneFunction,
        /// <summary>A time series per value column.</summary>
        SeveralFunctionsBasedOnColumns
    }
}
