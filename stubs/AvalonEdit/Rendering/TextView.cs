// Stand-in for AvalonEdit: the control drawing the text of an editor.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Highlighting;

namespace ICSharpCode.AvalonEdit.Rendering
{
    /// <summary>
    /// Draws the visual lines of a document in its viewport: the background renderers, the
    /// highlighted and transformed text, the selection and the caret of its text area. All lines
    /// are built (no virtualization); their tops count from the top of the document, the view
    /// shows them from the scroll offset on.
    /// </summary>
    public class TextView : FrameworkElement
    {
        private readonly List<VisualLine> visualLines = new List<VisualLine>();
        private TextDocument document;
        private FoldingManager foldingManager;
        private TextEditorOptions options;

        public TextView()
        {
            LineTransformers = new ObservableCollection<IVisualLineTransformer>();
            BackgroundRenderers = new ObservableCollection<IBackgroundRenderer>();
            Options = new TextEditorOptions();
            ClipToBounds = true;
            Cursor = Cursors.IBeam;
        }

        public event EventHandler VisualLinesChanged;

        public event EventHandler ScrollOffsetChanged;

        public TextDocument Document
        {
            get { return document; }
            set
            {
                if (document != null)
                {
                    document.TextChanged -= DocumentTextChanged;
                }
                document = value;
                if (document != null)
                {
                    document.TextChanged += DocumentTextChanged;
                }
                Redraw();
            }
        }

        public TextEditorOptions Options
        {
            get { return options; }
            set
            {
                if (options != null)
                {
                    options.Changed -= OptionsChanged;
                }
                options = value;
                options.Changed += OptionsChanged;
                Redraw();
            }
        }

        public IList<IVisualLineTransformer> LineTransformers { get; private set; }

        public IList<IBackgroundRenderer> BackgroundRenderers { get; private set; }

        public bool VisualLinesValid { get; private set; }

        public ReadOnlyCollection<VisualLine> VisualLines
        {
            get
            {
                EnsureVisualLines();
                return visualLines.AsReadOnly();
            }
        }

        public double HorizontalOffset { get; private set; }

        public double VerticalOffset { get; private set; }

        public Vector ScrollOffset
        {
            get { return new Vector(HorizontalOffset, VerticalOffset); }
        }

        public double DocumentHeight { get; private set; }

        public double DocumentWidth { get; private set; }

        public double DefaultLineHeight
        {
            // Before the lines are built, this stub uses FontSize × 1.2; AvalonEdit measures the
            // default line height from the font.
            get { return visualLines.Count > 0 ? visualLines[0].Height : FontSize * 1.2; }
        }

        internal IHighlighter Highlighter { get; set; }

        internal TextArea TextArea { get; set; }

        internal FoldingManager FoldingManager
        {
            get { return foldingManager; }
            set
            {
                foldingManager = value;
                foldingManager.FoldingsChanged += (s, e) => Redraw();
                Redraw();
            }
        }

        private double FontSize
        {
            get { return (double) GetValue(TextElement.FontSizeProperty); }
        }

        /// <summary>
        /// Builds the visual lines anew and draws the view again.
        /// </summary>
        public void Redraw()
        {
            VisualLinesValid = false;
            InvalidateVisual();
        }

        public void SetScrollOffset(double horizontalOffset, double verticalOffset)
        {
            EnsureVisualLines();
            var bottom = Options.AllowScrollBelowDocument ? DocumentHeight - DefaultLineHeight : DocumentHeight - ActualHeight;
            horizontalOffset = Math.Max(0, Math.Min(horizontalOffset, DocumentWidth - ActualWidth / 2));
            verticalOffset = Math.Max(0, Math.Min(verticalOffset, bottom));
            if (horizontalOffset == HorizontalOffset && verticalOffset == VerticalOffset)
            {
                return;
            }
            HorizontalOffset = horizontalOffset;
            VerticalOffset = verticalOffset;
            InvalidateVisual();
            if (ScrollOffsetChanged != null)
            {
                ScrollOffsetChanged(this, EventArgs.Empty);
            }
            if (VisualLinesChanged != null)
            {
                VisualLinesChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The visual line at the height from the top of the document; null past its end.
        /// </summary>
        public VisualLine GetVisualLineFromVisualTop(double visualTop)
        {
            return VisualLines.FirstOrDefault(l => visualTop >= l.VisualTop && visualTop < l.VisualTop + l.Height);
        }

        /// <summary>
        /// The visual line showing the document offset.
        /// </summary>
        public VisualLine GetVisualLineByOffset(int offset)
        {
            return VisualLines.FirstOrDefault(l => offset >= l.FirstDocumentLine.Offset && offset <= l.LastDocumentLine.EndOffset)
                   ?? VisualLines.LastOrDefault(l => l.FirstDocumentLine.Offset <= offset);
        }

        /// <summary>
        /// The document offset at the point (view coordinates), and the folded section when the
        /// point is on its title.
        /// </summary>
        internal int GetOffsetFromPoint(Point point, out FoldingSection folding)
        {
            folding = null;
            var y = Math.Max(0, point.Y + VerticalOffset);
            var visualLine = GetVisualLineFromVisualTop(y) ?? VisualLines.Last();
            var column = visualLine.GetVisualColumnFromX(point.X + HorizontalOffset);
            var element = visualLine.GetElementAtVisualColumn(column);
            if (element != null && element.Folding != null)
            {
                folding = element.Folding;
            }
            return visualLine.StartOffset + visualLine.GetRelativeOffset(column);
        }

        /// <summary>
        /// The rectangle of the caret at the offset (view coordinates).
        /// </summary>
        internal Rect GetCaretRect(int offset)
        {
            var visualLine = GetVisualLineByOffset(offset);
            if (visualLine == null)
            {
                return Rect.Empty;
            }
            var x = visualLine.GetX(visualLine.GetVisualColumn(offset - visualLine.StartOffset));
            return new Rect(x - HorizontalOffset, visualLine.VisualTop - VerticalOffset, 1, visualLine.Height);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // Here unlimited space gives a fixed 400 by 300; AvalonEdit's text view asks for the
            // size of its text.
            return new Size(double.IsInfinity(availableSize.Width) ? 400 : availableSize.Width,
                            double.IsInfinity(availableSize.Height) ? 300 : availableSize.Height);
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            if (ScrollOffsetChanged != null)
            {
                ScrollOffsetChanged(this, EventArgs.Empty);
            }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == TextElement.FontSizeProperty || e.Property == TextElement.FontFamilyProperty || e.Property == TextElement.ForegroundProperty)
            {
                Redraw();
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            EnsureVisualLines();
            var background = TextArea != null ? TextArea.Background : null;
            drawingContext.DrawRectangle(background ?? Brushes.Transparent, null, new Rect(RenderSize));

            DrawLayers(drawingContext, KnownLayer.Background);
            if (TextArea != null && Options.HighlightCurrentLine)
            {
                var caretRect = GetCaretRect(TextArea.Caret.Offset);
                if (!caretRect.IsEmpty)
                {
                    // The current line gets a fixed translucent blue here; AvalonEdit draws it
                    // with the text view's CurrentLineBackground and CurrentLineBorder.
                    drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(40, 0, 0, 255)), null, new Rect(0, caretRect.Top, ActualWidth, caretRect.Height));
                }
            }
            DrawLayers(drawingContext, KnownLayer.Selection);
            if (TextArea != null && TextArea.SelectionLength > 0)
            {
                // This stub uses a fixed brush; AvalonEdit uses the text area's SelectionBrush.
                var selectionBrush = new SolidColorBrush(Color.FromArgb(100, 51, 153, 255));
                foreach (var rect in BackgroundGeometryBuilder.GetRectsForSegment(this, new SimpleSegment(TextArea.SelectionStart, TextArea.SelectionLength), false))
                {
                    drawingContext.DrawRectangle(selectionBrush, null, rect);
                }
            }

            foreach (var visualLine in visualLines)
            {
                var top = visualLine.VisualTop - VerticalOffset;
                if (top + visualLine.Height < 0 || top > ActualHeight)
                {
                    continue;
                }
                DrawElements(drawingContext, visualLine, top);
                // Only the first text line of each visual line is drawn, so there is no word wrap;
                // AvalonEdit can break a visual line into several text lines.
                visualLine.TextLines[0].Draw(drawingContext, new Point(-HorizontalOffset, top), InvertAxes.None);
                DrawWhitespaceMarks(drawingContext, visualLine, top);
            }
            DrawLayers(drawingContext, KnownLayer.Text);

            if (TextArea != null && TextArea.IsKeyboardFocusWithin)
            {
                var caretRect = GetCaretRect(TextArea.Caret.Offset);
                if (!caretRect.IsEmpty)
                {
                    // The caret is drawn as a steady rectangle in the foreground brush;
                    // AvalonEdit's caret blinks and can take its own CaretBrush.
                    drawingContext.DrawRectangle(TextElement.GetForeground(this) ?? Brushes.Black, null, caretRect);
                }
            }
            DrawLayers(drawingContext, KnownLayer.Caret);
        }

        private void DrawLayers(DrawingContext drawingContext, KnownLayer layer)
        {
            foreach (var renderer in BackgroundRenderers.Where(r => r.Layer == layer).ToList())
            {
                renderer.Draw(this, drawingContext);
            }
        }

        /// <summary>
        /// Element backgrounds, and a box around the titles of folded sections.
        /// </summary>
        private void DrawElements(DrawingContext drawingContext, VisualLine visualLine, double top)
        {
            foreach (var element in visualLine.Elements)
            {
                if (element.BackgroundBrush == null && element.Folding == null)
                {
                    continue;
                }
                var left = visualLine.GetX(element.VisualColumn) - HorizontalOffset;
                var rect = new Rect(left, top, visualLine.GetX(element.VisualColumn + element.VisualLength) - HorizontalOffset - left, visualLine.Height);
                drawingContext.DrawRectangle(element.BackgroundBrush, element.Folding != null ? new Pen(Brushes.Gray, 1) : null, rect);
            }
        }

        private void DrawWhitespaceMarks(DrawingContext drawingContext, VisualLine visualLine, double top)
        {
            if (!Options.ShowSpaces && !Options.ShowTabs && !Options.ShowEndOfLine)
            {
                return;
            }
            foreach (var element in visualLine.Elements.Where(e => e.Folding == null))
            {
                for (var i = 0; i < element.VisualLength; i++)
                {
                    var c = element.Text[i];
                    if (c == ' ' && Options.ShowSpaces || c == '\t' && Options.ShowTabs)
                    {
                        var column = element.VisualColumn + i;
                        DrawMark(drawingContext, c == ' ' ? "\u00B7" : "\u2192", visualLine.GetX(column) - HorizontalOffset, top, visualLine.GetX(column + 1) - visualLine.GetX(column));
                    }
                }
            }
            if (Options.ShowEndOfLine && visualLine.LastDocumentLine.DelimiterLength > 0)
            {
                DrawMark(drawingContext, "\u00B6", visualLine.GetX(visualLine.VisualLength) - HorizontalOffset, top, 0);
            }
        }

        private void DrawMark(DrawingContext drawingContext, string mark, double left, double top, double width)
        {
            var text = new FormattedText(mark, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, GetTypeface(), FontSize, Brushes.Gray);
            drawingContext.DrawText(text, new Point(left + Math.Max(0, (width - text.Width) / 2), top));
        }

        private Typeface GetTypeface()
        {
            return new Typeface((FontFamily) GetValue(TextElement.FontFamilyProperty), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
        }

        private void EnsureVisualLines()
        {
            if (VisualLinesValid)
            {
                return;
            }
            visualLines.Clear();
            DocumentHeight = 0;
            DocumentWidth = 0;
            if (document != null)
            {
                var properties = new VisualLineElementTextRunProperties(GetTypeface(), FontSize, TextElement.GetForeground(this) ?? Brushes.Black);
                var spaceWidth = new FormattedText(" ", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, properties.Typeface, FontSize, Brushes.Black).WidthIncludingTrailingWhitespace;
                var paragraphProperties = new VisualLineParagraphProperties(properties, Math.Max(1, Options.IndentationSize) * spaceWidth);
                var formatter = TextFormatter.Create();
                var folded = foldingManager != null ? foldingManager.AllFoldings.Where(f => f.IsFolded).ToList() : new List<FoldingSection>();

                var line = document.GetLineByNumber(1);
                while (line != null)
                {
                    var visualLine = new VisualLine(document, line, folded, properties) { VisualTop = DocumentHeight };
                    ColorizeLine(visualLine);
                    var textLine = visualLine.Format(formatter, paragraphProperties);
                    DocumentHeight += textLine.Height;
                    DocumentWidth = Math.Max(DocumentWidth, textLine.WidthIncludingTrailingWhitespace);
                    visualLines.Add(visualLine);
                    line = visualLine.LastDocumentLine.NextLine;
                }
            }
            VisualLinesValid = true;
            if (VisualLinesChanged != null)
            {
                VisualLinesChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Applies the syntax highlighting, then the line transformers in their order.
        /// </summary>
        private void ColorizeLine(VisualLine visualLine)
        {
            if (Highlighter != null)
            {
                for (var number = visualLine.FirstDocumentLine.LineNumber; number <= visualLine.LastDocumentLine.LineNumber; number++)
                {
                    foreach (var section in Highlighter.HighlightLine(number).Sections)
                    {
                        var color = section.Color;
                        visualLine.ChangeParts(section.Offset, section.EndOffset, e => e.TextRunProperties.Apply(color));
                    }
                }
            }
            var context = new TextRunConstructionContext { Document = document, TextView = this, VisualLine = visualLine };
            foreach (var transformer in LineTransformers.ToList())
            {
                transformer.Transform(context, visualLine.ElementList);
            }
        }

        private void DocumentTextChanged(object sender, EventArgs e)
        {
            Redraw();
        }

        private void OptionsChanged(object sender, EventArgs e)
        {
            Redraw();
        }
    }
}
