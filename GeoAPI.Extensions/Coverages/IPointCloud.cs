using System.Collections.Generic;
using GeoAPI.Extensions.Feature;
using ObraZo.Utils;
using ObraZo.Utils.Data;

namespace GeoAPI.Extensions.Coverages
{
    /// <summary>
    /// A named set of point values (samples) in one coordinate system.
    /// </summary>
    public interface IPointCloud : IComplexFeature, INameable, IUnique<long>
    {
        IList<IPointValue> PointValues { get; set; }
    }
}
