using System;
using System.Drawing;

namespace ObraZo.Controls
{
    /// <summary>
    /// A view showing data: a document view or a tool window.
    /// </summary>
    public interface IView : IDisposable
    {
        object Data { get; set; }

        /// <summary>
        /// Title of the view.
        /// </summary>
        string Text { get; set; }

        Image Image { get; set; }

        bool Visible { get; }

        /// <summary>
        /// The view info the view was made from; null for views made otherwise.
        /// </summary>
        ViewInfo ViewInfo { get; set; }

        /// <summary>
        /// Shows the item (a part of the data) in the view.
        /// </summary>
        void EnsureVisible(object item);
    }
}
