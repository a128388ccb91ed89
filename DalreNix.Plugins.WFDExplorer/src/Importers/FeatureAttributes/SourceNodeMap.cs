/*
 * Extends the common node attribute reading with two source-node values, the water volume and the
 * horizontal water surface, which are read once in the constructor after the base class has read
 * the shared node fields. Both are exposed read-only.
 */
using DalreNix.Plugins.WFDExplorer.Extensions;
using GeoAPI.Extensions.Feature;

namespace DalreNix.Plugins.WFDExplorer.Importers.FeatureAttributes
{
    public abstract class SourceNodeMap : WFDNodeMap
    {
        private readonly float volume;
        private readonly float horizontalSurface;

        protected SourceNodeMap(IFeature feature) : base(feature)
        {
            volume = feature.TryGetValue<float>("WATERVOL");
            horizontalSurface = feature.TryGetValue<float>("WATERHSURF");
        }

        public float Volume
        {
            get { return volume; }
        }

        public float HorizontalSurface
        {
            get { return horizontalSurface; }
        }
    }
}
