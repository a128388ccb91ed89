// Stand-in for AvalonEdit: the editing area of an editor.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Rendering;

namespace ICSharpCode.AvalonEdit.Editing
{
    /// <summary>
    /// The editing area: the left margins, the text view with its scroll bars, the caret and the
    /// selection. It takes the typed text (TextEntering, then the text goes in, then TextEntered;
    /// Enter enters "\n", put in as the document's line break), the editing and moving keys (Shift
    /// extends the selection; Ctrl+Z undoes, Ctrl+A selects all) and the mouse (a click on a
    /// folded section unfolds it).
    /// </summary>
    public class TextArea : ContentControl, IServiceProvider
    {
        private readonly StackPanel marginPanel = new StackPanel { Orientation = Orientation.Horizontal };
        private readonly ScrollBar verticalScrollBar = new ScrollBar { Orientation = Orientation.Vertical };
        private readonly ScrollBar horizontalScrollBar = new ScrollBar { Orientation = Orientation.Horizontal };
        private int selectionAnchor = -1;
        private bool updatingScrollBars;

        public TextArea()
        {
            Document = new TextDocument();
            Options = new TextEditorOptions();
            Caret = new Caret(this);
            TextView = new TextView { Document = Document, Options = Options, TextArea = this };
            LeftMargins = new ObservableCollection<UIElement>();
            LeftMargins.CollectionChanged += LeftMarginsCollectionChanged;
            Focusable = true;

            Document.Changed += (offset, removedLength, insertedLength) =>
                                    {
                                        // Any document change, even one away from the selection,
                                        // drops the selection here; AvalonEdit keeps the selection
                                        // and moves its ends with the change.
                                        selectionAnchor = -1;
                                        Caret.OnReplace(offset, removedLength, insertedLength);
                                    };
            Caret.PositionChanged += (s, e) => TextView.InvalidateVisual();

            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            AddToGrid(grid, marginPanel, 0, 0);
            AddToGrid(grid, TextView, 0, 1);
            AddToGrid(grid, verticalScrollBar, 0, 2);
            AddToGrid(grid, horizontalScrollBar, 1, 1);
            Content = grid;

            TextView.ScrollOffsetChanged += (s, e) => UpdateScrollBars();
            TextView.VisualLinesChanged += (s, e) => UpdateScrollBars();
            verticalScrollBar.Scroll += (s, e) => ScrollBarScrolled();
            horizontalScrollBar.Scroll += (s, e) => ScrollBarScrolled();
        }

        public event TextCompositionEventHandler TextEntering;

        public event TextCompositionEventHandler TextEntered;

        public TextDocument Document { get; private set; }

        public TextEditorOptions Options { get; private set; }

        public TextView TextView { get; private set; }

        public Caret Caret { get; private set; }

        public ObservableCollection<UIElement> LeftMargins { get; private set; }

        public bool ReadOnly { get; set; }

        /// <summary>
        /// Start of the selection; the caret offset when nothing is selected.
        /// </summary>
        public int SelectionStart
        {
            get { return selectionAnchor < 0 ? Caret.Offset : Math.Min(selectionAnchor, Caret.Offset); }
        }

        public int SelectionLength
        {
            get { return selectionAnchor < 0 ? 0 : Math.Abs(Caret.Offset - selectionAnchor); }
        }

        public string SelectedText
        {
            get { return Document.GetText(SelectionStart, SelectionLength); }
        }

        /// <summary>
        /// Selects the text from start over the length; the caret goes to its end.
        /// </summary>
        public void Select(int start, int length)
        {
            start = Math.Max(0, Math.Min(start, Document.TextLength));
            length = Math.Max(0, Math.Min(length, Document.TextLength - start));
            Caret.Offset = start + length;
            selectionAnchor = length > 0 ? start : -1;
            TextView.InvalidateVisual();
        }

        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IHighlighter))
            {
                return TextView.Highlighter;
            }
            if (serviceType == typeof(TextView))
            {
                return TextView;
            }
            return serviceType == typeof(TextDocument) ? Document : null;
        }

        /// <summary>
        /// Enters the typed text as the user's input.
        /// </summary>
        public void PerformTextInput(string text)
        {
            var composition = new TextComposition(InputManager.Current, this, text);
            PerformTextInput(new TextCompositionEventArgs(Keyboard.PrimaryDevice, composition) { RoutedEvent = TextInputEvent });
        }

        public void PerformTextInput(TextCompositionEventArgs e)
        {
            if (TextEntering != null)
            {
                TextEntering(this, e);
            }
            if (e.Handled || ReadOnly)
            {
                return;
            }
            // With ConvertTabsToSpaces, Tab gives IndentationSize spaces at any column and always
            // replaces the selection. AvalonEdit fills up to the next indentation stop and indents
            // every line of a selection that spans lines.
            var text = e.Text == "\n" ? GetNewLine() : e.Text == "\t" && Options.ConvertTabsToSpaces ? new string(' ', Options.IndentationSize) : e.Text;
            Document.Replace(SelectionStart, SelectionLength, text);
            BringCaretToView();
            if (TextEntered != null)
            {
                TextEntered(this, e);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Scrolls so the line (from 1) is in view, in the middle when it was not.
        /// </summary>
        internal void ScrollToLine(int line)
        {
            var visualLine = TextView.GetVisualLineByOffset(Document.GetLineByNumber(line).Offset);
            if (visualLine != null && (visualLine.VisualTop < TextView.VerticalOffset || visualLine.VisualTop + visualLine.Height > TextView.VerticalOffset + TextView.ActualHeight))
            {
                TextView.SetScrollOffset(TextView.HorizontalOffset, visualLine.VisualTop - TextView.ActualHeight / 2);
            }
        }

        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            base.OnTextInput(e);
            if (!e.Handled && !string.IsNullOrEmpty(e.Text) && !e.Text.All(char.IsControl))
            {
                PerformTextInput(e);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled)
            {
                return;
            }
            var control = Keyboard.Modifiers.HasFlag(ModifierKeys.Control);
            var shift = Keyboard.Modifiers.HasFlag(ModifierKeys.Shift);
            // In this stub, Ctrl with any key not listed does nothing, so there is no copy, cut,
            // paste, redo (Ctrl+Y) or word delete. AvalonEdit binds these as commands.
            if (control && e.Key != Key.Home && e.Key != Key.End && e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Z && e.Key != Key.A)
            {
                // left to the key gestures of the commands (Ctrl+Enter, ...)
                return;
            }
            e.Handled = true;
            switch (e.Key)
            {
                case Key.Enter:
                    PerformTextInput("\n");
                    break;
                case Key.Tab:
                    PerformTextInput("\t");
                    break;
                case Key.Back:
                case Key.Delete:
                    DeleteCharacter(e.Key == Key.Back);
                    break;
                case Key.Left:
                    // Here Ctrl+Left and Ctrl+Right move one character, the same as without Ctrl;
                    // AvalonEdit moves by word.
                    MoveCaret(Caret.Offset - (Caret.Offset > 1 && Document.GetText(Caret.Offset - 2, 2) == "\r\n" ? 2 : 1), shift);
                    break;
                case Key.Right:
                    MoveCaret(Caret.Offset + (Caret.Offset + 2 <= Document.TextLength && Document.GetText(Caret.Offset, 2) == "\r\n" ? 2 : 1), shift);
                    break;
                case Key.Up:
                case Key.Down:
                    MoveCaretByLines(e.Key == Key.Up ? -1 : 1, shift);
                    break;
                case Key.PageUp:
                case Key.PageDown:
                    MoveCaretByLines((e.Key == Key.PageUp ? -1 : 1) * Math.Max(1, (int) (TextView.ActualHeight / TextView.DefaultLineHeight)), shift);
                    break;
                case Key.Home:
                    MoveCaret(control ? 0 : Document.GetLineByOffset(Caret.Offset).Offset, shift);
                    break;
                case Key.End:
                    MoveCaret(control ? Document.TextLength : Document.GetLineByOffset(Caret.Offset).EndOffset, shift);
                    break;
                case Key.Z:
                    e.Handled = control;
                    if (control && !ReadOnly)
                    {
                        Document.UndoStack.Undo(Document);
                    }
                    break;
                case Key.A:
                    e.Handled = control;
                    if (control)
                    {
                        Select(0, Document.TextLength);
                    }
                    break;
                default:
                    e.Handled = false;
                    break;
            }
        }

        /// <summary>
        /// Every press counts as a single click; AvalonEdit selects a word on a double click and a
        /// line on a triple click.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            var point = e.GetPosition(TextView);
            if (e.Handled || point.X < 0 || point.Y < 0 || point.X > TextView.ActualWidth || point.Y > TextView.ActualHeight)
            {
                return;
            }
            Focus();
            FoldingSection folding;
            var offset = TextView.GetOffsetFromPoint(point, out folding);
            if (folding != null)
            {
                folding.IsFolded = false;
            }
            else
            {
                MoveCaret(offset, Keyboard.Modifiers.HasFlag(ModifierKeys.Shift));
                CaptureMouse();
            }
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (IsMouseCaptured && e.LeftButton == MouseButtonState.Pressed)
            {
                FoldingSection folding;
                MoveCaret(TextView.GetOffsetFromPoint(e.GetPosition(TextView), out folding), true);
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (IsMouseCaptured)
            {
                ReleaseMouseCapture();
            }
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            TextView.SetScrollOffset(TextView.HorizontalOffset, TextView.VerticalOffset - e.Delta / 120.0 * 3 * TextView.DefaultLineHeight);
            e.Handled = true;
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            TextView.InvalidateVisual();
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            TextView.InvalidateVisual();
        }

        private void DeleteCharacter(bool backwards)
        {
            if (ReadOnly)
            {
                return;
            }
            if (SelectionLength > 0)
            {
                Document.Remove(SelectionStart, SelectionLength);
                return;
            }
            var offset = Caret.Offset;
            if (backwards && offset > 0)
            {
                var length = offset > 1 && Document.GetText(offset - 2, 2) == "\r\n" ? 2 : 1;
                Document.Remove(offset - length, length);
            }
            else if (!backwards && offset < Document.TextLength)
            {
                Document.Remove(offset, offset + 2 <= Document.TextLength && Document.GetText(offset, 2) == "\r\n" ? 2 : 1);
            }
            BringCaretToView();
        }

        private void MoveCaret(int offset, bool extendSelection)
        {
            if (extendSelection && selectionAnchor < 0)
            {
                selectionAnchor = Caret.Offset;
            }
            else if (!extendSelection)
            {
                selectionAnchor = -1;
            }
            Caret.Offset = offset;
            if (selectionAnchor == Caret.Offset)
            {
                selectionAnchor = -1;
            }
            BringCaretToView();
            TextView.InvalidateVisual();
        }

        private void MoveCaretByLines(int count, bool extendSelection)
        {
            var lines = TextView.VisualLines;
            var visualLine = TextView.GetVisualLineByOffset(Caret.Offset);
            var index = Math.Max(0, Math.Min(lines.Count - 1, lines.IndexOf(visualLine) + count));
            var column = visualLine.GetVisualColumn(Caret.Offset - visualLine.StartOffset);
            var target = lines[index];
            MoveCaret(target.StartOffset + target.GetRelativeOffset(Math.Min(column, target.VisualLength)), extendSelection);
        }

        private void BringCaretToView()
        {
            var caretRect = TextView.GetCaretRect(Caret.Offset);
            if (caretRect.IsEmpty || TextView.ActualHeight <= 0)
            {
                return;
            }
            var vertical = TextView.VerticalOffset;
            var horizontal = TextView.HorizontalOffset;
            if (caretRect.Top < 0)
            {
                vertical += caretRect.Top;
            }
            else if (caretRect.Bottom > TextView.ActualHeight)
            {
                vertical += caretRect.Bottom - TextView.ActualHeight;
            }
            if (caretRect.Left < 0 || caretRect.Left > TextView.ActualWidth)
            {
                horizontal += caretRect.Left - TextView.ActualWidth / 2;
            }
            TextView.SetScrollOffset(horizontal, vertical);
        }

        private string GetNewLine()
        {
            var first = Document.GetLineByNumber(1);
            // The line break comes from the first line only. AvalonEdit takes it from the caret's
            // line, or the line before it, and only then falls back to Environment.NewLine.
            return first.DelimiterLength > 0 ? Document.GetText(first.EndOffset, first.DelimiterLength) : Environment.NewLine;
        }

        private void UpdateScrollBars()
        {
            updatingScrollBars = true;
            var bottom = Options.AllowScrollBelowDocument ? TextView.DocumentHeight - TextView.DefaultLineHeight : TextView.DocumentHeight - TextView.ActualHeight;
            SetScrollBar(verticalScrollBar, Math.Max(0, bottom), TextView.ActualHeight, TextView.VerticalOffset, TextView.DefaultLineHeight);
            SetScrollBar(horizontalScrollBar, Math.Max(0, TextView.DocumentWidth - TextView.ActualWidth / 2), TextView.ActualWidth, TextView.HorizontalOffset, TextView.DefaultLineHeight);
            updatingScrollBars = false;
        }

        private static void SetScrollBar(ScrollBar scrollBar, double maximum, double viewport, double value, double step)
        {
            scrollBar.Maximum = maximum;
            scrollBar.ViewportSize = viewport;
            scrollBar.LargeChange = viewport;
            scrollBar.SmallChange = step;
            scrollBar.Value = value;
        }

        private void ScrollBarScrolled()
        {
            if (!updatingScrollBars)
            {
                TextView.SetScrollOffset(horizontalScrollBar.Value, verticalScrollBar.Value);
            }
        }

        private void LeftMarginsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var margin in marginPanel.Children.OfType<AbstractMargin>().Where(m => !LeftMargins.Contains(m)).ToList())
            {
                margin.TextView = null;
            }
            marginPanel.Children.Clear();
            foreach (var margin in LeftMargins)
            {
                marginPanel.Children.Add(margin);
                var abstractMargin = margin as AbstractMargin;
                if (abstractMargin != null)
                {
                    abstractMargin.TextView = TextView;
                }
            }
        }

        private static void AddToGrid(Grid grid, UIElement element, int row, int column)
        {
            Grid.SetRow(element, row);
            Grid.SetColumn(element, column);
            grid.Children.Add(element);
        }
    }
}
