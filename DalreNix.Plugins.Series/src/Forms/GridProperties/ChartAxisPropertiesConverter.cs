/*
 * Type converter for ChartAxisProperties in a property grid. As an ExpandableObjectConverter it
 * lets the grid unfold an axis into its own properties, and when the collapsed row needs text it
 * shows the axis Title.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace DalreNix.Plugins.Series.Forms.GridProperties
{
    public class ChartAxisPropertiesConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(ChartAxisProperties)) return true;

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if ((destinationType == typeof(string)) && value is ChartAxisProperties)
            {
                ChartAxisProperties chartAxisProperties = (ChartAxisProperties)value;

                // A null Title yields null here; every other value and destination type pair falls
                // through to the base conversion.
                return chartAxisProperties.Title;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
