/*
 * Tells whether a tag filter adapter acts on links or on nodes.
 */
namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Network
{
    public enum TagFilterPropertyGridAdapterType
    {
        Links,
        Nodes
    }
}
