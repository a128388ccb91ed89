using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace ObraZo.Utils.Binding
{
    /// <summary>
    /// Lists the values of an enum for binding to a list control: Key is the value, Value the text
    /// of its description (or its name when it has none); a value with several names is listed once.
    /// </summary>
    public static class EnumBindingHelper
    {
        public static List<KeyValuePair<T, string>> ToList<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<T>().Distinct().Select(v => new KeyValuePair<T, string>(v, GetDescription(v))).ToList();
        }

        private static string GetDescription(object value)
        {
            var description = value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static)
                                   .Where(f => Equals(f.GetValue(null), value))
                                   .SelectMany(f => f.GetCustomAttributes(typeof(DescriptionAttribute), false).OfType<DescriptionAttribute>())
                                   .FirstOrDefault();
            return description != null ? description.Description : value.ToString();
        }
    }
}
