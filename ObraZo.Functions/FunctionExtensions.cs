using System.Linq;
using ObraZo.Functions.Generic;

namespace ObraZo.Functions
{
    /// <summary>
    /// Helpers on functions.
    /// </summary>
    public static class FunctionExtensions
    {
        /// <summary>
        /// The first argument with values of type T, null when there is none.
        /// </summary>
        public static IVariable<T> GetFirstArgumentVariableOfType<T>(this IFunction function)
        {
            return function.Arguments.OfType<IVariable<T>>().FirstOrDefault();
        }

        /// <summary>
        /// The first component with values of type T, null when there is none.
        /// </summary>
        public static IVariable<T> GetFirstComponentVariableOfType<T>(this IFunction function)
        {
            return function.Components.OfType<IVariable<T>>().FirstOrDefault();
        }
    }
}
