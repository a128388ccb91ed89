using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ObraZo.Shell.Core.Workflow;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;

namespace ObraZo.Shell.Core
{
    /// <summary>
    /// A folder of a project: holds sub folders, data items and models. Changes of the items are
    /// passed on by the folder.
    /// </summary>
    [Entity]
    public class Folder : IProjectItem, IDataItemOwner
    {
        private IEventedList<IProjectItem> items;

        public virtual event PropertyChangingEventHandler PropertyChanging;
        public virtual event PropertyChangedEventHandler PropertyChanged;
        public virtual event NotifyCollectionChangingEventHandler CollectionChanging;
        public virtual event NotifyCollectionChangedEventHandler CollectionChanged;

        public Folder()
        {
            Items = new EventedList<IProjectItem>();
        }

        public Folder(string name) : this()
        {
            Name = name;
        }

        public virtual string Name { get; set; }

        [Aggregation]
        public virtual Folder Parent { get; set; }

        /// <summary>
        /// Items of a read-only folder are not to be removed or renamed by the user.
        /// </summary>
        public virtual bool ReadOnly { get; set; }

        public virtual IEventedList<IProjectItem> Items
        {
            get { return items; }
            set
            {
                if (items != null)
                {
                    items.CollectionChanged -= ItemsCollectionChanged;
                }
                items = value;
                if (items != null)
                {
                    items.CollectionChanged += ItemsCollectionChanged;
                }
            }
        }

        public virtual IEnumerable<Folder> Folders
        {
            get { return Items.OfType<Folder>(); }
        }

        public virtual IEnumerable<IDataItem> DataItems
        {
            get { return Items.OfType<IDataItem>(); }
        }

        public virtual IEnumerable<IModel> Models
        {
            get { return Items.OfType<IModel>(); }
        }

        /// <summary>
        /// Whether the item may be copied into this folder.
        /// </summary>
        public virtual bool CanCopy(IDataItem item)
        {
            return true;
        }

        public virtual void Add(IProjectItem item)
        {
            Items.Add(item);
        }

        public virtual IEnumerable<object> GetDirectChildren()
        {
            return Items.Cast<object>();
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Items added to the folder get it as their parent (folders) or owner (data items, models).
        /// </summary>
        private void ItemsCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            if (sender != items)
            {
                return;
            }

            var removed = e.Action == NotifyCollectionChangeAction.Remove;
            var folder = e.Item as Folder;
            if (folder != null)
            {
                folder.Parent = removed ? null : this;
            }
            var dataItem = e.Item as IDataItem;
            if (dataItem != null)
            {
                dataItem.Owner = removed ? null : this;
            }
            var model = e.Item as IModel;
            if (model != null)
            {
                model.Owner = removed ? null : this;
            }
        }
    }
}
