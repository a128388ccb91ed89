using System.ComponentModel;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes
{
    /// <summary>
    /// Ecotope data definition type (main type)
    /// </summary>
    public enum EcotopeDataMetricType
    {
        [Description("Fish")] Fish,
        [Description("Aquatic Flora")] AquaticFlora,
        [Description("Benthic Invertebrates")] BenthicInvertebrates,
        /// <summary>
        /// Placeholder for no main metric; its description is deliberately blank.
        /// </summary>
        [Description("")] NA
    }
}
