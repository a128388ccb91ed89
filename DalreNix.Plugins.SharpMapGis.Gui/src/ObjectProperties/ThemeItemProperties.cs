/*
 * Presents a theme item in the property grid with its label as the only property, which is
 * editable and written straight to the wrapped item.
 */
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using SharpMap.Rendering.Thematics;

namespace DalreNix.Plugins.SharpMapGis.Gui.ObjectProperties
{
    [ResourcesDisplayName(typeof(Resources), "ThemeItemProperties_DisplayName")]
    public class ThemeItemProperties : ObjectProperties<ThemeItem>
    {
        [ResourcesCategory(typeof(Resources), "Categories_General")]
        [ResourcesDisplayName(typeof(Resources), "ThemeItemProperties_Label_DisplayName")]
        [ResourcesDescription(typeof(Resources), "ThemeItemProperties_Label_Description")]
        public string Label
        {
            get { return data.Label; }
            set { data.Label = value; }
        }
    }
}
