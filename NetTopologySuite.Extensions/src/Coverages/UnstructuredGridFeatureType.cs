/*
 * Lists three element kinds of an unstructured grid: cells, vertices and edges.
 */
namespace NetTopologySuite.Extensions.Coverages
{
    public enum UnstructuredGridFeatureType
    {
        Cell,
        Vertex,
        Edge
    }
}
