using System;
using System.Collections.Generic;
using System.Linq;
using GeoAPI.Extensions.CoordinateSystems;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Geometries;
using ObraZo.Functions;
using ObraZo.Functions.Filters;
using ObraZo.Functions.Generic;
using ObraZo.Utils;

namespace NetTopologySuite.Extensions.Coverages
{
    /// <summary>
    /// Base of the coverages: a function with a coordinate system and an optional time argument,
    /// which is always the first argument.
    /// </summary>
    public abstract class Coverage : Function, ICoverage, IItemContainer
    {
        private ICoordinateSystem coordinateSystem;
        private IGeometry geometry;

        protected Coverage(string name) : base(name)
        {
        }

        /// <summary>
        /// The feature attributes of the coverage (its function attributes are <see cref="Function.Attributes"/>).
        /// </summary>
        GeoAPI.Extensions.Feature.IFeatureAttributeCollection GeoAPI.Extensions.Feature.IFeature.Attributes { get; set; }

        public virtual ICoordinateSystem CoordinateSystem
        {
            get { return coordinateSystem; }
            set
            {
                __GetAspect().FirePropertyChanging("CoordinateSystem");
                coordinateSystem = value;
                __GetAspect().FirePropertyChanged("CoordinateSystem", value);
            }
        }

        /// <summary>
        /// The geometry given to the coverage; derived coverages may compute it from their domain.
        /// </summary>
        public virtual IGeometry Geometry
        {
            get { return geometry; }
            set { geometry = value; }
        }

        public virtual bool IsTimeDependent
        {
            get { return Time != null; }
            set
            {
                if (value == IsTimeDependent)
                {
                    return;
                }
                __GetAspect().FirePropertyChanging("IsTimeDependent");
                Time = value ? new Variable<DateTime>("time") : null;
                __GetAspect().FirePropertyChanged("IsTimeDependent", value);
            }
        }

        /// <summary>
        /// The first argument with DateTime values; setting it replaces that argument, or puts it
        /// first when there is none, and null removes it.
        /// </summary>
        public virtual IVariable<DateTime> Time
        {
            get { return Arguments.OfType<IVariable<DateTime>>().FirstOrDefault(); }
            set
            {
                var time = Time;
                if (ReferenceEquals(time, value))
                {
                    return;
                }
                if (time != null)
                {
                    Arguments.Remove(time);
                }
                if (value != null)
                {
                    Arguments.Insert(0, value);
                }
            }
        }

        /// <summary>
        /// The coverage at one time: a view filtered on that time.
        /// </summary>
        public virtual ICoverage FilterTime(DateTime time)
        {
            return (ICoverage) Filter(new VariableValueFilter<DateTime>(Time, time));
        }

        /// <summary>
        /// The objects the coverage holds that belong to the project tree (none at this level).
        /// </summary>
        public virtual IEnumerable<object> GetDirectChildren()
        {
            yield break;
        }
    }
}
