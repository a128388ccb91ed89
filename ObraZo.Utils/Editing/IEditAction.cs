namespace ObraZo.Utils.Editing
{
    /// <summary>
    /// One edit of an editable object, named for the user (e.g. "Adding points").
    /// </summary>
    public interface IEditAction
    {
        string Name { get; }
    }
}
