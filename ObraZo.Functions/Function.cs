/*
 * Models a function as lists of argument and component variables whose values live in a shared
 * function store, and keeps those lists, the store and the events in step. When the argument or
 * component list changes, collection handlers move new variables into the store and copy the
 * function's arguments to every other component, so all components share one argument set. Reads,
 * writes and removals go through the store with the function's own filters placed first. Filter
 * builds copies that share the store and point at their parent; such copies never move variables
 * or subscribe to store events. Store events reach subscribers only when they concern the
 * function, its arguments or its components.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ObraZo.Functions.Filters;
using ObraZo.Functions.Generic;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;

namespace ObraZo.Functions
{
    /// <summary>
    /// A function of its arguments with one or more components (see IFunction). A new function
    /// keeps its values in a MemoryFunctionStore of its own; variables added as arguments or
    /// components move into the function's store, and every component gets the function's
    /// arguments. The change events are the entity's (written out here the way the weaver adds
    /// them): property sets, and changes of the arguments and components, with a property change
    /// "Values" whenever values of the function change.
    /// </summary>
    [Entity]
    [Serializable]
    public class Function : EditableObjectUnique<long>, IFunction
    {
        private string name;
        private IEventedList<IVariable> arguments;
        private IEventedList<IVariable> components;
        private IFunctionStore store;
        private IDictionary<string, string> attributes;
        private bool isEditable;
        /// <summary>
        /// Set only on filtered copies. A non-null parent stops store moves, store subscriptions
        /// and own size updates, and routes ValuesChanging and ValuesChanged to the parent.
        /// </summary>
        private IFunction parent;
        /// <summary>
        /// Applied before any caller filters on every read, write and removal.
        /// </summary>
        private List<IVariableFilter> filters;

        /// <summary>
        /// Not serialized, so handlers are not carried along with a serialized function.
        /// </summary>
        [NonSerialized]
        private EventHandler<FunctionValuesChangingEventArgs> valuesChanging;

        [NonSerialized]
        private EventHandler<FunctionValuesChangingEventArgs> valuesChanged;

        public Function() : this("function")
        {
        }

        public Function(string name)
        {
            this.name = name;
            isEditable = true;
            attributes = new Dictionary<string, string>();
            filters = new List<IVariableFilter>();
            SetArgumentsList(new EventedList<IVariable>());
            SetComponentsList(new EventedList<IVariable>());
            // The lists are created before the function joins the store, so anything reached from
            // there finds them in place.
            new MemoryFunctionStore().Functions.Add(this);
        }

        #region Properties

        public virtual string Name
        {
            get { return name; }
            set
            {
                __GetAspect().FirePropertyChanging("Name");
                name = value;
                __GetAspect().FirePropertyChanged("Name", value);
            }
        }

        public virtual IEventedList<IVariable> Arguments
        {
            get { return arguments; }
            set
            {
                __GetAspect().FirePropertyChanging("Arguments");
                // SetArgumentsList raises PropertyChanged, so the setter raises only
                // PropertyChanging itself.
                SetArgumentsList(value);
                OnArgumentsReplaced();
            }
        }

        public virtual IEventedList<IVariable> Components
        {
            get { return components; }
            set
            {
                __GetAspect().FirePropertyChanging("Components");
                // Kept so that components dropped by the new list can be taken out of the store.
                var oldComponents = components;
                SetComponentsList(value);
                OnComponentsReplaced(oldComponents);
            }
        }

        /// <summary>
        /// Setting the store also sets it for the variables of the function (the store itself moves
        /// values when functions are added to it).
        /// </summary>
        [Aggregation]
        public virtual IFunctionStore Store
        {
            get { return store; }
            set
            {
                // Setting the same store again raises no events and moves nothing.
                if (ReferenceEquals(store, value))
                {
                    return;
                }
                __GetAspect().FirePropertyChanging("Store");
                // The old store's handlers are removed before the new store's are added, so the
                // function never hears from both stores.
                UnsubscribeStore();
                store = value;
                SubscribeStore();
                __GetAspect().FirePropertyChanged("Store", value);

                // Takes a snapshot, leaving out the function itself when it is listed as its own
                // component, so the lists may change while stores are set; variables already in
                // the new store are skipped.
                foreach (var variable in Arguments.Concat(Components).Where(v => !ReferenceEquals(v, this)).ToList())
                {
                    if (!ReferenceEquals(variable.Store, value))
                    {
                        variable.Store = value;
                    }
                }
            }
        }

        public virtual IDictionary<string, string> Attributes
        {
            get { return attributes; }
            set
            {
                __GetAspect().FirePropertyChanging("Attributes");
                attributes = value;
                __GetAspect().FirePropertyChanged("Attributes", value);
            }
        }

        public virtual bool IsEditable
        {
            get { return isEditable; }
            set
            {
                __GetAspect().FirePropertyChanging("IsEditable");
                isEditable = value;
                __GetAspect().FirePropertyChanged("IsEditable", value);
            }
        }

        public virtual bool IsIndependent
        {
            get { return Arguments.Count == 0; }
        }

        [Aggregation]
        public virtual IFunction Parent
        {
            get { return parent; }
            // No events are raised; GetFilteredCopy sets this.
            set { parent = value; }
        }

        public virtual IList<IVariableFilter> Filters
        {
            // The live list: adding to it narrows every later read, write and removal.
            get { return filters; }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised before values of the function's variables change. A filtered function passes
        /// the subscription on to the function it was filtered from.
        /// </summary>
        public virtual event EventHandler<FunctionValuesChangingEventArgs> ValuesChanging
        {
            add
            {
                // Handlers given to a filtered copy are stored on its parent, so they are raised
                // with the parent as sender; removal must happen on the same copy while it still
                // has the same parent.
                if (parent != null)
                {
                    parent.ValuesChanging += value;
                    return;
                }
                valuesChanging += value;
            }
            remove
            {
                if (parent != null)
                {
                    parent.ValuesChanging -= value;
                    return;
                }
                valuesChanging -= value;
            }
        }

        public virtual event EventHandler<FunctionValuesChangingEventArgs> ValuesChanged
        {
            add
            {
                if (parent != null)
                {
                    parent.ValuesChanged += value;
                    return;
                }
                valuesChanged += value;
            }
            remove
            {
                if (parent != null)
                {
                    parent.ValuesChanged -= value;
                    return;
                }
                valuesChanged -= value;
            }
        }

        #endregion

        #region Values

        public virtual object this[params object[] argumentValues]
        {
            get
            {
                var functionArguments = Arguments;
                // More values than arguments throws; fewer values select a slice.
                ThrowIfTooManyArgumentValues(argumentValues);
                var indexes = new int[argumentValues.Length];
                for (var i = 0; i < argumentValues.Length; i++)
                {
                    // Each value is converted to its argument's type before the lookup, so 2 finds
                    // 2.0 in a double argument; a value the argument lacks gives null instead of
                    // throwing.
                    indexes[i] = functionArguments[i].Values.IndexOf(ConvertValue(argumentValues[i], functionArguments[i].ValueType));
                    if (indexes[i] < 0)
                    {
                        return null;
                    }
                }

                // With values for only the first arguments, the result is the first component's
                // array over the remaining arguments, e.g. f[2.0] on arguments x and y gives the
                // values at x = 2 for every y.
                if (argumentValues.Length < functionArguments.Count)
                {
                    return GetValues(CreateArgumentFilters(argumentValues));
                }
                if (Components.Count == 1)
                {
                    // One component gives a plain value, several give an object array in component
                    // order. With no arguments, indexes is empty and the first stored value is
                    // read.
                    return GetComponentValue(Components[0], indexes);
                }
                return Components.Select(c => GetComponentValue(c, indexes)).ToArray();
            }
            set
            {
                ThrowIfTooManyArgumentValues(argumentValues);
                var argumentFilters = CreateArgumentFilters(argumentValues);
                if (argumentValues.Length < Arguments.Count)
                {
                    // A slice write needs an enumerable value, which SetValues spreads over the
                    // remaining arguments.
                    SetValues(((IEnumerable) value).Cast<object>(), argumentFilters);
                    return;
                }

                // With several components the value must be an enumerable with one entry per
                // component; extra entries are ignored, and components without an entry keep their
                // value.
                var componentValues = Components.Count == 1 ? new[] { value } : ((IEnumerable) value).Cast<object>().ToArray();
                // Argument values not yet present are added first, so setting f[5.0] on an
                // argument holding 1 and 2 creates the point 5 before writing to it.
                AddMissingArgumentValues(argumentFilters);
                var allFilters = Filters.Concat(argumentFilters).ToArray();
                for (var i = 0; i < Components.Count && i < componentValues.Length; i++)
                {
                    Store.SetVariableValues(Components[i], new[] { componentValues[i] }, allFilters);
                }
            }
        }

        public virtual IMultiDimensionalArray GetValues(params IVariableFilter[] filters)
        {
            // Reads only the first component; the function's own filters come before the caller's.
            return Store.GetVariableValues(Components[0], Filters.Concat(filters).ToArray());
        }

        public virtual IMultiDimensionalArray<T> GetValues<T>(params IVariableFilter[] filters)
        {
            return Store.GetVariableValues<T>(Components[0], Filters.Concat(filters).ToArray());
        }

        public virtual void SetValues<T>(IEnumerable<T> values, params IVariableFilter[] filters)
        {
            var allFilters = Filters.Concat(filters).ToArray();
            // Argument values named by value filters are created before writing, so every written
            // point exists.
            AddMissingArgumentValues(allFilters);

            var functionComponents = Components;
            if (functionComponents.Count == 1)
            {
                Store.SetVariableValues(functionComponents[0], values, allFilters);
                return;
            }

            var valueList = values.Cast<object>().ToList();
            for (var i = 0; i < functionComponents.Count; i++)
            {
                var componentIndex = i;
                // Exactly one value per component gives each component its own value; otherwise
                // values are dealt out in turn, so components u and v given 1, 2, 3, 4 get u = 1,
                // 3 and v = 2, 4.
                var componentValues = valueList.Count == functionComponents.Count
                                          ? new[] { valueList[i] }
                                          : valueList.Where((v, k) => k % functionComponents.Count == componentIndex).ToArray();
                Store.SetVariableValues(functionComponents[i], componentValues, allFilters);
            }
        }

        public virtual void RemoveValues(params IVariableValueFilter[] filters)
        {
            // Only the function's value filters are passed on, as the store removes by value.
            Store.RemoveFunctionValues(this, Filters.OfType<IVariableValueFilter>().Concat(filters).ToArray());
        }

        public virtual void Clear()
        {
            // No extra filters means all values, except that a filtered function's own value
            // filters still narrow the removal.
            RemoveValues();
        }

        public virtual T Evaluate<T>(params IVariableFilter[] filters)
        {
            // Reads the first component at one point. Every argument needs a value filter with
            // exactly one value, matched by root variable so that filters made on filtered copies
            // count; otherwise ArgumentException is thrown.
            var component = Components[0];
            var exactFilters = Filters.ToList();
            IVariable interpolatedArgument = null;
            object interpolatedValue = null;
            foreach (var argument in Arguments)
            {
                var filter = filters.OfType<IVariableValueFilter>().FirstOrDefault(f => ReferenceEquals(GetRoot(f.Variable), GetRoot(argument)));
                if (filter == null || filter.Values.Count != 1)
                {
                    throw new ArgumentException(string.Format("One value of argument {0} is needed to evaluate {1}", argument.Name, Name));
                }
                var value = ConvertValue(filter.Values[0], argument.ValueType);
                // A value the argument holds is filtered exactly; a value it lacks marks that
                // argument for interpolation, and a second such argument throws
                // NotSupportedException.
                if (argument.Values.Contains(value))
                {
                    exactFilters.Add(filter);
                }
                else if (interpolatedArgument == null)
                {
                    interpolatedArgument = argument;
                    interpolatedValue = value;
                }
                else
                {
                    throw new NotSupportedException(string.Format("{0} can be interpolated along one argument at a time", Name));
                }
            }

            // When every value is held, this is a plain lookup converted to T.
            if (interpolatedArgument == null)
            {
                return (T) ConvertValue(Store.GetVariableValues(component, exactFilters.ToArray())[0], typeof(T));
            }

            // Argument values become doubles, with DateTime as ticks. valueAt reads the component
            // at one index of the interpolated argument, with the exact filters applied.
            var argumentValues = interpolatedArgument.Values.Cast<object>().Select(ToDouble).ToList();
            var x = ToDouble(interpolatedValue);
            Func<int, double> valueAt = index => ToDouble(Store.GetVariableValues(component, exactFilters.Concat(new[] { new VariableIndexRangeFilter(interpolatedArgument, index, index) }).ToArray())[0]);

            var last = argumentValues.Count - 1;
            double result;
            if (last < 0)
            {
                return GetNoDataValue<T>(component);
            }
            // Outside the argument range the extrapolation type decides: Constant takes the nearer
            // end value, and Linear takes the line through the two end points on that side, or the
            // only value when there is one. Any other type gives the no-data value. E.g. argument
            // values 0, 10, 20 holding 5, 15, 35 at 25: Constant gives 35, Linear gives 15 + 20 *
            // 15 / 10 = 45.
            if (x < argumentValues[0] || x > argumentValues[last])
            {
                var lower = x < argumentValues[0] ? 0 : Math.Max(0, last - 1);
                switch (interpolatedArgument.ExtrapolationType)
                {
                    case ExtrapolationType.Constant:
                        result = valueAt(x < argumentValues[0] ? 0 : last);
                        break;
                    case ExtrapolationType.Linear:
                        result = last == 0 ? valueAt(0) : Interpolate(x, argumentValues[lower], argumentValues[lower + 1], valueAt(lower), valueAt(lower + 1));
                        break;
                    default:
                        return GetNoDataValue<T>(component);
                }
            }
            else
            {
                // Inside the range, x lies strictly between two values, since a held value was
                // filtered exactly. With ascending argument values, lower is the last index below
                // x; with the values above, x = 12 gives lower 1, so Constant gives 15 and Linear
                // gives 15 + 20 * 2 / 10 = 19.
                var lower = argumentValues.FindLastIndex(v => v < x);
                switch (interpolatedArgument.InterpolationType)
                {
                    case InterpolationType.Constant:
                        result = valueAt(lower);
                        break;
                    case InterpolationType.Linear:
                        result = Interpolate(x, argumentValues[lower], argumentValues[lower + 1], valueAt(lower), valueAt(lower + 1));
                        break;
                    default:
                        return GetNoDataValue<T>(component);
                }
            }
            // T must be a type that Convert.ChangeType can produce from a double.
            return (T) Convert.ChangeType(result, typeof(T), CultureInfo.InvariantCulture);
        }

        #endregion

        #region Filter and clone

        public virtual IFunction Filter(params IVariableFilter[] filters)
        {
            var allFilters = Filters.Concat(filters).ToList();
            // The function's own filters come first, and every copy gets the whole list. The
            // reference comparer keys copies by identity, so a variable shared by several
            // functions gets a single copy.
            return GetFilteredCopy(this, allFilters, new Dictionary<IFunction, Function>(ReferenceComparer<IFunction>.Instance));
        }

        /// <summary>
        /// A copy of the function with copies of its variables, in a copy of its store holding the
        /// same values.
        /// </summary>
        public virtual object Clone()
        {
            if (parent != null)
            {
                throw new NotSupportedException("A filtered function can not be cloned; clone the function it was filtered from");
            }
            // The clone is found at the same position in the cloned store; failing that, it is the
            // first function of the same type and name, and when none exists First throws.
            var storeClone = (IFunctionStore) Store.Clone();
            var index = Store.Functions.IndexOf(this);
            if (index >= 0 && index < storeClone.Functions.Count && storeClone.Functions[index].GetType() == GetType())
            {
                return storeClone.Functions[index];
            }
            return storeClone.Functions.First(f => f.GetType() == GetType() && f.Name == Name);
        }

        /// <summary>
        /// A copy of the fields of the function without its store, variables, filters and event
        /// subscriptions (the start of a filtered function or of a clone).
        /// </summary>
        protected virtual Function CreateShallowCopy()
        {
            // MemberwiseClone shares every reference, so what must not be shared is reset: Id goes
            // to default so the copy is a new entity, the event handlers are cleared so the
            // original's subscribers aren't called, and the attributes are copied so edits stay
            // apart.
            var copy = (Function) MemberwiseClone();
            copy.Id = default(long);
            copy.valuesChanging = null;
            copy.valuesChanged = null;
            copy.store = null;
            copy.parent = null;
            copy.attributes = new Dictionary<string, string>(attributes);
            copy.filters = new List<IVariableFilter>();
            // Set to null before SetArgumentsList and SetComponentsList, so those calls leave the
            // original's lists and handlers untouched.
            copy.arguments = null;
            copy.components = null;
            copy.SetArgumentsList(new EventedList<IVariable>());
            copy.SetComponentsList(new EventedList<IVariable>());
            return copy;
        }

        /// <summary>
        /// Shallow copies of the function and its variables (each variable copied once), with the
        /// variables of the copies replaced by their copies.
        /// </summary>
        internal static Function GetCopy(IFunction function, IDictionary<IFunction, Function> copies)
        {
            Function copy;
            // The copy is recorded before recursing, so cycles and shared variables end in one
            // copy each.
            if (copies.TryGetValue(function, out copy))
            {
                return copy;
            }
            // Any function that is not a Function makes the cast throw.
            copy = ((Function) function).CreateShallowCopy();
            copies[function] = copy;
            copy.SetArgumentsList(new EventedList<IVariable>(function.Arguments.Select(a => (IVariable) GetCopy(a, copies))));
            // A variable copy keeps the empty component list made by CreateShallowCopy; only other
            // functions get copied components.
            if (!(copy is IVariable))
            {
                copy.SetComponentsList(new EventedList<IVariable>(function.Components.Select(c => (IVariable) GetCopy(c, copies))));
            }
            return copy;
        }

        private static Function GetFilteredCopy(Function function, List<IVariableFilter> allFilters, IDictionary<IFunction, Function> copies)
        {
            Function copy;
            if (copies.TryGetValue(function, out copy))
            {
                return copy;
            }
            copy = function.CreateShallowCopy();
            copies[function] = copy;
            copy.parent = function;
            // The store is assigned to the field, not through the setter, so nothing is subscribed
            // or moved; values come through the store with the filters applied, and events come
            // through the parent.
            copy.store = function.store;
            copy.filters = allFilters.ToList();
            copy.SetArgumentsList(new EventedList<IVariable>(function.Arguments.Select(a => GetFilteredVariable(a, allFilters, copies))));
            if (!(copy is IVariable))
            {
                copy.SetComponentsList(new EventedList<IVariable>(function.Components.Select(c => GetFilteredVariable(c, allFilters, copies))));
            }
            return copy;
        }

        private static IVariable GetFilteredVariable(IVariable variable, List<IVariableFilter> allFilters, IDictionary<IFunction, Function> copies)
        {
            var function = variable as Function;
            // Variables that are not Function objects are kept as they are, unfiltered.
            return function == null ? variable : (IVariable) GetFilteredCopy(function, allFilters, copies);
        }

        #endregion

        #region Arguments and components

        /// <summary>
        /// Takes the list (followed as a child of the entity) without changing the store.
        /// </summary>
        internal void SetArgumentsList(IEventedList<IVariable> list)
        {
            // The handler moves from the old list to the new one. PropertyChanged is raised even
            // when the list is the same, and callers raise PropertyChanging themselves.
            if (arguments != null)
            {
                arguments.CollectionChanged -= ArgumentsCollectionChanged;
            }
            arguments = list;
            if (arguments != null)
            {
                arguments.CollectionChanged += ArgumentsCollectionChanged;
            }
            __GetAspect().FirePropertyChanged("Arguments", list);
        }

        internal void SetComponentsList(IEventedList<IVariable> list)
        {
            if (components != null)
            {
                components.CollectionChanged -= ComponentsCollectionChanged;
            }
            components = list;
            if (components != null)
            {
                components.CollectionChanged += ComponentsCollectionChanged;
            }
            __GetAspect().FirePropertyChanged("Components", list);
        }

        private void ArgumentsCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            // the list also passes on the changes of the variables it holds
            if (!ReferenceEquals(sender, arguments))
            {
                return;
            }

            var variable = (IVariable) e.Item;
            switch (e.Action)
            {
                case NotifyCollectionChangeAction.Add:
                    // Each other component gets the new argument at the same position, capped at
                    // its length, e.g. index 2 in a component with one argument inserts at 1; a
                    // component that already has it is left alone.
                    AddToStore(variable);
                    foreach (var component in OtherComponents)
                    {
                        if (!component.Arguments.Contains(variable))
                        {
                            component.Arguments.Insert(Math.Min(e.Index, component.Arguments.Count), variable);
                        }
                    }
                    break;
                case NotifyCollectionChangeAction.Remove:
                    // The removed argument leaves the components but stays in the store.
                    foreach (var component in OtherComponents)
                    {
                        component.Arguments.Remove(variable);
                    }
                    break;
                case NotifyCollectionChangeAction.Replace:
                    AddToStore(variable);
                    foreach (var component in OtherComponents)
                    {
                        // The new argument takes the old one's place in each component; components
                        // without the old one are left alone.
                        var index = component.Arguments.IndexOf((IVariable) e.OldItem);
                        if (index >= 0)
                        {
                            component.Arguments[index] = variable;
                        }
                    }
                    break;
            }
            // A variable's values are resized after any change of its arguments.
            UpdateOwnSize();
        }

        private void ComponentsCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            if (!ReferenceEquals(sender, components))
            {
                return;
            }

            switch (e.Action)
            {
                case NotifyCollectionChangeAction.Add:
                    AddComponent((IVariable) e.Item);
                    break;
                case NotifyCollectionChangeAction.Remove:
                    RemoveComponent((IVariable) e.Item);
                    break;
                case NotifyCollectionChangeAction.Replace:
                    // A replaced component leaves the store before the new one is added.
                    RemoveComponent((IVariable) e.OldItem);
                    AddComponent((IVariable) e.Item);
                    break;
            }
        }

        private void OnArgumentsReplaced()
        {
            foreach (var variable in Arguments)
            {
                AddToStore(variable);
            }
            foreach (var component in OtherComponents)
            {
                // Each component gets its own copy of the list, and only when its arguments
                // differ; later edits reach it through ArgumentsCollectionChanged, not through a
                // shared list.
                if (!component.Arguments.SequenceEqual(Arguments))
                {
                    component.Arguments = new EventedList<IVariable>(Arguments);
                }
            }
            UpdateOwnSize();
        }

        private void OnComponentsReplaced(IEnumerable<IVariable> oldComponents)
        {
            if (oldComponents != null)
            {
                // Only old components missing from the new list leave the store. Kept components
                // are added again, which only brings their arguments in line.
                foreach (var component in oldComponents.Where(c => !Components.Contains(c)).ToList())
                {
                    RemoveComponent(component);
                }
            }
            foreach (var component in Components)
            {
                AddComponent(component);
            }
        }

        private IEnumerable<IVariable> OtherComponents
        {
            // A snapshot that leaves out the function itself if it is listed among its own
            // components, so the list can change while it is walked.
            get { return Components.Where(c => !ReferenceEquals(c, this)).ToList(); }
        }

        private void AddComponent(IVariable component)
        {
            AddToStore(component);
            if (!component.Arguments.SequenceEqual(Arguments))
            {
                component.Arguments = new EventedList<IVariable>(Arguments);
            }
        }

        private void RemoveComponent(IVariable component)
        {
            // A component stays in the store while it is also an argument, and filtered copies
            // never remove anything.
            if (store != null && parent == null && !Arguments.Contains(component) && store.Functions.Contains(component))
            {
                store.Functions.Remove(component);
            }
        }

        /// <summary>
        /// Moves the variable into the store of the function; a function that holds nothing yet
        /// joins the store of the variable instead (e.g. a coverage built over variables read from
        /// a file).
        /// </summary>
        private void AddToStore(IVariable variable)
        {
            // Nothing moves for a function without a store, for a filtered function, for the
            // function itself, or for a variable already in the store.
            if (store == null || parent != null || ReferenceEquals(variable, this) || store.Functions.Contains(variable))
            {
                return;
            }

            var variableStore = variable.Store;
            // A memory store that holds nothing but this function gives way: the function joins
            // the variable's store, and the Store setter moves its other variables there. All is
            // also true when the store holds no functions.
            if (variableStore != null && !ReferenceEquals(variableStore, store) && store is MemoryFunctionStore &&
                store.Functions.All(f => ReferenceEquals(f, this)))
            {
                if (!variableStore.Functions.Contains(this))
                {
                    variableStore.Functions.Add(this);
                }
                Store = variableStore;
                return;
            }
            store.Functions.Add(variable);
        }

        /// <summary>
        /// A variable fits its values to its arguments.
        /// </summary>
        private void UpdateOwnSize()
        {
            var variable = this as IVariable;
            // Only an unfiltered variable with a store is resized.
            if (variable != null && store != null && parent == null)
            {
                store.UpdateVariableSize(variable);
            }
        }

        #endregion

        #region Store events

        private void SubscribeStore()
        {
            // Filtered copies don't subscribe; their handlers are kept on the parent.
            if (store != null && parent == null)
            {
                store.FunctionValuesChanging += StoreFunctionValuesChanging;
                store.FunctionValuesChanged += StoreFunctionValuesChanged;
            }
        }

        private void UnsubscribeStore()
        {
            if (store != null)
            {
                store.FunctionValuesChanging -= StoreFunctionValuesChanging;
                store.FunctionValuesChanged -= StoreFunctionValuesChanged;
            }
        }

        private void StoreFunctionValuesChanging(object sender, FunctionValuesChangingEventArgs e)
        {
            // The store raises this for every function it holds; only changes of this function,
            // its arguments or its components go on.
            if (!IsChangedBy(e.Function))
            {
                return;
            }
            if (valuesChanging != null)
            {
                valuesChanging(this, e);
            }
            // Variables raise only the event; other functions also report Values as a property
            // change.
            if (!(this is IVariable))
            {
                __GetAspect().FirePropertyChanging("Values");
            }
        }

        private void StoreFunctionValuesChanged(object sender, FunctionValuesChangingEventArgs e)
        {
            if (!IsChangedBy(e.Function))
            {
                return;
            }
            if (valuesChanged != null)
            {
                valuesChanged(this, e);
            }
            if (!(this is IVariable))
            {
                __GetAspect().FirePropertyChanged("Values", null);
            }
        }

        /// <summary>
        /// Values of the function change with those of itself, its arguments and its components.
        /// </summary>
        private bool IsChangedBy(IFunction changedVariable)
        {
            return ReferenceEquals(changedVariable, this) || Arguments.Contains(changedVariable as IVariable) ||
                   Components.Contains(changedVariable as IVariable);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The variable a filtered variable was filtered from (the variable itself otherwise).
        /// </summary>
        internal static IVariable GetRoot(IVariable variable)
        {
            // Climbs through filtered copies of filtered copies to the first variable whose Parent
            // is not a variable; null in gives null out.
            while (variable != null && variable.Parent is IVariable)
            {
                variable = (IVariable) variable.Parent;
            }
            return variable;
        }

        /// <summary>
        /// The value as the type, converted when it is of another type (e.g. a double for a float
        /// variable).
        /// </summary>
        internal static object ConvertValue(object value, Type type)
        {
            // Null values, values already of the type, and values or types that are not
            // IConvertible pass through unchanged. Otherwise the invariant culture converts, so
            // 2.0 becomes 2f for a float and "2.5" becomes 2.5 for a double; a value that can't be
            // converted throws.
            if (value == null || type.IsInstanceOfType(value) || !(value is IConvertible) || !typeof(IConvertible).IsAssignableFrom(type))
            {
                return value;
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Creates the argument values named by value filters that the arguments do not hold yet.
        /// </summary>
        private void AddMissingArgumentValues(IEnumerable<IVariableFilter> valueFilters)
        {
            foreach (var filter in valueFilters.OfType<IVariableValueFilter>())
            {
                // Arguments and filter variables are compared by root, so filters made on filtered
                // copies reach the original argument; filters on other variables are skipped.
                var argument = Arguments.Select(GetRoot).FirstOrDefault(a => ReferenceEquals(a, GetRoot(filter.Variable)));
                if (argument == null)
                {
                    continue;
                }
                var argumentValues = argument.Values;
                // Converted, absent and distinct values are added in one call, so filter values 3,
                // 3 and 1 on an argument holding 1 add a single 3.
                var missingValues = filter.Values.Cast<object>()
                                          .Select(v => ConvertValue(v, argument.ValueType))
                                          .Where(v => !argumentValues.Contains(v))
                                          .Distinct()
                                          .ToList();
                if (missingValues.Count > 0)
                {
                    argument.AddValues(missingValues);
                }
            }
        }

        private IVariableFilter[] CreateArgumentFilters(object[] argumentValues)
        {
            // The i-th value filters the i-th argument; callers have already checked that there
            // are no more values than arguments.
            return argumentValues.Select((v, i) => (IVariableFilter) Arguments[i].CreateValuesFilter(new[] { v })).ToArray();
        }

        private void ThrowIfTooManyArgumentValues(object[] argumentValues)
        {
            if (argumentValues.Length > Arguments.Count)
            {
                throw new ArgumentException(string.Format("{0} argument values given for {1}, which has {2} arguments", argumentValues.Length, Name, Arguments.Count));
            }
        }

        private static object GetComponentValue(IVariable component, int[] indexes)
        {
            var values = component.Values;
            if (indexes.Length == 0)
            {
                // No indexes means a function with no arguments: its first value, or null when
                // there is none.
                return values.Count > 0 ? values[0] : null;
            }
            return values[indexes];
        }

        private static T GetNoDataValue<T>(IVariable component)
        {
            // Gives default(T) when the component has no no-data value.
            return component.NoDataValue != null ? (T) ConvertValue(component.NoDataValue, typeof(T)) : default(T);
        }

        private static double Interpolate(double x, double x0, double x1, double y0, double y1)
        {
            // The straight line through (x0, y0) and (x1, y1), read at x; e.g. 10 to 20 holding 15
            // to 35 gives 19 at 12.
            return y0 + (y1 - y0) * (x - x0) / (x1 - x0);
        }

        private static double ToDouble(object value)
        {
            // DateTime counts as ticks, so times interpolate in proportion to elapsed time.
            return value is DateTime ? ((DateTime) value).Ticks : Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        #endregion

        public override string ToString()
        {
            return Name;
        }
    }
}
