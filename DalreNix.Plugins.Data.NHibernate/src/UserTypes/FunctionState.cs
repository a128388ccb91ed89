/*
 * Captures a function's attributes, arguments and components as a serializable snapshot and
 * rebuilds them on a function later. Create copies every argument, then every component, into a
 * VariableState, which copies the values into an array of the variable's own value type; the
 * argument count marks where the components begin. ToByteArray and FromByteArray carry the
 * snapshot through BinaryFormatter, and Equals and GetHashCode compare those bytes. ApplyTo moves
 * the function into a new in-memory store, builds fresh variables and only then writes their
 * values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using ObraZo.Functions;
using ObraZo.Functions.Generic;
using ObraZo.Units;
using ObraZo.Utils.Collections.Generic;

namespace DalreNix.Plugins.Data.NHibernate.UserTypes
{
    /// <summary>
    /// What a function (time series, coverage) holds: its attributes, and its arguments and
    /// components with their properties and values. It is stored in one column of the function's
    /// row (see <see cref="FunctionStateUserType"/>) and set back on the function when it is loaded,
    /// in a store in memory, whatever store it had when saved (a NetCDF file's values are kept in
    /// the project file).
    /// </summary>
    [Serializable]
    public class FunctionState
    {
        private Dictionary<string, string> attributes;
        /// <summary>
        /// How many leading entries of variables are arguments; the rest are components, in their
        /// saved order.
        /// </summary>
        private int argumentCount;
        private List<VariableState> variables;

        public static FunctionState Create(IFunction function)
        {
            return new FunctionState
                       {
                           attributes = new Dictionary<string, string>(function.Attributes ?? new Dictionary<string, string>()),
                           argumentCount = function.Arguments.Count,
                           variables = function.Arguments.Concat(function.Components).Select(VariableState.Create).ToList()
                       };
        }

        /// <summary>
        /// Gives the function new variables like the saved ones, in a new store, with their values.
        /// </summary>
        public void ApplyTo(IFunction function)
        {
            function.Components = new EventedList<IVariable>();
            function.Arguments = new EventedList<IVariable>();
            new MemoryFunctionStore().Functions.Add(function);

            var newVariables = variables.Select(v => v.CreateVariable()).ToList();
            function.Attributes = new Dictionary<string, string>(attributes);
            // Take and Skip split by the saved count: with argumentCount 1 and saved variables
            // time, level and flag, time becomes the argument and level and flag the components.
            function.Arguments = new EventedList<IVariable>(newVariables.Take(argumentCount));
            function.Components = new EventedList<IVariable>(newVariables.Skip(argumentCount));

            // Values come last, once each new variable is on the function; newVariables[i] was
            // built from variables[i], so each snapshot writes into its own variable.
            for (var i = 0; i < variables.Count; i++)
            {
                variables[i].SetValues(newVariables[i]);
            }
        }

        public byte[] ToByteArray()
        {
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, this);
                return stream.ToArray();
            }
        }

        public static FunctionState FromByteArray(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
            {
                return (FunctionState) new BinaryFormatter().Deserialize(stream);
            }
        }

        /// <summary>
        /// Equal states have equal hash codes: it is computed from the stored bytes.
        /// </summary>
        public override int GetHashCode()
        {
            // Each call serializes the whole state, values included, and folds in every byte:
            // bytes 1 and 2 give (17 * 31 + 1) * 31 + 2 = 16370, wrapping on overflow.
            var hash = 17;
            foreach (var b in ToByteArray())
            {
                hash = unchecked(hash * 31 + b);
            }
            return hash;
        }

        public override bool Equals(object obj)
        {
            var other = obj as FunctionState;
            // Null and any object that is not a FunctionState are unequal; otherwise the
            // serialized bytes must match one for one.
            return other != null && other.ToByteArray().SequenceEqual(ToByteArray());
        }

        [Serializable]
        private class VariableState
        {
            private string name;
            private Type valueType;
            private Array values;
            private object defaultValue;
            private object[] noDataValues;
            private Unit unit;
            private InterpolationType interpolationType;
            private ExtrapolationType extrapolationType;
            private bool isAutoSorted;
            private Dictionary<string, string> attributes;

            public static VariableState Create(IVariable variable)
            {
                var variableValues = variable.Values;
                // The array has the variable's ValueType, so a variable of double gives a
                // double[]; a variable without values gives an empty array.
                var values = Array.CreateInstance(variable.ValueType, variableValues.Count);
                for (var i = 0; i < values.Length; i++)
                {
                    values.SetValue(variableValues[i], i);
                }

                return new VariableState
                           {
                               name = variable.Name,
                               valueType = variable.ValueType,
                               values = values,
                               defaultValue = variable.DefaultValue,
                               noDataValues = variable.NoDataValues.Cast<object>().ToArray(),
                               unit = variable.Unit,
                               interpolationType = variable.InterpolationType,
                               extrapolationType = variable.ExtrapolationType,
                               isAutoSorted = variable.IsAutoSorted,
                               attributes = new Dictionary<string, string>(variable.Attributes ?? new Dictionary<string, string>())
                           };
            }

            public IVariable CreateVariable()
            {
                // The value type is known only at run time, so Variable<valueType> is built by
                // reflection with the name as its one constructor argument; valueType double gives
                // Variable<double>.
                var variable = (IVariable) Activator.CreateInstance(typeof(Variable<>).MakeGenericType(valueType), name);
                variable.DefaultValue = defaultValue;
                // A new ArrayList is made from the saved values, so the variable does not hold the
                // snapshot's array.
                variable.NoDataValues = new ArrayList(noDataValues);
                variable.Unit = unit;
                variable.InterpolationType = interpolationType;
                variable.ExtrapolationType = extrapolationType;
                variable.IsAutoSorted = isAutoSorted;
                variable.Attributes = new Dictionary<string, string>(attributes);
                return variable;
            }

            public void SetValues(IVariable variable)
            {
                // An empty snapshot writes nothing; otherwise the values go through the store the
                // variable has at this point.
                if (values.Length > 0)
                {
                    variable.Store.SetVariableValues(variable, values.Cast<object>());
                }
            }
        }
    }
}
