namespace ObraZo.Utils
{
    /// <summary>
    /// An object with a name that can be changed.
    /// </summary>
    public interface INameable
    {
        string Name { get; set; }
    }
}
