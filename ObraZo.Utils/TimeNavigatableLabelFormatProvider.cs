using System;

namespace ObraZo.Utils
{
    /// <summary>
    /// Formats the times of an ITimeNavigatable on the time navigator's axis.
    /// </summary>
    public class TimeNavigatableLabelFormatProvider
    {
        public TimeNavigatableLabelFormatProvider()
        {
            DateTimeFormat = "yyyy-MM-dd HH:mm";
        }

        /// <summary>
        /// Format string of the times.
        /// </summary>
        public string DateTimeFormat { get; set; }

        public virtual string FormatLabel(DateTime time)
        {
            return time.ToString(DateTimeFormat);
        }
    }
}
