using System;
using System.Collections.Generic;
using System.Drawing;
using ObraZo.Shell.Core;
using ObraZo.Utils;

namespace DalreNix.Plugins.WFDExplorer
{
    /// <summary>
    /// Wraps an importer so it can never be used at the project's top level; everything else is
    /// forwarded. The wrapped importer is its Source (set up by the importer's own dialog).
    /// </summary>
    public class NonRootLevelFileImporterWrapper:IFileImporter, IWrapper<IFileImporter>
    {
        /// <summary>
        /// The importer whose behaviour is forwarded; it is also what Source exposes.
        /// </summary>
        private readonly IFileImporter originalFileImporter;

        public NonRootLevelFileImporterWrapper(IFileImporter originalFileImporter)
        {
            this.originalFileImporter = originalFileImporter;
        }

        public IFileImporter Source
        {
            get { return originalFileImporter; }
        }

        public bool CanImportOn(object targetObject)
        {
            // A target is refused when it is a Project or a Folder named "<root>"; any other
            // target is left to the wrapped importer to decide.
            if (targetObject is Project || targetObject is Folder && ((Folder)targetObject).Name == "<root>")
                return false;

            return originalFileImporter.CanImportOn(targetObject);
            
        }

        /// <summary>
        /// Passed straight through without checking the target again, so the root-level restriction
        /// depends on callers asking CanImportOn first.
        /// </summary>
        public object ImportItem(string path, object target = null)
        {
            return originalFileImporter.ImportItem(path, target);
        }

        public string Name
        {
            get { return originalFileImporter.Name; }
        }

        public string Category
        {
            get { return originalFileImporter.Category; }
        }

        public Bitmap Image
        {
            get { return originalFileImporter.Image; }
        }

        public IEnumerable<Type> SupportedItemTypes
        {
            get { return originalFileImporter.SupportedItemTypes; }
        }

        /// <summary>
        /// Reports false whatever the wrapped importer reports.
        /// </summary>
        public bool CanImportOnRootLevel
        {
            get
            {
                return false;
            }
        }

        public string FileFilter
        {
            get { return originalFileImporter.FileFilter; }
        }

        public string TargetDataDirectory
        {
            get { return originalFileImporter.TargetDataDirectory; }
            // Setters write to the wrapped importer, so these settings live there and are shared
            // with anything else that holds the same importer.
            set { originalFileImporter.TargetDataDirectory = value; }
        }

        public bool ShouldCancel
        {
            get { return originalFileImporter.ShouldCancel; }
            // A cancel request set through the wrapper reaches the wrapped importer, which is the
            // one doing the import.
            set { originalFileImporter.ShouldCancel = value; }
        }

        public ImportProgressChangedDelegate ProgressChanged
        {
            get { return originalFileImporter.ProgressChanged; }
            // The progress callback is stored on the wrapped importer, so progress from ImportItem
            // reaches whatever delegate is set here.
            set { originalFileImporter.ProgressChanged = value; }
        }

        public bool OpenViewAfterImport
        {
            get { return originalFileImporter.OpenViewAfterImport; }
        }

    }
}
