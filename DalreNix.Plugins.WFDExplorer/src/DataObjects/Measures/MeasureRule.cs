using System;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Reflection;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Measures
{
    /// <summary>
    /// A rule that should be applied to another variable
    /// </summary>
    [Entity]
    public abstract class MeasureRule : ObraZo.Utils.Data.Unique<long>, ICloneable
    {
        /// <summary>
        /// Percentage with which to reduce a substance
        /// </summary>
        public float Value { get; set; }
        public abstract float ApplyRule(float value);

        public object Clone()
        {
            // A memberwise copy, so reference members such as the substance are shared with the
            // original.
            return TypeUtils.MemberwiseClone(this); //needed to clone long, double etc.
        }
    }
}
