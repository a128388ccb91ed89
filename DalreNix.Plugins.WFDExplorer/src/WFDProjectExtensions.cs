/*
 * Extension methods on a WFD project that check for, replace or remove uses of a source emission
 * type or a substance in three places: the network's source nodes, the base subset and other
 * subsets of every area division, and the source measure definitions. Replacing a type runs in
 * phases: find the groups of sources where the rename would create duplicates, rename the type
 * everywhere, then merge duplicates only in the groups found first. Detection has to come before
 * renaming, because afterwards the old type can no longer be told apart. A null network or null
 * measure definitions is skipped, but AreaDivisions is used without a null check.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Utils;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.DataObjects.EmissionsOnPlots;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.SourceMeasures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Services;

namespace DalreNix.Plugins.WFDExplorer
{
    public static class WFDProjectExtensions
    {
        /// <summary>
        /// Returns the first data item in the project tree whose Value equals the project's network
        /// under ==, or null when no item matches.
        /// </summary>
        public static IDataItem GetNetworkDataItem(this IWFDProject wfdProject)
        {
            return wfdProject.GetAllItemsRecursive().OfType<IDataItem>().FirstOrDefault(di => di.Value == wfdProject.WFDNetwork);
        }

        /// <summary>
        /// Checks in order network sources, base subsets, other subsets and source measures, and
        /// returns true at the first match.
        /// </summary>
        public static bool IsSourceEmissionTypeReferenced(this WFDProject wfdProject, SourceEmissionType sourceEmissionType)
        {
            if(wfdProject.WFDNetwork != null)
            {
                if(wfdProject.WFDNetwork.SourceNodes.Any(n => n.Sources.Any(s => s.SourceEmissionType == sourceEmissionType)))
                    return true;
            }
            
            if(wfdProject.AreaDivisions.Any(ad => ad.BaseSubSet.SubAreaSources.Any(sas => sas.SourceEmissionType == sourceEmissionType)))
                return true;
            if(wfdProject.AreaDivisions.Any(ad => ad.SubSets.Any(ss => ss.SubAreaSources.Any(sas => sas.SourceEmissionType == sourceEmissionType))))
                return true;
            if(wfdProject.MeasureDefinitions != null && wfdProject.MeasureDefinitions.OfType<ISourceMeasureDefinition>().Any(smd => smd.SourceEmissionType == sourceEmissionType))
                return true;

            return false;
        }

        /// <summary>
        /// Asks the replacer about one group of sources at a time. In the network a group is one
        /// node's sources. In an area division it is the sources of one subset that share a
        /// sub-area, so sources in different sub-areas are never tested together.
        /// </summary>
        public static bool SourceEmissionTypeReplaceResultsInEmissionMergeWithRemovalEfficiency(this WFDProject wfdProject, SourceEmissionType sourceEmissionTypeOld, SourceEmissionType sourceEmissionTypeNew)
        {
            if(wfdProject.WFDNetwork != null)
            {
                if(wfdProject.WFDNetwork.SourceNodes.Any(n => SourceEmissionTypeReplacer.ReplaceResultsInEmissionMergeWithRemovalEfficiency<DiffuseSource>(sourceEmissionTypeOld, sourceEmissionTypeNew, n.Sources)))
                    return true;
            }

            var subsets = wfdProject.AreaDivisions.Select(ad => ad.BaseSubSet);
            subsets = subsets.Concat(wfdProject.AreaDivisions.SelectMany(ad => ad.SubSets));

            foreach(var subset in subsets)
            {
                // Takes every distinct sub-area present in the subset, whatever type its sources
                // have.
                var areasWithSourcesOfTypeOld = subset.SubAreaSources.Select(sas => sas.SubArea).Distinct();

                foreach(var subArea in areasWithSourcesOfTypeOld)
                {
                    if(SourceEmissionTypeReplacer.ReplaceResultsInEmissionMergeWithRemovalEfficiency<SubAreaSource>(sourceEmissionTypeOld, sourceEmissionTypeNew, subset.SubAreaSources.Where(sas => sas.SubArea == subArea).OfType<ISource>()))
                        return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Order matters: the network and area divisions go first and may merge sources, then
        /// measures are retargeted. Measures never merge.
        /// </summary>
        public static void ReplaceSourceEmissionType(this WFDProject wfdProject, SourceEmissionType sourceEmissionTypeOld, SourceEmissionType sourceEmissionTypeNew, Action<ISource> emissionMergeAction)
        {
            ReplaceSourceEmissionTypeInNetwork(wfdProject, sourceEmissionTypeOld, sourceEmissionTypeNew, emissionMergeAction);
            ReplaceSourceEmissionTypeInAreaDivisions(wfdProject, sourceEmissionTypeOld, sourceEmissionTypeNew, emissionMergeAction);
            ReplaceSourceEmissionTypeInMeasureDefinitions(wfdProject, sourceEmissionTypeOld, sourceEmissionTypeNew);
        }

        private static void ReplaceSourceEmissionTypeInNetwork(WFDProject wfdProject, SourceEmissionType sourceEmissionTypeOld, SourceEmissionType sourceEmissionTypeNew, Action<ISource> emissionMergeAction)
        {
            if(wfdProject.WFDNetwork == null)
                return;

            // Starts empty so that when emissionMergeAction is null no merges are found and the
            // last loop does nothing.
            IList<ISourceNode> nodesThatHaveEmissionMerges = new List<ISourceNode>();
            // ToList forces the check now. A lazy Where would run only after the rename below,
            // when no source has the old type left.
            if(emissionMergeAction!=null)
                nodesThatHaveEmissionMerges = wfdProject.WFDNetwork.SourceNodes
                .Where(n => SourceEmissionTypeReplacer.ReplaceResultsInEmissionMerge<DiffuseSource>(sourceEmissionTypeOld, sourceEmissionTypeNew, n.Sources)).ToList();
            
            foreach(var sourceNode in wfdProject.WFDNetwork.SourceNodes)
            {
                SourceEmissionTypeReplacer.ReplaceSourceEmissionType(sourceEmissionTypeOld, sourceEmissionTypeNew, sourceNode.Sources);
            }
                
            // then for nodes that have mergers perform a merger
            foreach(var sourceNode in nodesThatHaveEmissionMerges)
            {
                // The merge works on the node's own Sources collection, so duplicates are merged
                // in place.
                EmissionMerger.MergeDuplicateSources<DiffuseSource>(sourceNode.Sources, sourceEmissionTypeNew, emissionMergeAction);
            }
        }

        private static void ReplaceSourceEmissionTypeInAreaDivisions(WFDProject wfdProject, SourceEmissionType sourceEmissionTypeOld, SourceEmissionType sourceEmissionTypeNew, Action<ISource> emissionMergeAction)
        {
            // This sequence is lazy and is walked twice, once for detection and once for renaming.
            var subsets = wfdProject.AreaDivisions.Select(ad => ad.BaseSubSet);
            subsets = subsets.Concat(wfdProject.AreaDivisions.SelectMany(ad => ad.SubSets));

            // Maps each subset to the sub-areas that need a merge. Each subset may appear only
            // once across all area divisions, because Dictionary.Add throws on a repeated key.
            var nodesThatHaveEmissionMerges = new Dictionary<SubSet, ICollection<SubArea>>();

            // for every subset determine the areas that will experience a mergeConflict
            foreach(var subset in subsets)
            {
                var areasWithSourcesOfTypeOld = subset.SubAreaSources.Select(sas => sas.SubArea).Distinct();

                // Every subset gets an entry, even an empty one, so the later lookup by key always
                // succeeds.
                nodesThatHaveEmissionMerges.Add(subset, new Collection<SubArea>());
                
                foreach(var subArea in areasWithSourcesOfTypeOld)
                {
                    if(SourceEmissionTypeReplacer.ReplaceResultsInEmissionMerge<SubAreaSource>(sourceEmissionTypeOld, sourceEmissionTypeNew, subset.SubAreaSources.Where(sas => sas.SubArea == subArea).OfType<ISource>()))
                        nodesThatHaveEmissionMerges[subset].Add(subArea);
                }
            }

            foreach(var subset in subsets)
            {
                // Renames the type in all sub-area sources of the subset, not just in the groups
                // marked for merging.
                SourceEmissionTypeReplacer.ReplaceSourceEmissionType(sourceEmissionTypeOld, sourceEmissionTypeNew, subset.SubAreaSources.OfType<ISource>());
            }
            foreach(var subset in nodesThatHaveEmissionMerges.Keys)
            {
                foreach(var subArea in nodesThatHaveEmissionMerges[subset])
                {
                    // affectedSources is a new list, so the merger changes only this copy and
                    // never the subset's own collection.
                    var affectedSources = subset.SubAreaSources.Where(sas => sas.SubArea == subArea).OfType<ISource>().ToList();
                    // A second copy keeps the group as it was before merging, to compare against
                    // afterwards.
                    var allSources = affectedSources.ToList();
                    EmissionMerger.MergeDuplicateSources<SubAreaSource>(affectedSources, sourceEmissionTypeNew, emissionMergeAction);
                    // Runs after the merge: any source left out of affectedSources was merged
                    // away. Example: two sources in one sub-area now share the new type. If the
                    // merger drops one from the list, that one is the only element here.
                    var removedSources = allSources.Where(sas => !affectedSources.Contains(sas));
                    foreach(var removedSource in removedSources)
                    {
                        // Items came from SubAreaSources, so the cast gives back the original
                        // object. The removal is applied to the real subset collection.
                        subset.SubAreaSources.Remove(removedSource as SubAreaSource);
                    }
                }
            }
        }

        private static void ReplaceSourceEmissionTypeInMeasureDefinitions(WFDProject wfdProject, SourceEmissionType sourceEmissionTypeOld, SourceEmissionType sourceEmissionTypeNew)
        {
            if(wfdProject.MeasureDefinitions == null)
                return;
            // A lazy filter, evaluated while the loop runs. Changing the type of a measure does
            // not change the collection being walked.
            var measuresWitSourceTypeOld = wfdProject.MeasureDefinitions.OfType<ISourceMeasureDefinition>().Where(smd => smd.SourceEmissionType == sourceEmissionTypeOld);
            foreach(var measure in measuresWitSourceTypeOld)
            {
                measure.SourceEmissionType = sourceEmissionTypeNew;
                // With no new type, the measure loses its selected objects, since they belonged to
                // the old type.
                if(sourceEmissionTypeNew == null)
                    measure.SelectedObjects.Clear();
            }
        }

        /// <summary>
        /// Emissions match the substance by name. Measure rules match the substance object itself
        /// with ==.
        /// </summary>
        public static bool IsSubstanceReferenced(this WFDProject wfdProject,  global::WFDExplorer.EcologyKnowledgeBase.ISubstance substance)
        {
            if(wfdProject.WFDNetwork != null)
            {
                if(wfdProject.WFDNetwork.SourceNodes.Any(n => n.Sources.Any(s => s.Emissions.Any(e =>e.Substance == substance.Name))))
                    return true;
            }

            if(wfdProject.AreaDivisions.Any(ad => ad.BaseSubSet.SubAreaSources.Any(sas => sas.Emissions.Any(e => e.Substance == substance.Name))))
                return true;
            if(wfdProject.AreaDivisions.Any(ad => ad.SubSets.Any(ss => ss.SubAreaSources.Any(sas => sas.Emissions.Any(e => e.Substance == substance.Name)))))
                return true;
            if(wfdProject.MeasureDefinitions != null && wfdProject.MeasureDefinitions.OfType<ISourceMeasureDefinition>().Any(smd => smd.Rules.Any(r => r.Substance == substance)))
                return true;
            return false;
        }

        public static void RemoveSubstance(this WFDProject wfdProject, global::WFDExplorer.EcologyKnowledgeBase.ISubstance substance)
        {
            if(wfdProject.WFDNetwork != null)
            {
                foreach(var sourceNode in wfdProject.WFDNetwork.SourceNodes)
                {
                    foreach(var source in sourceNode.Sources)
                    {
                        // ToArray takes a snapshot, so removing from Emissions doesn't change the
                        // sequence being enumerated.
                        var toRemove = source.Emissions.Where(e => e.Substance == substance.Name).ToArray();

                        foreach(var e in toRemove)
                        {
                            source.Emissions.Remove(e);
                        }
                    }
                }
            }

            foreach(var areaDivision in wfdProject.AreaDivisions)
            {
                foreach(var subArea in areaDivision.BaseSubSet.SubAreaSources)
                {
                    // Same snapshot-then-remove step, for the base subset's sources.
                    var toRemove = subArea.Emissions.Where(e => e.Substance == substance.Name).ToArray();

                    foreach(var e in toRemove)
                    {
                        subArea.Emissions.Remove(e);
                    }
                }

                foreach(var subset in areaDivision.SubSets)
                {
                    foreach(var subArea in subset.SubAreaSources)
                    {
                        // Same again, for each additional subset.
                        var toRemove = subArea.Emissions.Where(e => e.Substance == substance.Name).ToArray();

                        foreach(var e in toRemove)
                        {
                            subArea.Emissions.Remove(e);
                        }
                    }
                }
            }

            // Rules are compared against the substance object, not its name, unlike emissions
            // above.
            if(wfdProject.MeasureDefinitions != null)
                foreach(var smd in wfdProject.MeasureDefinitions.OfType<ISourceMeasureDefinition>())
                {
                    // A snapshot again, so Rules can be changed during the removal loop.
                    var toRemove = smd.Rules.Where(r => r.Substance == substance).ToArray();

                    foreach(var r in toRemove)
                    {
                        smd.Rules.Remove(r);
                    }
                }
        }
    }
}
