using System.Collections.Generic;
using ObraZo.Hydro;
using ObraZo.Hydro2D.Features;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;
using GeoAPI.CoordinateSystems;
using GeoAPI.Geometries;
using GeoAPI.Extensions.Feature;
using ObraZo.Utils.Editing;

namespace ObraZo.Hydro2D
{
    [Entity]
    public partial class Area2D : EditableObjectUnique<long>, IHydroRegion
    {
        /// <summary>
        /// Every list property is created empty here, so callers can add features straight away
        /// without null checks; Name starts as "Area2D", while Geometry, Attributes, Parent and
        /// CoordinateSystem are not set by this constructor.
        /// </summary>
        public Area2D()
        {
            Name = "Area2D";
            Links = new EventedList<HydroLink>();
            SubRegions = new EventedList<IHydroRegion>();
            LandBoundaries = new EventedList<Feature2D>();
            ThinDams = new EventedList<Feature2D>();
            ThinDikes = new EventedList<Feature2D>();
            ObservationPoints = new EventedList<Feature2DPoint>();
            ObservationCrossSections = new EventedList<Feature2D>();
            Structures = new EventedList<Feature2D>();
            Pumps = new EventedList<Feature2D>();
            Weirs = new EventedList<Feature2D>();
            Gates = new EventedList<Feature2D>();
            DumpingLocations = new EventedList<Feature2D>();
            DredgingLocations = new EventedList<Feature2D>();
        }



        /// <summary>
        /// This and the feature lists below it have private setters, so outside code can add or
        /// remove items but cannot swap in a different list instance.
        /// </summary>
        public IEventedList<Feature2D> LandBoundaries
        {
            get; private set;
        }

        public IEventedList<Feature2D> ThinDams
        {
            get; private set;
        }

        public IEventedList<Feature2D> ThinDikes
        {
            get; private set;
        }

        /// <summary>
        /// Unlike the other feature lists, observation points are typed as Feature2DPoint rather
        /// than Feature2D.
        /// </summary>
        public IEventedList<Feature2DPoint> ObservationPoints
        {
            get; private set;
        }

        public IEventedList<Feature2D> ObservationCrossSections
        {
            get; private set;
        }

        public IEventedList<Feature2D> Structures
        {
            get; private set;
        }

        public IEventedList<Feature2D> Pumps
        {
            get; private set;
        }

        public IEventedList<Feature2D> Weirs
        {
            get; private set;
        }

        public IEventedList<Feature2D> Gates
        {
            get; private set;
        }

        public IEventedList<Feature2D> DumpingLocations
        {
            get; private set;
        }

        public IEventedList<Feature2D> DredgingLocations
        {
            get; private set;
        }

        public string Name
        {
            get; set;
        }
        
        public IGeometry Geometry
        {
            get; set;
        }

        public IFeatureAttributeCollection Attributes
        {
            get; set;
        }

        /// <summary>
        /// SubRegions and Links, unlike the feature lists, have public setters, so assigning them
        /// replaces the list created in the constructor.
        /// </summary>
        public virtual IEventedList<IHydroRegion> SubRegions
        {
            get; set;
        }

        /// <summary>
        /// This is worked out again on each read by passing this area to HydroRegion.GetAllRegions,
        /// and no result is stored here.
        /// </summary>
        public virtual IEnumerable<IHydroRegion> AllRegions
        {
            get
            {
                return HydroRegion.GetAllRegions(this);
            }
        }

        [Aggregation]
        public virtual IHydroRegion Parent
        {
            get; set;
        }

        /// <summary>
        /// The setter is private, so only code inside Area2D can assign this sequence.
        /// </summary>
        public IEnumerable<IHydroObject> AllHydroObjects
        {
            get; private set;
        }

        public IEventedList<HydroLink> Links
        {
            get; set;
        }

        /// <summary>
        /// This is a plain settable property, and this class does nothing when it changes.
        /// </summary>
        public ICoordinateSystem CoordinateSystem { get; set; }
    }
}
