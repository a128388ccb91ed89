/*
 * Removes the mask geometry from the main input, using the same type dispatch as CropOperation.
 * The mask is built with FilterInterior set to false. Coverages are cloned and their cells are
 * rewritten through the mask, keeping some values and setting others to the first component's
 * no-data value. Point clouds and other features are filtered by the mask, and the survivors are
 * cloned into a new provider. Output is left unassigned when the input type matches no branch or
 * feature 0 is not a coverage.
 */
using System.Collections;
using System.Linq;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections.Extensions;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using NetTopologySuite.Extensions.Coverages;
using log4net;
using SharpMap.Api;
using SharpMap.Data.Providers;
using ObraZo.Functions;

namespace SharpMap.SpatialOperations
{
    [Entity]
    public class EraseOperation : SpatialOperation
    {
        private readonly ILog log;

        public EraseOperation()
        {
            log = LogManager.GetLogger(typeof(EraseOperation));
            Inputs.Add(new SpatialOperationData(this) {  Name = MainInputName, FeatureType = typeof(IFeature) });
            Inputs.Add(new SpatialOperationData(this) {  Name = MaskInputName, FeatureType = typeof(IFeature) });
        }

       
        /// <summary>
        /// Actually executes the spatial operation
        /// </summary>
        protected override void OnExecute()
        {
            // FilterInterior is set to false explicitly here, while CropOperation leaves it at its
            // default.
            Erase(new FeatureProviderMask { Polygons = Polygons.ToList(), Points = Points.ToList(), FilterInterior = false });
        }

        void Erase(FeatureProviderMask filter)
        {
            // Tests run from coverage to point value to plain feature, and the first match wins.
            if (typeof(ICoverage).IsAssignableFrom(MainInput.Provider.FeatureType))
            {
                EraseCoverage(filter);
            }
            else if (typeof(IPointValue).IsAssignableFrom(MainInput.Provider.FeatureType))
            {
                ErasePointCloud(filter);
            }
            else if (typeof(IFeature).IsAssignableFrom(MainInput.Provider.FeatureType))
            {
                Output.Provider = new FeatureCollection((IList)filter.FilterFeatures(MainInput.Provider).Select(p => (IFeature) p.Clone()).ToList(), MainInput.Provider.FeatureType)
                {
                    CoordinateSystem = CoordinateSystem
                };

            }
        }

        void ErasePointCloud(FeatureProviderMask filter)
        {
            Output.Provider = new PointCloudFeatureProvider
            {
                PointCloud = new PointCloud
                {
                    PointValues = filter.FilterFeatures(MainInput.Provider).Cast<IPointValue>().Select(p => (IPointValue)p.Clone()).ToList(),
                    CoordinateSystem = CoordinateSystem
                },
                CoordinateSystem = CoordinateSystem
            };
        }

        void EraseCoverage(FeatureProviderMask filter)
        {
            var coverage = MainInput.Provider.GetFeature(0) as ICoverage;
            if (coverage != null)
            {
                // The value is cast to double because ApplyToCoverage is called with double, so
                // cells that the mask does not keep receive this value.
                var noData = (double)coverage.Components[0].NoDataValue;
                var newCoverage = (ICoverage)coverage.Clone();
                filter.ApplyToCoverage<double>(newCoverage, (c, v) => v, (c, v) => noData);
                Output.Provider = new CoverageFeatureProvider() { Coverage = newCoverage, CoordinateSystem = CoordinateSystem };
            }
        }
    }
}
