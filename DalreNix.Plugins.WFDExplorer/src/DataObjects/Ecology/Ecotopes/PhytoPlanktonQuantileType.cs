using System.ComponentModel;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes
{
    /// <summary>
    /// representation of PhytoPlankton quantile type
    /// </summary>
    public enum PhytoPlanktonQuantileType
    {
        /// <summary>
        /// The description holds the quantile percentage as display text.
        /// </summary>
        [Description("75")]
        Q75,
        [Description("90")]
        Q90
    }
}
