using System.Collections;
using System.Linq;
using ObraZo.Controls;
using ObraZo.Shell.Gui;
using ObraZo.Shell.Gui.Swf;
using DalreNix.Plugins.SharpMapGis.Properties;
using SharpMap.Api;

namespace DalreNix.Plugins.SharpMapGis.Forms.MapLegendView
{
    /// <summary>
    /// The map in the legend: its name, with its layers (shown in the tree) below it, the top
    /// layer first.
    /// </summary>
    public class MapTreeViewNodePresenter : TreeViewNodePresenterBaseForPluginGui<IMap>
    {
        public MapTreeViewNodePresenter() : base(null) { }
        public MapTreeViewNodePresenter(GuiPlugin guiPlugin) : base(guiPlugin) { }

        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, IMap map)
        {
            node.Text = map.Name;
            node.Image = Resources.Map;
            node.Tag = map;
        }

        public override IEnumerable GetChildNodeObjects(IMap map, ITreeNode node)
        {
            return map.Layers.Where(l => l.ShowInTreeView).ToArray();
        }
    }
}
