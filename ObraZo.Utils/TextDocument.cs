namespace ObraZo.Utils
{
    /// <summary>
    /// A text kept in a project, such as notes or a model's log.
    /// </summary>
    public class TextDocument : INameable
    {
        public TextDocument() : this(false)
        {
        }

        public TextDocument(bool readOnly)
        {
            ReadOnly = readOnly;
            Content = "";
        }

        public virtual string Name { get; set; }

        public virtual string Content { get; set; }

        /// <summary>
        /// A read-only document is shown but not edited.
        /// </summary>
        public virtual bool ReadOnly { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
