// Stand-in for AvalonEdit: the undo history of a document.
using System.Collections.Generic;

namespace ICSharpCode.AvalonEdit.Document
{
    /// <summary>
    /// The changes of a document, newest last, to undo them.
    /// </summary>
    public sealed class UndoStack
    {
        private readonly Stack<Change> changes = new Stack<Change>();
        private bool undoing;

        public bool CanUndo
        {
            get { return changes.Count > 0; }
        }

        public void ClearAll()
        {
            changes.Clear();
        }

        /// <summary>
        /// Puts the text back as it was before the last change.
        /// </summary>
        public void Undo(TextDocument document)
        {
            if (!CanUndo)
            {
                return;
            }
            var change = changes.Pop();
            undoing = true;
            try
            {
                document.Replace(change.Offset, change.InsertedText.Length, change.RemovedText);
            }
            finally
            {
                undoing = false;
            }
        }

        internal void Push(int offset, string removedText, string insertedText)
        {
            if (!undoing)
            {
                changes.Push(new Change { Offset = offset, RemovedText = removedText, InsertedText = insertedText });
            }
        }

        private class Change
        {
            public int Offset;
            public string RemovedText;
            public string InsertedText;
        }
    }
}
