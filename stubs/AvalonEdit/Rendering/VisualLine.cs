// Stand-in for AvalonEdit: a line as the text view shows it.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Folding;

namespace ICSharpCode.AvalonEdit.Rendering
{
    /// <summary>
    /// A line as the text view shows it: a document line, or several when a folded section hides
    /// the text between them (its title shown instead). Lines are not wrapped.
    /// </summary>
    public class VisualLine
    {
        private readonly List<VisualLineElement> elements = new List<VisualLineElement>();
        private TextLine textLine;

        /// <summary>
        /// Only folded sections split the line into elements here, while AvalonEdit builds elements
        /// through the text view's element generators, such as those for folds, tabs and links.
        /// </summary>
        internal VisualLine(TextDocument document, DocumentLine firstLine, IList<FoldingSection> foldedSections, VisualLineElementTextRunProperties properties)
        {
            Document = document;
            FirstDocumentLine = firstLine;
            var line = firstLine;
            var offset = firstLine.Offset;
            while (true)
            {
                var start = offset;
                var fold = foldedSections.Where(f => f.StartOffset >= start && f.StartOffset <= line.EndOffset && f.EndOffset > f.StartOffset)
                                         .OrderBy(f => f.StartOffset).ThenByDescending(f => f.EndOffset).FirstOrDefault();
                if (fold == null || fold.EndOffset > document.TextLength)
                {
                    AddElement(document.GetText(offset, line.EndOffset - offset), offset, line.EndOffset - offset, properties, null);
                    break;
                }
                AddElement(document.GetText(offset, fold.StartOffset - offset), offset, fold.StartOffset - offset, properties, null);
                AddElement(string.IsNullOrEmpty(fold.Title) ? "..." : fold.Title, fold.StartOffset, fold.Length, properties, fold);
                offset = fold.EndOffset;
                line = document.GetLineByOffset(offset);
            }
            LastDocumentLine = line;
        }

        public TextDocument Document { get; private set; }

        public DocumentLine FirstDocumentLine { get; private set; }

        public DocumentLine LastDocumentLine { get; private set; }

        /// <summary>
        /// Document offset of the start of the line.
        /// </summary>
        public int StartOffset
        {
            get { return FirstDocumentLine.Offset; }
        }

        public ReadOnlyCollection<VisualLineElement> Elements
        {
            get { return elements.AsReadOnly(); }
        }

        public ReadOnlyCollection<TextLine> TextLines
        {
            // Always a single TextLine here, since Format lays the whole line out unwrapped;
            // AvalonEdit gives one TextLine per wrapped row when word wrap is on.
            get { return new ReadOnlyCollection<TextLine>(new[] { textLine }); }
        }

        public int VisualLength
        {
            get { return elements.Sum(e => e.VisualLength); }
        }

        /// <summary>
        /// Top of the line from the top of the document (not of the view).
        /// </summary>
        public double VisualTop { get; internal set; }

        public double Height
        {
            get { return textLine.Height; }
        }

        /// <summary>
        /// Any TextLine is accepted here and measured from VisualTop, whereas AvalonEdit throws an
        /// ArgumentException for a line that is not in TextLines and adds the heights of the rows
        /// above it.
        /// </summary>
        public double GetTextLineVisualYPosition(TextLine line, VisualYPosition yPositionMode)
        {
            switch (yPositionMode)
            {
                case VisualYPosition.LineTop:
                case VisualYPosition.TextTop:
                    return VisualTop;
                case VisualYPosition.LineBottom:
                case VisualYPosition.TextBottom:
                    return VisualTop + line.Height;
                case VisualYPosition.Baseline:
                    return VisualTop + line.Baseline;
                default:
                    return VisualTop + line.Height / 2;
            }
        }

        /// <summary>
        /// The visual column of a document offset relative to StartOffset (the start of a folded
        /// section for an offset in it).
        /// </summary>
        public int GetVisualColumn(int relativeTextOffset)
        {
            foreach (var element in elements)
            {
                var relativeEnd = element.RelativeTextOffset + element.DocumentLength;
                if (relativeTextOffset <= relativeEnd)
                {
                    return element.Folding == null
                               ? element.VisualColumn + Math.Max(0, relativeTextOffset - element.RelativeTextOffset)
                               : element.VisualColumn + (relativeTextOffset == relativeEnd ? element.VisualLength : 0);
                }
            }
            return VisualLength;
        }

        /// <summary>
        /// The document offset relative to StartOffset of a visual column.
        /// </summary>
        public int GetRelativeOffset(int visualColumn)
        {
            foreach (var element in elements)
            {
                if (visualColumn < element.VisualColumn + element.VisualLength || element == elements[elements.Count - 1])
                {
                    return element.Folding == null
                               ? element.RelativeTextOffset + Math.Min(Math.Max(0, visualColumn - element.VisualColumn), element.DocumentLength)
                               : element.RelativeTextOffset + (visualColumn > element.VisualColumn ? element.DocumentLength : 0);
                }
            }
            return 0;
        }

        internal VisualLineElement GetElementAtVisualColumn(int visualColumn)
        {
            return elements.FirstOrDefault(e => visualColumn >= e.VisualColumn && visualColumn < e.VisualColumn + e.VisualLength);
        }

        /// <summary>
        /// X of the visual column from the left of the line.
        /// </summary>
        internal double GetX(int visualColumn)
        {
            return textLine.GetDistanceFromCharacterHit(new CharacterHit(Math.Min(visualColumn, VisualLength), 0));
        }

        internal int GetVisualColumnFromX(double x)
        {
            var hit = textLine.GetCharacterHitFromDistance(x);
            return Math.Min(hit.FirstCharacterIndex + hit.TrailingLength, VisualLength);
        }

        /// <summary>
        /// Runs the action on the elements between the document offsets, cutting text elements at
        /// the bounds.
        /// </summary>
        internal void ChangeParts(int startOffset, int endOffset, Action<VisualLineElement> action)
        {
            var relativeStart = startOffset - StartOffset;
            var relativeEnd = endOffset - StartOffset;
            for (var i = 0; i < elements.Count; i++)
            {
                var element = elements[i];
                var elementEnd = element.RelativeTextOffset + element.DocumentLength;
                if (elementEnd <= relativeStart || element.RelativeTextOffset >= relativeEnd)
                {
                    continue;
                }
                if (element.Folding == null && element.RelativeTextOffset < relativeStart)
                {
                    elements.Insert(i + 1, element.SplitAt(relativeStart));
                    continue;
                }
                if (element.Folding == null && elementEnd > relativeEnd)
                {
                    elements.Insert(i + 1, element.SplitAt(relativeEnd));
                }
                action(element);
            }
        }

        internal IList<VisualLineElement> ElementList
        {
            get { return elements; }
        }

        internal TextLine Format(TextFormatter formatter, TextParagraphProperties paragraphProperties)
        {
            // The width limit of 100000 with NoWrap keeps the line to one TextLine whatever the
            // editor's WordWrap is, unlike AvalonEdit, which wraps at the view width.
            textLine = formatter.FormatLine(new VisualLineTextSource(this), 0, 100000, paragraphProperties, null);
            return textLine;
        }

        private void AddElement(string text, int offset, int documentLength, VisualLineElementTextRunProperties properties, FoldingSection folding)
        {
            if (text.Length == 0)
            {
                return;
            }
            elements.Add(new VisualLineElement(text, offset - FirstDocumentLine.Offset, documentLength, properties.Clone(), folding) { VisualColumn = VisualLength });
        }

        private class VisualLineTextSource : TextSource
        {
            private readonly VisualLine visualLine;

            public VisualLineTextSource(VisualLine visualLine)
            {
                this.visualLine = visualLine;
            }

            public override TextRun GetTextRun(int textSourceCharacterIndex)
            {
                var element = visualLine.GetElementAtVisualColumn(textSourceCharacterIndex);
                if (element == null)
                {
                    return new TextEndOfParagraph(1);
                }
                var start = textSourceCharacterIndex - element.VisualColumn;
                return new TextCharacters(element.Text, start, element.VisualLength - start, element.TextRunProperties);
            }

            public override TextSpan<CultureSpecificCharacterBufferRange> GetPrecedingText(int textSourceCharacterIndexLimit)
            {
                return new TextSpan<CultureSpecificCharacterBufferRange>(0, new CultureSpecificCharacterBufferRange(CultureInfo.CurrentCulture, CharacterBufferRange.Empty));
            }

            public override int GetTextEffectCharacterIndexFromTextSourceCharacterIndex(int textSourceCharacterIndex)
            {
                return textSourceCharacterIndex;
            }
        }
    }

    internal class VisualLineParagraphProperties : TextParagraphProperties
    {
        private readonly TextRunProperties defaultProperties;
        private readonly double tabSize;

        public VisualLineParagraphProperties(TextRunProperties defaultProperties, double tabSize)
        {
            this.defaultProperties = defaultProperties;
            this.tabSize = tabSize;
        }

        public override FlowDirection FlowDirection
        {
            get { return FlowDirection.LeftToRight; }
        }

        public override TextAlignment TextAlignment
        {
            get { return TextAlignment.Left; }
        }

        public override double LineHeight
        {
            get { return 0; }
        }

        public override bool FirstLineInParagraph
        {
            get { return false; }
        }

        public override TextRunProperties DefaultTextRunProperties
        {
            get { return defaultProperties; }
        }

        public override TextWrapping TextWrapping
        {
            // Fixed to NoWrap here, where AvalonEdit's text view sets wrapping from the editor's
            // word-wrap setting.
            get { return TextWrapping.NoWrap; }
        }

        public override TextMarkerProperties TextMarkerProperties
        {
            get { return null; }
        }

        public override double Indent
        {
            get { return 0; }
        }

        public override double DefaultIncrementalTab
        {
            get { return tabSize; }
        }
    }
}
