using System.IO;
using ObraZo.Utils;

namespace ObraZo.Shell.Core.Workflow
{
    /// <summary>
    /// The state of a model at a time, from which a run can restart, kept in a file (a zip file
    /// the model writes and reads).
    /// </summary>
    public class FileBasedRestartState : INameable
    {
        public FileBasedRestartState(string name, string path)
        {
            Name = name;
            Path = path;
        }

        public string Name { get; set; }

        /// <summary>
        /// The file holding the state.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// True while there is no state file.
        /// </summary>
        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(Path) || !File.Exists(Path); }
        }

        /// <summary>
        /// Writes a copy of the state file to targetPath, replacing a file there.
        /// </summary>
        public void CopyTo(string targetPath)
        {
            File.Copy(Path, targetPath, true);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
