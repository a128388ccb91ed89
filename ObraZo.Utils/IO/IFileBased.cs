namespace ObraZo.Utils.IO
{
    /// <summary>
    /// An object that keeps its data in a file.
    /// </summary>
    public interface IFileBased
    {
        string Path { get; set; }
    }
}
