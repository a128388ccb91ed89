namespace ObraZo.Shell.Core.Workflow.DataItems.ValueConverters
{
    /// <summary>
    /// Gives the value of a data item as the value of a model parameter; its assembly holds the
    /// persistent types of data items.
    /// </summary>
    public class ParameterValueConverter
    {
    }
}
