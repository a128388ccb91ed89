// Stand-in for AvalonEdit: the foldings of an editor.
using System;
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.Folding
{
    /// <summary>
    /// Holds the foldings of a document, moves them with its edits and replaces them by the ones a
    /// folding strategy finds (keeping the folded state of the ones that stay). The text view hides
    /// the text of folded sections.
    /// </summary>
    public class FoldingManager
    {
        private readonly List<FoldingSection> foldings = new List<FoldingSection>();

        public FoldingManager(TextDocument document)
        {
            Document = document;
            document.Changed += (offset, removedLength, insertedLength) =>
                                    {
                                        foreach (var folding in foldings)
                                        {
                                            folding.OnReplace(offset, removedLength, insertedLength);
                                        }
                                    };
        }

        internal event EventHandler FoldingsChanged;

        public TextDocument Document { get; private set; }

        /// <summary>
        /// The foldings, ordered by their start.
        /// </summary>
        public IEnumerable<FoldingSection> AllFoldings
        {
            get { return foldings.OrderBy(f => f.StartOffset).ToList(); }
        }

        /// <summary>
        /// Makes a folding manager for the text area; its text view then hides folded text.
        /// </summary>
        public static FoldingManager Install(TextArea textArea)
        {
            var manager = new FoldingManager(textArea.Document);
            textArea.TextView.FoldingManager = manager;
            return manager;
        }

        public FoldingSection CreateFolding(int startOffset, int endOffset)
        {
            var folding = new FoldingSection(this, startOffset, endOffset);
            foldings.Add(folding);
            OnFoldingChanged();
            return folding;
        }

        public void RemoveFolding(FoldingSection folding)
        {
            foldings.Remove(folding);
            OnFoldingChanged();
        }

        /// <summary>
        /// Replaces the foldings by the new ones (ordered by start). A folding at the same place as
        /// a new one stays (with its folded state); the others go, except, when firstErrorOffset is
        /// not -1, those starting at or after it (the text there could not be read).
        /// </summary>
        public void UpdateFoldings(IEnumerable<NewFolding> newFoldings, int firstErrorOffset)
        {
            var kept = new List<FoldingSection>();
            foreach (var newFolding in newFoldings)
            {
                if (firstErrorOffset >= 0 && newFolding.StartOffset >= firstErrorOffset)
                {
                    break;
                }
                var folding = foldings.FirstOrDefault(f => !kept.Contains(f) && f.StartOffset == newFolding.StartOffset && f.EndOffset == newFolding.EndOffset);
                if (folding == null)
                {
                    folding = new FoldingSection(this, newFolding.StartOffset, newFolding.EndOffset);
                    folding.IsFolded = newFolding.DefaultClosed;
                    foldings.Add(folding);
                }
                folding.Title = newFolding.Name;
                kept.Add(folding);
            }
            foldings.RemoveAll(f => !kept.Contains(f) && (firstErrorOffset < 0 || f.StartOffset < firstErrorOffset));
            OnFoldingChanged();
        }

        internal void OnFoldingChanged()
        {
            if (FoldingsChanged != null)
            {
                FoldingsChanged(this, EventArgs.Empty);
            }
        }
    }
}
