/*
 * Keeps values at network locations, which form the single argument, with one double component,
 * and evaluates them at any location by linear interpolation along a branch. Evaluate collects the
 * stored locations on the queried branch, and GetValue reads each neighbour's value through
 * filters on Locations and, for a time-dependent coverage, on its first time. The Network setter
 * moves this coverage's handler from the old network's node and branch lists to the new ones, and
 * OnNetworkCollectionChanged re-raises those changes as NetworkCollectionChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Networks;
using ObraZo.Functions;
using ObraZo.Functions.Filters;
using ObraZo.Functions.Generic;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;

namespace NetTopologySuite.Extensions.Coverages
{
    /// <summary>
    /// A coverage with values at locations on the branches of a network. Between two locations of
    /// a branch the value is interpolated linearly by chainage; before the first and after the last
    /// location of a branch it is that location's value.
    /// </summary>
    public class NetworkCoverage : Coverage, INetworkCoverage
    {
        private INetwork network;

        public NetworkCoverage() : this("network coverage", false)
        {
        }

        public NetworkCoverage(string name, bool isTimeDependent) : base(name)
        {
            // Locations later finds this argument as the first argument of that variable type.
            Arguments.Add(new Variable<INetworkLocation>("network_location"));
            Components.Add(new Variable<double>("value") { NoDataValue = -999.0 });
            IsTimeDependent = isTimeDependent;
        }

        [Aggregation]
        public virtual INetwork Network
        {
            get { return network; }
            set
            {
                __GetAspect().FirePropertyChanging("Network");
                // Unhooking before the assignment means a replaced network no longer reaches this
                // coverage, and assigning the same network again leaves one handler, not two.
                if (network != null)
                {
                    network.Nodes.CollectionChanged -= OnNetworkCollectionChanged;
                    network.Branches.CollectionChanged -= OnNetworkCollectionChanged;
                }
                network = value;
                if (network != null)
                {
                    network.Nodes.CollectionChanged += OnNetworkCollectionChanged;
                    network.Branches.CollectionChanged += OnNetworkCollectionChanged;
                }
                __GetAspect().FirePropertyChanged("Network", value);
            }
        }

        public virtual IVariable<INetworkLocation> Locations
        {
            // Null when no argument holds network locations.
            get { return Arguments.OfType<IVariable<INetworkLocation>>().FirstOrDefault(); }
        }

        public virtual event NotifyCollectionChangedEventHandler NetworkCollectionChanged;

        private void OnNetworkCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            if (NetworkCollectionChanged != null)
            {
                NetworkCollectionChanged(sender, e);
            }
        }

        public virtual T Evaluate<T>(INetworkLocation location)
        {
            // Locations are matched to the branch by reference and sorted by chainage. Example:
            // stored at 0 with value 10 and at 100 with value 20, queried at 25, before is 0 and
            // after is 100, so the fraction is 0.25 and the result is 12.5.
            var onBranch = Locations.Values.Where(l => ReferenceEquals(l.Branch, location.Branch))
                                    .OrderBy(l => l.Chainage).ToList();
            if (onBranch.Count == 0)
            {
                // A branch with no stored location gets the first component's default value.
                return (T) Convert.ChangeType(Components[0].DefaultValue, typeof (T));
            }

            // Outside the stored range one neighbour is missing, and the nearest end stands in for
            // both. With locations at 10 and 50, a query at 5 gets 10 as before and after, so it
            // returns the value at 10.
            var before = onBranch.LastOrDefault(l => l.Chainage <= location.Chainage) ?? onBranch[0];
            var after = onBranch.FirstOrDefault(l => l.Chainage >= location.Chainage) ?? onBranch[onBranch.Count - 1];
            var valueBefore = GetValue(before);
            // An exact hit gives the same location twice. Two locations at one chainage would make
            // the divisor zero, so both cases return the before value.
            if (ReferenceEquals(before, after) || after.Chainage == before.Chainage)
            {
                return (T) Convert.ChangeType(valueBefore, typeof (T));
            }
            var valueAfter = GetValue(after);
            var fraction = (location.Chainage - before.Chainage) / (after.Chainage - before.Chainage);
            return (T) Convert.ChangeType(valueBefore + fraction * (valueAfter - valueBefore), typeof (T));
        }

        /// <summary>
        /// The value at a location of the coverage; of a time-dependent coverage at its first
        /// time.
        /// </summary>
        private double GetValue(INetworkLocation location)
        {
            var filters = new List<IVariableFilter> {new VariableValueFilter<INetworkLocation>(Locations, location)};
            if (IsTimeDependent && Time.Values.Count > 0)
            {
                filters.Add(new VariableValueFilter<DateTime>(Time, Time.Values[0]));
            }
            return Convert.ToDouble(GetValues(filters.ToArray())[0]);
        }

        public virtual void ClearLocations(IBranch branch)
        {
            // All of the branch's locations go into one filter so they are removed in a single
            // call, and nothing is called when there are none.
            var onBranch = Locations.Values.Where(l => ReferenceEquals(l.Branch, branch)).ToList();
            if (onBranch.Count > 0)
            {
                RemoveValues(new VariableValueFilter<INetworkLocation>(Locations, onBranch));
            }
        }

        /// <summary>
        /// The network is part of the coverage in the project tree.
        /// </summary>
        public override IEnumerable<object> GetDirectChildren()
        {
            if (Network != null)
            {
                yield return Network;
            }
        }
    }
}
