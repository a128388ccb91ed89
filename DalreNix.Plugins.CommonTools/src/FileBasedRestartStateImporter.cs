/*
 * Turns a chosen .zip state file into a FileBasedRestartState that refers to that file. It accepts
 * any target object, cannot import at root level, and does not open a view afterwards. The name
 * shown to users and the category come from resources.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Workflow;
using DalreNix.Plugins.CommonTools.Properties;

namespace DalreNix.Plugins.CommonTools
{
    public class FileBasedRestartStateImporter : IFileImporter
    {
        public string Name
        {
            get
            {
                return Resources.FileBasedRestartStateImporter_Name_Restart_State;
            }
        }
        public string Category
        {
            get { return Resources.Category_State; }
        }

        public System.Drawing.Bitmap Image
        {
            get { return null; }
        }

        /// <summary>
        /// Returns the type of the object this importer importer needs to create
        /// </summary>
        public IEnumerable<Type> SupportedItemTypes
        {
            get { yield return typeof (FileBasedRestartState); }
        }

        public bool CanImportOn(object targetObject)
        {
            return true;
        }

        public bool CanImportOnRootLevel
        {
            // False keeps this importer out of root-level imports; a restart state is imported
            // onto an existing target.
            get { return false; }
        }

        public string FileFilter
        {
            get { return String.Format("{0} (*.zip)|*.zip", Resources.FileFilter_DalreNix_State_File); }
        }

        public string TargetDataDirectory { get; set; }

        public bool ShouldCancel { get; set; }

        public ImportProgressChangedDelegate ProgressChanged { get; set; }

        public bool OpenViewAfterImport
        {
            // No view is opened for the new state after import.
            get { return false; }
        }

        public object ImportItem(string path, object target = null)
        {
            // The state is named after the file without its extension, so a path ending in
            // state1.zip gives the name state1, and it keeps the full path.
            return new FileBasedRestartState(System.IO.Path.GetFileNameWithoutExtension(path), path);
        }
    }
}
