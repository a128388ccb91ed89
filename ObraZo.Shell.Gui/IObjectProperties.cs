namespace ObraZo.Shell.Gui
{
    /// <summary>
    /// The properties of an object as shown in the property grid.
    /// </summary>
    public interface IObjectProperties
    {
        object Data { get; set; }
    }
}
