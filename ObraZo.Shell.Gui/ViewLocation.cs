namespace ObraZo.Shell.Gui
{
    /// <summary>
    /// Where a view is shown in the main window.
    /// </summary>
    public enum ViewLocation
    {
        Document,
        Left,
        Right,
        Bottom
    }
}
