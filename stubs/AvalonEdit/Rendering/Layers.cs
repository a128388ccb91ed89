// Stand-in for AvalonEdit: what the text view draws besides the text, and how line parts are coloured.
using System.Collections.Generic;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Rendering
{
    /// <summary>
    /// The layers of the text view, drawn in this order.
    /// </summary>
    public enum KnownLayer
    {
        Background,
        Selection,
        Text,
        Caret
    }

    /// <summary>
    /// Heights in a visual line.
    /// </summary>
    public enum VisualYPosition
    {
        LineTop,
        TextTop,
        LineBottom,
        LineMiddle,
        TextBottom,
        TextMiddle,
        Baseline
    }

    /// <summary>
    /// Draws on a layer of the text view (in view coordinates).
    /// </summary>
    public interface IBackgroundRenderer
    {
        KnownLayer Layer { get; }

        void Draw(TextView textView, DrawingContext drawingContext);
    }

    /// <summary>
    /// Changes the elements of a visual line before it is drawn.
    /// </summary>
    public interface IVisualLineTransformer
    {
        void Transform(ITextRunConstructionContext context, IList<VisualLineElement> elements);
    }

    /// <summary>
    /// The visual line being built.
    /// </summary>
    public interface ITextRunConstructionContext
    {
        TextDocument Document { get; }

        TextView TextView { get; }

        VisualLine VisualLine { get; }
    }

    internal class TextRunConstructionContext : ITextRunConstructionContext
    {
        public TextDocument Document { get; set; }

        public TextView TextView { get; set; }

        public VisualLine VisualLine { get; set; }
    }
}
