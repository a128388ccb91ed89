/*
 * Exports one project item, model or folder to a new .dsproj project file by handing it to the
 * hybrid project repository. The options for copying linked data and clearing model outputs are
 * set before Export and passed through as they are; HybridProjectRepository must be assigned
 * first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Services;
using ObraZo.Shell.Core.Workflow;
using ObraZo.Shell.Core.Workflow.DataItems;
using DalreNix.Plugins.CommonTools.Properties;

namespace DalreNix.Plugins.CommonTools
{
    public class ProjectItemExporter : IProjectItemExporter   
    {
        /// <summary>
        /// Resolved once for each exporter instance, when it is constructed.
        /// </summary>
        private readonly string name = Resources.ProjectItemExporter_name_Export_to_new_project;
        private readonly string fileFilter = string.Format("{0} (*.dsproj)|*.dsproj", Resources.ProjectItemExporter_fileFilter_DalreNix_project_files);
        
        [Obsolete("use path instead, refactor it together with IConfigureDialog")]
        public string ProjectPath { get; set; }

        public bool CopyLinkedDataIntoProject { get; set; }
        
        public bool ClearModelOutputsOnExport { get; set; }

        public ProjectItemExporter()
        {
            // Defaults: linked data is copied into the new project and model outputs are kept.
            CopyLinkedDataIntoProject = true;
            ClearModelOutputsOnExport = false;
        }

        public string Name
        {
            get { return name; }
        }

        public string Category
        {
            get { return Resources.Category_General; }
        }

        public bool Export(object item, string path)
        {
            // The as-cast lets a wrong item type raise a clear ArgumentException rather than an
            // InvalidCastException.
            var projectItem = item as IProjectItem;

            if (projectItem == null)
            {
                throw new ArgumentException(Resources.ProjectItemExporter_Export_ProjectFolderExporter_only_supports_export_of_IProjectItem_based_objects, "item");
            }

            // An explicit path wins over the obsolete ProjectPath; when both are null nothing is
            // written and false is returned.
            var savePath = path ?? ProjectPath;
            
            if (savePath == null)
            {
                return false;
            }
            
            // For example, with path null and ProjectPath set, the item is written to ProjectPath
            // with linked data copied and outputs kept, unless the flags were changed.
            HybridProjectRepository.Export(projectItem, savePath, CopyLinkedDataIntoProject, ClearModelOutputsOnExport);

            return true;
        }

        public IEnumerable<Type> SourceTypes()
        {
            // Models, data items and folders are offered as export sources, while Export itself
            // only checks for IProjectItem.
            yield return typeof(IModel);
            yield return typeof(IDataItem);
            yield return typeof(Folder);
        }

        public string FileFilter
        {
            get
            {
                return fileFilter;
            }
        }

        public Bitmap Icon { get; private set; }

        public bool CanExportFor(object item)
        {
            return true;
        }

        public IHybridProjectRepository HybridProjectRepository { get; set; }
    }
}
