namespace ObraZo.Controls
{
    /// <summary>
    /// A menu (a context menu given by a node presenter or plugin); the menus of Windows Forms
    /// are given through MenuItemContextMenuStripAdapter.
    /// </summary>
    public interface IMenuItem
    {
    }
}
