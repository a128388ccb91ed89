using System;
using System.Linq;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;
using ObraZo.Utils.IO;
using ObraZo.Functions;
using ObraZo.Functions.Generic;
using ObraZo.Functions.Filters;
using ObraZo.Shell.Core;
using ObraZo.Units;
using log4net;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Metrics
{
    /// <summary>
    /// Maps a metric value to a fractional class number by interpolating inside the class whose
    /// upper limit first covers the value.
    /// </summary>
    public class RangeClassification<T> : Classification<T>
        where T : RangeClassificationClass
    {
        public float EvaluateClassNumber(float value)
        {
            if (float.IsNaN(value))
            {
                // A NaN value gets this fixed sentinel instead of a class number.
                return -999.9f;
            }

            var isAscending = ClassLimitsAreAscending();

            if (isAscending == null)
            {
                // Sentinel returned when ClassLimitsAreAscending cannot give a direction.
                return -2.1474836e+09f;
            }

            // Classes are walked by class number, ascending or descending to follow the direction
            // of the limits, so the first upper limit at or above the value decides the class.
            var sortedClasses = isAscending.Value ? 
            Classes.OrderBy(mc => mc.ClassNumber) : 
            Classes.OrderByDescending(mc => mc.ClassNumber);

            // We lezen nu de array van classificatie objecten in.
            foreach (var metricClass in sortedClasses) 
            {
                // Voor puntjes die binnen de range liggen: value <= metricClass.UpperLimit
                if (value <= metricClass.UpperLimit)
                {
                    // A zero range means every value in the class maps to the bare class number.
                    if (metricClass.ClassRange == 0)
                    {
                        return metricClass.ClassNumber;
                    }

                    // Example: class 2, range 1, limits 0.4 to 0.6, value 0.5 gives 2 + 1 / 0.2 *
                    // 0.1 = 2.5.
                    return metricClass.ClassNumber + metricClass.ClassRange / (metricClass.UpperLimit - metricClass.LowerLimit) * (value - metricClass.LowerLimit);
                }

            }

            // A value above every upper limit gets the last class number. With no classes, Last
            // throws.
            return sortedClasses.Last().ClassNumber;
        }
    }

    public class RangeClassification : RangeClassification<RangeClassificationClass>
    {
        
    }

    public class RangeClassificationClass : ClassificationClass
    {
        /// <summary>
        /// Only for NHibernate; ClassRange stays 0 until it is loaded.
        /// </summary>
        [Obsolete("Only added for NHibernate")]
        public RangeClassificationClass()
        {
        }

        /// <summary>
        /// Constructs a Classification class
        /// </summary>
        /// <param name="classNumber"></param>
        public RangeClassificationClass(float classNumber, float classRange, float lowerLimit, float upperLimit)
            : base(classNumber, lowerLimit, upperLimit)
        {
            // Only settable here, so a class's range is fixed after construction.
            this.ClassRange = classRange;
        }


        /// <summary>
        /// The ClassRange defines the size of the class number range over which values between the lower and upper limit are spread.
        /// </summary>
        public float ClassRange { get; private set; }
    }
}
