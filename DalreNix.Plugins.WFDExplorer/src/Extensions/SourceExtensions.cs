/*
 * Emission queries and totals for an ISource. The filters split a source's emissions by year and
 * period into those of the water substance (inflows) and all other substances. The totals run the
 * non-water emissions through a per-substance sum, either scaled by a single fraction or adjusted
 * by matching source measure definitions. GetSourceMeasure checks the definitions for substances
 * declared twice and then picks the one whose rules name the emission's substance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.SourceMeasures;
using WFDExplorer.EcologyKnowledgeBase;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.Extensions
{
    public static class SourceExtensions
    {
        public static void Add(this ISource source, IEnumerable<Emission> emissions)
        {
            foreach (var emission in emissions)
                source.Add(emission);
        }

        /// <summary>
        /// Matching is by the water substance's Name against each emission's Substance string; an
        /// emission with Period 0 matches whatever period is asked for.
        /// </summary>
        public static IEnumerable<Emission> GetInFlowsBy(this ISource source, int year, int period, ISubstance waterSubstance)
        {
            return source.Emissions.Where(e => (e.Period == period || e.Period == 0) && e.Year == year && e.Substance == waterSubstance.Name);
        }

        /// <summary>
        /// Same period-0 rule as GetInFlowsBy, but keeps every substance except the water
        /// substance.
        /// </summary>
        public static IEnumerable<Emission> GetEmissionsBy(this ISource source, int year, int period, ISubstance waterSubstance)
        {
            return source.Emissions.Where(e => (e.Period == period || e.Period == 0) && e.Year == year && e.Substance != waterSubstance.Name);
        }

        /// <summary>
        /// Unlike the ISubstance overloads, this one requires an exact period match, so Period 0
        /// emissions are not included.
        /// </summary>
        public static IEnumerable<Emission> GetEmissionsBy(this ISource source, int year, int period, string substanceName)
        {
            return source.Emissions.Where(e => e.Period == period && e.Year == year && e.Substance == substanceName);
        }

        /// <summary>
        /// Passing null definitions means no measure applies and every emission counts at its
        /// EffectiveValue.
        /// </summary>
        public static IDictionary<string, float> GetEmissionTotal(this ISource source, int year, int period, ISubstance waterSubstance)
        {
            return source.GetEmissionTotal(year, period, null, waterSubstance);
        }

        public static IDictionary<string, float> GetEmissionTotal(this ISource source, int year, int period, IEnumerable<ISourceMeasureDefinition> definitions, ISubstance waterSubstance )
        {
            var result = new Dictionary<string, float>();

            var emissions = source.GetEmissionsBy(year, period, waterSubstance);
            // Only definitions for this source's emission type are considered; null becomes an
            // empty sequence so GetSourceMeasure can still enumerate it.
            var substanceMeasures = definitions != null ? definitions.Where(d => d.SourceEmissionType == source.SourceEmissionType) : Enumerable.Empty<ISourceMeasureDefinition>();

            foreach (var emission in emissions)
            {
                var substanceName = emission.Substance;
                var definition = GetSourceMeasure(substanceMeasures, substanceName);
                // A matching definition decides the value through ApplyMeasure; without one the
                // emission's EffectiveValue is used unchanged.
                var value = definition != null ? definition.ApplyMeasure(emission) : emission.EffectiveValue;
                // Values are summed per substance name, so emissions of N with values 3 and 2 give
                // a total of 5 under the key N.
                if (!result.ContainsKey(substanceName))
                {
                    result.Add(substanceName, value);
                }
                else
                {
                    result[substanceName] += value;
                }
            }

            return result;
        }

        /// <summary>
        /// Apply a fraction to the emissions
        /// </summary>
        public static IDictionary<string, float> GetEmissionTotal(this ISource source, int year, int period, float fraction, ISubstance waterSubstance)
        {
            var result = new Dictionary<string, float>();

            var emissions = source.GetEmissionsBy(year, period, waterSubstance);
            foreach (var emission in emissions)
            {
                var substanceName = emission.Substance;
                // Every emission is scaled by the same fraction before summing: N values 4 and 2
                // with fraction 0.5 give N = 3.
                var value = emission.EffectiveValue * fraction;
                if (!result.ContainsKey(substanceName))
                {
                    result.Add(substanceName, value);
                }
                else
                {
                    result[substanceName] += value;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns null when no rule names the substance, which sends the caller to EffectiveValue.
        /// </summary>
        private static ISourceMeasureDefinition GetSourceMeasure(IEnumerable<ISourceMeasureDefinition> definitions, string substanceName)
        {
            var substances = definitions.SelectMany(d => d.Rules).Select(r => r.Substance);
            // The duplicate check runs on every call, once per emission, and throws
            // ArgumentException if any substance appears in more than one rule across the given
            // definitions; it compares substance objects, while the lookup below compares names.
            if (substances.Distinct().Count() != substances.Count())
                throw new ArgumentException(Resources.Source_GetSourceMeasure_Two_measures_are_declared_for_the_same_emission);

            // Takes the first definition that has a rule with that substance name.
            return definitions
                .FirstOrDefault(d => d.Rules.Any(r => r.Substance.Name == substanceName));
        }
    }
}
