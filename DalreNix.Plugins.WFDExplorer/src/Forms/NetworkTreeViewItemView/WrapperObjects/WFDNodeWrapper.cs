/*
 * Row object of the nodes overview that pairs a node with an optional dimensional data definition.
 * Id, Name and Tag read and write through to the node. Volume and HorizontalSurface use the
 * definition when there is one, then a source node, and otherwise read NaN and ignore writes.
 * Columns for surface water units give "" for other nodes, Year and Period give int.MinValue
 * without a definition, and X and Y give NaN without geometry. Node must not be null, since most
 * getters dereference it.
 */
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;

namespace DalreNix.Plugins.WFDExplorer.Forms.NetworkTreeViewItemView.WrapperObjects
{
    /// <summary>
    /// Row of the nodes overview: a node, or a source node with one of its dimensional data
    /// definitions (volume and surface of a year and period). Id, name, tag, volume and surface
    /// are edited on the node (or definition); values that do not apply are NaN or Int32.MinValue
    /// (shown as blank cells).
    /// </summary>
    public class WFDNodeWrapper
    {
        /// <summary>
        /// Row with no definition: Year and Period read int.MinValue, and volume and surface come
        /// from the node itself when it is a source node.
        /// </summary>
        public WFDNodeWrapper(IWFDNode node) : this(node, null)
        {
        }

        public WFDNodeWrapper(IWFDNode node, DimensionalDataDefinition dimensionalDataDefinition)
        {
            Node = node;
            DimensionalDataDefinition = dimensionalDataDefinition;
        }

        public IWFDNode Node { get; private set; }

        public DimensionalDataDefinition DimensionalDataDefinition { get; private set; }

        public string Id
        {
            // The Id column is the node's Name, and the Name column below is its LongName.
            get { return Node.Name; }
            set { Node.Name = value; }
        }

        public string Name
        {
            get { return Node.LongName; }
            set { Node.LongName = value; }
        }

        public string Type
        {
            get { return Node.TypeName; }
        }

        public string Tag
        {
            get { return Node.Tag; }
            set { Node.Tag = value; }
        }

        public string WaterBodyName
        {
            get { return SurfaceWaterUnit != null ? SurfaceWaterUnit.WaterBodyName : ""; }
        }

        public object EcologyCalculationMethod
        {
            // Typed object so that an enum value and "" can share one column; the cast to object
            // lets the conditional expression compile.
            get { return SurfaceWaterUnit != null ? (object) SurfaceWaterUnit.EcologyCalculationMethod : ""; }
        }

        public string WFDType
        {
            get { return SurfaceWaterUnit != null ? SurfaceWaterUnit.WFDTypeName : ""; }
        }

        public double X
        {
            // Reads the geometry's Coordinate; a node without geometry gives NaN.
            get { return Node.Geometry != null ? Node.Geometry.Coordinate.X : double.NaN; }
        }

        public double Y
        {
            get { return Node.Geometry != null ? Node.Geometry.Coordinate.Y : double.NaN; }
        }

        public object DimensionalDataType
        {
            get { return SourceNode != null ? (object) SourceNode.DimensionalDataType : ""; }
        }

        public int Year
        {
            get { return DimensionalDataDefinition != null ? DimensionalDataDefinition.Year : int.MinValue; }
        }

        public int Period
        {
            get { return DimensionalDataDefinition != null ? DimensionalDataDefinition.Period : int.MinValue; }
        }

        public float Volume
        {
            get
            {
                // The definition wins over the node. A source node row with a definition shows
                // that definition's volume, not the node's own volume.
                if (DimensionalDataDefinition != null)
                {
                    return DimensionalDataDefinition.Volume;
                }
                return SourceNode != null ? SourceNode.Volume : float.NaN;
            }
            set
            {
                if (DimensionalDataDefinition != null)
                {
                    DimensionalDataDefinition.Volume = value;
                }
                else if (SourceNode != null)
                {
                    SourceNode.Volume = value;
                }
            }
        }

        public float HorizontalSurface
        {
            get
            {
                if (DimensionalDataDefinition != null)
                {
                    return DimensionalDataDefinition.HorizontalSurface;
                }
                return SourceNode != null ? SourceNode.HorizontalSurface : float.NaN;
            }
            set
            {
                if (DimensionalDataDefinition != null)
                {
                    DimensionalDataDefinition.HorizontalSurface = value;
                }
                else if (SourceNode != null)
                {
                    SourceNode.HorizontalSurface = value;
                }
            }
        }

        /// <summary>
        /// Null for other node types, which sends the getters above to their fallbacks.
        /// </summary>
        private SourceNode SourceNode
        {
            get { return Node as SourceNode; }
        }

        private SurfaceWaterUnit SurfaceWaterUnit
        {
            get { return Node as SurfaceWaterUnit; }
        }
    }
}
