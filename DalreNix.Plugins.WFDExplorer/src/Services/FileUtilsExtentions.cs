/*
 * Static helpers for file-system chores: copying flow files into a directory, creating missing
 * directories, deleting directory contents except one file name, and writing a file only when it
 * is absent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DalreNix.Plugins.WFDExplorer.Services
{
    /// <summary>
    /// Extension class for classes regarding Files and Directories
    /// </summary>
    public static class FileUtilsExtentions
    {
        /// <summary>
        /// Each non-null path is copied to directory plus its file name without extension;
        /// directory is concatenated directly, so it must end with a separator, and File.Copy
        /// throws when the target already exists. A null dictionary does nothing.
        /// </summary>
        public static void WriteFlowFilesInDirectoryForWaq(this IDictionary<string, string> fileDictionary, string directory)
        {
            if (fileDictionary == null)
            {
                return;
            }

            foreach (string waqFlowFileKey in fileDictionary.Keys)
            {
                string flowFilePath = fileDictionary[waqFlowFileKey];
                if (flowFilePath != null)
                {
                    string waqFileName = Path.GetFileNameWithoutExtension(flowFilePath);
                    File.Copy(flowFilePath, directory + waqFileName);
                }
            }
        }

        public static void CreateDirectoriesIfNotExists(IEnumerable<string> directories)
        {
            foreach (string directory in directories.Where(directory => !Directory.Exists(directory)))
            {
                Directory.CreateDirectory(directory);
            }
        }

        public static void ClearDirectories(IEnumerable<string> directories, string fileNameToIgnore)
        {
            // Only top-level files are listed, and a file is kept when its full path ends with
            // fileNameToIgnore.
            List<string> filesToDelete =
                directories.SelectMany(Directory.GetFiles).Where(f => !f.EndsWith(fileNameToIgnore)).ToList();
            foreach (string s in filesToDelete)
            {
                File.Delete(s);
            }
        }

        public static void WriteIfNotExists(string path, byte[] file)
        {
            if (!File.Exists(path))
            {
                File.WriteAllBytes(path, file);
            }
        }
    }
}
