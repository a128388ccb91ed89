/*
 * Describes a CSV network import option to the shell: its display name, its file filter,
 * IWFDNetwork as the supported item type, and whether it applies to a given target. The shell sets
 * the settable properties, such as the target item and the cancel flag.
 */
using System.Collections.Generic;
using System.Drawing;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using ObraZo.Shell.Core;

namespace DalreNix.Plugins.WFDExplorer.Importers
{
    public class WFDNetworkFileImporter : IFileImporter
    {
        public string Name
        {
            get { return "WFD Network"; }
        }

        public string Category { get; private set; }

        public Bitmap Image  { get; private set; }

        public IEnumerable<System.Type> SupportedItemTypes
        {
            get { yield return typeof(IWFDNetwork); }
        }

        /// <summary>
        /// Accepts every target object regardless of its type. The only type restriction declared
        /// here is SupportedItemTypes.
        /// </summary>
        public bool CanImportOn(object targetObject)
        {
            return true;
        }

        /// <summary>
        /// The importer is not offered at root level, only on existing items.
        /// </summary>
        public bool CanImportOnRootLevel { get { return false; } }
        
        public string FileFilter
        {
            get { return "Network Files (*.csv)|*.csv"; }
        }

        public bool OpenViewAfterImport
        {
            get { return false; }
        }

        public string TargetDataDirectory { get; set; }

        public bool ShouldCancel { get; set; }
        public object TargetItem { get; set; }
        
        public object ImportItem(string path, object target = null)
        {
            return null;
        }

        public ImportProgressChangedDelegate ProgressChanged { get; set; }
    }
}
