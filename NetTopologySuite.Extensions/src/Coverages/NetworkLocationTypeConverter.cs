/*
 * Turns a network location into the pair stored for it, the branch index as int and then the
 * chainage as double, and turns the pair back; StoreTypes and VariableNames list the two parts in
 * that same order. Both conversions look the branch up in Network, so it must be set before either
 * is called.
 */
using System;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Networks;
using ObraZo.Functions;

namespace NetTopologySuite.Extensions.Coverages
{
    /// <summary>
    /// Stores a network location as the index of its branch in the network and its chainage.
    /// </summary>
    public class NetworkLocationTypeConverter : TypeConverterBase<INetworkLocation>
    {
        public virtual INetwork Network { get; set; }

        /// <summary>
        /// The coverage whose locations are stored.
        /// </summary>
        public virtual INetworkCoverage Coverage { get; set; }

        public override Type[] StoreTypes
        {
            get { return new[] {typeof (int), typeof (double)}; }
        }

        public override string[] VariableNames
        {
            get { return new[] {"branch_index", "branch_chainage"}; }
        }

        public override INetworkLocation ConvertFromStore(object source)
        {
            var parts = (object[]) source;
            var branchIndex = Convert.ToInt32(parts[0]);
            // An index outside the branch list, such as -1, gives a location with a null branch
            // rather than an exception.
            var branch = branchIndex >= 0 && branchIndex < Network.Branches.Count ? Network.Branches[branchIndex] : null;
            return new NetworkLocation(branch, Convert.ToDouble(parts[1]));
        }

        public override object[] ConvertToStore(INetworkLocation source)
        {
            return new object[] {Network.Branches.IndexOf(source.Branch), source.Chainage};
        }
    }
}
