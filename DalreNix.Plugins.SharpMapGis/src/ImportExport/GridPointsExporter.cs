/*
 * Turns an unstructured grid into point values for the .xyz writing of XyzFileExporter, with
 * Output choosing between vertices and cell centres. The same mode decides the display name,
 * whether a grid qualifies and what CheckObject refuses. Set Output before the exporter is offered
 * or run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GeoAPI.Extensions.Coverages;
using log4net;
using NetTopologySuite.Extensions.Coverages;
using NetTopologySuite.Extensions.Grids;

namespace DalreNix.Plugins.SharpMapGis.ImportExport
{
    /// <summary>
    /// Writes the points of an unstructured grid to an .xyz file: its vertices with their z
    /// values, or its cell centres with the mean z of the cell's vertices.
    /// </summary>
    public class GridPointsExporter : XyzFileExporter
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(GridPointsExporter));

        public enum OutputMode
        {
            Vertices,
            CellCenters
        }

        /// <summary>
        /// Vertices is the default, because it is the first enum member.
        /// </summary>
        public OutputMode Output { get; set; }

        public override string Name
        {
            get { return string.Format("{0} ({1})", base.Name, Output == OutputMode.Vertices ? "grid vertices" : "cell centres"); }
        }

        public override IEnumerable<Type> SourceTypes()
        {
            yield return typeof(UnstructuredGrid);
        }

        public override bool CanExportFor(object item)
        {
            var grid = item as UnstructuredGrid;
            // Vertex output needs only a non-empty grid; cell-centre output also needs at least
            // one cell.
            return grid != null && !grid.IsEmpty && (Output == OutputMode.Vertices || grid.Cells.Count > 0);
        }

        protected override IEnumerable<IPointValue> GetPointValues(object item)
        {
            var grid = (UnstructuredGrid) item;
            if (Output == OutputMode.Vertices)
            {
                // The sequence is lazy: points are built as the caller enumerates it, from the
                // grid's state at that moment.
                return grid.Vertices.Select(v => (IPointValue) new PointValue { X = v.X, Y = v.Y, Value = v.Z });
            }
            return grid.Cells.Select(c => (IPointValue) new PointValue
                {
                    X = c.CenterX,
                    Y = c.CenterY,
                    Value = c.VertexIndices.Average(i => grid.Vertices[i].Z)
                });
        }

        protected override bool CheckObject(object item)
        {
            var grid = item as UnstructuredGrid;
            if (grid == null)
            {
                Log.ErrorFormat("Cannot export {0}: it is no grid.", item);
                return false;
            }
            // Only cell-centre output needs cells; a null or empty cell list is refused with a
            // logged error.
            if (Output == OutputMode.CellCenters && (grid.Cells == null || grid.Cells.Count == 0))
            {
                Log.ErrorFormat("Cannot export the cell centres of grid {0}: it has no cells.", grid.Name);
                return false;
            }
            return true;
        }
    }
}
