namespace SharpMap.Layers
{
    /// <summary>
    /// A structured grid as <see cref="CurvilinearRenderableGrid"/> reads it: NumberOfCellsX by
    /// NumberOfCellsY points with their X and Y.
    /// </summary>
    internal interface ICurvilinearRenderableGridAdaptor
    {
        int NumberOfCellsX { get; }

        int NumberOfCellsY { get; }

        double GetVertexX(int i, int j);

        double GetVertexY(int i, int j);
    }
}
