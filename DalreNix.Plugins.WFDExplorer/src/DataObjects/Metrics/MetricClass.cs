using System;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Metrics
{
    /// <summary>
    /// Class <see cref="MetricClass"/> contains a class number and its lower and upper limits.
    /// The minimum <see cref="ClassificationClass.ClassNumber"/> should be 1 and the maximum should be 5.
    /// </summary>
    public class MetricClass : ClassificationClass
    {
        [Obsolete("Only added for NHibernate")]
        public MetricClass() {}

        /// <summary>
        /// The base constructor runs before these checks, so an out-of-range number is stored
        /// before the exception is thrown.
        /// </summary>
        public MetricClass(int classNumber, float lowerLimit, float upperLimit) : base(classNumber, lowerLimit, upperLimit)
        {
            // Class numbers are allowed from 1 to 5 inclusive.
            if(classNumber < 1)
                throw new ArgumentException(Resources.MetricClass_Class_number_smaller_than_1);
            if(classNumber > 5)
                throw new ArgumentException(Resources.MetricClass_Class_number_bigger_than_5);
        }
    }
}
