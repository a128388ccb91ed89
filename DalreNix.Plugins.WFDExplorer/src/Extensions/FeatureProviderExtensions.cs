using GeoAPI.Extensions.Feature;
using SharpMap.Api;

namespace DalreNix.Plugins.WFDExplorer.Extensions
{
    public static class FeatureProviderExtensions
    {
        //copy the first collection of features into the other collection of features
        public static void CopyTo(this IFeatureProvider sourceProvider, IFeatureProvider targetProvider)
        {
            foreach (IFeature f in sourceProvider.Features)
            {
                targetProvider.Add(f.Geometry);
            }
        }
    }
}
