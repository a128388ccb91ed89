/*
 * Reads delimited text files row by row and applies each row to a water network or project:
 * emissions on diffuse and point sources, new point sources, links between nodes, flows on links,
 * per-node volume and surface, and ecological variable values. Each public import resets the
 * shared error counter, builds name lookups from the current model, then hands a row handler to
 * ParseFile, which turns each row into an imported object through a Parse method and passes every
 * non-null result on. Handlers reject a bad row by logging and returning, so the rest of the file
 * still imports. Missing substances and emission types are created on the fly and added to the
 * lookups so later rows reuse them. ImportEcologicalVariables reads the whole file first and then
 * applies it column by column.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Data;
using ObraZo.Utils.Editing;
using ObraZo.Utils.Reflection;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.DecisionTrees;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Branches;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.DataObjects.SubstancesAndProcesses;
using DalreNix.Plugins.WFDExplorer.EditActions;
using DalreNix.Plugins.WFDExplorer.Extensions;
using DalreNix.Plugins.WFDExplorer.Importers.DataObjects;
using DalreNix.Plugins.WFDExplorer.Properties;
using DalreNix.Plugins.WFDExplorer.Services;
using log4net;
using GeoAPI.Extensions.Networks;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.Importers
{
    /// <summary>
    /// All members are static, so the row handlers share state only through the lookups captured in
    /// each import call and the class-wide logCounter.
    /// </summary>
    public class NetworkImporter
    {
        /// <summary>
        /// Used directly for warnings, info messages and the errors in GetSourceNodeById and the
        /// empty-network checks; those calls bypass the cap in LogErrorFormat.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof (NetworkImporter));
        /// <summary>
        /// Shared by every import; each public import sets it back to 0 before handling rows, so
        /// the cap applies per import run.
        /// </summary>
        private static int logCounter = 0;

        /// <summary>
        /// Caps error output per import: messages 1 to 99 are logged, the 100th is replaced by a
        /// single notice, and later ones are dropped. With 250 bad rows, the log gets 99 errors and
        /// one notice.
        /// </summary>
        private static void LogErrorFormat(string format, params object[] args)
        {
            logCounter++;
            if (logCounter < 100)
            {
                Log.ErrorFormat(format, args);
            }
            else if(logCounter == 100)
            {
                Log.ErrorFormat("Too many error messages (>100), stopped logging for this specific import");
            }
        }

        #region public import functions

        /// <summary>
        /// Each accepted row adds one Emission to the diffuse source of the named node that has the
        /// row's emission type, creating that diffuse source when the node has none yet. The
        /// duplicate check for the same year, period and substance only runs when the diffuse
        /// source already existed, since a new one is empty.
        /// </summary>
        public static void ImportEmissionsDiffuseSources(string fileName, IWFDProject project, Action<int> setProgress)
        {
            if (project == null) throw new ArgumentNullException("project");

            logCounter = 0;

            // Grouping before ToDictionary lets node names that differ only in case coexist; the
            // first such node wins, and keys are lower-case so row lookups ignore case.
            var nodeNameDictionary = project.WFDNetwork.WFDNodes.GroupBy(n => n.Name.ToLower()).ToDictionary(g => g.Key, g => g.First());
            // Built without grouping, so two emission types whose names differ only in case make
            // ToDictionary throw before any row is read.
            var sourceEmissionTypesLookup = project.SourceEmissionTypes.ToDictionary(set => set.Name.ToLower(), set => set);
            // Rows for this substance are checked against existing inflows instead of existing
            // emissions.
            var waterSubstance = project.KnowledgeBaseModel.WaterSubstance;
            // Knowledge base substances and user-defined ones share one lower-cased key space; a
            // name present in both, in any case, makes ToDictionary throw.
            var substancesLookup = project.KnowledgeBaseModel.GetAllSubstances(true).Concat(project.UserDefinedSubstances.OfType<ISubstance>()).ToDictionary(
                s => s.Name.ToLower(), s => s);

            // The handler mutates the captured lookups and the project, so rows are processed in
            // file order and earlier rows affect later ones.
            Action<ImportedEmissionDiffuseSource> handleImportedItem = importedEmission =>
            {
                //Check if the emissionType exists
                if (string.IsNullOrEmpty(importedEmission.EmissionTypeId) || importedEmission.EmissionTypeId == " ")
                {
                    // A value of exactly one space is treated as missing too; longer runs of
                    // spaces pass this check.
                    LogErrorFormat(Resources.NetworkImporter_Emission_type_null_or_empty);
                    return;
                }

                // Lower-casing the key makes the emission type match case-insensitively.
                var sourceEmissionTypeKey = importedEmission.EmissionTypeId.ToLower();
                var sourceEmissionType = sourceEmissionTypesLookup.ContainsKey(sourceEmissionTypeKey) ? sourceEmissionTypesLookup[sourceEmissionTypeKey] : null;
                if (sourceEmissionType == null)
                {
                    // Created before the substance and node checks, so a row rejected further down
                    // still leaves the new emission type in the project.
                    sourceEmissionType = CreateSourceEmissionType(project, importedEmission.EmissionTypeId);
                    // Adding it to the lookup makes later rows with the same type, in any case,
                    // reuse this instance instead of creating another.
                    sourceEmissionTypesLookup.Add(sourceEmissionTypeKey, sourceEmissionType);
                }

                //Check if substances exists
                if (string.IsNullOrEmpty(importedEmission.VariableId))
                {
                    LogErrorFormat(Resources.Importer_ImportEmissions_No_substance_id_specified);
                    return;
                }

                //Replace space by underscore
                var originalVariableId = importedEmission.VariableId;
                // The imported object itself is changed, so the duplicate checks and the substance
                // lookup below all use the normalized name.
                importedEmission.VariableId = importedEmission.VariableId.Replace(' ', '_');

                //Check if substance name is not too long
                if (importedEmission.VariableId.Length > 20)
                {
                    // Example: "Total nitrogen load summer" becomes "Total_nitrogen_load_summer"
                    // and is then cut to the 20 characters "Total_nitrogen_load_".
                    importedEmission.VariableId = importedEmission.VariableId.Substring(0, 20);
                }

                // Compared with the untouched value so the warning fires for either kind of
                // change, replacement or truncation.
                if (originalVariableId != importedEmission.VariableId)
                {
                    Log.WarnFormat("Name of substance '{0}' is changed to '{1}' during import", originalVariableId, importedEmission.VariableId);
                }

                // Looked up only after normalization, so a row "total nitrogen" matches an
                // existing substance named "Total_Nitrogen".
                var substanceKey = importedEmission.VariableId.ToLower();
                var substance = substancesLookup.ContainsKey(substanceKey) ? substancesLookup[substanceKey] : null;
                if (substance == null)
                {
                    // New substances go into project.UserDefinedSubstances through
                    // CreateSubstance, and the lookup entry stops a second creation for the same
                    // name.
                    substance = CreateSubstance(project, importedEmission.VariableId);
                    substancesLookup.Add(substanceKey, substance);
                }

                // Node ids match case-insensitively through the lower-cased dictionary keys.
                var nodeKey = importedEmission.NodeId.ToLower();
                var node = nodeNameDictionary.ContainsKey(nodeKey) ? nodeNameDictionary[nodeKey] : null;
                if(node == null)
                {
                    LogErrorFormat(Resources.NetworkImporter_Node_not_found_in_network, importedEmission.NodeId);
                    return;
                }

                // Only source nodes can carry diffuse sources; other node types are rejected with
                // their own message.
                var diffuseSourcePossibleSource = node as ISourceNode;
                if(diffuseSourcePossibleSource == null)
                {
                    LogErrorFormat(Resources.NetworkImporter_Node_is_of_the_wrong_type, importedEmission.NodeId);
                    return;
                }
                
                // At most one diffuse source per emission type is reused here; the comparison is
                // by ==, and the lookup always hands back the same instance stored in the project,
                // so repeated rows land on the same diffuse source.
                var diffuseSource = diffuseSourcePossibleSource.DiffuseSources.FirstOrDefault(s => s.SourceEmissionType == sourceEmissionType);
                if (diffuseSource == null)
                {
                    diffuseSource = new DiffuseSource
                                    {
                                        SourceEmissionType = sourceEmissionType,
                                    };
                    diffuseSourcePossibleSource.Add(diffuseSource);
                }
                else
                {
                    // The water substance is recognised by name ignoring case, so a row "WATER" is
                    // checked as an inflow.
                    if (importedEmission.VariableId.Equals(waterSubstance.Name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        //Check if for the given node, year and period an in flow is defined
                        var flowsForYear = diffuseSource.GetInFlowsBy(importedEmission.Year, importedEmission.Period, waterSubstance);
                        // Any existing inflow for this year and period blocks the row, whatever
                        // its value.
                        if (flowsForYear.Any())
                        {
                            LogErrorFormat(Resources.NetworkImporter_ImportEmissionsDiffuseSources_Node_0_NodeName_has_already_got_a_flow_1_VariableId_defined_for_year_2_Year_period_3_Period, diffuseSourcePossibleSource.Name, importedEmission.VariableId, importedEmission.Year, importedEmission.Period);
                            return;
                        }
                    }
                    else
                    {
                        //Check if for the given node, year and period an emission is defined
                        var emissionsForYear = diffuseSource.GetEmissionsBy(importedEmission.Year, importedEmission.Period, importedEmission.VariableId);
                        // Any existing emission of this substance for this year and period blocks
                        // the row, so a file cannot hold two values for the same key.
                        if (emissionsForYear.Any())
                        {
                            LogErrorFormat(Resources.NetworkImporter_ImportEmissionsDiffuseSources_Node_0_NodeName_has_already_got_a_substance_1_VariableId_defined_for_year_2_Year_period_3_Period, diffuseSourcePossibleSource.Name, importedEmission.VariableId, importedEmission.Year, importedEmission.Period);
                            return;
                        }
                    }
                }


                //Save the emissions
                diffuseSource.Add(new Emission
                                       {
                                           Substance = substance.Name,
                                           Value = importedEmission.Value,
                                           RemovalEfficiency = importedEmission.RemovalEfficiency,
                                           Period = importedEmission.Period,
                                           Year = importedEmission.Year
                                       });
            };

            // Both flags true switch event bubbling off for the whole parse; ParseFile turns it
            // back on afterwards.
            ParseFile(fileName, ParseEmissionsDiffuseSource, handleImportedItem, setProgress, true, true);
        }

        /// <summary>
        /// Point sources are matched by SourceId across all source nodes, ignoring case. A point
        /// source carries one emission type, so several same-named point sources can exist, one per
        /// type; the row goes to the one whose type matches.
        /// </summary>
        public static void ImportEmissionsPointSources(string fileName, IWFDProject project, Action<int> setProgress)
        {
            if (project == null) throw new ArgumentNullException("project");

            logCounter = 0;

            // A materialized list, so point sources created while importing are appended and found
            // by later rows.
            var allPointSources = project.WFDNetwork.SourceNodes.SelectMany(sn => sn.PointSources).ToList();
            var sourceEmissionTypesLookup = project.SourceEmissionTypes.ToDictionary(set => set.Name.ToLower(), set => set);
            var waterSubstance = project.KnowledgeBaseModel.WaterSubstance;
            var substancesLookup = project.KnowledgeBaseModel.GetAllSubstances(true).Concat(project.UserDefinedSubstances.OfType<ISubstance>()).ToDictionary(
                s => s.Name.ToLower(), s => s);

            Action<ImportedEmissionPointSource> handleImportedItem = importedEmission =>
            {
                //Check if the emissionType is exists
                if (string.IsNullOrEmpty(importedEmission.EmissionTypeId) || importedEmission.EmissionTypeId == " ")
                {
                    LogErrorFormat(Resources.NetworkImporter_Emission_type_null_or_empty);
                    return;
                }

                var sourceEmissionTypeKey = importedEmission.EmissionTypeId.ToLower();
                var sourceEmissionType = sourceEmissionTypesLookup.ContainsKey(sourceEmissionTypeKey) ? sourceEmissionTypesLookup[sourceEmissionTypeKey] : null;

                if (sourceEmissionType == null)
                {
                    sourceEmissionType = CreateSourceEmissionType(project, importedEmission.EmissionTypeId);
                    sourceEmissionTypesLookup.Add(sourceEmissionTypeKey, sourceEmissionType);
                }

                //Check if substances exists
                if (string.IsNullOrEmpty(importedEmission.VariableId))
                {
                    // Unlike the diffuse importer, a renamed substance is not logged here; the
                    // name is still normalized the same way.
                    LogErrorFormat(Resources.Importer_ImportEmissions_No_substance_id_specified);
                    return;
                }

                //Replace space by underscore
                importedEmission.VariableId = importedEmission.VariableId.Replace(' ', '_');

                //Check if substance name is not too long
                if (importedEmission.VariableId.Length > 20)
                {
                    importedEmission.VariableId = importedEmission.VariableId.Substring(0, 20);
                }

                var substanceKey = importedEmission.VariableId.ToLower();
                var substance = substancesLookup.ContainsKey(substanceKey) ? substancesLookup[substanceKey] : null;
                
                if (substance == null)
                {
                    substance = CreateSubstance(project, importedEmission.VariableId);
                    substancesLookup.Add(substanceKey, substance);
                }

                // Finds any point source with this name, whatever its type, only to prove the
                // source exists.
                var pointSource = GetItemByName(allPointSources, importedEmission.SourceId);

                if (pointSource == null)
                {
                    LogErrorFormat(Resources.NetworkImporter_ImportEmissionsPointSources_Source_0_SourceId_not_found, importedEmission.SourceId);
                    return;
                }
                
                // Narrows to the same-named point source that already has the row's emission type.
                var pointSourceForSet = GetItemByName(allPointSources, importedEmission.SourceId, s => s.SourceEmissionType == sourceEmissionType);
                if (pointSourceForSet == null)
                {
                    // A named point source without emissions takes over the row's type. Example:
                    // P1 created with default type industry receives a sewage row and becomes
                    // sewage; a later industry row for P1 finds no match and, since P1 now has
                    // emissions, gets a second P1.
                    if (!pointSource.Emissions.Any())
                    {
                        pointSource.SourceEmissionType = sourceEmissionType;
                        pointSourceForSet = pointSource;
                    }
                    else
                    {
                        //Create another point source with the same name
                        pointSourceForSet = new PointSource
                         {
                             Name = pointSource.Name,
                             LongName = pointSource.LongName,
                             SourceEmissionType = sourceEmissionType
                         };
                        // Recorded in the list so a later row with the same name and type reuses
                        // this copy instead of making another.
                        allPointSources.Add(pointSourceForSet);

                        //Add the point source to the network
                        var sourceNode = FindNodeByPointSource(project.WFDNetwork, pointSource);
                        sourceNode.Add(pointSourceForSet);
                    }
                }

                // Same routing as for diffuse sources: water rows are checked as inflows, all
                // others as emissions of the named substance.
                if (importedEmission.VariableId.Equals(waterSubstance.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    //Check if for the given node, year and period an in flow is defined
                    var flowsForYear = pointSourceForSet.GetInFlowsBy(importedEmission.Year, importedEmission.Period, waterSubstance);
                    if (flowsForYear.Any())
                    {
                        LogErrorFormat(Resources.NetworkImporter_ImportEmissionsPointSources_Source_0_SourceName_has_already_got_a_flow_1_VariableId_defined_for_year_2_Year_period_3_Period, pointSourceForSet.Name, importedEmission.VariableId, importedEmission.Year, importedEmission.Period);
                        return;
                    }
                }
                else
                {
                    //Check if for the given node, year and period an emmission is defined
                    var emissionsForYear = pointSourceForSet.GetEmissionsBy(importedEmission.Year, importedEmission.Period, importedEmission.VariableId);
                    if (emissionsForYear.Any())
                    {
                        LogErrorFormat(Resources.NetworkImporter_ImportEmissionsPointSources_Source_0_Sourcename_has_already_got_a_substance_1_VariableId_defined_for_year_2_Year_period_3_Period, pointSourceForSet.Name, importedEmission.VariableId, importedEmission.Year, importedEmission.Period);
                        return;
                    }
                }

                //Save the emissions
                pointSourceForSet.Add(new Emission
                {
                    Substance = substance.Name,
                    Value = importedEmission.Value,
                    RemovalEfficiency = importedEmission.RemovalEfficiency,
                    Period = importedEmission.Period,
                    Year = importedEmission.Year
                });
            };

            // Bubbling is switched off while parsing, as in the diffuse import.
            ParseFile(fileName, ParseEmissionsPointSource, handleImportedItem, setProgress, true, true);
        }

        /// <summary>
        /// Each accepted row creates one new point source on a source node. Emission types are
        /// looked up in, and created into, the collection passed in rather than a project.
        /// </summary>
        public static void ImportPointSources(string fileName, IWFDNetwork network, ICollection<SourceEmissionType> sourceEmissionTypes, Action<int> setProgress)
        {
            if (network == null) throw new ArgumentNullException("network");

            logCounter = 0;

            // New sources are added to this list as well, so duplicate ids within the same file
            // are caught too.
            var allPointSources = network.SourceNodes.SelectMany(sn => sn.PointSources).ToList();
            var allNodes = network.WFDNodes.GroupBy(n => n.Name.ToLower()).ToDictionary(g => g.Key, g => g.First());

            Action<ImportedPointSource> handleImportedItem = importedPointSource =>
            {
                //Check if the source emissionType is given
                if (string.IsNullOrEmpty(importedPointSource.DefaultEmissionTypeId) || importedPointSource.DefaultEmissionTypeId == " ")
                {
                    LogErrorFormat(Resources.NetworkImporter_Emission_type_null_or_empty);
                    return;
                }

                //Add point source to node
                var sourceNode = GetSourceNodeById(importedPointSource.NodeId.ToLower(), allNodes);
                if (sourceNode == null)
                {
                    return;
                }

                //check if source already exists
                var pointSource = GetItemByName(allPointSources, importedPointSource.SourceId);
                // Ids are compared ignoring case, so "ps1" is rejected when "PS1" already exists
                // anywhere in the network.
                if (pointSource != null)
                {
                    LogErrorFormat(Resources.NetworkImporter_ImportPointSources_Source_0_SourceName_is_already_defined, pointSource.Name);
                    return;
                }

                // Linear case-insensitive search; a type created here is added to the collection,
                // so later rows find it.
                var emissionType = GetItemByName(sourceEmissionTypes, importedPointSource.DefaultEmissionTypeId);
                if (emissionType == null)
                {
                    //Create the source emissionType
                    emissionType = new SourceEmissionType
                                   {
                                       Name = importedPointSource.DefaultEmissionTypeId,
                                       Description = importedPointSource.DefaultEmissionTypeId
                                   };
                    sourceEmissionTypes.Add(emissionType);
                }

                pointSource = new PointSource
                {
                    Name = importedPointSource.SourceId,
                    LongName = importedPointSource.SourceName,
                    SourceEmissionType = emissionType
                };

                // The point source is put both on the node and in the lookup list, keeping the
                // duplicate check in step with the network.
                sourceNode.Add(pointSource);
                allPointSources.Add(pointSource);
            };

            // Bubbling is switched off while parsing.
            ParseFile(fileName, ParsePointSource, handleImportedItem, setProgress, true, true);
        }

        /// <summary>
        /// Creates straight links between existing nodes, all inside a single network edit action
        /// opened before parsing and closed after it.
        /// </summary>
        public static void ImportLinks(string fileName, IWFDNetwork network, Action<int> setProgress)
        {
            if (network == null) throw new ArgumentNullException("network");

            // Returns before logCounter is reset, since no row is read.
            if (network.WFDNodes == null || !network.WFDNodes.Any())
            {
                Log.Error(Resources.NetworkImporter_ImportLinks_No_nodes_found_in_the_network_No_links_will_be_added);
                return;
            }

            logCounter = 0;

            //Index the nodes by name
            var nodeNameDictionary = network.WFDNodes.GroupBy(n => n.Name.ToLower()).ToDictionary(g => g.Key, g => g.First());

            //Create a dictionary with from-to to localize existing links
            var linkDictionary = network.WFDLinks.ToDictionary(l => l.Source.Name + "," + l.Target.Name);

            Action<ImportedLink> handleImportedItem = importedLink =>
            {
                //Localize nodes
                var fromNode = nodeNameDictionary.Keys.Contains(importedLink.FromNodeId.ToLower()) ? nodeNameDictionary[importedLink.FromNodeId.ToLower()] : null;
                var toNode = nodeNameDictionary.Keys.Contains(importedLink.ToNodeId.ToLower()) ? nodeNameDictionary[importedLink.ToNodeId.ToLower()] : null;

                //Check if from node exists, to node exists, the from-node and to-node are defined and the link (from-to or to-from) is not existing
                if (fromNode == null || toNode == null || fromNode.Geometry == null || toNode.Geometry == null || fromNode == toNode ||
                    linkDictionary.ContainsKey(fromNode.Name + "," + toNode.Name) || linkDictionary.ContainsKey(toNode.Name + "," + fromNode.Name))
                {
                    LogErrorFormat(Resources.NetworkImporter_ImportLinks_Couldnt_import_link_0_LinkId, importedLink.LinkId);
                    return;
                }
                
                //Create the link
                var link = new WFDLink(importedLink.LinkId, fromNode, toNode, 0)
                           {
                               Tag = string.IsNullOrEmpty(importedLink.Tag) ? Resources.Default_tag_for_nodes_and_links : importedLink.Tag,
                               Geometry = new NetTopologySuite.Geometries.LineString(new[] {fromNode.Geometry.Coordinate, toNode.Geometry.Coordinate})
                           };

                network.Add(link);
                // Recorded so later rows for the same pair, in either direction, are rejected.
                linkDictionary[link.Source.Name + "," + link.Target.Name] = link;
            };

            //Create an edit action for the command
            network.BeginEdit(new WFDNetworkEditAction("Importing wfd links", WFDNetworkEditActionType.Links));
            // Collection bubbling is not disabled here, so BubblingEnabled evaluates to !true ||
            // !false, which is true, and events stay on during this import.
            ParseFile(fileName, ParseLink, handleImportedItem, setProgress, false, true);
            network.EndEdit();
        }

        /// <summary>
        /// Adds flows to links found by name, ignoring case.
        /// </summary>
        public static void ImportInternalFlows(string fileName, IWFDNetwork network, Action<int> setProgress)
        {
            logCounter = 0;

            // The first link wins among names that differ only in case.
            var linkDictionary = network.WFDLinks.GroupBy(l => l.Name.ToLower()).ToDictionary(g => g.Key, g => g.First());

            Action<ImportedInternalFlow> handleImportedItem = internalFlow =>
            {
                IWFDLink link;
                // TryGetValue leaves link null when the name is missing, which the check below
                // reports.
                linkDictionary.TryGetValue(internalFlow.LinkId.ToLower(), out link);

                //Check if link exists
                if (link == null)
                {
                    LogErrorFormat(Resources.NetworkImporter_ImportInternalFlows_Link_0_LinkId_not_found_in_network, internalFlow.LinkId);
                    return;
                }

                //Check if internal flow exists for specific node, year and period
                if (link.Flows.Count != 0 && link.Flows.FirstOrDefault(f => f.Value == internalFlow.Flow && f.Year == internalFlow.Year && f.Period == internalFlow.Period && f.IsPercentage == (internalFlow.FlowType == "R")) != null)
                {
                    // FlowType "R", exact and upper case, marks a percentage; any other value is
                    // treated as an absolute flow, which picks the m3/s message.
                    LogErrorFormat((internalFlow.FlowType == "R") ? Resources.NetworkImporter_ImportInternalFlows_Flow_on_link_0_LinkId_with_1_Flow_percent_for_period_2_Period_in_year_3_Year_is_already_defined : Resources.NetworkImporter_ImportInternalFlows_Flow_on_link_0_LinkId_with_1_Flow_m3_s_for_period_2_Period_in_year_3_Year_is_already_defined, 
                        internalFlow.LinkId, internalFlow.Flow, internalFlow.Period, internalFlow.Year);
                    return;
                }

                //Add a flow to the link
                link.Add(new Flow
                         {
                             IsPercentage = internalFlow.FlowType == "R",
                             Value = internalFlow.Flow,
                             Period = internalFlow.Period,
                             Year = internalFlow.Year
                         });
            };

            // Bubbling is switched off while parsing.
            ParseFile(fileName, ParseInternalFlow, handleImportedItem, setProgress, true, true);
        }

        /// <summary>
        /// Adds one volume and surface definition per source node for each year and period.
        /// </summary>
        public static void ImportDimensionalDataDefinitions(string fileName, IWFDNetwork network, Action<int> setProgress)
        {
            if (network == null) throw new ArgumentNullException("network");
            // An empty or missing node collection stops the import before logCounter is reset.
            if (network.WFDNodes == null || !network.WFDNodes.Any())
            {
                Log.Error(Resources.NetworkImporter_ImportDimensionalDataDefinitions_No_nodes_found_in_the_network_No_dimensional_data_will_be_added);
                return;
            }

            logCounter = 0;

            var allNodes = network.WFDNodes.GroupBy(n => n.Name.ToLower()).ToDictionary(g => g.Key, g => g.First());

            Action<ImportedDimensionalDataDefinition> handleImportedItem =
                importedDimensionalDataDefinition =>
                    {
                        //Add definition to node
                        var sourceNode = GetSourceNodeById(importedDimensionalDataDefinition.NodeId.ToLower(), allNodes);
                        if (sourceNode == null)
                        {
                            return;
                        }

                        // Year and period together form the key; any existing definition for that
                        // key blocks the row, whatever its values.
                        if (sourceNode.DimensionalDataDefinitions.Any(ddd => ddd.Year == importedDimensionalDataDefinition.Year && ddd.Period == importedDimensionalDataDefinition.Period))
                        {
                            LogErrorFormat(Resources.NetworkImporter_ImportDimensionalDataDefinitions_Dimensional_data_definition_on_node_0_for_period_1_in_year_2_is_already_defined, importedDimensionalDataDefinition.NodeId, importedDimensionalDataDefinition.Period, importedDimensionalDataDefinition.Year);
                            return;
                        }

                        // Importing any definition switches the node to time-dependent data.
                        if (sourceNode.DimensionalDataType != DimensionalDataType.TimeDependent)
                        {
                            sourceNode.DimensionalDataType = DimensionalDataType.TimeDependent;
                        }
                        sourceNode.DimensionalDataDefinitions.Add(
                            new DimensionalDataDefinition
                            {
                                Year = importedDimensionalDataDefinition.Year,
                                Period = importedDimensionalDataDefinition.Period,
                                Volume = importedDimensionalDataDefinition.Volume,
                                HorizontalSurface = importedDimensionalDataDefinition.HorizontalSurface
                            });
                    };

            // Bubbling is switched off while parsing.
            ParseFile(fileName, ParseDimensionalDataDefinition, handleImportedItem, setProgress, true, true);
        }

        /// <summary>
        /// Reads the whole file into one object per variable column, then writes each value into
        /// the decision-tree function of the named surface water unit. Progress advances per
        /// variable, not per row.
        /// </summary>
        public static void ImportEcologicalVariables(string fileName, IWFDNetwork wfdNetwork, IKnowledgeBaseModel knowledgeBaseModel, Action<int> setProgress)
        {
            logCounter = 0;

            // AddImportedEcologicalVariables is called for every row and builds the variable list
            // from the header and the value rows.
            var importedVariables = ImporterHelper.ReadCsvFile<ImportedEcologicalVariable>(fileName, AddImportedEcologicalVariables, Log, true);

            // A file with no variables returns without reporting any progress.
            if(importedVariables.Count == 0) return;

            // Surface water units are matched case-insensitively; two units whose names differ
            // only in case make ToDictionary throw.
            var nodesDictionary = wfdNetwork.SurfaceWaterUnits.ToDictionary(swu => swu.Name.ToLower());
            // Unlike node ids, variable names from the header must match the knowledge base names
            // exactly, case included.
            var supportedVariables = knowledgeBaseModel.SupportedControlVariables.ToDictionary(scv => scv.Name);

            var stepValue = 0;

            foreach (var importedVariable in importedVariables)
            {
                // Computed before the step is counted; with 4 variables this reports 0, 25, 50 and
                // 75, and 100 after the loop.
                var progressValue = Convert.ToInt32(((double) stepValue)/importedVariables.Count*100);
                SetProgress(setProgress, progressValue);

                stepValue++;

                //Group by node
                var groupedByNode = importedVariable.VariableValues.GroupBy(iev => iev.NodeId);

                foreach (var variableValuesForNode in groupedByNode)
                {
                    SurfaceWaterUnit surfaceWaterUnit;
                    if (!nodesDictionary.TryGetValue(variableValuesForNode.Key.ToLower(), out surfaceWaterUnit))
                    {
                        LogErrorFormat(Resources.NetworkImporter_ImportEcologicalVariables_Node_0_NodeId_could_not_be_found_in_the_network, variableValuesForNode.Key);
                    }
                    else if (surfaceWaterUnit.EcologyCalculationMethod != EcologyCalculationMethod.RegionalKnowledgeRules)
                    {
                        // Only units using RegionalKnowledgeRules accept values; others are
                        // reported once per node group.
                        LogErrorFormat(Resources.NetworkImporter_ImportEcologicalVariables_Node_has_wrong_calculation_method, variableValuesForNode.Key);
                    }
                    else
                    {
                        IEcologicalVariable supportedVariable;
                        if (!supportedVariables.TryGetValue(importedVariable.VariableName, out supportedVariable))
                        {
                            // Logged once for every valid node group, so an unknown variable can
                            // produce several identical messages.
                            LogErrorFormat(Resources.NetworkImporter_ImportEcologicalVariables_Couldnt_find_imported_variable_0_VariableName, importedVariable.VariableName);
                        }
                        else
                        {
                            // The cast throws if a unit with this calculation method holds
                            // ecological data of another type.
                            var function = ((DecisionTreeData) surfaceWaterUnit.EcologicalData).EcologicalFunction;
                            foreach (var importedEcologicalVariableValue in variableValuesForNode)
                            {
                                //The function automtically creates new variables if necessary
                                function[importedEcologicalVariableValue.Year, supportedVariable] = importedEcologicalVariableValue.Value;
                            }
                        }
                    }
                }
            }
            SetProgress(setProgress, 100);
        }

        #endregion

        #region private import functions

        /// <summary>
        /// Ignores a null callback and any value outside 0 to 100, so callers can pass progress
        /// values unchecked.
        /// </summary>
        private static void SetProgress(Action<int> setProgress, int value)
        {
            if(setProgress == null || value < 0 || value > 100)
            {
                return;
            }
            setProgress.Invoke(value);
        }

        /// <summary>
        /// The row callback runs the parse method, skips rows it returns null for, passes valid
        /// items to the handler, and reports progress. The finally block sets bubbling back to true
        /// even when parsing or a handler throws.
        /// </summary>
        private static void ParseFile<T>(string fileName, Func<string[], T> parseMethod, Action<T> handleImportedItem, Action<int> setProgress, bool disableCollectionChangeBubbling, bool disablePropertyChangeBubbling) where T:class
        {
            try
            {
                //Disable setProperty change bubbling when parsing a file
                EventSettings.BubblingEnabled = !disablePropertyChangeBubbling || !disableCollectionChangeBubbling;

                //Report initial setProgress
                SetProgress(setProgress, 0);
                // Captured by the callback so progress is only reported when the whole percentage
                // rises.
                var lastPercentage = 0;
                // Rows that fail to parse return before the progress step, so progress only moves
                // on parsed rows.
                Action<string[], float> progressFunction = (rowItems, progress) =>
                {
                    //Call the parse method
                    var importedItem = parseMethod(rowItems);
                    if (importedItem == null)
                    {
                        return;
                    }

                    //Call the handle import file for each valid imported item
                    handleImportedItem(importedItem);

                    //Report progress
                    var percentage = (int)(progress * 100);
                    // A fraction of 0.3749 gives 37; a following 0.3752 also gives 37 and is not
                    // reported again.
                    if (percentage > lastPercentage)
                    {
                        SetProgress(setProgress, percentage);
                        lastPercentage = percentage;
                    }
                };

                //Call the importerHelperMethods
                ImporterHelper.ProcessCsvFile(fileName, progressFunction, Log, false);
                // Reports completion even when no row raised the percentage.
                SetProgress(setProgress, 100);
            }
            finally
            {
                //Enable setProperty change bubbling
                EventSettings.BubblingEnabled = true;
            }
        }

        /// <summary>
        /// A linear search returning the first item whose name matches ignoring case and, when
        /// given, also passes the extra check.
        /// </summary>
        private static T GetItemByName<T>(IEnumerable<T> collection, string name, Func<T, bool> additionalCheckFunction = null) where T : class, INameable
        {
            return additionalCheckFunction == null ? 
                collection.FirstOrDefault(s => s.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase)) :
                collection.FirstOrDefault(s => s.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase) && additionalCheckFunction(s));
        }

        /// <summary>
        /// Builds a substance with fixed default units and coefficients, adds it to the project's
        /// user-defined substances and logs an info message.
        /// </summary>
        private static ISubstance CreateSubstance(IWFDProject project, string substanceName)
        {
            var substance = new Substance
                                    {
                                        Name = substanceName,
                                        DisplayName = substanceName,
                                        Description = string.Format(Resources.Importer_ImportEmissions_Substance_created_during_import, substanceName),
                                        Unit = "mg/l",
                                        WasteLoadUnit = "g/s",
                                        UseDecay = false,
                                        Decay = 0,
                                        TemperatureCoefficient = 1.047f,
                                        ReferenceConcentration = 1,
                                    };
            project.UserDefinedSubstances.Add(substance);
            Log.InfoFormat(Resources.Importer_ImportEmissions_Substance_With_VariableId_is_automatically_added, substanceName);

            return substance;
        }

        /// <summary>
        /// Uses the name as description too, adds the type to the project and logs an info message.
        /// </summary>
        private static SourceEmissionType CreateSourceEmissionType(IWFDProject project, string sourceEmissionTypeName)
        {
            var sourceEmissionType = new SourceEmissionType
                                         {
                                             Name = sourceEmissionTypeName,
                                             Description = sourceEmissionTypeName
                                         };
            project.SourceEmissionTypes.Add(sourceEmissionType);
            Log.InfoFormat(Resources.NetworkImporter_CreateSourceEmissionType_An_emission_type_is_automatically_added, sourceEmissionTypeName);
            return sourceEmissionType;
        }

        /// <summary>
        /// Expects a lower-case key and logs its errors directly, so these messages are not capped
        /// by LogErrorFormat.
        /// </summary>
        private static ISourceNode GetSourceNodeById(string nodeId, Dictionary<string, IWFDNode> wfdNodeDictionary)
        {
            if (!wfdNodeDictionary.ContainsKey(nodeId))
            {
                Log.ErrorFormat(Resources.NetworkImporter_Node_not_found_in_network, nodeId);
                return null;
            }

            var wfdNode = wfdNodeDictionary[nodeId];
            if (!(wfdNode is ISourceNode))
            {
                Log.ErrorFormat(Resources.NetworkImporter_Node_is_of_the_wrong_type, nodeId);
                return null;
            }

            return (ISourceNode)wfdNode;
        }

        /// <summary>
        /// While the list is still empty, the row is a header: columns from index 2 on become
        /// variable names. Every later row gives a node id, a year and one value per variable, in
        /// header order. Example: header "node,year,A,B" and row "SWU1,2010,0.5,0.7" give A the
        /// value 0.5 and B the value 0.7, both for SWU1 in 2010.
        /// </summary>
        private static void AddImportedEcologicalVariables(IList list, string[] args)
        {
            //First add a new list of variables
            if (list.Count == 0)
            {
                // A header with no variable columns leaves the list empty, so the next row is also
                // read as a header.
                for (var i = 2; i < args.Length; i++)
                {
                    list.Add(new ImportedEcologicalVariable{VariableName = args[i]});
                }
                return;
            }

            //Next add the values to the variables
            var nodeId = args[0];
            // Every value in the row shares this node id and year.
            var year = ImporterHelper.StringToInteger(args[1]);
            // Column i goes to the variable at i - 2, so a row with more value columns than the
            // header indexes past the list.
            for (var i = 2; i < args.Count(); i++)
            {
                var importedEcologicalVariableValue = new ImportedEcologicalVariableValue
                                                          {
                                                              NodeId = nodeId,
                                                              Year = year,
                                                              Value = ImporterHelper.StringToFloat(args[i])
                                                          };

                ((ImportedEcologicalVariable) list[i - 2]).VariableValues.Add(importedEcologicalVariableValue);
            }
        }

        #region private string parsing functions

        /// <summary>
        /// ImporterHelper.CheckEnumLength checks the column count against the constants enum and
        /// returns null on failure, which ParseFile skips. Column positions come from the enum
        /// values. string.Intern makes repeated ids share one string instance.
        /// </summary>
        private static ImportedEmissionDiffuseSource ParseEmissionsDiffuseSource(string[] args)
        {
            if (!ImporterHelper.CheckEnumLength(args.Length, typeof(EmissionDiffuseSourceImportConstants), Log)) return null;

            return new ImportedEmissionDiffuseSource
            {
                NodeId = args[(int)EmissionDiffuseSourceImportConstants.NodeIdNo],
                EmissionTypeId = string.Intern(args[(int)EmissionDiffuseSourceImportConstants.EmissionTypeIdNo]),
                VariableId = string.Intern(args[(int)EmissionDiffuseSourceImportConstants.VariableIdNo]),
                Value = ImporterHelper.StringToFloat(args[(int)EmissionDiffuseSourceImportConstants.ValueNo]),
                RemovalEfficiency = ImporterHelper.StringToFloat(args[(int)EmissionDiffuseSourceImportConstants.RemovalEfficiencyNo]),
                Year = ImporterHelper.StringToInteger(args[(int)EmissionDiffuseSourceImportConstants.YearNo]),
                Period = ImporterHelper.StringToInteger(args[(int)EmissionDiffuseSourceImportConstants.PeriodNo])
            };
        }

        /// <summary>
        /// Fields are read by enum position, not by initializer order; Value sits in column 3 even
        /// though it is written second here.
        /// </summary>
        private static ImportedEmissionPointSource ParseEmissionsPointSource(string[] args)
        {
            if (!ImporterHelper.CheckEnumLength(args.Length, typeof(EmissionPointSourceImportConstants), Log)) return null;

            return new ImportedEmissionPointSource
            {
                SourceId = args[(int)EmissionPointSourceImportConstants.SourceIdNo],
                EmissionTypeId = string.Intern(args[(int)EmissionPointSourceImportConstants.EmissionTypeIdNo]),
                Value = ImporterHelper.StringToFloat(args[(int)EmissionPointSourceImportConstants.ValueNo]),
                RemovalEfficiency = ImporterHelper.StringToFloat(args[(int)EmissionPointSourceImportConstants.RemovalEfficiencyNo]),
                VariableId = string.Intern(args[(int)EmissionPointSourceImportConstants.VariableIdNo]),
                Year = ImporterHelper.StringToInteger(args[(int)EmissionPointSourceImportConstants.YearNo]),
                Period = ImporterHelper.StringToInteger(args[(int)EmissionPointSourceImportConstants.PeriodNo])
            };
        }

        /// <summary>
        /// Reads the four text columns as they are; trimming and checks are left to the handler.
        /// </summary>
        private static ImportedPointSource ParsePointSource(string[] args)
        {
            if (!ImporterHelper.CheckEnumLength(args.Length, typeof(PointSourceImportConstants), Log)) return null;

            return new ImportedPointSource
            {
                SourceId = args[(int)PointSourceImportConstants.SourceIdNo],
                SourceName = args[(int)PointSourceImportConstants.SourceNameNo],
                NodeId = args[(int)PointSourceImportConstants.NodeIdNo],
                DefaultEmissionTypeId = args[(int)PointSourceImportConstants.DefaultEmissionTypeIdNo]
            };
        }

        /// <summary>
        /// Returns raw strings; node ids are lower-cased later, during the lookup.
        /// </summary>
        private static ImportedLink ParseLink(string[] args)
        {
            if (!ImporterHelper.CheckEnumLength(args.Length, typeof(LinkImportConstants), Log)) return null;

            return new ImportedLink
            {
                LinkId = args[(int)LinkImportConstants.LinkIdNo],
                Tag = args[(int)LinkImportConstants.TagNo],
                FromNodeId = args[(int)LinkImportConstants.FromNodeIdNo],
                ToNodeId = args[(int)LinkImportConstants.ToNodeIdNo]
            };
        }

        /// <summary>
        /// FlowType stays a raw string; ImportInternalFlows decides on it by comparing with "R".
        /// </summary>
        private static ImportedInternalFlow ParseInternalFlow(string[] args)
        {
            if (!ImporterHelper.CheckEnumLength(args.Length, typeof(InternalFlowImportConstants), Log)) return null;

            return new ImportedInternalFlow
            {
                LinkId = args[(int)InternalFlowImportConstants.LinkIdNo],
                FlowType = args[(int)InternalFlowImportConstants.FlowTypeNo],
                Flow = ImporterHelper.StringToFloat(args[(int)InternalFlowImportConstants.FlowNo]),
                Year = ImporterHelper.StringToInteger(args[(int)InternalFlowImportConstants.YearNo]),
                Period = ImporterHelper.StringToInteger(args[(int)InternalFlowImportConstants.PeriodNo])
            };
        }

        /// <summary>
        /// Same pattern as the other parsers, with volume and surface read as floats.
        /// </summary>
        private static ImportedDimensionalDataDefinition ParseDimensionalDataDefinition(string[] args)
        {
            if (!ImporterHelper.CheckEnumLength(args.Length, typeof(DimensionalDataDefinitionImportConstants), Log)) return null;

            return new ImportedDimensionalDataDefinition
            {
                NodeId = args[(int)DimensionalDataDefinitionImportConstants.NodeIdNo],
                Volume = ImporterHelper.StringToFloat(args[(int)DimensionalDataDefinitionImportConstants.VolumeNo]),
                HorizontalSurface = ImporterHelper.StringToFloat(args[(int)DimensionalDataDefinitionImportConstants.HorizontalSurfaceNo]),
                Year = ImporterHelper.StringToInteger(args[(int)DimensionalDataDefinitionImportConstants.YearNo]),
                Period = ImporterHelper.StringToInteger(args[(int)DimensionalDataDefinitionImportConstants.PeriodNo])
            };
        }

        #endregion

        /// <summary>
        /// Searches by name ignoring case and returns the first source node holding a point source
        /// with that name, so same-named copies all join that node.
        /// </summary>
        private static ISourceNode FindNodeByPointSource(IWFDNetwork network, PointSource pointSource)
        {
            return network.SourceNodes.FirstOrDefault(n => n.Sources.OfType<PointSource>().FirstOrDefault(s => s.Name.Equals(pointSource.Name, StringComparison.InvariantCultureIgnoreCase)) != null);
        }

        #endregion

        #region enum import contants

        /// <summary>
        /// Member order fixes the zero-based column read for each field, NodeIdNo being column 0;
        /// reordering members changes which column supplies which value.
        /// </summary>
        private enum EmissionDiffuseSourceImportConstants
        {
            NodeIdNo,
            EmissionTypeIdNo,
            VariableIdNo,
            ValueNo,
            RemovalEfficiencyNo,
            YearNo,
            PeriodNo
        }

        /// <summary>
        /// Same column layout as diffuse emissions, except that column 0 holds the point source id.
        /// </summary>
        private enum EmissionPointSourceImportConstants
        {
            SourceIdNo,
            EmissionTypeIdNo,
            VariableIdNo,
            ValueNo,
            RemovalEfficiencyNo,
            YearNo,
            PeriodNo
        }

        /// <summary>
        /// Columns of the point source file: id, long name, node id, default emission type.
        /// </summary>
        private enum PointSourceImportConstants
        {
            SourceIdNo,
            SourceNameNo,
            NodeIdNo,
            DefaultEmissionTypeIdNo
        }

        /// <summary>
        /// Columns of the link file; the tag column may be empty and then gets the default tag.
        /// </summary>
        private enum LinkImportConstants
        {
            LinkIdNo,
            TagNo,
            FromNodeIdNo,
            ToNodeIdNo
        }

        /// <summary>
        /// Columns of the internal flow file; the flow type column is tested against "R".
        /// </summary>
        private enum InternalFlowImportConstants
        {
            LinkIdNo,
            FlowTypeNo,
            FlowNo,
            YearNo,
            PeriodNo
        }

        /// <summary>
        /// Columns of the dimensional data file: node id, volume, surface, year, period.
        /// </summary>
        private enum DimensionalDataDefinitionImportConstants
        {
            NodeIdNo,
            VolumeNo,
            HorizontalSurfaceNo,
            YearNo,
            PeriodNo
        }
        #endregion
    }
}
