using System.Collections.Generic;
using System.Linq;
using ObraZo.Shell.Core.Workflow.DataItems;

namespace ObraZo.Shell.Gui
{
    /// <summary>
    /// Finds the object properties to show for a selected object.
    /// </summary>
    public static class PropertyResolver
    {
        /// <summary>
        /// The object properties of the property info registered for the nearest type of the data;
        /// a data item without one of its own is shown through its value. Null when no property
        /// info fits.
        /// </summary>
        public static object GetObjectProperties(IEnumerable<PropertyInfo> propertyInfos, object data)
        {
            if (data == null)
            {
                return null;
            }

            var propertyInfo = GetPropertyInfo(propertyInfos.ToList(), data);
            if (propertyInfo != null)
            {
                return propertyInfo.CreateObjectProperties(data);
            }

            var dataItem = data as IDataItem;
            return dataItem != null ? GetObjectProperties(propertyInfos, dataItem.Value) : null;
        }

        private static PropertyInfo GetPropertyInfo(IList<PropertyInfo> propertyInfos, object data)
        {
            var type = data.GetType();
            var candidates = propertyInfos.Where(pi => pi.ObjectType.IsAssignableFrom(type) && (pi.AdditionalDataCheck == null || pi.AdditionalDataCheck(data))).ToList();
            return candidates.FirstOrDefault(pi => pi.ObjectType == type) ??
                   candidates.FirstOrDefault(pi => !candidates.Any(o => o.ObjectType != pi.ObjectType && pi.ObjectType.IsAssignableFrom(o.ObjectType)));
        }
    }
}
