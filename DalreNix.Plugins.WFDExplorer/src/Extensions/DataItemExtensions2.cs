using System.Collections.Generic;
using System.Linq;
using ObraZo.Shell.Core.Workflow.DataItems;

namespace DalreNix.Plugins.WFDExplorer.Extensions
{
    public static class DataItemExtensions2
    {
        /// <summary>
        /// Cast a data item value to the specified type.
        /// </summary>
        /// <typeparam name="T">The type of the value in the data item</typeparam>
        /// <returns>A IEnumerable of values of the data items</returns>
        public static IEnumerable<T> SelectValuesOfType<T>(this IEnumerable<IDataItem> dataItems)
        {
            // Deferred: nothing is read until enumerated. Null items and null values are skipped,
            // and an empty input gives an empty sequence.
            return dataItems.Where(di => di != null && di.Value != null && di.Value is T).Select(di => (T) di.Value);
        }
    }
}
