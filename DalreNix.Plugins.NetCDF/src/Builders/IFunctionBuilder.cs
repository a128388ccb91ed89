using System.Collections.Generic;
using ObraZo.Functions;

namespace DalreNix.Plugins.NetCDF.Builders
{
    /// <summary>
    /// Interface definition for function builders.
    /// </summary>
    public interface IFunctionBuilder
    {
        /// <summary>
        /// This method checks whether the function builder can build a function based on the supplied list of
        /// variables.
        /// </summary>
        /// <param name="variables">The variables that are supposed to build the function.</param>
        /// <returns>bool</returns>
        bool CanBuildFunction(IEnumerable<IVariable> variables);

        /// <summary>
        /// This method creates a function based on the supplied list of variables.
        /// Note: Always use CanBuildFunction before attempting to call CreateFunction
        /// </summary>
        /// <param name="variables">The variables that are supposed to build the function.</param>
        /// <returns>IFunction</returns>
        IFunction CreateFunction(IEnumerable<IVariable> variables);
    }
}
