using System;
using System.Collections.Generic;
using System.ComponentModel;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;

namespace ObraZo.Shell.Core.Workflow.DataItems
{
    /// <summary>
    /// A value in a project with its name, role and links. Changes of the value (an entity or
    /// evented list) are passed on by the data item.
    /// </summary>
    [Entity]
    public class DataItem : IDataItem
    {
        private string name;
        private object value;
        private readonly IList<IDataItem> linkedBy = new List<IDataItem>();

        public virtual event PropertyChangingEventHandler PropertyChanging;
        public virtual event PropertyChangedEventHandler PropertyChanged;
        public virtual event NotifyCollectionChangingEventHandler CollectionChanging;
        public virtual event NotifyCollectionChangedEventHandler CollectionChanged;

        public DataItem()
        {
        }

        public DataItem(object value) : this(value, DataItemRole.Input)
        {
        }

        public DataItem(object value, DataItemRole role) : this(value, role, null)
        {
        }

        public DataItem(object value, DataItemRole role, string tag)
            : this(value, null, value != null ? value.GetType() : typeof(object), role, tag)
        {
        }

        public DataItem(object value, string name) : this(value, name, value != null ? value.GetType() : typeof(object), DataItemRole.Input, null)
        {
        }

        public DataItem(object value, string name, Type valueType, DataItemRole role, string tag)
        {
            this.name = name;
            ValueType = valueType;
            Role = role;
            Tag = tag;
            Value = value;
        }

        /// <summary>
        /// The name given to the data item, else the name of its value.
        /// </summary>
        public virtual string Name
        {
            get
            {
                if (name == null && Value is INameable)
                {
                    return ((INameable) Value).Name;
                }
                return name;
            }
            set { name = value; }
        }

        /// <summary>
        /// The value of the data item it is linked to, else its own.
        /// </summary>
        public virtual object Value
        {
            get { return LinkedTo != null ? LinkedTo.Value : value; }
            set { this.value = value; }
        }

        /// <summary>
        /// Keeps the value in another form (e.g. the spatial operations computing it); none for a
        /// plain value.
        /// </summary>
        public virtual IValueConverter ValueConverter { get; set; }

        public virtual Type ValueType { get; set; }

        public virtual DataItemRole Role { get; set; }

        public virtual string Tag { get; set; }

        [Aggregation]
        public virtual IDataItemOwner Owner { get; set; }

        [Aggregation]
        public virtual IDataItem Parent { get; set; }

        [Aggregation]
        public virtual IDataItem LinkedTo { get; protected set; }

        [NoNotifyPropertyChange]
        public virtual IList<IDataItem> LinkedBy
        {
            get { return linkedBy; }
        }

        public virtual bool IsLinked
        {
            get { return LinkedTo != null; }
        }

        public virtual void LinkTo(IDataItem source)
        {
            Unlink();
            LinkedTo = source;
            source.LinkedBy.Add(this);
        }

        public virtual void Unlink()
        {
            if (LinkedTo == null)
            {
                return;
            }
            LinkedTo.LinkedBy.Remove(this);
            LinkedTo = null;
        }

        public virtual IEnumerable<object> GetDirectChildren()
        {
            if (Value != null)
            {
                yield return Value;
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
