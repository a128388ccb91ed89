namespace ObraZo.Shell.Core.Workflow.DataItems
{
    /// <summary>
    /// Gives the value of a data item (its original value) in another form (the converted value).
    /// </summary>
    public interface IValueConverter
    {
        object OriginalValue { get; set; }

        object ConvertedValue { get; set; }
    }
}
