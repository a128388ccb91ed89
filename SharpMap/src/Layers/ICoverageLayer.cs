using System;
using GeoAPI.Extensions.Coverages;

using SharpMap.Api.Layers;
namespace SharpMap.Layers
{
    /// <summary>
    /// A layer that shows a coverage.
    /// </summary>
    public interface ICoverageLayer : ILayer
    {
        ICoverage Coverage { get; set; }

        IComparable MinValue { get; }

        IComparable MaxValue { get; }
    }
}
