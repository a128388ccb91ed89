/*
 * Property views of a project and a folder: each passes Name through to the wrapped object, and
 * ToString gives that name as the object's text.
 */
using System.ComponentModel;
using ObraZo.Shell.Core;
using ObraZo.Shell.Gui;

namespace DalreNix.Plugins.ProjectExplorer
{
    [DisplayName("Project")]
    public class ProjectProperties : ObjectProperties<Project>
    {
        [Description("Name of the project")]
        public string Name
        {
            get { return data.Name; }
            set { data.Name = value; }
        }

        public override string ToString()
        {
            return data.Name;
        }
    }

    [DisplayName("Folder")]
    public class FolderProperties : ObjectProperties<Folder>
    {
        [Description("Name of the folder")]
        public string Name
        {
            get { return data.Name; }
            set { data.Name = value; }
        }

        [Description("Items of a read-only folder are not to be changed by the user")]
        public bool ReadOnly
        {
            get { return data.ReadOnly; }
        }

        public override string ToString()
        {
            return data.Name;
        }
    }
}
