using ObraZo.Functions;
using ObraZo.Utils.Collections.Generic;
using GeoAPI.Extensions.Feature;

namespace GeoAPI.Extensions.Coverages
{
    /// <summary>
    /// A coverage with a value per feature: its feature argument takes its values from Features.
    /// </summary>
    public interface IFeatureCoverage : ICoverage
    {
        /// <summary>
        /// The features the coverage may hold values for.
        /// </summary>
        IEventedList<IFeature> Features { get; set; }

        /// <summary>
        /// The argument whose values are features.
        /// </summary>
        IVariable FeatureVariable { get; }

        /// <summary>
        /// The value of the first component for the feature (at the only or first time).
        /// </summary>
        T Evaluate<T>(IFeature feature);
    }
}
