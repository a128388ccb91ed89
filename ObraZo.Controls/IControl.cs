namespace ObraZo.Controls
{
    /// <summary>
    /// A control shown on a toolbar of the older generation.
    /// </summary>
    public interface IControl
    {
    }

    /// <summary>
    /// A toolbar control choosing one of the items of its data.
    /// </summary>
    public interface IComboBoxControl : IControl
    {
        int SelectedIndex { get; set; }
    }
}
