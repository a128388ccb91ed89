using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using SharpMap.Api;

namespace DalreNix.Plugins.WFDExplorer.Containers
{
    /// <summary>
    /// Feature collection of a list that shows (to the layers) only the features a filter lets
    /// through; features are added to the whole list.
    /// </summary>
    public class FilteredFeatureCollection<T> : FeatureCollection<T>, IFeatureProvider where T : class, IFeature, new()
    {
        private readonly Func<IList<T>, IList<T>> filter;

        public FilteredFeatureCollection(IList<T> features, Func<IList<T>, IList<T>> filter) : base(features)
        {
            this.filter = filter;
        }

        /// <summary>
        /// The features the filter lets through.
        /// </summary>
        public IList<T> FilteredFeatures
        {
            get { return filter != null ? filter(Features) : Features; }
        }

        IList IFeatureProvider.Features
        {
            get { return FilteredFeatures.ToList(); }
        }

        public override IEnumerable<T> GetFeatures(IEnvelope boundingBox)
        {
            return base.GetFeatures(boundingBox).Intersect(FilteredFeatures);
        }

        public override IEnumerable<T> GetFeatures(IGeometry boundingGeometry)
        {
            return base.GetFeatures(boundingGeometry).Intersect(FilteredFeatures);
        }
    }
}
