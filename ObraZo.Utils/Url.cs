namespace ObraZo.Utils
{
    /// <summary>
    /// A link to a web page kept in a project.
    /// </summary>
    public class Url : INameable
    {
        public Url() : this("Url", "about:blank")
        {
        }

        public Url(string name, string path)
        {
            Name = name;
            Path = path;
        }

        public virtual string Name { get; set; }

        /// <summary>
        /// The address of the page.
        /// </summary>
        public virtual string Path { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
