using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GeoAPI.Extensions.Networks;
using GeoAPI.Geometries;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Importers;
using DalreNix.Plugins.WFDExplorer.Properties;
using SharpMap.Api.Layers;
using SharpMap.UI.Tools;
using log4net;

namespace DalreNix.Plugins.WFDExplorer.Forms.Tools
{
    /// <summary>
    /// Map tool of the schematic network editor: the map's context menu offers to make drainage
    /// basins or surface water units of the network from the features of another layer of the map
    /// (e.g. a shapefile of catchments or water bodies). Drawing is suspended while nodes are made.
    /// </summary>
    public class GenerateNodesMapTool : MapTool
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(GenerateNodesMapTool));

        public GenerateNodesMapTool()
        {
            Name = "Generate nodes";
        }

        public IWFDNetwork Network { get; set; }

        public IWFDProject WFDProject { get; set; }

        /// <summary>
        /// Switches drawing of the editor off (true) and on again (false).
        /// </summary>
        public Action<bool> SuspendDrawingAction { get; set; }

        public override bool AlwaysActive
        {
            get { return true; }
        }

        /// <summary>
        /// The layers of the map whose features can become nodes: vector layers with data that are
        /// no layers of a network.
        /// </summary>
        public IEnumerable<ILayer> SourceLayers
        {
            get
            {
                if (Map == null)
                {
                    return Enumerable.Empty<ILayer>();
                }
                return Map.GetAllLayers(false).Where(l => l.DataSource != null && l.DataSource.FeatureType != null &&
                                                          !typeof(INetworkFeature).IsAssignableFrom(l.DataSource.FeatureType) &&
                                                          l.DataSource.GetFeatureCount() > 0).ToList();
            }
        }

        public override IEnumerable<MapToolContextMenuItem> GetContextMenuItems(Coordinate worldPosition)
        {
            var layers = SourceLayers.ToList();
            if (WFDProject == null || layers.Count == 0)
            {
                return Enumerable.Empty<MapToolContextMenuItem>();
            }
            return new[]
                       {
                           CreateMenuItem(Resources.GenerateNodesMapTool_AddToolStripMenuItems_Generate_drainage_basin_nodes, layers, GenerateDrainageBasins),
                           CreateMenuItem(Resources.GenerateNodesMapTool_AddToolStripMenuItems_Generate_surfacewater_unit_nodes, layers, GenerateSurfaceWaterUnits)
                       };
        }

        /// <summary>
        /// Makes a drainage basin of each feature of the layer.
        /// </summary>
        public void GenerateDrainageBasins(ILayer layer)
        {
            Generate(layer, () => NetworkNodeGenerator.GenerateDrainageBasins(layer.DataSource, WFDProject, ReportProgress));
        }

        /// <summary>
        /// Makes a surface water unit of each feature of the layer.
        /// </summary>
        public void GenerateSurfaceWaterUnits(ILayer layer)
        {
            Generate(layer, () => NetworkNodeGenerator.GenerateSurfaceWaterUnits(layer.DataSource, WFDProject, ReportProgress));
        }

        private static MapToolContextMenuItem CreateMenuItem(string text, IList<ILayer> layers, Action<ILayer> generate)
        {
            var menuItem = new ToolStripMenuItem(text);
            if (layers.Count == 1)
            {
                menuItem.Click += (s, e) => generate(layers[0]);
            }
            else
            {
                foreach (var layer in layers)
                {
                    var sourceLayer = layer;
                    menuItem.DropDownItems.Add(layer.Name, null, (s, e) => generate(sourceLayer));
                }
            }
            return new MapToolContextMenuItem { Priority = 4, MenuItem = menuItem };
        }

        private void Generate(ILayer layer, Action generate)
        {
            log.InfoFormat("Generating nodes from the features of layer {0}...", layer.Name);
            if (SuspendDrawingAction != null)
            {
                SuspendDrawingAction(true);
            }
            try
            {
                generate();
            }
            catch (Exception e)
            {
                log.Error(string.Format("Generating nodes from layer {0} failed: {1}", layer.Name, e.Message), e);
            }
            finally
            {
                if (SuspendDrawingAction != null)
                {
                    SuspendDrawingAction(false);
                }
            }
            if (Map != null)
            {
                Map.Render();
            }
        }

        private static void ReportProgress(int percentage)
        {
        }
    }
}
