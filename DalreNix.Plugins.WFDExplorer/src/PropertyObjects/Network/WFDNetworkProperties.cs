/*
 * Property-grid view of a network. Under General it shows read-only link and node counts and an
 * editable coordinate system. Under Visibility it shows two expandable tag-visibility entries. The
 * getters read and write through the network held by the base class, so edits in the grid change
 * the network directly.
 */
using System.ComponentModel;
using ObraZo.Shell.Gui;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using ObraZo.Utils;
using GeoAPI.Extensions.CoordinateSystems;
using SharpMap.UI.Forms;
namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Network
{
    [DisplayName("Network")]
    public class WFDNetworkProperties : ObjectProperties<IWFDNetwork>
    {
        /// <summary>
        /// Hidden from the grid; it always returns an empty string.
        /// </summary>
        [Browsable(false)]
        public string Name { get { return ""; } }

        [Category("General")]
        [DisplayName("Number of links")]
        [Description("Number of links in the network")]
        [PropertyOrder(1)]
        public int BranchCount
        {
            // Counts Branches, which the grid labels as links.
            get { return data.Branches.Count; }
        }

        [Category("General")]
        [DisplayName("Number of nodes")]
        [Description("Number of nodes in the network")]
        [PropertyOrder(2)]
        public int NodeCount
        {
            get { return data.Nodes.Count; }
        }

        /// <summary>
        /// Setting this assigns straight to the network. The converter and editor control how the
        /// grid shows and picks the value.
        /// </summary>
        [TypeConverter(typeof(CoordinateSystemStringTypeConverter))]
        [Editor(typeof(CoordinateSystemTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Category("General")]
        [DisplayName("Coordinate system")]
        [Description("Coordinate system of this network")]
        [PropertyOrder(3)]
        public ICoordinateSystem CoordinateSystem
        {
            get { return data.CoordinateSystem; }
            set { data.CoordinateSystem = value; }
        }

        [Category("Visibility")]
        [DisplayName("Visibility links")]
        [Description("Visibility of links in the network based on their tag")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [PropertyOrder(1)]
        public TagFilterPropertyGridAdapter LinkVisibility
        {
            // A new adapter is built on every read, so the expanded rows show the tags present at
            // that moment. PropertyOrder puts links before nodes within Visibility.
            get { return new TagFilterPropertyGridAdapter(data, TagFilterPropertyGridAdapterType.Links); }
        }

        [Category("Visibility")]
        [DisplayName("Visibility nodes")]
        [Description("Visibility of nodes in the network based on their tag")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [PropertyOrder(2)]
        public TagFilterPropertyGridAdapter NodeVisibility
        {
            get { return new TagFilterPropertyGridAdapter(data, TagFilterPropertyGridAdapterType.Nodes); }
        }

        public override string ToString()
        {
            return "";
        }
    }
}
