/*
 * Draws a fixed-width margin of breakpoint markers beside an AvalonEdit text view and toggles
 * breakpoints on click. BreakPoints is a collection of 1-based document line numbers, supplied
 * through the property, that this margin reads and changes. CurrentBreakLine marks the line where
 * execution is paused. Redraws follow the text view's VisualLinesChanged event, which the margin
 * subscribes to whenever it is attached to a new view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Rendering;

namespace DalreNix.Plugins.Scripting.Gui.Forms
{
    public class BreakPointMargin : AbstractMargin
    {
        private const int margin = 20;
        public BreakPointMargin()
        {
            BackGroundColor = SystemColors.ControlColor;
        }

        public ICollection<int> BreakPoints { get; set; }
        public int CurrentBreakLine { get; set; }
        public Color BackGroundColor { get; set; }

        /// <summary>
        /// Every point of the margin counts as a hit, so clicks register even where nothing is
        /// drawn.
        /// </summary>
        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            return new PointHitTestResult(this, hitTestParameters.HitPoint);
        }

        /// <summary>
        /// Asks for 20 pixels of width and no height of its own.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            return new Size(margin, 0);
        }

        protected override void OnTextViewChanged(TextView oldTextView, TextView newTextView)
        {
            if (oldTextView != null)
            {
                // Unhooks from the old view so a detached view no longer triggers redraws of this
                // margin.
                oldTextView.VisualLinesChanged -= OnRedrawRequested;
            }
            base.OnTextViewChanged(oldTextView, newTextView);
            if (newTextView != null)
            {
                newTextView.VisualLinesChanged += OnRedrawRequested;
            }
            InvalidateVisual();
        }

        void OnRedrawRequested(object sender, EventArgs e)
        {
            // Redraws only when the visual lines are valid, since OnRender needs them for marker
            // positions.
            if (TextView != null && TextView.VisualLinesValid)
            {
                InvalidateVisual();
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(new SolidColorBrush(BackGroundColor), null,
                                 new Rect(0, 0, RenderSize.Width, RenderSize.Height));

            if (TextView == null || !TextView.VisualLinesValid)
                return;
            
            var pointBrush = new LinearGradientBrush(Colors.Red, Colors.DarkRed, 90);
            var currentBrush = new LinearGradientBrush(Color.FromArgb(200, 255, 255, 0), Color.FromArgb(255, 139, 139, 0), 90);

            // Only lines in view are scanned, and BreakPoints must be set by now. Each marker is a
            // 6-pixel circle centred at x=10 on the middle of the line's first text row, shifted
            // by the vertical scroll offset.
            foreach(var line in TextView.VisualLines.Where(l => BreakPoints.Contains(l.FirstDocumentLine.LineNumber)))
            {
                var y = line.GetTextLineVisualYPosition(line.TextLines[0], VisualYPosition.TextMiddle) - TextView.VerticalOffset;
                drawingContext.DrawEllipse(pointBrush, null, new Point(10, y), 6, 6);
            }
            var currentLine = TextView.VisualLines.FirstOrDefault(l => l.FirstDocumentLine.LineNumber == CurrentBreakLine);
            if(currentLine != null)
            {
                var y = currentLine.GetTextLineVisualYPosition(currentLine.TextLines[0], VisualYPosition.TextMiddle) - TextView.VerticalOffset;
                // The paused line gets a smaller yellow ellipse, drawn after and so over any
                // breakpoint circle.
                drawingContext.DrawEllipse(currentBrush, null, new Point(10, y), 4, 3);
            }
        }

        private int GetLineFromMousePosition(MouseEventArgs e)
        {
            if (TextView == null)
                return 0;
            // Mouse Y is relative to the viewport, so the scroll offset is added to get the
            // document's visual top; 0 means no line, since document lines start at 1.
            VisualLine vl = TextView.GetVisualLineFromVisualTop(e.GetPosition(TextView).Y + TextView.ScrollOffset.Y);
            if (vl != null)
                return vl.FirstDocumentLine.LineNumber;
            return 0;
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            var lineNumber = GetLineFromMousePosition(e);
            if(!e.Handled && lineNumber > 0)
            {                
                // Line numbers are 1-based, while Document.Lines is indexed from 0.
                var text = Document.GetText(Document.Lines[lineNumber - 1]).Trim(new []{' ', '\t'});
                bool isBreakPoint = BreakPoints.Contains(lineNumber);
                // add or remove break point
                if(isBreakPoint)
                {
                    BreakPoints.Remove(lineNumber);
                    TextView.Redraw();
                    e.Handled = true;
                }
                // An existing breakpoint is removed on any line, but blank lines, lines starting
                // with # and lines opening a triple-quoted string never get a new one.
                if (string.IsNullOrEmpty(text) || text.StartsWith("#") || text.StartsWith("\"\"\""))
                {
                    return;
                }
                if(!isBreakPoint)
                {
                    BreakPoints.Add(lineNumber);
                    TextView.Redraw();
                    e.Handled = true;
                }
            }
            // Left clicks are marked handled even when nothing was toggled, so they go no further.
            if (e.ChangedButton == MouseButton.Left)
                e.Handled = true;
        }
    }
}
