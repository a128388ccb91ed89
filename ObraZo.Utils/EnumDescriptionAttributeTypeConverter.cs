using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace ObraZo.Utils
{
    /// <summary>
    /// Shows the values of an enum by the text of their [Description] (the name when they have
    /// none) and reads such a text back as the value.
    /// </summary>
    public class EnumDescriptionAttributeTypeConverter : EnumConverter
    {
        public EnumDescriptionAttributeTypeConverter(Type type) : base(type)
        {
        }

        /// <summary>
        /// The text of the [Description] of the value, else its name.
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            var field = value.GetType().GetField(value.ToString(), BindingFlags.Public | BindingFlags.Static);
            if (field == null)
            {
                return value.ToString();
            }
            var description = field.GetCustomAttributes(typeof(DescriptionAttribute), false).OfType<DescriptionAttribute>().FirstOrDefault();
            return description != null ? description.Description : value.ToString();
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is Enum)
            {
                return GetEnumDescription((Enum) value);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            if (text != null)
            {
                foreach (Enum enumValue in Enum.GetValues(EnumType))
                {
                    if (GetEnumDescription(enumValue) == text)
                    {
                        return enumValue;
                    }
                }
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
