/*
 * Defines one class of a classification as a class number with a lower and an upper limit. The
 * public constructor accepts only a strictly increasing range, and all three setters are private
 * to this class.
 */
using System;
using ObraZo.Utils.Aop;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Metrics
{
    public class ClassificationClass : ObraZo.Utils.Data.Unique<long>
    {
        [Obsolete("Only added for NHibernate")]
        protected ClassificationClass() { }

        public ClassificationClass(float classNumber, float lowerLimit, float upperLimit)
        {
            // Equal limits also throw, as in (1, 2.5, 2.5), so every class built here spans a
            // non-empty range.
            if (lowerLimit >= upperLimit)
            {
                throw new ArgumentException(Resources.ClassificationClass_Upper_limit_not_bigger_than_lower_limit);
            }

            ClassNumber = classNumber;
            LowerLimit = lowerLimit;
            UpperLimit = upperLimit;
        }

        public float ClassNumber { get; private set; }
        public float LowerLimit { get; private set; }
        public float UpperLimit { get; private set; }
    }
}
