using System;
using System.Collections.Generic;
using ObraZo.Functions.Filters;
using ObraZo.Functions.Generic;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;

namespace ObraZo.Functions
{
    /// <summary>
    /// Keeps the values of the variables of functions. A function added to Functions brings its
    /// variables along (their values are taken over from the store they were in), and gets this
    /// store as its Store. Changes of values are reported through FunctionValuesChanging and
    /// FunctionValuesChanged with the variable as Function.
    /// </summary>
    public interface IFunctionStore : IUnique<long>, ICloneable, INotifyCollectionChange
    {
        IEventedList<IFunction> Functions { get; set; }

        /// <summary>
        /// The values of the variable selected by the filters (filters on other variables than the
        /// variable and its arguments are left out).
        /// </summary>
        IMultiDimensionalArray GetVariableValues(IVariable variable, params IVariableFilter[] filters);

        IMultiDimensionalArray<T> GetVariableValues<T>(IVariable variable, params IVariableFilter[] filters);

        /// <summary>
        /// Sets the values of a dependent variable at the places selected by the filters, or the
        /// values of an independent variable.
        /// </summary>
        void SetVariableValues<T>(IVariable variable, IEnumerable<T> values, params IVariableFilter[] filters);

        void AddIndependentVariableValues<T>(IVariable variable, IEnumerable<T> values);

        /// <summary>
        /// Removes the argument values of the function selected by the filters, all of them without
        /// filters.
        /// </summary>
        void RemoveFunctionValues(IFunction function, params IVariableValueFilter[] filters);

        T GetMinValue<T>(IVariable variable);

        T GetMaxValue<T>(IVariable variable);

        /// <summary>
        /// Fits the values of the variable to its (changed) arguments.
        /// </summary>
        void UpdateVariableSize(IVariable variable);

        event EventHandler<FunctionValuesChangingEventArgs> FunctionValuesChanging;

        event EventHandler<FunctionValuesChangingEventArgs> FunctionValuesChanged;
    }
}
