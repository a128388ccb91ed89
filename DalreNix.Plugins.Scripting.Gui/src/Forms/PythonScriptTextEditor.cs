/*
 * Supplies two AvalonEdit helpers for a script editor: a background renderer that shades
 * breakpoint lines and the current break line, and a colorizer that gives every occurrence of a
 * search string a translucent blue background. Each reads its settable properties during every
 * redraw, so changes show on the next render.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Rendering;
using System.Windows.Media;

namespace DalreNix.Plugins.Scripting.Gui.Forms
{
    public class HighlightBreakPointLineBackgroundRenderer : IBackgroundRenderer
    {
        /// <summary>
        /// Drawing on the Background layer puts the shading beneath the text, so the code stays
        /// readable.
        /// </summary>
        public KnownLayer Layer
        {
            get { return KnownLayer.Background; }
        }

        /// <summary>
        /// Holds 1-based document line numbers, compared with the line number of each visual line's
        /// first document line.
        /// </summary>
        public ICollection<int> BreakPoints { get; set; }

        public int CurrentBreakLine { get; set; }

        public void Draw(TextView textView, DrawingContext drawingContext)
        {
            // VisualLines must not be read while the view is rebuilding them, so drawing is
            // skipped until they are valid again.
            if (textView == null || !textView.VisualLinesValid || textView.Document == null) return;
            // Both gradients run vertically, from a bright shade to a darker one, at alpha 125 of
            // 255, which is about half opacity.
            var backgroudBrush = new LinearGradientBrush(Color.FromArgb(125, 255, 0, 0), Color.FromArgb(125, 139, 0, 0), 90);
            var currentLineBrush = new LinearGradientBrush(Color.FromArgb(125, 255, 255, 0), Color.FromArgb(125, 139, 139, 0), 90);

            var lines =
                from l in textView.VisualLines
                where BreakPoints.Contains(l.FirstDocumentLine.LineNumber) || CurrentBreakLine == l.FirstDocumentLine.LineNumber
                select textView.Document.GetLineByOffset(l.StartOffset);

            foreach (var line in lines)
            {
                // A line that is both a breakpoint and the current break line gets the yellow
                // current-line brush.
                LinearGradientBrush backgroundBrush = CurrentBreakLine == line.LineNumber
                                                          ? currentLineBrush
                                                          : backgroudBrush;
                foreach (Rect r in BackgroundGeometryBuilder.GetRectsForSegment(textView, line, false))
                {
                    // Each rectangle keeps the segment's position and height but is widened to the
                    // view width minus 32, so the band spans the line rather than only its text.
                    drawingContext.DrawRectangle(
                        backgroundBrush, null,
                        new Rect(r.Location, new Size(textView.ActualWidth-32, r.Height)));
                }                
            }

        }
    }

    public class HighLightDocumentColorizingTransformer : DocumentColorizingTransformer
    {
        public string Text { get; set; }

        protected override void ColorizeLine(DocumentLine line)
        {
            if (string.IsNullOrEmpty(Text)) return;
            int lineStartOffset = line.Offset;
            string text = CurrentContext.Document.GetText(line);
            int index = 0;
            int indexInLine;

            // Moving on one character after each hit lets matches overlap: searching "aa" in "aaa"
            // highlights both columns 0–2 and 1–3.
            while ((indexInLine = text.IndexOf(Text, index)) >= 0)
            {
                // The match position is relative to the line, so the line's start offset is added
                // to get the document offset that ChangeLinePart expects.
                int start = lineStartOffset + indexInLine;
                int end = start + Text.Length;
                ChangeLinePart(start, end,
                    element => element.BackgroundBrush = new SolidColorBrush(Color.FromArgb(125, 80, 202, 255)));
                index = indexInLine + 1;
            }
        }
    }
}
