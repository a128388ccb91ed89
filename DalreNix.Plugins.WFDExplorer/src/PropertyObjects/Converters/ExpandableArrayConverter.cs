/*
 * Changes how an array is summarised as text in a property grid, and leaves all other behaviour to
 * the standard ArrayConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Converters
{
    public class ExpandableArrayConverter : ArrayConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // An array of three elements is shown as "Count (3)". Any other value or target type
            // goes to ArrayConverter, which still lets the elements be expanded.
            if (destinationType == typeof(string) && value is Array)
            {
                return string.Format("Count ({0})", ((Array)value).Length);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
