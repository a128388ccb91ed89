using System;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Functions;
using ObraZo.Functions.Filters;
using DalreNix.Plugins.CommonTools.Properties;

namespace DalreNix.Plugins.CommonTools.Functions
{
    /// <summary>
    /// Functionality to generate a range of data and constants into a function
    /// </summary>
    public class GenerateDataService
    {
        private readonly IFunction function;
        private IVariable generationArgument;
        private object argumentStart;
        private object argumentInterval;
        private object[] componentConstants;
        private int rowsToAdd;

        /// <param name="function">Function to set values for</param>
        /// <param name="generationArgument">Argument to use to generate data for</param>
        /// <param name="argumentStart">Start value for argument</param>
        /// <param name="argumentInterval">Interval step for arguments</param>
        /// <param name="componentConstants">Constants to use for each of the components</param>
        /// <param name="rowsToAdd">Number of rows to add at a minimum</param>
        public GenerateDataService(IFunction function, IVariable generationArgument, object argumentStart, object argumentInterval, object[] componentConstants, int rowsToAdd)
        {
            this.function = function;
            this.generationArgument = generationArgument;
            this.argumentStart = argumentStart;
            this.argumentInterval = argumentInterval;
            this.componentConstants = componentConstants;
            this.rowsToAdd = rowsToAdd;
        }

        /// <summary>
        /// Argument to use to generate data with (from a start, with an interval)
        /// </summary>
        public IVariable GenerationArgument
        {
            get
            {
                return generationArgument;
            }
            set
            {
                generationArgument = value;
            }
        }

        /// <summary>
        /// Value at which to start adding values
        /// </summary>
        public object ArgumentStart
        {
            get
            {
                return argumentStart;
            }
            set
            {
                argumentStart = value;
            }
        }

        /// <summary>
        /// Interval to step with, for each value - to add to the *argument start* or to add to the value of the current row
        /// (e.g. in case of argument DateTime, use TimeSpan for interval)
        /// </summary>
        public object ArgumentInterval
        {
            get
            {
                return argumentInterval;
            }
            set
            {
                argumentInterval = value;
            }
        }
        
        /// <summary>
        /// Value to give to all other components, when creating a new row to the (timed) function set
        /// </summary>
        public object[] ComponentConstants
        {
            get
            {
                return componentConstants;
            }
            set
            {
                componentConstants = value;
            }
        }
        
        /// <summary>
        /// Amount of rows to add at the minimum to the function (could be more, if values were already present)
        /// </summary>
        public int RowsToAdd
        {
            get
            {
                return rowsToAdd;
            }
            set
            {
                rowsToAdd = value;
            }
        }
        
        /// <summary>
        /// Generates data automatically, based on the given settings
        /// </summary>
        public void GenerateData()
        {
            CheckInternalSettings(); // assert generate-able

            // generate new arguments
            object[] values = new object[RowsToAdd];
            // RowsToAdd must be at least 1: with zero the array is empty and this index throws,
            // and a negative count already fails when the array is created.
            values[0] = ArgumentStart;
            // first value given, add after that
            if (RowsToAdd > 1) //no need for loop if rows = 1
            {
                for (int indexValue = 1; indexValue < RowsToAdd; ++indexValue) // intervals do not initialize at 0, the start value is used for initialization 
                {
                    // Each value builds on the one before, so with start 10.0 and interval 2.5 and
                    // four rows the values are 10, 12.5, 15 and 17.5.
                    values[indexValue] = AddOneIntervalStep(values[indexValue-1], ArgumentInterval);
                }
            }
            
            // add "where" filters
            List<IVariableFilter> argumentFilters = new List<IVariableFilter>();
            for (int indexArgument = 0; indexArgument < function.Arguments.Count; ++indexArgument)
            {
                // Reference equality is used, so a different variable object with the same name
                // and type is not matched.
                if (function.Arguments[indexArgument] == generationArgument) // match variables (assuming that the arguments are unique)
                {
                    // The values are cast to IComparable, which holds for double, float, int and
                    // DateTime, the only types AddOneIntervalStep can produce.
                    argumentFilters.Add(function.Arguments[indexArgument].CreateValuesFilter(values.Cast<IComparable>()));
                }
            }

            //set the value and component quantities to those specified in setup
            function.SetValues(ComponentConstants, argumentFilters.ToArray());
        }
        
        /// <summary>
        /// Add a value step (progress the value of the old value)
        /// </summary>
        /// <param name="oldValue">Old value, nothing changed</param>
        /// <param name="toAdd">Kind of value to add to the old value (quantity). Can be either a datetime/timespan or a double</param>
        /// <returns>A new value, which is the old value with the value added (for instance 345 + 7.89)</returns>
        /// <exception cref="NotSupportedException">When the type of value is not yet supported</exception>
        public static object AddOneIntervalStep(object oldValue, object toAdd)
        {
            // check impossible situations
            if (oldValue.GetType() != toAdd.GetType() // formats value and value to add (quantity) are not the same
                && !(oldValue.GetType() == typeof(DateTime) && toAdd.GetType() == typeof(TimeSpan))) // exception: (old)value as time and amount to add as a timespan
                    throw new NotSupportedException(String.Format(
                        Resources.GenerateDataService_AddOneIntervalStep_Cannot_add_one_step_to_the_old_value_of_type__0___because_the_amount_to_add_is_of_incompatible_type__1__, oldValue.GetType(), toAdd.GetType()));
            
            // perform the actual adding
            if (oldValue.GetType() == typeof(double))
                return (double) oldValue + (double) toAdd;
            // Each branch unboxes toAdd to the same type as oldValue; the type check above
            // guarantees it, except for the DateTime and TimeSpan pair handled last.
            if (oldValue.GetType() == typeof(float))
                return (float) oldValue + (float) toAdd;
            // Int32 addition is unchecked here, so a large start or interval wraps around rather
            // than throwing.
            if (oldValue.GetType() == typeof(Int32))
                return (Int32) oldValue + (Int32) toAdd;
            // A DateTime start with a TimeSpan interval is the only mixed pair allowed; adding can
            // throw ArgumentOutOfRangeException past DateTime.MaxValue.
            if (oldValue.GetType() == typeof(DateTime))
                return (DateTime) oldValue + (TimeSpan) toAdd;
            
            // variable types so far not implemented: long, Int16, unit, quantity, Boolean...
            throw new NotSupportedException(
                String.Format(Resources.GenerateDataService_AddOneIntervalStep_Cannot_progress_one_interval_step__Variable_value_of_type__0__are_not_supported_, oldValue.GetType()));
        }
        
        /// <summary>
        /// Substract a value to a value
        /// </summary>
        /// <param name="oldValue">Value which the value to add or substract should be in the same unit of measurement as</param>
        /// <param name="toAdd">Amount by which the old value is changed, used plusde be in the same unit of measurement as the old value</param>
        public static object SubstractOneIntervalStep(object oldValue, object toAdd)
        {
            // check impossible situations
            if (oldValue.GetType() != toAdd.GetType() // formats value and value to add (quantity) are not the same
                && !(oldValue.GetType() == typeof(DateTime) && toAdd.GetType() == typeof(TimeSpan))) // exception: (old)value as time and amount to add as a timespan
                throw new NotSupportedException(String.Format(
                    Resources.GenerateDataService_AddOneIntervalStep_Cannot_add_one_step_to_the_old_value_of_type__0___because_the_amount_to_add_is_of_incompatible_type__1__, oldValue.GetType(), toAdd.GetType()));
            
            // perform the actual adding
            if (oldValue.GetType() == typeof(double))
                return (double) oldValue - (double) toAdd;
            if (oldValue.GetType() == typeof(float))
                return (float) oldValue - (float) toAdd;
            if (oldValue.GetType() == typeof(Int32))
                return (Int32) oldValue - (Int32) toAdd;
            // Subtracting a TimeSpan below DateTime.MinValue throws ArgumentOutOfRangeException.
            if (oldValue.GetType() == typeof(DateTime))
                return (DateTime) oldValue - (TimeSpan) toAdd;
            
            // variable types so far not implemented: long, Int16, unit, quantity, Boolean...
            throw new NotSupportedException(
                String.Format(Resources.GenerateDataService_SubstractOneIntervalStep_Cannot_progress_one_interval_step__Variable_values_of_type__0__are_not_supported_, oldValue.GetType()));
        }

        /// <summary>
        /// Divide a value by an integer and return it
        /// </summary>
        /// <param name="oldValue">Value to divide</param>
        /// <param name="divideBy">Number representing amount to divide value by</param>
        /// <returns>Value divided by integer</returns>
        public static object DivideValueByInteger(object oldValue, int divideBy)
        {
            // Dividing by zero throws DivideByZeroException only for Int32; double and float give
            // infinity or NaN, and for TimeSpan, FromSeconds rejects the infinite or NaN result.
            if (oldValue.GetType() == typeof (double))
                return (double) oldValue/divideBy;
            if (oldValue.GetType() == typeof (float))
                return (float) oldValue/divideBy;
            // Int32 division truncates, so 7 divided by 2 gives 3.
            if (oldValue.GetType() == typeof (Int32))
                return (Int32) oldValue/divideBy;
            // The division goes through TotalSeconds, so 90 minutes divided by 4 gives 1350
            // seconds, that is 22.5 minutes.
            if (oldValue.GetType() == typeof (TimeSpan))
                return TimeSpan.FromSeconds(((TimeSpan) oldValue).TotalSeconds/divideBy);

            // variable types so far not implemented: long, Int16, unit, quantity, Boolean...
            throw new NotSupportedException(
                String.Format(Resources.GenerateDataService_DivideValueByInteger_Cannot_progress_one_interval_step__Variable_values_of_type__0__are_not_supported_, oldValue.GetType()));
        }
        
        /// <summary>
        /// Get (the type of) the values of the components of the functions (constants to provide when generating a new data row)
        /// </summary>
        /// <returns>Types of single component values</returns>
        /// <exception cref="ArgumentException">When no reference component constants, with which to determine the component type, are given</exception>
        private Type GetComponentConstantType()
        {
            // Only the first constant sets the type; CheckInternalSettings then requires every
            // other constant to match it.
            if (ComponentConstants != null && ComponentConstants.Length > 0) // all constants are of the same type
                return ComponentConstants[0].GetType();
            throw new ArgumentException(Resources.GenerateDataService_GetComponentConstantType_The_component_constants_must_be_set_and_it_should_contain_at_least_one_constant_);
        }
        
        /// <summary>
        /// Check is all fields are set to the right types to attempt to generate data
        /// </summary>
        /// <exception cref="ArgumentException">When settings failed a check</exception>
        private void CheckInternalSettings()
        {
            // The checks run in this order so that each later check can rely on the earlier ones:
            // a null function or argument is reported before it is dereferenced.
            if (function == null)
                throw new ArgumentException(Resources.GenerateDataService_CheckInternalSettings_A_function_must_be_specified_to_generate_data_into_);
            if (function.Arguments.Count < 1)
                throw new ArgumentException(Resources.GenerateDataService_CheckInternalSettings_The_functio_should_contain_at_least_one_argument_);
            if (GenerationArgument == null)
                throw new ArgumentException(Resources.GenerateDataService_CheckInternalSettings_A_single_argument_must_be_set_to_generate_intervals_for_);
            if (function.Arguments.IndexOf(GenerationArgument) == -1)
                throw new ArgumentException(string.Format(Resources.GenerateDataService_CheckInternalSettings_The_argument___0___to_generate_intervals_for_should_be_an_argument_of_the_function_, GenerationArgument));

            // check interval for argument
            if (ArgumentInterval.GetType() != GenerationArgument.ValueType
                && !(GenerationArgument.ValueType == typeof(DateTime) && ArgumentInterval.GetType() == typeof(TimeSpan)))
                throw new ArgumentException(String.Format(Resources.GenerateDataService_CheckInternalSettings_The_type__0__of_the_interval_is_not_compatible_with_the_argument_variable_type__1__, ArgumentInterval.GetType(), GenerationArgument.ValueType));

            // check component constants
            if (ComponentConstants == null)
                throw new ArgumentException(Resources.GenerateDataService_CheckInternalSettings_The_component_constants_to_use_should_be_set_);
            // Exactly one constant is needed for each component, and an empty array passes only
            // when the function has no components; GetComponentConstantType then throws.
            if (ComponentConstants.Length != function.Components.Count)
                throw new ArgumentException(String.Format(Resources.GenerateDataService_CheckInternalSettings__0__component_constants_are_given__but_the_function_has__1__components_, ComponentConstants.Length, function.Components.Count));
            Type componentConstantType = GetComponentConstantType();
            foreach (object constants in componentConstants)
            {
                // A null constant throws NullReferenceException here, and so does a null first
                // constant in GetComponentConstantType.
                if (constants.GetType() != componentConstantType)
                    throw new ArgumentException(String.Format(Resources.GenerateDataService_CheckInternalSettings_The_given_constant___0___is_of_type__1___which_does_not_match_the_components_type__2___All_components_must_use_the_same_datatype_, constants, constants.GetType(), componentConstantType));
            }
        }
    }



}
