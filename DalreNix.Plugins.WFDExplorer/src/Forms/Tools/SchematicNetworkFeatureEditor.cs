/*
 * Supplies the map's feature editor with interactors for schematic network features, taking the
 * network and branchNodeTopology from the map tool passed to the constructor.
 */
using GeoAPI.Extensions.Feature;
using GeoAPI.Extensions.Networks;
using NetTopologySuite.Extensions.Networks;
using SharpMap.Api.Editors;
using SharpMap.Api.Layers;
using SharpMap.Editors;
using SharpMap.Editors.Interactors.Network;
using SharpMap.Styles;

namespace DalreNix.Plugins.WFDExplorer.Forms.Tools
{
    public class SchematicNetworkFeatureEditor : FeatureEditor
    {
        public SchematicNetworkEditorMapTool SchematicNetworkEditorMapTool { get; private set; }

        public SchematicNetworkFeatureEditor(SchematicNetworkEditorMapTool mapTool)
        {
            SchematicNetworkEditorMapTool = mapTool;
        }

        /// <summary>
        /// Nodes get a SchematicNetworkNodeInteractor and branches a BranchInteractor, each with
        /// its own new VectorStyle; any other feature yields null. The tool's Network is read at
        /// call time, so each interactor uses the tool's current network.
        /// </summary>
        public override IFeatureInteractor CreateInteractor(ILayer layer, IFeature feature)
        {
            IFeatureInteractor interactor = null;
            var vectorStyle = new VectorStyle();

            if (feature is Node)
            {
                interactor = new SchematicNetworkNodeInteractor(layer, feature, vectorStyle,
                                                                SchematicNetworkEditorMapTool.Network);
            }
            if (interactor == null && feature is Branch)
            {
                interactor = new BranchInteractor(layer, feature, vectorStyle, SchematicNetworkEditorMapTool.Network) { BranchNodeTopology = SchematicNetworkEditorMapTool.branchNodeTopology };
            }

            // Any interactor implementing INetworkFeatureInteractor gets the tool's network
            // assigned once more after construction.
            var networkInteractor = interactor as INetworkFeatureInteractor;
            if (networkInteractor != null)
            {
                networkInteractor.Network = SchematicNetworkEditorMapTool.Network;
            }

            return interactor;
        }
    }
}
