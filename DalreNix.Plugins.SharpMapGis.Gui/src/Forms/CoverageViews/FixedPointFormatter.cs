/*
 * Shows a numeric flag as text: exactly 0.0 gives the "not fixed" label, exactly 1.0 the "fixed"
 * label, anything else an empty string.
 */
using System;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms.CoverageViews
{
    class FixedPointFormatter : ICustomFormatter
    {
        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            // Unboxing needs a boxed double; a boxed int or null throws.
            var d = (double)arg;
            if (d == 0.0)
            {
                return Properties.Resources.FixedPointFormatter_Format_Not_fixed;
            }
            if (d == 1.0)
            {
                return Properties.Resources.FixedPointFormatter_Format_Fixed;
            }
            return "";
        }
    }
}
