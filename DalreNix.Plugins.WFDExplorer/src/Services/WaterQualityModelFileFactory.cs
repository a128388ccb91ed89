/*
 * Builds the input files for a WAQ water-quality run from a WFD network, its substances and its
 * emissions: the initials, segment count, output locations, dispersion, substance list and decay
 * files are returned as strings, and the loads file is written straight to disk. WriteLoadsFile
 * numbers load items one after another, first for every source on the source nodes and then for
 * every area-division sub-area source per linked node. It buffers their definitions and
 * concentration blocks so the total count can be written as the header first. Numbers are
 * formatted with en-US rules so decimals always use a point. CreateSubListFile and
 * AddAreaDivisionLoads also write calculation ids back onto the substance and source objects.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Globalization;
using System.Text;
using DalreNix.Plugins.WFDExplorer.DataObjects.EmissionsOnPlots;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.EmissionsOnPlotMeasures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.SourceMeasures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.DataObjects.SubstancesAndProcesses;
using ObraZo.Functions;
using ObraZo.Utils.Data;
using NetTopologySuite.Extensions.Networks;
using WFDExplorer.EcologyKnowledgeBase;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.Extensions;

namespace DalreNix.Plugins.WFDExplorer.Services
{
    public static class WaterQualityModelFileFactory
    {
        /// <summary>
        /// Created with useUserOverride false, so local user settings cannot change the decimal
        /// separator; every float written below uses it.
        /// </summary>
        private static readonly NumberFormatInfo UsCultureNumberInfo = new CultureInfo("en-US", false).NumberFormat;

        /// <summary>
        /// Creates the contents of the initials file (.ini) for WAQ processor.
        /// </summary>
        /// <param name="substances">The substances to include.</param>
        /// <returns>The ini file contents.</returns>
        public static string CreateInitialsFile(IEnumerable<ISubstance> substances)
        {
            // With three substances this gives the lines "3*1.0" and "3*0.0", each followed by its
            // remark.
            return GetFormattedString(
                "{0}*1.0  ; nr of substances *1.0\n" +
                "{0}*0.0  ; nr of substances *0.0",
                substances.Count());
        }

        /// <summary>
        /// Create the loads file.
        /// </summary>
        /// <param name="path">The path were the file is placed.</param>
        /// <param name="network">The WFD Network.</param>
        /// <param name="year">The year to use for emission retrieval.</param>
        /// <param name="period">The period to use for emission retrieval.</param>
        /// <param name="measures">The list of measures to apply to the emissions.</param>
        /// <param name="areaDivisions">The list of area division to apply relative emissions to.</param>
        /// <param name="waterSubstance">Substance representing the water.</param>
        /// <param name="additionalLoadsFunction">An additional loads function that can be added to the emissions, used for residence time calculation.</param>
        public static void WriteLoadsFile(string path, IWFDNetwork network, int year, int period,
                                          IEnumerable<IMeasureDefinition> measures,
                                          ICollection<AreaDivision> areaDivisions,
                                          ISubstance waterSubstance, 
                                          System.Func<FileStringBuilder, FileStringBuilder, int> additionalLoadsFunction)
        {
            // Running total of load items written so far; it becomes the item number of each new
            // load and, in the end, the count in the file header.
            var loadItemId = 0; //count loads

            // The two parts are buffered because the header must state the final load count before
            // any item is written, and that count is known only after all sources, area divisions
            // and the extra function have been handled.
            using (var loadDefinitions = new FileStringBuilder())
            using (var concentrations = new FileStringBuilder())
            {
                foreach (var sourceNode in network.SourceNodes)
                {
                    var sources = sourceNode.Sources;

                    // Nodes without sources add no load items.
                    if (sources == null) continue;
                    if (!sources.Any()) continue;

                    //in case of a source node, we need to write all sources of that node.
                    foreach (var source in sources)
                    {
                        // Sources with no emissions for this year and period are skipped, so they
                        // use up no item number.
                        var emissions = source.GetEmissionsBy(year, period, waterSubstance);
                        if (emissions == null) continue;
                        if (!emissions.Any()) continue;

                        // The total is computed with only the measures that select this source, as
                        // chosen by GetSourceMeasures.
                        var emission = source.GetEmissionTotal(year, period, GetSourceMeasures(source, measures), waterSubstance);
                        
                        // Item numbers start at 1, so the first load gets item 1.
                        loadItemId = loadItemId + 1;
                        // The definition line and the concentration block share the same item
                        // number, which links them in the file.
                        loadDefinitions.AppendLine(CreateLoadDefinitionString(sourceNode.CalculationId, loadItemId, sourceNode.Name, source));
                        concentrations.AppendLine(CreateConcentrationString(sourceNode.Name, loadItemId, source, emission));
                    }
                }

                // Area-division items continue the numbering after the source items: with 5 source
                // loads, the first area-division item is 6, and the count it returns is added to
                // the total.
                loadItemId += AddAreaDivisionLoads(loadItemId, period, year, waterSubstance, measures, loadDefinitions, concentrations, areaDivisions);

                if (additionalLoadsFunction != null)
                {
                    // The function's return value is added to the header count, so it must equal
                    // the number of items it appended to the two builders.
                    loadItemId += additionalLoadsFunction(loadDefinitions, concentrations);
                }
                
                using (var fs = File.Open(path, FileMode.Create))
                using (var sw = new StreamWriter(fs))
                {
                    sw.WriteLine("{0} ; number of loads", loadItemId);
                    // The StreamWriter buffers text; flushing here puts the header on disk before
                    // raw bytes are copied into the same underlying stream, otherwise the header
                    // would land after the copied data.
                    sw.Flush();

                    // The buffered content is read back from the builder's backing file and copied
                    // byte for byte, so it is not decoded again.
                    using (var loaddefinitionfs = File.OpenRead(loadDefinitions.GetInnerPath()))
                    {
                        CopyStream(fs, loaddefinitionfs);
                    }
                    
                    // Separates the definition block from the concentration blocks; flushed for
                    // the same reason as the header.
                    sw.WriteLine();
                    sw.Flush();

                    using (var concentrationfs = File.OpenRead(concentrations.GetInnerPath()))
                    {
                        CopyStream(fs, concentrationfs);
                    }
                }
            }
        }
        
        /// <summary>
        /// Copies in chunks of 8096 bytes until Read returns 0 at end of stream, then flushes the
        /// destination.
        /// </summary>
        private static void CopyStream(Stream destination, Stream source)
        {
            int read;
            var bytes = new byte[8096];
            while ((read = source.Read(bytes, 0, bytes.Length)) > 0)
            {
                destination.Write(bytes, 0, read);
            }
            destination.Flush();
        }

        /// <summary>
        /// Create a decay files
        /// </summary>
        /// <param name="network"></param>
        /// <param name="year">year to use</param>
        /// <param name="period">period to use</param>
        /// <param name="substances">Substances to include in the file</param>
        /// <param name="temperatures"></param>
        /// <param name="decayOverridesFunction"></param>
        /// <returns>Contents of the decay file.</returns>
        public static string CreateDecayFile(IWFDNetwork network, int year, int period, IEnumerable<ISubstance> substances, IEnumerable<Temperature> temperatures, Function decayOverridesFunction)
        {
            // Collects the whole file; temperatureDataString holds the second,
            // temperature-coefficient block of the current substance.
            var parametersString = new StringBuilder();
            var temperatureDataString = new StringBuilder();

            //find a water temperature for the given year and period, if not found, take the yearly value
            var temperature = temperatures.FirstOrDefault(t => t.Year == year && t.Period == period) ??
                              temperatures.FirstOrDefault(t => t.Year == year && t.Period == 0);

            // Only substances marked for decay get parameter blocks; with none, the file holds at
            // most the temperature constant.
            var decaySubstances = substances.Where(s => s.UseDecay);

            if (temperature != null)
            {
                parametersString.AppendLine("CONSTANTS");
                parametersString.AppendLine("Temp");
                parametersString.AppendLine("DATA");
                parametersString.AppendLine(temperature.Value.ToString(UsCultureNumberInfo));
                parametersString.AppendLine();
            }

            // Values are written by calculation id from 1 up to this maximum, so the rows follow
            // calculation id order and not the order of the node collection.
            var nodeMaxIndex = network.WFDNodes.Max(n => n.CalculationId);

            foreach (var decaySubstance in decaySubstances)
            {
                //start fresh
                temperatureDataString.Clear();

                // Each decay substance gets two PARAMETERS blocks: K_name with decay rates, then
                // kT_name with temperature coefficients, one value per node.
                parametersString.AppendLine("PARAMETERS");
                parametersString.AppendLine(string.Format("K_{0}", decaySubstance.Name));
                parametersString.AppendLine("ALL");
                parametersString.AppendLine("DATA");

                //build up the data one node at the time, in the order of calculation id's
                for (int index = 1; index <= nodeMaxIndex; index++)
                {
                    var node = network.WFDNodes.FirstOrDefault(n => n.CalculationId == index);
                    // Ids with no matching node are skipped and add no row, so the row count
                    // equals the number of nodes found, not the maximum id.
                    if (node != null)
                    {
                        // Overrides are keyed by substance plus node tag, so nodes sharing a tag
                        // share their override values.
                        var subTagPair = new SubstanceTagPair {Substance = decaySubstance, Tag = node.Tag};

                        var decayValue = subTagPair.Substance.Decay;
                        // When the pair is among the override function's argument values,
                        // component 0 replaces the substance's default decay rate.
                        if (decayOverridesFunction.Arguments[0].Values.OfType<SubstanceTagPair>().Contains(subTagPair))
                        {
                            decayValue = (float) decayOverridesFunction.Components[0][subTagPair];
                        }

                        parametersString.AppendLine(string.Format("{0}",
                                                                  decayValue.ToString(UsCultureNumberInfo)));

                        var temperatureValue = subTagPair.Substance.TemperatureCoefficient;
                        // Component 1 of the same override function holds the temperature
                        // coefficient for the pair.
                        if (decayOverridesFunction.Arguments[0].Values.OfType<SubstanceTagPair>().Contains(subTagPair))
                        {
                            temperatureValue = (float)decayOverridesFunction.Components[1][subTagPair];
                        }

                        temperatureDataString.AppendLine(
                          string.Format("{0}", temperatureValue.ToString(UsCultureNumberInfo)));
                    }
                }

                // A blank line ends the K_ block before its kT_ block starts.
                parametersString.AppendLine();

                parametersString.AppendLine("PARAMETERS");
                parametersString.AppendLine(string.Format("kT_{0}", decaySubstance.Name));
                parametersString.AppendLine("ALL");
                parametersString.AppendLine("DATA");
                // The coefficients were gathered during the node loop above, so they come in the
                // same node order as the decay values.
                parametersString.Append(temperatureDataString);
            }

            return parametersString.ToString();
        }

        /// <summary>
        /// Maps each area division to the subset whose sub-area sources become loads: the
        /// division's BaseSubSet unless an emissions-on-plot measure names that division and a
        /// subset.
        /// </summary>
        public static Dictionary<AreaDivision, SubSet> GetAreaDivisionSubsetPairs(IEnumerable<IMeasureDefinition> measures, ICollection<AreaDivision> areaDivisions)
        {
            // Null, rather than an empty map, tells AddAreaDivisionLoads that there are no
            // divisions.
            if (areaDivisions == null || areaDivisions.Count == 0)
                return null;

            var areaSubsetPairs = areaDivisions.ToDictionary(ad => ad, ad => ad.BaseSubSet);

            if (measures != null)
            {
                var emissionMeasures = measures.OfType<EmissionsOnPlotMeasureDefinition>();

                foreach (var measure in emissionMeasures)
                {
                    // Measures without a division or a subset leave the base subset as it is.
                    if (measure.AreaDivision == null || measure.SubSet == null)
                        continue;

                    // Measures for divisions not in the given collection are ignored. When several
                    // measures name the same division, the last one in sequence wins.
                    if (areaSubsetPairs.ContainsKey(measure.AreaDivision))
                    {
                        areaSubsetPairs[measure.AreaDivision] = measure.SubSet;
                    }
                }
            }

            return areaSubsetPairs;
        }

        /// <summary>
        /// Generate the contents of the number of segments file.
        /// </summary>
        /// <param name="network">Network containing the nodes.</param>
        /// <returns>The number of segments file as a string.</returns>
        public static string CreateNrSegFile(IWFDNetwork network)
        {
            // The segment count is the number of source nodes in the network.
            return string.Format("{0} ; nr of segments", network.SourceNodes.Count());
        }

        /// <summary>
        /// Generate the contents of the .outloc file.
        /// </summary>
        /// <param name="network">Network containing the nodes.</param>
        /// <returns>The .outloc file as a string.</returns>
        public static string CreateOutLocsFile(IWFDNetwork network)
        {
            var sb = new StringBuilder();
            // One location per source node, written as its quoted name, a 1 and its calculation
            // id, for example "'N1' 1 4".
            sb.AppendLine(string.Format("{0} ; nr of locations", network.SourceNodes.Count()));
            foreach (var node in network.SourceNodes)
            {
                sb.AppendLine(string.Format("'{0}' 1 {1}", node.Name, node.CalculationId));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Generate the contents of the .sudisp file.
        /// </summary>
        /// <param name="substances"></param>
        /// <returns>The .sudisp file as a string.</returns>
        public static string CreateSubDispFile(IEnumerable<ISubstance> substances)
        {
            // For example, 4 substances give "4*1".
            return string.Format("{0}*1  ; nr of substances *1", substances.Count());
        }

        /// <summary>
        /// Generate the contents of the .sublist file.
        /// </summary>
        /// <param name="substances">All substances to be placed in the file.</param>
        /// <param name="waterSubstance">The substance representing the water.</param>
        /// <returns>The .sublist file as a string.</returns>
        public static string CreateSubListFile(IEnumerable<ISubstance> substances, ISubstance waterSubstance)
        {
            // The count in the header includes every substance, water included, while the active
            // list below leaves water out.
            var subListString = string.Format("; number of water and sediment substances\n" +
                                              "{0}            0\n" +
                                              "; active substances\n", substances.Count());
            
            
            var i = 1;
            // Water is recognized by matching name, not by reference.
            var actualsubstances = substances.Where(s => s.Name != waterSubstance.Name);
            foreach (var substance in actualsubstances)
            {
                // Renumbers the remaining substances 1, 2, … in sequence order and stores the id
                // on each object. For water, N and P the header says 3, N gets 1 and P gets 2.
                substance.CalculationId = i++;
                subListString += string.Format("{0}            '{1}'\n",
                                               substance.CalculationId, substance.Name);
            }

            return subListString;
        }

        /// <summary>
        /// Format the string using the US number representation.
        /// </summary>
        /// <param name="format">The string format.</param>
        /// <param name="args">The arguments to use in the string format.</param>
        /// <returns>A formatted string for WAQ.</returns>
        private static string GetFormattedString(string format, params object[] args)
        {
            // Same en-US, no user override rule as UsCultureNumberInfo, so the culture's number
            // formatting sets the decimal separator.
            var usCultureInfo = new CultureInfo("en-US", false);
            return string.Format(usCultureInfo, format, args);
        }

        /// <summary>
        /// Create the content of the bloc2a file.
        /// </summary>
        /// <returns>The bloc2a file contents.</returns>
        public static string CreateBlock2AFile()
        {
            // Fixed content: a system clock of 86400 seconds (one day), the numerical method,
            // commented balance options and zero start and stop times.
            return 
                "86400    'ddhhmmss'    ' '   ; system clock in seconds, auxilary too\n" +
                "    17.63                    ; numerical method used\n" +
                "\n" +
                ";                            detailed balance options\n" +
                ";                            BAL_LUMPPROCESSES BAL_LUMPLOADS BAL_NOLUMPTRANSPORT\n" +
                ";                            BAL_NOSUPPRESSSPACE BAL_SUPPRESSTIME\n" +
                "\n" +
                "                  0        ; dummy start time\n" +
                "                  0        ; dummy stop\n";
        }

        /// <summary>
        /// Create the content of the bloc2b file.
        /// </summary>
        /// <returns>The bloc2b file contents.</returns>
        public static string CreateBlock2BFile()
        {
            return "";
        }
        
        /// <summary>
        /// Picks the measures of the type matching the source, point or diffuse, whose selected
        /// objects contain this source. For any other source type the result is null.
        /// </summary>
        private static IEnumerable<ISourceMeasureDefinition> GetSourceMeasures(ISource source, IEnumerable<IMeasureDefinition> measures)
        {
            if (source is PointSource)
            {
                return measures.OfType<PointSourceMeasureDefinition>().Where(
                    m => m.SelectedObjects.Contains((PointSource)source)).OfType<ISourceMeasureDefinition>();
            }
            if (source is DiffuseSource)
            {
                return measures.OfType<DiffuseSourceMeasureDefinition>().Where(
                    m => m.SelectedObjects.Contains((DiffuseSource)source)).OfType<ISourceMeasureDefinition>();
            }
            return null;
        }

        private static string CreateLoadDefinitionString(int calculationId, int itemId, string nodeName, ISource source)
        {
            // For node calculation id 4, item 7, node "N1" and source unique name "S", this gives
            // "4 '7' '' ' ' ; N1_S". The trailing part is only a remark for readability.
            return string.Format("{0} '{1}' '' ' ' ; {2}",
                                 calculationId,
                                 itemId,
                                 GetSourceId(nodeName, source));
        }

        private static string GetSourceId(string nodeName, ISource source)
        {
            // Sub-area sources get their CalculationID as a prefix, set in AddAreaDivisionLoads,
            // so "N1_S" becomes "3_N1_S". This keeps remarks distinct for the same source repeated
            // on several nodes.
            string sourceId = source is SubAreaSource
                                  ? ((SubAreaSource) source).CalculationID.ToString(CultureInfo.InvariantCulture) + "_"
                                  : "";

            return sourceId + nodeName + "_" + source.UniqueName;
        }

        private static string CreateConcentrationString(string nodeName, int itemName, ISource source,
                                                        IEnumerable<KeyValuePair<string, float>> emissions)
        {
            // Builds three parallel lines from one pass over the emissions, so the substance names
            // and values stay in the same order.
            var concentration = new StringBuilder("CONCENTRATION");
            var data = new StringBuilder("DATA");
            var values = new StringBuilder("");

            foreach (var emission in emissions)
            {
                concentration.Append(string.Format(" '{0}'", emission.Key));
                data.Append(string.Format(" '{0}'", emission.Key));
                // For {N: 1.5, P: 0.2} the lines become "CONCENTRATION 'N' 'P'", "DATA 'N' 'P'"
                // and " 1.5 0.2".
                values.Append(string.Format(" {0}", emission.Value.ToString(UsCultureNumberInfo)));
            }

            var concentrationString = new StringBuilder();
            // The ITEM number must match the one in the load definition line, and the remark
            // repeats the same source id.
            concentrationString.AppendLine(string.Format("ITEM '{0}' ; {1}", itemName, GetSourceId(nodeName, source)));
            concentrationString.AppendLine(concentration.ToString());
            concentrationString.AppendLine(data.ToString());
            concentrationString.AppendLine(values.ToString());
            return concentrationString.ToString();
        }

        private static int AddAreaDivisionLoads(int loadItemOffset, int period, int year,
                                                ISubstance waterSubstance,
                                                IEnumerable<IMeasureDefinition> measures,
                                                FileStringBuilder loadDefinitions, FileStringBuilder concentrations,
                                                ICollection<AreaDivision> areaDivisions)
        {
            // Picks the subset per division, with measures taken into account. A null result means
            // no divisions and no loads.
            var areaSubsetPairs = GetAreaDivisionSubsetPairs(measures, areaDivisions);

            if (areaSubsetPairs == null)
                return 0;

            // Counts only the items added here; the caller adds this to its own total.
            var loadItemId = 0;

            // A division's subset holds the sub-area sources whose emissions become loads.
            var allSubSets = areaSubsetPairs.Values.SelectMany(ss => ss.SubAreaSources);

            // Sources with no emissions for this year and period are dropped before numbering, so
            // they take no calculation id.
            var subareaSources = allSubSets
                .Select(subAreaSource => new
                                        {
                                            subAreaSource, emissions = subAreaSource.GetEmissionsBy(year, period, waterSubstance)
                                        })
                .Where(a => a.emissions != null && a.emissions.Count() != 0)
                .Select(a => a.subAreaSource).ToList();

            // Source calculation ids start at 1 and are written onto each source; GetSourceId uses
            // them as the prefix of the remarks.
            var sourceItemId = 1; // calcid!

            foreach (var source in subareaSources)
            {
                source.CalculationID = sourceItemId;
                sourceItemId++;
                // A sub-area can be linked to several nodes; each link becomes its own load item
                // on that node.
                var subAreaNodeRelations = source.SubArea.SubAreaNodeRelations ;
                foreach (var subAreaNodeRelation in subAreaNodeRelations)
                {
                    var node = subAreaNodeRelation.Node;
                    var fraction = subAreaNodeRelation.Fraction;
                    // The node's fraction of the sub-area is passed in, so each linked node gets
                    // its share of the source's emissions.
                    var emission = source.GetEmissionTotal(year, period, fraction, waterSubstance);

                    loadItemId = loadItemId + 1;
                    // Item numbers follow the caller's offset: with offset 5 and a source linked
                    // to two nodes, the items are 6 and 7, and 2 is returned.
                    loadDefinitions.AppendLine(CreateLoadDefinitionString(node.CalculationId, loadItemOffset + loadItemId,
                                                                          node.Name, source));
                    concentrations.AppendLine(CreateConcentrationString(node.Name, loadItemOffset + loadItemId, source,
                                                                        emission));
                }
            }

            // The number of items added, one for each node relation of each kept source.
            return loadItemId;
        }
    }
}
