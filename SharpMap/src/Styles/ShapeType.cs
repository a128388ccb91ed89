namespace SharpMap.Styles
{
    /// <summary>
    /// The shape drawn for a point.
    /// </summary>
    public enum ShapeType
    {
        Ellipse,
        Rectangle,
        Square,
        Triangle,
        /// <summary>
        /// An arrow pointing up (rotated with the symbol).
        /// </summary>
        Arrow
    }
}
