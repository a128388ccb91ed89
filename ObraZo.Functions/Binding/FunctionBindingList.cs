using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using ObraZo.Functions.Filters;
using ObraZo.Functions.Generic;
using ObraZo.Utils.Collections;

namespace ObraZo.Functions.Binding
{
    /// <summary>
    /// A function as a list for tables and charts: one row per combination of argument values
    /// (row-major), one column per argument and per component, named by their DisplayName. Edits of
    /// cells are written into the function; new rows get the next value of the (only) argument,
    /// removed rows take their argument value out of the function. When the values of the function
    /// change, or the values of its value filters move (e.g. the time of a time-filtered function),
    /// the rows are read again, on the thread of SynchronizeInvoke when it is set.
    /// </summary>
    public class FunctionBindingList : BindingList<FunctionBindingListRow>, ITypedList
    {
        private const int MaximumWaits = 100;

        private readonly IFunction function;
        private IList<IMultiDimensionalArray> argumentValues = new List<IMultiDimensionalArray>();
        private IList<IMultiDimensionalArray> componentValues = new List<IMultiDimensionalArray>();
        private bool changingFunction;
        private object newRowValue;
        private int pendingRefreshes;

        public FunctionBindingList(IFunction function)
        {
            this.function = function;
            AllowEdit = function.IsEditable;
            AllowNew = function.IsEditable && function.Arguments.Count == 1;
            AllowRemove = function.IsEditable && function.Arguments.Count == 1;
            function.ValuesChanged += FunctionValuesChanged;
            foreach (var filterValues in function.Filters.OfType<IVariableValueFilter>().Select(f => f.Values).OfType<INotifyCollectionChanged>())
            {
                filterValues.CollectionChanged += (sender, e) => FunctionValuesChanged(sender, null);
            }
            Fill();
        }

        public IFunction Function
        {
            get { return function; }
        }

        /// <summary>
        /// The object (e.g. the table control) on whose thread the rows are read again after changes
        /// made on another thread.
        /// </summary>
        public ISynchronizeInvoke SynchronizeInvoke { get; set; }

        /// <summary>
        /// Lets pending work of the SynchronizeInvoke thread run (e.g. Application.DoEvents), so a
        /// Refresh comes after the updates already asked for.
        /// </summary>
        public Action SynchronizeWaitMethod { get; set; }

        /// <summary>
        /// Reads the rows from the function again.
        /// </summary>
        public void Refresh()
        {
            for (var i = 0; i < MaximumWaits && pendingRefreshes > 0 && SynchronizeWaitMethod != null; i++)
            {
                SynchronizeWaitMethod();
            }
            Fill();
            ResetBindings();
        }

        #region Values of the cells

        public object GetValue(int rowIndex, int columnIndex)
        {
            if (columnIndex < argumentValues.Count)
            {
                return argumentValues[columnIndex][GetArgumentIndexes(rowIndex)[columnIndex]];
            }
            return componentValues[columnIndex - argumentValues.Count][rowIndex];
        }

        /// <summary>
        /// A new argument value replaces the old one (and may move the row); a component value is
        /// set at the argument values of the row.
        /// </summary>
        public void SetValue(int rowIndex, int columnIndex, object value)
        {
            var argumentIndexes = GetArgumentIndexes(rowIndex);
            changingFunction = true;
            try
            {
                if (columnIndex < argumentValues.Count)
                {
                    var argument = global::ObraZo.Functions.Function.GetRoot(function.Arguments[columnIndex]);
                    var values = argument.Values;
                    values[values.IndexOf(argumentValues[columnIndex][argumentIndexes[columnIndex]])] = global::ObraZo.Functions.Function.ConvertValue(value, argument.ValueType);
                }
                else
                {
                    var filters = function.Arguments.Select((a, i) => (IVariableFilter) a.CreateValuesFilter(new[] { argumentValues[i][argumentIndexes[i]] })).ToArray();
                    function.Components[columnIndex - argumentValues.Count].SetValues(new[] { value }, filters);
                }
            }
            finally
            {
                changingFunction = false;
            }

            Fill();
            if (columnIndex < argumentValues.Count)
            {
                ResetBindings();
            }
            else
            {
                ResetItem(rowIndex);
            }
        }

        #endregion

        #region ITypedList

        public string GetListName(PropertyDescriptor[] listAccessors)
        {
            return function.Name;
        }

        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            var names = new HashSet<string>();
            var descriptors = function.Arguments.Concat(function.Components).Select((v, i) =>
                                                                                         {
                                                                                             var name = v.DisplayName;
                                                                                             if (!names.Add(name))
                                                                                             {
                                                                                                 name = name + "_" + i;
                                                                                                 names.Add(name);
                                                                                             }
                                                                                             return (PropertyDescriptor) new FunctionBindingListPropertyDescriptor(name, i, v.ValueType, !function.IsEditable);
                                                                                         });
            return new PropertyDescriptorCollection(descriptors.ToArray());
        }

        #endregion

        #region Adding and removing rows

        protected override object AddNewCore()
        {
            var argument = global::ObraZo.Functions.Function.GetRoot(function.Arguments[0]);
            var source = argument as INextValueSource;
            var value = source != null ? source.GetNextValue() : null;
            if (value == null)
            {
                throw new NotSupportedException(string.Format("No next value can be made for {0}", argument.Name));
            }

            changingFunction = true;
            try
            {
                argument.AddValues(new[] { value });
            }
            finally
            {
                changingFunction = false;
            }
            newRowValue = value;

            Fill();
            var index = argumentValues[0].IndexOf(value);
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
            return this[index];
        }

        public override void CancelNew(int itemIndex)
        {
            if (newRowValue != null)
            {
                var value = newRowValue;
                newRowValue = null;
                RemoveArgumentValue(value);
                return;
            }
            base.CancelNew(itemIndex);
        }

        public override void EndNew(int itemIndex)
        {
            newRowValue = null;
            base.EndNew(itemIndex);
        }

        protected override void RemoveItem(int index)
        {
            if (function.Arguments.Count != 1)
            {
                throw new NotSupportedException("Rows can be removed from a function of one argument only");
            }
            newRowValue = null;
            RemoveArgumentValue(argumentValues[0][index]);
        }

        private void RemoveArgumentValue(object value)
        {
            changingFunction = true;
            try
            {
                function.RemoveValues(function.Arguments[0].CreateValuesFilter(new[] { value }));
            }
            finally
            {
                changingFunction = false;
            }
            Fill();
            ResetBindings();
        }

        #endregion

        /// <summary>
        /// Makes the rows from the values of the function (without list events).
        /// </summary>
        protected void Fill()
        {
            argumentValues = function.Arguments.Select(a => a.Values).ToList();
            componentValues = function.Components.Select(c => c.Values).ToList();
            var rowCount = argumentValues.Count == 0 ? 0 : argumentValues.Aggregate(1, (count, values) => count * values.Count);

            var raiseEvents = RaiseListChangedEvents;
            RaiseListChangedEvents = false;
            try
            {
                ClearItems();
                for (var i = 0; i < rowCount; i++)
                {
                    Items.Add(CreateRow(i));
                }
            }
            finally
            {
                RaiseListChangedEvents = raiseEvents;
            }
        }

        /// <summary>
        /// The row for a place of the function.
        /// </summary>
        protected virtual FunctionBindingListRow CreateRow(int index)
        {
            return new FunctionBindingListRow(this, index);
        }

        private int[] GetArgumentIndexes(int rowIndex)
        {
            var indexes = new int[argumentValues.Count];
            for (var i = argumentValues.Count - 1; i >= 0; i--)
            {
                var count = argumentValues[i].Count;
                indexes[i] = rowIndex % count;
                rowIndex /= count;
            }
            return indexes;
        }

        private void FunctionValuesChanged(object sender, FunctionValuesChangingEventArgs e)
        {
            if (changingFunction)
            {
                return;
            }
            if (SynchronizeInvoke != null && SynchronizeInvoke.InvokeRequired)
            {
                // one pending refresh reads all changes made until it runs
                if (Interlocked.Increment(ref pendingRefreshes) == 1)
                {
                    SynchronizeInvoke.BeginInvoke(new Action(() =>
                                                                 {
                                                                     Interlocked.Exchange(ref pendingRefreshes, 0);
                                                                     Fill();
                                                                     ResetBindings();
                                                                 }), null);
                }
                return;
            }
            Fill();
            ResetBindings();
        }
    }
}
