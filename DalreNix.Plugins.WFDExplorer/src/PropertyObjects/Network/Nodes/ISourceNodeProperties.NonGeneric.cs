/*
 * Extends the node property view with the point and diffuse sources of a source node and its
 * dimensional data type. The shared Id, Name, Tag and coordinates come from IWFDNodeProperties,
 * which gets the same node through the base constructor. Each read of a source list wraps the
 * node's current sources in new property objects. The dimensional data type setter writes straight
 * through to the node.
 */
using System.Linq;
using System.ComponentModel;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Converters;
using ObraZo.Utils;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Emissions;


namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Network.Nodes
{
    [DisplayName("Source node")]
    [TypeConverter(typeof(PropertySorter))]
    public abstract class ISourceNodeProperties : IWFDNodeProperties
    {
        /// <summary>
        /// Kept here as well because the base keeps its node reference private and typed only as
        /// IWFDNode.
        /// </summary>
        private readonly ISourceNode sourceNode;

        protected ISourceNodeProperties(ISourceNode sourceNode) : base(sourceNode)
        {
            this.sourceNode = sourceNode;
        }

        [PropertyOrder(1)]
        [Category("Sources")]
        [DisplayName("Point sources")]
        [Description("Point sources")]
        [TypeConverter(typeof(ExpandableArrayConverter))]
        public PointSourceProperties[] PointSources
        {
            get
            {
                // Each get creates new PointSourceProperties wrappers around the node's current
                // point sources. Grid edits therefore act on the wrapped source objects and not on
                // a stored array.
                return sourceNode.PointSources.Select(pointSource => new PointSourceProperties { Data = pointSource }).ToArray();
            }
        }

        [PropertyOrder(2)]
        [Category("Sources")]
        [DisplayName("Diffuse sources")]
        [Description("Diffuse sources")]
        [TypeConverter(typeof(ExpandableArrayConverter))]
        public DiffuseSourceProperties[] DiffuseSources
        {
            get
            {
                // Works like PointSources: each get wraps every current diffuse source in a new
                // DiffuseSourceProperties.
                return sourceNode.DiffuseSources.Select(diffuseSource => new DiffuseSourceProperties { Data = diffuseSource }).ToArray();
            }
        }

        [PropertyOrder(3)]
        [Category("Dimensions")]
        [DisplayName("Volume and horizontal surface")]
        [Description("Data type of volume and horizontal surface (constant or time dependent)")]
        [TypeConverter(typeof (EnumDescriptionAttributeTypeConverter))]
        public DimensionalDataType DimensionalDataType
        {
            get { return sourceNode.DimensionalDataType; }
            // No validation is done; the new value is set on the node at once.
            set { sourceNode.DimensionalDataType = value; }
        }
        
        public override string ToString()
        {
            // Empty, so the grid shows no summary text for this object.
            return "";
        }
    }
}
