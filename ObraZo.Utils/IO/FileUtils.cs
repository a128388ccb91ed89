using System.IO;

namespace ObraZo.Utils.IO
{
    /// <summary>
    /// File helpers.
    /// </summary>
    public static class FileUtils
    {
        /// <summary>
        /// Deletes the file when it exists; a missing file is no error.
        /// </summary>
        public static void DeleteIfExists(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Creates the directory when it does not exist; with recursive its missing parent
        /// directories too, else the parent must exist.
        /// </summary>
        public static void CreateDirectoryIfNotExists(string path, bool recursive)
        {
            if (Directory.Exists(path))
            {
                return;
            }
            var parent = Path.GetDirectoryName(Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar));
            if (!recursive && parent != null && !Directory.Exists(parent))
            {
                throw new DirectoryNotFoundException(parent);
            }
            Directory.CreateDirectory(path);
        }

        /// <summary>
        /// Copies the files and sub directories of source into target (created when missing),
        /// overwriting files there; files and directories named ignoreName are left out.
        /// </summary>
        public static void CopyAll(DirectoryInfo source, DirectoryInfo target, string ignoreName)
        {
            Directory.CreateDirectory(target.FullName);
            foreach (var file in source.GetFiles())
            {
                if (file.Name != ignoreName)
                {
                    file.CopyTo(Path.Combine(target.FullName, file.Name), true);
                }
            }
            foreach (var directory in source.GetDirectories())
            {
                if (directory.Name != ignoreName)
                {
                    CopyAll(directory, new DirectoryInfo(Path.Combine(target.FullName, directory.Name)), ignoreName);
                }
            }
        }

        /// <summary>
        /// The path is an existing directory (not a file).
        /// </summary>
        public static bool IsDirectory(string path)
        {
            return !string.IsNullOrEmpty(path) && Directory.Exists(path);
        }

        /// <summary>
        /// The name can be a file name: not empty, no characters that file names can not hold.
        /// </summary>
        public static bool IsValidFileName(string name)
        {
            return !string.IsNullOrEmpty(name) && name.Trim().Length > 0 && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 &&
                   name.IndexOfAny(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }) < 0;
        }
    }
}
