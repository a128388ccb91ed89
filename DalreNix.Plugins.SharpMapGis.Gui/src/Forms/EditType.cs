/*
 * Two edit types, each with a display description read from the resources by key.
 */
using ObraZo.Utils;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms
{
    public enum EditType
    {
        [ResourcesDescription(typeof(Resources), "Description_X_Y")]
        XY,
        [ResourcesDescription(typeof(Resources), "Description_Length_Z")]
        LengthZ
    }
}
