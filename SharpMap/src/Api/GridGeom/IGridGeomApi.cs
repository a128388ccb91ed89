namespace SharpMap.Api.GridGeom
{
    /// <summary>
    /// The cell finding of the grid geometry engine.
    /// </summary>
    public interface IGridGeomApi
    {
        /// <summary>
        /// Finds the cells (faces) enclosed by the edges of the mesh and writes their nodes and
        /// centres into it; returns the mesh. Face nodes are 1-based vertex numbers, as net files
        /// store them, padded with -999.
        /// </summary>
        DisposableMeshGeometry CreateCells(DisposableMeshGeometry disposableMeshGeometry);
    }
}
