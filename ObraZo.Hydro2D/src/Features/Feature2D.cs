/*
 * A feature with a name, a geometry and an attribute collection. Clone creates a new instance of
 * the runtime type and copies all three, cloning the attributes and geometry when they are
 * present. Subclasses extend Clone by calling this one and then copying their own state.
 */
using System;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Data;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;

namespace ObraZo.Hydro2D.Features
{
    [Entity(FireOnCollectionChange = false)]
    public class Feature2D : Unique<long>, IFeature
    {
        [FeatureAttribute]
        public virtual string Name { get; set; }

        public virtual IGeometry Geometry { get; set; }

        [NoNotifyPropertyChange]
        public virtual IFeatureAttributeCollection Attributes { get; set; }

        public virtual object Clone()
        {
            // Activator.CreateInstance on GetType() builds the derived type rather than Feature2D,
            // so every subclass needs a public parameterless constructor.
            var cloneInstance = (Feature2D)Activator.CreateInstance(GetType());

            cloneInstance.Name = Name;
            
            if (Attributes != null)
                cloneInstance.Attributes = (IFeatureAttributeCollection)((ICloneable)Attributes).Clone();
            else
                cloneInstance.Attributes = null;

            if (Geometry != null)
                cloneInstance.Geometry = (IGeometry)((ICloneable)Geometry).Clone();
            else
                cloneInstance.Geometry = null;

            return cloneInstance;
        }
    }
}
