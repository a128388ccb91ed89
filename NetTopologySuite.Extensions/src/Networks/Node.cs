/*
 * Holds a network node's name, geometry, attributes, owning network and its incoming and outgoing
 * branch lists. CompareTo orders two nodes of the same network by their position in that network's
 * node list, and otherwise by name. Clone builds a new instance of the runtime type and copies
 * only name, geometry and attributes.
 */
using System;
using GeoAPI.Extensions.Feature;
using GeoAPI.Extensions.Networks;
using GeoAPI.Geometries;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;

namespace NetTopologySuite.Extensions.Networks
{
    /// <summary>
    /// A node of a network; the network keeps its incoming and outgoing branches up to date.
    /// </summary>
    [Entity(FireOnCollectionChange = false)]
    public class Node : EditableObjectUnique<long>, INode
    {
        public Node() : this("node")
        {
        }

        public Node(string name)
        {
            Name = name;
            // Both branch lists start empty, so a new node can take branches without a null check.
            IncomingBranches = new EventedList<IBranch>();
            OutgoingBranches = new EventedList<IBranch>();
        }

        public virtual string Name { get; set; }

        public virtual IGeometry Geometry { get; set; }

        public virtual IFeatureAttributeCollection Attributes { get; set; }

        [Aggregation]
        [NoNotifyPropertyChange]
        public virtual INetwork Network { get; set; }

        [Aggregation]
        [NoNotifyPropertyChange]
        public virtual IEventedList<IBranch> IncomingBranches { get; protected set; }

        [Aggregation]
        [NoNotifyPropertyChange]
        public virtual IEventedList<IBranch> OutgoingBranches { get; protected set; }

        /// <summary>
        /// Orders nodes by their place in the network, else by name.
        /// </summary>
        public virtual int CompareTo(INetworkFeature other)
        {
            return CompareTo((object) other);
        }

        public virtual int CompareTo(object obj)
        {
            var other = obj as INode;
            if (other == null)
            {
                // Null and objects that are not nodes sort before this node.
                return 1;
            }
            // Both nodes must share the same network instance; for example, positions 2 and 5
            // compare as -1.
            if (Network != null && ReferenceEquals(Network, other.Network))
            {
                return Network.Nodes.IndexOf(this).CompareTo(Network.Nodes.IndexOf(other));
            }
            // Ordinal comparison, in which a null name sorts before any string.
            return string.Compare(Name, other.Name, StringComparison.Ordinal);
        }

        /// <summary>
        /// A copy without branches or network.
        /// </summary>
        public virtual object Clone()
        {
            // The runtime type must have a parameterless constructor, or CreateInstance throws.
            var clone = (Node) Activator.CreateInstance(GetType());
            clone.Name = Name;
            clone.Geometry = Geometry == null ? null : (IGeometry) Geometry.Clone();
            // The attributes must implement ICloneable, or the cast throws InvalidCastException.
            clone.Attributes = Attributes == null ? null : (IFeatureAttributeCollection) ((ICloneable) Attributes).Clone();
            return clone;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
