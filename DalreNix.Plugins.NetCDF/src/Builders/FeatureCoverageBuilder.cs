/*
 * Builds a feature coverage from stored variables when any variable's function_type attribute
 * equals the FeatureCoverage type name, attaching the features given at construction.
 * CanBuildFunction performs that check; CreateFunction takes the first dependent variable as the
 * only component and reuses that variable's arguments as the coverage arguments.
 */
using System.Collections.Generic;
using System.Linq;
using ObraZo.Functions;
using ObraZo.Utils.Collections.Generic;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using NetTopologySuite.Extensions.Coverages;

namespace DalreNix.Plugins.NetCDF.Builders
{
    public class FeatureCoverageBuilder : IFunctionBuilder
    {
        /// <summary>
        /// Enumerated again on every CreateFunction call, so each coverage built gets the same
        /// features.
        /// </summary>
        readonly IEnumerable<IFeature> features;

        public FeatureCoverageBuilder(IEnumerable<IFeature> features)
        {
            this.features = features;
        }

        public bool CanBuildFunction(IEnumerable<IVariable> variables)
        {
            return variables.Any(v =>
                v.Attributes.ContainsKey("function_type") 
                && v.Attributes["function_type"] == typeof (FeatureCoverage).ToString());
        }

        public IFunction CreateFunction(IEnumerable<IVariable> variables)
        {
            // First throws when every variable is independent.
            var argument = variables.First(f => !f.IsIndependent);
        
            IFeatureCoverage coverage = new FeatureCoverage
                                         {
                                             Name = "featurecoverage",
                                             Arguments = new EventedList<IVariable>(argument.Arguments),
                                             Components = new EventedList<IVariable> { argument }
                                         };

            foreach (var feature in features)
            {
                coverage.Features.Add(feature);
            }

            return coverage;
        }
    }
}
