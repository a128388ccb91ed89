/*
 * Wraps another settings object: reads and writes of named properties go to the wrapped instance,
 * and each write also marks this wrapper as changed and raises a property-change notification.
 */
using System.ComponentModel;
using System.Configuration;

namespace DalreNix.Core
{
    public class DalreNixApplicationSettings : ApplicationSettingsBase
    {
        /// <summary>
        /// Holds the actual setting values; this wrapper stores nothing of its own.
        /// </summary>
        readonly ApplicationSettingsBase child;

        public DalreNixApplicationSettings(ApplicationSettingsBase child)
        {
            this.child = child;
        }

        public bool IsDirty { get; private set; }

        public override object this[string propertyName]
        {
            get { return child[propertyName]; }
            set
            {
                child[propertyName] = value;

                // Set after the value reaches the wrapped settings, so listeners see the new
                // value.
                IsDirty = true;
                OnPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
