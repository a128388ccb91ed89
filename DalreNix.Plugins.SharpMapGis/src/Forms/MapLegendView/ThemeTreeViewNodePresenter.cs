/*
 * Shows a map theme as a tree node and supplies its child objects. UpdateNode labels quantity,
 * gradient and categorial themes with their attribute name and custom themes with a fixed text. It
 * then gives the node the attribute icon and tags the node with the theme. GetChildNodeObjects
 * returns the theme's items as the node's children.
 */
using System.Collections;
using System.Drawing;
using ObraZo.Controls;
using ObraZo.Shell.Gui;
using ObraZo.Shell.Gui.Swf;
using DalreNix.Plugins.SharpMapGis.Properties;
using SharpMap.Api;
using SharpMap.Rendering.Thematics;

namespace DalreNix.Plugins.SharpMapGis.Forms.MapLegendView
{
    public class ThemeTreeViewNodePresenter : TreeViewNodePresenterBaseForPluginGui<ITheme>
    {
        public ThemeTreeViewNodePresenter() : base(null) { }
        public ThemeTreeViewNodePresenter(GuiPlugin pluginGui) : base(pluginGui) { }

        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, ITheme nodeData)
        {
            if (nodeData is QuantityTheme || nodeData is GradientTheme || nodeData is CategorialTheme)
            {
                node.Text = nodeData.AttributeName;
            }
            else if (nodeData is CustomTheme)
            {
                node.Text = "single feature";
            }
            else
            {
                // Thrown before any assignment, so a node for an unsupported theme is left as it
                // was.
                throw new System.NotSupportedException("This kind of theme is not supported");
            }

            node.Image = SharpMapGis.Properties.Resources.Attribute;
            node.Tag = nodeData;
        }

        public override IEnumerable GetChildNodeObjects(ITheme theme, ITreeNode node)
        {
            if (theme is QuantityTheme)
            {
                var quantityTheme = theme as QuantityTheme;
                // Each item list is copied into a new array of its item type, so the children are
                // a snapshot; later adds or removes in the theme do not change the returned array.
                var quantityThemeItems = new QuantityThemeItem[quantityTheme.ThemeItems.Count];
                quantityTheme.ThemeItems.CopyTo(quantityThemeItems, 0);

                return quantityThemeItems;
            }
            if (theme is GradientTheme)
            {
                var gradientTheme = theme as GradientTheme;
                var gradientThemeItems = new GradientThemeItem[gradientTheme.ThemeItems.Count];
                gradientTheme.ThemeItems.CopyTo(gradientThemeItems, 0);

                return gradientThemeItems;
            }
            if (theme is CategorialTheme)
            {
                var categorialTheme = theme as CategorialTheme;
                var categorialThemeItems = new CategorialThemeItem[categorialTheme.ThemeItems.Count];
                categorialTheme.ThemeItems.CopyTo(categorialThemeItems, 0);

                return categorialThemeItems;
            }
            // A custom theme gets one child built on the fly, labelled "default style", that
            // carries the default style and its legend symbol. The style delegate is not consulted
            // here, so per-feature styles do not appear as children.
            if (theme is CustomTheme && ((CustomTheme) theme).DefaultStyle != null)
            {
                var themeItems = new[] {
                    new CategorialThemeItem("default style",
                                            ((CustomTheme) theme).DefaultStyle,
                                            (((CustomTheme) theme).DefaultStyle as SharpMap.Styles.VectorStyle).LegendSymbol)
                };
                return themeItems;
            }
            // Custom themes without a default style, and any other theme, have no children.
            return new object[0];
        }
    }
}
