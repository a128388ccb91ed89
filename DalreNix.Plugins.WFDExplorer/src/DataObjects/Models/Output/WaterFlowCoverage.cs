using System.Collections.Generic;
using DalreNix.Plugins.WFDExplorer.Properties;
using NetTopologySuite.Extensions.Coverages;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output
{
    /// <summary>
    /// <see cref="WaterFlowCoverage"/> represent the <see cref="FeatureCoverage"/> for the water flow model.
    /// Used to give the calculated result back to the water flow model
    /// </summary>
    public class WaterFlowCoverage : FeatureCoverage
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public WaterFlowCoverage() : this(Resources.WaterFlowCoverage_WaterFlowCoverage_Water_flow_feature_coverage)
        {}

        /// <summary>
        /// Constructor with name
        /// </summary>
        public WaterFlowCoverage(string name) : base(name)
        {
            // Starts empty; each executed period adds exactly one entry, and adding the same
            // period twice throws.
            WaterQualityInputFileData = new Dictionary<Period, IDictionary<string, string>>();
        }

        /// <summary>
        /// <see cref="IDictionary{TKey,TValue}"/> contains relevant information for the Water Quality data output per <see cref="Period"/>
        /// </summary>
        public IDictionary<Period, IDictionary<string, string>> WaterQualityInputFileData { get; private set; }

        /// <summary>
        /// Gets the periods which are calculated and filled in <see cref="FeatureCoverage.Arguments"/>
        /// </summary>
        public ICollection<Period> CalculationPeriods
        {
            get
            {
                // The keys of WaterQualityInputFileData double as the list of calculated periods,
                // so a period only counts as calculated once its water quality data has been
                // added.
                return WaterQualityInputFileData.Keys;
            }
        }

        /// <summary>
        /// Clears the coverage values and the per-period water quality data together, so
        /// CalculationPeriods is empty again afterwards.
        /// </summary>
        public override void Clear()
        {
            base.Clear();

            WaterQualityInputFileData.Clear();

        }
    }
}
