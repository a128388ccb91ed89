using System.Collections.Generic;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;

namespace DalreNix.Plugins.WFDExplorer.Containers
{
    /// <summary>
    /// T needs a public parameterless constructor, so implementations can create features
    /// themselves.
    /// </summary>
    public interface IFeatureCollection<T> where T : class, IFeature, new()
    {
        IList<T> Features { get; }

        void Add(T feature);

        void Add(IEnumerable<T> features);

        IEnumerable<T> GetFeatures(IGeometry boundingGeometry);

        IEnumerable<T> GetFeatures(IEnvelope boundingBox);

        /// <summary>
        /// Gets all geometries (also for features nested inside pipe) in the viewable area
        /// </summary>
        /// <param name="envelope">The view area</param>
        /// <param name="minGeometrySize">The minGeometrySize to filter out small geometries</param>
        /// <returns></returns>
        IEnumerable<IGeometry> GetGeometriesInView(IEnvelope envelope,double minGeometrySize);
        
        IEnumerable<int> GetObjectIDsInView(IEnvelope envelope);
    }
}
