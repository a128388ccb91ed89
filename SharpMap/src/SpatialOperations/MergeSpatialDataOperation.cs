/*
 * Combines two unstructured grid coverages value by value: OnExecute clones the coverage of the
 * main input, evaluates the chosen pointwise operation on each pair of target and input values at
 * the same index, writes the result into the clone and publishes it as the output provider. The
 * main input is left unchanged; setting OperationType marks the operation dirty.
 */
using System;
using System.Linq;
using ObraZo.Functions.Generic;
using GeoAPI.Extensions.Coverages;
using NetTopologySuite.Extensions.Coverages;
using SharpMap.Api;
using SharpMap.Data.Providers;

namespace SharpMap.SpatialOperations
{
    /// <summary>
    /// Merge data from Spatial Data Input (DataInput) to target 
    /// </summary>
    public class MergeSpatialDataOperation : SpatialOperation
    {
        public const string InputCoverageName = "input coverage";
        private PointwiseOperationType operationType;

        public MergeSpatialDataOperation()
        {
            Inputs.Add(new SpatialOperationData(this) { Name = MainInputName, FeatureType = typeof(ICoverage) });
            Inputs.Add(new SpatialOperationData(this) { Name = InputCoverageName, FeatureType = typeof(ICoverage) });
        }

        /// <summary>
        /// Type of operation to use between existing and interpolated data (usually ADD)
        /// </summary>
        public virtual PointwiseOperationType OperationType
        {
            get { return operationType; }
            set
            {
                operationType = value;
                SetDirty();
            }
        }

        /// <summary>
        /// Execute operation 
        /// </summary>
        protected override void OnExecute()
        {
            // Leaves the output untouched when the main input provides something other than
            // coverages, or when it has no features.
            if(MainInput.Provider != null && !typeof (ICoverage).IsAssignableFrom(MainInput.Provider.FeatureType)) return;
            IFeatureProvider outputProvider = MainInput.Provider;
            if (outputProvider == null || outputProvider.Features.Count == 0) return;
            var targetCoverage = outputProvider.Features[0] as UnstructuredGridCoverage;
            if (targetCoverage == null) throw new ArgumentException("Invalid target");

            var coverageCloned = (UnstructuredGridCoverage)targetCoverage.Clone();
            
            IFeatureProvider inputProvider = this.GetInput(InputCoverageName).Provider;
            // A missing or empty second input also ends the operation without setting an output.
            if (inputProvider == null || inputProvider.Features.Count == 0) return;
            var spatialDataInput = inputProvider.Features[0] as UnstructuredGridCoverage;
            if (spatialDataInput == null) throw new ArgumentException("Invalid Spatial Data input");

            // The no-data value comes from the last component of the target and is passed to every
            // evaluation.
            var noDataValue =  (double) targetCoverage.Components.Last().NoDataValue;
            // The clone sets the loop count, so the input coverage must hold at least as many
            // values, matched by index rather than by location.
            for (var i = 0; i < coverageCloned.GetValues().Count; i++)
            {
                var targetValue = targetCoverage.GetValues<double>()[i];
                var spatialDataValue = spatialDataInput.GetValues<double>()[i];
                var newValue = ValueOperationBase.Evaluate(targetValue, spatialDataValue, noDataValue, OperationType);
                coverageCloned.GetValues<double>()[i] = newValue;
            }

            Output.Provider = new CoverageFeatureProvider { Coverage = coverageCloned, CoordinateSystem = CoordinateSystem };
        }

        
    }
}
