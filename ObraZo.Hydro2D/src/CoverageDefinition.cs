using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ObraZo.Hydro2D.Operations;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;
using GeoAPI.Extensions.Coverages;
using PostSharp.Aspects;

namespace ObraZo.Hydro2D
{
    /// <summary>
    /// Holds definition of how to calculate a hydro quantity on a grid (for example name: waterdepth, 
    /// standard-name: sea_floor_depth_below_sea_surface and a list of operations to describe the transformation from hydrodynamic
    /// results to desired quantity)
    /// </summary>
    [Entity(FireOnCollectionChange = false)]
    public abstract class CoverageDefinition<TCov> : Unique<long>, ICoverageDefinition where TCov : ICoverage
    {
        protected CoverageDefinition()
        {
            // Starts with an empty list so callers can append operations without a null check; a
            // setter can still replace or null it.
            Operations = new EventedList<SpatialOperationInfo>();
        }

        public virtual string StandardName { get; set; }

        public virtual double DefaultValue { get; set; }

        /// <summary>
        /// Order matters: each operation turns model results step by step into the quantity, so
        /// reordering changes the result.
        /// </summary>
        public IEventedList<SpatialOperationInfo> Operations { get; set; }

        /// <summary>
        /// Unset until a coverage is assigned; holds the default for TCov.
        /// </summary>
        public TCov Result { get; set; }
    }
}
