/*
 * Property object for a water type that shows only a read-only name and description.
 */
using ObraZo.Shell.Gui;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Ecology
{
    public interface IWaterTypeProperties : IObjectProperties
    {
        string Name { get; }
        string Description { get; }
    }
}
