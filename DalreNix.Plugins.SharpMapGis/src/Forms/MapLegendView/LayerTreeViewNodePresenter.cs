using System.Collections;
using System.Linq;
using ObraZo.Controls;
using ObraZo.Shell.Gui;
using ObraZo.Shell.Gui.Swf;
using SharpMap.Api.Layers;
using SharpMap.Layers;

namespace DalreNix.Plugins.SharpMapGis.Forms.MapLegendView
{
    /// <summary>
    /// A layer in the legend: its name with a check box showing and switching its visibility; below
    /// it the layers of a group layer, the theme of a layer with a theme, or the style of a vector
    /// layer.
    /// </summary>
    public class LayerTreeViewNodePresenter : TreeViewNodePresenterBaseForPluginGui<ILayer>
    {
        public LayerTreeViewNodePresenter() : base(null) { }
        public LayerTreeViewNodePresenter(GuiPlugin guiPlugin) : base(guiPlugin) { }

        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, ILayer layer)
        {
            node.Text = layer.Name;
            node.Tag = layer;
            node.ShowCheckBox = true;
            node.Checked = layer.Visible;
            var vectorLayer = layer as VectorLayer;
            node.Image = vectorLayer != null && vectorLayer.Style != null && layer.Theme == null ? vectorLayer.Style.LegendSymbol : null;
        }

        public override IEnumerable GetChildNodeObjects(ILayer layer, ITreeNode node)
        {
            var groupLayer = layer as IGroupLayer;
            if (groupLayer != null)
            {
                return groupLayer.Layers.Where(l => l.ShowInTreeView).ToArray();
            }
            if (layer.Theme != null)
            {
                return new object[] { layer.Theme };
            }
            return new object[0];
        }

        public override bool CanRenameNode(ITreeNode node)
        {
            var layer = node.Tag as ILayer;
            return layer != null && !layer.NameIsReadOnly;
        }

        public override void OnNodeRenamed(ILayer layer, string newName)
        {
            layer.Name = newName;
        }

        public override void OnNodeChecked(ITreeNode node)
        {
            var layer = node.Tag as ILayer;
            if (layer != null && layer.Visible != node.Checked)
            {
                layer.Visible = node.Checked;
            }
        }
    }
}
