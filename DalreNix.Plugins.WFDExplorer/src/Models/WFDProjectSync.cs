/*
 * Keeps a WFD project's dependent data consistent as its collections and object properties change.
 * The four public handlers receive collection changing/changed and property changing/changed
 * notifications together with the project. The "changing" handlers store prior values (tag,
 * substance name, emission type name, water body, water type) in static fields, and the matching
 * "changed" handlers read them, so each changing call has to come before its changed call. Because
 * these fields are static, that state is shared by every project and caller. Removals cascade into
 * tag filters, decay overrides, metrics, sub-area relations, measure definitions and the cost
 * report. Surface water unit changes spread water type, calculation method and ecotope data types
 * to every unit in the same water body, and static flags stop the writes made by that spreading
 * from starting it again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ObraZo.Functions.Filters;
using ObraZo.Utils;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;
using ObraZo.Utils.Reflection;
using DalreNix.Plugins.WFDExplorer.DataObjects;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.DecisionTrees;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.DataObjects.EmissionsOnPlots;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.DecisionTreeMeasures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.EmissionsOnPlotMeasures;
using DalreNix.Plugins.WFDExplorer.DataObjects.MeasureCosts;
using DalreNix.Plugins.WFDExplorer.DataObjects.Metrics;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Branches;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.DataObjects.SubstancesAndProcesses;
using DalreNix.Plugins.WFDExplorer.Extensions;
using WFDExplorer.EcologyKnowledgeBase;
using WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects;

namespace DalreNix.Plugins.WFDExplorer.Models
{
    public static partial class WFDProjectSync
    {
        /// <summary>
        /// Logger used when a surface water unit overrides the WFD type or calculation method of
        /// the other units in its water body; those messages are written at error level.
        /// </summary>
        private static readonly log4net.ILog Log =
            log4net.LogManager.GetLogger(typeof (WFDProjectSync));

        /// <summary>
        /// Tag of the node or link read by SyncPropertyChanging just before a "Tag" change;
        /// SyncPropertyChanged then drops it from the tag filter. It is reset to empty at the end
        /// of any SyncPropertyChanging call that does not return early.
        /// </summary>
        private static string oldTagValue = "";
        /// <summary>
        /// Substance name captured before a "Name" change; UpdateEmissionSubstances uses it to find
        /// the emissions that still carry the old name.
        /// </summary>
        private static string oldSubstanceName = "";
        /// <summary>
        /// Emission type name of a point or diffuse source captured before its "SourceEmissionType"
        /// changes; null when the source had no emission type.
        /// </summary>
        private static string oldSourceEmissionTypeName = "";
        /// <summary>
        /// True while UpdateWaterBodySurfaceWaterUnitsWfdType assigns WFDType, so
        /// SyncPropertyChanged skips the WFDType notifications those assignments raise.
        /// </summary>
        private static bool syncingWFDType = false;
        /// <summary>
        /// True for the whole of UpdateWaterBodySurfaceWaterUnitsCalculationMethod, including the
        /// final assignment to the unit itself.
        /// </summary>
        private static bool syncingCalculationMethod = false;
        /// <summary>
        /// True while UpdateEcotopeData copies a data type to sibling units, so the copies do not
        /// spread the change again.
        /// </summary>
        private static bool syncingWaterBodyEcotopeData = false;
        /// <summary>
        /// True only while sibling units in a water body get a new calculation method;
        /// UpdateSurfaceWaterUnitsAfterCalculationMethodChanged checks it so those siblings do not
        /// start their own spreading.
        /// </summary>
        private static bool syncingWaterBodyCalculationMethods = false;
        /// <summary>
        /// Water body a surface water unit had before its "WaterBody" change. UpdateWaterBodies
        /// uses it and then clears it.
        /// </summary>
        private static WaterBody oldWaterBodyValue = null;
        /// <summary>
        /// WFD type captured before a "WFDType" change, or a new WaterType when the unit had none.
        /// It stays null when nothing was captured, and UpdateSurfaceWaterUnitAfterWFDTypeChanged
        /// clears it after use.
        /// </summary>
        private static IWaterType oldWFDType = null;

        /// <summary>
        /// Routes a collection notification by the type of list that raised it. For network nodes,
        /// links, ecotopes, ecotope water types, measure definitions, area divisions, subsets and
        /// sources, it updates whatever refers to the added or removed item.
        /// </summary>
        public static void SyncCollectionChanged(WFDProject wfdProject, object sender, NotifyCollectionChangingEventArgs e)
        {
            if (sender is IEventedList<GeoAPI.Extensions.Networks.INode> &&
                e.Item is IWFDNode) 
            {
                // Everything in this block works on a removed node: each piece of data that refers
                // to it is cleared before the tag filter is updated below.
                if (e.Action == NotifyCollectionChangeAction.Remove)
                {
                    // Recomputes from the node tags now in the network, so decay overrides are
                    // kept only for tags that some node still carries.
                    UpdateDecayOverridesFunction(wfdProject);
                    var node = e.Item as IWFDNode;
                    // Sub-area relations, metrics and ecological measure selections are matched by
                    // node name. Any other item with the same name as the removed node is removed
                    // as well.
                    UpdateSubAreaNodeRelations(wfdProject, node);
                    UpdateMetrics(wfdProject, node);
                    UpdateEcologicalMeasureDefinitions(wfdProject, node);
                    // Only source nodes hold point and diffuse sources, so only they have
                    // source-based measure definitions to drop.
                    var wfdNode = e.Item as ISourceNode;
                    if (wfdNode != null)
                    {
                        RemovePointSourceMeasureDefinition(wfdProject, wfdNode.PointSources);
                        RemoveDiffuseSourceMeasureDefinitions(wfdProject, wfdNode.DiffuseSources);
                    }
                }

                // Runs for every action, including Add, so a new node's tag is added to the node
                // tag filter.
                var wfdNodeTag = ((IWFDNode) e.Item).Tag;
                UpdateNodeTagFilter(wfdProject, e.Action, wfdNodeTag);

            }
            else if (sender is IEventedList<GeoAPI.Extensions.Networks.IBranch> &&
                e.Item is WFDLink) 
            {
               // Links only affect the link tag filter, so no other data is updated for them.
               var wfdLinkTag = ((WFDLink) e.Item).Tag;
               UpdateLinkTagFilter(wfdProject, e.Action, wfdLinkTag);
                
            }
            else if (sender is IEventedList<Ecotope>)
            {
                if (e.Action == NotifyCollectionChangeAction.Add)
                {
                    // A new ecotope is added straight away only to units whose type is "Unknown";
                    // see AddEcotopeDataDefinitionsForEcotope.
                    AddEcotopeDataDefinitionsForEcotope(wfdProject, (Ecotope) e.Item);
                }
                else if (e.Action == NotifyCollectionChangeAction.Remove)
                {
                    RemoveEcotopeDataDefinitionsForEcotope(wfdProject, (Ecotope) e.Item);
                }
            }
            else if (sender is IEventedList<EcotopeWaterType>)
            {
                if (e.Action == NotifyCollectionChangeAction.Add)
                {
                    // When an ecotope gains or loses a water type, units of that type rebuild
                    // their ecotope definition list.
                    AddEcotopeDataDefinitionsForEcotope(wfdProject, (EcotopeWaterType) e.Item);
                }
                else if (e.Action == NotifyCollectionChangeAction.Remove)
                {
                    RemoveEcotopeDataDefinitionsForEcotope(wfdProject, (EcotopeWaterType) e.Item);
                }
            }
            else if (sender == wfdProject.MeasureDefinitions)
            {
                // A MeasureCollection is tested first, so a collection gets a collection cost
                // entry and never a definition cost entry.
                var measureCollection = e.Item as MeasureCollection;
                if (measureCollection != null)
                {
                    if (e.Action == NotifyCollectionChangeAction.Add)
                    {
                        AddMeasureCollectionToCostReport(wfdProject, measureCollection);
                    }
                    else if (e.Action == NotifyCollectionChangeAction.Remove)
                    {
                        RemoveMeasureCollectionFromCostReport(wfdProject, measureCollection);
                    }
                }
                else
                {
                    var measureDefinition = e.Item as IMeasureDefinition;
                    if (measureDefinition != null)
                    {
                        if (e.Action == NotifyCollectionChangeAction.Add)
                        {
                            AddMeasureDefinitionToCostReport(wfdProject, measureDefinition);
                        }
                        else if (e.Action == NotifyCollectionChangeAction.Remove)
                        {
                            // A removed definition also leaves every measure collection that lists
                            // it, so no collection keeps a definition the project no longer holds.
                            RemoveMeasureDefinitionFromCostReport(wfdProject, measureDefinition);
                            RemoveMeasureDefinitionFromMeasureCollections(wfdProject, measureDefinition);
                        }
                    }
                }
            }
            else if (sender is IEventedList<AreaDivision> &&
                     e.Action == NotifyCollectionChangeAction.Remove)
            {
                // Emissions-on-plot measure definitions tied to the removed area division are
                // dropped by name.
                RemoveEmissionsOnPlotMeasureDefinition(wfdProject, e.Item as AreaDivision);
            }
            else if (sender is IEventedList<SubSet> &&
                     e.Action == NotifyCollectionChangeAction.Remove)
            {
                RemoveEmissionsOnPlotMeasureDefinition(wfdProject, e.Item as SubSet);
            }
            else if (sender is IEventedList<ISource> &&
                     e.Action == NotifyCollectionChangeAction.Remove)
            {
                // A removed source is either a point source or a diffuse source. Each is wrapped
                // in a one-element array to reuse the bulk removal helpers.
                var pointSource = e.Item as PointSource;
                if (pointSource != null)
                {
                    RemovePointSourceMeasureDefinition(wfdProject, new[] {pointSource});
                }
                var diffuseSource = e.Item as DiffuseSource;
                if (diffuseSource != null)
                {
                    RemoveDiffuseSourceMeasureDefinitions(wfdProject, new[] {diffuseSource});
                }
            }
        }

        /// <summary>
        /// Runs before a node list changes, and only for surface water units. An added unit gets
        /// its water type, calculation method and ecological data resolved against the project
        /// before it joins the list. A removed unit has its water body cleared.
        /// </summary>
        public static void SyncCollectionChanging(WFDProject wfdProject, object sender, NotifyCollectionChangingEventArgs e)
        {
            if (sender is IEventedList<GeoAPI.Extensions.Networks.INode> &&
                e.Item is SurfaceWaterUnit)
            {
                if (e.Action == NotifyCollectionChangeAction.Add)
                {
                    UpdateSurfaceWaterUnitWhenAddingItToTheProject(wfdProject, (SurfaceWaterUnit) e.Item);
                }
                else if (e.Action == NotifyCollectionChangeAction.Remove)
                {
                    ((SurfaceWaterUnit) e.Item).WaterBody = null;
                }
            }
        }

        /// <summary>
        /// Matches by subset name, so every emissions-on-plot definition whose subset has that name
        /// is removed, whichever area division holds it.
        /// </summary>
        private static void RemoveEmissionsOnPlotMeasureDefinition(WFDProject wfdProject, SubSet subSet)
        {
            wfdProject.MeasureDefinitions.RemoveAllWhere(md => (md is EmissionsOnPlotMeasureDefinition) &&
                ((EmissionsOnPlotMeasureDefinition) md).SubSet.Name == subSet.Name);
        }

        /// <summary>
        /// Matches by area division name. Each emissions-on-plot definition whose area division has
        /// the removed division's name is removed.
        /// </summary>
        private static void RemoveEmissionsOnPlotMeasureDefinition(WFDProject wfdProject, AreaDivision areaDivision)
        {
            wfdProject.MeasureDefinitions.RemoveAllWhere(md => (md is EmissionsOnPlotMeasureDefinition) &&
                ((EmissionsOnPlotMeasureDefinition) md).AreaDivision.Name == areaDivision.Name);
        }

        /// <summary>
        /// Only top-level EcologicalMeasureDefinitions in MeasureDefinitions are scanned;
        /// definitions inside measure collections are not touched here. For a node that is not a
        /// SurfaceWaterUnit, every definition is skipped.
        /// </summary>
        private static void UpdateEcologicalMeasureDefinitions(WFDProject wfdProject, IWFDNode wfdNode)
        {
            foreach (var measureDefinition in wfdProject.MeasureDefinitions)
            {
                if (!(measureDefinition is EcologicalMeasureDefinition) ||
                    !(wfdNode is SurfaceWaterUnit))
                {
                    continue;
                }

                var selectedObjects = ((EcologicalMeasureDefinition) measureDefinition).SelectedObjects;
                // Selected units are matched by name, not by reference.
                selectedObjects.RemoveAllWhere(swu => swu.Name == wfdNode.Name);
            }
        }

        /// <summary>
        /// Removes, from every metric collection, each metric whose node has the removed node's
        /// name.
        /// </summary>
        private static void UpdateMetrics(WFDProject wfdProject, IWFDNode wfdNode)
        {
            foreach (MetricCollection metricCollection in wfdProject.MetricCollections)
            {
                ICollection<Metric> metrics = metricCollection.Metrics;
                metrics.RemoveAllWhere(m => m.Node.Name == wfdNode.Name);
            }
        }

        /// <summary>
        /// Walks every sub-area of every area division and removes the relations to nodes with the
        /// removed node's name.
        /// </summary>
        private static void UpdateSubAreaNodeRelations(WFDProject wfdProject, IWFDNode wfdNode)
        {
            foreach (AreaDivision areaDivision in wfdProject.AreaDivisions)
            {
                foreach (SubArea subArea in areaDivision.SubAreas)
                {
                    ICollection<SubAreaNodeRelation> subAreaNodeRelations = subArea.SubAreaNodeRelations;
                    subAreaNodeRelations.RemoveAllWhere(sanr => sanr.Node.Name == wfdNode.Name);
                }
            }
        }

        /// <summary>
        /// Removes decay overrides whose tag no longer matches any node tag. Argument 0 of the
        /// function holds SubstanceTagPair values, and tags are compared ignoring case under the
        /// current culture. Example: node tags {"A", "b"} and pairs tagged "a", "B" and "c" leave
        /// only the "c" pair to be removed.
        /// </summary>
        private static void UpdateDecayOverridesFunction(WFDProject wfdProject)
        {
            var nodeTags = wfdProject.WFDNetwork.GetNodeTags().ToList();

            var decayOverrides = wfdProject.DecayOverridesFunction.Arguments[0].Values.OfType<SubstanceTagPair>();

            // This query is lazy: it runs once for the Any check and again when the filter passed
            // to RemoveValues is read.
            var substanceTagPairs =
                decayOverrides.Where(
                    stp => !nodeTags.Any(nt => nt.Equals(stp.Tag, StringComparison.CurrentCultureIgnoreCase)));

            // Returns early so RemoveValues is never called with an empty filter.
            if (!substanceTagPairs.Any())
            {
                return;
            }

            wfdProject.DecayOverridesFunction.RemoveValues(new VariableValueFilter<SubstanceTagPair>
                (
                    wfdProject.DecayOverridesFunction.Arguments[0],
                    substanceTagPairs
                ));
        }

        /// <summary>
        /// Keeps the link tag filter equal to the set of tags used by links. On Remove, the tag
        /// stays while any link still has it (ignoring case, invariant culture); otherwise the
        /// matching filter entry is removed. Example: with links tagged "Main" and "main", removing
        /// the "main" link keeps the filter entry because "Main" still matches.
        /// </summary>
        private static void UpdateLinkTagFilter(WFDProject wfdProject, NotifyCollectionChangeAction changeAction, String itemTag)
        {
            if (changeAction == NotifyCollectionChangeAction.Remove)
            {
                if (wfdProject.WFDNetwork.WFDLinks.Any(l => string.Equals(l.Tag, itemTag, StringComparison.InvariantCultureIgnoreCase)))
                {
                    return;
                }

                // The entry found ignoring case is the one removed, so a filter entry spelled
                // differently from the removed tag is still removed.
                var tag = wfdProject.WFDNetwork.WFDLinkTagFilter.FirstOrDefault(t => t.Equals(itemTag, StringComparison.InvariantCultureIgnoreCase));
                if (tag != null)
                {
                    wfdProject.WFDNetwork.WFDLinkTagFilter.Remove(tag);
                }
            }
            
            // A null tag is never added, and the Contains check keeps duplicate entries out of the
            // filter.
            if (changeAction == NotifyCollectionChangeAction.Add && 
                (itemTag != null) && 
                !wfdProject.WFDNetwork.WFDLinkTagFilter.Contains(itemTag))
            {
                   wfdProject.WFDNetwork.WFDLinkTagFilter.Add(itemTag);
            }
        }

        /// <summary>
        /// Same rules as UpdateLinkTagFilter, applied to node tags and the node tag filter.
        /// </summary>
        private static void UpdateNodeTagFilter(WFDProject wfdProject, NotifyCollectionChangeAction changeAction, String itemTag)
        {
            if (changeAction == NotifyCollectionChangeAction.Remove)
            {
                if (wfdProject.WFDNetwork.WFDNodes.Any(n => string.Equals(n.Tag, itemTag, StringComparison.InvariantCultureIgnoreCase)))
                {
                    return;
                }

                var tag = wfdProject.WFDNetwork.WFDNodeTagFilter.FirstOrDefault(t => t.Equals(itemTag, StringComparison.InvariantCultureIgnoreCase));
                if (tag != null)
                {
                    wfdProject.WFDNetwork.WFDNodeTagFilter.Remove(tag);
                }
            }

            if (changeAction == NotifyCollectionChangeAction.Add &&
                (itemTag != null) &&
                !wfdProject.WFDNetwork.WFDNodeTagFilter.Contains(itemTag))
            {
                wfdProject.WFDNetwork.WFDNodeTagFilter.Add(itemTag);
            }
        }

        /// <summary>
        /// Gets a newly added unit ready. ToWaterTypeAndCalculationMethod returns a pair: First is
        /// the water type and Second is the calculation method. A null or blank type name is
        /// resolved as "Unknown" with false as the last argument; any other name is resolved with
        /// true. The ecological data is then built to match the resolved method, the type and
        /// method are pushed to the unit's water body, and the unit is added to that body's list.
        /// </summary>
        private static void UpdateSurfaceWaterUnitWhenAddingItToTheProject(WFDProject wfdProject, SurfaceWaterUnit surfaceWaterUnit)
        {
            var result = surfaceWaterUnit.WFDTypeName == null || String.IsNullOrEmpty(surfaceWaterUnit.WFDTypeName.Trim()) ? 
                "Unknown".ToWaterTypeAndCalculationMethod(surfaceWaterUnit.EcologyCalculationMethod, wfdProject, surfaceWaterUnit.Name, false) : 
                surfaceWaterUnit.WFDTypeName.ToWaterTypeAndCalculationMethod(surfaceWaterUnit.EcologyCalculationMethod, wfdProject, surfaceWaterUnit.Name, true);
                surfaceWaterUnit.WFDType = result.First;
                surfaceWaterUnit.EcologyCalculationMethod = result.Second;
           
            // For knowledge rules, existing DecisionTreeData is reused but its function is
            // cleared. The project's supported control variables are then loaded into it, so it
            // never keeps variables from an earlier setup.
            if (surfaceWaterUnit.EcologyCalculationMethod == EcologyCalculationMethod.RegionalKnowledgeRules)
            {
                var decisionTreeData = surfaceWaterUnit.EcologicalData as DecisionTreeData;
                if (decisionTreeData == null)
                {
                    decisionTreeData = new DecisionTreeData();
                }
                else
                {
                    decisionTreeData.EcologicalFunction.Clear();
                }

                var ecologicalVariables = decisionTreeData.EcologicalFunction.EcologicalVariables;
                foreach (var variable in wfdProject.KnowledgeBaseModel.SupportedControlVariables)
                {
                    ecologicalVariables.Add(variable);
                }

                surfaceWaterUnit.EcologicalData = decisionTreeData;
            }
            else
            {
                // For any other method, a new EcotopeData gets one definition for each ecotope
                // that lists the unit's type name. A unit of type "Unknown" gets one for every
                // project ecotope.
                var ecotopeData = new EcotopeData { SurfaceWaterUnit = surfaceWaterUnit };
                var ecotopes =
                    surfaceWaterUnit.WFDTypeName != "Unknown" ?
                    wfdProject.Ecotopes.Where(e => e.WaterTypes.Any(wt => wt.Name == surfaceWaterUnit.WFDTypeName)) :
                    wfdProject.Ecotopes;

                ecotopeData.EcotopeDataDefinitions.AddRange(
                    ecotopes.Select(e => CreateEcotopeDataDefinition(e, ecotopeData)) );
                surfaceWaterUnit.EcologicalData = ecotopeData;
            }

            // The type and method just resolved for this unit overwrite those of the other units
            // in its water body; the unit being added takes precedence.
            UpdateWaterBodySurfaceWaterUnitsWfdType(surfaceWaterUnit, surfaceWaterUnit.WFDType);
            UpdateWaterBodySurfaceWaterUnitsCalculationMethod(surfaceWaterUnit, surfaceWaterUnit.EcologyCalculationMethod);

            var waterBody = surfaceWaterUnit.WaterBody;
            if (waterBody != null)
            {
                // The unit is added to its water body's list, and the reference is assigned again
                // so the two sides agree.
                waterBody.SurfaceWaterUnits.Add(surfaceWaterUnit);
                surfaceWaterUnit.WaterBody = waterBody; 
            }
        }
        
        /// <summary>
        /// Moves a unit between water bodies using the value captured in oldWaterBodyValue.
        /// Example: a unit moved from W1 to W2 is removed from W1's list and added to W2's. The
        /// capture is cleared whether or not there was an old body. The Contains checks mean
        /// calling it twice adds the unit only once.
        /// </summary>
        private static void UpdateWaterBodies(SurfaceWaterUnit surfaceWaterUnit)
        {
            if (oldWaterBodyValue != null && oldWaterBodyValue.SurfaceWaterUnits.Contains(surfaceWaterUnit))
            {
                oldWaterBodyValue.SurfaceWaterUnits.Remove(surfaceWaterUnit);
            }
            oldWaterBodyValue = null;
            var waterBody = surfaceWaterUnit.WaterBody;
            if (waterBody != null && !waterBody.SurfaceWaterUnits.Contains(surfaceWaterUnit))
            {
                waterBody.SurfaceWaterUnits.Add(surfaceWaterUnit);
            }
        }
        
        /// <summary>
        /// Responds to a change of calculation method. It returns at once when the ecological data
        /// already matches the method; otherwise it replaces that data. It also takes a unit that
        /// switched to ecotopes out of the ecological measures inside measure collections, and
        /// spreads the method to the water body. Finally it re-resolves the water type for the new
        /// method and, if that changes, rebuilds ecotope definitions for the unit and its siblings.
        /// </summary>
        private static void UpdateSurfaceWaterUnitsAfterCalculationMethodChanged(WFDProject wfdProject, SurfaceWaterUnit surfaceWaterUnit)
        {
            var ecologicalData = surfaceWaterUnit.EcologicalData;
            var method = surfaceWaterUnit.EcologyCalculationMethod;

            if ((ecologicalData is DecisionTreeData && method == EcologyCalculationMethod.RegionalKnowledgeRules)
                || (ecologicalData is EcotopeData && method == EcologyCalculationMethod.Ecotopes))
            {
                return;
            }

            switch (method)
            {
                case EcologyCalculationMethod.RegionalKnowledgeRules:
                    // The DecisionTreeData is created new, unlike the reuse on add, and gets the
                    // project's supported control variables.
                    var decisionTreeData = new DecisionTreeData();
                    var ecologicalVariables = decisionTreeData.EcologicalFunction.EcologicalVariables;
                    foreach (var variable in wfdProject.KnowledgeBaseModel.SupportedControlVariables)
                    {
                        ecologicalVariables.Add(variable); 
                    }
                    surfaceWaterUnit.EcologicalData = decisionTreeData;
                    break;

                case EcologyCalculationMethod.Ecotopes:
                    // This new ecotope data is filled with definitions for the current water type.
                    // They are synced again if the water type changes further down.
                    var ecotopeData = new EcotopeData {SurfaceWaterUnit = surfaceWaterUnit};
                    surfaceWaterUnit.EcologicalData = ecotopeData;
                    UpdateEcotopeDataDefinitions(surfaceWaterUnit, wfdProject);
                    break;
            }

            // Ecological measures inside collections keep only units that do not use ecotopes, so
            // a unit that switched to ecotopes is taken out of them.
            if (surfaceWaterUnit.EcologyCalculationMethod == EcologyCalculationMethod.Ecotopes)
            {
                var measures = wfdProject.MeasureDefinitions.OfType<MeasureCollection>()
                            .SelectMany(mc => mc.Definitions).OfType<EcologicalMeasureDefinition>();
                var invalidMeasures = measures.Where(md => md.SelectedObjects.Contains(surfaceWaterUnit)).ToList();
                invalidMeasures.ForEach(md => md.SelectedObjects.Remove(surfaceWaterUnit));
            }

            // Skipped when this unit is a sibling being updated inside
            // UpdateWaterBodySurfaceWaterUnitsCalculationMethod, so that spreading does not nest.
            if (!syncingWaterBodyCalculationMethods)
            {
                UpdateWaterBodySurfaceWaterUnitsCalculationMethod(surfaceWaterUnit, surfaceWaterUnit.EcologyCalculationMethod);
            }

            // Both flags are set only while siblings are being updated. Those siblings stop here,
            // and only the unit that started the change goes on to re-resolve its water type.
            if (syncingCalculationMethod && syncingWaterBodyCalculationMethods)
            {
                return;
            }

            // Resolved with false as the last argument, with the unit's current type name and the
            // new method.
            var targetWaterType =
                surfaceWaterUnit.WFDTypeName.ToWaterTypeAndCalculationMethod(method, wfdProject,
                                                                             surfaceWaterUnit.Name, false).First;

            // When the new method calls for a different water type, the type is spread to the
            // water body. Ecotope definitions are then resynced for this unit and for each
            // sibling, because all of them may now list a different type.
            if (surfaceWaterUnit.WFDType != targetWaterType)
            {
                UpdateWaterBodySurfaceWaterUnitsWfdType(surfaceWaterUnit, targetWaterType);
                UpdateEcotopeDataDefinitions(surfaceWaterUnit, wfdProject);
                if (surfaceWaterUnit.WaterBody != null)
                {
                    surfaceWaterUnit.WaterBody.SurfaceWaterUnits.Where(swu => swu != surfaceWaterUnit)
                        .ForEach(swu => UpdateEcotopeDataDefinitions(swu, wfdProject));
                }
            }
        }
        
        /// <summary>
        /// Responds to a change of WFD type and needs the value that SyncPropertyChanging captured
        /// in oldWFDType. It returns without doing anything when the new type is null, nothing was
        /// captured, or the type object did not change. Otherwise it resolves the new type name
        /// with true, which may also yield a different calculation method. The method and type are
        /// pushed to the water body, the capture is cleared, and ecotope definitions are resynced
        /// for the unit and its siblings.
        /// </summary>
        private static void UpdateSurfaceWaterUnitAfterWFDTypeChanged(WFDProject wfdProject, SurfaceWaterUnit surfaceWaterUnit)
        {
            var targetWfdType = surfaceWaterUnit.WFDType;

            if (targetWfdType == null ||
                oldWFDType == null ||
                oldWFDType == targetWfdType 
                )
            {
                return;
            }
            var targetCalculationMethod = surfaceWaterUnit.EcologyCalculationMethod;

            var result = targetWfdType.Name.ToWaterTypeAndCalculationMethod
                (targetCalculationMethod, wfdProject, surfaceWaterUnit.Name, true);
                
            // The resolved method may differ from the unit's current one, for example when the new
            // type needs a different method; it is then spread to the whole water body.
            if (result.Second != targetCalculationMethod)
            {
                   UpdateWaterBodySurfaceWaterUnitsCalculationMethod(surfaceWaterUnit, result.Second);
            }

            // Compared with the captured old type, not the type just set, so the resolved type is
            // spread whenever the old type differed from it.
            if (oldWFDType != result.First)
            {
                UpdateWaterBodySurfaceWaterUnitsWfdType(surfaceWaterUnit, result.First);
            }
            oldWFDType = null;

            UpdateEcotopeDataDefinitions(surfaceWaterUnit, wfdProject);
            if (surfaceWaterUnit.WaterBody != null)
            {
                surfaceWaterUnit.WaterBody.SurfaceWaterUnits.Where(swu => swu != surfaceWaterUnit)
                    .ForEach(swu => UpdateEcotopeDataDefinitions(swu, wfdProject));
            }
        }

        /// <summary>
        /// Removes the definition for a deleted ecotope from each unit that uses the ecotope
        /// method, whatever its type. Such units are expected to hold EcotopeData, because the cast
        /// fails on any other data.
        /// </summary>
        private static void RemoveEcotopeDataDefinitionsForEcotope(WFDProject wfdProject, Ecotope ecotope)
        {
            var surfaceWaterUnits = wfdProject.WFDNetwork.SurfaceWaterUnits.Where(
                s => s.EcologyCalculationMethod == EcologyCalculationMethod.Ecotopes);
            foreach (SurfaceWaterUnit surfaceWaterUnit in surfaceWaterUnits)
            {
                var ecotopeData = (EcotopeData)surfaceWaterUnit.EcologicalData;
                var ecotopeDataDefinitionList = ecotopeData.EcotopeDataDefinitions;
                var ecotopeDataDefinition = ecotopeDataDefinitionList.FirstOrDefault(ed => ed.Ecotope == ecotope);
                if (ecotopeDataDefinition != null)
                {
                    ecotopeData.EcotopeDataDefinitions.Remove(ecotopeDataDefinition);
                }
            } 
        }

        /// <summary>
        /// Handled in the same way as adding a water type: units of that type resync their full
        /// definition list against the current ecotopes.
        /// </summary>
        private static void RemoveEcotopeDataDefinitionsForEcotope(WFDProject wfdProject, EcotopeWaterType ecotopeWaterType)
        {
            var surfaceWaterUnits = wfdProject.WFDNetwork.SurfaceWaterUnits.Where(
                s => s.EcologyCalculationMethod == EcologyCalculationMethod.Ecotopes &&
                     s.WFDTypeName == ecotopeWaterType.Name);
            surfaceWaterUnits.ForEach(swu => UpdateEcotopeDataDefinitions(swu, wfdProject));
        }

        /// <summary>
        /// Makes a unit's ecotope definitions match the ecotopes that apply to its type, or all
        /// ecotopes for "Unknown". It does nothing for units that do not use ecotopes. Stale
        /// definitions are removed first, iterating over a copy because the live list is being
        /// changed. Missing definitions are then inserted at their index in the target sequence.
        /// Example: target [E1, E2, E3] and existing [E1, E3] give an insert of E2 at index 1,
        /// resulting in [E1, E2, E3].
        /// </summary>
        private static void UpdateEcotopeDataDefinitions(SurfaceWaterUnit surfaceWaterUnit, WFDProject wfdProject)
        {
            if (surfaceWaterUnit.EcologyCalculationMethod == EcologyCalculationMethod.Ecotopes)
            {
                var ecotopeData = (EcotopeData) surfaceWaterUnit.EcologicalData;
                var ecotopesToSyncWith =
                    surfaceWaterUnit.WFDTypeName != "Unknown" ?
                    wfdProject.Ecotopes.Where(e => e.WaterTypes.Any(wt => wt.Name == surfaceWaterUnit.WFDTypeName)) : wfdProject.Ecotopes;
                var list = ecotopeData.EcotopeDataDefinitions.ToList();
                //Remove obsolete ecotopes:
                foreach (var ecotopeDataDefinition in list)
                {
                    if (!ecotopesToSyncWith.Contains(ecotopeDataDefinition.Ecotope))
                    {
                        ecotopeData.EcotopeDataDefinitions.Remove(ecotopeDataDefinition);
                    }
                }

                //Insert new ecotopes:
                var syncingEcotopesCount = ecotopesToSyncWith.Count();
                for (int i = 0; i < syncingEcotopesCount; ++i)
                {
                    // ecotopesToSyncWith is a lazy query, so Count and each ElementAt run it again
                    // against the project's ecotopes.
                    var ecotope = ecotopesToSyncWith.ElementAt(i);

                    if (!ecotopeData.EcotopeDataDefinitions.Any(edd => edd.Ecotope.Equals(ecotope)))
                    {
                        ecotopeData.EcotopeDataDefinitions.Insert(i, CreateEcotopeDataDefinition(ecotope, ecotopeData));
                    }
                }
            }
        }
        
        /// <summary>
        /// Renames a substance on every emission that matched the old name exactly. It looks in
        /// three places: the sources on network source nodes, the base subset's sub-area sources,
        /// and the sub-area sources of each other subset in every area division. Only the network
        /// is checked for null.
        /// </summary>
        private static void UpdateEmissionSubstances(WFDProject wfdProject, string newSubstanceName, string oldSubstanceName)
        {
            if (wfdProject.WFDNetwork != null)
            {
                wfdProject.WFDNetwork.SourceNodes
                    .SelectMany(n => n.Sources)
                    .SelectMany(s => s.Emissions)
                    .Where(e => e.Substance == oldSubstanceName)
                    .ForEach(e => e.Substance = newSubstanceName);
            }
            foreach (var areaDivision in wfdProject.AreaDivisions)
            {
                areaDivision.BaseSubSet.SubAreaSources
                    .SelectMany(sas => sas.Emissions)
                    .Where(e => e.Substance == oldSubstanceName)
                    .ForEach(e => e.Substance = newSubstanceName);
                areaDivision.SubSets
                    .SelectMany(ss => ss.SubAreaSources)
                    .SelectMany(sas => sas.Emissions)
                    .Where(e => e.Substance == oldSubstanceName)
                    .ForEach(e => e.Substance = newSubstanceName);
            }
        }

        /// <summary>
        /// Handles a change to one of the five unit-level data type properties of EcotopeData.
        /// First, each definition's group of that kind takes the new type, except groups set to
        /// None, which stay None. Then the same property is copied to the EcotopeData of every
        /// other unit in the same water body. Any other property name matches neither switch.
        /// </summary>
        private static void UpdateEcotopeData(EcotopeData ecotopeData, String propertyName)
        {
            switch (propertyName)
            {
                case "DataTypeFish":
                    foreach (var ecotopeDataDefinition in ecotopeData.EcotopeDataDefinitions)
                    {
                        if (ecotopeDataDefinition.Fish.Type != EcotopeDataDefinitionDataType.None)
                        {
                            ecotopeDataDefinition.Fish.Type = ecotopeData.DataTypeFish;
                        }
                    }
                    break;
                case "DataTypeAbundance":
                    foreach (var ecotopeDataDefinition in ecotopeData.EcotopeDataDefinitions)
                    {
                        if (ecotopeDataDefinition.Abundance.Type != EcotopeDataDefinitionDataType.None)
                        {
                            ecotopeDataDefinition.Abundance.Type = ecotopeData.DataTypeAbundance;
                        }
                    }
                    break;
                case "DataTypePhytobenthos":
                    foreach (var ecotopeDataDefinition in ecotopeData.EcotopeDataDefinitions)
                    {
                        if (ecotopeDataDefinition.Phytobenthos.Type != EcotopeDataDefinitionDataType.None)
                        {
                            ecotopeDataDefinition.Phytobenthos.Type = ecotopeData.DataTypePhytobenthos;
                        }
                    }
                    break;
                case "DataTypeMacrophytes":
                    foreach (var ecotopeDataDefinition in ecotopeData.EcotopeDataDefinitions)
                    {
                        if (ecotopeDataDefinition.Macrophytes.Type != EcotopeDataDefinitionDataType.None)
                        {
                            ecotopeDataDefinition.Macrophytes.Type = ecotopeData.DataTypeMacrophytes;
                        }
                    }
                    break;
                case "DataTypeBenthicInvertebrates":
                    foreach (var ecotopeDataDefinition in ecotopeData.EcotopeDataDefinitions)
                    {
                        if (ecotopeDataDefinition.BenthicInvertebrates.Type != EcotopeDataDefinitionDataType.None)
                        {
                            ecotopeDataDefinition.BenthicInvertebrates.Type = ecotopeData.DataTypeBenthicInvertebrates;
                        }
                    }
                    break;
            }

            var su = ecotopeData.SurfaceWaterUnit;

            // Skipped while copying is already in progress, and when the data has no unit or the
            // unit has no water body. Each copied assignment raises its own change and comes back
            // here, so this check is what ends the chain.
            if (syncingWaterBodyEcotopeData || su == null || su.WaterBody == null)
            {
                return;
            }

            syncingWaterBodyEcotopeData = true;

            // Units in the water body that use decision trees are left out by OfType, because only
            // EcotopeData has these properties.
            var ecologicalData = su.WaterBody.SurfaceWaterUnits.Where(swu => swu != su) // don't sync yourself
                .Select(swu => swu.EcologicalData).OfType<EcotopeData>();

            switch (propertyName)
            {
                case "DataTypeFish":
                    foreach (var data in ecologicalData)
                    {
                        data.DataTypeFish = ecotopeData.DataTypeFish;
                    }
                    break;
                case "DataTypeAbundance":
                    foreach (var data in ecologicalData)
                    {
                        data.DataTypeAbundance = ecotopeData.DataTypeAbundance;
                    }
                    break;
                case "DataTypePhytobenthos":
                    foreach (var data in ecologicalData)
                    {
                        data.DataTypePhytobenthos = ecotopeData.DataTypePhytobenthos;
                    }
                    break;
                case "DataTypeMacrophytes":
                    foreach (var data in ecologicalData)
                    {
                        data.DataTypeMacrophytes = ecotopeData.DataTypeMacrophytes;
                    }
                    break;
                case "DataTypeBenthicInvertebrates":
                    foreach (var data in ecologicalData)
                    {
                        data.DataTypeBenthicInvertebrates = ecotopeData.DataTypeBenthicInvertebrates;
                    }
                    break;
            }

            syncingWaterBodyEcotopeData = false;
        }

        /// <summary>
        /// Units of type "Unknown" list every ecotope, so a new ecotope is appended to each of them
        /// straight away. Units of a known type only get it when the ecotope gains their water
        /// type. Unlike UpdateEcotopeDataDefinitions, the new definition is appended rather than
        /// inserted at its index.
        /// </summary>
        private static void AddEcotopeDataDefinitionsForEcotope(WFDProject wfdProject, Ecotope ecotope)
        {
            var surfaceWaterUnits = wfdProject.WFDNetwork.SurfaceWaterUnits.Where(
                s => s.EcologyCalculationMethod == EcologyCalculationMethod.Ecotopes && s.WFDTypeName == "Unknown");
            foreach (SurfaceWaterUnit surfaceWaterUnit in surfaceWaterUnits)
            {
                var ecotopeData = (EcotopeData) surfaceWaterUnit.EcologicalData;
                ecotopeData.EcotopeDataDefinitions.Add(CreateEcotopeDataDefinition(ecotope, ecotopeData));
            } 
        }
        /// <summary>
        /// When an ecotope gains a water type, units of that type rebuild their definition list,
        /// which adds the ecotope at its position in the project's ecotope order.
        /// </summary>
        private static void AddEcotopeDataDefinitionsForEcotope(WFDProject wfdProject, EcotopeWaterType ecotopeWaterType)
        {
            var surfaceWaterUnits = wfdProject.WFDNetwork.SurfaceWaterUnits.Where(
                s => s.EcologyCalculationMethod == EcologyCalculationMethod.Ecotopes &&
                     s.WFDTypeName == ecotopeWaterType.Name);
            surfaceWaterUnits.ForEach(swu => UpdateEcotopeDataDefinitions(swu, wfdProject));
        }

        /// <summary>
        /// Builds a definition with only its Ecotope set.
        /// </summary>
        private static EcotopeDataDefinition CreateEcotopeDataDefinition(Ecotope ecotope, EcotopeData ecotopeData)
        {
            return new EcotopeDataDefinition { Ecotope = ecotope };
        }

        /// <summary>
        /// Sets targetWaterType on the unit and on every unit in its water body that has a
        /// different name and type name. syncingWFDType stays set the whole time, so the WFDType
        /// notifications raised here do not come back into
        /// UpdateSurfaceWaterUnitAfterWFDTypeChanged. Siblings are identified by name and the unit
        /// itself is set last.
        /// </summary>
        private static void UpdateWaterBodySurfaceWaterUnitsWfdType(SurfaceWaterUnit surfaceWaterUnit, IWaterType targetWaterType)
        {
            var waterBody = surfaceWaterUnit.WaterBody;
            syncingWFDType = true;
            if (waterBody != null)
            {
                bool changed = false;

                foreach (var swu in waterBody.SurfaceWaterUnits
                    .Where(swu => swu.Name != surfaceWaterUnit.Name && swu.WFDTypeName != targetWaterType.Name))
                {
                    swu.WFDType = targetWaterType;
                    changed = true;
                }

                if (changed)
                {
                    // A message is logged only when at least one sibling actually changed type.
                    Log.ErrorFormat("Surface water unit '{0}' defines new WFD type for water body '{1}'. All other surface water units have been updated to WFD type '{2}'",
                        surfaceWaterUnit.Name, waterBody.Name, targetWaterType);
                }
            }
            surfaceWaterUnit.WFDType = targetWaterType;
            syncingWFDType = false;
        }

        /// <summary>
        /// Sets targetMethod on the unit and on every differently named sibling whose method
        /// differs. syncingWaterBodyCalculationMethods is set only around the sibling loop, and
        /// syncingCalculationMethod around the whole method. This lets
        /// UpdateSurfaceWaterUnitsAfterCalculationMethodChanged tell a sibling update apart from
        /// the unit's own update.
        /// </summary>
        private static void UpdateWaterBodySurfaceWaterUnitsCalculationMethod(SurfaceWaterUnit surfaceWaterUnit, EcologyCalculationMethod targetMethod)
        {
            var waterBody = surfaceWaterUnit.WaterBody;
            syncingCalculationMethod = true;
            if (waterBody != null)
            {
                syncingWaterBodyCalculationMethods = true;

                bool changed = false;

                foreach (var swu in waterBody.SurfaceWaterUnits
                    .Where(swu => swu.Name != surfaceWaterUnit.Name && swu.EcologyCalculationMethod != targetMethod))
                {
                    swu.EcologyCalculationMethod = targetMethod;
                    changed = true;
                }

                if (changed)
                {
                    // Converts the enum value to the text of its description attribute, so the log
                    // shows that text rather than the member name.
                    var converter = new EnumDescriptionAttributeTypeConverter(typeof(EcologyCalculationMethod));
                    var description = converter.ConvertTo(null, null, targetMethod, typeof(string));
                    Log.ErrorFormat("Surface water unit '{0}' defines new calculation method for water body '{1}'. All other surface water units have been updated to calculation method '{2}'",
                        surfaceWaterUnit.Name, waterBody.Name, description);
                }

                syncingWaterBodyCalculationMethods = false;
            }
            surfaceWaterUnit.EcologyCalculationMethod = targetMethod;
            syncingCalculationMethod = false;
        }
        
        /// <summary>
        /// The cost report holds one MeasureCollectionCostDefinition per collection, added and
        /// removed together with the collection.
        /// </summary>
        private static void AddMeasureCollectionToCostReport(WFDProject wfdProject, MeasureCollection measureCollection)
        {
            wfdProject.MeasureCostReport.MeasureCollectionCostDefinitions.Add(new MeasureCollectionCostDefinition { CostObject = measureCollection });
        }

        private static void RemoveMeasureCollectionFromCostReport(WFDProject wfdProject, MeasureCollection measureCollection)
        {
            // First throws when no cost entry refers to the collection, so every removed
            // collection must have been added through AddMeasureCollectionToCostReport.
            var measureCollectionCostDefinition = wfdProject.MeasureCostReport.MeasureCollectionCostDefinitions
                .First(mccd => mccd.CostObject == measureCollection);
            wfdProject.MeasureCostReport.MeasureCollectionCostDefinitions.Remove(measureCollectionCostDefinition);
        }

        /// <summary>
        /// Each top-level measure definition gets its own cost entry, with the definition as its
        /// cost object.
        /// </summary>
        private static void AddMeasureDefinitionToCostReport(WFDProject wfdProject, IMeasureDefinition measureDefinition)
        {
            wfdProject.MeasureCostReport.MeasureDefinitionCostDefinitions.Add(new MeasureDefinitionCostDefinition { CostObject = measureDefinition });
        }

        private static void RemoveMeasureDefinitionFromCostReport(WFDProject wfdProject, IMeasureDefinition measureDefinition)
        {
            // As with collections, First throws when the definition has no cost entry.
            var measureDefinitionCostDefinition = wfdProject.MeasureCostReport.MeasureDefinitionCostDefinitions
                .First(mdcd => mdcd.CostObject == measureDefinition);
            wfdProject.MeasureCostReport.MeasureDefinitionCostDefinitions.Remove(measureDefinitionCostDefinition);
        }

        /// <summary>
        /// Removes the definition from every measure collection in the project that lists it.
        /// </summary>
        private static void RemoveMeasureDefinitionFromMeasureCollections(WFDProject wfdProject, IMeasureDefinition measureDefinition)
        {
            wfdProject.MeasureDefinitions.OfType<MeasureCollection>()
                .Where(mc => mc.Definitions.Contains(measureDefinition))
                .ForEach(mc => mc.Definitions.Remove(measureDefinition));
        }

        /// <summary>
        /// Routes a property change by sender type and property name, and reads the values that
        /// SyncPropertyChanging captured for the same change.
        /// </summary>
        public static void SyncPropertyChanged(WFDProject wfdProject, object sender, PropertyChangedEventArgs e)
        {
            // On a node tag change, the old tag is dropped from the filter when no node uses it
            // any more, and the new tag is added when no other node has it. Example: nodes tagged
            // "A", "A" and "B", with one "A" renamed to "C", keep "A" and add "C".
            if (sender is IWFDNode && e.PropertyName == "Tag")
            {
                UpdateDecayOverridesFunction(wfdProject);
                UpdateNodeTagFilter(wfdProject, NotifyCollectionChangeAction.Remove, oldTagValue);
               
                var wfdNode = (WFDNode) sender;
                var newTagValue = wfdNode.Tag;
                var nodes = wfdProject.WFDNetwork.WFDNodes.ToList();
                // The changed node is taken out of the copy, so its own new tag does not count as
                // already being in use.
                nodes.Remove(wfdNode);
                if (!nodes.Any(n => string.Equals(n.Tag, newTagValue, StringComparison.CurrentCultureIgnoreCase)))
                {
                    UpdateNodeTagFilter(wfdProject, NotifyCollectionChangeAction.Add, newTagValue);
                    
                }
            }
            else if (sender is IWFDLink && e.PropertyName == "Tag")
            {
                // Same steps for links, except that decay overrides depend only on node tags and
                // are left alone.
                UpdateLinkTagFilter(wfdProject, NotifyCollectionChangeAction.Remove, oldTagValue);

                var wfdLink = (WFDLink) sender;
                var newTagValue = wfdLink.Tag;
                var links = wfdProject.WFDNetwork.WFDLinks.ToList();
                links.Remove(wfdLink);
                if (!links.Any(l => string.Equals(l.Tag, newTagValue, StringComparison.CurrentCultureIgnoreCase)))
                {
                    UpdateLinkTagFilter(wfdProject, NotifyCollectionChangeAction.Add, newTagValue);
                }
            }
            else if(sender is SurfaceWaterUnit)
            {
                if (e.PropertyName == "WaterBody")
                {
                    UpdateWaterBodies((SurfaceWaterUnit) sender);
                }
                else if (e.PropertyName == "EcologyCalculationMethod")
                {
                    UpdateSurfaceWaterUnitsAfterCalculationMethodChanged(wfdProject, (SurfaceWaterUnit) sender);
                }
                else if (e.PropertyName == "WFDType" && !syncingWFDType)
                {
                    UpdateSurfaceWaterUnitAfterWFDTypeChanged(wfdProject, (SurfaceWaterUnit) sender);
                }
            }
            else if (sender is ISubstance && e.PropertyName == "Name")
            {
                // The substance's new name and the captured old name are passed to
                // UpdateEmissionSubstances.
                UpdateEmissionSubstances(wfdProject, ((ISubstance)sender).Name, oldSubstanceName);
            }
            else if (sender is EcotopeData &&
                e.PropertyName != "PhytoPlanktonQuantileType")
            {
                UpdateEcotopeData((EcotopeData) sender, e.PropertyName);
            }
            else if (sender is PointSource &&
                     e.PropertyName == "SourceEmissionType")
            {
                var pointSource = sender as PointSource;
                // Source-based measure definitions are kept only when the emission type name
                // stayed the same. A type set to null, a type that was null before, or a different
                // name removes them.
                if (pointSource.SourceEmissionType == null ||
                    oldSourceEmissionTypeName == null ||
                    oldSourceEmissionTypeName != pointSource.SourceEmissionType.Name)
                {
                    RemovePointSourceMeasureDefinition(wfdProject, new[] { pointSource });
                }
            }
            else if (sender is DiffuseSource &&
                     e.PropertyName == "SourceEmissionType")
            {
                var diffuseSource = sender as DiffuseSource;
                if (diffuseSource.SourceEmissionType == null ||
                    oldSourceEmissionTypeName == null ||
                    oldSourceEmissionTypeName != diffuseSource.SourceEmissionType.Name)
                {
                    RemoveDiffuseSourceMeasureDefinitions(wfdProject, new[] { diffuseSource });
                }
            }
        }

        /// <summary>
        /// Captures the value a property has before it changes, for SyncPropertyChanged to use. The
        /// tag and water body branches return straight after capturing; the WFDType branch returns
        /// only for surface water units.
        /// </summary>
        public static void SyncPropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            if (sender is IWFDNode && e.PropertyName == "Tag")
            {
                oldTagValue = ((IWFDNode) sender).Tag;
                return;
            }
            else if (sender is IWFDLink && e.PropertyName == "Tag")
            {
                oldTagValue = ((IWFDLink) sender).Tag;
                return;
            }
            else if (sender is SurfaceWaterUnit) 
            {
                if (e.PropertyName == "WaterBody")
                {
                    oldWaterBodyValue = ((SurfaceWaterUnit) sender).WaterBody;
                    return;
                }
                else if (e.PropertyName == "WFDType")
                {
                    // When the unit had no type, a new WaterType object is stored so the capture
                    // is never null. This way a change from no type to some type still gets past
                    // the equality check in UpdateSurfaceWaterUnitAfterWFDTypeChanged.
                    oldWFDType = ((SurfaceWaterUnit)sender).WFDType ?? new WaterType();
                    return;
                }
            }
            else if (sender is ISubstance && e.PropertyName == "Name")
            {
                oldSubstanceName = ((ISubstance)sender).Name;
            }
            else if (sender is PointSource && e.PropertyName == "SourceEmissionType")
            {
                // Null is stored when the source had no emission type; SyncPropertyChanged treats
                // that as a change.
                oldSourceEmissionTypeName = ((PointSource)sender).SourceEmissionType == null 
                    ? null : ((PointSource) sender).SourceEmissionType.Name;
            }
            else if (sender is DiffuseSource && e.PropertyName == "SourceEmissionType")
            {
                oldSourceEmissionTypeName = ((DiffuseSource)sender).SourceEmissionType == null
                    ? null : ((DiffuseSource)sender).SourceEmissionType.Name;
            }

            // Reached by every call that does not return early, including the substance and source
            // branches and other surface water unit properties, so the captured tag is cleared to
            // empty for all of them.
            oldTagValue = "";
        }
    }
}
