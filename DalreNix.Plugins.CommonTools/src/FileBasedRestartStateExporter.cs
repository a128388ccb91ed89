/*
 * Saves a file-based restart state to a .zip path picked by the user. Export copies the state's
 * file to that path, and returns false without writing anything when the state is empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Workflow;
using DalreNix.Plugins.CommonTools.Properties;

namespace DalreNix.Plugins.CommonTools
{
    public class FileBasedRestartStateExporter : IFileExporter
    {
        public string Name
        {
            get
            {
                return Resources.FileBasedRestartStateExporter_Name_Restart_State_Exporter;
            }
        }
        public string Category
        {
            get
            {
                return Resources.Category_General;
            }
        }
        public bool Export(object item, string path)
        {
            // A direct cast, so an item of any other type throws InvalidCastException here.
            var fileBasedRestartState = (FileBasedRestartState) item;

            if(fileBasedRestartState.IsEmpty)
            {
                return false;
            }
            // Only non-empty states reach the copy; true tells the caller that a file was written.
            fileBasedRestartState.CopyTo(path);
            return true;
        }

        public IEnumerable<Type> SourceTypes()
        {
            yield return typeof(FileBasedRestartState);
        }

        public string FileFilter
        {
            // The filter uses the dialog format "description (*.zip)|*.zip".
            get { return String.Format("{0} (*.zip)|*.zip", Resources.FileFilter_DalreNix_State_File); }
        }

        public Bitmap Icon
        {
            get { return null; }
        }

        public bool CanExportFor(object item)
        {
            return true;
        }
    }
}
