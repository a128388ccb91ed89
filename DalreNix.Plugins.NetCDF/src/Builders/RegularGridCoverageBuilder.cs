using System.Collections.Generic;
using System.Linq;
using ObraZo.Functions;
using ObraZo.Utils.Collections.Generic;
using NetTopologySuite.Extensions.Coverages;

namespace DalreNix.Plugins.NetCDF.Builders
{
    /// <summary>
    /// Builds a regular grid coverage over variables read from a NetCDF file: one written as a
    /// RegularGridCoverage ("function_type" attribute), or, in a file with no function types, a
    /// variable over (time,) y and x coordinate variables of doubles.
    /// </summary>
    public class RegularGridCoverageBuilder : IFunctionBuilder
    {
        public bool CanBuildFunction(IEnumerable<IVariable> variables)
        {
            if (variables.Any(v => v.Attributes.ContainsKey(NetCdfVariableAttributes.FunctionType)))
            {
                return variables.Any(v =>
                    v.Attributes.ContainsKey(NetCdfVariableAttributes.FunctionType)
                    && v.Attributes[NetCdfVariableAttributes.FunctionType] == typeof (RegularGridCoverage).ToString());
            }

            return GetGridComponent(variables) != null;
        }

        public IFunction CreateFunction(IEnumerable<IVariable> variables)
        {
            var component = GetGridComponent(variables);

            string name;
            if (!component.Attributes.TryGetValue(NetCdfVariableAttributes.FunctionName, out name))
            {
                name = component.Name;
            }

            var coverage = new RegularGridCoverage {Name = name};

            // The grid's own empty variables make way for the variables of the file; the grid then
            // joins the store of those variables.
            coverage.Store.Functions.Clear();
            coverage.Arguments = new EventedList<IVariable>(component.Arguments);
            coverage.Components = new EventedList<IVariable> {component};

            return coverage;
        }

        /// <summary>
        /// The first dependent variable whose last two arguments (y, x) hold doubles.
        /// </summary>
        private static IVariable GetGridComponent(IEnumerable<IVariable> variables)
        {
            return variables.FirstOrDefault(v => !v.IsIndependent && v.Arguments.Count >= 2
                                                 && v.Arguments.Skip(v.Arguments.Count - 2).All(a => a.ValueType == typeof (double)));
        }
    }
}
