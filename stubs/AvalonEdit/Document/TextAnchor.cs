// Stand-in for AvalonEdit: a position in a document that moves with the edits.
namespace ICSharpCode.AvalonEdit.Document
{
    /// <summary>
    /// A position in a document that follows the edits before it (text inserted at it goes before
    /// it); it is deleted when the text around it is removed.
    /// </summary>
    public sealed class TextAnchor
    {
        internal TextAnchor(int offset)
        {
            Offset = offset;
        }

        public int Offset { get; private set; }

        public bool IsDeleted { get; private set; }

        internal void OnReplace(int offset, int removedLength, int insertedLength)
        {
            if (IsDeleted)
            {
                return;
            }
            if (Offset > offset && Offset < offset + removedLength)
            {
                IsDeleted = true;
            }
            else if (Offset >= offset + removedLength)
            {
                Offset += insertedLength - removedLength;
            }
        }
    }
}
