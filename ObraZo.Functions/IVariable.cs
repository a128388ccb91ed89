using System;
using System.Collections;
using ObraZo.Functions.Filters;
using ObraZo.Functions.Generic;
using ObraZo.Units;

namespace ObraZo.Functions
{
    /// <summary>
    /// A variable: a function whose only component is itself. An independent variable (no
    /// arguments) holds a one-dimensional list of unique values, an argument of functions; a
    /// dependent variable holds one value per combination of the values of its arguments.
    /// </summary>
    public interface IVariable : IFunction
    {
        Type ValueType { get; }

        /// <summary>
        /// The values of the variable, restricted by its filters; setting replaces them.
        /// </summary>
        IMultiDimensionalArray Values { get; set; }

        /// <summary>
        /// The value new places get when argument values are added.
        /// </summary>
        object DefaultValue { get; set; }

        /// <summary>
        /// The first of the NoDataValues (null when there is none); setting makes it the only one.
        /// </summary>
        object NoDataValue { get; set; }

        /// <summary>
        /// Values that mean "no value here"; they are left out of MinValue and MaxValue.
        /// </summary>
        IList NoDataValues { get; set; }

        /// <summary>
        /// The smallest value that is not a no-data value, null when there is none.
        /// </summary>
        object MinValue { get; }

        object MaxValue { get; }

        Unit Unit { get; set; }

        /// <summary>
        /// The name with the unit symbol, e.g. "Flow [m3/s]".
        /// </summary>
        string DisplayName { get; }

        InterpolationType InterpolationType { get; set; }

        ExtrapolationType ExtrapolationType { get; set; }

        bool IsFixedSize { get; }

        /// <summary>
        /// The fixed number of values of the variable (a fixed-size dimension in a file store).
        /// Setting it makes the variable fixed-size.
        /// </summary>
        int FixedSize { get; set; }

        /// <summary>
        /// Whether values added to the variable (as an argument) are put in sorted order; only
        /// used when the values can be compared. Default true.
        /// </summary>
        bool IsAutoSorted { get; set; }

        /// <summary>
        /// Switches off the check that values added to an independent variable are new.
        /// </summary>
        bool SkipUniqueValuesCheck { get; set; }

        /// <summary>
        /// Values kept by the variable itself instead of read from the store; null when not used.
        /// </summary>
        IMultiDimensionalArray CachedValues { get; set; }

        /// <summary>
        /// A new empty array of the variable's value type, as a store keeps its values.
        /// </summary>
        IMultiDimensionalArray CreateStorageArray();

        /// <summary>
        /// A filter selecting the given values of this variable.
        /// </summary>
        IVariableValueFilter CreateValuesFilter(IEnumerable values);

        /// <summary>
        /// Adds values to an independent variable (in sorted order when it is auto-sorted).
        /// </summary>
        void AddValues(IEnumerable values);

        /// <summary>
        /// Takes over the settings of another variable (name, unit, default and no-data values,
        /// interpolation, extrapolation, attributes); the values stay as they are.
        /// </summary>
        void CopyFrom(object source);
    }
}
