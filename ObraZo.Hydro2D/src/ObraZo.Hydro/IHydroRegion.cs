using System.Collections.Generic;
using GeoAPI.CoordinateSystems;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using ObraZo.Utils;
using ObraZo.Utils.Collections.Generic;

namespace ObraZo.Hydro
{
    /// <summary>
    /// A region of a hydro model: its features, its sub-regions and the links between its objects.
    /// </summary>
    public interface IHydroRegion : INameable
    {
        IGeometry Geometry { get; set; }

        IFeatureAttributeCollection Attributes { get; set; }

        IEventedList<IHydroRegion> SubRegions { get; set; }

        /// <summary>
        /// This region and all regions below it.
        /// </summary>
        IEnumerable<IHydroRegion> AllRegions { get; }

        IHydroRegion Parent { get; set; }

        IEnumerable<IHydroObject> AllHydroObjects { get; }

        IEventedList<HydroLink> Links { get; set; }

        ICoordinateSystem CoordinateSystem { get; set; }
    }
}
