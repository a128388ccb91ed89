namespace ObraZo.Utils.Csv.Importer
{
    /// <summary>
    /// A condition on the rows of a CSV file that are imported.
    /// </summary>
    public class CsvFilter
    {
    }
}
