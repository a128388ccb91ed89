using System.IO;

namespace ObraZo.Utils
{
    /// <summary>
    /// A read-only text document whose content is the text of a file.
    /// </summary>
    public class TextDocumentFromFile : TextDocument
    {
        public TextDocumentFromFile() : base(true)
        {
        }

        public virtual string Path { get; set; }

        /// <summary>
        /// The text of the file; empty while the file doesn't exist.
        /// </summary>
        public override string Content
        {
            get { return Path != null && File.Exists(Path) ? File.ReadAllText(Path) : ""; }
            set { }
        }
    }
}
