using System;
using System.Collections.Generic;
using System.Drawing;

namespace ObraZo.Shell.Core
{
    /// <summary>
    /// Exports a project item to a file.
    /// </summary>
    public interface IFileExporter
    {
        string Name { get; }

        string Category { get; }

        /// <summary>
        /// Writes the item to the file at path; false when nothing was written.
        /// </summary>
        bool Export(object item, string path);

        /// <summary>
        /// Types of the items the exporter writes.
        /// </summary>
        IEnumerable<Type> SourceTypes();

        /// <summary>
        /// Filter of the file dialog, e.g. "CSV Files (*.csv)|*.csv".
        /// </summary>
        string FileFilter { get; }

        Bitmap Icon { get; }

        bool CanExportFor(object item);
    }
}
