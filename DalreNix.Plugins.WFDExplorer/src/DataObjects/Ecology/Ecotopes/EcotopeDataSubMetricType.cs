using System.ComponentModel;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes
{
    /// <summary>
    /// Ecotope data definition type (sub type)
    /// </summary>
    public enum EcotopeDataSubMetricType
    {
        [Description("Macrophytes")] Macrophytes,
        [Description("Abundance")] Abundance,
        [Description("Phytobenthos")] Phytobenthos,
        /// <summary>
        /// Placeholder for no sub metric, shown with a blank description.
        /// </summary>
        [Description("")] NA
    }
}
