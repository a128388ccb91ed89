/*
 * Applies per-substance source measure rules to an emission. The first rule whose substance name
 * equals the emission's substance is used, either as a removal efficiency on the emission's Value
 * or as a percentage reduction of its EffectiveValue. Without a matching rule, EffectiveValue is
 * returned unchanged.
 */
using System;
using System.Linq;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Editing;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Measures.SourceMeasures
{
    [Entity]
    public abstract class SourceMeasureDefinition<TObject> : RuleMeasureDefinition<TObject, SourceMeasureRule>, ISourceMeasureDefinition 
        where TObject : ISource
    {
        public SourceEmissionType SourceEmissionType { get; set; }

        public bool IsRemovalEfficiency { get; set; }

        public bool ApplyImprovementsOnly { get; set; }

        public float ApplyMeasure(Emission emission)
        {
            var relevantRule = Rules.FirstOrDefault(r => r.Substance != null && emission.Substance == r.Substance.Name);

            if (relevantRule == null)
            {
                return emission.EffectiveValue;
            }

            if (IsRemovalEfficiency)
            {
                // apply removal
                // if ApplyImprovementsOnly then only apply the rule if it is better than emission.RemovalEfficiency
                var percentage = ApplyImprovementsOnly && relevantRule.Value <= emission.RemovalEfficiency ? emission.RemovalEfficiency : relevantRule.Value;
                // Removal starts from emission.Value, not EffectiveValue. With rule 80, existing
                // efficiency 90 and ApplyImprovementsOnly set, the better 90 is kept, so a Value
                // of 200 gives (1 - 90/100) * 200 = 20.
                return ReduceBy(percentage, emission.Value);
            }

            // apply reduction factor
            return ReduceBy(relevantRule.Value, emission.EffectiveValue);
        }

        public override string VariableInfo
        {
            get
            {
                var sourceEmissionDescription = SourceEmissionType != null ? SourceEmissionType.UniqueDescription : "";

                // Rules without a substance are skipped, and the trailing comma and space are
                // trimmed, so substances A and B give "A, B".
                var ruleSubstances = Rules.Aggregate("", (current, rule) => current + (rule.Substance != null ? rule.Substance.Name + ", " : "")).TrimEnd(' ', ',');

                return string.Format("{0} - ({1})", sourceEmissionDescription, ruleSubstances);
            }
        }

        /// <summary>
        /// The percentage is on a 0–100 scale, so percentage 30 and value 50 give 0.7 * 50 = 35.
        /// </summary>
        private static float ReduceBy(float percentage, float value)
        {
            return (1 - percentage/100)*value;
        }
    }
}
