/*
 * Presents a function as table rows in which the network location argument becomes editable Branch
 * and Chainage columns, plus any extra location columns a subclass adds. GetItemProperties swaps
 * the location column's descriptor for LocationPropertyDescriptors. Each of these reads the
 * location from its row and, when set, builds a new location from the old one and the value, then
 * stores it back in the row's location cell. Rows find that cell through LocationColumnIndex, so
 * the list, its rows and the descriptors all rely on the same argument index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Networks;
using ObraZo.Functions;
using ObraZo.Functions.Binding;

namespace NetTopologySuite.Extensions.Coverages
{
    /// <summary>
    /// A network coverage as a list for tables: its network location argument is shown as two
    /// columns, Branch and Chainage; changing one of them moves the location of the row.
    /// </summary>
    public class NetworkCoverageBindingList : FunctionBindingList, ITypedList
    {
        public NetworkCoverageBindingList(IFunction function) : base(function)
        {
        }

        /// <summary>
        /// The column of the network location argument.
        /// </summary>
        public int LocationColumnIndex
        {
            // Computed on each call: the first argument whose value type is a network location, or
            // -1 from FindIndex when there is none.
            get { return Function.Arguments.ToList().FindIndex(a => typeof(INetworkLocation).IsAssignableFrom(a.ValueType)); }
        }

        public new PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            var descriptors = new List<PropertyDescriptor>();
            var locationColumn = LocationColumnIndex;
            foreach (PropertyDescriptor descriptor in base.GetItemProperties(listAccessors))
            {
                var columnIndex = ((FunctionBindingListPropertyDescriptor) descriptor).ColumnIndex;
                // Columns other than the location column keep their place and their descriptor.
                if (columnIndex != locationColumn)
                {
                    descriptors.Add(descriptor);
                    continue;
                }
                // The new columns take the read-only state of the column they replace. A Branch
                // edit keeps the chainage, and a Chainage edit keeps the branch and converts the
                // value to double.
                descriptors.Add(new LocationPropertyDescriptor("Branch", typeof(IBranch), descriptor.IsReadOnly,
                                                               l => l.Branch, (l, v) => new NetworkLocation((IBranch) v, l.Chainage)));
                descriptors.Add(new LocationPropertyDescriptor("Chainage", typeof(double), descriptor.IsReadOnly,
                                                               l => l.Chainage, (l, v) => new NetworkLocation(l.Branch, Convert.ToDouble(v))));
                // Extra columns follow Chainage, in the order the override yields them; the base
                // list yields none.
                descriptors.AddRange(GetLocationDescriptors(descriptor.IsReadOnly));
            }
            return new PropertyDescriptorCollection(descriptors.ToArray());
        }

        /// <summary>
        /// More columns of the location, after Branch and Chainage.
        /// </summary>
        protected virtual IEnumerable<PropertyDescriptor> GetLocationDescriptors(bool isReadOnly)
        {
            yield break;
        }

        protected override FunctionBindingListRow CreateRow(int index)
        {
            // Rows must be NetworkCoverageBindingListRow, because the location descriptors cast
            // their component to it.
            return new NetworkCoverageBindingListRow(this, index);
        }

        /// <summary>
        /// A column showing a part of the network location of the row; setting it replaces the
        /// location with one made from the old location and the value.
        /// </summary>
        protected class LocationPropertyDescriptor : PropertyDescriptor
        {
            private readonly Type propertyType;
            private readonly bool isReadOnly;
            private readonly Func<INetworkLocation, object> getValue;
            private readonly Func<INetworkLocation, object, INetworkLocation> createLocation;

            /// <summary>
            /// getValue picks the shown part out of a location. createLocation gets the row's
            /// current location and the edited value and returns the location to store.
            /// </summary>
            public LocationPropertyDescriptor(string name, Type propertyType, bool isReadOnly, Func<INetworkLocation, object> getValue,
                                              Func<INetworkLocation, object, INetworkLocation> createLocation) : base(name, null)
            {
                this.propertyType = propertyType;
                this.isReadOnly = isReadOnly;
                this.getValue = getValue;
                this.createLocation = createLocation;
            }

            public override Type ComponentType
            {
                get { return typeof(NetworkCoverageBindingListRow); }
            }

            public override bool IsReadOnly
            {
                get { return isReadOnly; }
            }

            public override Type PropertyType
            {
                get { return propertyType; }
            }

            public override object GetValue(object component)
            {
                var location = ((NetworkCoverageBindingListRow) component).GetNetworkLocation();
                // A row without a location shows null in every location column.
                return location != null ? getValue(location) : null;
            }

            public override void SetValue(object component, object value)
            {
                var row = (NetworkCoverageBindingListRow) component;
                // The row's location is replaced by a new object rather than changed in place, so
                // the edit reaches the function through the row's indexer.
                row.SetNetworkLocation(createLocation(row.GetNetworkLocation(), value));
            }

            public override bool CanResetValue(object component)
            {
                // Location columns have no default to reset to and report no value to serialize.
                return false;
            }

            public override void ResetValue(object component)
            {
            }

            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// A row of a network coverage table.
    /// </summary>
    public class NetworkCoverageBindingListRow : FunctionBindingListRow
    {
        public NetworkCoverageBindingListRow(NetworkCoverageBindingList bindingList, int index) : base(bindingList, index)
        {
        }

        public INetworkLocation GetNetworkLocation()
        {
            // The column index is looked up again on every read, from the owning list.
            return (INetworkLocation) this[((NetworkCoverageBindingList) BindingList).LocationColumnIndex];
        }

        public void SetNetworkLocation(INetworkLocation location)
        {
            this[((NetworkCoverageBindingList) BindingList).LocationColumnIndex] = location;
        }
    }

    /// <summary>
    /// A discretization as a list for tables: Branch, Chainage and the name of each grid point,
    /// then its values.
    /// </summary>
    public class DiscretizationBindingList : NetworkCoverageBindingList
    {
        public DiscretizationBindingList(IFunction function) : base(function)
        {
        }

        protected override IEnumerable<PropertyDescriptor> GetLocationDescriptors(bool isReadOnly)
        {
            // Setting the name builds a location with the same branch and chainage and the new
            // name.
            yield return new LocationPropertyDescriptor("Name", typeof(string), isReadOnly, l => l.Name,
                                                        (l, v) => new NetworkLocation(l.Branch, l.Chainage) { Name = (string) v });
        }

        protected override FunctionBindingListRow CreateRow(int index)
        {
            return new DiscretizationBindingListRow(this, index);
        }
    }

    /// <summary>
    /// DiscretizationBindingList.CreateRow makes its rows of this type; it adds nothing to its base
    /// row.
    /// </summary>
    public class DiscretizationBindingListRow : NetworkCoverageBindingListRow
    {
        public DiscretizationBindingListRow(DiscretizationBindingList bindingList, int index) : base(bindingList, index)
        {
        }
    }
}
