using System;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Functions;
using ObraZo.Functions.Generic;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Data;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using log4net;
using NetTopologySuite.Extensions.Coverages;
using NetTopologySuite.Extensions.Grids;
using NetTopologySuite.Triangulate;
using SharpMap.Api;
using SharpMap.Api.ECModule;
using SharpMap.Api.SpatialOperations;
using SharpMap.Data.Providers;

namespace SharpMap.SpatialOperations
{
    /// <summary>
    /// Operation that interpolates input samples to target using triangulation
    /// </summary>
    [Entity]
    public class InterpolateOperation : SpatialOperation
    {
        #region constants
        /// <summary>
        /// Input name used to look up the sample input; Samples returns every input that is neither
        /// the main input nor the mask, so extra sample inputs are picked up as well.
        /// </summary>
        public const string InputSamplesName = "input samples";
        #endregion

        #region Operation properties

        private PointwiseOperationType operationType;
        private SpatialInterpolationMethod interpolationMethod;
        private GridCellAveragingMethod gridCellAveragingMethod;
        private int minPoints;
        private double relativeSearchCellSize;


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
        /// Type of interpolation to perform
        /// </summary>
        public virtual SpatialInterpolationMethod InterpolationMethod
        {
            get { return interpolationMethod; }
            set
            {
                interpolationMethod = value;
                SetDirty();
            }
        }

        /// <summary>
        /// Interpolation properties: the averaging method used
        /// </summary>
        public virtual GridCellAveragingMethod GridCellAveragingMethod
        {
            get { return gridCellAveragingMethod; }
            set
            {
                gridCellAveragingMethod = value;
                SetDirty();
            }
        }

        /// <summary>
        /// Interpolation properties: minsearch
        /// opDoc: minimum number of points (>=1) for interpolation
        /// </summary>
        public virtual int MinNumSamples
        {
            get { return minPoints; }
            set
            {
                minPoints = value;
                SetDirty();
            }
        }

        /// <summary>
        /// Interpolation properties: relsearchcellsize [-]
        ///% opDoc: Current radius of nearest-neighbour circle (x ResolutionX m (or degrees))
        /// </summary>
        public virtual double RelativeSearchCellSize
        {
            get { return relativeSearchCellSize; }
            set
            {
                relativeSearchCellSize = value;
                SetDirty();
            }
        }

        #endregion


        /// <summary>
        /// Three inputs are registered in a fixed order: target coverage, samples, mask.
        /// </summary>
        public InterpolateOperation()
        {
            Inputs.Add(new SpatialOperationData(this) { Name = MainInputName, FeatureType = typeof(ICoverage) });
            Inputs.Add(new SpatialOperationData(this) { Name = InputSamplesName, FeatureType = typeof(IPointValue) });
            Inputs.Add(new SpatialOperationData(this) { Name = MaskInputName, FeatureType = typeof(IFeature) });
            Output.FeatureType = typeof(ICoverage);

            // initialize defaults (NHibernate will not set these yet, we cannot do that either in OnLoad, because
            // OnLoad is not NHibernate only: it is called by the data access code too to initialize references to
            // parent
            interpolationMethod = SpatialInterpolationMethod.Triangulation;
            gridCellAveragingMethod = GridCellAveragingMethod.SimpleAveraging;
            // At least one sample per cell when averaging; the search radius defaults to 1.01
            // times the cell size.
            minPoints = 1;
            relativeSearchCellSize = 1.01;
        }

        /// <summary>
        /// Any input other than the main input and the mask counts as a sample source, so added
        /// inputs are interpolated together.
        /// </summary>
        public virtual IEnumerable<ISpatialOperationData> Samples
        {
            get { return Inputs.Where(i => i != MainInput && i != Mask); }
        }

        public virtual string PointCloudName
        {
            get
            {
                // Only the first sample input is inspected. First() throws if no sample input
                // exists.
                var featureProvider = Samples.First().Provider as PointCloudFeatureProvider;
                if (featureProvider == null)
                {
                    // A proxy is unwrapped once to reach a point cloud source; any other provider
                    // yields a null name.
                    var proxy = Samples.First().Provider as FeatureProviderProxy;
                    featureProvider = proxy != null ? proxy.Source as PointCloudFeatureProvider : null;
                }
                
                if(featureProvider == null)
                {
                    return null;
                }
                return featureProvider.PointCloud.Name;
            }
        }

        /// <summary>
        /// Interpolate samples from source to target (does not modify target)
        /// </summary>
        protected override void OnExecute()
        {
            IFeatureProvider outputProvider = MainInput.Provider;
            // An empty or missing target leaves Output untouched rather than producing an empty
            // coverage.
            if (outputProvider == null || outputProvider.Features.Count == 0) return;
            var targetCoverage = outputProvider.Features[0] as ICoverage;
            if (targetCoverage == null) throw new ArgumentException("Invalid target");

            // All edits go to a clone so the input coverage is never modified.
            ICoverage coverageCloned = (ICoverage)targetCoverage.Clone();
            
            // copy samples and apply mask
            var samplesCloned = new PointCloudFeatureProvider(); 
            foreach (var samples in Samples)
            {
                foreach (IFeature feature in samples.Provider.Features)
                {
                    // Samples are cloned so masking and interpolation cannot alter the source
                    // features.
                    samplesCloned.Features.Add(feature.Clone());
                }
            }

            if (samplesCloned.GetFeatureCount() == 0)
            {
                // no samples: nothing to do
                Output.Provider = new CoverageFeatureProvider { Coverage = coverageCloned, CoordinateSystem = CoordinateSystem };
                return;
            }

            IEnumerable<IFeature> filteredSamples;
            // The mask is applied only when it defines polygons or points; otherwise every sample
            // is used.
            if (Polygons.Any() || Points.Any())
            {
                // apply the mask to the original provider to get all samples
                var masker = new FeatureProviderMask {Polygons = Polygons.ToList(), Points = Points.ToList()};
                filteredSamples = masker.FilterFeatures(samplesCloned);
            }
            else
            {
                filteredSamples = samplesCloned.Features.OfType<IFeature>();
            }

            // Only unstructured grid coverages supply a grid; other coverages are rejected as an
            // invalid target.
            var unstructuredGrid = targetCoverage is UnstructuredGridCoverage ? ((UnstructuredGridCoverage)targetCoverage).Grid : null;
            if (unstructuredGrid == null) throw new ArgumentException("Invalid target");
            
            double[] interpolatedValues = InterpolateToGrid(filteredSamples.OfType<IPointValue>().ToList(), coverageCloned, unstructuredGrid);

            // Set no data values.
            var noDataValue = (double)coverageCloned.Components.Last().NoDataValue;
            // NaN from interpolation becomes the no-data value of the last component before values
            // are combined.
            for (var i = 0; i < interpolatedValues.Count(); i++)
            {
                if (double.IsNaN(interpolatedValues[i]))
                {
                    interpolatedValues[i] = noDataValue;
                }
            }

            // An empty result, such as a flow link coverage with no flow links, keeps the cloned
            // values unchanged.
            if (interpolatedValues.Length > 0)
            {
                IMultiDimensionalArray<double> oldValues = coverageCloned.GetValues<double>();

                // The no-data value here is taken from the first component, while the NaN
                // replacement above uses the last one.
                double[] newValues = PointwiseOperateValues(oldValues.ToArray(), interpolatedValues, (double)coverageCloned.Components[0].NoDataValue);
               
                coverageCloned.SetValues(newValues);
            }
            Output.Provider = new CoverageFeatureProvider { Coverage = coverageCloned, CoordinateSystem = CoordinateSystem };
        }

        private double[] PointwiseOperateValues (double[] oldValues, double[] interpolatedValues, double noDataValue)
        {
            // Values are combined index by index, so both arrays must describe the same cells in
            // the same order.
            if (interpolatedValues.Length != oldValues.Length)
            {
                throw new ArgumentException("Interpolation failed: interpolated values count does not match original values count");
            }

            double[] result = new double[oldValues.Length];
            for (int i = 0; i < oldValues.Length; i++)
            {
                // Cells the interpolation marks with -999 keep their old value instead of being
                // combined.
                if (interpolatedValues[i] == TriangulateNoDataValue)
                {
                    result[i] = oldValues[i];
                }
                else
                {
                    result[i] = ValueOperationBase.Evaluate(oldValues[i], interpolatedValues[i], noDataValue, OperationType);
                }
            }

            return result;
        }

        private static double TriangulateNoDataValue { get { return -999;} }

        /// <summary>
        /// Interpolation of specified sample points to unstructured grid
        /// </summary>
        /// <param name="samplePoints">Sample points Z values should contain source data</param>
        /// <param name="targetCoverage">Target variable containing x,y coordinates to interpolate to</param>
        /// <param name="grid">Optional. Required for interpolation on flowlinks. Grid must contain pointvalues for flowlines</param>
        /// <returns>Interpolated values or null if the specified methods was not found</returns>
        /// <unittest/>
        public virtual double[] InterpolateToGrid(IList<IPointValue> samplePoints, ICoverage targetCoverage, UnstructuredGrid grid)
        {
            //IVariable target for an UnstructuredGridCoverage can be uses as an UnstructuredGridVertexCoordinates
            MeshLocationType locationType = targetCoverage.GetLocationTypeForCoverage();

            var cs = grid.CoordinateSystem;
            // A geographic coordinate system selects degree-based computation; a missing one is
            // treated as projected.
            var proj = cs == null || !cs.IsGeographic ? ProjectionType.Projected : ProjectionType.Degree;
            double[] result;
            // The module API and mesh geometry are disposed as soon as the interpolation call
            // returns.
            using (var api = new RemoteECModuleApi())
            using (var meshGeometry = new DisposableMeshGeometry(grid))
            {
                switch (InterpolationMethod)
                {
                    case SpatialInterpolationMethod.Averaging:
                        result = api.Averaging(samplePoints, meshGeometry, locationType, GridCellAveragingMethod,
                            MinNumSamples, RelativeSearchCellSize, proj);
                        break;
                    case SpatialInterpolationMethod.Triangulation:
                        result = api.Triangulation(samplePoints, meshGeometry, locationType, proj);
                        break;
                    // An unsupported interpolation method returns null, which makes OnExecute fail
                    // when it reads the length.
                    default:
                        return null;
                }
            }

            // Results for flow link coverages are reordered to follow the grid's flow link order.
            if (targetCoverage is UnstructuredGridFlowLinkCoverage)
            {
                if (grid.FlowLinks.Count == 0)
                {
                    // With no flow links an empty array is returned, so OnExecute leaves the
                    // coverage unchanged.
                    return new double[0];
                }
                
                return grid.ReOrderResultsForFlowLinks(result);
            }

            return result;
        }
    }
}
