using System;
using System.Collections.Generic;
using System.Drawing;

namespace ObraZo.Shell.Core
{
    /// <summary>
    /// Imports a file into the project.
    /// </summary>
    public interface IFileImporter
    {
        string Name { get; }

        string Category { get; }

        Bitmap Image { get; }

        /// <summary>
        /// Types of the items the importer makes.
        /// </summary>
        IEnumerable<Type> SupportedItemTypes { get; }

        /// <summary>
        /// Whether the importer can import into the target (a folder, project or item).
        /// </summary>
        bool CanImportOn(object targetObject);

        /// <summary>
        /// Whether the importer is offered at the project's top level.
        /// </summary>
        bool CanImportOnRootLevel { get; }

        /// <summary>
        /// Filter of the file dialog, e.g. "CSV Files (*.csv)|*.csv".
        /// </summary>
        string FileFilter { get; }

        /// <summary>
        /// Folder where the importer puts the files that imported items keep.
        /// </summary>
        string TargetDataDirectory { get; set; }

        bool ShouldCancel { get; set; }

        ImportProgressChangedDelegate ProgressChanged { get; set; }

        bool OpenViewAfterImport { get; }

        /// <summary>
        /// Imports the file at path (on the target, when given) and returns the imported item.
        /// </summary>
        object ImportItem(string path, object target = null);
    }
}
