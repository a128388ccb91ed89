using System.Globalization;
using System.Text.RegularExpressions;

namespace ObraZo.Utils.RegularExpressions
{
    /// <summary>
    /// Values read from the groups of a regular expression match.
    /// </summary>
    public static class RegularExpression
    {
        /// <summary>
        /// The named group of the match read as a number (invariant culture); the default value
        /// when the match failed or the group holds no number.
        /// </summary>
        public static float ParseSingle(Match match, string groupName, float defaultValue)
        {
            float value;
            if (match == null || !match.Success || !float.TryParse(match.Groups[groupName].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return defaultValue;
            }
            return value;
        }
    }
}
