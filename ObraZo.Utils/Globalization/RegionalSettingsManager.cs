using System.Globalization;

namespace ObraZo.Utils.Globalization
{
    /// <summary>
    /// The formats of times and numbers of the user's regional settings.
    /// </summary>
    public static class RegionalSettingsManager
    {
        private static string realNumberFormat = "G";

        /// <summary>
        /// Format (as for ToString) in which real numbers are shown; the general format unless set.
        /// </summary>
        public static string RealNumberFormat
        {
            get { return realNumberFormat; }
            set { realNumberFormat = value; }
        }

        public static string DateTimeFormat
        {
            get { return CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern; }
        }
    }
}
