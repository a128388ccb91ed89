/*
 * A variable keeps none of its values itself. Values reads CachedValues when that is set, and
 * otherwise asks Store for the values under the variable's current Filters; writes and AddValues
 * go to the store as well. Property setters convert incoming values to T with ConvertValue and
 * raise changing and changed notifications through the aspect. The store calls CreateStorageArray
 * to make the array that holds the variable's values. Setting IsAutoSorted makes the store re-fit
 * that array. Through INextValueSource the variable proposes a value to append after its current
 * last one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Functions.Filters;
using ObraZo.Units;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections.Generic;

namespace ObraZo.Functions.Generic
{
    /// <summary>
    /// A variable with values of type T (see IVariable). Its only component is itself; its values
    /// are kept in its store.
    /// </summary>
    [Entity]
    [Serializable]
    public class Variable<T> : Function, IVariable<T>, INextValueSource
    {
        /// <summary>
        /// NoDataValue is the first entry of this list, and NoDataValues exposes the whole list.
        /// </summary>
        private IList<T> noDataValues = new List<T>();
        private T defaultValue;
        private Unit unit;
        private InterpolationType interpolationType = InterpolationType.Linear;
        private ExtrapolationType extrapolationType = ExtrapolationType.None;
        private bool isFixedSize;
        /// <summary>
        /// This is only meaningful once the FixedSize setter has also set isFixedSize.
        /// </summary>
        private int fixedSize;
        private bool isAutoSorted = true;

        /// <summary>
        /// Not serialized, so it is null after deserialization; Components rebuilds it on first
        /// use.
        /// </summary>
        [NonSerialized]
        private IEventedList<IVariable> variableComponents;

        public Variable() : this("variable")
        {
        }

        public Variable(string name) : base(name)
        {
        }

        public virtual Type ValueType
        {
            get { return typeof(T); }
        }

        /// <summary>
        /// The variable itself.
        /// </summary>
        public override IEventedList<IVariable> Components
        {
            get
            {
                if (variableComponents == null)
                {
                    // Created lazily. It is also recreated after a shallow copy, because
                    // CreateShallowCopy clears the field so the copy never lists the original
                    // variable.
                    variableComponents = new EventedList<IVariable>(new IVariable[] { this }) { SkipChildItemEventBubbling = true };
                }
                return variableComponents;
            }
            // Every assignment throws, because the component list is fixed.
            set { throw new NotSupportedException("The only component of a variable is the variable itself"); }
        }

        public virtual IMultiDimensionalArray<T> Values
        {
            // A cached array takes precedence over the store. The explicit cast throws when the
            // cached array is not an IMultiDimensionalArray<T>. The current filters are passed on,
            // so the store may return only a selection.
            get { return (IMultiDimensionalArray<T>) CachedValues ?? Store.GetVariableValues<T>(this, Filters.ToArray()); }
            set { SetValues(value); }
        }

        IMultiDimensionalArray IVariable.Values
        {
            get { return Values; }
            // The untyped setter passes the values on as objects, and SetValues converts them.
            set { SetValues(value.Cast<object>()); }
        }

        public virtual object DefaultValue
        {
            get { return defaultValue; }
            set
            {
                __GetAspect().FirePropertyChanging("DefaultValue");
                // Null resets the default to default(T). The changed notification carries the
                // value as it was given, not the converted one.
                defaultValue = value == null ? default(T) : (T) ConvertValue(value, typeof(T));
                __GetAspect().FirePropertyChanged("DefaultValue", value);
            }
        }

        public virtual object NoDataValue
        {
            // Returns null when there is no no-data value.
            get { return noDataValues.Count > 0 ? (object) noDataValues[0] : null; }
            set
            {
                __GetAspect().FirePropertyChanging("NoDataValue");
                // Setting this replaces the whole list with at most one value; null leaves the
                // list empty.
                noDataValues.Clear();
                if (value != null)
                {
                    noDataValues.Add((T) ConvertValue(value, typeof(T)));
                }
                __GetAspect().FirePropertyChanged("NoDataValue", value);
            }
        }

        public virtual IList NoDataValues
        {
            // Returns the live list, so edits made through it change the no-data values without
            // any notification.
            get { return (IList) noDataValues; }
            set
            {
                __GetAspect().FirePropertyChanging("NoDataValues");
                // Each entry is converted to T, and null gives an empty list.
                noDataValues = value == null ? new List<T>() : value.Cast<object>().Select(v => (T) ConvertValue(v, typeof(T))).ToList();
                __GetAspect().FirePropertyChanged("NoDataValues", value);
            }
        }

        public virtual T MinValue
        {
            get { return Store.GetMinValue<T>(this); }
        }

        public virtual T MaxValue
        {
            get { return Store.GetMaxValue<T>(this); }
        }

        object IVariable.MinValue
        {
            // Checks Count first so that an empty variable gives null. Once values exist, the
            // store returns default(T) if every value is null, no-data or NaN.
            get { return Values.Count == 0 ? null : (object) MinValue; }
        }

        object IVariable.MaxValue
        {
            get { return Values.Count == 0 ? null : (object) MaxValue; }
        }

        public virtual Unit Unit
        {
            get { return unit; }
            set
            {
                __GetAspect().FirePropertyChanging("Unit");
                unit = value;
                __GetAspect().FirePropertyChanged("Unit", value);
            }
        }

        public virtual string DisplayName
        {
            // For example, Name "depth" with unit symbol "m" gives "depth [m]".
            get { return unit != null && !string.IsNullOrEmpty(unit.Symbol) ? string.Format("{0} [{1}]", Name, unit.Symbol) : Name; }
        }

        public virtual InterpolationType InterpolationType
        {
            get { return interpolationType; }
            set
            {
                __GetAspect().FirePropertyChanging("InterpolationType");
                interpolationType = value;
                __GetAspect().FirePropertyChanged("InterpolationType", value);
            }
        }

        public virtual ExtrapolationType ExtrapolationType
        {
            get { return extrapolationType; }
            set
            {
                __GetAspect().FirePropertyChanging("ExtrapolationType");
                extrapolationType = value;
                __GetAspect().FirePropertyChanged("ExtrapolationType", value);
            }
        }

        public virtual bool IsFixedSize
        {
            get { return isFixedSize; }
        }

        public virtual int FixedSize
        {
            get { return fixedSize; }
            set
            {
                __GetAspect().FirePropertyChanging("FixedSize");
                fixedSize = value;
                // Once FixedSize has been set, IsFixedSize stays true; nothing in this class
                // clears it.
                isFixedSize = true;
                __GetAspect().FirePropertyChanged("FixedSize", value);
            }
        }

        public virtual bool IsAutoSorted
        {
            get { return isAutoSorted; }
            set
            {
                // Raises no property notifications. The store re-fits the array only when the
                // variable has a store and no Parent.
                isAutoSorted = value;
                if (Store != null && Parent == null)
                {
                    Store.UpdateVariableSize(this);
                }
            }
        }

        public virtual bool SkipUniqueValuesCheck { get; set; }

        public virtual IMultiDimensionalArray CachedValues { get; set; }

        public virtual NextValueGenerator<T> NextValueGenerator { get; set; }

        public virtual IMultiDimensionalArray CreateStorageArray()
        {
            // The new array takes the default as it is now. Later changes reach the array only
            // when the store copies DefaultValue into it.
            return new MultiDimensionalArray<T> { DefaultValue = defaultValue };
        }

        public virtual IVariableValueFilter CreateValuesFilter(IEnumerable values)
        {
            // The filter values are converted to T before the filter is built.
            return new VariableValueFilter<T>(this, values.Cast<object>().Select(v => (T) ConvertValue(v, typeof(T))));
        }

        public virtual void AddValues(IEnumerable values)
        {
            // The store throws when this variable's function has not been added to it.
            Store.AddIndependentVariableValues(this, values.Cast<object>().Select(v => (T) ConvertValue(v, typeof(T))));
        }

        /// <summary>
        /// The cast throws unless source is an IVariable. Values and Store are not copied, only
        /// settings, and each setting raises its own notifications.
        /// </summary>
        public virtual void CopyFrom(object source)
        {
            var variable = (IVariable) source;
            Name = variable.Name;
            // The unit is cloned so the two variables do not share one Unit.
            Unit = variable.Unit == null ? null : (Unit) variable.Unit.Clone();
            DefaultValue = variable.DefaultValue;
            NoDataValues = variable.NoDataValues;
            InterpolationType = variable.InterpolationType;
            ExtrapolationType = variable.ExtrapolationType;
            IsEditable = variable.IsEditable;
            // A source without a fixed size leaves this variable's fixed-size state unchanged.
            if (variable.IsFixedSize)
            {
                FixedSize = variable.FixedSize;
            }
            // Attributes are merged: keys from the source overwrite existing ones, and other keys
            // are kept.
            foreach (var attribute in variable.Attributes)
            {
                Attributes[attribute.Key] = attribute.Value;
            }
        }

        protected override Function CreateShallowCopy()
        {
            var copy = (Variable<T>) base.CreateShallowCopy();
            // The copy gets its own lists and unit, and drops the cached values, so later edits on
            // either variable do not reach the other.
            copy.variableComponents = null;
            copy.noDataValues = new List<T>(noDataValues);
            copy.unit = unit == null ? null : (Unit) unit.Clone();
            copy.CachedValues = null;
            return copy;
        }

        /// <summary>
        /// The generator's value, else the last value plus the step between the last two values
        /// (one, or a day for times, after a single value); default(T) for other types.
        /// </summary>
        object INextValueSource.GetNextValue()
        {
            // A generator, when one is set, overrides the rules below.
            if (NextValueGenerator != null)
            {
                return NextValueGenerator.GetNextValue();
            }

            var values = Values;
            var count = values.Count;
            // Times continue at the last gap. For 1 and 3 January the next value is 5 January;
            // after a single value it is the next day; with no values it is today.
            if (typeof(T) == typeof(DateTime))
            {
                if (count == 0)
                {
                    return DateTime.Today;
                }
                var lastTime = (DateTime) (object) values[count - 1];
                return count == 1 ? lastTime.AddDays(1) : lastTime + (lastTime - (DateTime) (object) values[count - 2]);
            }
            // Numeric primitives continue the same way. For 2 and 5 the next value is 8; after a
            // single 4 it is 5; with no values it is 0. The result goes back to T through
            // ConvertValue.
            if (typeof(T).IsPrimitive && typeof(IConvertible).IsAssignableFrom(typeof(T)) && typeof(T) != typeof(bool) && typeof(T) != typeof(char))
            {
                if (count == 0)
                {
                    return default(T);
                }
                var last = Convert.ToDouble(values[count - 1]);
                var step = count == 1 ? 1.0 : last - Convert.ToDouble(values[count - 2]);
                return ConvertValue(last + step, typeof(T));
            }
            // Any other type, such as bool, char or string, gets default(T).
            return default(T);
        }
    }
}
