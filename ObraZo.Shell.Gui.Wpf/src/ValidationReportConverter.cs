using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace ObraZo.Shell.Gui.Wpf.Validation
{
    /// <summary>
    /// Flatten the validation report into a list that can be shown in a grid.
    /// </summary>
    public class ValidationReportConverter : IMultiValueConverter
    {
        /// <summary>
        /// Each value must be an enumerable of reference items, or the cast throws; a null element
        /// inside values also throws.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null)
            {
                return null;
            }
            // Concatenates all bound collections in the order the bindings are declared.
            return values.SelectMany(v => (IEnumerable<object>)v).ToList();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("Cannot perform reverse-conversion");
        }
    }
}
