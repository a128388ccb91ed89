// Stand-in for AvalonEdit: the text editor control.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Highlighting;

namespace ICSharpCode.AvalonEdit
{
    /// <summary>
    /// The text editor: a text area showing a document, with its options, selection, caret and
    /// syntax highlighting. Lines are not wrapped (WordWrap is kept only).
    /// </summary>
    public class TextEditor : ContentControl
    {
        private IHighlightingDefinition syntaxHighlighting;

        public TextEditor()
        {
            TextArea = new TextArea();
            TextArea.SetBinding(BackgroundProperty, new Binding("Background") { Source = this });
            Content = TextArea;
            FontFamily = new FontFamily("Consolas, Courier New");
            Focusable = true;
        }

        public TextArea TextArea { get; private set; }

        public TextDocument Document
        {
            get { return TextArea.Document; }
        }

        public TextEditorOptions Options
        {
            get { return TextArea.Options; }
        }

        public IHighlightingDefinition SyntaxHighlighting
        {
            get { return syntaxHighlighting; }
            set
            {
                syntaxHighlighting = value;
                TextArea.TextView.Highlighter = value != null ? new DocumentHighlighter(Document, value) : null;
                TextArea.TextView.Redraw();
            }
        }

        public string Text
        {
            get { return Document.Text; }
            set { Document.Text = value; }
        }

        public string SelectedText
        {
            get { return TextArea.SelectedText; }
        }

        public int SelectionStart
        {
            get { return TextArea.SelectionStart; }
            set { TextArea.Select(value, SelectionLength); }
        }

        public int SelectionLength
        {
            get { return TextArea.SelectionLength; }
            set { TextArea.Select(SelectionStart, value); }
        }

        public int CaretOffset
        {
            get { return TextArea.Caret.Offset; }
            set { TextArea.Select(value, 0); }
        }

        public bool IsReadOnly
        {
            get { return TextArea.ReadOnly; }
            set { TextArea.ReadOnly = value; }
        }

        /// <summary>
        /// Only stored: lines never wrap here, unlike AvalonEdit, where setting WordWrap wraps them
        /// at the view width.
        /// </summary>
        public bool WordWrap { get; set; }

        /// <summary>
        /// Scrolls the line (from 1) into view.
        /// </summary>
        public void ScrollTo(int line, int column)
        {
            // The column is ignored, so only vertical scrolling happens; AvalonEdit also scrolls
            // horizontally to the column.
            TextArea.ScrollToLine(line);
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (e.NewFocus == this)
            {
                Keyboard.Focus(TextArea);
                e.Handled = true;
            }
        }
    }
}
