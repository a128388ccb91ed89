using System.Collections.Generic;
using System.Linq;
using ObraZo.Functions;
using ObraZo.Utils.Collections.Generic;
using GeoAPI.Extensions.Networks;
using NetTopologySuite.Extensions.Coverages;

namespace DalreNix.Plugins.NetCDF.Builders
{
    /// <summary>
    /// Builds a network coverage on the given network over variables read from a NetCDF file
    /// written as a NetworkCoverage ("function_type" attribute).
    /// </summary>
    public class NetworkCoverageBuilder : IFunctionBuilder
    {
        private readonly INetwork network;

        public NetworkCoverageBuilder(INetwork network)
        {
            this.network = network;
        }

        public bool CanBuildFunction(IEnumerable<IVariable> variables)
        {
            return variables.Any(v =>
                v.Attributes.ContainsKey(NetCdfVariableAttributes.FunctionType)
                && v.Attributes[NetCdfVariableAttributes.FunctionType] == typeof (NetworkCoverage).ToString());
        }

        public IFunction CreateFunction(IEnumerable<IVariable> variables)
        {
            // The first dependent variable becomes the only component, its arguments (locations,
            // and time first when time-dependent) those of the coverage.
            var component = variables.First(v => !v.IsIndependent);

            string name;
            if (!component.Attributes.TryGetValue(NetCdfVariableAttributes.FunctionName, out name))
            {
                name = "network coverage";
            }

            var coverage = new NetworkCoverage {Name = name, Network = network};

            // The coverage's own empty variables make way for the variables of the file; the
            // coverage then joins the store of those variables.
            coverage.Store.Functions.Clear();
            coverage.Arguments = new EventedList<IVariable>(component.Arguments);
            coverage.Components = new EventedList<IVariable> {component};

            return coverage;
        }
    }
}
