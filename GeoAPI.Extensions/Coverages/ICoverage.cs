using System;
using GeoAPI.Extensions.CoordinateSystems;
using GeoAPI.Geometries;
using ObraZo.Functions;
using ObraZo.Functions.Generic;
using ObraZo.Utils.Editing;

namespace GeoAPI.Extensions.Coverages
{
    /// <summary>
    /// A function over a spatial domain: its arguments locate the values in space (and, for a
    /// time-dependent coverage, in time, with Time as the first argument). A coverage is a feature
    /// too: the one feature of a map layer or of a spatial operation's data.
    /// </summary>
    public interface ICoverage : IFunction, IEditableObject, GeoAPI.Extensions.Feature.IComplexFeature
    {
        ICoordinateSystem CoordinateSystem { get; set; }

        /// <summary>
        /// The attributes of the coverage as a function (its feature attributes are those of
        /// IFeature).
        /// </summary>
        new System.Collections.Generic.IDictionary<string, string> Attributes { get; set; }

        /// <summary>
        /// The area the coverage covers.
        /// </summary>
        IGeometry Geometry { get; }

        /// <summary>
        /// Setting it adds or removes the Time argument.
        /// </summary>
        bool IsTimeDependent { get; set; }

        /// <summary>
        /// The time argument of a time-dependent coverage, null otherwise.
        /// </summary>
        IVariable<DateTime> Time { get; set; }

        /// <summary>
        /// The coverage at one time: a filtered view that no longer has Time among its free
        /// arguments.
        /// </summary>
        ICoverage FilterTime(DateTime time);
    }
}
