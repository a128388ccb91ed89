/*
 * Converts between a coverage and the feature provider its spatial operations work on.
 * CreateFeatureProvider wraps the coverage in a CoverageFeatureProvider, and CopyValues writes the
 * values of the first coverage found in an operation's output provider back into the target
 * coverage, one component at a time. The type given to the constructor is what OperationDataType
 * reports.
 */
using System;
using System.Linq;
using GeoAPI.Extensions.Coverages;
using ObraZo.Utils.Aop;
using DalreNix.Plugins.SharpMapGis.Properties;
using SharpMap.Api;
using SharpMap.Data.Providers;

namespace DalreNix.Plugins.SharpMapGis.SpatialOperations
{
    /// <summary>
    /// Keeps a coverage as the result of its spatial operations: the operations work on a copy of
    /// the coverage, and their output values are copied into it.
    /// </summary>
    [Entity]
    public class CoverageSpatialOperationValueConverter : SpatialOperationSetValueConverter
    {
        /// <summary>
        /// Coverage type given to the public constructor and returned by OperationDataType; the
        /// parameterless constructor leaves it null.
        /// </summary>
        private Type operationDataType;

        protected CoverageSpatialOperationValueConverter()
        {
        }

        public CoverageSpatialOperationValueConverter(Type coverageType) : base(coverageType)
        {
            operationDataType = coverageType;
        }

        public override Type OperationDataType
        {
            get { return operationDataType; }
        }

        protected override void CopyValues(IFeatureProvider source, object target)
        {
            // Only the first ICoverage among the source features is used. A null source, or one
            // with no coverage, raises ArgumentException.
            var sourceCoverage = source != null ? source.Features.OfType<ICoverage>().FirstOrDefault() : null;
            if (sourceCoverage == null)
            {
                throw new ArgumentException(Resources.CoverageSpatialOperationValueConverter_CopyValues_Argument_feature_provider_does_not_contain_spatial_data_);
            }
            var targetCoverage = (ICoverage) target;
            // Components are paired by index, and copying stops at the shorter list. For example,
            // with 3 target and 2 source components only the first two are copied, and the third
            // keeps its values.
            for (var i = 0; i < targetCoverage.Components.Count && i < sourceCoverage.Components.Count; i++)
            {
                targetCoverage.Components[i].SetValues(sourceCoverage.Components[i].GetValues<double>());
            }
        }

        protected override IFeatureProvider CreateFeatureProvider(object data)
        {
            // The data must be an ICoverage; any other type fails the cast with
            // InvalidCastException.
            return new CoverageFeatureProvider { Coverage = (ICoverage) data };
        }

        public override object DeepClone()
        {
            throw new NotImplementedException(Resources.CoverageSpatialOperationValueConverter_DeepClone_Clone_should_be_implemented___);
        }
    }
}
