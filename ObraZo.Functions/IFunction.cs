using System;
using System.Collections.Generic;
using ObraZo.Functions.Filters;
using ObraZo.Functions.Generic;
using ObraZo.Utils;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;

namespace ObraZo.Functions
{
    /// <summary>
    /// A function maps the values of its arguments (independent variables) to the values of its
    /// components (dependent variables): one component value per combination of argument values.
    /// The values are kept in the Store shared by the function and its variables. Argument values
    /// are unique (and sorted when they can be compared); the components grow and shrink with
    /// them.
    /// </summary>
    public interface IFunction : INameable, ICloneable, IUnique<long>, INotifyPropertyChange, INotifyCollectionChange
    {
        IEventedList<IVariable> Arguments { get; set; }

        IEventedList<IVariable> Components { get; set; }

        IFunctionStore Store { get; set; }

        /// <summary>
        /// Free attributes of the function, e.g. "Location" of a time series.
        /// </summary>
        IDictionary<string, string> Attributes { get; set; }

        bool IsEditable { get; set; }

        /// <summary>
        /// True when the function has no arguments.
        /// </summary>
        bool IsIndependent { get; }

        /// <summary>
        /// The function this one was filtered from (Filter), null for a function itself.
        /// </summary>
        IFunction Parent { get; set; }

        /// <summary>
        /// The filters applied to every get and set of a filtered function.
        /// </summary>
        IList<IVariableFilter> Filters { get; }

        /// <summary>
        /// Gets the component value at the given argument values (one per argument, in the order of
        /// the arguments), or null when one of them is not an argument value. With one component
        /// the value itself, with more an array of the component values. With fewer argument values
        /// than arguments, the values of the first component for all values of the remaining
        /// arguments. Setting creates the argument values that do not exist yet.
        /// </summary>
        object this[params object[] argumentValues] { get; set; }

        /// <summary>
        /// Values of the first component selected by the filters (all values without filters).
        /// </summary>
        IMultiDimensionalArray GetValues(params IVariableFilter[] filters);

        IMultiDimensionalArray<T> GetValues<T>(params IVariableFilter[] filters);

        /// <summary>
        /// Sets the values of the components at the values selected by the filters; argument values
        /// named by value filters are created when missing. Fewer values than selected are repeated.
        /// With several components, one value per component is set everywhere, or the values hold
        /// one value per component for each selected place in turn.
        /// </summary>
        void SetValues<T>(IEnumerable<T> values, params IVariableFilter[] filters);

        /// <summary>
        /// Removes the argument values selected by the filters, with the component values at them.
        /// </summary>
        void RemoveValues(params IVariableValueFilter[] filters);

        /// <summary>
        /// Removes all argument values and so all component values.
        /// </summary>
        void Clear();

        /// <summary>
        /// A view of this function restricted by the filters, sharing its store.
        /// </summary>
        IFunction Filter(params IVariableFilter[] filters);

        /// <summary>
        /// The value of the first component at the argument values given by value filters,
        /// interpolated between (and extrapolated beyond) the argument values as the arguments'
        /// InterpolationType and ExtrapolationType say.
        /// </summary>
        T Evaluate<T>(params IVariableFilter[] filters);

        event EventHandler<FunctionValuesChangingEventArgs> ValuesChanging;

        event EventHandler<FunctionValuesChangingEventArgs> ValuesChanged;
    }
}
