/*
 * Draws breakpoint lines of an AvalonEdit editor in bold white text. The owner keeps BreakPoints
 * and CurrentBreakLine up to date, and ColorizeLine reads both each time a line is rendered.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Rendering;

namespace DalreNix.Plugins.Scripting.Gui.Forms
{
    public class BreakPointTextColorTransformer : DocumentColorizingTransformer
    {
        protected override void ColorizeLine(DocumentLine line)
        {
            // AvalonEdit numbers document lines from 1, so BreakPoints must hold 1-based line
            // numbers.
            int lineNumber = CurrentContext.VisualLine.FirstDocumentLine.LineNumber;

            // The line where execution is currently stopped is left out, so this bold white
            // styling does not apply to it.
            if (!BreakPoints.Contains(lineNumber) || lineNumber == CurrentBreakLine)
                return;

            ChangeLinePart(
                line.Offset,
                line.EndOffset,
                element =>
                {
                    // Keeps the existing font family and stretch, changing only the weight and the
                    // style.
                    var tf = element.TextRunProperties.Typeface;
                    element.TextRunProperties.SetForegroundBrush(new SolidColorBrush(Colors.White));
                    element.TextRunProperties.SetTypeface(new Typeface(tf.FontFamily,
                                                                              FontStyles.Normal,
                                                                              FontWeights.Bold,
                                                                              tf.Stretch));
                });
        }

        public ICollection<int> BreakPoints { get; set; }
        public int CurrentBreakLine { get; set; }
    }
}
