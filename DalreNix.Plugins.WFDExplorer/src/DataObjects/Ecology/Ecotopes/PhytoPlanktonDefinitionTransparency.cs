/*
 * Extends the phytoplankton N, P and year record with a transparency type.
 */
namespace DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes
{
    public class PhytoPlanktonDefinitionTransparency : PhytoPlanktonDefinition
    {
        public PhytoPlanktonTransparencyType TransparencyType { get; set; }
    }
}
