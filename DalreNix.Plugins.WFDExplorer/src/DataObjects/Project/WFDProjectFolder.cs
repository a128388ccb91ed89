/*
 * Project folder type whose CanCopy answers false for every item, so no item can be copied through
 * it; the named constructor just hands the name to Folder.
 */
using System;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Workflow.DataItems;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Project
{
    public class WFDProjectFolder : Folder
    {
        [Obsolete("Only added for NHibernate")]
        public WFDProjectFolder() { }

        public WFDProjectFolder(string name) : base(name) { }

        public override bool CanCopy(IDataItem item)
        {
            return false;
        }
    }
}
