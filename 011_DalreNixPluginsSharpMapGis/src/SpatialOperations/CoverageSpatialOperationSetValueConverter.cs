using System;
using System.Linq;
using GeoAPI.Extensions.Coverages;
using SharpMap.Api;
using SharpMap.Api.SpatialOperations;
using SharpMap.Data.Providers;

namespace DalreNix.Plugins.SharpMapGis.SpatialOperations
{
    /// <summary>
    /// Keeps the spatial operations of a coverage of a data item: the set works on a copy of the
    /// coverage, and its output values are copied into the coverage of the data item.
    /// </summary>
    public class CoverageSpatialOperationSetValueConverter : SpatialOperationSetValueConverter
    {
        public CoverageSpatialOperationSetValueConverter()
        {
        }

        public CoverageSpatialOperationSetValueConverter(Type coverageType) : base(coverageType)
        {
        }

        public override Type OperationDataType
        {
            get { return typeof(ICoverage); }
        }

        protected override void CopyValues(IFeatureProvider source, object target)
        {
            var sourceCoverage = (ICoverage) source.Features[0];
            var targetCoverage = (ICoverage) target;
            for (var i = 0; i < targetCoverage.Components.Count && i < sourceCoverage.Components.Count; i++)
            {
                targetCoverage.Components[i].SetValues(sourceCoverage.Components[i].Values.Cast<object>().ToList());
            }
        }

        protected override IFeatureProvider CreateFeatureProvider(object data)
        {
            return new CoverageFeatureProvider { Coverage = (ICoverage) data };
        }

        public override object DeepClone()
        {
            var clone = new CoverageSpatialOperationSetValueConverter { SpatialOperationSet = (ISpatialOperationSet) ((ICloneable) SpatialOperationSet).Clone() };
            clone.LoadConvertedValue(ConvertedValue);
            return clone;
        }
    }
}
