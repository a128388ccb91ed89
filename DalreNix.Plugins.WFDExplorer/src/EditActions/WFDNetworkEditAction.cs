/*
 * Edit action that adds a WFDNetworkEditActionType to the name kept by EditActionBase; the type is
 * fixed in the constructor and can only be read back through Type.
 */
using ObraZo.Utils.Editing;

namespace DalreNix.Plugins.WFDExplorer.EditActions
{
    public class WFDNetworkEditAction : EditActionBase
    {
        private readonly WFDNetworkEditActionType type;

        public WFDNetworkEditAction(string name, WFDNetworkEditActionType type)
            : base(name)
        {
            this.type = type;
        }

        public WFDNetworkEditActionType Type
        {
            get
            {
                return type;
            }
        }
    }
}
