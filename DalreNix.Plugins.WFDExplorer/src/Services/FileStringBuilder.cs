using System;
using System.IO;
using ObraZo.Utils.Collections.Generic;

namespace DalreNix.Plugins.WFDExplorer.Services
{
    /// <summary>
    /// Collects text lines in a temporary file instead of memory. The file is created when the
    /// instance is constructed and is not deleted by Dispose.
    /// </summary>
    public class FileStringBuilder : IDisposable
    {
        private StreamWriter writer;
        private readonly string tempPath = Path.GetTempFileName();

        public FileStringBuilder()
        {
            writer = new StreamWriter(tempPath);
        }

        public void AppendLine(string line)
        {
            writer.WriteLine(line);
        }

        public void Dispose()
        {
            if(writer != null)
            {
                writer.Close();
                writer.Dispose();
                writer = null;
            }
        }

        /// <summary>
        /// The lines written so far are flushed to the file at this path, so it can be read.
        /// </summary>
        public string GetInnerPath()
        {
            if (writer != null)
            {
                writer.Flush();
            }
            return tempPath;
        }
    }
}
