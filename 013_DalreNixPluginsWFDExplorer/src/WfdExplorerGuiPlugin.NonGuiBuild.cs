using ObraZo.Shell.Gui;

namespace DalreNix.Plugins.WFDExplorer
{
    /// <summary>
    /// Until the gui plugin (WfdExplorerGuiPlugin.cs) is in the build: the one member of it that the
    /// ecology model reads (the running gui, none without the gui plugin). Delete this file when
    /// WfdExplorerGuiPlugin.cs is compiled.
    /// </summary>
    public class WfdExplorerGuiPlugin
    {
        public static IGui StaticGui { get; set; }
    }
}
