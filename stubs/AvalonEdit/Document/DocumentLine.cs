// Stand-in for AvalonEdit: a line of a text document.
namespace ICSharpCode.AvalonEdit.Document
{
    /// <summary>
    /// A line of a document: its text runs from Offset to EndOffset, the line break (if any) follows.
    /// Line numbers start at 1. The lines are made anew on every change of the document.
    /// </summary>
    public sealed class DocumentLine : ISegment
    {
        internal DocumentLine(int lineNumber, int offset, int length, int delimiterLength)
        {
            LineNumber = lineNumber;
            Offset = offset;
            Length = length;
            DelimiterLength = delimiterLength;
        }

        public int LineNumber { get; private set; }

        public int Offset { get; private set; }

        /// <summary>
        /// Length without the line break.
        /// </summary>
        public int Length { get; private set; }

        public int EndOffset
        {
            get { return Offset + Length; }
        }

        public int DelimiterLength { get; private set; }

        public int TotalLength
        {
            get { return Length + DelimiterLength; }
        }

        public DocumentLine PreviousLine { get; internal set; }

        public DocumentLine NextLine { get; internal set; }

        public override string ToString()
        {
            return string.Format("[DocumentLine {0}: {1}+{2}]", LineNumber, Offset, Length);
        }
    }
}
