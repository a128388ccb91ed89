/*
 * Wraps a map layer for a property grid, showing its opacity and whether it is left out of the map
 * extent, both in the general category. Each property passes straight through to the ILayer held
 * in Data. Setting a value changes the layer at once.
 */
using SharpMap.Api.Layers;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using ObraZo.Shell.Gui;
using ObraZo.Utils;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms.GridProperties
{
    [ResourcesDisplayName(typeof(Resources), "LayerProperties_DisplayName")]
    public class LayerProperties : ObjectProperties<ILayer>
    {
        [ResourcesCategoryAttribute(typeof(Resources), "Categories_General")]
        [ResourcesDisplayName(typeof(Resources), "LayerProperties_Opacity_DisplayName")]
        [ResourcesDescription(typeof(Resources), "LayerProperties_Opacity_Description")]
        public float Opacity { get { return Data.Opacity; } set { Data.Opacity = value; } }


        [ResourcesDisplayName(typeof(Resources), "Exclude_From_Extent")]
        [ResourcesDescription(typeof(Resources), "Exclude_layer_from_")]
        [ResourcesCategoryAttribute(typeof(Resources), "Categories_General")]
        public bool ExcludeFromMapExtent { get { return Data.ExcludeFromMapExtent; } set { Data.ExcludeFromMapExtent = value; } }
    }
}
