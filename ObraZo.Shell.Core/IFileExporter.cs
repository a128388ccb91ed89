namespace ObraZo.Shell.Core
{
    /// <summary>
    /// Exports a project item to a file.
    /// </summary>
    public interface IFileExporter
    {
        string Name { get; }
    }
}
