namespace ObraZo.Shell.Gui
{
    /// <summary>
    /// Gui part of a plugin of the older generation, wired by its plugin XML; it reaches the
    /// application through the gui.
    /// </summary>
    public interface IPluginGui
    {
        IGui Gui { get; }
    }
}
