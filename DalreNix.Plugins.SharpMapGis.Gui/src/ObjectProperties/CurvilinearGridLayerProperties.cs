/*
 * Shows a discrete grid point coverage layer in the property grid. The name is read-only and the
 * opacity is editable, and both are read from and written straight to the wrapped layer held in
 * data. The Resources attributes look up the category, caption and description text by key.
 */
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using SharpMap.Layers;

namespace DalreNix.Plugins.SharpMapGis.Gui.ObjectProperties
{
    [ResourcesDisplayName(typeof(Resources), "CurvilinearGridLayerProperties_DisplayName")]
    public class CurvilinearGridLayerProperties : ObjectProperties<DiscreteGridPointCoverageLayer>
    {
        [ResourcesCategory(typeof(Resources), "Categories_General")]
        [ResourcesDisplayName(typeof(Resources), "Common_Name_DisplayName")]
        [ResourcesDescription(typeof(Resources), "CurvilinearGridLayerProperties_Name_Description")]
        public string Name
        {
            get { return data.Name; }
        }

        [ResourcesCategory(typeof(Resources), "Categories_General")]
        [ResourcesDisplayName(typeof(Resources), "DisplayName_Opacity")]
        [ResourcesDescription(typeof(Resources), "Description_Opacity")]
        public float Opacity
        {
            get { return data.Opacity; }
            // Writes straight through to the layer with no range check, so any float the grid
            // accepts reaches data.Opacity.
            set { data.Opacity = value; }
        }
    }
}
