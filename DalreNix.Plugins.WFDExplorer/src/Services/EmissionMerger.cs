using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;

namespace DalreNix.Plugins.WFDExplorer.Services
{
    /// <summary>
    /// Merges duplicate sources and the emissions of the same substance within a source.
    /// </summary>
    public static class EmissionMerger
    {
        /// <summary>
        /// This checks if all sources with the same SourceEmissionType are fulling emissions. If one of the emissions from a source
        /// is fulling an already existing emission from another source the two sources merge. The sources being merged into are kept.
        /// The sources being merged away are removed.
        /// </summary>
        /// <param name="sources">List of sources to check.</param>
        /// <param name="sourceEmissionType">The type of sources to merge.</param>
        /// <param name="emissionMergeAction">The emission merge settings</param>
        public static void MergeDuplicateSources<T>(ICollection<ISource> sources, SourceEmissionType sourceEmissionType, Action<ISource> emissionMergeAction) where T : Source, new()
        {
            // A null collection is left untouched; no merge action is called.
            if (sources == null)
            {
                return;
            }
            // This is deferred, so every later use re-runs the filter over the current contents of
            // sources. Removal is therefore held back until the end.
            var sourcesOfEmissionType = sources.OfType<T>().Where(s => s.SourceEmissionType == sourceEmissionType);

            var mergedSourcesToKeep = new Collection<ISource>();//Sources into which others are merged
            var mergedSourcesToRemove = new Collection<ISource>();//Sources being merged away

            // All entries here share sourceEmissionType. So there is at most one duplicate type,
            // and only when two or more sources of type T match.
            var allSourceEmissionTypes = sourcesOfEmissionType.Select(s => s.SourceEmissionType);
            var duplicateSourceEmissionTypes = allSourceEmissionTypes.Distinct().Where(dset => allSourceEmissionTypes.Count(aset => aset == dset) > 1);

            foreach (var sourceEmissionTypeToMerge in duplicateSourceEmissionTypes)
            {
                // The first matching source in enumeration order keeps its identity and collects
                // the emissions of the others.
                var sourceToKeep = sourcesOfEmissionType.First(s => s.SourceEmissionType == sourceEmissionTypeToMerge);
                var sourcesToMerge = sourcesOfEmissionType.Where(s => s.SourceEmissionType == sourceEmissionTypeToMerge && s != sourceToKeep);
                foreach (var sourceToMergeEmissionsOver in sourcesToMerge)
                {
                    // Emissions are appended, not combined. Duplicate substances are left for
                    // emissionMergeAction to resolve.
                    sourceToKeep.Emissions.AddRange(sourceToMergeEmissionsOver.Emissions);
                    mergedSourcesToRemove.Add(sourceToMergeEmissionsOver);
                }
                // A source is handed to the merge action only if something was merged into it.
                if (sourcesToMerge.Any())
                {
                    mergedSourcesToKeep.Add(sourceToKeep);
                }
            }

            // With a null action, sources are still merged, but emissions of the same substance
            // stay separate.
            if (emissionMergeAction != null)
            {
                foreach (var mergedSourceToKeep in mergedSourcesToKeep)
                {
                    emissionMergeAction(mergedSourceToKeep);
                }
            }

            // Removing here, after the loops, keeps the deferred queries above from enumerating
            // sources while it changes.
            foreach (var mergedSourceToRemove in mergedSourcesToRemove)
            {
                sources.Remove(mergedSourceToRemove);
            }
        }

        /// <summary>
        /// Implementation of <see ref="IEmissionMergeSettings.AverageRemEff"/>
        /// </summary>
        /// <param name="source">The source to filter emissions for.</param>
        public static void AverageRemEffEmissionMerger(ISource source)
        {
            MergeEmissions(source, AverageRemEffEmissionMergeAction);
        }

        /// <summary>
        /// Implementation of <see ref="IEmissionMergeSettings.EffluentValue"/>
        /// </summary>
        /// <param name="source">The source to filter emissions for.</param>
        public static void EffluentValueEmissionMerger(ISource source)
        {
            MergeEmissions(source, EffluentValueEmissionMergeAction);
        }

        /// <summary>
        /// Merges emissions of the same substance within the same year and period. In order to do that it gathers all emissions for each year, period and substance
        /// combination and calls a defined action to merge the gathered emissions.
        /// </summary>
        /// <param name="source">The source to filter emissions for.</param>
        /// <param name="emissionMergeAction">The action to call to merge emissions.</param>
        private static void MergeEmissions(ISource source, Action<IList<Emission>, IList<Emission>> emissionMergeAction)
        {
            // A null source or emission list is a no-op, so these can be passed straight as an
            // Action<ISource>.
            if (source == null || source.Emissions == null)
            {
                return;
            }

            var substancesWithMultipleEmissions = GetSubstancesWithMultipleEmissions(source);
            if (!substancesWithMultipleEmissions.Any())
            {
                return;
            }

            var emissionsToDelete = new List<Emission>();

            foreach (var substanceName in substancesWithMultipleEmissions)
            {
                // Emissions are grouped by year and period because only emissions sharing
                // substance, year and period are merged.
                var substanceEmissionsPerYearPeriodPair = GetSubstanceEmissionsPerYearPeriodPair(source, substanceName);

                foreach (var yearPeriodPair in substanceEmissionsPerYearPeriodPair.Values)
                {
                    // A group of one has nothing to merge with and is left as is.
                    if (yearPeriodPair.Count == 1)
                    {
                        continue;
                    }

                    // The action changes the first emission of the group in place and queues the
                    // rest for deletion.
                    emissionMergeAction(yearPeriodPair, emissionsToDelete);
                }
            }

            // Deleting after all groups are handled keeps source.Emissions unchanged while its
            // groups are built from it.
            foreach (var emissionToDelete in emissionsToDelete)
            {
                source.Emissions.Remove(emissionToDelete);
            }
        }

        /// <summary>
        /// Merges the provided <see cref="Emission"/>s by adding substance values (and af the effective values) and recalculating the removal efficiency of the first
        /// emission in the list then changing the value of the first emission to match the sum of the values of all items in the list, and the removal efficiency to
        /// match the collected removal efficiency.
        /// </summary>
        /// <param name="emissionsToMerge">The emissions to merge.</param>
        /// <param name="emissionsToDelete">List of emissions to delete afterwards.</param>
        private static void AverageRemEffEmissionMergeAction(IList<Emission> emissionsToMerge, IList<Emission> emissionsToDelete)
        {
            // The first emission becomes the merged one. Its own Value and EffectiveValue are the
            // starting totals.
            var mergedEmission = emissionsToMerge[0];
            var cumulativeEffectiveValue = mergedEmission.EffectiveValue;
            for (var i = 1; i < emissionsToMerge.Count; i++)//Skip the first.
            {
                mergedEmission.Value += emissionsToMerge[i].Value;
                cumulativeEffectiveValue += emissionsToMerge[i].EffectiveValue;
                emissionsToDelete.Add(emissionsToMerge[i]);
            }
            // Removal efficiency is taken from total effective value over total value. Example:
            // values 10 and 30 with effective values 8 and 12 give 100 - 100 * 20 / 40 = 50.
            mergedEmission.RemovalEfficiency = (-100f * (cumulativeEffectiveValue / mergedEmission.Value)) + 100f;
        }

        /// <summary>
        /// Merges the provided <see cref="Emission"/>s by taking the effective value of each (and not taking removal efficiency into account) of each and adding all of them
        /// together and the first item in the list will be changed to have the new total value as its value and the removal efficiency value will be set to 0.
        /// </summary>
        /// <param name="emissionsToMerge">The emissions to merge.</param>
        /// <param name="emissionsToDelete">List of emissions to delete afterwards.</param>
        private static void EffluentValueEmissionMergeAction(IList<Emission> emissionsToMerge, IList<Emission> emissionsToDelete)
        {
            var mergedEmission = emissionsToMerge[0];
            // Value is reset to the effective value first, so the total is of effective values
            // only. Efficiency 0 keeps the merged emission from being reduced again.
            mergedEmission.Value = mergedEmission.EffectiveValue;
            mergedEmission.RemovalEfficiency = 0;
            for (var i = 1; i < emissionsToMerge.Count; i++)//Skip the first.
            {
                mergedEmission.Value += emissionsToMerge[i].EffectiveValue;
                emissionsToDelete.Add(emissionsToMerge[i]);//Delete this item since it's value has been merged
            }
        }

        /// <summary>
        /// This class has no Equals or GetHashCode override, so two instances with equal fields are
        /// different dictionary keys. Lookups must match on Year and Period.
        /// </summary>
        public class YearPeriodPair
        {
            public int Year { get; set; }
            public int Period { get; set; }
        }

        /// <summary>
        /// Gets the substance emissions per year period pair
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="substanceName">Name of the substance.</param>
        /// <returns>A dictionary with <see cref="YearPeriodPair"/> as keys and <see cref="IList{T}"/> of <see cref="Emission"/> as values.</returns>
        public static Dictionary<YearPeriodPair, IList<Emission>> GetSubstanceEmissionsPerYearPeriodPair(ISource source, string substanceName)
        {
            // Null input gives an empty dictionary, not an exception.
            if (source == null || source.Emissions == null || substanceName == null)
            {
                return new Dictionary<YearPeriodPair, IList<Emission>>();
            }

            var substanceEmissions = source.Emissions.Where(e => e.Substance == substanceName);
            var yearPeriodPairEmissions = new Dictionary<YearPeriodPair, IList<Emission>>();

            foreach (var emissionForSubstance in substanceEmissions)
            {
                // The key is found by its field values because reference equality would make a new
                // key for every emission.
                var yearPeriodPair = yearPeriodPairEmissions.Keys.FirstOrDefault(k => k.Year == emissionForSubstance.Year 
                                                                                   && k.Period == emissionForSubstance.Period);
                if (yearPeriodPair == null)
                {
                    yearPeriodPair = new YearPeriodPair
                                         {
                                             Year = emissionForSubstance.Year,
                                             Period = emissionForSubstance.Period
                                         };
                    yearPeriodPairEmissions.Add(yearPeriodPair, new List<Emission>());
                }
                yearPeriodPairEmissions[yearPeriodPair].Add(emissionForSubstance);
            }

            return yearPeriodPairEmissions;
        }

        /// <summary>
        /// Gets the collection of substances with multiple emissions.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>The collection of substance names.</returns>
        public static IEnumerable<string> GetSubstancesWithMultipleEmissions(ISource source)
        {
            if (source == null || source.Emissions == null)
            {
                return new Collection<string>();
            }

            var allSubstances = source.Emissions.Select(e => e.Substance);
            // Only substances that occur more than once are returned. The result is lazy and
            // reflects source.Emissions when enumerated.
            var duplicateSubstances = allSubstances.Distinct().Where(ds => allSubstances.Count(s => s == ds) > 1);
            return duplicateSubstances;
        }
    }
}
