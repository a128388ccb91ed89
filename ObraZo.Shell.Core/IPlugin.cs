using System.Drawing;
using Mono.Addins;

namespace ObraZo.Shell.Core
{
    /// <summary>
    /// A plugin of the application or of its user interface. Plugins are found by Mono.Addins
    /// through [Extension(typeof(IPlugin))] on the plugin class.
    /// </summary>
    [TypeExtensionPoint]
    public interface IPlugin
    {
        /// <summary>
        /// Unique name of the plugin, also used to enable or disable it in the settings.
        /// </summary>
        string Name { get; }

        string DisplayName { get; }

        string Description { get; }

        string Version { get; }

        /// <summary>
        /// Version of the data the plugin stores in a project file.
        /// </summary>
        string FileFormatVersion { get; }

        Image Image { get; }

        bool IsActive { get; }

        void Activate();

        void Deactivate();
    }
}
