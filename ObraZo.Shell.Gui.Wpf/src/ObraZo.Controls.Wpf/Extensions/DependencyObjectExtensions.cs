using System.Windows;
using System.Windows.Media;

namespace ObraZo.Controls.Wpf.Extensions
{
    /// <summary>
    /// Helpers for the visual tree of WPF controls.
    /// </summary>
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// The nearest parent (the object itself included) of type T in the visual tree, or in the
        /// logical tree for content elements such as a run of text; null when there is none.
        /// </summary>
        public static T TryFindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            var current = child;
            while (current != null)
            {
                var found = current as T;
                if (found != null)
                {
                    return found;
                }
                current = current is Visual ? VisualTreeHelper.GetParent(current) : LogicalTreeHelper.GetParent(current);
            }
            return null;
        }
    }
}
