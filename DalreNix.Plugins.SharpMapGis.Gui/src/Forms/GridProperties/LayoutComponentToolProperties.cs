/*
 * Base property-grid wrapper for layout components drawn on a map, showing the anchor position,
 * whether that anchor is used, and the background transparency. Subclasses such as
 * GradientThemeRangeToolProperties add their own entries and reach the same tool through Data.
 * Each property forwards directly to the tool with no checks.
 */
using System.Windows.Forms;

using SharpMap.UI.Tools;
using SharpMap.UI.Tools.Decorations;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using ObraZo.Shell.Core;
using ObraZo.Shell.Gui;
using ObraZo.Utils;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms.GridProperties
{
    [ResourcesDisplayName(typeof(Resources), "DisplayName_Tool_properties")]
    public class LayoutComponentToolProperties : ObjectProperties<LayoutComponentTool>
    {
        [ResourcesCategoryAttribute(typeof(Resources), "Categories_General")]
        [ResourcesDisplayName(typeof(Resources), "DisplayName_Anchor_position")]
        public AnchorStyles Anchor { get{return Data.Anchor;}set{Data.Anchor = value;}}

        [ResourcesDisplayName(typeof(Resources), "DisplayName_Use_anchor_position")]
        [ResourcesDescription(typeof(Resources), "Align_using_the_anchor_property")]
        [ResourcesCategoryAttribute(typeof(Resources), "Categories_General")]
        public bool UseAnchor
        {
            get { return Data.UseAnchor; }
            set { Data.UseAnchor = value; }
        }

        [ResourcesCategoryAttribute(typeof(Resources), "Categories_General")]
        [ResourcesDescription(typeof(Resources), "Description_Percentage_of_transparency_for_the_background_")]
        [ResourcesDisplayName(typeof(Resources), "DisplayName_Background_transparency__")]
        public int TransparencyPercentage
        {
            get { return Data.BackGroundTransparencyPercentage; }
            set { Data.BackGroundTransparencyPercentage = value; }
        }
    }
}
