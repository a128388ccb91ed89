// Stand-in for AvalonEdit: options of an editor.
using System;

namespace ICSharpCode.AvalonEdit
{
    /// <summary>
    /// Options of an editor; the text view draws again when one changes.
    /// </summary>
    public class TextEditorOptions
    {
        private bool highlightCurrentLine;
        private bool showEndOfLine;
        private bool showSpaces;
        private bool showTabs;
        private bool convertTabsToSpaces;
        private int indentationSize = 4;
        private bool allowScrollBelowDocument;

        internal event EventHandler Changed;

        public bool HighlightCurrentLine
        {
            get { return highlightCurrentLine; }
            set { Set(ref highlightCurrentLine, value); }
        }

        public bool ShowEndOfLine
        {
            get { return showEndOfLine; }
            set { Set(ref showEndOfLine, value); }
        }

        public bool ShowSpaces
        {
            get { return showSpaces; }
            set { Set(ref showSpaces, value); }
        }

        public bool ShowTabs
        {
            get { return showTabs; }
            set { Set(ref showTabs, value); }
        }

        /// <summary>
        /// Whether the tab key inserts spaces (IndentationSize of them) instead of a tab.
        /// </summary>
        public bool ConvertTabsToSpaces
        {
            get { return convertTabsToSpaces; }
            set { Set(ref convertTabsToSpaces, value); }
        }

        /// <summary>
        /// Width of an indentation (and of a tab) in spaces.
        /// </summary>
        public int IndentationSize
        {
            get { return indentationSize; }
            set { Set(ref indentationSize, value); }
        }

        public bool AllowScrollBelowDocument
        {
            get { return allowScrollBelowDocument; }
            set { Set(ref allowScrollBelowDocument, value); }
        }

        private void Set<T>(ref T field, T value)
        {
            if (Equals(field, value))
            {
                return;
            }
            field = value;
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }
    }
}
