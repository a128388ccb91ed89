/*
 * Tells whether a network edit action works on nodes or on links.
 */
namespace DalreNix.Plugins.WFDExplorer.EditActions
{
    public enum WFDNetworkEditActionType
    {
        Nodes,
        Links
    }
}
