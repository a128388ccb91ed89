/*
 * Presents a group layer in the property grid with two read-only values, its name and its number
 * of layers. Both are taken from the wrapped layer on every read.
 */
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using SharpMap.Layers;

namespace DalreNix.Plugins.SharpMapGis.Gui.ObjectProperties
{
    [ResourcesDisplayName(typeof(Resources), "GroupLayerProperties_DisplayName")]
    public class GroupLayerProperties : ObjectProperties<GroupLayer>
    {
        [ResourcesCategory(typeof(Resources), "Categories_General")]
        [ResourcesDisplayName(typeof(Resources), "Common_Name_DisplayName")]
        [ResourcesDescription(typeof(Resources), "GroupLayerProperties_Name_Description")]
        public string Name
        {
            get { return data.Name; }
        }

        [ResourcesCategory(typeof(Resources), "Categories_General")]
        [ResourcesDisplayName(typeof(Resources), "GroupLayerProperties_NumberOfLayers_DisplayName")]
        [ResourcesDescription(typeof(Resources), "GroupLayerProperties_NumberOfLayers_Description")]
        public int NumberOfLayers
        {
            // Counts only the direct entries of Layers and does not add the layers inside nested
            // groups, so a group holding one subgroup of three layers shows 1.
            get { return data.Layers.Count; }
        }
    }
}
