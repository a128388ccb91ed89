using GeoAPI.Extensions.Feature;
using GeoAPI.Extensions.Networks;
using SharpMap.Api.Layers;
using SharpMap.Styles;

namespace SharpMap.Editors.Interactors.Network
{
    /// <summary>
    /// Edits a branch of a network on the map: a branch between two nodes moves with its nodes,
    /// not on its own; deleting it takes it from the network; a moved loose branch is connected to
    /// the nodes its ends are moved onto (by its topology, when allowed).
    /// </summary>
    public class BranchInteractor : FeatureInteractor, INetworkFeatureInteractor
    {
        public BranchInteractor(ILayer layer, IFeature feature, VectorStyle vectorStyle, INetwork network)
            : base(layer, feature, vectorStyle, network)
        {
            Network = network;
        }

        public INetwork Network { get; set; }

        public BranchNodeTopology BranchNodeTopology { get; set; }

        private IBranch Branch
        {
            get { return (IBranch) SourceFeature; }
        }

        protected override bool AllowMoveCore()
        {
            return Branch.Source == null || Branch.Target == null;
        }

        protected override void OnMoved()
        {
            if (BranchNodeTopology != null)
            {
                BranchNodeTopology.OnBranchMoved(Branch);
            }
        }

        protected override void OnDelete()
        {
            if (Network != null && Network.Branches.Contains(Branch))
            {
                // whoever follows the branches of the network (e.g. its topology) hears of it
                Network.Branches.Remove(Branch);
                return;
            }
            base.OnDelete();
        }
    }
}
