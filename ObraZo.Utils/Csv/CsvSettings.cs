namespace ObraZo.Utils.Csv
{
    /// <summary>
    /// How the lines of a CSV file are read.
    /// </summary>
    public class CsvSettings
    {
        public CsvSettings()
        {
            Delimiter = ',';
            FirstRowIsHeader = true;
            SkipEmptyLines = true;
        }

        public char Delimiter { get; set; }

        /// <summary>
        /// The first line holds the column names, not values.
        /// </summary>
        public bool FirstRowIsHeader { get; set; }

        public bool SkipEmptyLines { get; set; }
    }
}
