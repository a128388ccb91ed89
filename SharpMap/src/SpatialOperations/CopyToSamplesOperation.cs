/*
 * Turns the coverage cells that pass a polygon mask into a point cloud of samples. GetPoints reads
 * the main input's first feature as a coverage, filters its cells by the mask polygons, drops
 * no-data values and returns X, Y and value points. OnExecute clones those points and always sets
 * Output to a point cloud provider, which is empty if there is no coverage or point retrieval
 * fails.
 */
using System;
using System.Linq;
using ObraZo.Utils.Aop;
using GeoAPI.Extensions.Coverages;
using SharpMap.Api.SpatialOperations;
using SharpMap.Properties;
using NetTopologySuite.Extensions.Coverages;
using SharpMap.Data.Providers;

namespace SharpMap.SpatialOperations
{
    [Entity]
    public class CopyToSamplesOperation : SampleSpatialOperation
    {
        public CopyToSamplesOperation()
            : base(false)
        {
            // Two inputs are registered: the main one, typed as a coverage, and a mask one, typed
            // as any feature.
            Inputs.Add(new SpatialOperationData(this) { Name = MainInputName,  FeatureType = typeof(ICoverage)} );
            Inputs.Add(new SpatialOperationData(this) { Name = MaskInputName, FeatureType = typeof(GeoAPI.Extensions.Feature.IFeature) });
            HasMainInput = true;
        }

        ISpatialOperationData CoverageInput
        {
            get { return this.GetInput(MainInputName); }
        }
        
        public override System.Collections.Generic.IEnumerable<IPointValue> GetPoints()
        {
            var filter = new FeatureProviderMask { FilterInterior = true,  Polygons = Polygons.ToList()};
            
            // Only the feature at index 0 is read; if it is not a coverage, the method returns an
            // empty sequence.
            var coverage = CoverageInput.Provider.GetFeature(0) as ICoverage;
            if (coverage != null)
            return filter.FilterCoverageByPolygons(coverage).Where(
                    c => !coverage.Components[0].NoDataValues.Contains(c.Z)).
                    Select(c => new PointValue { X = c.X, Y = c.Y, Value = c.Z}).ToList();
            
            return Enumerable.Empty<IPointValue>();
        }

        protected override void OnExecute()
        {
            var pointValues = Enumerable.Empty<IPointValue>();
            try
            {
                // GetPoints runs inside the try, but the Clone calls are deferred until ToList in
                // the statement after the catch, outside the try.
                pointValues = GetPoints().Select(p => (IPointValue)p.Clone());
            }
            
            catch (Exception e)
            {
                log.ErrorFormat(Resources.SampleSpatialOperation_OnExecute_Could_not_get_the_points____0_, e.Message);
            }
            
            Output.Provider = new PointCloudFeatureProvider { PointCloud = new PointCloud { PointValues = pointValues.ToList(), CoordinateSystem = CoordinateSystem }, CoordinateSystem = CoordinateSystem };
        }

        public override bool StartsNewSet { get { return true; } }
    }
}
