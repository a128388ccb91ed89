/*
 * Base grid view for network nodes. It maps the grid's Id, Name and Tag onto the node's Name,
 * LongName and Tag, and shows the coordinates of its geometry read-only.
 */
using System;
using System.ComponentModel;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.Properties;
using ObraZo.Shell.Gui;
using ObraZo.Utils;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Network.Nodes
{
    [DisplayName("Node")]
    public abstract class IWFDNodeProperties<T> : ObjectProperties<T> where T : IWFDNode
    {
        [DisplayName("Id")]
        [Category("General"), Description("Id")]
        [PropertyOrder(1)]
        public string Id
        {
            // The grid label "Id" edits the node's Name property.
            get { return data.Name; }
            set { data.Name = value; }
        }

        [PropertyOrder(2)]
        [Category("General"), Description("Name")]
        [DisplayName("Name")]
        public string Name
        {
            // The grid label "Name" edits the node's LongName, so the two labels are offset from
            // the node's own member names.
            get { return data.LongName; }
            set { data.LongName = value; }
        }

        [DisplayName("Tag")]
        [Category("General"), Description("Tag which can be used for filtering")]
        [PropertyOrder(3)]
        public string Tag
        {
            get { return data.Tag; }
            set
            {
                // A null or empty tag throws before assignment, so the node keeps its previous
                // tag. The exception message comes from resources.
                if (String.IsNullOrEmpty(value))
                {
                    throw new Exception(Resources.Tag_value_cannot_be_empty);
                }
                data.Tag = value;
            }
        }

        /// <summary>
        /// Ordering starts again at 1 because this is a separate category.
        /// </summary>
        [DisplayName("X")]
        [Category("Dimensions"), Description("X coordinate")]
        [PropertyOrder(1)]
        public double X
        {
            // Reads the coordinate of the node's geometry, so the node needs a geometry with a
            // coordinate. X and Y have no setter.
            get { return data.Geometry.Coordinate.X; }
        }

        [Category("Dimensions"), Description("Y coordinate")]
        [DisplayName("Y")]
        [PropertyOrder(2)]
        public double Y
        {
            get { return data.Geometry.Coordinate.Y; }
        }

        public override string ToString()
        {
            // An empty string leaves the grid group label to the display names.
            return "";
        }
    }
}
