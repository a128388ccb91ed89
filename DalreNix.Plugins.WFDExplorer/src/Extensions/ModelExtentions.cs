/*
 * Filters a model's data items by role and by value type, looking either at its direct DataItems
 * or at all items found recursively.
 */
using System.Collections.Generic;
using System.Linq;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Utils;

namespace DalreNix.Plugins.WFDExplorer.Extensions
{
    public static class ModelExtentions
    {
        public static IEnumerable<IDataItem> GetDataItems<T>(this ObraZo.Shell.Core.Workflow.IModel model, DataItemRole dataItemRole)
        {
            // The role test needs every flag of dataItemRole to be set. An item with roles A | B
            // matches a request for A, but a request for A | B skips an item with only A. An item
            // whose Value is null fails the is T test.
            return model.DataItems.Where(
                di => (di.Role & dataItemRole) == dataItemRole && di.Value is T);
        }

        public static IEnumerable<IDataItem> GetDataItemsRecursive<T>(this ObraZo.Shell.Core.Workflow.IModel model, DataItemRole dataItemRole)
        {
            // Keeps only the IDataItem entries from the recursive walk, then applies the same role
            // and type test.
            return model.GetAllItemsRecursive().OfType<IDataItem>().Where(
                di => (di.Role & dataItemRole) == dataItemRole && di.Value is T);
        }

        public static IEnumerable<T> GetDataItemValues<T>(this ObraZo.Shell.Core.Workflow.IModel model, DataItemRole dataItemRole)
        {
            return model.DataItems.Where(
                di => (di.Role & dataItemRole) == dataItemRole).SelectValuesOfType<T>();
        }

        public static IEnumerable<T> GetDataItemValuesRecursive<T>(this ObraZo.Shell.Core.Workflow.IModel model, DataItemRole dataItemRole)
        {
            return model.GetAllItemsRecursive().OfType<IDataItem>().Where(
                di => (di.Role & dataItemRole) == dataItemRole).SelectValuesOfType<T>();
        }
    }
}
