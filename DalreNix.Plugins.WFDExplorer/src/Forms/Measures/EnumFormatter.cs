/*
 * Turns enum values into their description text through EnumDescriptionAttributeTypeConverter, and
 * leaves other values to plain ToString.
 */
using System;
using ObraZo.Utils;

namespace DalreNix.Plugins.WFDExplorer.Forms.Measures
{
    public class EnumFormatter : ICustomFormatter
    {
        #region ICustomFormatter Members

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            // arg must not be null, because GetType is called on it. The format string and the
            // provider are ignored in both branches.
            if (!arg.GetType().IsEnum)
            {
                return arg.ToString();
            }

            return EnumDescriptionAttributeTypeConverter.GetEnumDescription((Enum)arg);
        }

        #endregion
    }
}
