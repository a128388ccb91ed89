using System.ComponentModel;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes
{
    /// <summary>
    /// representation of PhytoPlankton transparency type
    /// </summary>
    public enum PhytoPlanktonTransparencyType
    {
        /// <summary>
        /// Only two transparency classes exist for phytoplankton choices.
        /// </summary>
        [Description("Low")]
        Low,
        [Description("High")]
        High
    }
}
