/*
 * Base for the property-grid views of a network node. It exposes the node's identifier, long name
 * and tag as editable text, and its X and Y coordinates as read-only values. Every member reads
 * from or writes to the wrapped node directly, so there is no local state to keep in step.
 */
using System;
using DalreNix.Plugins.WFDExplorer.Properties;
using System.ComponentModel;
using ObraZo.Utils;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Network.Nodes
{
    [TypeConverter(typeof(PropertySorter))]
    [DisplayName("Node")]
    public abstract class IWFDNodeProperties
    {
        private readonly IWFDNode wfdNode;

        protected IWFDNodeProperties(IWFDNode wfdNode)
        {
            this.wfdNode = wfdNode;
        }

        /// <summary>
        /// "Id" in the grid is the node's Name.
        /// </summary>
        [PropertyOrder(1)]
        [Category("General")]
        [DisplayName("Id")]
        [Description("Id")]
        public string Id
        {
            get
            {
                return wfdNode.Name;
            }
            set
            {
                wfdNode.Name = value;
            }
        }

        /// <summary>
        /// "Name" in the grid is the node's LongName and not its Name.
        /// </summary>
        [PropertyOrder(2)]
        [Category("General")]
        [DisplayName("Name")]
        [Description("Name")]
        public string Name
        {
            get
            {
                return wfdNode.LongName;
            }
            set
            {
                wfdNode.LongName = value;
            }
        }

        [PropertyOrder(3)]
        [Category("General")]
        [DisplayName("Tag")]
        [Description("Tag which can be used for filtering")]
        public string Tag
        {
            get
            {
                return wfdNode.Tag;
            }
            set
            {
                // Null and "" are rejected with an exception, and the node's tag stays unchanged.
                // Whitespace such as " " is accepted.
                if (String.IsNullOrEmpty(value))
                {
                    throw new Exception(Resources.Tag_value_cannot_be_empty);
                }
                wfdNode.Tag = value;
            }
        }
        
        /// <summary>
        /// Read-only, taken from the first coordinate of the node's geometry. A node without
        /// geometry throws here and in Y.
        /// </summary>
        [PropertyOrder(1)]
        [Category("Dimensions")]
        [DisplayName("X")]
        [Description("X coordinate")]
        public double X
        {
            get
            {
                return wfdNode.Geometry.Coordinate.X;
            }
        }

        [PropertyOrder(2)]
        [Category("Dimensions")]
        [DisplayName("Y")]
        [Description("Y coordinate")]
        public double Y
        {
            get
            {
                return wfdNode.Geometry.Coordinate.Y;
            }
        }

        public override string ToString()
        {
            // Empty, so the grid shows no summary text for this object.
            return "";
        }
    }
}
