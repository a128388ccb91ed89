/*
 * Computes ecological quality scores for surface water units and their water bodies from ecotope
 * data, and writes them into the model's output coverages. CalculateAndAddEcotopesScores sorts
 * each unit, and each distinct water body they belong to, into buckets per taxon and data type.
 * Species-type features go to the external QBWat runner for fish and macrophytes; EQR-type
 * features get area-weighted means. Macrophyte, abundance and phytobenthos scores are then
 * averaged into an aquatic flora score, and phytoplankton EQRs come from N and P. A missing score
 * is carried as -999.9 throughout, and averaging treats NaN the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Functions;
using ObraZo.Functions.Filters;
using ObraZo.Units;
using ObraZo.Utils.Collections.Generic;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using log4net;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.Extensions;
using DalreNix.Plugins.WFDExplorer.Models.QbwatRunner;
using DalreNix.Plugins.WFDExplorer.Properties;
using DalreNix.Plugins.WFDExplorer.Services;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.Models
{
    /// <summary>
    /// Extension methods on EcologyModel plus private helpers that pass results between each other
    /// as feature coverages keyed by IFeature.
    /// </summary>
    public static class EcologyModelEcotopesExtentions
    {
        /// <summary>
        /// Receives warnings for features whose scores cannot be computed and the message of a
        /// QBWat timeout.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof (EcologyModelEcotopesExtentions));

        /// <summary>
        /// Returns false only when a QBWat run times out; no output coverage is touched in that
        /// case. On success, fish, benthic invertebrate, aquatic flora and phytoplankton results
        /// are written into the matching coverages of ecoFeatureCoverages, and the raw QBWat metric
        /// coverages are handed back through subMetricCoverages.
        /// </summary>
        public static bool CalculateAndAddEcotopesScores(
            this EcologyModel ecologyModel,
            IEnumerable<SurfaceWaterUnit> surfaceWaterUnits,
            IEnumerable<IWFDNetworkCoverage> ecoFeatureCoverages,
            string projectCaseFolder,
            EcotopesMethodType ecotopesMethodType,
            out Dictionary<string, IEnumerable<IFeatureCoverage>> subMetricCoverages,
            string modelDirectory = "")
        {
            // The out parameter must be assigned before either early return, so a failed run
            // reports an empty dictionary.
            subMetricCoverages = new Dictionary<string, IEnumerable<IFeatureCoverage>>();

            // Each bucket maps every data type to the features that use it for one taxon, so a
            // feature lands in exactly one list per taxon.
            var fishNumberDictionary = CreateDictionaryWithDataTypeKeys();
            var benthicInvertebrateNumberDictionary = CreateDictionaryWithDataTypeKeys();
            var macrophytesNumberDictionary = CreateDictionaryWithDataTypeKeys();
            var phytobenthosNumberDictionary = CreateDictionaryWithDataTypeKeys();
            var abundanceNumberDictionary = CreateDictionaryWithDataTypeKeys();

            // Only water bodies that own at least one of the given units are scored; units without
            // a water body are skipped here.
            var featuresInSelectedWaterbodies =
                surfaceWaterUnits.Select(s => s.WaterBody).Distinct().Where(w => w != null);

            // Units come before water bodies in this list. CalculatePhytoplankton depends on that
            // order, because each water body reads N, P and transparency recorded while its units
            // were processed.
            var allFeatures = surfaceWaterUnits.Concat(featuresInSelectedWaterbodies.Cast<IFeature>()).ToList();

            foreach (var feature in allFeatures)
            {
                // A unit uses its own ecotope data types; a water body gets types derived from its
                // units, which may come out as None when its units are not of one WFD type.
                var ecotopeDataTypes = feature is SurfaceWaterUnit
                                           ? (EcotopeData)((SurfaceWaterUnit)feature).EcologicalData
                                           : GetEcotopeDataTypesOfWaterbody((WaterBody)feature);
                fishNumberDictionary[ecotopeDataTypes.DataTypeFish].Add(feature);
                benthicInvertebrateNumberDictionary[ecotopeDataTypes.DataTypeBenthicInvertebrates].Add(feature);
                macrophytesNumberDictionary[ecotopeDataTypes.DataTypeMacrophytes].Add(feature);
                phytobenthosNumberDictionary[ecotopeDataTypes.DataTypePhytobenthos].Add(feature);
                abundanceNumberDictionary[ecotopeDataTypes.DataTypeAbundance].Add(feature);
            }

            // Macrophyte QBWat input covers features with species data for macrophytes and
            // features with abundance given as a value; Distinct keeps a feature that is in both
            // lists from being sent twice.
            var featuresWithSpecies =
                macrophytesNumberDictionary[EcotopeDataDefinitionDataType.Species].Concat(
                    abundanceNumberDictionary[EcotopeDataDefinitionDataType.Value]).Distinct();

            // Looked up by name in the knowledge base; null when the metric is absent, and is then
            // passed on as the coverages' variable.
            var ecoFishSpeciesCoverage = ecologyModel.WFDProject.KnowledgeBaseModel.SupportedMetrics.FirstOrDefault(ev => ev.Name == "FISH");

            IEnumerable<IFeatureCoverage> metricScoresFish;
            // With no species-type fish features the runner is not started and an empty result is
            // returned as success.
            if (!TryCalculateScoresWithQbWat(QbwatType.Fish, ecoFishSpeciesCoverage,
                                             fishNumberDictionary[EcotopeDataDefinitionDataType.Species],
                                             ecologyModel.Year, projectCaseFolder, ecotopesMethodType,
                                             modelDirectory, ecologyModel.EcotopesTimeOut, out metricScoresFish))
            {
                return false;
            }

            // Null when QBWat was not run; AddResultsToCoverage then skips it.
            var fishSpeciesCoverage = metricScoresFish.FirstOrDefault();

            var ecoPlantSpeciesCoverage = ecologyModel.WFDProject.KnowledgeBaseModel.SupportedMetrics.FirstOrDefault(ev => ev.Name == "AQFLORA");

            IEnumerable<IFeatureCoverage> metricScoresMacrophytes;
            if (!TryCalculateScoresWithQbWat(QbwatType.Macrophytes, ecoPlantSpeciesCoverage, featuresWithSpecies,
                                             ecologyModel.Year, projectCaseFolder, ecotopesMethodType,
                                             modelDirectory, ecologyModel.EcotopesTimeOut, out metricScoresMacrophytes))
            {
                return false;
            }

            // Benthic invertebrates and phytobenthos are only handled as EQR data; no QBWat run
            // exists for them.
            var fishEqrScores = CalculateWeightedMeanScore(fishNumberDictionary[EcotopeDataDefinitionDataType.EQR], ed => ed.Fish.Value, ecologyModel.Year);
            var benthicInvertebrateEqrScores = CalculateWeightedMeanScore(benthicInvertebrateNumberDictionary[EcotopeDataDefinitionDataType.EQR], ed => ed.BenthicInvertebrates.Value, ecologyModel.Year);
            var macrophyteEyrScores = CalculateWeightedMeanScore(macrophytesNumberDictionary[EcotopeDataDefinitionDataType.EQR], ed => ed.Macrophytes.Value, ecologyModel.Year);
            var phytobenthosEyrScores = CalculateWeightedMeanScore(phytobenthosNumberDictionary[EcotopeDataDefinitionDataType.EQR], ed => ed.Phytobenthos.Value, ecologyModel.Year);
            var abundanceEyrScores = CalculateWeightedMeanScore(abundanceNumberDictionary[EcotopeDataDefinitionDataType.EQR], ed => ed.Abundance.Value, ecologyModel.Year);

            // The combined score falls back to QBWat sub-metrics wherever macrophyte or abundance
            // data is not of EQR type.
            var ecoAquaticFloraCoverage = CalculateAquaticFloraResults(allFeatures, metricScoresMacrophytes, macrophyteEyrScores, abundanceEyrScores, phytobenthosEyrScores);
            
            // Every input coverage must be a WFDNetworkCoverage or the cast fails when enumerated;
            // coverageN or coverageP may be null, and then each unit's own N or P for the year is
            // used.
            var inputCoverages = ecologyModel.InputCoverages.Cast<WFDNetworkCoverage>();
            var coverageN = inputCoverages.FirstOrDefault(c => c.WFDVariable.Name == "N");
            var coverageP = inputCoverages.FirstOrDefault(c => c.WFDVariable.Name == "P");
            
            // Phytoplankton uses allFeatures rather than a bucket because its applicability
            // depends on the unit's water type, not on an ecotope data type.
            var ecoPhytoplanktonCoverage = CalculatePhytoplankton(allFeatures, ecologyModel.Year, coverageN, coverageP);

            // Targets are matched on WFD variable name; each is FirstOrDefault, so only the first
            // coverage per name receives results.
            var outFishCoverage =
                ecoFeatureCoverages.FirstOrDefault(ec => ec.WFDVariable.Name == "FISH");
            var outBenthicInvertebratesCoverage =
                ecoFeatureCoverages.FirstOrDefault(ec => ec.WFDVariable.Name == "BENTINV");
            var outAquaticFloraCoverage =
                ecoFeatureCoverages.FirstOrDefault(ec => ec.WFDVariable.Name == "AQFLORA");
            var outPhytoplanktonCoverage =
                ecoFeatureCoverages.FirstOrDefault(ec => ec.WFDVariable.Name == "PHYTOPL");
            
            // Fish species scores and fish EQR scores are written into the same target one after
            // the other.
            AddResultsToCoverage(fishSpeciesCoverage, outFishCoverage);
            AddResultsToCoverage(fishEqrScores, outFishCoverage);
            AddResultsToCoverage(benthicInvertebrateEqrScores, outBenthicInvertebratesCoverage);
            AddResultsToCoverage(ecoAquaticFloraCoverage, outAquaticFloraCoverage);
            AddResultsToCoverage(ecoPhytoplanktonCoverage, outPhytoplanktonCoverage);

            // Each entry re-enumerates the lazy QBWat result, so these coverages are built again
            // from the runner's result dictionaries when read.
            subMetricCoverages = new Dictionary<string, IEnumerable<IFeatureCoverage>>
                                     {
                                         { "Fish", metricScoresFish},
                                         { "Macrophytes", metricScoresMacrophytes}
                                     };
            
            return true;
        }

        /// <summary>
        /// Derives one set of data types for a water body from its units: for each taxon the first
        /// unit with a type other than None decides. Species data for fish and macrophytes, and
        /// value data for abundance, are only kept when all units share one WFD type name;
        /// otherwise that taxon becomes None and a warning is logged.
        /// </summary>
        private static EcotopeData GetEcotopeDataTypesOfWaterbody(WaterBody waterBody)
        {
            var ecotopeData = new EcotopeData();

            // An empty water body counts as not homogeneous, but then no unit is found below and
            // every type stays None.
            var isHomogeneousWB = waterBody.SurfaceWaterUnits.Select(s => s.WFDTypeName).Distinct().Count() == 1;

            // Example: units with abundance None, Value, EQR give Value from the second unit,
            // which is kept only if the water body is homogeneous.
            var swu = waterBody.SurfaceWaterUnits.FirstOrDefault(s => ((EcotopeData)s.EcologicalData).DataTypeAbundance != EcotopeDataDefinitionDataType.None);
            if (swu != null)
            {
                if (((EcotopeData)swu.EcologicalData).DataTypeAbundance == EcotopeDataDefinitionDataType.Value && !isHomogeneousWB)
                {
                    ecotopeData.DataTypeAbundance = EcotopeDataDefinitionDataType.None;
                    Log.WarnFormat(Resources.EcologyModelEcotopesExtentions_QBWat_calculation_for_Abundance_can_not_be_performed, waterBody.Name);
                }
                else
                {
                    ecotopeData.DataTypeAbundance = ((EcotopeData)swu.EcologicalData).DataTypeAbundance;
                }
            }
            else
            {
                ecotopeData.DataTypeAbundance = EcotopeDataDefinitionDataType.None;
            }

            // Benthic invertebrates take the first non-None type with no homogeneity check.
            swu = waterBody.SurfaceWaterUnits.FirstOrDefault(s => ((EcotopeData)s.EcologicalData).DataTypeBenthicInvertebrates != EcotopeDataDefinitionDataType.None);
            ecotopeData.DataTypeBenthicInvertebrates = swu != null ? ((EcotopeData)swu.EcologicalData).DataTypeBenthicInvertebrates : EcotopeDataDefinitionDataType.None;

            swu = waterBody.SurfaceWaterUnits.FirstOrDefault(s => ((EcotopeData)s.EcologicalData).DataTypeFish != EcotopeDataDefinitionDataType.None);
            if (swu != null)
            {
                if(((EcotopeData)swu.EcologicalData).DataTypeFish == EcotopeDataDefinitionDataType.Species && !isHomogeneousWB)
                {
                    ecotopeData.DataTypeFish = EcotopeDataDefinitionDataType.None;
                    Log.WarnFormat(Resources.EcologyModelEcotopesExtentions_QBWat_calculation_for_Fish_can_not_be_performed, waterBody.Name);
                }
                else
                {
                    ecotopeData.DataTypeFish = ((EcotopeData)swu.EcologicalData).DataTypeFish;
                }
            }
            else
            {
                ecotopeData.DataTypeFish = EcotopeDataDefinitionDataType.None;
            }

            swu = waterBody.SurfaceWaterUnits.FirstOrDefault(s => ((EcotopeData)s.EcologicalData).DataTypeMacrophytes != EcotopeDataDefinitionDataType.None);
            if (swu != null)
            {
                if (((EcotopeData)swu.EcologicalData).DataTypeMacrophytes == EcotopeDataDefinitionDataType.Species && !isHomogeneousWB)
                {
                    ecotopeData.DataTypeMacrophytes = EcotopeDataDefinitionDataType.None;
                    Log.WarnFormat(Resources.EcologyModelEcotopesExtentions_QBWat_calculation_for_Macrophytes_can_not_be_performed, waterBody.Name);
                }
                else
                {
                    ecotopeData.DataTypeMacrophytes = ((EcotopeData)swu.EcologicalData).DataTypeMacrophytes;
                }
            }
            else
            {
                ecotopeData.DataTypeMacrophytes = EcotopeDataDefinitionDataType.None;
            }

            // Phytobenthos, like benthic invertebrates, is copied without a homogeneity check.
            swu = waterBody.SurfaceWaterUnits.FirstOrDefault(s => ((EcotopeData)s.EcologicalData).DataTypePhytobenthos != EcotopeDataDefinitionDataType.None);
            ecotopeData.DataTypePhytobenthos = swu != null ? ((EcotopeData)swu.EcologicalData).DataTypePhytobenthos : EcotopeDataDefinitionDataType.None;

            return ecotopeData;
        }

        /// <summary>
        /// For each feature, picks one macrophyte, one abundance and one phytobenthos score
        /// according to its data types and averages the ones present. The result is a coverage
        /// named aquaticFlora over all the given features, with -999.9 where none of the three
        /// scores exists.
        /// </summary>
        private static IFeatureCoverage CalculateAquaticFloraResults(IList<IFeature> features,
                                                                     IEnumerable<IFeatureCoverage> metricScoresMacrophytes,
                                                                     IFeatureCoverage macrophytesEqrScores,
                                                                     IFeatureCoverage abundanceEqrScores,
                                                                     IFeatureCoverage phytobenthosEqrScores)
        {
            // When QBWat was not run these are empty coverages, so every lookup built from them
            // yields -999.9.
            var fixedMacroCoverage = GetSubMetricCoverage(metricScoresMacrophytes, "macrofyten soorten");
            var numParameterMacroCoverage = GetSubMetricCoverage(metricScoresMacrophytes, "abundantie groeivormen");

            // Every lookup holds an entry for each feature in features, so the indexers in the
            // loop below do not miss for those features.
            var macroScoreLookup = CreateFeatureValueLookup(macrophytesEqrScores, features);
            var fixedMacroScoreLookup = CreateFeatureValueLookup(fixedMacroCoverage, features);
            var phytoBenthosScoreLookup = CreateFeatureValueLookup(phytobenthosEqrScores, features);
            var eyrScoreLookup = CreateFeatureValueLookup(abundanceEqrScores, features);
            var numParameterMacroScoreLookup = CreateFeatureValueLookup(numParameterMacroCoverage, features);


            // Missing-score messages are collected over all features and logged once as a single
            // warning.
            var aquaticFlora = new Dictionary<IFeature, double>();
            var messages = new List<string>();
            foreach (var feature in features)
            {
                // For a water body, the data types derived from its units choose between EQR and
                // species scores.
                var surfaceWaterUnit = feature as SurfaceWaterUnit;
                var ecoData = surfaceWaterUnit != null
                                  ? (EcotopeData)surfaceWaterUnit.EcologicalData
                                  : GetEcotopeDataTypesOfWaterbody((WaterBody)feature);

                // EQR data reads the weighted-mean coverage; any other type, including None, reads
                // the QBWat species sub-metric, which holds -999.9 for features QBWat did not
                // score.
                var macroScore = ecoData.DataTypeMacrophytes == EcotopeDataDefinitionDataType.EQR
                                     ? macroScoreLookup[feature]
                                     : fixedMacroScoreLookup[feature];
                var eyrScore = ecoData.DataTypeAbundance == EcotopeDataDefinitionDataType.EQR
                                   ? eyrScoreLookup[feature]
                                   : numParameterMacroScoreLookup[feature];
                // Phytobenthos has no QBWat alternative; NaN marks it as missing for GetAverage.
                var phytoScore = ecoData.DataTypePhytobenthos == EcotopeDataDefinitionDataType.EQR
                                     ? phytoBenthosScoreLookup[feature]
                                     : float.NaN;

                // Every feature here must implement INameable for the cast to succeed; the name
                // only appears in the warning messages.
                aquaticFlora[(IFeature)feature] = Convert.ToDouble(GetAverage(macroScore, eyrScore, phytoScore, ((ObraZo.Utils.INameable)feature).Name, messages));
            }
            if (messages.Count != 0)
            {
                Log.Warn(string.Join("\r\n", messages));
            }
            return CreateCoverage("aquaticFlora", null, aquaticFlora);
        }

        /// <summary>
        /// Builds a feature-to-value dictionary: features present in the coverage get the coverage
        /// value, the rest of the given list gets -999.9. Features in the coverage but not in the
        /// list also appear, paired with their values.
        /// </summary>
        private static IDictionary<IFeature, float> CreateFeatureValueLookup(IFeatureCoverage featureCoverage,
                                                                             IList<IFeature> features)
        {
            // Features the coverage has no entry for are the ones to be filled with the missing
            // marker.
            List<IFeature> noScoresFeatures = features.Except(featureCoverage.FeatureVariable.Values.Cast<IFeature>()).ToList();
            List<IFeature> calculatedFeatures = features.Except(noScoresFeatures).ToList();


            IEnumerable<Tuple<IFeature, float>> nanValues = noScoresFeatures.Select(feature => new Tuple<IFeature, float>(feature, -999.9f));
            // Coverage values are only read when at least one requested feature is in the
            // coverage; otherwise the zip below pairs nothing.
            IEnumerable<float> featureValues = calculatedFeatures.Any() ? featureCoverage.GetValues<double>().Select(Convert.ToSingle) : Enumerable.Empty<float>();
            // Features and values are paired by position, which relies on the coverage returning
            // values in the same order as its feature variable.
            IEnumerable<Tuple<IFeature, float>> calculatedValues = featureCoverage.FeatureVariable.Values.Cast<IFeature>().Zip(featureValues, (f, v) => new Tuple<IFeature, float>(f, v));
            return calculatedValues.Concat(nanValues).ToDictionary(t => t.Item1, t => t.Item2);
        }


        /// <summary>
        /// Returns the QBWat sub-metric coverage with the given name, or an empty coverage of that
        /// name when the runner produced nothing. When results exist but lack that name,
        /// FirstOrDefault yields null.
        /// </summary>
        private static IFeatureCoverage GetSubMetricCoverage(IEnumerable<IFeatureCoverage> metricScoresMacrophytes, string subMetricName)
        {
            if (!metricScoresMacrophytes.Any())
            {
                return CreateCoverage(subMetricName, null);
            }
            return metricScoresMacrophytes.FirstOrDefault(fc => fc.Name == subMetricName);
        }

        /// <summary>
        /// Averages the scores that are neither NaN nor -999.9 and adds one message per missing
        /// score. Example: 0.6, -999.9 and NaN give 0.6 with two messages; when all three are
        /// missing the result is -999.9.
        /// </summary>
        private static float GetAverage(float macrophytesScore, float abundanceScore, float phytobenthosScore, string swuName, List<string> messages)
        {
            var hasMacrophytesScore = !float.IsNaN(macrophytesScore) && !macrophytesScore.Equals(-999.9f);
            var hasAbundanceScore = !float.IsNaN(abundanceScore) && !abundanceScore.Equals(-999.9f);
            var hasPhytobenthosScore = !float.IsNaN(phytobenthosScore) && !phytobenthosScore.Equals(-999.9f);
            if (!hasMacrophytesScore)
            {
                messages.Add(string.Format("SurfaceWaterUnit '{0}' has no macrophytes score.", swuName));
            }
            if (!hasAbundanceScore)
            {
                messages.Add(string.Format("SurfaceWaterUnit '{0}' has no abundance score.", swuName));
            }
            if (!hasPhytobenthosScore)
            {
                messages.Add(string.Format("SurfaceWaterUnit '{0}' has no phytobenthos score.", swuName));
            }
            // This check keeps Average from being called on an empty sequence, which would throw.
            if ( !(hasMacrophytesScore || hasAbundanceScore || hasPhytobenthosScore))
            {
                return -999.9f;
            }
            var scores = new[] { macrophytesScore, abundanceScore, phytobenthosScore};
            return scores.Where(d => !float.IsNaN(d) && !d.Equals(-999.9f)).Average();
        }


        /// <summary>
        /// Computes an area-weighted mean per unit from its own ecotopes, and per water body from
        /// the ecotopes of all its units pooled together. A NaN result from the helper is stored as
        /// -999.9. Features that are neither units nor water bodies are ignored by the OfType
        /// filters.
        /// </summary>
        private static IFeatureCoverage CalculateWeightedMeanScore(IEnumerable<IFeature> features,
                                                                   Func<EcotopeDataDefinition, float> selectValueFunction,
                                                                   int year)
        {
            var aquaticFlora = new Dictionary<IFeature, double>();

            foreach (var surfaceWaterUnit in features.OfType<SurfaceWaterUnit>())
            {
                var ecotopeValues = GetSurfaceWaterUnitWeightedValueData(selectValueFunction, year, surfaceWaterUnit);
                // Each tuple pairs an ecotope's area for the year with its selected value; both
                // NaN arguments are passed straight through to the helper.
                var waterbodyScore = WFDCalculationHelper.CalculateWeightedMean(ecotopeValues, float.NaN, float.NaN);
                aquaticFlora[surfaceWaterUnit] = Convert.ToDouble(float.IsNaN(waterbodyScore) ? -999.9f : waterbodyScore);
            }

            // Built lazily on the first water body and reused for the rest; it only captures
            // parameters that do not change inside the loop.
            Func<SurfaceWaterUnit, IEnumerable<ObraZo.Utils.Tuple<float, float>>> waterBodyValuesSelectFunc = null;

            foreach (var waterbody in features.OfType<WaterBody>())
            {
                var waterbodySurfaceWaterUnits = waterbody.SurfaceWaterUnits;

                // ReSharper disable AccessToModifiedClosure
                if (waterBodyValuesSelectFunc == null)
                {
                    waterBodyValuesSelectFunc = swu => GetSurfaceWaterUnitWeightedValueData(selectValueFunction, year, swu);
                }
                // A water body's score uses the ecotopes of all its units, including units not in
                // features.
                var waterBodyData = waterbodySurfaceWaterUnits.SelectMany(waterBodyValuesSelectFunc);
                var waterbodyScore = WFDCalculationHelper.CalculateWeightedMean(waterBodyData, float.NaN, float.NaN);
                aquaticFlora[waterbody] = Convert.ToDouble(float.IsNaN(waterbodyScore) ? -999.9f : waterbodyScore);
            }
            // The coverage is unnamed and has no variable; only its feature values are used later.
            return CreateCoverage("", null, aquaticFlora);
        }


        /// <summary>
        /// Yields one (area, value) tuple per ecotope that has a data definition. The area comes
        /// from the area definition for the given year, or 0 when there is none. Example: ecotope A
        /// with area 10 and value 0.5, and B with no area for the year and value 0.8, give (10,
        /// 0.5) and (0, 0.8).
        /// </summary>
        private static IEnumerable<ObraZo.Utils.Tuple<float, float>> GetSurfaceWaterUnitWeightedValueData(Func<EcotopeDataDefinition, float> selectValueFunction, int year, SurfaceWaterUnit surfaceWaterUnit)
        {
            var ecoData = (EcotopeData)surfaceWaterUnit.EcologicalData;
            Dictionary<Ecotope, float> ecotopeAreaLookup = new Dictionary<Ecotope, float>();
            // ToDictionary throws when two data definitions name the same ecotope, so each ecotope
            // may be defined once per unit.
            Dictionary<Ecotope, EcotopeDataDefinition> ecotopeDataDefinitionLookup = ecoData.EcotopeDataDefinitions.ToDictionary(dd => dd.Ecotope, dd => dd);

            foreach (var ecotope in ecotopeDataDefinitionLookup.Keys)
            {
                var ecotopeAreaDefintion = ecoData.EcotopeAreaDefinitions.FirstOrDefault(ad => ad.Ecotope == ecotope && ad.Year == year);
                ecotopeAreaLookup.Add(ecotope, ecotopeAreaDefintion != null ? ecotopeAreaDefintion.Area : 0f);
            }
            return ecotopeDataDefinitionLookup.Keys.Select(ecotope => new ObraZo.Utils.Tuple<float, float>(ecotopeAreaLookup[ecotope], selectValueFunction(ecotopeDataDefinitionLookup[ecotope])));
        }

        private static Dictionary<EcotopeDataDefinitionDataType, List<IFeature>>
            CreateDictionaryWithDataTypeKeys()
        {
            // Every enum value gets its own empty list, so the buckets in
            // CalculateAndAddEcotopesScores can be indexed by any data type without a missing-key
            // error.
            return ((EcotopeDataDefinitionDataType[])
                    Enum.GetValues(typeof(EcotopeDataDefinitionDataType))).ToDictionary(
                        dt => dt,
                        dt => new List<IFeature>());
        }

        /// <summary>
        /// Runs QBWat for the given type and turns each returned metric into a coverage named after
        /// it. The Select is lazy, so each enumeration of scores builds new coverages from the
        /// results dictionary. A TimeoutException is logged and yields false with null scores; any
        /// other exception propagates.
        /// </summary>
        private static bool TryCalculateScoresWithQbWat(QbwatType qbwatType, IEcologicalVariable ecologicalVariable, IEnumerable<IFeature> features, int year, string projectCaseFolder, EcotopesMethodType ecotopesMethodType, string modelDirectory,
                                                    int timeOut,
                                                    out IEnumerable<IFeatureCoverage> scores)
        {
            try
            {
                // Nothing to compute: the runner is skipped and an empty result counts as success.
                if (!features.Any())
                {
                    scores = Enumerable.Empty<IFeatureCoverage>();
                    return true;
                }

                IDictionary<string, IDictionary<IFeature, float>> results = QBWatRunner.RunWithQbwat(features, qbwatType, year,
                                                                                               projectCaseFolder, ecotopesMethodType, timeOut,
                                                                                               modelDirectory);

                scores = results.Keys.Select(metricName => CreateCoverage(metricName, ecologicalVariable, results[metricName].ToDictionary(kvp => kvp.Key, kvp => Convert.ToDouble(kvp.Value))));

                return true;
            }
            catch (TimeoutException e)
            {
                Log.Error(e.Message);
                scores = null;
            }

            return false;
        }

        /// <summary>
        /// A value from the given coverage wins over inputConcentration; the fallback applies when
        /// the coverage, its feature variable or its entry for the unit is null.
        /// </summary>
        private static float GetSubstanceValueForSurfaceWaterUnit(SurfaceWaterUnit surfaceWaterUnit, IFeatureCoverage coverage, float inputConcentration)
        {
            return coverage == null || coverage.FeatureVariable == null || coverage[surfaceWaterUnit] == null
                       ? inputConcentration
                       : Convert.ToSingle(coverage[surfaceWaterUnit]);
        }

        /// <summary>
        /// Scores all units first, recording their N, P and transparency definitions in the shared
        /// dictionaries, then scores each water body from those records. The two passes share state
        /// only through these dictionaries, so the unit-first order of features is required.
        /// </summary>
        private static IFeatureCoverage CalculatePhytoplankton(IEnumerable<IFeature> features, int year, IFeatureCoverage coverageN, IFeatureCoverage coverageP)
        {
            var phytoplanktonDefinitions = new Dictionary<SurfaceWaterUnit, PhytoPlanktonDefinition>();
            var phytoplanktonDefinitionsTransparency = new Dictionary<SurfaceWaterUnit, PhytoPlanktonDefinitionTransparency>();
            var valuesN = new Dictionary<SurfaceWaterUnit, float>();
            var valuesP = new Dictionary<SurfaceWaterUnit, float>();

            var ecoPhytoplanktonCoverage = new Dictionary<IFeature, double>();
            foreach (var feature in features)
            {
                // iterate over all surface water units
                var surfaceWaterUnit = feature as SurfaceWaterUnit;
                if (surfaceWaterUnit != null)
                {
                    // Each unit may appear only once, because the helper uses Dictionary.Add,
                    // which throws on a repeated key.
                    ecoPhytoplanktonCoverage[surfaceWaterUnit] = AddPhytoplanktonScoreForSwu(year, coverageN, coverageP,
                                                                                               surfaceWaterUnit,
                                                                                               phytoplanktonDefinitions,
                                                                                               valuesN, valuesP,
                                                                                               phytoplanktonDefinitionsTransparency);
                }
                else
                {
                    // update the score for water bodies
                    var waterBody = feature as WaterBody;

                    if (waterBody != null)
                    {
                        ecoPhytoplanktonCoverage[waterBody] = GetPhytoplanktonScoreForWaterBody(waterBody, valuesN, valuesP,
                                                                                phytoplanktonDefinitionsTransparency);
                    }
                }
            }

            return CreateCoverage("", null, ecoPhytoplanktonCoverage);
        }

        /// <summary>
        /// Gives a water body one EQR from the mean N and mean P of its recorded units. Units must
        /// share one water type and one quantile type, and none may have NaN N or P; transparency
        /// types also need a transparency record for every unit, all of one kind. Any failed check
        /// logs a warning and returns -999.9.
        /// </summary>
        private static double GetPhytoplanktonScoreForWaterBody(WaterBody waterBody, IDictionary<SurfaceWaterUnit, float> valuesN, 
                                                                IDictionary<SurfaceWaterUnit, float> valuesP,
                                                                IDictionary<SurfaceWaterUnit, PhytoPlanktonDefinitionTransparency> phytoplanktonDefinitionsTransparency)
        {
            var types = waterBody.SurfaceWaterUnits.Select(s => s.WFDType).Distinct().ToList();

            // Only water bodies with at least one chlorophyll or chlorophyll-transparency unit are
            // scored; the rest get -999.9 without a warning.
            if (!types.Any(w => w is EcotopeWaterTypeChlorophyll) )
            {
                if (!types.Any(w => w is EcotopeWaterTypeChlorophyllTransparency))
                {
                    return Convert.ToDouble(-999.9f);
                }
            }

            if (types.Count != 1)
            {
                Log.WarnFormat(Resources.EcologyModelEcotopesExtentions_Phytoplankton_could_not_be_calculated_for_waterbody_because_the_water_type_is_not_the_same_for_all_surface_water_units, waterBody);
                return Convert.ToDouble(-999.9f);
            }

            var quantiles = waterBody.SurfaceWaterUnits.Select(swu => ((EcotopeData) swu.EcologicalData).PhytoPlanktonQuantileType).Distinct().ToList();
            if (quantiles.Count != 1)
            {
                Log.WarnFormat(Resources.EcologyModelEcotopesExtentions_Phytoplankton_could_not_be_calculated_for_waterbody_because_the_quantile_is_not_the_same_for_all_surface_water_units, waterBody);
                return Convert.ToDouble(-999.9f);
            }

            // Only units recorded by AddPhytoplanktonScoreForSwu appear here, so units of other
            // water types or units absent from features are left out of the means.
            List<KeyValuePair<SurfaceWaterUnit, float>> valuesListN = valuesN.Where(n => waterBody.SurfaceWaterUnits.Contains(n.Key)).ToList();
            List<KeyValuePair<SurfaceWaterUnit, float>> valuesListP = valuesP.Where(p => waterBody.SurfaceWaterUnits.Contains(p.Key)).ToList();

            if (valuesListN.Count(n => float.IsNaN(n.Value)) > 0 ||valuesListP.Count(p => float.IsNaN(p.Value)) > 0)
            {
                Log.WarnFormat(Resources.EcologyModelEcotopesExtentions_Phytoplankton_could_not_be_calculated_for_waterbody_because_at_least_one_surface_water_unit_is_missing_N_or_P, waterBody);
                return Convert.ToDouble(-999.9f);
            }

            var type = types.ElementAt(0);

            if (type is EcotopeWaterTypeChlorophyll)
            {
                // Example: recorded N of 2.0 and 4.0 and P of 0.1 and 0.3 are passed as 3.0 and
                // 0.2 along with the shared quantile type.
                double resultChl = Convert.ToDouble(((EcotopeWaterTypeChlorophyll)type).CalculateEqr(valuesListN.Average(n => n.Value), valuesListP.Average(p => p.Value), quantiles.ElementAt(0)));
                return resultChl;
            }

            var valuesListTransparency = phytoplanktonDefinitionsTransparency.Where(p => waterBody.SurfaceWaterUnits.Contains(p.Key)).ToList();

            // A transparency record is only stored for units with a phytoplankton definition for
            // the year, so a shorter list means at least one unit lacks it.
            if (valuesListTransparency.Count != waterBody.SurfaceWaterUnits.Count)
            {
                Log.WarnFormat(Resources.EcologyModelEcotopesExtentions_Phytoplankton_could_not_be_calculated_for_waterbody_because_at_least_one_surface_water_unit_is_missing_Transparency, waterBody);
                return Convert.ToDouble(-999.9f);
            }

            var transparencyTypes = valuesListTransparency.Select(d => d.Value.TransparencyType).Distinct().ToList();

            if (transparencyTypes.Count == 1)
            {
                double result = Convert.ToDouble(((EcotopeWaterTypeChlorophyllTransparency)type).CalculateEqr(valuesListN.Average(n => n.Value), valuesListP.Average(p => p.Value), transparencyTypes.ElementAt(0), quantiles.ElementAt(0)));
                return result;
            }

            Log.WarnFormat(Resources.EcologyModelEcotopesExtentions_Phytoplankton_could_not_be_calculated_for_waterbody_because_the_transparency_type_is_not_the_same_for_all_surface_water_units, waterBody);
            return Convert.ToDouble(-999.9f);
        }

        /// <summary>
        /// Computes one unit's phytoplankton EQR and records its N, P and definitions for the later
        /// water body pass. N and P are recorded even when NaN, so the water body check can spot
        /// them; units not of a chlorophyll type return -999.9 before anything is recorded.
        /// </summary>
        private static double AddPhytoplanktonScoreForSwu(int year, IFeatureCoverage coverageN, IFeatureCoverage coverageP, SurfaceWaterUnit surfaceWaterUnit, Dictionary<SurfaceWaterUnit, PhytoPlanktonDefinition> phytoplanktonDefinitions, Dictionary<SurfaceWaterUnit, float> valuesN, Dictionary<SurfaceWaterUnit, float> valuesP, Dictionary<SurfaceWaterUnit, PhytoPlanktonDefinitionTransparency> phytoplanktonDefinitionsTransparency)
        {
            // Only for chlorophyll types
            if (!(surfaceWaterUnit.WFDType is EcotopeWaterTypeChlorophyll) && !( surfaceWaterUnit.WFDType is EcotopeWaterTypeChlorophyllTransparency))
            {
                return Convert.ToDouble(-999.9f);
            }

            // Get N and P for the specified year
            var eco = (EcotopeData) surfaceWaterUnit.EcologicalData;
            // The first definition for the year is used; with none, N and P start as NaN and only
            // the N and P coverages can supply values.
            var phytoPlanktonForYear = eco.PhytoPlanktonDefinitions.FirstOrDefault(pd => pd.Year == year);
            phytoplanktonDefinitions.Add(surfaceWaterUnit, phytoPlanktonForYear);
            var prevailingN = phytoPlanktonForYear != null ? phytoPlanktonForYear.N : float.NaN;

            var valueN = GetSubstanceValueForSurfaceWaterUnit(surfaceWaterUnit, coverageN, prevailingN);
            valuesN.Add(surfaceWaterUnit, valueN);
            var prevailingP = phytoPlanktonForYear != null ? phytoPlanktonForYear.P : float.NaN;
            var valueP = GetSubstanceValueForSurfaceWaterUnit(surfaceWaterUnit, coverageP, prevailingP);
            valuesP.Add(surfaceWaterUnit, valueP);

            if (float.IsNaN(valueN) || float.IsNaN(valueP))
            {
                Log.WarnFormat(Resources.EcologyModelEcotopesExtentions_Phytoplankton_could_not_be_calculated_because_N_or_P_is_missing, surfaceWaterUnit, year);
                return Convert.ToDouble(-999.9f);
            }

            if (surfaceWaterUnit.WFDType is EcotopeWaterTypeChlorophyll)
            {
                // Plain chlorophyll types need no transparency, so the definition for the year may
                // be absent here as long as the coverages supplied N and P.
                double resultChl = Convert.ToDouble(((EcotopeWaterTypeChlorophyll)surfaceWaterUnit.WFDType).CalculateEqr(valueN, valueP, eco.PhytoPlanktonQuantileType));
                return resultChl;
            } 

            // transparency type
            if (phytoPlanktonForYear != null)
            {
                // For transparency types the definition for the year must actually be a
                // PhytoPlanktonDefinitionTransparency, otherwise this cast throws.
                var phytoPlanktonTransparencyForYear = (PhytoPlanktonDefinitionTransparency)phytoPlanktonForYear;
                phytoplanktonDefinitionsTransparency.Add(surfaceWaterUnit, phytoPlanktonTransparencyForYear);
                double resultTransparency = Convert.ToDouble(((EcotopeWaterTypeChlorophyllTransparency)surfaceWaterUnit.WFDType).CalculateEqr(valueN, valueP, phytoPlanktonTransparencyForYear.TransparencyType, eco.PhytoPlanktonQuantileType));
                return resultTransparency;
            }
            Log.WarnFormat(
                Resources.EcologyModelEcotopesExtentions_Phytoplankton_could_not_be_calculated_for_because_Transparency_is_missing,
                surfaceWaterUnit, year);
            return Convert.ToDouble(-999.9f);
        }

        /// <summary>
        /// Builds a non-editable natural-metric coverage; when values are given, its features and
        /// values come from the dictionary's keys and values, whose enumeration orders match. The
        /// unit symbol "-" marks the values as dimensionless.
        /// </summary>
        private static IFeatureCoverage CreateCoverage(string metricName, IWFDVariable variable, IDictionary<IFeature, double> initialValues = null)
        {
            var featureCoverage = new WFDNetworkCoverage(metricName)
                                      {
                                          ThemeType = WFDNetworkCoverageThemeType.NaturalMetric,
                                          WFDVariable = variable,
                                          IsEditable = false
                                      };
            if (initialValues != null)
            {
                featureCoverage.Arguments[0].SetValues(initialValues.Keys);
                featureCoverage.Components[0].SetValues(initialValues.Values);
                featureCoverage.Components[0].Unit = new Unit() {Symbol = "-"};
                // The Features list mirrors the argument values so the coverage exposes the same
                // features it holds values for.
                featureCoverage.Features = new EventedList<IFeature>(featureCoverage.Arguments[0].Values.Cast<IFeature>());
            }
            return featureCoverage;
        }

        /// <summary>
        /// Copies the source's feature values into the target, first adding any source features the
        /// target lacks. A null or empty source leaves the target unchanged.
        /// </summary>
        private static void AddResultsToCoverage(IFeatureCoverage sourceCoverage, IFeatureCoverage targetCoverage)
        {
            if (sourceCoverage == null || sourceCoverage.FeatureVariable.Values.Count == 0)
            {
                return;
            }
            var features = sourceCoverage.FeatureVariable.Values.Cast<IFeature>().ToArray();
            // Only double values are taken; coverages built by CreateCoverage hold doubles, one
            // per feature.
            var values = sourceCoverage.GetValues().OfType<double>().ToArray();

            var newFeatures = sourceCoverage.FeatureVariable.GetValues<IFeature>().Except(
                targetCoverage.FeatureVariable.GetValues<IFeature>()).ToList();
            if (newFeatures.Any())
            {
                targetCoverage.FeatureVariable.AddValues(newFeatures);
            }

            // Values are written for every source feature, including those the target already had.
            WFDCalculationHelper.SetCoverageValues(targetCoverage, values, features);
        }
    }
}
