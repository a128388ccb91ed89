/*
 * Holds a region's geometry, attributes, coordinate system and name, and links regions into a tree
 * through SubRegions and Parent. GetAllRegions walks that tree, and AllRegions applies it to the
 * current region. Clone builds a new region of the same runtime type, recursively cloning its
 * sub-regions and its coordinate system.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;
using ObraZo.Utils.Editing;
using GeoAPI.Extensions.CoordinateSystems;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;

namespace NetTopologySuite.Extensions.Features
{
    /// <summary>
    /// Base class for all regions.
    /// </summary>
    public abstract class RegionBase : EditableObjectUnique<long>, IRegion
    {
        private IGeometry geometry;

        private IFeatureAttributeCollection attributes;
        private ICoordinateSystem coordinateSystem;
        private string name;

        [EditAction]
        [NoNotifyPropertyChange]
        public virtual IGeometry Geometry
        {
            get
            {
                return geometry;
            }
            set
            {
                geometry = value;
            }
        }


        [EditAction]
        public virtual IFeatureAttributeCollection Attributes
        {
            get
            {
                return attributes;
            }
            set
            {
                attributes = value;
            }
        }

        [EditAction]
        [NoNotifyPropertyChange]
        [DoNotCloneWithMemberwiseClone]
        public virtual ICoordinateSystem CoordinateSystem
        {
            get
            {
                return coordinateSystem;
            }
            set
            {
                coordinateSystem = value;
            }
        }

        /// <summary>
        /// Full Name of region which can be used for serialization
        /// </summary>
        [EditValueSameAsAbove]
        [DoNotCloneWithMemberwiseClone]
        public virtual string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        [NoNotifyPropertyChange]
        [DoNotCloneWithMemberwiseClone]
        [EditAction]
        public virtual IEventedList<IRegion> SubRegions { get; set; }

        [DoNotCloneWithMemberwiseClone]
        public virtual IEnumerable<IRegion> AllRegions
        {
            get
            {
                // Built lazily on each enumeration, so it reflects SubRegions as they are at that
                // moment.
                return GetAllRegions(this);
            }
        }

        [Aggregation]
        [DoNotCloneWithMemberwiseClone]
        [NoNotifyPropertyChange]
        [EditAction]
        public virtual IRegion Parent { get; set; }

        public RegionBase()
        {
            // Starts empty so Clone and GetAllRegions can enumerate SubRegions on a new region.
            SubRegions = new EventedList<IRegion>();
        }

        public abstract IEnumerable<object> GetDirectChildren();

        public virtual object Clone()
        {
            // The runtime type needs a public parameterless constructor. Only sub-regions and the
            // coordinate system are copied below; other properties keep whatever the new
            // instance's constructor sets.
            var region = (RegionBase)Activator.CreateInstance(GetType());

            foreach (var subRegion in SubRegions)
            {
                region.SubRegions.Add((IRegion)subRegion.Clone());
            }

            // A null coordinate system stays null on the copy.
            if (CoordinateSystem != null)
            {
                region.CoordinateSystem = (ICoordinateSystem)CoordinateSystem.Clone();
            }

            return region;
        }

        public static IEnumerable<IRegion> GetAllRegions(IRegion parentRegion)
        {
            // Pre-order: the region comes first, then each sub-region's subtree in list order. For
            // A with children B (whose child is C) and D, this yields A, B, C, D.
            yield return parentRegion;
            foreach (var region in parentRegion.SubRegions.SelectMany(GetAllRegions))
            {
                yield return region;
            }
        }
    }
}
