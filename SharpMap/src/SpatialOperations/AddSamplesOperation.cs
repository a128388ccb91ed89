/*
 * Lets a sample-based spatial operation take its points from an extra input named "samples": the
 * constructor registers that input for point-value features, and GetPoints yields those features
 * of its provider that are IPointValue.
 */
using System.Collections.Generic;
using System.Linq;
using GeoAPI.Extensions.Coverages;
using SharpMap.Api;
using SharpMap.Api.SpatialOperations;

namespace SharpMap.SpatialOperations
{
    /// <summary>
    /// Class for adding samples to existing inputs
    /// </summary>
    public class AddSamplesOperation : SampleSpatialOperation
    {
        public const string SamplesInputName = "samples";

        protected AddSamplesOperation() {}

        public AddSamplesOperation(bool hasMainInput)
            : base(hasMainInput)
        {
            Inputs.Add(new SpatialOperationData(this) { Name = SamplesInputName, FeatureType = typeof(IPointValue) });
        }

        private IFeatureProvider SamplesInput
        {
            // Looked up by name on every access; First throws when no input has that name.
            get { return Inputs.First(i => i.Name == SamplesInputName).Provider; }
        }

        public override IEnumerable<IPointValue> GetPoints()
        {
            return SamplesInput.Features.OfType<IPointValue>();
        }
    }
}
