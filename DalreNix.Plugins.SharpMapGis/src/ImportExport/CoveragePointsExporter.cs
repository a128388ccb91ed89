/*
 * Turns a coverage into a sequence of X, Y and value points for the XYZ exporter base class, and
 * decides which coverages qualify. CheckObject screens an item and logs why it is rejected: it
 * must be a coverage, not time dependent, and hold at least one double-valued component.
 * CanExportFor runs a similar test without logging. GetPointValues then branches on the kind of
 * coverage and pairs each location with a value taken from the first double component, or
 * evaluated on the coverage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Functions;
using ObraZo.Functions.Filters;
using ObraZo.Functions.Generic;
using ObraZo.Utils.Data;
using DalreNix.Plugins.SharpMapGis.Properties;
using GeoAPI.Extensions.Coverages;
using log4net;
using NetTopologySuite.Extensions.Coverages;
using SharpMap;

namespace DalreNix.Plugins.SharpMapGis.ImportExport
{
    public class CoveragePointsExporter : XyzFileExporter
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(CoveragePointsExporter));

        protected override IEnumerable<IPointValue> GetPointValues(object item)
        {
            // For an unstructured grid, value i belongs to coordinate i, so the component values
            // are read by the same index as the coordinates.
            var coverage = item as UnstructuredGridCoverage;
            if (coverage != null)
            {
                var variable = coverage.Components.OfType<IVariable<double>>().First();
                var values = variable.GetValues<double>();
                return coverage.Coordinates.Select((p, i) => new PointValue { X = p.X, Y = p.Y, Value = values[i]});
            }

            var networkCoverage = item as INetworkCoverage;
            if (networkCoverage != null)
            {
                // For a network coverage, each location's value comes from evaluating the coverage
                // there, and X and Y come from the location geometry's coordinate.
                var locations = networkCoverage.Locations.GetValues<INetworkLocation>();
                return locations.Select(l => new PointValue { X = l.Geometry.Coordinate.X, Y = l.Geometry.Coordinate.Y, Value = networkCoverage.Evaluate<double>(l) });
            }

            var featureCoverage = item as IFeatureCoverage;
            if (featureCoverage != null)
            {
                // For a feature coverage, each point sits at the coordinate of the feature's
                // geometry, and its value comes from evaluating the coverage for that feature.
                var features = featureCoverage.FeatureVariable.GetValues<GeoAPI.Extensions.Feature.IFeature>();
                return features.Select((f,i) => new PointValue { X = f.Geometry.Coordinate.X, Y = f.Geometry.Coordinate.Y, Value = featureCoverage.Evaluate<double>(f) });
            }

            var gridPointCoverage = item as DiscreteGridPointCoverage;
            if (gridPointCoverage != null)
            {
                var xValues = gridPointCoverage.X.GetValues<double>();
                var yValues = gridPointCoverage.Y.GetValues<double>();
                var values = gridPointCoverage.Components.OfType<IVariable<double>>().First().GetValues<double>();
                // For grid points, the X, Y and value arrays are read by the same index, and the
                // count of values sets how many points are produced.
                return Enumerable.Range(0, values.Count).Select(i => new PointValue { X = xValues[i], Y = yValues[i], Value = values[i] });
            }

            // Items of any other type give an empty sequence rather than an error.
            return Enumerable.Empty<IPointValue>();
        }

        protected override bool CheckObject(object item)
        {
            var coverage = item as ICoverage;

            if (coverage == null)
                return false;

            if (coverage.IsTimeDependent)
            {
                Log.ErrorFormat("Cannot export time-dependent coverage {0} to point cloud.", coverage.Name);
                return false;
            }

            // A coverage with more than one component is only warned about, and the export still
            // goes ahead.
            if (coverage.Components.Count > 1)
            {
                Log.WarnFormat("Multi-component coverage {0} encountered: the exporter will only write the values of the first component.", coverage.Name);
            }

            if (!coverage.Components.OfType<IVariable<double>>().Any())
            {
                Log.ErrorFormat("Exporting coverage {0} with values of type {1} is not supported.", coverage, coverage.Components[0].ValueType);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the types of objects that can be exported.
        /// Coverages are dependent on the actual implementation type,
        /// and DiscreteGridPointCoverages are also handled specifically.
        /// </summary>
        /// <returns>Enumeration containing which objects can be written.</returns>
        public override IEnumerable<Type> SourceTypes()
        {
            yield return typeof (UnstructuredGridCoverage);
            yield return typeof (INetworkCoverage);
            yield return typeof (IFeatureCoverage);
            yield return typeof (IDiscreteGridPointCoverage);
        }

        /// <summary>
        /// See <see cref="CheckObject"/> for the actual check. This method runs it without the logging.
        /// </summary>
        /// <param name="item">The object to check.</param>
        public override bool CanExportFor(object item)
        {
            var coverage = item as ICoverage;

            // Unlike CheckObject, an item that is not a coverage returns true here, and the
            // multi-component warning is not repeated.
            if (coverage == null)
                return true;

            return !coverage.IsTimeDependent && coverage.Components.OfType<IVariable<double>>().FirstOrDefault() != null;
        }
    }
}
