using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using log4net;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;

namespace ObraZo.Shell.Core.Workflow
{
    /// <summary>
    /// Base of the models of a project: a model owns its data items (input and output), is
    /// initialized and executed as an activity and keeps whether its output is out of date.
    /// </summary>
    [Entity]
    public abstract class ModelBase : IModel, IActivity
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ModelBase));

        protected IEventedList<IDataItem> dataItems;

        private bool outputIsEmpty = true;

        public virtual event PropertyChangingEventHandler PropertyChanging;
        public virtual event PropertyChangedEventHandler PropertyChanged;
        public virtual event NotifyCollectionChangingEventHandler CollectionChanging;
        public virtual event NotifyCollectionChangedEventHandler CollectionChanged;

        public virtual event EventHandler ProgressChanged;

        /// <summary>
        /// Above zero while whole folders are saved, loaded or copied (project import and export):
        /// models then keep their data as it is instead of rebuilding it.
        /// </summary>
        public static int SaveLoadCounter { get; set; }

        protected ModelBase() : this(null)
        {
        }

        protected ModelBase(string name)
        {
            Name = name;
            DataItems = new EventedList<IDataItem>();
            PropertyChanged += ModelPropertyChanged;
        }

        public virtual string Name { get; set; }

        /// <summary>
        /// The object holding the model (a folder or a composite model).
        /// </summary>
        [Aggregation]
        public virtual object Owner { get; set; }

        public virtual IEventedList<IDataItem> DataItems
        {
            get { return dataItems; }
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

        /// <summary>
        /// The data items of the model and of the data item sets in it.
        /// </summary>
        public virtual IEnumerable<IDataItem> AllDataItems
        {
            get { return DataItems.SelectMany(GetDataItemsRecursive); }
        }

        public virtual ActivityStatus Status { get; protected set; }

        public virtual string ProgressText
        {
            get { return null; }
        }

        /// <summary>
        /// The output no longer follows from the input (the input changed after a run).
        /// </summary>
        public virtual bool OutputOutOfSync { get; set; }

        /// <summary>
        /// No run has given output since the output was last cleared.
        /// </summary>
        public virtual bool OutputIsEmpty
        {
            get { return outputIsEmpty; }
        }

        public virtual bool IsCopyable
        {
            get { return true; }
        }

        public virtual bool CanCopy(IDataItem item)
        {
            return true;
        }

        public virtual bool CanRemove(IDataItem item)
        {
            return true;
        }

        public virtual bool CanRename(IDataItem item)
        {
            return true;
        }

        public virtual bool IsDataItemValid(IDataItem dataItem)
        {
            return true;
        }

        /// <summary>
        /// An input (source) may show the value of an output (target) of its own type or a derived one.
        /// </summary>
        public virtual bool IsLinkAllowed(IDataItem source, IDataItem target)
        {
            return source.ValueType != null && target.ValueType != null && source.ValueType.IsAssignableFrom(target.ValueType);
        }

        public virtual void Initialize()
        {
            Status = ActivityStatus.Initializing;
            try
            {
                OnInitialize();
            }
            catch (Exception e)
            {
                log.Error(e.Message);
                Status = ActivityStatus.Failed;
                throw;
            }
        }

        /// <summary>
        /// Runs the model; a run that does not end as failed gives output in sync with the input.
        /// </summary>
        public virtual void Execute()
        {
            Status = ActivityStatus.Executing;
            try
            {
                OnExecute();
            }
            catch (Exception e)
            {
                log.Error(e.Message);
                Status = ActivityStatus.Failed;
                throw;
            }
            if (Status == ActivityStatus.Executing)
            {
                Status = ActivityStatus.Done;
            }
            if (Status != ActivityStatus.Failed)
            {
                outputIsEmpty = false;
                OutputOutOfSync = false;
            }
        }

        public virtual void ClearOutput()
        {
            OnClearOutput();
            outputIsEmpty = true;
        }

        public virtual IDataItem GetDataItemByTag(string tag)
        {
            return AllDataItems.FirstOrDefault(di => di.Tag == tag);
        }

        public virtual object GetDataItemValueByTag(string tag)
        {
            var dataItem = GetDataItemByTag(tag);
            return dataItem != null ? dataItem.Value : null;
        }

        public virtual IDataItem GetDataItemByValue(object value)
        {
            return AllDataItems.FirstOrDefault(di => ReferenceEquals(di.Value, value));
        }

        /// <summary>
        /// The values of type T of the data items having (all flags of) the role.
        /// </summary>
        public virtual IEnumerable<T> GetDataItemValues<T>(DataItemRole role)
        {
            return DataItems.Where(di => (di.Role & role) == role && di.Value is T).Select(di => (T) di.Value);
        }

        public virtual IEnumerable<object> GetDirectChildren()
        {
            return DataItems.Cast<object>();
        }

        public override string ToString()
        {
            return Name;
        }

        protected abstract void OnInitialize();

        protected abstract void OnExecute();

        protected virtual void OnClearOutput()
        {
        }

        /// <summary>
        /// A property of the value of an input data item changed.
        /// </summary>
        protected virtual void OnInputPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        protected virtual void OnProgressChanged()
        {
            if (ProgressChanged != null)
            {
                ProgressChanged(this, EventArgs.Empty);
            }
        }

        protected virtual IDataItem AddDataItem(object value, string name, DataItemRole role, string tag)
        {
            var dataItem = new DataItem(value, name, value != null ? value.GetType() : typeof(object), role, tag);
            DataItems.Add(dataItem);
            return dataItem;
        }

        protected virtual IDataItem AddDataItem(object value, DataItemRole role, string tag)
        {
            return AddDataItem(value, null, role, tag);
        }

        /// <summary>
        /// Adds a data item set holding one data item for each value.
        /// </summary>
        protected virtual IDataItemSet AddDataItemSet<T>(IEnumerable<T> values, string name, DataItemRole role, string tag)
        {
            var dataItemSet = new DataItemSet(name) { Role = role, Tag = tag };
            foreach (var value in values)
            {
                dataItemSet.DataItems.Add(new DataItem(value, null, value != null ? value.GetType() : typeof(T), role, null));
            }
            DataItems.Add(dataItemSet);
            return dataItemSet;
        }

        private static IEnumerable<IDataItem> GetDataItemsRecursive(IDataItem dataItem)
        {
            yield return dataItem;
            var dataItemSet = dataItem as IDataItemSet;
            if (dataItemSet == null)
            {
                yield break;
            }
            foreach (var child in dataItemSet.DataItems.SelectMany(GetDataItemsRecursive))
            {
                yield return child;
            }
        }

        private void DataItemsCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            var dataItem = e.Item as IDataItem;
            if (sender != dataItems || dataItem == null)
            {
                return;
            }
            dataItem.Owner = e.Action == NotifyCollectionChangeAction.Remove ? null : this;
        }

        /// <summary>
        /// Changes of the values of the input data items (passed on by the data items).
        /// </summary>
        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (ReferenceEquals(sender, this) || sender is IDataItem)
            {
                return;
            }
            if (DataItems.Any(di => di.Role == DataItemRole.Input && ReferenceEquals(di.Value, sender)))
            {
                OnInputPropertyChanged(sender, e);
            }
        }
    }
}
