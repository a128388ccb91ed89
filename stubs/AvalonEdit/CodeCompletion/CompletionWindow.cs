// Stand-in for AvalonEdit: the completion window of an editor.
using System;
using System.Windows;
using System.Windows.Input;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.CodeCompletion
{
    /// <summary>
    /// A window below the caret with the completion list; the keyboard stays in the text area.
    /// The list is filtered by the text from StartOffset to the caret; Up, Down, Page Up and Page
    /// Down move in it, Enter, Tab or a double click put the selected entry in place of that text,
    /// Escape or a caret before StartOffset close the window.
    /// </summary>
    public class CompletionWindow : Window
    {
        private readonly TextArea textArea;

        public CompletionWindow(TextArea textArea)
        {
            this.textArea = textArea;
            CompletionList = new CompletionList();
            Content = CompletionList;
            StartOffset = EndOffset = textArea.Caret.Offset;
            ShowActivated = false;
            ShowInTaskbar = false;
            Owner = GetWindow(textArea);

            CompletionList.InsertionRequested += CompletionListInsertionRequested;
            textArea.PreviewKeyDown += TextAreaPreviewKeyDown;
            textArea.Caret.PositionChanged += CaretPositionChanged;
            Closed += (s, e) =>
                          {
                              textArea.PreviewKeyDown -= TextAreaPreviewKeyDown;
                              textArea.Caret.PositionChanged -= CaretPositionChanged;
                          };
            SourceInitialized += (s, e) => PlaceBelowCaret();
        }

        public CompletionList CompletionList { get; private set; }

        public int StartOffset { get; set; }

        public int EndOffset { get; set; }

        private void PlaceBelowCaret()
        {
            var caretRect = textArea.TextView.GetCaretRect(textArea.Caret.Offset);
            var source = PresentationSource.FromVisual(textArea);
            if (caretRect.IsEmpty || source == null || source.CompositionTarget == null)
            {
                return;
            }
            var screenPoint = textArea.TextView.PointToScreen(caretRect.BottomLeft);
            var point = source.CompositionTarget.TransformFromDevice.Transform(screenPoint);
            Left = point.X;
            Top = point.Y;
        }

        private void CaretPositionChanged(object sender, EventArgs e)
        {
            var offset = textArea.Caret.Offset;
            if (offset < StartOffset)
            {
                Close();
                return;
            }
            EndOffset = offset;
            CompletionList.SelectItem(textArea.Document.GetText(StartOffset, offset - StartOffset));
        }

        private void TextAreaPreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Up:
                case Key.Down:
                    CompletionList.MoveSelection(e.Key == Key.Up ? -1 : 1);
                    break;
                case Key.PageUp:
                case Key.PageDown:
                    CompletionList.MoveSelection(e.Key == Key.PageUp ? -10 : 10);
                    break;
                case Key.Enter:
                case Key.Tab:
                    CompletionList.RequestInsertion(e);
                    break;
                case Key.Escape:
                    Close();
                    break;
                default:
                    return;
            }
            e.Handled = true;
        }

        private void CompletionListInsertionRequested(object sender, EventArgs e)
        {
            var item = CompletionList.SelectedItem;
            Close();
            if (item != null)
            {
                item.Complete(textArea, new SimpleSegment(StartOffset, Math.Max(0, EndOffset - StartOffset)), e);
            }
        }
    }
}
