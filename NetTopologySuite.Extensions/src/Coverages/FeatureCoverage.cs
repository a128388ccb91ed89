using System.Collections.Generic;
using System.Linq;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using ObraZo.Functions;
using ObraZo.Functions.Filters;
using ObraZo.Utils.Collections.Generic;

namespace NetTopologySuite.Extensions.Coverages
{
    /// <summary>
    /// A coverage with values per feature. The argument whose values are features is the feature
    /// variable; <see cref="Features"/> lists the features the coverage is about (its argument
    /// values are set separately).
    /// </summary>
    public class FeatureCoverage : Coverage, IFeatureCoverage
    {
        private IEventedList<IFeature> features;

        public FeatureCoverage() : this("feature coverage")
        {
        }

        public FeatureCoverage(string name) : base(name)
        {
            features = new EventedList<IFeature>();
        }

        public virtual IEventedList<IFeature> Features
        {
            get { return features; }
            set
            {
                __GetAspect().FirePropertyChanging("Features");
                features = value;
                __GetAspect().FirePropertyChanged("Features", value);
            }
        }

        /// <summary>
        /// The first argument whose values are features, null when there is none.
        /// </summary>
        public virtual IVariable FeatureVariable
        {
            get { return Arguments.FirstOrDefault(a => typeof (IFeature).IsAssignableFrom(a.ValueType)); }
        }

        /// <summary>
        /// The value of the first component for the feature; of a time-dependent coverage, at the
        /// first time it holds (a coverage filtered on a time, at that time).
        /// </summary>
        public virtual T Evaluate<T>(IFeature feature)
        {
            var filters = new List<IVariableFilter> {CreateFeatureFilter(feature)};
            if (IsTimeDependent && Time.Values.Count > 0)
            {
                filters.Add(new VariableValueFilter<System.DateTime>(Time, Time.Values[0]));
            }
            return Evaluate<T>(filters.ToArray());
        }

        private IVariableFilter CreateFeatureFilter(IFeature feature)
        {
            return FeatureVariable.CreateValuesFilter(new[] {feature});
        }
    }
}
