// Stand-in for AvalonEdit: the text of an editor, its lines and anchors.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ICSharpCode.AvalonEdit.Document
{
    /// <summary>
    /// The text shown in an editor, split in lines (line breaks "\r\n", "\n" or "\r"), with the
    /// anchors that follow the edits and the undo history.
    /// </summary>
    public sealed class TextDocument
    {
        private readonly List<TextAnchor> anchors = new List<TextAnchor>();
        private readonly List<DocumentLine> lines = new List<DocumentLine>();
        private string text = "";

        public TextDocument()
        {
            UndoStack = new UndoStack();
            SplitLines();
        }

        /// <summary>
        /// Raised after each change, after the anchors, foldings and caret followed it.
        /// </summary>
        public event EventHandler TextChanged;

        /// <summary>
        /// Raised with offset, removed length and inserted length right after the text changed.
        /// </summary>
        internal event Action<int, int, int> Changed;

        public string Text
        {
            get { return text; }
            // A null value is taken as the empty text in this stub, unlike AvalonEdit, which
            // throws ArgumentNullException.
            set { Replace(0, text.Length, value ?? ""); }
        }

        public int TextLength
        {
            get { return text.Length; }
        }

        public UndoStack UndoStack { get; private set; }

        public IList<DocumentLine> Lines
        {
            get { return new ReadOnlyCollection<DocumentLine>(lines); }
        }

        public int LineCount
        {
            get { return lines.Count; }
        }

        public void Insert(int offset, string insertedText)
        {
            Replace(offset, 0, insertedText);
        }

        public void Remove(int offset, int length)
        {
            Replace(offset, length, "");
        }

        public void Replace(ISegment segment, string replacement)
        {
            Replace(segment.Offset, segment.Length, replacement);
        }

        public void Replace(int offset, int length, string replacement)
        {
            if (offset < 0 || length < 0 || offset + length > text.Length)
            {
                throw new ArgumentOutOfRangeException("offset", string.Format("{0}+{1} is outside the text (length {2})", offset, length, text.Length));
            }
            // A null replacement counts as empty text in this stub; AvalonEdit throws
            // ArgumentNullException instead.
            replacement = replacement ?? "";
            var removed = text.Substring(offset, length);
            text = text.Substring(0, offset) + replacement + text.Substring(offset + length);
            // Every edit builds all DocumentLine objects anew in this stub, so a line object held
            // from before a change is stale after it; AvalonEdit keeps the objects of the lines an
            // edit does not touch.
            SplitLines();

            foreach (var anchor in anchors)
            {
                anchor.OnReplace(offset, length, replacement.Length);
            }
            anchors.RemoveAll(a => a.IsDeleted);
            UndoStack.Push(offset, removed, replacement);

            if (Changed != null)
            {
                Changed(offset, length, replacement.Length);
            }
            if (TextChanged != null)
            {
                TextChanged(this, EventArgs.Empty);
            }
        }

        public string GetText(int offset, int length)
        {
            return text.Substring(offset, length);
        }

        public string GetText(ISegment segment)
        {
            return GetText(segment.Offset, segment.Length);
        }

        public char GetCharAt(int offset)
        {
            return text[offset];
        }

        /// <summary>
        /// The line with the number (from 1).
        /// </summary>
        public DocumentLine GetLineByNumber(int number)
        {
            if (number < 1 || number > lines.Count)
            {
                throw new ArgumentOutOfRangeException("number", number, "no such line");
            }
            return lines[number - 1];
        }

        /// <summary>
        /// The line holding the offset; an offset on a line break belongs to the line it ends.
        /// </summary>
        public DocumentLine GetLineByOffset(int offset)
        {
            if (offset < 0 || offset > text.Length)
            {
                throw new ArgumentOutOfRangeException("offset", offset, "outside the text");
            }
            int low = 0, high = lines.Count - 1;
            while (low < high)
            {
                var middle = (low + high + 1) / 2;
                if (lines[middle].Offset <= offset)
                {
                    low = middle;
                }
                else
                {
                    high = middle - 1;
                }
            }
            return lines[low];
        }

        /// <summary>
        /// The offset of the column (from 1; 0 is taken as 1) on the line (from 1), at most the
        /// line's end.
        /// </summary>
        public int GetOffset(int line, int column)
        {
            var documentLine = GetLineByNumber(line);
            return documentLine.Offset + Math.Min(Math.Max(column, 1) - 1, documentLine.Length);
        }

        public TextAnchor CreateAnchor(int offset)
        {
            if (offset < 0 || offset > text.Length)
            {
                throw new ArgumentOutOfRangeException("offset", offset, "outside the text");
            }
            var anchor = new TextAnchor(offset);
            anchors.Add(anchor);
            return anchor;
        }

        private void SplitLines()
        {
            lines.Clear();
            var start = 0;
            var i = 0;
            while (i < text.Length)
            {
                var c = text[i];
                if (c == '\r' || c == '\n')
                {
                    var delimiterLength = c == '\r' && i + 1 < text.Length && text[i + 1] == '\n' ? 2 : 1;
                    AddLine(start, i - start, delimiterLength);
                    i += delimiterLength;
                    start = i;
                }
                else
                {
                    i++;
                }
            }
            AddLine(start, text.Length - start, 0);
        }

        private void AddLine(int offset, int length, int delimiterLength)
        {
            var line = new DocumentLine(lines.Count + 1, offset, length, delimiterLength);
            if (lines.Count > 0)
            {
                line.PreviousLine = lines[lines.Count - 1];
                lines[lines.Count - 1].NextLine = line;
            }
            lines.Add(line);
        }
    }
}
