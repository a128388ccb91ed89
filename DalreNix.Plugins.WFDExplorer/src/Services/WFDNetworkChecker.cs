/*
 * Validates a water network model before a computation and reports each problem it finds through a
 * shared logger, returning only a pass or fail flag. The full entry point first runs a staged
 * general check: nodes, links, unique names, emission types, and the presence of flows, sources,
 * emissions and ecological data. It stops after the first failed stage. Then, for each period, it
 * checks node dimensions and water emissions, link flows and substance emissions. Results are
 * combined with non-short-circuit AND, so one run logs as many errors as possible. When no periods
 * are supplied, they are collected from the years and period numbers of the link flows and source
 * emissions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Functions;
using ObraZo.Utils;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.DecisionTrees;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.DataObjects.EmissionsOnPlots;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Branches;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.Extensions;
using log4net;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.Services
{
    /// <summary>
    /// Check a WFDNetwork on errors.
    /// For example if a source contains an emission that is not applicable for a certain year
    /// </summary>
    public static class WFDNetworkChecker
    {
        /// <summary>
        /// Single logger shared by every check. The class keeps no other state, so the methods can
        /// be called in any order, and their only output besides the returned flag is what they
        /// write here.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof (WFDNetwork));

        /// <summary>
        /// Convenience overload that derives the periods from the network's own flows and
        /// emissions. It then validates with no source emission types, substances, area division
        /// subsets or measure definitions. The network must not be null here, because
        /// GetUsedPeriods reads it before the null test of the full overload runs.
        /// </summary>
        public static bool ValidateWFDNetwork(IWFDNetwork network, bool checkWaterFlowData, bool checkWaterQualityData,
                                              bool checkEcologyData, global::WFDExplorer.EcologyKnowledgeBase.ISubstance waterSubstance)
        {
            IEnumerable<Period> periods = GetUsedPeriods(network);
            return ValidateWFDNetwork(network, checkWaterFlowData, checkWaterQualityData, checkEcologyData, periods,
                                      null, waterSubstance);
        }
        /// <summary>
        /// Validates the network to make sure all required fields are filled.
        /// </summary>
        /// <param name="network">Network to validate</param>
        /// <param name="checkWaterFlowData"></param>
        /// <param name="checkWaterQualityData"></param>
        /// <param name="checkEcologyData"></param>
        /// <param name="periods"></param>
        /// <param name="sourceEmissionTypes">All the source emission types that need to be checked.</param>
        /// <param name="waterSubstance">The water substance.</param>
        /// <returns>true if the network contains all the required data</returns>
        public static bool ValidateWFDNetwork(IWFDNetwork network, bool checkWaterFlowData, bool checkWaterQualityData, bool checkEcologyData,
                                              IEnumerable<Period> periods, 
                                              IEnumerable<SourceEmissionType> sourceEmissionTypes, global::WFDExplorer.EcologyKnowledgeBase.ISubstance waterSubstance)
        {
            // An empty list rather than null, so the per-substance loop in
            // ValidateWaterQualityData runs zero times. Only its "any non-water emission" test
            // then applies.
            var substances = new List<string>();
            return ValidateWFDNetwork(network, checkWaterFlowData, checkWaterQualityData, checkEcologyData, periods,
                                      sourceEmissionTypes, substances, null, null, waterSubstance);
        }
        /// <summary>
        /// Validates the network to make sure all required fields are filled.
        /// </summary>
        /// <param name="network">Network to validate</param>
        /// <param name="checkWaterFlowData"></param>
        /// <param name="checkWaterQualityData"></param>
        /// <param name="checkEcologyData"></param>
        /// <param name="periods"></param>
        /// <param name="sourceEmissionTypes">All the source emission types that need to be checked.</param>
        /// <param name="substances">All the substances that need to be checked.</param>
        /// <param name="waterSubstance">The water substance.</param>
        /// <param name="areaDivisionSubsetPairs">The subsets for a certain division.</param>
        /// <param name="measureDefinitions">The measure definitions of this cmpute wq.</param>
        /// <returns>true if the network contains all the required data</returns>
        public static bool ValidateWFDNetwork(IWFDNetwork network, bool checkWaterFlowData, bool checkWaterQualityData, bool checkEcologyData,
                                              IEnumerable<Period> periods,
                                              IEnumerable<SourceEmissionType> sourceEmissionTypes,
                                              IEnumerable<string> substances, Dictionary<AreaDivision, SubSet> areaDivisionSubsetPairs,
                                              IEnumerable<IMeasureDefinition> measureDefinitions, global::WFDExplorer.EcologyKnowledgeBase.ISubstance waterSubstance)
        {
            // Starts true and is only ever lowered with &=. A single failed check in any period
            // makes the whole result false, while the remaining checks still run and log their own
            // errors.
            bool allIsValid = true;

            #region GeneralCheck

            // The null test short-circuits, so GeneralCheck never receives a null network. A
            // failed general check returns at once, because the per-period checks below assume
            // that nodes, links and sources exist.
            if ((network == null) || !GeneralCheck(network, sourceEmissionTypes, areaDivisionSubsetPairs, checkWaterFlowData, checkWaterQualityData, checkEcologyData, measureDefinitions))
            {
                Log.InfoFormat(Resources.WFDNetworkChecker_ValidateWFDNetwork_The_network_is_not_valid);
                return false;
            }

            #endregion

            // Flow and quality checks need at least one period, so an empty sequence is a hard
            // failure. The foreach below enumerates periods even when both flags are false, so
            // periods must never be null.
            if (checkWaterFlowData || checkWaterQualityData)
            {
                if (!periods.Any())
                {
                    Log.ErrorFormat(Resources.WFDNetworkChecker_ValidateWFDNetwork_no_periods_specified);
                    return false;
                }
            }

            // Each period is checked on its own, by its start year and its number. Ecology data
            // has no per-period check, so with only checkEcologyData set this loop does nothing.
            foreach (Period period in periods)
            {
                #region QualityCheck

                if (checkWaterFlowData || checkWaterQualityData)
                {
                    // Node and link checks run for both flow and quality data; the substance check
                    // below runs only for quality data.
                    allIsValid &= AreNodesValidForSubstances(network, period.StartTime.Year, period.Number, waterSubstance);
                    allIsValid &= AreLinksValid(network, period.StartTime.Year, period.Number);
                    // Check the substances
                    if (checkWaterQualityData)
                    {
                        allIsValid &= ValidateWaterQualityData(network, period.StartTime.Year, period.Number, substances, areaDivisionSubsetPairs, waterSubstance);
                    }
                }

                #endregion
            }

            // The final verdict is logged with the network name before it is returned.
            Log.InfoFormat(Resources.WFDNetworkChecker_ValidateWFDNetwork_The_network_0_NetworkName_is_1_ValidOrInvalid, network.Name,
                           allIsValid ? Resources.WFDNetworkChecker_ValidateWFDNetwork_valid : Resources.WFDNetworkChecker_ValidateWFDNetwork_invalid);
            return allIsValid;
        }

        /// <summary>
        /// Validating all water quality data
        /// </summary>
        /// <param name="network">network</param>
        /// <param name="year"></param>
        /// <param name="period"></param>
        /// <param name="substances"></param>
        /// <param name="waterSubstance"></param>
        /// <returns>True if the water quality data is valid</returns>
        public static bool ValidateWaterQualityData(IWFDNetwork network, int year, int period, IEnumerable<string> substances, Dictionary<AreaDivision, SubSet> areaDivisionSubsetPairs, global::WFDExplorer.EcologyKnowledgeBase.ISubstance waterSubstance)
        {
            //  Validate of every substance that all the emissions are valid (need to have an emission for the current year and period)
            bool isValid = true;

            // Also water quality should have emissions of some substance
            if (!((from n in network.SourceNodes
                  where n.Sources.Count != 0
                  from s in n.Sources
                  where s.Emissions.Count != 0
                  from e in s.Emissions
                  where e.Substance != waterSubstance.Name && e.Year == year && (period == 0 || e.Period == period || e.Period == 0)
                  select e).FirstOrDefault() != null))
            {
                // Reached when no network source has an emission of a substance other than water
                // for this year and period. Period matching works like this: a requested period of
                // 0 accepts any emission period. Otherwise an emission matches if its period
                // equals the request or is 0, meaning valid for the whole year. For example, for
                // period 3, emissions with period 3 or 0 match and period 2 does not.
                var isWaterQualityDataAvailable = false;
                // The sub-area sources of the area division subsets act as a fallback store of
                // emissions. Without subsets, the network alone decides.
                if (areaDivisionSubsetPairs != null)
                {
                    isWaterQualityDataAvailable = (from ss in areaDivisionSubsetPairs.Values.SelectMany(ss => ss.SubAreaSources)
                                                   where ss.Emissions.Count != 0
                                                   from e in ss.Emissions
                                                   where e.Substance != waterSubstance.Name && e.Year == year && (period == 0 || e.Period == period || e.Period == 0)
                                                   select e).FirstOrDefault() != null;
                }
                if (!isWaterQualityDataAvailable)
                {
                    Log.ErrorFormat(Resources.WFDNetworkChecker_ValidateWaterQualityData_Network_doesn_t_contain_any_substance_emissions_for_year_0_Year_period_1_Period, year, period);
                    // Having no non-water emission at all ends the check here, before any
                    // per-substance test, and the per-substance errors are not logged.
                    return false;
                }
            }

            // Each requested substance must have at least one emission that matches the year and
            // period, either in the network or, failing that, in the sub-area sources. Unlike the
            // test above, a miss only lowers isValid, so every missing substance gets its own log
            // entry.
            foreach (string substanceName in substances)
            {
                if (
                    !((from n in network.SourceNodes
                      where n.Sources.Count != 0
                      from s in n.Sources
                      where s.Emissions.Count != 0
                      from e in s.Emissions
                      where e.Substance == substanceName && e.Year == year && (period == 0 || e.Period == period || e.Period == 0)
                      select e).FirstOrDefault() != null))
                {
                    var isWaterQualityDataAvailable = false;
                    if (areaDivisionSubsetPairs != null)
                    {
                        isWaterQualityDataAvailable = (from ss in areaDivisionSubsetPairs.Values.SelectMany(ss => ss.SubAreaSources)
                                                       where ss.Emissions.Count != 0
                                                       from e in ss.Emissions
                                                       where e.Substance == substanceName && e.Year == year && (period == 0 || e.Period == period || e.Period == 0)
                                                       select e).FirstOrDefault() != null;
                    }
                    if (!isWaterQualityDataAvailable)
                    {
                        Log.ErrorFormat(Resources.WFDNetworkChecker_ValidateWaterQualityData_Network_doesn_t_contain_any_emissions_of_0_Substance_for_year_2_Year_period_2_Period, substanceName, year, period);
                        isValid = false;
                    }
                }
            }
            return isValid;
        }

        /// <summary>
        /// Validating all links
        /// </summary>
        /// <param name="network">network</param>
        /// <param name="year"></param>
        /// <param name="period"></param>
        /// <returns>True if the links are valid</returns>
        public static bool AreLinksValid(IWFDNetwork network, int year, int period)
        {
            // Only requires that at least one flow across all links matches the year and period.
            // Flows use the same period matching as emissions: period 0 accepts any flow, and
            // otherwise the flow's period must be equal or 0.
            bool isValid = true;

            // Check if there are flows with a correct year
            if (!(from l in network.WFDLinks
                  from f in l.Flows
                  where (period == 0 || f.Period == period || f.Period == 0) && f.Year == year
                  select f).Any())
            {
                Log.ErrorFormat(Resources.WFDNetworkChecker_AreLinksValid_The_links_don_t_contain_any_flows_for_year_0_Year_period_1_Period, year, period);
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// Validating all nodes are valid
        /// </summary>
        /// <param name="network">network</param>
        /// <param name="year"></param>
        /// <param name="period"></param>
        /// <param name="waterSubstance">The water substance.</param>
        /// <returns>True if the nodes are valid</returns>
        public static bool AreNodesValidForSubstances(IWFDNetwork network, int year, int period, global::WFDExplorer.EcologyKnowledgeBase.ISubstance waterSubstance)
        {
            // Validate the emissions
            bool isValid = true;

            // Also water quality should have emissions of some substance
            if (!(from n in network.SourceNodes
                  from s in n.Sources
                  from e in s.Emissions
                  where e.Substance == waterSubstance.Name
                  where period == 0 || e.Period == period || e.Period == 0
                  where e.Year == year
                  select e).Any())
            {
                // No source in the network emits the water substance, compared by name, in this
                // year and period. waterSubstance is dereferenced in the query, so it must not be
                // null.
                Log.ErrorFormat(Resources.WFDNetworkChecker_AreNodesValidForSubstances_There_are_no_nodes_with_a_water_emission_for_year_0_Year_period_1_Period, year, period);
                isValid = false;
            }

            // Check for unique names in all the collections on different nodes
            isValid &= CheckForUniqueSourceNamesOnSameNode(network);

            // Each node's dimensions are checked first; volume and horizontal surface must be
            // non-zero. Each of its sources is checked after that. Errors are accumulated rather
            // than returned, so every node is visited.
            foreach (ISourceNode node in network.SourceNodes)
            {
                // Constant nodes keep one volume and one surface on the node itself. Other nodes
                // keep them per year and period in DimensionalDataDefinitions.
                if (node.DimensionalDataType == DimensionalDataType.Constant)
                {
                    if (node.Volume == 0)
                    {
                        Log.ErrorFormat(Resources.WFDNetworkChecker_AreNodesValidForSubstances_The_volume_of_node_0_NodeName_cant_be_0, node.Name);
                        isValid = false;
                    }

                    if (node.HorizontalSurface == 0)
                    {
                        Log.ErrorFormat(Resources.WFDNetworkChecker_AreNodesValidForSubstances_The_horizontal_surface_of_node_0_NodeName_cant_be_zero, node.Name);
                        isValid = false;
                    }
                }
                else
                {
                    /*
                     * dimensionality depth requires for a node:
                     * 
                     * a) that nodes has dimensional data for each year
                     *     OR 
                     * b) dimensional data that is valid for all the years
                     */

                    IEventedList<DimensionalDataDefinition> dimensionalDataDefinitions = node.DimensionalDataDefinitions;

                    // Requires an exact match on both year and period. When period is 0, this
                    // already is the year-wide lookup used as the fallback below.
                    List<DimensionalDataDefinition> dimensionalDataDefinitionsForPeriod =
                        dimensionalDataDefinitions.Where(ddd => ddd.Year == year && ddd.Period == period).ToList();

                    // More than one definition for the same year and period is ambiguous. It is
                    // logged, but the first one is still used for the zero checks below.
                    if (dimensionalDataDefinitionsForPeriod.Count() > 1)
                    {
                        Log.ErrorFormat(Resources.WFDNetworkChecker_AreNodesValidForSubstances_Duplicate_volume_and_horizontal_surface_definitions_found_for_node__0__in_year__1__period__2_, node.Name, year, period);
                        isValid = false;
                    }

                    DimensionalDataDefinition dimensionalDataDefinitionForPeriod;
                    if (!dimensionalDataDefinitionsForPeriod.Any())
                    {
                        // With no definition for this period, the year-wide definition (period 0)
                        // is used. For example, for year 2015 period 2 with only a (2015, 0)
                        // definition, those values are checked. With nothing for 2015 at all, the
                        // result is null and the node is reported as lacking dimensions.
                        DimensionalDataDefinition dimensionalDataDefinitionForYear =
                            dimensionalDataDefinitions.FirstOrDefault(ddd => ddd.Year == year && ddd.Period == 0);

                        dimensionalDataDefinitionForPeriod = dimensionalDataDefinitionForYear;
                    }
                    else
                    {
                        // The first exact match is used; any duplicates were already reported
                        // above.
                        dimensionalDataDefinitionForPeriod = dimensionalDataDefinitionsForPeriod[0];
                    }

                    // The same non-zero rules as for constant nodes apply, but to the values
                    // defined for the year or period.
                    if (dimensionalDataDefinitionForPeriod != null)
                    {
                        if (dimensionalDataDefinitionForPeriod.Volume == 0)
                        {
                            Log.ErrorFormat(Resources.WFDNetworkChecker_AreNodesValidForSubstances_The_volume_of_node_0_NodeName_cant_be_0, node.Name);
                            isValid = false;
                        }

                        if (dimensionalDataDefinitionForPeriod.HorizontalSurface == 0)
                        {
                            Log.ErrorFormat(Resources.WFDNetworkChecker_AreNodesValidForSubstances_The_horizontal_surface_of_node_0_NodeName_cant_be_zero, node.Name);
                            isValid = false;
                        }
                    }
                    else
                    {
                        Log.ErrorFormat(Resources.WFDNetworkChecker_AreNodesValidForSubstances_Node__0__doesn_t_contain_any_volume_or_horizontal_surface_for_year__1__period__2_, node.Name, year, period); 
                        isValid = false;                        
                    }
                }

                // Sources are validated per node so that the node name can appear in their error
                // messages.
                foreach (ISource source in node.Sources)
                {
                    isValid &= IsSourceValid(source, year, period,
                                                                                      node.Name);
                }
            }
            return isValid;
        }


        /// <summary>
        /// You can't specify the a source with the same name tho different points on the same node.
        /// </summary>
        /// <param name="network">The network</param>
        /// <returns></returns>
        private static bool CheckForUniqueSourceNamesOnSameNode(IWFDNetwork network)
        {
            bool isValid = true;
            foreach (ISourceNode node in network.SourceNodes)
            {
                // The list is reset for each node, so names only clash within one node. Comparison
                // is on UniqueName with exact, case-sensitive string equality. Every repeat after
                // the first occurrence is logged separately.
                var uniqueSourceNames = new List<string>();
                foreach (ISource source in node.Sources)
                {
                    if (!uniqueSourceNames.Contains(source.UniqueName))
                    {
                        uniqueSourceNames.Add(source.UniqueName);
                    }
                    else
                    {
                        Log.ErrorFormat(Resources.WFDNetworkChecker_CheckForUniqueSourceNamesOnSameNode_Source_0_SourceName_on_node_1_NodeName_is_already_declared, source.UniqueName, node.Name);
                        isValid = false;
                    }
                }
            }
            return isValid;
        }
        /// <summary>
        /// You can't specify the a source with the same name tho different points on the different nodes.
        /// </summary>
        /// <param name="network">The network</param>
        /// <returns></returns>
        private static bool CheckForUniqueSourceNamesOnDifferentNodes(IWFDNetwork network)
        {
            bool isValid = true;
            // Maps a point source name to the first node it was seen on. A later node using that
            // name is reported against this first node.
            var uniqueSourceNamesPoint = new Dictionary<string, string>();
            foreach (ISourceNode node in network.SourceNodes)
            {
                // The first pass compares this node's point sources only against names from
                // earlier nodes, because this node's own names are added in the second pass. A
                // name repeated inside one node is therefore not reported here. Example: with P1
                // on nodes A and B, A records P1 with A, and B then logs P1 as also declared at A.
                // Other sources are ignored.
                foreach (ISource source in node.Sources)
                {
                    if (source is PointSource)
                    {
                        var pointSource = (PointSource)source;
                        if (uniqueSourceNamesPoint.ContainsKey(pointSource.Name))
                        {
                            string nodeName;
                            uniqueSourceNamesPoint.TryGetValue(pointSource.Name, out nodeName);
                            Log.ErrorFormat(Resources.WFDNetworkChecker_CheckForUniqueSourceNamesOnDifferentNodes_A_point_source_can_not_be_defined_on_different_nodes_Source_0_SourceName_on_node_1_NodeName_is_also_declared_at_node_2_NodeName, pointSource.Name, node.Name, nodeName);
                            isValid = false;
                        }
                    }
                }
                // The second pass records names. A key that already exists keeps its first node,
                // so a third node reusing the name is still reported against the first one.
                foreach (ISource source in node.Sources)
                {
                    if (source is PointSource)
                    {
                        var pointSource = (PointSource)source;
                        if (!uniqueSourceNamesPoint.ContainsKey(pointSource.Name))
                        {
                            uniqueSourceNamesPoint.Add(pointSource.Name, node.Name);
                        }
                    }
                }
            }
            return isValid;
        }

        /// <summary>
        /// Check for the uniqueness of the name of a object in a collection
        /// </summary>
        /// <typeparam name="T">Type of the object in the collection</typeparam>
        /// <param name="collection">The colection</param>
        /// <param name="objectName"></param>
        /// <returns>True if the names are unique</returns>
        private static bool CheckForUniqueNames<T>(IEnumerable<T> collection, string objectName) where T : INameable
        {
            bool isValid = true;
            var names = new List<string>();

            // Names are lower-cased before comparison, so "Node1" and "node1" count as duplicates.
            // Each item's Name must not be null. Every duplicate beyond the first is logged.
            foreach (T item in collection)
            {
                if (!names.Contains(item.Name.ToLower()))
                {
                    names.Add(item.Name.ToLower());
                }
                else
                {
                    Log.ErrorFormat(Resources.WFDNetworkChecker_CheckForUniqueNames_The_id_of_each_0_objectName_has_to_be_unique_A_0_objectName_with_id_1_itemName_already_exists, objectName, item.Name);
                    isValid = false;
                }
            }
            return isValid;
        }

        /// <summary>
        /// Validates the source
        /// </summary>
        /// <param name="source">The source</param>
        /// <param name="year"></param>
        /// <param name="period"></param>
        /// <param name="nodeName">The name of the node</param>
        /// <returns>True if the source is valid</returns>
        private static bool IsSourceValid(ISource source, int year, int period, string nodeName)
        {
            bool isValid = true;
            // Here the period is matched exactly, and period 0 is not a wildcard as it is in the
            // other checks. For period 3, a year-wide emission with period 0 does not make the
            // source relevant. For period 0, only year-wide emissions do.
            var yearEmissions =
                source.Emissions.Where(e => e.Period == period && e.Year == year);

            // A source with no emission for this exact year and period is not inspected and counts
            // as valid.
            if (!yearEmissions.Any())
            {
                return true;
            }

            // Check emissions
            foreach (Emission emission in source.Emissions)
            {
                // Check ranges
                isValid = isValid && IsEmissionValid(emission, source.UniqueName, nodeName);
            }
            // Once the source is relevant, every one of its emissions is range-checked, whatever
            // its year or period. The && short-circuits, so after the first invalid emission the
            // rest are skipped and only that one is logged.
            return isValid;
        }

        /// <summary>
        /// Check if the emission is valid
        /// </summary>
        /// <param name="emission">The emission</param>
        /// <param name="sourceName">The name of the source</param>
        /// <param name="nodeName">The name of the node</param>
        /// <returns></returns>
        private static bool IsEmissionValid(Emission emission, string sourceName, string nodeName)
        {
            // A missing substance is reported first and ends the checks on this emission.
            if (emission.Substance == null)
            {
                Log.ErrorFormat(Resources.WFDNetworkChecker_IsEmissionValid_Substance_not_declared_);
                return false;
            }
            // Removal efficiency is a percentage with inclusive bounds: 0 and 100 pass, while -1
            // or 100.5 fail.
            if (emission.RemovalEfficiency < 0 || emission.RemovalEfficiency > 100)
            {
                Log.ErrorFormat(Resources.WFDNetworkChecker_IsEmissionValid_The_0_SubstanceName_emission_on_node_1_NodeName_source_2_SourceName_contains_an_invalid_removal_efficiency_percentage, emission.Substance, nodeName, sourceName);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Does a general check to make sure all the collections are filled and all required fields are available.
        /// </summary>
        /// <param name="network">The network</param>
        /// <param name="sourceEmissionTypes">source emission type</param>
        /// <param name="areaDivisionSubsetPairs">Area division subset pairs</param>
        /// <param name="checkWaterFlowData"></param>
        /// <param name="checkWaterQualityData"></param>
        /// <param name="checkEcologyData"></param>
        /// <param name="measureDefinitions"></param>
        /// <returns>True if it is valid</returns>
        private static bool GeneralCheck(IWFDNetwork network,
                                         IEnumerable<SourceEmissionType> sourceEmissionTypes, Dictionary<AreaDivision, SubSet> areaDivisionSubsetPairs,
                                         bool checkWaterFlowData, bool checkWaterQualityData, bool checkEcologyData, IEnumerable<IMeasureDefinition> measureDefinitions)
        {
            // Runs in stages. Failing one stage returns false before the next, so later checks can
            // rely on the collections checked earlier being filled.
            bool isValid = true;
            #region Check if collections are filled

            // Stage one checks that the collections are non-empty. Empty collections skip the
            // uniqueness checks through the return below.
            if (!network.WFDNodes.Any())
            {
                Log.Error(Resources.WFDNetworkChecker_GeneralCheck_Network_doesn_t_contain_any_nodes);
                isValid = false;
            }

            if (checkWaterFlowData || checkWaterQualityData)
            {
                if (!network.WFDLinks.Any())
                {
                    Log.Error(Resources.WFDNetworkChecker_GeneralCheck_Network_doesn_t_contain_any_links);
                    isValid = false;
                }
            }

            if (!isValid)
            {
                return false;
            }

            // Node names must be unique in every mode, including ecology-only runs.
            isValid &= CheckForUniqueNames(network.WFDNodes, Resources.WFDNetworkChecker_GeneralCheck_node);

            if (checkWaterFlowData || checkWaterQualityData)
            {
                // When no source emission types are passed, their name check is skipped.
                if (sourceEmissionTypes != null)
                {
                    isValid &= CheckForUniqueNames(sourceEmissionTypes, Resources.WFDNetworkChecker_ValidateWFDNetwork_Source_emission_type);
                }

                isValid &= CheckForUniqueNames(network.WFDLinks, Resources.WFDNetworkChecker_GeneralCheck_link);

                isValid &= CheckForUniqueSourceNamesOnDifferentNodes(network);
                // Links can exist without carrying any flow, so the flows are tested separately.
                var flows = network.WFDLinks.SelectMany(l => l.Flows);
                if (!flows.Any())
                {
                    Log.Error(Resources.WFDNetworkChecker_GeneralCheck_No_flows_declared);
                    isValid = false;
                }

                // Despite its name, this holds the first node that has any source, not an
                // emission. It only tests whether some source exists.
                var emissions = network.SourceNodes.FirstOrDefault(n => n.Sources.Count != 0);

                if (emissions == null)
                {
                    Log.Error(Resources.WFDNetworkChecker_GeneralCheck_Network_doesn_t_contain_any_sources);
                    isValid = false;
                }

                // Both emission type checks run here so that all missing types are logged before
                // this stage returns.
                isValid &= CheckForInvalidEmissionTypeOnSources(network, areaDivisionSubsetPairs, checkWaterQualityData);
                isValid &= CheckForInvalidEmissionTypeOnSourceMeasureDefinitions(measureDefinitions, checkWaterQualityData);

                // Stage two ends here. Any failure so far skips the emission-presence check below.
                if (!isValid)
                {
                    return false;
                }

                // Requires at least one node with a source that has at least one emission, of any
                // year or period. The per-period checks narrow this down later.
                var foundEmission = network.SourceNodes.FirstOrDefault(n => n.Sources.Count != 0 && n.Sources.FirstOrDefault(s => s.Emissions.Count != 0) != null);

                if (foundEmission == null)
                {
                    Log.ErrorFormat(Resources.WFDNetworkChecker_GeneralCheck_Network_has_no_emissions);
                    isValid = false;
                }
            }
            // A failed flow or quality stage also prevents the ecology check.
            if (!isValid)
            {
                return false;
            }

            // Ecology data is checked only at network level, since it has no per-period check.
            if (checkEcologyData)
            {
                if (!network.SurfaceWaterUnits.Any())
                {
                    Log.Error(Resources.WFDNetworkChecker_GeneralCheck_Network_doesn_t_contain_any_surface_water_units);
                    isValid = false;
                }
                else
                {
                    // Only units using RegionalKnowledgeRules are inspected. If no unit uses that
                    // method, the sequence is empty and the "no ecological data" error is logged.
                    IEnumerable<SurfaceWaterUnit> waterUnits =
                        network.SurfaceWaterUnits.Where(
                            swu => swu.EcologyCalculationMethod == EcologyCalculationMethod.RegionalKnowledgeRules);

                    // The cast expects such units to hold DecisionTreeData, and indexing [0]
                    // expects at least one component; otherwise an exception is thrown instead of
                    // false being returned. The check passes as soon as one unit's first component
                    // has values.
                    if (waterUnits.FirstOrDefault(
                        n => ((DecisionTreeData)n.EcologicalData).EcologicalFunction.Components[0].Values.Count != 0) == null)
                    {
                        Log.Error(Resources.WFDNetworkChecker_GeneralCheck_Network_doesn_t_contain_any_ecological_data);
                        isValid = false;
                    }
                }
            }
            #endregion
            return isValid;
        }

        /// <summary>
        /// Check for the emission type of the different source definitions.
        /// </summary>
        /// <param name="network">network</param>
        /// <param name="areaDivisionSubsetPairs"></param>
        /// <param name="checkWaterQualityData"></param>
        /// <returns>True if all the source emission types are filled correctly</returns>
        private static bool CheckForInvalidEmissionTypeOnSources(IWFDNetwork network, Dictionary<AreaDivision, SubSet> areaDivisionSubsetPairs, bool checkWaterQualityData)
        {
            // Every network source must have a SourceEmissionType. Point sources are reported with
            // their name, long name and node; other sources only with their node.
            bool valid = true;

            foreach (var node in network.SourceNodes)
            {
                foreach (var source in node.Sources)
                {
                    if (source.SourceEmissionType == null)
                    {                        
                        if(source is PointSource) 
                        {
                            Log.ErrorFormat(Resources.WFDNetworkChecker_CheckForInvalidEmissionTypeOnSources_Emission_type_of_point_source_not_valid, ((PointSource)source).Name, ((PointSource)source).LongName, node.Name);
                        }
                        else
                        {
                            Log.ErrorFormat(Resources.WFDNetworkChecker_CheckForInvalidEmissionTypeOnSources_Emission_type_of_diffuse_source_not_valid, node.Name);
                        }
                        valid = false;
                    }                    
                }
            }
            // Sub-area sources are checked only in water quality runs that supply area division
            // subsets.
            if (areaDivisionSubsetPairs == null || !checkWaterQualityData)
            {
                return valid;
            }
            foreach (KeyValuePair<AreaDivision, SubSet> divisionSubsetPair in areaDivisionSubsetPairs)
            {
                foreach (var subAreaSource in divisionSubsetPair.Value.SubAreaSources)
                {
                    if (subAreaSource.SourceEmissionType == null)
                    {
                        // The error names the sub-area, the subset and the area division, so the
                        // source can be located.
                        Log.ErrorFormat(Resources.WFDNetworkChecker_CheckForInvalidEmissionTypeOnSources_Emission_type_of_sub_area_source_not_valid, subAreaSource.SubArea.Name, divisionSubsetPair.Value.Name, divisionSubsetPair.Key.Name);
                        valid = false;
                    }
                }
            }
            return valid;
        }

        /// <summary>
        /// Check for the emission type of the different measure definitions.
        /// </summary>
        /// <param name="measureDefinitions">The measure definitions</param>
        /// <param name="checkWaterQualityData"></param>
        /// <returns>True if measure definitions are set correctly</returns>
        private static bool CheckForInvalidEmissionTypeOnSourceMeasureDefinitions(IEnumerable<IMeasureDefinition> measureDefinitions, bool checkWaterQualityData)
        {
            // Without measure definitions, or outside quality runs, there is nothing to check.
            if (measureDefinitions == null || !checkWaterQualityData)
            {
                return true;
            }
            bool valid = true;
            // Only source measure definitions carry an emission type; OfType drops all other kinds
            // of measure definitions.
            System.Collections.Generic.IEnumerable<DalreNix.Plugins.WFDExplorer.DataObjects.Measures.SourceMeasures.ISourceMeasureDefinition> sourceMeasureDefinitions =
                measureDefinitions.OfType<DalreNix.Plugins.WFDExplorer.DataObjects.Measures.SourceMeasures.ISourceMeasureDefinition>();

            foreach (var smd in sourceMeasureDefinitions)
            {
                if (smd.SourceEmissionType == null)
                {
                    // Point source measures and other source measures get different messages, but
                    // both fail the check.
                    if(smd is DalreNix.Plugins.WFDExplorer.DataObjects.Measures.SourceMeasures.PointSourceMeasureDefinition) 
                    {
                        Log.ErrorFormat(Resources.WFDNetworkChecker_CheckForInvalidEmissionTypeOnSourceMeasureDefinitions_Emission_type_of_point_source_invalid, smd.Name);
                    }
                    else
                    {
                        Log.ErrorFormat(Resources.WFDNetworkChecker_CheckForInvalidEmissionTypeOnSourceMeasureDefinitions_Emission_type_of_diffuse_source_invalid, smd.Name);
                    }                    
                    valid = false;
                }
            }

            return valid;
        }

        /// <summary>
        /// Gets periods from the network
        /// </summary>
        /// <param name="network">The network</param>
        /// <returns>The periods</returns>
        private static IEnumerable<Period> GetUsedPeriods(IWFDNetwork network)
        {
            // Periods are keyed by number plus start year. Each distinct pair is added once, with
            // flows first and then emissions.
            var periods = new List<Period>();

            foreach (IWFDLink link in network.WFDLinks)
            {
                // The query is lazy: the Any test runs for each flow while periods grows inside
                // the loop. A year and period already seen, in this link or an earlier one, is
                // therefore skipped. For example, flows (2010, 1), (2010, 1) and (2010, 0) yield
                // two periods.
                var flowExplained = from flow in link.Flows
                                    where !periods.Any(p=> p.Number == flow.Period && p.StartTime.Year == flow.Year)
                                    select flow;

                foreach (var flow in flowExplained)
                {
                    // Years outside 1900 to 2100 are logged and skipped, and no period is created
                    // for them. The bounds are inclusive, so 1900 and 2100 are kept.
                    if (flow.Year > 2100 || flow.Year < 1900)
                    {
                        Log.ErrorFormat("Link {0} has a flow with an invalid year.", link.Name);
                        continue;
                    }
                    var period = new Period() { Number = flow.Period };
                    // The duplicate test reads StartTime.Year, so it depends on this call giving
                    // the period its year.
                    period.SetPeriodYear(flow.Year);
                    periods.Add(period);
                }                
            }

            // Emissions add only periods not already found from flows, using the same lazy
            // duplicate test. Their years are not range-checked.
            var emissions = from sn in network.SourceNodes
                            from s in sn.Sources
                            from e in s.Emissions
                            where !periods.Any(p => p.Number == e.Period && p.StartTime.Year == e.Year)
                            select e;

            foreach (var emission in emissions)
            {
                var period = new Period() { Number = emission.Period };
                period.SetPeriodYear(emission.Year);
                periods.Add(period);
            }

            // The list may be empty when the network has no flows or emissions; the full validator
            // then fails flow and quality runs.
            return periods;
        }
    }
}
