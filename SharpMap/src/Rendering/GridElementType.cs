namespace SharpMap.Rendering
{
    /// <summary>
    /// The elements of a grid that carry the values drawn.
    /// </summary>
    public enum GridElementType
    {
        Vertices,
        Edges,
        Cells
    }
}
