namespace ObraZo.Shell.Core.Dao
{
    /// <summary>
    /// Follows the objects a project repository loads and saves.
    /// </summary>
    public interface IDataAccessListener
    {
    }
}
