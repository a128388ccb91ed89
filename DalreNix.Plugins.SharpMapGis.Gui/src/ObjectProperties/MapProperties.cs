/*
 * Presents a map in the property grid with an editable name and coordinate system. The coordinate
 * system has its own editor and string converter, and a change is applied as a unit. The map is
 * switched and then zoomed to its extents, and if either step throws, the error is logged and the
 * previous system is restored, so a failed conversion leaves the map as it was.
 */
using System;
using System.ComponentModel;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using GeoAPI.Extensions.CoordinateSystems;
using log4net;
using SharpMap;
using SharpMap.UI.Forms;

namespace DalreNix.Plugins.SharpMapGis.Gui.ObjectProperties
{
    [ResourcesDisplayName(typeof(Resources), "MapProperties_Map_DisplayName")]
    public class MapProperties : ObjectProperties<Map>
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(MapProperties));

        [ResourcesCategory(typeof(Resources), "Categories_General")]
        [ResourcesDisplayName(typeof(Resources), "Common_Name_DisplayName")]
        [ResourcesDescription(typeof(Resources), "MapProperties_Name_Description")]
        [PropertyOrder(1)]
        public string Name
        {
            get { return data.Name; }
            set { data.Name = value; }
        }

        [ResourcesCategory(typeof(Resources), "Categories_General")]
        [ResourcesDisplayName(typeof(Resources), "DisplayName_MapCoordinateSystem")]
        [ResourcesDescription(typeof(Resources), "Description_MapCoordinateSystem")]
        [PropertyOrder(2)]
        [Editor(typeof(CoordinateSystemTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(CoordinateSystemStringTypeConverter))]
        public ICoordinateSystem CoordinateSystem
        {
            get { return data.CoordinateSystem; }
            set
            {
                var oldCoordinateSystem = data.CoordinateSystem;
                try
                {
                    // ZoomToExtents is inside the try as well, so a failure while refitting the
                    // view also rolls back the coordinate system.
                    data.CoordinateSystem = value;
                    data.ZoomToExtents();
                }
                catch (Exception e)
                {
                    // The message names the chosen system, or nothing when the value is null, and
                    // then gives the exception text.
                    log.Error(Resources.MapProperties_CoordinateSystem_Coordinate_transformation_error + ": " +
                              Resources.MapProperties_CoordinateSystem_Cannot_convert_map_to_coordinate_system___0_ + (value != null ? value.Name : "") + "': " + e.Message);
                    data.CoordinateSystem = oldCoordinateSystem;
                }
            }
        }
    }
}
