using System.Globalization;

namespace ObraZo.Utils.Globalization
{
    /// <summary>
    /// The formats of times and numbers of the user's regional settings.
    /// </summary>
    public static class RegionalSettingsManager
    {
        public static string DateTimeFormat
        {
            get { return CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern; }
        }
    }
}
