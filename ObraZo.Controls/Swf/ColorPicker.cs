using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;

namespace ObraZo.Controls.Swf
{
    /// <summary>
    /// Colours offered to pick from.
    /// </summary>
    public static class ColorPicker
    {
        /// <summary>
        /// The named colours the type declares as static properties (typeof(Color): Color.Red, ...).
        /// </summary>
        public static IEnumerable<Color> GetConstants(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Static)
                       .Where(p => p.PropertyType == typeof(Color))
                       .Select(p => (Color) p.GetValue(null, null));
        }
    }
}
