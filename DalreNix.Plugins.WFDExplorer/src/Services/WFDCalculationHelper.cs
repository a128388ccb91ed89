/*
 * Aggregates values of surface water units into one value per water body and writes results into a
 * feature coverage. Values come either from a node-to-value dictionary or from the coverage
 * itself, per time step when the coverage is time dependent. GetWaterBodyValues applies an
 * aggregation function per water body, and GetCalculatedValue turns missing or flagged input into
 * the sentinels -999.9 or -998.0 instead of aggregating. SetCoverageValues splits the target
 * features into runs of consecutive coverage indices so each run is written with one index-range
 * filter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Functions;
using ObraZo.Functions.Filters;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;

namespace DalreNix.Plugins.WFDExplorer.Services
{
    public static class WFDCalculationHelper
    {
        /// <summary>
        /// Pairs are (weight, value). Entries whose value equals undefinedValue, or is NaN when
        /// undefinedValue is NaN, are dropped; the weight sum of the rest is used unless
        /// totalWeight is given. Example: (2,3),(1,NaN),(2,5) gives (6+10)/4 = 4, and with
        /// totalWeight 8 it gives 2. A zero total yields 0, and no valid pair yields
        /// undefinedValue.
        /// </summary>
        public static float CalculateWeightedMean(IEnumerable<ObraZo.Utils.Tuple<float, float>> weightValueData, float undefinedValue = float.NaN, float totalWeight = float.NaN)
        {
            // validData is a lazy query, so Any and both Sum calls each filter the input again;
            // weightValueData must be enumerable more than once.
            IEnumerable<ObraZo.Utils.Tuple<float, float>> validData = weightValueData.Where(t => float.IsNaN(undefinedValue) ? !float.IsNaN(t.Second) : t.Second != undefinedValue);
            if (validData.Any())
            {
                totalWeight = float.IsNaN(totalWeight) ? validData.Sum(tuple => tuple.First) : totalWeight;
                return totalWeight == 0 ? 0 : validData.Sum(tuple => tuple.First * tuple.Second) / totalWeight;
            }
            return undefinedValue;
        }

        /// <summary>
        /// Looks up every surface water unit of each water body in the dictionary, counting missing
        /// units as -999.9, and averages per body; results follow the order of waterBodies, and a
        /// sentinel is passed on instead of an average.
        /// </summary>
        public static IEnumerable<float> GetWaterBodyAverageValues(IDictionary<ISourceNode, float> valueDictionary, IEnumerable<WaterBody> waterBodies)
        {
            return GetWaterBodyValues(waterBodies, swus => swus.Select(swu => GetFromDictionary(valueDictionary, swu)).ToList(),
                                      values => values.Average()).Select(Convert.ToSingle);
        }

        /// <summary>
        /// Same as the average variant, but takes the maximum per water body.
        /// </summary>
        public static IEnumerable<float> GetWaterBodyMaxValues(IDictionary<ISourceNode, float> valueDictionary, IEnumerable<WaterBody> waterBodies)
        {
            return GetWaterBodyValues(waterBodies, swus => swus.Select(swu => GetFromDictionary(valueDictionary, swu)).ToList(),
                                      values => values.Max()).Select(Convert.ToSingle);
        }

        public static void AddWaterBodMinValueToCoverage(WFDNetworkCoverage networkCoverage, IEnumerable<WaterBody> waterBodies)
        {

            AddWaterBodyValues(waterBodies, networkCoverage, values => values.Min());
        }

        public static void AddWaterBodyAverageToCoverage(WFDNetworkCoverage networkCoverage, IEnumerable<WaterBody> waterBodies)
        {
            AddWaterBodyValues(waterBodies, networkCoverage, values => values.Average());
        }

        private static void AddWaterBodyValues(IEnumerable<WaterBody> waterBodies, WFDNetworkCoverage networkCoverage, 
                                               Func<IEnumerable<double>, double> calculationFunction)
        {
            if (waterBodies == null || networkCoverage == null)
            {
                return;
            }

            // Each time step is processed separately, so a water body value for one step comes
            // only from the unit values of that step.
            if (networkCoverage.IsTimeDependent)
            {
                foreach (DateTime dateTime in networkCoverage.Time.Values)
                {
                    AddWaterbodyValuesForTimeStep(waterBodies, networkCoverage, calculationFunction, dateTime);
                }
            }
            else
            {
                AddWaterbodyValuesForTimeStep(waterBodies, networkCoverage, calculationFunction);
            }
        }

        private static void AddWaterbodyValuesForTimeStep(IEnumerable<WaterBody> waterBodies, 
                                                          WFDNetworkCoverage networkCoverage, Func<IEnumerable<double>, 
                                                          double> calculationFunction, DateTime? time = null)
        {
            // Materialized once so the same water body order is used both for computing values and
            // for choosing the features they are written to.
            WaterBody[] waterBodyArray = waterBodies.ToArray();
            // Unit values are read from the coverage and written back at the water bodies, which
            // therefore have to be features of this same coverage.
            var values = GetWaterBodyValues(waterBodyArray, swus => GetCoverageValues(networkCoverage, swus.OfType<IFeature>(), time), calculationFunction).ToArray();
            SetCoverageValues(networkCoverage, values, waterBodyArray, time);
        }

        private static IEnumerable<double> GetWaterBodyValues(IEnumerable<WaterBody> waterBodies, 
                                                              Func<IEnumerable<ISourceNode>, IList<double>> getSourceNodeValues, 
                                                              Func<IEnumerable<double>, double> calculationFunction)
        {
            if (waterBodies == null)
            {
                return Enumerable.Empty<double>();
            }

            var values = new List<double>();
            var waterBodyList = waterBodies.ToList();
            foreach (WaterBody waterBody in waterBodyList)
            {
                // Null or unnamed water bodies still get an entry, so the output stays aligned
                // one-to-one with the input.
                if (waterBody == null || string.IsNullOrEmpty(waterBody.Name))
                {
                    // Added as the float -999.9f, which widens to a double unequal to -999.9;
                    // GetCalculatedValue checks both forms.
                    values.Add(-999.9f);
                    continue;
                }

                IList<double> coverageValues = getSourceNodeValues(waterBody.SurfaceWaterUnits.Cast<ISourceNode>());
                // The unit count is the expected value count, so a query returning fewer values,
                // for example when a unit is not in the coverage, makes the result -999.9.
                double calculatedValue = GetCalculatedValue(coverageValues, waterBody.SurfaceWaterUnits.Count, calculationFunction);
                values.Add(calculatedValue);
               
            }

            return values;
        }

        /// <summary>
        /// Writes the i-th value to the i-th feature. When time is given, the first coverage
        /// argument is taken as the time dimension and only that step is written. Writing per
        /// contiguous index range sets several features with one SetValues call.
        /// </summary>
        public static void SetCoverageValues(IFeatureCoverage networkCoverage, IEnumerable<double> values, 
                                             IEnumerable<IFeature> features, DateTime? time = null)
        {
            IEnumerable<CoverageFeatureValueRange> rangeValues = CreateCoverageFeatureValueRanges(networkCoverage, features, values);
            foreach (var range in rangeValues)
            {
                var filterFeatureRange = new VariableIndexRangeFilter(networkCoverage.FeatureVariable, range.StartIndex, range.EndIndex);
                if (!time.HasValue)
                {
                    networkCoverage.SetValues(range.Values, filterFeatureRange);
                }
                else
                {
                    var timeFilter = new VariableValueFilter<DateTime>(networkCoverage.Arguments[0], time.Value.AsEnumerable());
                    networkCoverage.SetValues(range.Values,timeFilter, filterFeatureRange);
                }
            }
        }

        private class CoverageFeatureValueRange
        {
            public int StartIndex { get; set; }
            public int EndIndex { get; set; }
            public IList<double> Values { get; set; }
        }

        /// <summary>
        /// Groups feature/value pairs by coverage index. If the features already appear
        /// consecutively in coverage order, one range covers them all; otherwise each feature's
        /// coverage index is looked up, pairs are sorted by index and split wherever the index
        /// jumps.
        /// </summary>
        private static IEnumerable<CoverageFeatureValueRange> CreateCoverageFeatureValueRanges(IFeatureCoverage networkCoverage, 
                                                                                               IEnumerable<IFeature> features, 
                                                                                               IEnumerable<double> values)
        {

            IList<IFeature> featuresList = features as IList<IFeature> ?? features.ToList();
            if (featuresList.Count == 0)
            {
                return Enumerable.Empty<CoverageFeatureValueRange>();
            }
            var valuesList = values.ToList();

            int beginIndex;
            if (FeaturesAreOrdered(networkCoverage, featuresList, out beginIndex))
            {
                return new[] {new CoverageFeatureValueRange { StartIndex = beginIndex, EndIndex = beginIndex + featuresList.Count -1, Values = valuesList }};
            }


            // Maps each coverage feature to its position; a feature from featuresList that is
            // absent here makes the dictionary indexer below throw.
            var coverageIndexLookup = networkCoverage.FeatureVariable.Values.OfType<IFeature>().Select((f, i) => new ObraZo.Utils.Tuple<IFeature, int>(f, i))
                                                                  .ToDictionary(t => t.First, t => t.Second);

            // Values are paired with features by position, so values needs at least as many
            // entries as features.
            var coverageValues = featuresList.Select((f,i) => new CoverageValue { Feature = f, FeatureIndex = coverageIndexLookup[f], Value = valuesList[i] }).OrderBy(cv => cv.FeatureIndex).ToList();

            // Example: coverage indices 5,2,3,7 with values a,b,c,d sort to 2b,3c,5a,7d; lastIndex
            // holds the next index a run expects, so 3 extends the run from 2, 5 closes it, and
            // the result is [2..3: b,c], [5..5: a], [7..7: d].
            int lastIndex = -1;
            CoverageFeatureValueRange currentRange = null;
            var coverageFeatureValueRanges = new List<CoverageFeatureValueRange>();
            foreach (CoverageValue coverageValue in coverageValues)
            {
                if (currentRange == null || coverageValue.FeatureIndex > lastIndex)
                {
                    if (currentRange != null)
                    {
                        // lastIndex is one past the last index added, hence the -1.
                        currentRange.EndIndex = lastIndex -1 ;
                        coverageFeatureValueRanges.Add(currentRange); 
                    }
                    currentRange = new CoverageFeatureValueRange { StartIndex = coverageValue.FeatureIndex, Values = new List<double>() };
                    lastIndex = currentRange.StartIndex;
                }
                lastIndex++;
                currentRange.Values.Add(coverageValue.Value);
            }

            if (currentRange != null)
            {
                currentRange.EndIndex = lastIndex - 1;
                coverageFeatureValueRanges.Add(currentRange);
            }

            return coverageFeatureValueRanges;

        }

        /// <summary>
        /// if all features are there in the coverage the features are said te be ordered
        /// go through all features and check if the value in the coverage matches thee feature in order
        /// </summary>
        private static bool FeaturesAreOrdered(IFeatureCoverage networkCoverage, IList<IFeature> featuresList, out int beginIndex)
        {
            // Ordered means the list matches the coverage features one by one, starting at the
            // position of the first list feature. Example: coverage A,B,C,D with B,C gives true
            // and beginIndex 1, while B,D or C,D,E give false.
            beginIndex = networkCoverage.FeatureVariable.Values.IndexOf(featuresList[0]);
            if (beginIndex == -1)
            {
                return false;
            }

            int countIndex = beginIndex;
            foreach (var feature in featuresList)
            {
                // Running past the end of the coverage features means the list cannot be one
                // contiguous run.
                if (countIndex < networkCoverage.FeatureVariable.Values.Count)
                {
                    if (Equals(networkCoverage.FeatureVariable.Values[countIndex], feature))
                    {
                        countIndex++;
                        continue;
                    }
                    return false;
                }
                return false;
            }
            return true;
        }

        private static IList<double> GetCoverageValues(WFDNetworkCoverage networkCoverage, 
                                                       IEnumerable<IFeature> features, DateTime? time = null)
        {
            // Arguments are taken as time then feature for a time-dependent coverage, and as
            // feature alone otherwise.
            if (time.HasValue)
            {
                return networkCoverage.GetValues<double>(new VariableValueFilter<DateTime>(networkCoverage.Arguments[0], time.Value.AsEnumerable()),
                                                         new VariableValueFilter<IFeature>(networkCoverage.Arguments[1], features));
            }

            return networkCoverage.GetValues<double>(new VariableValueFilter<IFeature>(networkCoverage.Arguments[0], features));
        }

        private static double GetCalculatedValue(IList<double> values, int expectedNumberOfValues,
                                        Func<IEnumerable<double>, double> calculationFunction)
        {
            // No units, or a value count differing from the unit count, gives -999.9. Otherwise
            // the first sentinel found decides: -998.0 is passed on unchanged, and -999.9 in
            // double or float form gives -999.9; only inputs without sentinels reach the
            // aggregation.
            if (expectedNumberOfValues == 0 || values.Count != expectedNumberOfValues)
            {
                return -999.9;
            }
            foreach (double value in values)
            {
                if (value == -998.0)
                {
                    return -998.0;
                }
                // Both are checked because -999.9f widened to double differs from the double
                // literal -999.9.
                if (value == -999.9 || value == -999.9f)
                {
                    return -999.9;
                }
            }
            return calculationFunction(values);
            
        }

        /// <summary>
        /// A missing node yields -999.9, so GetCalculatedValue turns the whole water body result
        /// into that sentinel.
        /// </summary>
        private static double GetFromDictionary(IDictionary<ISourceNode, float> valueDictionary, ISourceNode node)
        {
            float value;
            if (!valueDictionary.TryGetValue(node, out value))
            {
                return -999.9;
            }

            return value;
        }

        private struct CoverageValue
        {
            public IFeature Feature { get; set; }
            public int FeatureIndex { get; set; }
            public double Value { get; set; }
        }
    }
}
