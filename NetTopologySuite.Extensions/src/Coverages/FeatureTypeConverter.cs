using System;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using ObraZo.Functions;

namespace NetTopologySuite.Extensions.Coverages
{
    /// <summary>
    /// Stores a feature of a feature coverage as its index in the coverage's features.
    /// </summary>
    public class FeatureTypeConverter : TypeConverterBase<IFeature>
    {
        /// <summary>
        /// The coverage whose features are stored.
        /// </summary>
        public virtual IFeatureCoverage FeatureCoverage { get; set; }

        /// <summary>
        /// The type of the features of the stored variable, when more specific than IFeature.
        /// </summary>
        public virtual Type SpecificType { get; set; }

        public override Type ConvertedType
        {
            get { return SpecificType ?? typeof (IFeature); }
        }

        public override Type[] StoreTypes
        {
            get { return new[] {typeof (int)}; }
        }

        public override string[] VariableNames
        {
            get { return new[] {"feature_index"}; }
        }

        public override IFeature ConvertFromStore(object source)
        {
            var parts = source as object[];
            var index = Convert.ToInt32(parts != null ? parts[0] : source);
            return index >= 0 && index < FeatureCoverage.Features.Count ? FeatureCoverage.Features[index] : null;
        }

        public override object[] ConvertToStore(IFeature source)
        {
            return new object[] {FeatureCoverage.Features.IndexOf(source)};
        }
    }
}
