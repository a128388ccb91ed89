// Stand-in for AvalonEdit: a part of a document.
namespace ICSharpCode.AvalonEdit.Document
{
    /// <summary>
    /// A part of a text: where it starts, how long it is, where it ends.
    /// </summary>
    public interface ISegment
    {
        int Offset { get; }

        int Length { get; }

        int EndOffset { get; }
    }

    internal class SimpleSegment : ISegment
    {
        public SimpleSegment(int offset, int length)
        {
            Offset = offset;
            Length = length;
        }

        public int Offset { get; private set; }

        public int Length { get; private set; }

        public int EndOffset
        {
            get { return Offset + Length; }
        }
    }
}
