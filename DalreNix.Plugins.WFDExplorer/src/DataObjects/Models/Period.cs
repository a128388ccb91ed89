/*
 * Holds a named, numbered time span from StartTime to EndTime, which can be copied and compared by
 * value.
 */
using ObraZo.Utils;
using ObraZo.Utils.Data;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Models
{
    /// <summary>
    /// Class to store a period on
    /// </summary>
    public class Period : Unique<long>, INameable
    {
        public Period()
        {
        }

        /// <summary>
        /// Copies only the four properties declared here, so the copy and the source compare as
        /// equal through IsEqual.
        /// </summary>
        public Period(Period period)
        {
            Name = period.Name;
            Number = period.Number;
            StartTime = period.StartTime;
            EndTime = period.EndTime;
        }

        public string Name { get; set; }

        public int Number { get; set; }

        public System.DateTime StartTime { get; set; }
        public System.DateTime EndTime { get; set; }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Compares the four properties by value rather than by reference, so two separate
        /// instances with the same name, number and times count as equal; null gives false.
        /// </summary>
        public bool IsEqual(Period period)
        {
            return (period != null &&
                Name == period.Name &&
                Number == period.Number &&
                StartTime == period.StartTime &&
                EndTime == period.EndTime);
        }
    }
}
