/*
 * Limits the main input to the mask geometry: the polygons and points taken from the mask. Crop
 * picks a path from the main input's feature type. Coverages are cloned and their cell values are
 * rewritten through the mask. Point clouds and other features are filtered by the mask, and each
 * kept item is cloned into a new output provider.
 */
using System.Collections;
using System.Linq;
using ObraZo.Utils.Aop;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using SharpMap.Api;
using SharpMap.Data.Providers;
using ObraZo.Functions;

namespace SharpMap.SpatialOperations
{
    [Entity]
    public class CropOperation : SpatialOperation
    {
        public CropOperation()
        {
            Inputs.Add(new SpatialOperationData(this) {  Name = MainInputName, FeatureType = typeof(IFeature) });
            Inputs.Add(new SpatialOperationData(this) { Name = MaskInputName, FeatureType = typeof(IFeature) });
        }


        protected override void OnExecute()
        {
            Crop(new FeatureProviderMask { Polygons = Polygons.ToList(), Points = Points.ToList() });
        }

        void Crop(FeatureProviderMask filter)
        {
            // The first type test that matches decides the path, so a type that fits more than one
            // test takes the earliest branch.
            if (typeof(ICoverage).IsAssignableFrom(MainInput.Provider.FeatureType))
            {
                CropCoverage(filter);
            }
            else if (typeof(IPointValue).IsAssignableFrom(MainInput.Provider.FeatureType))
            {
                CropPointCloud(filter);
            }
            else if (typeof(IFeature).IsAssignableFrom(MainInput.Provider.FeatureType))
            {
                // The filtered features are cloned and wrapped in a collection with the input's
                // feature type. If no branch matches, Output is not assigned.
                Output.Provider = new FeatureCollection((IList)filter.FilterFeatures(MainInput.Provider).Select(p => (IFeature)p.Clone()).ToList(), MainInput.Provider.FeatureType)
                {
                    CoordinateSystem = CoordinateSystem
                };
            }
        }

        void CropPointCloud(FeatureProviderMask filter)
        {
            Output.Provider = new PointCloudFeatureProvider
                {
                    PointCloud = new NetTopologySuite.Extensions.Coverages.PointCloud
                    {
                        PointValues = filter.FilterFeatures(MainInput.Provider).Cast<IPointValue>().Select(p => (IPointValue)p.Clone()).ToList(),
                        CoordinateSystem = CoordinateSystem
                    },
                    CoordinateSystem = CoordinateSystem
                };
        }

        void CropCoverage(FeatureProviderMask filter)
        {
            var coverage = MainInput.Provider.GetFeature(0) as ICoverage;
            if (coverage != null)
            {
                // The no-data value comes from the first component only. Of the two functions
                // passed to the mask, one keeps a cell's value and the other writes noData; the
                // mask decides which cells get which.
                var noData = (double)coverage.Components[0].NoDataValue;
                var newCoverage = (ICoverage)coverage.Clone();
                filter.ApplyToCoverage<double>(newCoverage, (c,v)=>v, (c,v) => noData);
                Output.Provider = new CoverageFeatureProvider() { Coverage = newCoverage, CoordinateSystem = CoordinateSystem };
            }
        }
    }
}
