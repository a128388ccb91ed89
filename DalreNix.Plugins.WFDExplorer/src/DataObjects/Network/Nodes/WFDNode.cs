/*
 * Base class for the plugin's network nodes, adding a tag, a long name and a calculation id to
 * Node; each derived type supplies its own TypeName.
 */
using ObraZo.Units;
using ObraZo.Utils.Aop;
using DalreNix.Plugins.WFDExplorer.Properties;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Coverages;
using NetTopologySuite.Extensions.Geometries;
using NetTopologySuite.Extensions.Networks;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes
{
    [Entity]
    public abstract class WFDNode : Node, IWFDNode
    {
        private string _tag;
        private string _longName;

        protected WFDNode()
        {
            // Every new node starts with the default tag from the resources, and with no attributes.
            Tag = Resources.Default_tag_for_nodes_and_links;
            Attributes = new NetTopologySuite.Extensions.Features.DictionaryFeatureAttributeCollection();
        }

        public abstract string TypeName { get; }

        [NoNotifyPropertyChange]
        public int CalculationId { get; set; }

        public string LongName
        {
            get { return _longName; }
            set { _longName = value; }
        }

        /// <summary>
        /// Plain backing field with no checks, so null or empty tags are kept as given.
        /// </summary>
        public string Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }
    }
}
