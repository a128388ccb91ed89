using System.Collections.Generic;
using System.Linq;
using GeoAPI.Extensions.Networks;
using GeoAPI.Geometries;

namespace SharpMap.Editors.Interactors.Network
{
    /// <summary>
    /// Keeps branches and nodes of a network connected while they are edited on the map: a new
    /// branch is connected to the nodes its ends lie on, the branches of a deleted node are
    /// deleted, and (when allowed) nodes no branch uses any more are deleted with their last branch
    /// and moved branch ends are connected to the nodes they are moved onto.
    /// </summary>
    public class BranchNodeTopology
    {
        public IList<IBranch> Branches { get; set; }

        public IList<INode> Nodes { get; set; }

        /// <summary>
        /// A node that no branch uses any more after a branch is deleted is deleted too.
        /// </summary>
        public bool AllowRemoveUnusedNodes { get; set; }

        /// <summary>
        /// A branch end moved onto another node is connected to that node.
        /// </summary>
        public bool AllowReUseNodes { get; set; }

        /// <summary>
        /// Connects the ends of the new branch without a node to the nodes they lie on.
        /// </summary>
        public void OnBranchAdded(IBranch branch)
        {
            var lineString = branch.Geometry as ILineString;
            if (lineString == null || lineString.Coordinates.Length == 0)
            {
                return;
            }
            if (branch.Source == null)
            {
                branch.Source = FindNode(lineString.Coordinates.First(), branch.Target);
            }
            if (branch.Target == null)
            {
                branch.Target = FindNode(lineString.Coordinates.Last(), branch.Source);
            }
        }

        /// <summary>
        /// After a branch was moved: its ends are connected to the nodes they now lie on (when
        /// nodes may be re-used).
        /// </summary>
        public void OnBranchMoved(IBranch branch)
        {
            var lineString = branch.Geometry as ILineString;
            if (!AllowReUseNodes || lineString == null || lineString.Coordinates.Length == 0)
            {
                return;
            }
            var source = FindNode(lineString.Coordinates.First(), null);
            var target = FindNode(lineString.Coordinates.Last(), source);
            if (source != null && source != branch.Source)
            {
                branch.Source = source;
            }
            if (target != null && target != branch.Target)
            {
                branch.Target = target;
            }
        }

        /// <summary>
        /// Deletes the branches connected to the deleted node.
        /// </summary>
        public void OnNodeDeleted(INode node)
        {
            if (Branches == null)
            {
                return;
            }
            foreach (var branch in Branches.Where(b => b.Source == node || b.Target == node).ToList())
            {
                Branches.Remove(branch);
            }
        }

        /// <summary>
        /// Deletes the nodes of the deleted branch that no other branch uses (when allowed).
        /// </summary>
        public void OnBranchDeleted(IBranch branch)
        {
            if (!AllowRemoveUnusedNodes || Nodes == null || Branches == null)
            {
                return;
            }
            foreach (var node in new[] { branch.Source, branch.Target }.Where(n => n != null).Distinct().ToList())
            {
                var used = Branches.Any(b => b != branch && (b.Source == node || b.Target == node));
                if (!used && Nodes.Contains(node))
                {
                    Nodes.Remove(node);
                }
            }
        }

        private INode FindNode(Coordinate coordinate, INode other)
        {
            if (Nodes == null)
            {
                return null;
            }
            return Nodes.FirstOrDefault(n => n != other && n.Geometry != null && n.Geometry.Coordinates.Length > 0 &&
                                             n.Geometry.Coordinates[0].X == coordinate.X && n.Geometry.Coordinates[0].Y == coordinate.Y)
                   ?? Nodes.FirstOrDefault(n => n.Geometry != null && n.Geometry.Coordinates.Length > 0 &&
                                                n.Geometry.Coordinates[0].X == coordinate.X && n.Geometry.Coordinates[0].Y == coordinate.Y);
        }
    }
}
