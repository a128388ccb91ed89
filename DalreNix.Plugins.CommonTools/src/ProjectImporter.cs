/*
 * Imports the contents of another .dsproj project into the current one. ImportItem opens the
 * source through a temporary clone of the hybrid project repository, removes a GUI context item
 * from the source root folder, deep-clones the rest, relinks internal data item links to the
 * clones and copies file-based data for TargetDataDirectory. HybridProjectRepository must be set
 * before ImportItem is called. The result is the list of cloned top-level items, or null when the
 * project cannot be opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Extensions;
using ObraZo.Shell.Core.Services;
using ObraZo.Shell.Core.Workflow;
using ObraZo.Utils.Reflection;
using DalreNix.Plugins.CommonTools.Properties;

namespace DalreNix.Plugins.CommonTools
{
    /// <summary>
    /// ProjectImporter for the top-level (project open)
    /// </summary>

    public class ProjectImporter : IProjectImporter
    {
        public ProjectImporter()
        {
            // Linked external data is copied into the project by default; callers can switch this
            // off before importing.
            CopyLinkedDataIntoProject = true;
        }
        
        public string Name
        {
            get
            {
                return Resources.ProjectImporter_Name_Project;
            }
        }

        public string Category { get; private set; }
        
        public System.Drawing.Bitmap Image { get; private set; }

        public IEnumerable<Type> SupportedItemTypes
        {
            get { yield return typeof(Folder); yield return typeof(Project); }
        }

        public bool OpenViewAfterImport
        {
            get { return false; }
        }

        public bool CanImportOn(object targetObject)
        {
            return true;
        }

        public bool CanImportOnRootLevel
        {
            get { return true; }
        }

        public string FileFilter
        {
            get
            {
                return String.Format("{0} (*.dsproj)|*.dsproj", Resources.ProjectImporter_FileFilter_DalreNix_Project_Files);
            }
        }

        public string TargetDataDirectory { get; set; }

        public bool ShouldCancel { get; set; }

        public ImportProgressChangedDelegate ProgressChanged { get; set; }
        
        public IHybridProjectRepository HybridProjectRepository { get; set; }

        public object ImportItem(string path, object target = null)
        {
            var itemList = new List<IProjectItem>();

            // The using block disposes the temporary repository on every exit path, including the
            // early null return and exceptions.
            using (var tempHybridProjectRepository = HybridProjectRepository.Clone())
            {
                // An explicit path wins; with a null path the ProjectPath property is used.
                var tempProject = tempHybridProjectRepository.Open(path ?? ProjectPath);
                
                // A project that fails to open gives null, not an empty list.
                if(tempProject == null) 
                {
                    return null;
                }

                // function deep clone goes to max stack depth for larger models. 
                // as a workaround we don't save and load the full model 
                ModelBase.SaveLoadCounter++;
                // The finally block undoes the counter increment even if cloning or file copying
                // throws.
                try
                {
                    var sourceFolder = tempProject.RootFolder;

                    // The GUI interface is looked up by assembly-qualified name at run time, so
                    // this assembly needs no reference to the GUI assembly; only the first
                    // matching item is found.
                    var guiContextItem = sourceFolder.Items.FirstOrDefault(i => i.GetType().Implements(Type.GetType("ObraZo.Shell.Gui.IGuiContextManager, ObraZo.Shell.Gui")));

                    if(guiContextItem != null)
                    {
                        // Removing it from the temporary source folder keeps it out of the clone.
                        sourceFolder.Items.Remove(guiContextItem);
                    }
                
                    // The new Folder is replaced by the clone; if cloning throws, the exception
                    // leaves before this folder is used.
                    var importedFolder = new Folder();

                    try
                    {
                        importedFolder = sourceFolder.DeepClone();
                    }
                    catch (NotSupportedException exception)
                    {
                        // NotSupportedException from cloning becomes a general exception whose
                        // message advises opening the project instead, with the original kept as
                        // inner exception.
                        throw new Exception(ObraZo.Shell.Core.Properties.Resources.ProjectImporter_ImportItem_This_type_of_project_cannot_be_imported__Please__try_opening_it_instead_, exception);
                    }

                    // The list holds references to the cloned items, so the relinking and copying
                    // below act on the same objects that are returned.
                    itemList.AddRange(importedFolder.Items);

                    //relink links
                    importedFolder.RelinkInternalDataItemLinks(sourceFolder);

                    //copy and relink external paths
                    var importTargetDataDirectory = tempHybridProjectRepository.CreateAndGetExternalDataDirectory(TargetDataDirectory);
                    // Copies from the source project's data directory, using the directory made
                    // from TargetDataDirectory, and passes CopyLinkedDataIntoProject on to decide
                    // how linked data is handled.
                    importedFolder.CopyFileBasedItems(tempHybridProjectRepository.ProjectDataDirectory, TargetDataDirectory, importTargetDataDirectory, CopyLinkedDataIntoProject);
                }
                finally
                {
                    ModelBase.SaveLoadCounter--;
                }
            }

            // Only the top-level items of the cloned root folder are returned, not the folder
            // itself.
            return itemList;
        }

        public string ProjectPath { get; set; }
        
        public bool CopyLinkedDataIntoProject { get; set; }
    }
}
