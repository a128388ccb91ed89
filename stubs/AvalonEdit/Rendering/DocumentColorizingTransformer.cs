// Stand-in for AvalonEdit: colouring of parts of document lines.
using System;
using System.Collections.Generic;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Rendering
{
    /// <summary>
    /// Colours the document lines of each visual line: ColorizeLine is called for each of them and
    /// changes parts of the line through ChangeLinePart.
    /// </summary>
    public abstract class DocumentColorizingTransformer : IVisualLineTransformer
    {
        protected ITextRunConstructionContext CurrentContext { get; private set; }

        public void Transform(ITextRunConstructionContext context, IList<VisualLineElement> elements)
        {
            CurrentContext = context;
            try
            {
                var visualLine = context.VisualLine;
                for (var line = visualLine.FirstDocumentLine; line != null && line.LineNumber <= visualLine.LastDocumentLine.LineNumber; line = line.NextLine)
                {
                    ColorizeLine(line);
                }
            }
            finally
            {
                CurrentContext = null;
            }
        }

        protected abstract void ColorizeLine(DocumentLine line);

        /// <summary>
        /// Runs the action on the elements of the visual line between the document offsets.
        /// </summary>
        protected void ChangeLinePart(int startOffset, int endOffset, Action<VisualLineElement> action)
        {
            CurrentContext.VisualLine.ChangeParts(startOffset, endOffset, action);
        }
    }

    /// <summary>
    /// Rectangles of document parts in a text view.
    /// </summary>
    public static class BackgroundGeometryBuilder
    {
        /// <summary>
        /// One rectangle (view coordinates) per visual line the segment is on; extended to the
        /// right of the view where the segment goes on past the line end, when asked.
        /// </summary>
        public static IEnumerable<System.Windows.Rect> GetRectsForSegment(TextView textView, ISegment segment, bool extendToFullWidthAtLineEnd = false)
        {
            var rects = new List<System.Windows.Rect>();
            foreach (var visualLine in textView.VisualLines)
            {
                var lineStart = visualLine.FirstDocumentLine.Offset;
                var lineEnd = visualLine.LastDocumentLine.EndOffset;
                if (segment.EndOffset < lineStart || segment.Offset > lineEnd || segment.Length > 0 && segment.EndOffset == lineStart)
                {
                    continue;
                }
                var left = visualLine.GetX(visualLine.GetVisualColumn(Math.Max(segment.Offset, lineStart) - lineStart));
                var right = extendToFullWidthAtLineEnd && segment.EndOffset > lineEnd
                                ? textView.ActualWidth + textView.HorizontalOffset
                                : visualLine.GetX(visualLine.GetVisualColumn(Math.Min(segment.EndOffset, lineEnd) - lineStart));
                rects.Add(new System.Windows.Rect(left - textView.HorizontalOffset, visualLine.VisualTop - textView.VerticalOffset,
                                                  Math.Max(0, right - left), visualLine.Height));
            }
            return rects;
        }
    }
}
