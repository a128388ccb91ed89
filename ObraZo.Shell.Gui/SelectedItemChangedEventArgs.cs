/*
 * Event data holding the newly selected item, set once when the arguments are created.
 */
using System;

namespace ObraZo.Shell.Gui
{
    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object item)
        {
            Item = item;
        }

        /// <summary>
        /// The new selection.
        /// </summary>
        public object Item { get; private set; }
    }
}
