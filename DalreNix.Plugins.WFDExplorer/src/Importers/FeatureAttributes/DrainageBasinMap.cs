/*
 * Adds nothing to its base, so a drainage basin feature is read exactly like any source node.
 */
using DalreNix.Plugins.WFDExplorer.Extensions;
using GeoAPI.Extensions.Feature;

namespace DalreNix.Plugins.WFDExplorer.Importers.FeatureAttributes
{
    public class DrainageBasinMap : SourceNodeMap
    {
        public DrainageBasinMap(IFeature feature) : base(feature)
        {
        }
    }
}
