/*
 * A data item that contains other data items. While an item is in its list, the set keeps that
 * item's Owner and Parent pointing at itself, and it clears both when the item is removed. Its
 * children for tree traversal are exactly those items.
 */
using System.Collections.Generic;
using System.Linq;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;

namespace ObraZo.Shell.Core.Workflow.DataItems
{
    /// <summary>
    /// A data item holding other data items; it is their owner and their parent.
    /// </summary>
    public class DataItemSet : DataItem, IDataItemSet, IDataItemOwner
    {
        /// <summary>
        /// The current list of items; its change handler is moved whenever the list is replaced.
        /// </summary>
        private IEventedList<IDataItem> dataItems;

        public DataItemSet()
        {
            DataItems = new EventedList<IDataItem>();
        }

        public DataItemSet(string name) : this()
        {
            Name = name;
        }

        /// <summary>
        /// The items of a read-only set are not to be removed or renamed by the user.
        /// </summary>
        public virtual bool ReadOnly { get; set; }

        public virtual IEventedList<IDataItem> DataItems
        {
            get { return dataItems; }
            // Only this class and its subclasses can replace the list. Items already in a new list
            // are not given this set as owner or parent here.
            protected set
            {
                if (dataItems != null)
                {
                    dataItems.CollectionChanged -= DataItemsCollectionChanged;
                }
                dataItems = value;
                if (dataItems != null)
                {
                    dataItems.CollectionChanged += DataItemsCollectionChanged;
                }
            }
        }

        public override IEnumerable<object> GetDirectChildren()
        {
            // Only the held items are returned; no children from the base class are added.
            return DataItems.Cast<object>();
        }

        private void DataItemsCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            // Ignores events from any list other than the current one.
            if (sender != dataItems)
            {
                return;
            }
            var dataItem = e.Item as IDataItem;
            if (dataItem == null)
            {
                return;
            }
            // Remove clears both links; any other action, such as an add, sets both to this set.
            if (e.Action == NotifyCollectionChangeAction.Remove)
            {
                dataItem.Owner = null;
                dataItem.Parent = null;
            }
            else
            {
                dataItem.Owner = this;
                dataItem.Parent = this;
            }
        }
    }
}
