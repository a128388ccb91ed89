using System;
using GeoAPI.Extensions.Coverages;
using NetTopologySuite.Extensions.Coverages;

namespace SharpMap.Api.ECModule
{
    /// <summary>
    /// The locations of a mesh that values belong to; the numbers are the location codes of the
    /// interpolation module.
    /// </summary>
    public enum MeshLocationType
    {
        CellCentres = 1,
        Vertices = 2,
        Edges = 3
    }

    /// <summary>
    /// How coordinates are read: projected (cartesian) or longitude/latitude in degrees.
    /// </summary>
    public enum ProjectionType
    {
        Cartesian = 0,
        Projected = Cartesian,
        Degree = 1
    }

    public static class MeshLocationTypeExtensions
    {
        /// <summary>
        /// The locations the values of the unstructured grid coverage belong to; flow link values
        /// are computed on the edges.
        /// </summary>
        public static MeshLocationType GetLocationTypeForCoverage(this ICoverage coverage)
        {
            if (coverage is UnstructuredGridCellCoverage)
            {
                return MeshLocationType.CellCentres;
            }
            if (coverage is UnstructuredGridVertexCoverage)
            {
                return MeshLocationType.Vertices;
            }
            if (coverage is UnstructuredGridEdgeCoverage || coverage is UnstructuredGridFlowLinkCoverage)
            {
                return MeshLocationType.Edges;
            }
            throw new NotSupportedException("No mesh locations for coverage type " + (coverage == null ? "null" : coverage.GetType().Name));
        }
    }
}
