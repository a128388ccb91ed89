// Stand-in for AvalonEdit: the caret of a text area.
using System;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Editing
{
    /// <summary>
    /// The caret: an offset in the document; line and column count from 1. It follows the edits
    /// (text inserted at it goes before it).
    /// </summary>
    public sealed class Caret
    {
        private readonly TextArea textArea;
        private int offset;

        internal Caret(TextArea textArea)
        {
            this.textArea = textArea;
        }

        public event EventHandler PositionChanged;

        public int Offset
        {
            get { return offset; }
            set
            {
                value = Math.Max(0, Math.Min(value, textArea.Document.TextLength));
                if (offset == value)
                {
                    return;
                }
                offset = value;
                if (PositionChanged != null)
                {
                    PositionChanged(this, EventArgs.Empty);
                }
            }
        }

        public int Line
        {
            get { return textArea.Document.GetLineByOffset(offset).LineNumber; }
        }

        public int Column
        {
            get { return offset - textArea.Document.GetLineByOffset(offset).Offset + 1; }
        }

        internal void OnReplace(int changeOffset, int removedLength, int insertedLength)
        {
            if (offset >= changeOffset + removedLength)
            {
                Offset = offset + insertedLength - removedLength;
            }
            else if (offset > changeOffset)
            {
                Offset = changeOffset;
            }
        }
    }
}
