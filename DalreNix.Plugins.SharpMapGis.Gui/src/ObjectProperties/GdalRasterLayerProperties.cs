/*
 * Presents a GDAL raster layer in the property grid with an editable name and a read-only text
 * form of its envelope. Both properties read the wrapped layer in data on every access, so the
 * grid always reflects the layer's current values.
 */
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using SharpMap.Extensions.Layers;

namespace DalreNix.Plugins.SharpMapGis.Gui.ObjectProperties
{
    [ResourcesDisplayName(typeof(Resources), "GdalRasterLayerProperties_DisplayName")]
    public class GdalRasterLayerProperties : ObjectProperties<GdalRasterLayer>
    {
        [ResourcesCategory(typeof(Resources), "Categories_General")]
        [ResourcesDisplayName(typeof(Resources), "Common_Name_DisplayName")]
        [ResourcesDescription(typeof(Resources), "GdalRasterLayerProperties_Name_Description")]
        public string Name
        {
            get { return data.Name; }
            set { data.Name = value; }
        }

        [ResourcesCategory(typeof(Resources), "Categories_Dimensions")]
        [ResourcesDisplayName(typeof(Resources), "GdalRasterLayerProperties_Envelope_DisplayName")]
        [ResourcesDescription(typeof(Resources), "GdalRasterLayerProperties_Envelope_Description")]
        public string Envelope
        {
            // A layer with no envelope shows an empty string rather than failing on the null.
            get { return data.Envelope != null ? data.Envelope.ToString() : ""; }
        }
    }
}
