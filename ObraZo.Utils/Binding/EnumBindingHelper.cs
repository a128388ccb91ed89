using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ObraZo.Utils.Binding
{
    /// <summary>
    /// Lists the values of an enum for binding to a list control: Key is the value, Value the text
    /// of its description (or its name when it has none).
    /// </summary>
    public static class EnumBindingHelper
    {
        public static IList<KeyValuePair<T, string>> ToList<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<T>().Select(v => new KeyValuePair<T, string>(v, GetDescription(v))).ToList();
        }

        private static string GetDescription(object value)
        {
            var field = value.GetType().GetField(value.ToString());
            var description = field != null
                                  ? field.GetCustomAttributes(typeof(DescriptionAttribute), false).OfType<DescriptionAttribute>().FirstOrDefault()
                                  : null;
            return description != null ? description.Description : value.ToString();
        }
    }
}
