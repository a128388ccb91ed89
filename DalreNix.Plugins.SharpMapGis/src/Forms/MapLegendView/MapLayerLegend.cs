/*
 * Builds the list of styles a legend shows for one map layer, working from the layer's theme. The
 * constructor fills the list once, and the Styles setter can replace it later. The Theme property
 * reads the layer again on each access.
 */
using System.Collections.Generic;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.Layers;
using SharpMap.Rendering.Thematics;

namespace DalreNix.Plugins.SharpMapGis.Forms.MapLegendView
{
    public class MapLayerLegend
    {
        /// <summary>
        /// Left empty for layers that are not a VectorLayer and for vector layers that have no
        /// theme.
        /// </summary>
        private List<SharpMap.Api.IStyle> styles;
        private readonly ILayer layer;
        
        public MapLayerLegend(ILayer layer)
        {
            styles = new List<SharpMap.Api.IStyle>();
            this.layer = layer;

            var vlayer = layer as VectorLayer;
            if (vlayer != null && vlayer.Theme != null)
            {
                var customTheme = vlayer.Theme as CustomTheme;
                if (customTheme != null)
                {
                    // With a style delegate, the list gets one style per feature, in index order,
                    // and equal styles are not merged; a layer with 3 features yields 3 entries.
                    // Without a delegate, only the default style is added.
                    if (customTheme.StyleDelegate != null)
                    {
                        for (int i = 0; i < vlayer.DataSource.GetFeatureCount(); i++)
                        {
                            var feature = vlayer.DataSource.GetFeature(i);
                            styles.Add(customTheme.GetStyle(feature));
                        }
                    }
                    else
                    {
                        styles.Add(customTheme.DefaultStyle);
                    }
                }
                else if (vlayer.Theme is CategorialTheme)
                {
                    // Categorial, gradient and quantity themes each add every item's style, in
                    // item order.
                    foreach (var themeItem in vlayer.Theme.ThemeItems)
                    {
                        styles.Add(themeItem.Style);
                    }
                }
                else if (vlayer.Theme is GradientTheme)
                {
                    foreach (var themeItem in vlayer.Theme.ThemeItems)
                    {
                        styles.Add(themeItem.Style);
                    }
                }
                else if (vlayer.Theme is QuantityTheme)
                {
                    foreach (var themeItem in vlayer.Theme.ThemeItems)
                    {
                        styles.Add(themeItem.Style);
                    }
                }
                else
                {
                    // Any other theme type stops construction with NotSupportedException.
                    throw new System.NotSupportedException("This kind of theme is not supported");
                }
            }
        }

        /// <summary>
        /// Because the theme is read from the layer each time, it can differ from the theme the
        /// styles were collected from if the layer's theme is changed later.
        /// </summary>
        public ITheme Theme
        {
            get
            {
                var vectorLayer = layer as VectorLayer;
                if(vectorLayer != null)
                {
                    return vectorLayer.Theme;
                }
                return null;
            }
        }

        public List<SharpMap.Api.IStyle> Styles
        {
            get { return styles; }
            set { styles = value; }
        }
    }
}
