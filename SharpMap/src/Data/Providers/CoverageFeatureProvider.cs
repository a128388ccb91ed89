using System.Collections;
using System.Collections.Generic;
using GeoAPI.Extensions.CoordinateSystems;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Geometries;

namespace SharpMap.Data.Providers
{
    /// <summary>
    /// A coverage as the one feature of a provider (the data of coverage layers and the input and
    /// output of spatial operations on coverages).
    /// </summary>
    public class CoverageFeatureProvider : FeatureCollection
    {
        private ICoverage coverage;

        public CoverageFeatureProvider()
        {
            FeatureType = typeof(ICoverage);
        }

        public virtual ICoverage Coverage
        {
            get { return coverage; }
            set
            {
                coverage = value;
                FeatureType = coverage != null ? coverage.GetType() : typeof(ICoverage);
                Features = coverage != null ? new List<ICoverage> { coverage } : new List<ICoverage>();
            }
        }

        /// <summary>
        /// The system of the coverage, which is kept equal to that of the provider.
        /// </summary>
        public override ICoordinateSystem CoordinateSystem
        {
            get { return base.CoordinateSystem ?? (coverage != null ? coverage.CoordinateSystem : null); }
            set
            {
                base.CoordinateSystem = value;
                if (coverage != null && value != null && coverage.CoordinateSystem != value)
                {
                    coverage.CoordinateSystem = value;
                }
            }
        }

        public override Envelope GetExtents()
        {
            return coverage != null && coverage.Geometry != null ? coverage.Geometry.EnvelopeInternal : null;
        }
    }
}
