/*
 * Registers the WFD project as a data object the shell can create, and answers the shell's
 * name-keyed queries about it. Each name-based member compares the requested name with the one
 * resource name exposed by SupportedDataObjectNames and throws ArgumentOutOfRangeException for any
 * other name. Creation first searches the open project through the static Gui, so only one WFD
 * project can exist at a time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using log4net;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Services;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Importers;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer
{
    public class WFDExplorerDataProvider : IDataProvider
    {
        
        public static IGui Gui { get; set; }
        
        public IDataItemService DataItemService { get; set; }

        private static readonly ILog Log = LogManager.GetLogger(typeof(WFDExplorerDataProvider));

        /// <summary>
        /// Read once from resources and used both as the advertised name and as the key every
        /// name-based method compares against.
        /// </summary>
        private readonly string wfdProjectName = Resources.WFDExplorerDataProvider_WFDStructureName_WFD_project;

        public IEnumerable<string> SupportedDataObjectNames
        {
            get { yield return wfdProjectName; }
        }

        public object CreateDataObject(string name)
        {
            if (name == wfdProjectName)
            {
                // When Gui is not set, GetWFDProject returns null, so this check passes and a
                // project is created without any search.
                if(GetWFDProject()!=null)
                {
                    Log.Error(Resources.WFDExplorerDataProvider_CreateDataObject_Can_t_create_another_WFD_project__managing_multiple_WFD_projects_simultaneously_is_currently_not_supported);
                    return null;
                }
                var project = new WFDProject();
                // Fill source emission types list with the default values
                SourceEmissionTypeImporter.ImportSourceEmissionTypesFromResources("SourceEmissionTypes.csv",
                                                                                   project.SourceEmissionTypes);
                return project;
            }
            throw new ArgumentOutOfRangeException(name);
        }

        /// <summary>
        /// Generic creation is not offered for any type; it always throws, with the type name as
        /// the message.
        /// </summary>
        public T CreateDataObject<T>()
        {
            throw new ArgumentOutOfRangeException(typeof(T).ToString());
        }

        public Image GetDataObjectImage(string name)
        {
            if (name == wfdProjectName)
            {
                return Resources.WFDProject;
            }
            else
            {
                throw new ArgumentOutOfRangeException(name);
            }
        }

        public string GetDataObjectCategoryName(string name)
        {
            if (name == wfdProjectName)
            {
                return Resources.WFDExplorerDataProvider_GetDataObjectCategoryName_WFD_Explorer;
            }
            else
            {
                throw new ArgumentOutOfRangeException(name);
            }
        }

        /// <summary>
        /// No image is given per instance; the result is null for any value.
        /// </summary>
        public Image GetDataObjectImage(object value)
        {
            return null;
        }

        public Type GetDataObjectType(string name)
        {
            if (name == wfdProjectName)
            {
                return typeof(Folder);
            }
            throw new ArgumentOutOfRangeException(name);
        }

        /// <summary>
        /// Walks the whole root folder tree and returns the first IWFDProject found, or null when
        /// there is none or when Gui is null.
        /// </summary>
        private IWFDProject GetWFDProject()
        {
            if (Gui == null)
            {
                return null;
            }
            return Gui.Application.Project.RootFolder.GetAllItemsRecursive().OfType<IWFDProject>().FirstOrDefault();
        }
    }
}
