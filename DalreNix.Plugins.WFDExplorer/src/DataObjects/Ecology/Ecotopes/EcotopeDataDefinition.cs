/*
 * Holds one ecotope's set of five metric definitions, each an EcotopeDataDefinitionData tagged
 * with a metric type and sub-metric type. The constructor creates all five, so none is null after
 * construction. The private setters stop other classes from replacing them afterwards.
 */
namespace DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes
{
    using ObraZo.Utils.Data;
    using ObraZo.Utils.Aop;

    [Entity]
    public class EcotopeDataDefinition : Unique<long>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EcotopeDataDefinition"/> class.
        /// </summary>
        public EcotopeDataDefinition()
        {
            // Fish and benthic invertebrates have no sub-division, so their sub-metric is NA.
            Fish = new EcotopeDataDefinitionData
                       {
                           MetricType = EcotopeDataMetricType.Fish,
                           SubMetricType = EcotopeDataSubMetricType.NA
                       };
            BenthicInvertebrates = new EcotopeDataDefinitionData
                                       {
                                           MetricType = EcotopeDataMetricType.BenthicInvertebrates,
                                           SubMetricType = EcotopeDataSubMetricType.NA
                                       };
            // Macrophytes, Abundance and Phytobenthos all use the AquaticFlora metric type. Only
            // SubMetricType tells these three apart.
            Macrophytes = new EcotopeDataDefinitionData
                              {
                                  MetricType = EcotopeDataMetricType.AquaticFlora,
                                  SubMetricType = EcotopeDataSubMetricType.Macrophytes
                              };
            Abundance = new EcotopeDataDefinitionData
                            {
                                MetricType = EcotopeDataMetricType.AquaticFlora,
                                SubMetricType = EcotopeDataSubMetricType.Abundance
                            };
            Phytobenthos = new EcotopeDataDefinitionData
                               {
                                   MetricType = EcotopeDataMetricType.AquaticFlora,
                                   SubMetricType = EcotopeDataSubMetricType.Phytobenthos
                               };
        }

        #region Properties

        /// <summary>
        /// The constructor does not set this, so it is null until assigned.
        /// </summary>
        public Ecotope Ecotope { get; set; }

        /// <summary>
        /// The private setter means this keeps the instance created in the constructor unless this
        /// class replaces it.
        /// </summary>
        public EcotopeDataDefinitionData Fish { get; private set; }

        public EcotopeDataDefinitionData Abundance { get; private set; }

        public EcotopeDataDefinitionData Phytobenthos { get; private set; }

        public EcotopeDataDefinitionData Macrophytes { get; private set; }

        public EcotopeDataDefinitionData BenthicInvertebrates { get; private set; }

        #endregion
    }
}
