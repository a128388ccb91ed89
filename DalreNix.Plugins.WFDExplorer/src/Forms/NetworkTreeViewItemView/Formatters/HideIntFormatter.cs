/*
 * Shows a value as text unless it equals one chosen integer, which shows as empty. Text that
 * int.TryParse rejects, such as "2.5", also gives an empty string.
 */
using System;
using ObraZo.Utils.Globalization;

namespace DalreNix.Plugins.WFDExplorer.Forms.NetworkTreeViewItemView.Formatters
{
    public class HideIntFormatter : ICustomFormatter
    {
        private readonly int intToHide;

        public HideIntFormatter(int intToHide)
        {
            this.intToHide = intToHide;
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            int intResult;

            if (!int.TryParse(arg.ToString(), out intResult))
            {
                return "";
            }

            if (intResult != intToHide)
            {
                // The regional real-number format string is applied to the int.
                return intResult.ToString(RegionalSettingsManager.RealNumberFormat);
            }

            return "";
        }
    }
}
