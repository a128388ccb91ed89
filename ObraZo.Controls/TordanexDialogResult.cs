namespace ObraZo.Controls
{
    /// <summary>
    /// How a modal dialog of the framework was closed.
    /// </summary>
    public enum TordanexDialogResult
    {
        None,
        OK,
        Cancel
    }
}
