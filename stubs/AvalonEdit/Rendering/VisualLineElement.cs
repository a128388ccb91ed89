// Stand-in for AvalonEdit: a part of a visual line with its look.
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using ICSharpCode.AvalonEdit.Folding;

namespace ICSharpCode.AvalonEdit.Rendering
{
    /// <summary>
    /// A part of a visual line: document text, or the title of a folded section standing for its
    /// text. Visual columns count the characters shown; relative offsets count from the start of
    /// the visual line's first document line.
    /// </summary>
    public class VisualLineElement
    {
        internal VisualLineElement(string text, int relativeTextOffset, int documentLength, VisualLineElementTextRunProperties properties, FoldingSection folding)
        {
            Text = text;
            RelativeTextOffset = relativeTextOffset;
            DocumentLength = documentLength;
            TextRunProperties = properties;
            Folding = folding;
        }

        public int VisualColumn { get; internal set; }

        public int VisualLength
        {
            // Always the text's length in this stub, while AvalonEdit takes the visual length as a
            // constructor argument, separate from any text.
            get { return Text.Length; }
        }

        public int RelativeTextOffset { get; private set; }

        public int DocumentLength { get; private set; }

        public VisualLineElementTextRunProperties TextRunProperties { get; private set; }

        public Brush BackgroundBrush { get; set; }

        internal string Text { get; private set; }

        internal FoldingSection Folding { get; private set; }

        /// <summary>
        /// Cuts the text element at the relative offset: this keeps the first part, the second is
        /// returned.
        /// </summary>
        internal VisualLineElement SplitAt(int relativeOffset)
        {
            var length = relativeOffset - RelativeTextOffset;
            var second = new VisualLineElement(Text.Substring(length), relativeOffset, DocumentLength - length, TextRunProperties.Clone(), null)
                             {
                                 VisualColumn = VisualColumn + length,
                                 BackgroundBrush = BackgroundBrush
                             };
            Text = Text.Substring(0, length);
            DocumentLength = length;
            return second;
        }
    }

    /// <summary>
    /// The look of the text of an element; each element has its own copy.
    /// </summary>
    public class VisualLineElementTextRunProperties : TextRunProperties
    {
        private Brush foregroundBrush;
        private Brush backgroundBrush;
        private Typeface typeface;
        private double fontRenderingEmSize;
        private readonly CultureInfo cultureInfo;

        internal VisualLineElementTextRunProperties(Typeface typeface, double fontRenderingEmSize, Brush foregroundBrush)
        {
            this.typeface = typeface;
            this.fontRenderingEmSize = fontRenderingEmSize;
            this.foregroundBrush = foregroundBrush;
            cultureInfo = CultureInfo.CurrentCulture;
        }

        public override Typeface Typeface
        {
            get { return typeface; }
        }

        public override double FontRenderingEmSize
        {
            get { return fontRenderingEmSize; }
        }

        public override double FontHintingEmSize
        {
            get { return fontRenderingEmSize; }
        }

        /// <summary>
        /// Always null, as are TextEffects, and the hinting size always follows the rendering size;
        /// AvalonEdit's class has setters for text decorations, text effects, culture and hinting
        /// size, which this stub lacks.
        /// </summary>
        public override TextDecorationCollection TextDecorations
        {
            get { return null; }
        }

        public override Brush ForegroundBrush
        {
            get { return foregroundBrush; }
        }

        public override Brush BackgroundBrush
        {
            get { return backgroundBrush; }
        }

        public override CultureInfo CultureInfo
        {
            get { return cultureInfo; }
        }

        public override TextEffectCollection TextEffects
        {
            get { return null; }
        }

        public void SetForegroundBrush(Brush brush)
        {
            foregroundBrush = brush;
        }

        public void SetBackgroundBrush(Brush brush)
        {
            backgroundBrush = brush;
        }

        public void SetTypeface(Typeface newTypeface)
        {
            typeface = newTypeface;
        }

        public void SetFontRenderingEmSize(double size)
        {
            fontRenderingEmSize = size;
        }

        public VisualLineElementTextRunProperties Clone()
        {
            return (VisualLineElementTextRunProperties) MemberwiseClone();
        }

        internal void Apply(Highlighting.HighlightingColor color)
        {
            if (color.Foreground != null)
            {
                foregroundBrush = color.Foreground.GetBrush();
            }
            if (color.FontWeight.HasValue || color.FontStyle.HasValue)
            {
                typeface = new Typeface(typeface.FontFamily, color.FontStyle ?? typeface.Style, color.FontWeight ?? typeface.Weight, typeface.Stretch);
            }
        }
    }
}
