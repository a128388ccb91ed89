using System.Linq;
using ObraZo.Utils.Aop;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Metrics
{
    public class DiscreteClassification<T> : Classification<T> 
        where T : ClassificationClass
    {
        public float EvaluateClassNumber(float value)
        {
            // NaN input returns the missing-value marker -999.9.
            if (float.IsNaN(value))
            {
                return -999.9f;
            }

            var classLimitsAreAscending = ClassLimitsAreAscending();
            if (!classLimitsAreAscending.HasValue)
            {
                // int.MinValue signals an empty or inconsistent class set.
                return (float)int.MinValue;
            }

            var classesOrdered = classLimitsAreAscending.Value ? 
                from mc in Classes orderby mc.ClassNumber ascending select mc 
                : from mc in Classes orderby mc.ClassNumber descending select mc;

            // Look at the first value that is higher than the value
            foreach (var mc in classesOrdered)
            {
                // Lower limits are not checked: a value below the first class still falls into it,
                // and a value on a boundary belongs to the upper class.
                if (value < mc.UpperLimit)
                {
                    return mc.ClassNumber;
                }
            }

            // Assume we have something like 1.0 - 1.5, 1.5 - 2.5, 2.5 - 3.0
            // If value == 3 we still get class 3 even if it's not higher then 3.0
            var discreteClass = classesOrdered.Last();
            return discreteClass.ClassNumber;
        }
    }

    public class DiscreteClassification : DiscreteClassification<ClassificationClass> { }
}
