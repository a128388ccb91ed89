namespace SharpMap.Rendering
{
    /// <summary>
    /// How grids are drawn: GDI+ (software) or OpenGL (hardware).
    /// </summary>
    public enum PrimitivesRenderer
    {
        Software,
        Hardware
    }
}
