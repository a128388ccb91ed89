// Stand-in for AvalonEdit: a foldable part of the text in an editor.
using System;

namespace ICSharpCode.AvalonEdit.Folding
{
    /// <summary>
    /// A foldable part of the text; its offsets follow the edits of the document. When folded, the
    /// editor shows its Title in its place.
    /// </summary>
    public sealed class FoldingSection
    {
        private readonly FoldingManager manager;
        private bool isFolded;

        internal FoldingSection(FoldingManager manager, int startOffset, int endOffset)
        {
            this.manager = manager;
            StartOffset = startOffset;
            EndOffset = endOffset;
        }

        public int StartOffset { get; internal set; }

        public int EndOffset { get; internal set; }

        public int Length
        {
            get { return EndOffset - StartOffset; }
        }

        public string Title { get; set; }

        public bool IsFolded
        {
            get { return isFolded; }
            set
            {
                if (isFolded == value)
                {
                    return;
                }
                isFolded = value;
                manager.OnFoldingChanged();
            }
        }

        internal void OnReplace(int offset, int removedLength, int insertedLength)
        {
            StartOffset = Move(StartOffset, offset, removedLength, insertedLength);
            EndOffset = Math.Max(StartOffset, Move(EndOffset, offset, removedLength, insertedLength));
        }

        private static int Move(int position, int offset, int removedLength, int insertedLength)
        {
            if (position >= offset + removedLength && (position > offset || removedLength > 0))
            {
                return position + insertedLength - removedLength;
            }
            return position > offset ? offset : position;
        }
    }
}
