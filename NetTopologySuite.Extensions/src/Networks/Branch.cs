/*
 * Models a network branch running from a source node to a target node, with a name, length,
 * geometry and attributes. The Source and Target setters keep the nodes' outgoing and incoming
 * branch lists in step, but only while Network is set. The constructors write the fields directly
 * and hook nothing up, so a new branch is connected to its nodes only when a network adds it.
 * CompareTo ranks branches of the same network by list position and other branches by name.
 */
using System;
using GeoAPI.Extensions.Feature;
using GeoAPI.Extensions.Networks;
using GeoAPI.Geometries;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Data;

namespace NetTopologySuite.Extensions.Networks
{
    /// <summary>
    /// A branch of a network from its source to its target node. While the branch is in a network,
    /// changing its source or target moves it between the nodes' outgoing and incoming branches.
    /// </summary>
    [Entity(FireOnCollectionChange = false)]
    public class Branch : EditableObjectUnique<long>, IBranch
    {
        /// <summary>
        /// Backing fields. The constructors and Clone write them directly, so no node list is
        /// touched.
        /// </summary>
        private INode source;
        private INode target;

        public Branch() : this("branch", null, null, 0)
        {
        }

        public Branch(INode source, INode target) : this("branch", source, target, 0)
        {
        }

        public Branch(string name, INode source, INode target, double length)
        {
            Name = name;
            this.source = source;
            this.target = target;
            Length = length;
        }

        public virtual string Name { get; set; }

        public virtual IGeometry Geometry { get; set; }

        public virtual IFeatureAttributeCollection Attributes { get; set; }

        [Aggregation]
        [NoNotifyPropertyChange]
        public virtual INetwork Network { get; set; }

        public virtual double Length { get; set; }

        [Aggregation]
        public virtual INode Source
        {
            get { return source; }
            set
            {
                // The old source loses this branch before the field changes. Setting the same node
                // again removes the branch from its outgoing list and then adds it back.
                if (Network != null && source != null)
                {
                    source.OutgoingBranches.Remove(this);
                }
                source = value;
                // The Contains check keeps a node from listing the branch twice, for instance when
                // the network's Connect has already added it.
                if (Network != null && source != null && !source.OutgoingBranches.Contains(this))
                {
                    source.OutgoingBranches.Add(this);
                }
            }
        }

        [Aggregation]
        public virtual INode Target
        {
            get { return target; }
            set
            {
                if (Network != null && target != null)
                {
                    target.IncomingBranches.Remove(this);
                }
                target = value;
                if (Network != null && target != null && !target.IncomingBranches.Contains(this))
                {
                    target.IncomingBranches.Add(this);
                }
            }
        }

        /// <summary>
        /// Orders branches by their place in the network, else by name.
        /// </summary>
        public virtual int CompareTo(INetworkFeature other)
        {
            return CompareTo((object) other);
        }

        public virtual int CompareTo(object obj)
        {
            var other = obj as IBranch;
            if (other == null)
            {
                return 1;
            }
            // Within one network, position decides: branches at positions 2 and 5 give -1. A
            // branch missing from the list has index -1 and so sorts first.
            if (Network != null && ReferenceEquals(Network, other.Network))
            {
                return Network.Branches.IndexOf(this).CompareTo(Network.Branches.IndexOf(other));
            }
            // For a different network or none, names are compared in ordinal order, and a null
            // name sorts before any other.
            return string.Compare(Name, other.Name, StringComparison.Ordinal);
        }

        /// <summary>
        /// A copy with the same nodes, outside any network.
        /// </summary>
        public virtual object Clone()
        {
            // Activator keeps the runtime subclass, which needs a public parameterless
            // constructor. Network is left unset, so the clone shares the same source and target
            // but is hooked into no node lists.
            var clone = (Branch) Activator.CreateInstance(GetType());
            clone.Name = Name;
            clone.source = source;
            clone.target = target;
            clone.Length = Length;
            clone.Geometry = Geometry == null ? null : (IGeometry) Geometry.Clone();
            clone.Attributes = Attributes == null ? null : (IFeatureAttributeCollection) ((ICloneable) Attributes).Clone();
            return clone;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
