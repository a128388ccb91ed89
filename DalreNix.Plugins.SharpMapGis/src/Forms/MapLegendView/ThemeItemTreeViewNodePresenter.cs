/*
 * Keeps a tree node in step with a theme item: the label becomes the node text, and the legend
 * symbol becomes the image when the style is a VectorStyle. Other styles leave the image as it
 * was. Each property is written only when its value differs.
 */
using System.ComponentModel;
using ObraZo.Controls;
using ObraZo.Shell.Gui;
using ObraZo.Shell.Gui.Swf;
using SharpMap.Api;
using SharpMap.Rendering.Thematics;
using SharpMap.Styles;

namespace DalreNix.Plugins.SharpMapGis.Forms.MapLegendView
{
    public class ThemeItemTreeViewNodePresenter : TreeViewNodePresenterBaseForPluginGui<IThemeItem>
    {
        public ThemeItemTreeViewNodePresenter() : base(null) { }
        public ThemeItemTreeViewNodePresenter(GuiPlugin pluginGui) : base(pluginGui) { }

        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, IThemeItem themeItem)
        {
            if (node.Text != themeItem.Label)
            {
                node.Text = themeItem.Label;
            }
            if (themeItem.Style is VectorStyle && node.Image != (themeItem.Style as VectorStyle).LegendSymbol)
            {
                node.Image = (themeItem.Style as VectorStyle).LegendSymbol;
            }
        }

        protected override void OnPropertyChanged(IThemeItem themeItem, ITreeNode node, PropertyChangedEventArgs e)
        {
            // Property changes run UpdateNode again with no parent node, and nothing happens when
            // the item has no node.
            if (node == null)
                return;
            UpdateNode(null, node, themeItem);
        }
    }
}
