/*
 * Property-grid wrapper for a project folder. It has no visible fields, and its hidden Name
 * property and its ToString both return empty text.
 */
using System.ComponentModel;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using ObraZo.Shell.Gui;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Project
{
    [DisplayName("Folder")]
    public class WFDProjectFolderProperties : ObjectProperties<WFDProjectFolder>
    {
        [Browsable(false)]
        public string Name
        {
            get { return ""; }
        }

        public override string ToString()
        {
            return "";
        }
    }
}
