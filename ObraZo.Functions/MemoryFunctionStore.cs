/*
 * Functions is the way in: adding a function, through the list or the Functions setter, first
 * brings in its arguments and components. Each variable then gets one storage array, recorded in
 * both arrays and variablesByArray, with handlers on its change events. Reads find the root
 * variable and return either its stored array or, under filters, a new array holding the selected
 * values. Most writes go straight into the stored array, whose events drive the uniqueness check,
 * the re-fitting of dependent arrays and the reports. Filtered writes to dependent variables are
 * made without array events, and the store reports them itself. Both dictionaries compare by
 * reference and are always filled and emptied together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Functions.Aop;
using ObraZo.Functions.Conditions;
using ObraZo.Functions.Filters;
using ObraZo.Functions.Generic;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;

namespace ObraZo.Functions
{
    /// <summary>
    /// Keeps the values of variables in memory, one multi-dimensional array per variable. The
    /// array of an independent variable is one-dimensional, its values unique and, when they can
    /// be compared, sorted. The array of a dependent variable has one dimension per argument;
    /// when values of an argument are added, removed or moved (through the store or directly on
    /// the argument's array) the arrays of the dependent variables follow before the change is
    /// reported.
    /// </summary>
    [Serializable]
    public class MemoryFunctionStore : Unique<long>, IFunctionStore
    {
        /// <summary>
        /// This list is only replaced through the Functions setter, which moves the handlers from
        /// the old list to the new one.
        /// </summary>
        private IEventedList<IFunction> functions;
        /// <summary>
        /// Compares by reference, so two variables that are equal by Equals still get separate
        /// arrays.
        /// </summary>
        private readonly Dictionary<IVariable, IMultiDimensionalArray> arrays = new Dictionary<IVariable, IMultiDimensionalArray>(ReferenceComparer<IVariable>.Instance);
        /// <summary>
        /// Maps each array back to its variable. The array handlers use it to find which variable
        /// an event belongs to.
        /// </summary>
        private readonly Dictionary<IMultiDimensionalArray, IVariable> variablesByArray = new Dictionary<IMultiDimensionalArray, IVariable>(ReferenceComparer<IMultiDimensionalArray>.Instance);

        public MemoryFunctionStore()
        {
            FireEvents = true;
            Functions = new EventedList<IFunction>();
        }

        /// <summary>
        /// A store holding copies of the functions of another store, with the same values.
        /// </summary>
        public MemoryFunctionStore(IFunctionStore source) : this()
        {
            // Passed to every GetCopy call. Its keys are the source functions, which include the
            // source variables used below, and its values are their copies.
            var copies = new Dictionary<IFunction, Function>(ReferenceComparer<IFunction>.Instance);
            foreach (var function in source.Functions)
            {
                var copy = Function.GetCopy(function, copies);
                // A copy may already be in the list, because adding an earlier function also added
                // its dependencies.
                if (!functions.Contains(copy))
                {
                    functions.Add(copy);
                }
            }

            var sourceVariables = copies.Keys.OfType<IVariable>().ToList();
            // Independent variables are filled first, so their values set the dependent arrays'
            // shapes through UpdateDependentVariables. Each dependent array is then resized to the
            // source shape and filled; for x with 3 values, y(x) becomes shape {3} before its 3
            // values are set.
            foreach (var variable in sourceVariables.Where(v => v.IsIndependent).Concat(sourceVariables.Where(v => !v.IsIndependent)))
            {
                var sourceValues = source.GetVariableValues(variable);
                // The copy is in arrays, because putting it into functions ran AddFunction for it.
                var array = arrays[(IVariable) copies[variable]];
                if (!variable.IsIndependent)
                {
                    array.Resize(sourceValues.Shape);
                }
                array.SetValues(sourceValues);
            }
        }

        [field: NonSerialized]
        public event NotifyCollectionChangingEventHandler CollectionChanging;

        [field: NonSerialized]
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        [field: NonSerialized]
        public event EventHandler<FunctionValuesChangingEventArgs> FunctionValuesChanging;

        [field: NonSerialized]
        public event EventHandler<FunctionValuesChangingEventArgs> FunctionValuesChanged;

        public bool SkipChildItemEventBubbling { get; set; }

        /// <summary>
        /// Report value changes (FunctionValuesChanging, FunctionValuesChanged).
        /// </summary>
        public bool FireEvents { get; set; }

        public virtual IEventedList<IFunction> Functions
        {
            get { return functions; }
            set
            {
                // Detaching the old list stops its changes from reaching this store.
                if (functions != null)
                {
                    functions.CollectionChanging -= FunctionsCollectionChanging;
                    functions.CollectionChanged -= FunctionsCollectionChanged;
                }
                functions = value;
                // the events of the functions themselves are theirs to raise
                functions.SkipChildItemEventBubbling = true;
                functions.CollectionChanging += FunctionsCollectionChanging;
                functions.CollectionChanged += FunctionsCollectionChanged;
                // Iterates over a snapshot, because AddFunction adds dependencies to this same
                // list while the loop runs.
                foreach (var function in functions.ToList())
                {
                    AddFunction(function);
                }
            }
        }

        #region Values

        public virtual IMultiDimensionalArray GetVariableValues(IVariable variable, params IVariableFilter[] filters)
        {
            // Values are always kept under the root variable, so filters and reads apply to the
            // root's array.
            var root = Function.GetRoot(variable);
            IMultiDimensionalArray array;
            if (!arrays.TryGetValue(root, out array))
            {
                // An unknown variable gets a new, empty array that is not registered, so edits to
                // it never reach the store.
                return root.CreateStorageArray();
            }

            var selections = GetSelections(root, array, filters);
            // With no selection in any dimension, the live stored array is returned and edits to
            // it pass through the array handlers. Otherwise the caller gets a copy.
            return selections.All(s => s == null) ? array : Select(root, array, selections);
        }

        public virtual IMultiDimensionalArray<T> GetVariableValues<T>(IVariable variable, params IVariableFilter[] filters)
        {
            var values = GetVariableValues(variable, filters);
            // Returns the same array when it is already typed. Otherwise it builds a detached
            // typed copy with the same shape.
            return values as IMultiDimensionalArray<T> ?? new MultiDimensionalArray<T>(values.Cast<T>().ToList(), values.Shape);
        }

        public virtual void SetVariableValues<T>(IVariable variable, IEnumerable<T> values, params IVariableFilter[] filters)
        {
            var root = Function.GetRoot(variable);
            var array = GetArray(root);
            // Every value is converted to the root's value type before any checks are made.
            var valueList = values.Cast<object>().Select(v => Function.ConvertValue(v, root.ValueType)).ToList();

            var selections = GetSelections(root, array, filters);
            // An unfiltered independent variable is replaced as a whole. This runs even for an
            // empty list, which clears the variable.
            if (root.IsIndependent && selections[0] == null)
            {
                ReplaceIndependentValues(array, valueList);
                return;
            }
            // In every other case an empty list changes nothing.
            if (valueList.Count == 0)
            {
                return;
            }
            // An unfiltered write with exactly one value per place goes through the array, and
            // therefore through its handlers.
            if (selections.All(s => s == null) && valueList.Count == array.Count)
            {
                array.SetValues(valueList);
                return;
            }

            var indexes = GetFlatIndexes(array, selections);
            // More values than places throws an exception. Fewer values are repeated in turn: 2
            // values over 5 places give a b a b a.
            if (valueList.Count > indexes.Count)
            {
                throw new ArgumentException(string.Format("{0} values are given for {1} places of {2}", valueList.Count, indexes.Count, root.Name));
            }
            // Independent places are written one by one through the array indexer, so each write
            // is checked for uniqueness and reported.
            if (root.IsIndependent)
            {
                // each value may move to its sorted place
                for (var i = 0; i < indexes.Count; i++)
                {
                    array[indexes[i]] = valueList[i % valueList.Count];
                }
                return;
            }

            // A dependent write is reported once, as a single Replace covering all its values;
            // Index is the first flat place written.
            var args = new FunctionValuesChangingEventArgs
                           {
                               Function = root,
                               Action = NotifyCollectionChangeAction.Replace,
                               Index = indexes.Count > 0 ? indexes[0] : -1,
                               Items = valueList,
                               Shape = array.Shape,
                               Stride = array.Stride
                           };
            // A listener can cancel the write before anything changes.
            if (!OnFunctionValuesChanging(args))
            {
                return;
            }
            // Events are switched off so the array handlers do not report each cell a second time.
            ArrayEvents.WithoutEvents(array, () =>
                                                 {
                                                     for (var i = 0; i < indexes.Count; i++)
                                                     {
                                                         array[indexes[i]] = valueList[i % valueList.Count];
                                                     }
                                                 });
            OnFunctionValuesChanged(args);
        }

        public virtual void AddIndependentVariableValues<T>(IVariable variable, IEnumerable<T> values)
        {
            var array = GetArray(Function.GetRoot(variable));
            var valueList = values.Cast<object>().Select(v => Function.ConvertValue(v, variable.ValueType)).ToList();
            // An auto-sorted array gets each value added on its own, and places it itself.
            // Otherwise all values are appended in one insert after the last place of dimension 0.
            if (array.IsAutoSorted)
            {
                foreach (var value in valueList)
                {
                    array.Add(value);
                }
                return;
            }
            array.InsertAt(0, array.Count, valueList.Count, valueList);
        }

        public virtual void RemoveFunctionValues(IFunction function, params IVariableValueFilter[] filters)
        {
            var variable = function as IVariable;
            // For a dependent function, values are removed from its arguments. Their dependent
            // arrays then shrink through UpdateDependentVariables, and this affects every function
            // that shares those arguments.
            var independentVariables = variable != null && variable.IsIndependent ? new[] { variable } : function.Arguments.ToArray();
            foreach (var independentVariable in independentVariables.Select(Function.GetRoot))
            {
                var array = GetArray(independentVariable);
                if (filters.Length == 0)
                {
                    // With no filters, the whole argument is cleared.
                    array.Clear();
                    continue;
                }
                var selected = FilterConditions.GetSelectedIndexes(independentVariable, array, filters.Cast<IVariableFilter>());
                // A null selection leaves this argument as it is.
                if (selected == null)
                {
                    continue;
                }
                // Working from the last selected index back keeps the lower indexes valid: for
                // selected 1 and 3, index 3 is removed first.
                foreach (var index in selected.Reverse())
                {
                    array.RemoveAt(0, index, 1);
                }
            }
        }

        public virtual T GetMinValue<T>(IVariable variable)
        {
            // A sign of -1 makes GetExtreme keep the smaller value.
            return GetExtreme<T>(variable, -1);
        }

        public virtual T GetMaxValue<T>(IVariable variable)
        {
            return GetExtreme<T>(variable, 1);
        }

        public virtual void UpdateVariableSize(IVariable variable)
        {
            var root = Function.GetRoot(variable);
            IMultiDimensionalArray array;
            if (!arrays.TryGetValue(root, out array))
            {
                return;
            }

            // Auto-sorting is only enabled for independent variables that ask for it and whose
            // value type implements IComparable.
            array.IsAutoSorted = root.IsIndependent && root.IsAutoSorted && typeof(IComparable).IsAssignableFrom(root.ValueType);
            // An independent variable keeps its current length, or 0 when its array is not
            // one-dimensional. A dependent variable takes the value count of each argument.
            var shape = root.IsIndependent ? new[] { array.Rank == 1 ? array.Count : 0 } : GetArgumentsShape(root);
            // When the shape is unchanged, nothing is resized and nothing is reported.
            if (shape.SequenceEqual(array.Shape))
            {
                return;
            }

            // The array takes the variable's current default before it is resized. The resize
            // itself is silent, and a single Reset is reported in its place.
            ArrayEvents.WithoutEvents(array, () =>
                                                 {
                                                     array.DefaultValue = root.DefaultValue;
                                                     array.Resize(shape);
                                                 });
            OnFunctionValuesChanged(new FunctionValuesChangingEventArgs { Function = root, Action = NotifyCollectionChangeAction.Reset, Shape = shape });
        }

        public virtual object Clone()
        {
            // The clone holds copied functions carrying the same values, built by the copying
            // constructor.
            return new MemoryFunctionStore(this);
        }

        #endregion

        #region Functions

        private void FunctionsCollectionChanging(object sender, NotifyCollectionChangingEventArgs e)
        {
            // Only changes to the store's own list are passed on.
            if (ReferenceEquals(sender, functions) && CollectionChanging != null)
            {
                CollectionChanging(sender, e);
            }
        }

        private void FunctionsCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            if (!ReferenceEquals(sender, functions))
            {
                return;
            }

            // Replace is handled as a removal followed by an add. Any other action is only passed
            // on and registers nothing.
            switch (e.Action)
            {
                case NotifyCollectionChangeAction.Add:
                    AddFunction((IFunction) e.Item);
                    break;
                case NotifyCollectionChangeAction.Remove:
                    RemoveFunction((IFunction) e.Item);
                    break;
                case NotifyCollectionChangeAction.Replace:
                    RemoveFunction((IFunction) e.OldItem);
                    AddFunction((IFunction) e.Item);
                    break;
            }

            // This is raised after the store has registered or unregistered the function.
            if (CollectionChanged != null)
            {
                CollectionChanged(sender, e);
            }
        }

        /// <summary>
        /// Brings the variables of the function along (arguments first) and moves the values of a
        /// variable that was in another store.
        /// </summary>
        private void AddFunction(IFunction function)
        {
            var variable = function as IVariable;
            // A variable depends on its arguments; any other function also brings its components.
            // Adding a dependency to the list runs AddFunction for it first, so arguments have
            // arrays before this function's array is sized.
            var dependencies = variable != null ? variable.Arguments : function.Arguments.Concat(function.Components);
            foreach (var dependency in dependencies.Where(d => !ReferenceEquals(d, function)).ToList())
            {
                if (!functions.Contains(dependency))
                {
                    functions.Add(dependency);
                }
            }

            // Functions that are not variables, and variables already registered, only get their
            // Store link.
            if (variable == null || arrays.ContainsKey(variable))
            {
                function.Store = this;
                return;
            }

            var oldStore = variable.Store;
            // The old values are read before Store is reassigned, and only when they come from a
            // different store.
            var oldValues = oldStore != null && !ReferenceEquals(oldStore, this) ? oldStore.GetVariableValues(variable) : null;

            var array = variable.CreateStorageArray();
            arrays[variable] = array;
            variablesByArray[array] = variable;
            // The handlers make direct edits on the array pass through the uniqueness check, the
            // dependent updates and the reports.
            array.CollectionChanging += ArrayCollectionChanging;
            array.CollectionChanged += ArrayCollectionChanged;

            variable.Store = this;
            UpdateVariableSize(variable);

            // Old independent values are always carried over. Old dependent values are carried
            // over only when their count matches the new array's size: for y over x with 3 values,
            // 3 old values are kept and 4 are dropped.
            if (oldValues != null && oldValues.Count > 0 && oldValues.Count == (variable.IsIndependent ? oldValues.Count : array.Count))
            {
                array.SetValues(oldValues);
            }
        }

        private void RemoveFunction(IFunction function)
        {
            var variable = function as IVariable;
            IMultiDimensionalArray array;
            if (variable == null || !arrays.TryGetValue(variable, out array))
            {
                return;
            }
            // The array is unhooked so it no longer affects this store. Dependent arrays are left
            // as they are.
            array.CollectionChanging -= ArrayCollectionChanging;
            array.CollectionChanged -= ArrayCollectionChanged;
            arrays.Remove(variable);
            variablesByArray.Remove(array);
        }

        #endregion

        #region Changes of the arrays

        /// <summary>
        /// Values added to an independent variable must be new (unless it skips the check).
        /// </summary>
        private void ArrayCollectionChanging(object sender, MultiDimensionalArrayChangingEventArgs e)
        {
            var array = (IMultiDimensionalArray) sender;
            // Handlers are only attached to registered arrays and are removed together with them,
            // so this lookup finds the variable.
            var variable = variablesByArray[array];
            if (variable.IsIndependent && !variable.SkipUniqueValuesCheck)
            {
                // The check throws from inside the changing handler, before the array changes.
                ThrowIfNotUnique(variable, array, e);
            }
            var args = CreateFunctionValuesArgs(variable, e);
            if (!OnFunctionValuesChanging(args))
            {
                // A listener's cancel is passed back to the array through e.Cancel.
                e.Cancel = true;
            }
        }

        private void ArrayCollectionChanged(object sender, MultiDimensionalArrayChangingEventArgs e)
        {
            var array = (IMultiDimensionalArray) sender;
            var variable = variablesByArray[array];
            // Dependent arrays are re-fitted before the change is reported, so listeners see
            // shapes that match.
            if (variable.IsIndependent)
            {
                UpdateDependentVariables(variable, e);
            }
            OnFunctionValuesChanged(CreateFunctionValuesArgs(variable, e));
        }

        private static FunctionValuesChangingEventArgs CreateFunctionValuesArgs(IVariable variable, MultiDimensionalArrayChangingEventArgs e)
        {
            return new FunctionValuesChangingEventArgs
                       {
                           Function = variable,
                           Action = e.Action,
                           Index = e.Index,
                           OldIndex = e.OldIndex,
                           Item = e.Item,
                           OldItem = e.OldItem,
                           Items = e.Items,
                           Dimension = e.Dimension,
                           Length = e.Length,
                           Shape = e.Shape,
                           Stride = e.Stride
                       };
        }

        private static void ThrowIfNotUnique(IVariable variable, IMultiDimensionalArray array, MultiDimensionalArrayChangingEventArgs args)
        {
            IEnumerable<object> newValues;
            switch (args.Action)
            {
                // An added value that is already in the array throws, and repeats within the added
                // items throw below. Adding {2, 2} to {1, 3} fails on the second check.
                case NotifyCollectionChangeAction.Add:
                    newValues = args.Items.Cast<object>();
                    if (args.Items.Cast<object>().Any(array.Contains))
                    {
                        throw new ArgumentException(string.Format("Value {0} is in {1} already", args.Items.Cast<object>().First(array.Contains), variable.Name));
                    }
                    break;
                case NotifyCollectionChangeAction.Replace:
                    // A new value may only already sit at its own old index. In {1, 2, 3},
                    // replacing index 0 with 3 finds 3 at index 2 and throws.
                    newValues = new object[0];
                    var index = array.IndexOf(args.Item);
                    if (index >= 0 && index != args.OldIndex)
                    {
                        throw new ArgumentException(string.Format("Value {0} is in {1} already", args.Item, variable.Name));
                    }
                    break;
                default:
                    // For other actions, only repeats within the given items are checked.
                    newValues = args.Items != null ? args.Items.Cast<object>() : new object[0];
                    break;
            }

            var seen = new HashSet<object>();
            foreach (var value in newValues)
            {
                if (!seen.Add(value))
                {
                    throw new ArgumentException(string.Format("Value {0} is given more than once for {1}", value, variable.Name));
                }
            }
        }

        /// <summary>
        /// Fits the arrays of the variables that have the independent variable as argument to its
        /// change, without events of their own: the change of the argument is reported for all.
        /// </summary>
        private void UpdateDependentVariables(IVariable independentVariable, MultiDimensionalArrayChangingEventArgs args)
        {
            foreach (var dependentVariable in arrays.Keys.Where(v => !v.IsIndependent).ToList())
            {
                // The argument's position in Arguments is the dimension of the dependent array
                // that follows it.
                var dimension = dependentVariable.Arguments.IndexOf(independentVariable);
                if (dimension < 0)
                {
                    continue;
                }
                var array = arrays[dependentVariable];
                var variable = dependentVariable;
                ArrayEvents.WithoutEvents(array, () =>
                                                     {
                                                         // The variable's current default is copied into the
                                                         // array before the shape changes.
                                                         array.DefaultValue = variable.DefaultValue;
                                                         switch (args.Action)
                                                         {
                                                             case NotifyCollectionChangeAction.Add:
                                                                 // Length slices are inserted at the argument's index
                                                                 // along its dimension.
                                                                 array.InsertAt(dimension, args.Index, args.Length, null);
                                                                 break;
                                                             case NotifyCollectionChangeAction.Remove:
                                                                 array.RemoveAt(dimension, args.Index, args.Length);
                                                                 break;
                                                             case NotifyCollectionChangeAction.Replace:
                                                                 // A replace moves a slice only when the value
                                                                 // changed place. A replace in the same place keeps
                                                                 // the dependent values where they are.
                                                                 if (args.OldIndex >= 0 && args.OldIndex != args.Index)
                                                                 {
                                                                     MoveSlice(array, dimension, args.OldIndex, args.Index);
                                                                 }
                                                                 break;
                                                             default:
                                                                 // Any other action re-fits the array to the argument
                                                                 // counts, when those differ from its shape.
                                                                 var shape = GetArgumentsShape(variable);
                                                                 if (!shape.SequenceEqual(array.Shape))
                                                                 {
                                                                     array.Resize(shape);
                                                                 }
                                                                 break;
                                                         }
                                                     });
            }
        }

        /// <summary>
        /// Copies the cells whose index along the dimension equals oldIndex, in the helper's index
        /// order. It then removes that slice and inserts the copy at newIndex, counted after the
        /// removal. For shape {2, 3}, dimension 1, old 0 and new 2, cells [0,0] and [1,0] become
        /// column 2.
        /// </summary>
        private static void MoveSlice(IMultiDimensionalArray array, int dimension, int oldIndex, int newIndex)
        {
            var shape = array.Shape;
            var slice = new ArrayList();
            var index = new int[shape.Length];
            // A shape with no places skips the copying loop.
            var hasPlaces = MultiDimensionalArrayHelper.GetTotalLength(shape) > 0;
            while (hasPlaces)
            {
                if (index[dimension] == oldIndex)
                {
                    slice.Add(array[index]);
                }
                hasPlaces = MultiDimensionalArrayHelper.IncrementIndex(index, shape);
            }
            array.RemoveAt(dimension, oldIndex, 1);
            array.InsertAt(dimension, newIndex, 1, slice);
        }

        #endregion

        #region Helpers

        private IMultiDimensionalArray GetArray(IVariable root)
        {
            IMultiDimensionalArray array;
            if (!arrays.TryGetValue(root, out array))
            {
                throw new ArgumentException(string.Format("Variable {0} is not in the store; add its function to the store first", root.Name));
            }
            return array;
        }

        private int[] GetArgumentsShape(IVariable variable)
        {
            return variable.Arguments.Select(a =>
                                                 {
                                                     IMultiDimensionalArray argumentValues;
                                                     // An argument in this store is measured by its
                                                     // stored array; any other argument by its own
                                                     // Values.
                                                     return arrays.TryGetValue(Function.GetRoot(a), out argumentValues) ? argumentValues.Count : a.Values.Count;
                                                 }).ToArray();
        }

        /// <summary>
        /// Per dimension the selected indexes, null for all.
        /// </summary>
        private IList<int>[] GetSelections(IVariable root, IMultiDimensionalArray array, IVariableFilter[] filters)
        {
            // An independent variable has one selection, taken over its own array.
            if (root.IsIndependent)
            {
                return new[] { FilterConditions.GetSelectedIndexes(root, array, filters) };
            }
            // With no filters, every dimension is null, meaning all. Otherwise each argument is
            // filtered on its current values.
            return root.Arguments.Select(a => filters.Length == 0 ? null : FilterConditions.GetSelectedIndexes(a, GetVariableValues(a), filters)).ToArray();
        }

        private static IList<int> GetFlatIndexes(IMultiDimensionalArray array, IList<int>[] selections)
        {
            var shape = array.Shape;
            var stride = array.Stride;
            // A dimension selected as a whole keeps its full length; otherwise it has as many
            // places as were selected.
            var selectedShape = selections.Select((s, i) => s == null ? shape[i] : s.Count).ToArray();
            var result = new List<int>();
            var index = new int[selectedShape.Length];
            var hasPlaces = MultiDimensionalArrayHelper.GetTotalLength(selectedShape) > 0;
            while (hasPlaces)
            {
                var flatIndex = 0;
                for (var i = 0; i < index.Length; i++)
                {
                    // The flat index is the sum of each chosen index times its stride. With
                    // strides {3, 1}, selecting row 1 and all columns gives 3, 4, 5.
                    flatIndex += (selections[i] == null ? index[i] : selections[i][index[i]]) * stride[i];
                }
                result.Add(flatIndex);
                hasPlaces = MultiDimensionalArrayHelper.IncrementIndex(index, selectedShape);
            }
            return result;
        }

        /// <summary>
        /// A new array with the selected values.
        /// </summary>
        private static IMultiDimensionalArray Select(IVariable root, IMultiDimensionalArray array, IList<int>[] selections)
        {
            var shape = array.Shape;
            var selectedShape = selections.Select((s, i) => s == null ? shape[i] : s.Count).ToArray();
            // Values are read in GetFlatIndexes order, which matches the selected shape the result
            // is resized to.
            var values = GetFlatIndexes(array, selections).Select(i => array[i]).ToList();

            // The result is a new array that is not registered, so edits to it do not reach the
            // store.
            var result = root.CreateStorageArray();
            result.Resize(selectedShape);
            result.SetValues(values);
            return result;
        }

        /// <summary>
        /// Replaces all values of an independent variable (sorted when it is auto-sorted); values
        /// of dependent variables are kept only when the values stay the same.
        /// </summary>
        private static void ReplaceIndependentValues(IMultiDimensionalArray array, List<object> values)
        {
            if (array.IsAutoSorted)
            {
                // The incoming list is sorted in place with Comparer.Default.
                values.Sort(Comparer.Default.Compare);
            }
            // When the values are the same as before, nothing changes and the dependent values
            // stay.
            if (values.SequenceEqual(array.Cast<object>()))
            {
                return;
            }
            // This makes two array changes, each checked and reported through the array handlers.
            array.Clear();
            array.InsertAt(0, 0, values.Count, values);
        }

        private T GetExtreme<T>(IVariable variable, int sign)
        {
            var root = Function.GetRoot(variable);
            var noDataValues = root.NoDataValues;
            var comparer = Comparer<T>.Default;
            var found = false;
            var extreme = default(T);
            foreach (var value in GetArray(root))
            {
                // Nulls, no-data values and NaN are skipped.
                if (value == null || (noDataValues != null && noDataValues.Contains(value)) ||
                    (value is double && double.IsNaN((double) value)) || (value is float && float.IsNaN((float) value)))
                {
                    continue;
                }
                var typedValue = (T) value;
                // The first valid value becomes the starting point. After that, a value replaces
                // it when comparing it with the current one, times sign, gives more than 0. When
                // every value is skipped, the result is default(T).
                if (!found || comparer.Compare(typedValue, extreme) * sign > 0)
                {
                    extreme = typedValue;
                    found = true;
                }
            }
            return extreme;
        }

        private bool OnFunctionValuesChanging(FunctionValuesChangingEventArgs args)
        {
            if (FireEvents && FunctionValuesChanging != null)
            {
                FunctionValuesChanging(this, args);
            }
            // Without FireEvents or without a listener, the change always goes ahead.
            return !args.Cancel;
        }

        private void OnFunctionValuesChanged(FunctionValuesChangingEventArgs args)
        {
            if (FireEvents && FunctionValuesChanged != null)
            {
                FunctionValuesChanged(this, args);
            }
        }

        #endregion
    }
}
