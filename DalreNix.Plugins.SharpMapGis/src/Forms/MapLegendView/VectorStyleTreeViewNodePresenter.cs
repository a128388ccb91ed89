/*
 * Shows a VectorStyle as a tree node. The node is tagged with the style, and its text is cleared
 * so the legend symbol image is all it displays. Each property is set only when it differs. A
 * property change on the style runs UpdateNode again, and a null node is skipped.
 */
using System.ComponentModel;
using System.Drawing;
using ObraZo.Controls;
using ObraZo.Shell.Gui;
using ObraZo.Shell.Gui.Swf;
using SharpMap.Api;
using SharpMap.Styles;

namespace DalreNix.Plugins.SharpMapGis.Forms.MapLegendView
{
    public class VectorStyleTreeViewNodePresenter : TreeViewNodePresenterBaseForPluginGui<VectorStyle>
    {
        public VectorStyleTreeViewNodePresenter() : base(null) {}
        public VectorStyleTreeViewNodePresenter(GuiPlugin pluginGui) : base(pluginGui) { }

        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, VectorStyle style)
        {
            if (node.Tag != style)
            {
                node.Tag = style;
            }

            if (node.Text != string.Empty)
            {
                node.Text = string.Empty;
            }

            if (node.Image != style.LegendSymbol)
            {
                node.Image = style.LegendSymbol;
            }
        }

        protected override void OnPropertyChanged(VectorStyle vectorStyle, ITreeNode node, PropertyChangedEventArgs e)
        {
            if (node == null)
                return;
            UpdateNode(null, node, vectorStyle);
        }
    }
}
