namespace ObraZo.Utils
{
    /// <summary>
    /// An object that can copy itself together with the objects it owns.
    /// </summary>
    public interface IDeepCloneable
    {
        object DeepClone();
    }
}
