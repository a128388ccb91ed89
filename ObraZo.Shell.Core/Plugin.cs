using System.Drawing;

namespace ObraZo.Shell.Core
{
    /// <summary>
    /// What application and gui plugins share: their names, version and activation.
    /// </summary>
    public abstract class Plugin : IPlugin
    {
        public abstract string Name { get; }

        public abstract string DisplayName { get; }

        public abstract string Description { get; }

        /// <summary>
        /// The version of the assembly holding the plugin.
        /// </summary>
        public virtual string Version
        {
            get { return GetType().Assembly.GetName().Version.ToString(); }
        }

        public abstract string FileFormatVersion { get; }

        public virtual Image Image
        {
            get { return null; }
        }

        public virtual bool IsActive { get; protected set; }

        public virtual void Activate()
        {
            IsActive = true;
        }

        public virtual void Deactivate()
        {
            IsActive = false;
        }
    }
}
