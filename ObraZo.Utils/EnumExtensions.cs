using System;

namespace ObraZo.Utils
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The text of the [Description] of the value, else its name.
        /// </summary>
        public static string GetEnumDescription(this Enum value)
        {
            return EnumDescriptionAttributeTypeConverter.GetEnumDescription(value);
        }
    }
}
