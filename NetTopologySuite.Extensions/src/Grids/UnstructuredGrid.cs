using System;
using System.Collections.Generic;
using System.Linq;
using GeoAPI.Extensions.CoordinateSystems;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Data;
using NetTopologySuite.Extensions.Geometries;

namespace NetTopologySuite.Extensions.Grids
{
    /// <summary>
    /// An unstructured grid: vertices, the edges between them, the cells they bound and (for a
    /// staggered grid) the flow links between cells.
    /// </summary>
    [Entity(FireOnCollectionChange = false)]
    public class UnstructuredGrid : Unique<long>, IComplexFeature, INameable
    {
        public UnstructuredGrid()
        {
            Name = "grid";
            Vertices = new List<Coordinate>();
            Edges = new List<Edge>();
            Cells = new List<Cell>();
            FlowLinks = new List<FlowLink>();
        }

        public virtual string Name { get; set; }

        public virtual IList<Coordinate> Vertices { get; set; }

        public virtual IList<Edge> Edges { get; set; }

        public virtual IList<Cell> Cells { get; set; }

        public virtual IList<FlowLink> FlowLinks { get; set; }

        public virtual ICoordinateSystem CoordinateSystem { get; set; }

        [NoNotifyPropertyChange]
        public virtual IFeatureAttributeCollection Attributes { get; set; }

        /// <summary>
        /// The outline of the grid: the envelope of its vertices as a polygon; null for an empty
        /// grid. Setting it has no effect.
        /// </summary>
        [NoNotifyPropertyChange]
        public virtual IGeometry Geometry
        {
            get
            {
                if (IsEmpty)
                {
                    return null;
                }
                var envelope = new Envelope();
                foreach (var vertex in Vertices)
                {
                    envelope.ExpandToInclude(vertex);
                }
                return GeometryHelper.ToPolygon(envelope);
            }
            set { }
        }

        /// <summary>
        /// True for a grid without vertices.
        /// </summary>
        public virtual bool IsEmpty
        {
            get { return Vertices == null || Vertices.Count == 0; }
        }

        /// <summary>
        /// Takes values given per edge and returns them per flow link, in the order of the flow
        /// links (each flow link gets the value of its edge).
        /// </summary>
        public virtual double[] ReOrderResultsForFlowLinks(double[] edgeValues)
        {
            var edgeIndices = new Dictionary<Edge, int>();
            for (var i = 0; i < Edges.Count; i++)
            {
                edgeIndices[Edges[i]] = i;
            }
            return FlowLinks.Select(fl => edgeValues[edgeIndices[fl.Edge]]).ToArray();
        }

        /// <summary>
        /// A copy with its own vertices, edges, cells and flow links.
        /// </summary>
        public virtual object Clone()
        {
            var clone = new UnstructuredGrid
                {
                    Name = Name,
                    CoordinateSystem = CoordinateSystem,
                    Vertices = Vertices.Select(v => new Coordinate(v)).ToList(),
                    Edges = Edges.Select(e => new Edge(e.VertexFromIndex, e.VertexToIndex) {NetLinkType = e.NetLinkType}).ToList(),
                    Cells = Cells.Select(c => new Cell((int[]) c.VertexIndices.Clone()) {CenterX = c.CenterX, CenterY = c.CenterY}).ToList()
                };
            clone.FlowLinks = FlowLinks.Select(fl => new FlowLink(fl.CellFromIndex, fl.CellToIndex, clone.Edges[Edges.IndexOf(fl.Edge)]) {Location = fl.Location}).ToList();
            return clone;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
