/*
 * Base grid view for source nodes. It adds point and diffuse sources as expandable arrays of
 * wrappers, plus the editable volume and surface data type, to the general node properties
 * inherited from IWFDNodeProperties.
 */
using System.ComponentModel;
using System.Linq;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Emissions;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Converters;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Network.Nodes
{
    [DisplayName("Source node")]
    public abstract class ISourceNodeProperties<T> : IWFDNodeProperties<T> where T : ISourceNode
    {
        [DisplayName("Point sources")]
        [Category("Sources"), Description("Point sources")]
        [TypeConverter(typeof(ExpandableArrayConverter))]
        [PropertyOrder(1)]
        public PointSourceProperties[] PointSources
        { get { return data.PointSources.Select(
                    pointSource => new PointSourceProperties() {Data = pointSource}).ToArray(); } }

        [DisplayName("Diffuse sources")]
        [Category("Sources"), Description("Diffuse sources")]
        [TypeConverter(typeof(ExpandableArrayConverter))]
        [PropertyOrder(2)]
        public DiffuseSourceProperties[] DiffuseSources
        { get { return data.DiffuseSources.Select(diffuseSource => new DiffuseSourceProperties() { Data = diffuseSource }).ToArray(); } }

        [DisplayName("Volume and horizontal surface")]
        [Category("Dimensions"), Description("Data type of volume and horizontal surface (constant or time dependent)")]
        [TypeConverter(typeof(EnumDescriptionAttributeTypeConverter))]
        [PropertyOrder(3)]
        public DimensionalDataType DimensionalDataType
        {
            get { return data.DimensionalDataType; }
            // The grid edit is written straight to the node. It is the only setter this class
            // adds.
            set { data.DimensionalDataType = value; }
        }

        public override string ToString()
        {
            return "";
        }
    }
}
