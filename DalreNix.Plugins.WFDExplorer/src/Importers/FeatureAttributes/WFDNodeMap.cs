/*
 * Base for node attribute maps: the constructor rejects a null feature, then copies the node
 * identifier, name, tag and X/Y coordinates out of the feature's attributes into read-only fields.
 * Values are read once at construction, so later changes to the feature do not show up here.
 * Derived maps read their own attributes after this constructor has run.
 */
using System;
using DalreNix.Plugins.WFDExplorer.Extensions;
using GeoAPI.Extensions.Feature;

namespace DalreNix.Plugins.WFDExplorer.Importers.FeatureAttributes
{
    public abstract class WFDNodeMap
    {
        private readonly string nodeId;
        private readonly string name;
        private readonly string tag;
        private readonly double x;
        private readonly double y;

        protected WFDNodeMap(IFeature feature)
        {
            // The null check comes before any attribute lookup, so derived constructors never see
            // a null feature.
            if (feature == null)
            {
                throw new ArgumentNullException("feature");
            }

            // NODEID is preferred, and the fallback below runs only when this lookup yields null,
            // so an empty NODEID string is kept as it is.
            nodeId = feature.TryGetValue<string>("NODEID");

            if (nodeId == null)
            {
                // Try to fallback to 'ID' if no 'NODEID' attribute has been set.
                nodeId = feature.TryGetValue<string>("ID");
            }

            name = feature.TryGetValue<string>("NAME");
            tag = feature.TryGetValue<string>("TAG");

            x = feature.TryGetValue<double>("X");
            y = feature.TryGetValue<double>("Y");
        }

        public string NodeId
        {
            get { return nodeId; }
        }

        public string Name
        {
            get { return name; }
        }

        public string Tag
        {
            get { return tag; }
        }

        public double X
        {
            get
            {
                if (x != 0) return x;
                return 0;
            }
        }

        public double Y
        {
            get
            {
                if (y != 0) return y;
                return 0;
            }
        }
    }
}
