/*
 * Property-grid wrapper for a WFD project that shows the project's name and working directory in
 * the General category. Both fields read from and write straight to the wrapped project, so an
 * edit in the grid changes the project itself.
 */
using System.ComponentModel;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using ObraZo.Shell.Gui;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Project
{
    [DisplayName("WFD project")]
    public class WFDProjectProperties : ObjectProperties<WFDProject>
    {

        [Category("General")]
        [Description("Name of the wfd project")]
        [DisplayName("Name")]
        public string Name
        {
            get { return data.Name; }
            // The value is passed on unchanged, with no check for empty text or duplicate names.
            set { data.Name = value; }
        }

        [DisplayName("Working directory")]
        [Category("General")]
        [Description("Working directory used during model runs")]
        public string WorkingDirectory
        {
            get { return data.WorkingDirectory; }
            // The path is stored as entered and is not checked here for existence or format.
            set { data.WorkingDirectory = value; }
        }
    }
}
