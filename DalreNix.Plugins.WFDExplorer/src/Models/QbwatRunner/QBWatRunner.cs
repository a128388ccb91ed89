/*
 * Turns ecological feature data into QBWAT sample input, runs the QBWAT model and maps the
 * returned metric scores back onto the features. RunWithQbwat is the entry point.
 * CreateSampleInput builds samples in one of two ways: under the 2007 method, one per surface
 * water unit or water body; under the 2012 method, one per ecotope area of each surface water unit
 * for the chosen year. Their species abundances are area-weighted means gathered through
 * AddEcotopeSpeciesListDataToDictionary and GetTotalArea. After the run, GetMetricValues walks the
 * metric score tree and builds a feature-to-value dictionary per metric, reading values by the
 * position of each sample in the returned sample list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.Services;
using GeoAPI.Extensions.Feature;
using NetTopologySuite.Extensions.Networks;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using WFDExplorer.EcologyKnowledgeBase;
using ObraZo.Functions;
using WFDExplorer.EcologyKnowledgeBase.QBWAT;
using log4net;

namespace DalreNix.Plugins.WFDExplorer.Models.QbwatRunner
{
    using ObraZo.Utils;

    public static class QBWatRunner
    {
        /// <summary>
        /// Used only to warn when a zone read from abundance data replaces the zone set on an
        /// ecotope area definition.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(QBWatRunner));

        /// <summary>
        /// Run QBWAT, the results container contains metric values for the following metrics per YEAR: 
        ///         DI, ELS, MEGANUM, MU30_50, MU50, MUSD, NLS, PROP_MI, Stz, Slz, SZv.
        /// </summary>
        /// <param name="features"></param>
        /// <param name="qbwatType"></param>
        /// <param name="year"></param>
        /// <param name="projectCaseFolder"></param>
        /// <param name="ecotopesMethodType"></param>
        /// <param name="modelDirectory"></param>
        /// <returns>container: metricname as key, containing
        ///     metric values per feature in a dictionary</returns>
        public static IDictionary<string, IDictionary<IFeature, float>>
            RunWithQbwat(IEnumerable<IFeature> features, QbwatType qbwatType, int year,
                string projectCaseFolder, EcotopesMethodType ecotopesMethodType, int timeOut,
                string modelDirectory = "")
        {
            // The same features and year are used again after the run to map scores back, so both
            // steps see the same sequence of features.
            var sampleInput = CreateSampleInput(features, qbwatType, ecotopesMethodType, year);
            // Metrics2007 runs QBWAT version 4; every other method type, Metrics2012 included,
            // runs version 5.
            var qbwatVersion = ecotopesMethodType == EcotopesMethodType.Metrics2007 ? 4 : 5;
            var qbwatModel = new QbWatModel { ModelDirectory = modelDirectory, ProjectCaseFolder = projectCaseFolder, QbwatVersion = qbwatVersion, TimeOut = timeOut};
            var metricScore = qbwatModel.Run(sampleInput);
            // The top-level score must be a QbWatGroupMetricScore or the cast throws
            // InvalidCastException; its Samples list is the index space for every metric's
            // ScoreValues, and the null container makes GetMetricValues start a new dictionary.
            return GetMetricValues(metricScore, ((QbWatGroupMetricScore)metricScore).Samples, null, features, ecotopesMethodType, year);
        }

        /// <summary>
        /// Extracts the metric score values 
        /// </summary>
        /// <param name="metricScore"></param>
        /// <param name="samples"></param>
        /// <param name="dataContainer"></param>
        /// <param name="features"></param>
        /// <param name="ecotopesMethodType"> </param>
        /// <param name="year"> </param>
        /// <param name="preFix"></param>
        /// <returns></returns>
        private static IDictionary<string, IDictionary<IFeature, float>>
            GetMetricValues(IQbWatMetricScore metricScore, IList<IQbWatSample> samples,
                IDictionary<string, IDictionary<IFeature, float>> dataContainer,
                IEnumerable<IFeature> features, EcotopesMethodType ecotopesMethodType,
                int year, string preFix = "")
        {
            // Null only on the outermost call; recursive calls pass the same dictionary down, so
            // every metric in the tree ends up in one container.
            if (dataContainer == null)
            {
                dataContainer = new Dictionary<string, IDictionary<IFeature, float>>();
            }

            // A metric with score values gets its own entry; one without values acts only as a
            // grouping node whose name becomes the prefix for its submetrics.
            if (metricScore.ScoreValues.Length > 0)
            {
                IDictionary<IFeature, float> outputValuesDictionary;

                // The method type picks the mapping: 2007 reads one score per feature directly,
                // 2012 area-weights the scores of all ecotope samples that belong to the feature.
                switch (ecotopesMethodType)
                {
                    case EcotopesMethodType.Metrics2007:
                        outputValuesDictionary = 
                            CreateMetricValueDictionaryVersion4(features, metricScore, samples);
                        break;
                    case EcotopesMethodType.Metrics2012:
                        outputValuesDictionary =
                            CreateMetricValueDictionaryVersion5(features, metricScore, samples,
                                year);
                        break;
                    default:
                        // Any other method type has no mapping, so the whole extraction stops
                        // here.
                        throw new Exception("ecotopesMethodType");
                }

                // Dictionary.Add throws ArgumentException if two metrics in the tree end up with
                // the same prefixed name.
                dataContainer.Add(preFix + metricScore.Name, outputValuesDictionary);
            }
            else
            {
                // Example: a group named "Fish" without values and its submetric "DI" give the key
                // "Fish DI". A group that does have values keeps the prefix it received, so its
                // submetrics get that prefix and not the group's name.
                preFix = metricScore.Name + " ";
            }

            // The same samples list is passed down, so every submetric's ScoreValues is indexed
            // against the top-level sample order.
            if (metricScore is QbWatGroupMetricScore)
            {
                foreach (var subMetric in ((QbWatGroupMetricScore)metricScore).Submetrics)
                {
                    GetMetricValues(subMetric, samples, dataContainer, features, ecotopesMethodType, year, preFix);
                }
            }

            return dataContainer;
        }

        /// <summary>
        /// Version 4 mapping: each surface water unit or water body has one sample, found by name
        /// and sample type, and its score is read at that sample's index. Features of any other
        /// type get no entry. A feature without a matching sample makes First throw
        /// InvalidOperationException, and a feature listed twice makes Add throw.
        /// </summary>
        private static IDictionary<IFeature, float>
            CreateMetricValueDictionaryVersion4(IEnumerable<IFeature> features,
                IQbWatMetricScore metricScore, IList<IQbWatSample> samples)
        {
            var outputValuesDictionary = new Dictionary<IFeature, float>();
            if (metricScore.ScoreValues.Length > 0)
            {
                var featuresList = features.ToList();
                foreach (var feature in featuresList)
                {
                    if (feature is SurfaceWaterUnit)
                    {
                        var surfaceWaterUnit = (SurfaceWaterUnit)feature;
                        var sample =
                            samples.First(
                                s =>
                                s.MonsterType == QbWatMonsterType.Station &&
                                s.Name == surfaceWaterUnit.Name);
                        // IndexOf relies on the samples list and ScoreValues sharing one order, so
                        // position i in ScoreValues is the score of samples[i].
                        var sampleIndex = samples.IndexOf(sample);
                        var metricValue = metricScore.ScoreValues[sampleIndex];
                        outputValuesDictionary.Add(feature, metricValue);
                    }
                    if (feature is WaterBody)
                    {
                        var waterBody = (WaterBody)feature;
                        var sample = samples.First(s => s.MonsterType == QbWatMonsterType.Waterbody && s.Name == waterBody.Name);
                        var sampleIndex = samples.IndexOf(sample);

                        var metricValue = metricScore.ScoreValues[sampleIndex];
                        outputValuesDictionary.Add(feature, metricValue);
                    }
                }
            }
            return outputValuesDictionary;
        }

        /// <summary>
        /// Version 5 mapping: a feature's value is the area-weighted mean of the scores of every
        /// ecotope sample whose MeasurePointName is one of the feature's surface water units, each
        /// weighted by its ecotope's area for the given year. Unlike version 4, every feature gets
        /// an entry, so a feature of another type or without samples is given the mean of an empty
        /// list.
        /// </summary>
        private static IDictionary<IFeature, float> CreateMetricValueDictionaryVersion5(IEnumerable<IFeature> features, IQbWatMetricScore metricScore, IList<IQbWatSample> samples, int year)
        {
            var outputValuesDictionary = new Dictionary<IFeature, float>();
            if (metricScore.ScoreValues.Length > 0)
            {
                var featuresList = features.ToList();
                foreach (var feature in featuresList)
                {
                    var areaAndMetricForFeature = new List<Tuple<float, float>>();
                    if (feature is SurfaceWaterUnit)
                    {
                        var surfaceWaterUnit = (SurfaceWaterUnit)feature;
                        var samplesInSurfaceWaterUnit = new List<IQbWatSample>();
                        // Samples are matched to the unit by MeasurePointName, which
                        // CreateSampleInput sets to the unit name; the sample's Name is then
                        // matched to an ecotope name.
                        samplesInSurfaceWaterUnit.AddRange(samples.Where(s => s.MeasurePointName == surfaceWaterUnit.Name));
                        foreach (var sample in samplesInSurfaceWaterUnit)
                        {
                            var ecotopsAreaDefinitions = ((EcotopeData)surfaceWaterUnit.EcologicalData).EcotopeAreaDefinitions;
                            // First throws when the unit has no area definition for the sample's
                            // ecotope in the given year; the ecotope is matched by name here, not
                            // by reference.
                            var area = ecotopsAreaDefinitions.First(
                                ead => ead.Ecotope.Name == sample.Name && ead.Year == year
                                ).Area;
                            var sampleIndex = samples.IndexOf(sample);
                            var metricForSample = metricScore.ScoreValues[sampleIndex];

                            areaAndMetricForFeature.Add(new Tuple<float, float>(area, metricForSample));
                        }
                    }

                    if (feature is WaterBody)
                    {
                        var waterBody = (WaterBody)feature;

                        // Under Metrics2012, CreateSampleInput makes no samples for a water body
                        // itself. Its value therefore comes only from the samples of its units,
                        // and those exist only when the units are among the features as well.
                        foreach (var surfaceWaterUnit in waterBody.SurfaceWaterUnits)
                        {
                            var samplesInSurfaceWaterUnit = new List<IQbWatSample>();
                            samplesInSurfaceWaterUnit.AddRange(samples.Where(s => s.MeasurePointName == surfaceWaterUnit.Name));
                            foreach (var sample in samplesInSurfaceWaterUnit)
                            {
                                var ecotopsAreaDefinitions = ((EcotopeData)surfaceWaterUnit.EcologicalData).EcotopeAreaDefinitions;
                                var area = ecotopsAreaDefinitions.First(
                                    ead => ead.Ecotope.Name == sample.Name && ead.Year == year
                                    ).Area;
                                var sampleIndex = samples.IndexOf(sample);
                                var metricForSample = metricScore.ScoreValues[sampleIndex];

                                areaAndMetricForFeature.Add(new Tuple<float, float>(area, metricForSample));
                            }
                        }
                    }

                    // Each tuple is (area, score), with the area as weight in the first item, the
                    // same layout the species abundance code builds for its weighted means.
                    outputValuesDictionary.Add(feature, WFDCalculationHelper.CalculateWeightedMean(
                                areaAndMetricForFeature, -999.9f, float.NaN));
                }
            }
            return outputValuesDictionary;
        }

        /// <summary>
        /// Creates a Qbwat Sample Input for te calculation of Qbwat metrics.
        /// </summary>
        /// <param name="features"></param>
        /// <param name="qbwatType"></param>
        /// <param name="ecotopesMethodType"></param>
        /// <param name="year"> </param>
        private static QbwatSampleInput CreateSampleInput(IEnumerable<IFeature> features,
            QbwatType qbwatType, EcotopesMethodType ecotopesMethodType, int year)
        {

            // Samples are appended in feature order, and within a surface water unit in the order
            // of its area definitions for the year.
            var sampleInput = new QbwatSampleInput { QbwatType = qbwatType };

            // These lists are reassigned, not cleared, before each sample, so every QbwatSample
            // keeps its own list instances.
            var speciesAbundances = new List<ISpeciesAbundance>();
            var valuesAbundances = new List<ISpeciesAbundance>();

            foreach (var feature in features)
            {
                if (feature is SurfaceWaterUnit)
                {
                    var surfaceWaterUnit = (SurfaceWaterUnit)feature;

                    // Under Metrics2007 a surface water unit becomes one sample whose abundances
                    // are area-weighted over its ecotopes. The "s_" and "w_" prefixes give a unit
                    // and a water body with the same name distinct sample names.
                    if (ecotopesMethodType == EcotopesMethodType.Metrics2007)
                    {
                        switch (qbwatType)
                        {
                            case QbwatType.Fish:
                                speciesAbundances =
                                    GetSpeciesAbundances(SpeciesType.Fish, surfaceWaterUnit, year).ToList();
                                // Fish samples carry an empty values list; only macrophyte samples
                                // also get the abundance data.
                                valuesAbundances = new List<ISpeciesAbundance>();
                                break;
                            case QbwatType.Macrophytes:
                                speciesAbundances =
                                    GetSpeciesAbundances(SpeciesType.Macrophyte, surfaceWaterUnit, year).ToList();
                                valuesAbundances =
                                    GetSpeciesAbundances(SpeciesType.Abundance, surfaceWaterUnit, year).ToList();
                                break;
                            default:
                                throw new ArgumentOutOfRangeException("qbwatType");
                        }

                        sampleInput.Samples.Add(new QbwatSample
                        {
                            SampleName = "s_" + surfaceWaterUnit.Name,
                            Type = surfaceWaterUnit.WFDType.Name,
                            SpeciesAbundances = speciesAbundances,
                            ValuesAbundances = valuesAbundances,
                        });
                    }

                    // Under Metrics2012 a unit contributes one sample per ecotope area definition
                    // of the selected year, and nothing when it has none.
                    if (ecotopesMethodType == EcotopesMethodType.Metrics2012)
                    {
                        var ecotopeData = (EcotopeData)surfaceWaterUnit.EcologicalData;
                        // The cast throws InvalidCastException when the unit's EcologicalData is
                        // not EcotopeData.
                        var ecotopeAreaDefinitionsForSelectedYear = ecotopeData.EcotopeAreaDefinitions.Where(ead => ead.Year == year);

                        foreach (var ecotopeAreaDefinition in ecotopeAreaDefinitionsForSelectedYear)
                        {
                            var ecotope = ecotopeAreaDefinition.Ecotope;
                            // Data definitions are matched to the area definition's ecotope by
                            // reference.
                            var relevantEcotopeDataDefinitions = ecotopeData.EcotopeDataDefinitions.
                                Where(edd => edd.Ecotope == ecotope);
                            // An empty zone means no zone came from abundance data; only the
                            // macrophyte branch can set one.
                            var sampleZone = "";
                            speciesAbundances = new List<ISpeciesAbundance>();
                            valuesAbundances = new List<ISpeciesAbundance>();

                            // Each pass overwrites speciesAbundances, valuesAbundances and
                            // sampleZone, so when several data definitions share an ecotope, only
                            // the last one reaches the sample. With no matching definition, the
                            // sample gets empty species lists.
                            foreach (var ecotopeDataDefinition in relevantEcotopeDataDefinitions)
                            {
                                switch (qbwatType)
                                {
                                    case QbwatType.Fish:
                                        speciesAbundances = GetSpeciesAbundances(SpeciesType.Fish, ecotopeDataDefinition).ToList();
                                        valuesAbundances = new List<ISpeciesAbundance>();
                                        break;
                                    case QbwatType.Macrophytes:
                                        speciesAbundances = GetSpeciesAbundances(SpeciesType.Macrophyte, ecotopeDataDefinition).ToList();
                                        valuesAbundances = GetSpeciesAbundances(SpeciesType.Abundance, ecotopeDataDefinition).ToList();
                                        sampleZone = GetZone(SpeciesType.Abundance, ecotopeDataDefinition);
                                        break;
                                    default:
                                        throw new ArgumentOutOfRangeException("qbwatType");
                                }
                            }

                            // MeasurePointName ties the sample to its unit and SampleName to its
                            // ecotope; CreateMetricValueDictionaryVersion5 needs both to find the
                            // sample's area.
                            var qbwatSample = new QbwatSample
                            {
                                MeasurePointName = surfaceWaterUnit.Name,
                                SampleName = ecotope.Name,
                                Type = ecotopeAreaDefinition.MetricType,
                                AType = ecotopeAreaDefinition.AType,
                                Zone = ecotopeAreaDefinition.Zone,
                                SpeciesAbundances = speciesAbundances,
                                ValuesAbundances = valuesAbundances,
                            };

                            // A zone read from abundance codes takes precedence over the area
                            // definition's zone. The warning is logged whenever the replaced zone
                            // is anything but the empty string.
                            if (sampleZone != "")
                            {
                                qbwatSample.Zone = sampleZone;
                                if (ecotopeAreaDefinition.Zone != "")
                                {
                                    Log.WarnFormat("{0} {1}: Zone defined in Ecotope Area '{2}' is overwritten with zone defined in Ecotope Data '{3}'", surfaceWaterUnit.Name, ecotope.Name, ecotopeAreaDefinition.Zone, sampleZone);
                                }
                                
                            }
                            
                            sampleInput.Samples.Add(qbwatSample);
                        }
                    }
                }

                // Water bodies get a sample only under Metrics2007. The type comes from the first
                // surface water unit, so a water body without units makes First throw.
                if (feature is WaterBody && ecotopesMethodType == EcotopesMethodType.Metrics2007)
                {
                    var waterBody = (WaterBody)feature;

                    switch (qbwatType)
                    {
                        case QbwatType.Fish:
                            speciesAbundances = GetSpeciesAbundances(SpeciesType.Fish, waterBody, year).ToList();
                            valuesAbundances = new List<ISpeciesAbundance>();
                            break;
                        case QbwatType.Macrophytes:
                            speciesAbundances = GetSpeciesAbundances(SpeciesType.Macrophyte, waterBody, year).ToList();
                            valuesAbundances = GetSpeciesAbundances(SpeciesType.Abundance, waterBody, year).ToList();
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("qbwatType");
                    }

                    sampleInput.Samples.Add(new QbwatSample
                    {
                        SampleName = "w_" + waterBody.Name,
                        Type = waterBody.SurfaceWaterUnits.First().WFDType.Name,
                        SpeciesAbundances = speciesAbundances,
                        ValuesAbundances = valuesAbundances
                    });
                }
            }

            return sampleInput;
        }

        /// <summary>
        /// Water body abundances: for each species, the (area, value) pairs from all ecotopes of
        /// all units are merged into one weighted mean. The total area used is the summed area, for
        /// the year, of every ecotope whose data of this species type is not None.
        /// </summary>
        private static IEnumerable<ISpeciesAbundance> GetSpeciesAbundances(SpeciesType speciesType, WaterBody waterBody, int year)
        {
            var speciesAbundances = new List<ISpeciesAbundance>();

            //DictionaryKey = species name, value = list of (area, ecologicalValue) for each Surface Water Unit
            var speciesDictionary = new Dictionary<string, List<Tuple<float, float>>>();
            var speciesTypeDictionary = new Dictionary<string, ISpeciesAbundance>();

            foreach (var surfaceWaterUnit in waterBody.SurfaceWaterUnits)
            {
                // Fill speciesDictionary with values
                AddEcotopeSpeciesListDataToDictionary(surfaceWaterUnit, speciesType, year, speciesDictionary, speciesTypeDictionary);
            }

            // The pairs come from every data definition, with those lacking an area for the year
            // weighted 0, while this total counts only ecotopes whose data of this type is not
            // None.
            var totalArea = 0f;
            foreach (var surfaceWaterUnit in waterBody.SurfaceWaterUnits)
            {
                //Use only ecotopetypes which are not equal to None
                var ecotopesDataDefinitions = ((EcotopeData)surfaceWaterUnit.EcologicalData).EcotopeDataDefinitions;
                
                //Check not none
                Func<EcotopeDataDefinition, bool> notNone =
                    (ed) => { return !EcotopeDataDefinitionIsNone(ed, speciesType); };
                // An ecotope named by several non-None data definitions appears several times
                // here, and GetTotalArea adds its area once per occurrence.
                var relevantEcotopes = ecotopesDataDefinitions.Where(notNone).Select((ed) => ed.Ecotope);
                totalArea += GetTotalArea(surfaceWaterUnit, year, relevantEcotopes);
            }

            foreach (var speciesCollection in speciesDictionary)
            {
                // The stored object is the one built on the species' first occurrence, and its
                // Abundance is overwritten with the mean. The cast holds because
                // AddEcotopeSpeciesListDataToDictionary only stores SpeciesAbundance instances.
                var speciesAbundance = speciesTypeDictionary[speciesCollection.Key];
                ((SpeciesAbundance)speciesAbundance).Abundance =
                    WFDCalculationHelper.CalculateWeightedMean(speciesDictionary[speciesCollection.Key],
                                                               float.NaN, totalArea);
                speciesAbundances.Add(speciesAbundance);
            }

            return speciesAbundances;
        }

        /// <summary>
        /// Same weighting as the water body overload, but over the ecotopes of a single unit.
        /// </summary>
        private static IEnumerable<ISpeciesAbundance> GetSpeciesAbundances(SpeciesType speciesType, SurfaceWaterUnit surfaceWaterUnit, int year)
        {
            var speciesAbundances = new List<ISpeciesAbundance>();
            var totDictionary = new Dictionary<string, List<Tuple<float, float>>>();
            var metaDataDictionary = new Dictionary<string, ISpeciesAbundance>();
            AddEcotopeSpeciesListDataToDictionary(surfaceWaterUnit, speciesType, year, totDictionary, metaDataDictionary);

            var ecotopesDataDefinitions = ((EcotopeData)surfaceWaterUnit.EcologicalData).EcotopeDataDefinitions;
            //Check not none
            Func<EcotopeDataDefinition, bool> notNone = (ed) => { return !EcotopeDataDefinitionIsNone(ed, speciesType); };
            var relevantEcotopes = ecotopesDataDefinitions.Where(notNone).Select((ed) => ed.Ecotope);
            var totalArea = GetTotalArea(surfaceWaterUnit, year, relevantEcotopes);
            // Both dictionaries receive a species code together on its first occurrence, so the
            // lookup into totDictionary always finds the key.
            foreach (var species in metaDataDictionary)
            {
                var totData = species.Value;
                ((SpeciesAbundance)totData).Abundance = WFDCalculationHelper.CalculateWeightedMean(totDictionary[species.Key], float.NaN, totalArea);
                speciesAbundances.Add(totData);
            }
            return speciesAbundances;
        }

        /// <summary>
        /// Reads the raw per-species values of one ecotope data definition without weighting; the
        /// 2012 path uses this because each ecotope is its own sample there.
        /// </summary>
        private static IEnumerable<ISpeciesAbundance>
            GetSpeciesAbundances(SpeciesType speciesType, EcotopeDataDefinition ecotopeDataDefinition)
        {

            var speciesAbundances = new List<ISpeciesAbundance>();

            var ecoDef = GetEcoDef(speciesType, ecotopeDataDefinition).Data;
            // Species codes are the values of the first argument, and each code is used as the
            // index into every component.
            foreach (string speciesCode in (System.Collections.IEnumerable)ecoDef.Arguments[0].Values)
            {
                var speciesAbundance = new SpeciesAbundance();
                // Only for fish, macrophytes and abundance.
                speciesAbundance.MainName = speciesCode;
                // With more than one component, the code reads components 1 to 3. Component 1
                // holds the species name, component 2 selects "ext" or "unt" in any case, and
                // component 3 holds the value stored under that choice. A null name throws on
                // ToString, and any other selector sets neither field.
                if (ecoDef.Components.Count > 1)
                {
                    speciesAbundance.SpeciesName = ecoDef.Components[1][speciesCode].ToString();
                    if (ecoDef.Components[2][speciesCode] != null)
                    {
                        if (ecoDef.Components[3][speciesCode] != null)
                        {
                            var extUnt = ecoDef.Components[2][speciesCode].ToString().ToLower();
                            if (extUnt == "ext")
                            {
                                speciesAbundance.Ext = ecoDef.Components[3][speciesCode].ToString();

                            }
                            if (extUnt == "unt")
                            {
                                speciesAbundance.Unt = ecoDef.Components[3][speciesCode].ToString();
                            }
                        }
                    }
                }

                // The abundance is the first component (species data hold the name and code in
                // the others); the cast to float throws when the stored value is null.
                speciesAbundance.Abundance = (float)ecoDef.Components[0][speciesCode];

                speciesAbundances.Add(speciesAbundance);
            }
            return speciesAbundances;
        }

        /// <summary>
        /// Returns the upper-cased last character of a species code found in
        /// EcologyConstants.QbwatAbundanceCodesZone, comparing in lower case; for example, a
        /// matching code "xyz" gives "Z". When several codes match the last one wins, and with no
        /// match the result is the empty string.
        /// </summary>
        private static string GetZone(SpeciesType speciesType, EcotopeDataDefinition ecotopeDataDefinition)
        {
            var zone = "";

            var ecoDef = GetEcoDef(speciesType, ecotopeDataDefinition).Data;
            foreach (string speciesCode in (System.Collections.IEnumerable)ecoDef.Arguments[0].Values)
            {
                if (EcologyConstants.QbwatAbundanceCodesZone.Contains(speciesCode.ToLower()))
                {
                    zone = speciesCode.Substring(speciesCode.Length - 1).ToUpper();
                } 
            }
            return zone;
        }

        /// <summary>
        /// Sums, for the given year, the area of the first area definition of each listed ecotope.
        /// Ecotopes are matched by reference, one without a definition for that year adds nothing,
        /// and an empty list gives 0.
        /// </summary>
        private static float GetTotalArea(SurfaceWaterUnit surfaceWaterUnit, int year, IEnumerable<Ecotope> relevantEcotopes)
        {
            var totalArea = 0f;
            foreach (var foundEcotope in relevantEcotopes)
            {
                var ead = ((EcotopeData)surfaceWaterUnit.EcologicalData).EcotopeAreaDefinitions.
                    FirstOrDefault(ad => ad.Ecotope == foundEcotope && ad.Year == year);
                if (ead != null)
                {
                    totalArea += ead.Area;
                }
            }
            return totalArea;
        }

        /// <summary>
        /// Tells whether a definition's data of the given species type is of type None; such
        /// ecotopes are left out of the total area.
        /// </summary>
        private static bool EcotopeDataDefinitionIsNone(EcotopeDataDefinition ecotopeDataDefinition,
            SpeciesType speciesType)
        {
            switch (speciesType)
            {
                case SpeciesType.Fish:
                    return ecotopeDataDefinition.Fish.Type == EcotopeDataDefinitionDataType.None;
                case SpeciesType.Macrophyte:
                    return ecotopeDataDefinition.Macrophytes.Type == EcotopeDataDefinitionDataType.None;
                case SpeciesType.Abundance:
                    return ecotopeDataDefinition.Abundance.Type == EcotopeDataDefinitionDataType.None;
                default:
                    throw new ArgumentOutOfRangeException("speciesType");
            }
        }

        /// <summary>
        /// For every data definition of the unit, appends one (area, value) pair per species code
        /// to totDictionary, and stores the SpeciesAbundance built on a code's first appearance in
        /// metaDataDictionary. The area is that of the definition's ecotope for the year, or 0 when
        /// it has none. Callers pass the same dictionaries for each unit, which is how the water
        /// body overload pools its units.
        /// </summary>
        private static void AddEcotopeSpeciesListDataToDictionary(SurfaceWaterUnit surfaceWaterUnit, SpeciesType speciesType, int year, IDictionary<string, List<Tuple<float, float>>> totDictionary, IDictionary<string, ISpeciesAbundance> metaDataDictionary)
        {
            var ecotopeData = (EcotopeData)surfaceWaterUnit.EcologicalData;
            var ecotopeAreaDefinitions = ecotopeData.EcotopeAreaDefinitions;
            var ecotopeDataDefinitions = ecotopeData.EcotopeDataDefinitions;

            foreach (var ecotopeDataDefinition in ecotopeDataDefinitions)
            {
                var ecotopeAreaDefinition = ecotopeAreaDefinitions.FirstOrDefault(ead => ead.Ecotope == ecotopeDataDefinition.Ecotope && ead.Year == year);
                // A zero area makes this ecotope's value count for nothing in the weighted mean.
                var area = ecotopeAreaDefinition != null ? ecotopeAreaDefinition.Area : 0;
                var ecoDef = GetEcoDef(speciesType, ecotopeDataDefinition).Data;
                foreach (string speciesCode in (System.Collections.IEnumerable)ecoDef.Arguments[0].Values)
                {
                    var speciesAbundance = new SpeciesAbundance();
                    speciesAbundance.MainName = speciesCode;
                    if (ecoDef.Components.Count > 1)
                    {
                        speciesAbundance.SpeciesName = ecoDef.Components[1][speciesCode].ToString();
                        if (ecoDef.Components[2][speciesCode] != null)
                        {
                            if (ecoDef.Components[3][speciesCode] != null)
                            {
                                var extUnt = ecoDef.Components[2][speciesCode].ToString().ToLower();
                                if (extUnt == "ext")
                                {
                                    speciesAbundance.Ext = ecoDef.Components[3][speciesCode].ToString();
                                }
                                if (extUnt == "unt")
                                {
                                    speciesAbundance.Unt = ecoDef.Components[3][speciesCode].ToString();
                                }

                            }
                        }
                    }

                    // Item1 is the weight (area) and Item2 the species value; the cast to float
                    // throws when the stored value is null.
                    var totData = new Tuple<float, float>(area, (float)ecoDef.Components[0][speciesCode]);
                    if (totDictionary.ContainsKey(speciesCode))
                    {
                        totDictionary[speciesCode].Add(totData);
                    }
                    else
                    {
                        totDictionary.Add(speciesCode, new List<Tuple<float, float>>{totData});
                        metaDataDictionary.Add(speciesCode, speciesAbundance);
                    }
                }
            }
        }
        
        /// <summary>
        /// Maps a species type to the matching data of the definition; Abundance is a data set of
        /// its own, separate from fish and macrophytes.
        /// </summary>
        private static EcotopeDataDefinitionData GetEcoDef(SpeciesType speciesType, EcotopeDataDefinition ecotopeDataDefinition)
        {
            switch (speciesType)
            {
                case SpeciesType.Fish:
                    return ecotopeDataDefinition.Fish;
                case SpeciesType.Macrophyte:
                    return ecotopeDataDefinition.Macrophytes;
                case SpeciesType.Abundance:
                    return ecotopeDataDefinition.Abundance;
                default:
                    throw new ArgumentOutOfRangeException("speciesType");
            }
        }

    }
}
