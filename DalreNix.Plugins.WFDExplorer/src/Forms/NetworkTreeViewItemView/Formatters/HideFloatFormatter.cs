/*
 * Formats a cell value as text, but shows an empty string for one chosen float, so that value
 * reads as a blank cell. The argument is turned into text with ToString, parsed back as a float,
 * and written with the real-number format from the regional settings. Text that does not parse
 * also gives an empty string.
 */
using System;
using System.Windows.Forms;
using ObraZo.Shell.Gui;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Globalization;

namespace DalreNix.Plugins.WFDExplorer.Forms.NetworkTreeViewItemView.Formatters
{
    public class HideFloatFormatter : ICustomFormatter
    {
        private readonly float floatToHide;

        public HideFloatFormatter(float floatToHide)
        {
            this.floatToHide = floatToHide;
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            float floatResult;

            if (!float.TryParse(arg.ToString(), out floatResult))
            {
                return "";
            }

            // NaN never equals itself, so the plain comparison below could not hide it; this
            // branch uses IsNaN instead. Example: with floatToHide NaN, arg NaN gives "" and arg
            // 2.5 gives 2.5.
            if (float.IsNaN(floatToHide))
            {
                if (!float.IsNaN(floatResult))
                {
                    return floatResult.ToString(RegionalSettingsManager.RealNumberFormat);
                }

                return "";
            }
            
            if (floatResult != floatToHide)
            {
                return floatResult.ToString(RegionalSettingsManager.RealNumberFormat);
            }

            return "";
        }
    }
}
