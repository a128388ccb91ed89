// Stand-in for AvalonEdit: a folding found by a folding strategy.
namespace ICSharpCode.AvalonEdit.Folding
{
    /// <summary>
    /// A foldable part of the text as a folding strategy finds it; Name is shown when folded.
    /// </summary>
    public class NewFolding
    {
        public NewFolding()
        {
        }

        public NewFolding(int start, int end)
        {
            StartOffset = start;
            EndOffset = end;
        }

        public int StartOffset { get; set; }

        public int EndOffset { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Whether a new folding starts folded.
        /// </summary>
        public bool DefaultClosed { get; set; }
    }
}
