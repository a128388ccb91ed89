using System.Linq;
using GeoAPI.Extensions.Feature;
using GeoAPI.Extensions.Networks;
using GeoAPI.Geometries;
using NetTopologySuite.Geometries;
using SharpMap.Api.Layers;
using SharpMap.Editors.Interactors;
using SharpMap.Editors.Interactors.Network;
using SharpMap.Styles;

namespace DalreNix.Plugins.WFDExplorer.Forms.Tools
{
    /// <summary>
    /// Edits a node (surface water unit or drainage basin) of the schematic network: the links of
    /// a moved node follow it (their ends are moved with it); a node can always be deleted, and its
    /// links go with it (the map tool's topology removes them).
    /// </summary>
    public class SchematicNetworkNodeInteractor : FeatureInteractor, INetworkFeatureInteractor
    {
        public SchematicNetworkNodeInteractor(ILayer layer, IFeature feature, VectorStyle vectorStyle, INetwork network)
            : base(layer, feature, vectorStyle, network)
        {
            Network = network;
        }

        public INetwork Network { get; set; }

        private INode Node
        {
            get { return (INode) SourceFeature; }
        }

        public override void MoveTracker(double deltaX, double deltaY)
        {
            base.MoveTracker(deltaX, deltaY);
            MoveLinkEnds();
        }

        public override void Cancel()
        {
            base.Cancel();
            MoveLinkEnds();
        }

        protected override bool AllowDeletionCore()
        {
            return true;
        }

        protected override void OnDelete()
        {
            if (Network != null && Network.Nodes.Contains(Node))
            {
                Network.Nodes.Remove(Node);
                return;
            }
            base.OnDelete();
        }

        /// <summary>
        /// Puts the first point of the outgoing links and the last point of the incoming links on
        /// the node.
        /// </summary>
        private void MoveLinkEnds()
        {
            if (Network == null || Node.Geometry == null)
            {
                return;
            }
            var position = Node.Geometry.Coordinate;
            foreach (var branch in Network.Branches.Where(b => b.Source == Node || b.Target == Node).ToList())
            {
                var lineString = branch.Geometry as ILineString;
                if (lineString == null || lineString.Coordinates.Length < 2)
                {
                    continue;
                }
                var coordinates = lineString.Coordinates.Select(c => new Coordinate(c.X, c.Y)).ToArray();
                if (branch.Source == Node)
                {
                    coordinates[0] = new Coordinate(position.X, position.Y);
                }
                if (branch.Target == Node)
                {
                    coordinates[coordinates.Length - 1] = new Coordinate(position.X, position.Y);
                }
                branch.Geometry = new LineString(coordinates);
            }
        }
    }
}
