/*
 * Keeps a network's nodes and branches in evented lists and reacts to changes in them. A node or
 * branch that is added gets this network as its Network, and on removal it loses it if it still
 * points here. An added branch is connected to its source's outgoing and its target's incoming
 * branches, and a removed one is disconnected. Because the branch gets its Network before Connect
 * runs, later changes to its Source or Target are handled by the branch itself. Clone builds a
 * second network from node clones and rewires each branch clone to them.
 */
using System.Collections.Generic;
using System.ComponentModel;
using GeoAPI.Extensions.CoordinateSystems;
using GeoAPI.Extensions.Feature;
using GeoAPI.Extensions.Networks;
using GeoAPI.Geometries;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;

namespace NetTopologySuite.Extensions.Networks
{
    /// <summary>
    /// Nodes connected by branches. A node or branch added to the network gets the network as its
    /// <see cref="INetworkFeature.Network"/>; a branch added or removed is hooked to or unhooked from
    /// the incoming and outgoing branches of its nodes.
    /// </summary>
    [Entity]
    public class Network : EditableObjectUnique<long>, INetwork
    {
        private IEventedList<INode> nodes;
        private IEventedList<IBranch> branches;

        public Network()
        {
            Name = "network";
            Nodes = new EventedList<INode>();
            Branches = new EventedList<IBranch>();
        }

        public virtual string Name { get; set; }

        [NoNotifyPropertyChange]
        public virtual IGeometry Geometry { get; set; }

        public virtual IFeatureAttributeCollection Attributes { get; set; }

        public virtual ICoordinateSystem CoordinateSystem { get; set; }

        public virtual IEventedList<INode> Nodes
        {
            get { return nodes; }
            protected set
            {
                // The handler moves from the old list to the new one, so edits to a list this
                // network no longer holds change nothing here.
                if (nodes != null)
                {
                    nodes.CollectionChanged -= NodesCollectionChanged;
                }
                nodes = value;
                if (nodes != null)
                {
                    nodes.CollectionChanged += NodesCollectionChanged;
                }
            }
        }

        public virtual IEventedList<IBranch> Branches
        {
            get { return branches; }
            protected set
            {
                if (branches != null)
                {
                    branches.CollectionChanged -= BranchesCollectionChanged;
                }
                branches = value;
                if (branches != null)
                {
                    branches.CollectionChanged += BranchesCollectionChanged;
                }
            }
        }

        private void NodesCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            // Ignores events from any list other than the one held now.
            if (!ReferenceEquals(sender, nodes))
            {
                return;
            }
            var node = e.Item as INode;
            if (node == null)
            {
                return;
            }
            switch (e.Action)
            {
                case NotifyCollectionChangeAction.Add:
                case NotifyCollectionChangeAction.Replace:
                    node.Network = this;
                    break;
                case NotifyCollectionChangeAction.Remove:
                    // Clears only a Network that points here, so a node that has already moved to
                    // another network keeps that one.
                    if (node.Network == this)
                    {
                        node.Network = null;
                    }
                    break;
            }
        }

        private void BranchesCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            if (!ReferenceEquals(sender, branches))
            {
                return;
            }
            var branch = e.Item as IBranch;
            if (branch == null)
            {
                return;
            }
            switch (e.Action)
            {
                case NotifyCollectionChangeAction.Add:
                case NotifyCollectionChangeAction.Replace:
                    // For a replace, the outgoing branch is unhooked from its nodes before the
                    // incoming one is hooked up.
                    var oldBranch = e.OldItem as IBranch;
                    if (oldBranch != null)
                    {
                        Disconnect(oldBranch);
                    }
                    // Network is set before Connect, so any later Source or Target change on the
                    // branch updates the node lists itself.
                    branch.Network = this;
                    Connect(branch);
                    break;
                case NotifyCollectionChangeAction.Remove:
                    // Disconnect runs while the branch still holds its nodes, which takes it out
                    // of their lists.
                    Disconnect(branch);
                    if (branch.Network == this)
                    {
                        branch.Network = null;
                    }
                    break;
            }
        }

        private static void Connect(IBranch branch)
        {
            // The Contains checks keep a node from listing a branch it already holds. Null nodes
            // are skipped.
            if (branch.Source != null && !branch.Source.OutgoingBranches.Contains(branch))
            {
                branch.Source.OutgoingBranches.Add(branch);
            }
            if (branch.Target != null && !branch.Target.IncomingBranches.Contains(branch))
            {
                branch.Target.IncomingBranches.Add(branch);
            }
        }

        private static void Disconnect(IBranch branch)
        {
            if (branch.Source != null)
            {
                branch.Source.OutgoingBranches.Remove(branch);
            }
            if (branch.Target != null)
            {
                branch.Target.IncomingBranches.Remove(branch);
            }
        }

        public virtual object Clone()
        {
            var clone = (Network) System.Activator.CreateInstance(GetType());
            clone.Name = Name;
            clone.CoordinateSystem = CoordinateSystem;
            // Maps each original node to its clone, so that branch clones can point at nodes of
            // the new network.
            var nodeClones = new Dictionary<INode, INode>();
            foreach (var node in Nodes)
            {
                var nodeClone = (INode) node.Clone();
                nodeClones[node] = nodeClone;
                clone.Nodes.Add(nodeClone);
            }
            foreach (var branch in Branches)
            {
                var branchClone = (IBranch) branch.Clone();
                // The branch clone is not yet in a network, so these setters only store the node.
                // A node that is null or not among Nodes becomes null. Adding the clone to
                // clone.Branches then connects it.
                branchClone.Source = branch.Source != null && nodeClones.ContainsKey(branch.Source) ? nodeClones[branch.Source] : null;
                branchClone.Target = branch.Target != null && nodeClones.ContainsKey(branch.Target) ? nodeClones[branch.Target] : null;
                clone.Branches.Add(branchClone);
            }
            return clone;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
