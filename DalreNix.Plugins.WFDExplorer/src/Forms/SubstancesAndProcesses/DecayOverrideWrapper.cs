/*
 * Exposes one entry of a decay-override function as bindable row properties, keyed by a
 * substance-tag pair. Decay reads and writes the function's first component, and
 * TemperatureCoefficient its second, with the pair as argument. A missing value reads as NaN. Tag
 * edits go straight into the pair object.
 */
using System;
using DalreNix.Plugins.WFDExplorer.DataObjects.SubstancesAndProcesses;
using ObraZo.Functions;

namespace DalreNix.Plugins.WFDExplorer.Forms.SubstancesAndProcesses
{
    public class DecayOverrideWrapper
    {
        private readonly SubstanceTagPair substanceTagPair;
        private readonly Function decayOverridesFunction;

        /// <summary>
        /// Both readonly fields stay null with this constructor, so Tag, Decay or
        /// TemperatureCoefficient would throw NullReferenceException on such an instance.
        /// </summary>
        [Obsolete("Only needed for creating new rows in a table view via a binding source")]
        public DecayOverrideWrapper() {}

        public DecayOverrideWrapper(SubstanceTagPair substanceTagPair, Function decayOverridesFunction)
        {
            this.substanceTagPair = substanceTagPair;
            this.decayOverridesFunction = decayOverridesFunction;
        }

        public SubstanceTagPair SubstanceTagPair
        {
            get { return substanceTagPair; }
        }

        public string Tag
        {
            get { return substanceTagPair.Tag; }
            set { substanceTagPair.Tag = value; }
        }

        public float Decay
        {
            get
            {
                // Null means no override is stored for this pair. Otherwise the object is unboxed
                // as float, which throws InvalidCastException for any other boxed type.
                object value = decayOverridesFunction.Components[0][substanceTagPair];
                
                if (value == null)
                {
                    return float.NaN;
                }

                return (float)value;
            }
            set { decayOverridesFunction.Components[0][substanceTagPair] = value; }
        }

        public float TemperatureCoefficient
        {
            get 
            {
                // Same lookup as Decay, but on the second component.
                object value = decayOverridesFunction.Components[1][substanceTagPair];

                if (value == null)
                {
                    return float.NaN;
                }

                return (float)value;
            }
            set { decayOverridesFunction.Components[1][substanceTagPair] = value; }
        }
    }
}
