namespace ObraZo.Hydro2D.Features
{
    /// <summary>
    /// A 2D feature whose geometry is a polygon (an area drawn for a spatial operation).
    /// </summary>
    public class Feature2DPolygon : Feature2D
    {
    }
}
