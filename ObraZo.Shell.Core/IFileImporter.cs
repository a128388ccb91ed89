namespace ObraZo.Shell.Core
{
    /// <summary>
    /// Imports a file into the project.
    /// </summary>
    public interface IFileImporter
    {
        string Name { get; }
    }
}
