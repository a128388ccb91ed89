// Stand-in for AvalonEdit: colours and font styles of highlighted text.
using System.Windows;
using System.Windows.Media;

namespace ICSharpCode.AvalonEdit.Highlighting
{
    /// <summary>
    /// How highlighted text looks: its foreground and, when set, its weight and style.
    /// </summary>
    public class HighlightingColor
    {
        public string Name { get; set; }

        public HighlightingBrush Foreground { get; set; }

        public FontWeight? FontWeight { get; set; }

        public FontStyle? FontStyle { get; set; }
    }

    /// <summary>
    /// A brush of highlighted text.
    /// </summary>
    public abstract class HighlightingBrush
    {
        public abstract Brush GetBrush();
    }

    /// <summary>
    /// A brush of one colour.
    /// </summary>
    public sealed class SimpleHighlightingBrush : HighlightingBrush
    {
        private readonly SolidColorBrush brush;

        public SimpleHighlightingBrush(Color color)
        {
            brush = new SolidColorBrush(color);
            brush.Freeze();
        }

        public override Brush GetBrush()
        {
            return brush;
        }
    }
}
