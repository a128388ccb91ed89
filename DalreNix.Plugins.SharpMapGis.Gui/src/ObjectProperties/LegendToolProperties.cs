/*
 * Adds an editable font entry for the legend tool on top of the layout-component tool properties.
 */
using System.Drawing;
using DalreNix.Plugins.SharpMapGis.Gui.Forms.GridProperties;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using ObraZo.Utils;
using SharpMap.UI.Tools.Decorations;

namespace DalreNix.Plugins.SharpMapGis.Gui.ObjectProperties
{
    [ResourcesDisplayName(typeof(Resources), "LegendToolProperties_DisplayName")]
    public class LegendToolProperties : LayoutComponentToolProperties
    {
        [ResourcesCategory(typeof(Resources), "Categories_General")]
        [ResourcesDisplayName(typeof(Resources), "LegendToolProperties_Font_DisplayName")]
        [ResourcesDescription(typeof(Resources), "LegendToolProperties_Font_Description")]
        public Font Font
        {
            // Data is cast to LegendTool on every read and write, so this panel works only when it
            // wraps a legend tool; any other object makes the cast throw.
            get { return ((LegendTool) Data).Font; }
            set { ((LegendTool) Data).Font = value; }
        }
    }
}
