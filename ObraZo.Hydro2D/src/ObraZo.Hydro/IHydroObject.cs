namespace ObraZo.Hydro
{
    /// <summary>
    /// An object of a hydro region (a feature of a model that links may connect).
    /// </summary>
    public interface IHydroObject
    {
    }
}
