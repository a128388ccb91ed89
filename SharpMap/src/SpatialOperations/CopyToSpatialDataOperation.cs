/*
 * Sets Output to a provider holding a clone of the main input's coverage, so later operations work
 * on a copy. If the input is not a coverage, Output is left unassigned.
 */
using GeoAPI.Extensions.Coverages;
using SharpMap.Data.Providers;

namespace SharpMap.SpatialOperations
{
    public class CopyToSpatialDataOperation : SpatialOperation
    {
        public CopyToSpatialDataOperation()
        {
            Inputs.Add(new SpatialOperationData(this) { Name = MainInputName, FeatureType = typeof(ICoverage) });
        }

        protected override void OnExecute()
        {
            // Both early returns leave Output.Provider unassigned.
            if (!typeof(ICoverage).IsAssignableFrom(MainInput.Provider.FeatureType))
            {
                return;
            }
            
            var coverage = MainInput.Provider.GetFeature(0) as ICoverage;
            if (coverage == null)
            {
                return;
            }
            
            var newCoverage = (ICoverage)coverage.Clone();
            Output.Provider = new CoverageFeatureProvider() { Coverage = newCoverage, CoordinateSystem = CoordinateSystem };
        }

        public override bool StartsNewSet { get { return true; } }
    }
}
