namespace ObraZo.Utils.Editing
{
    /// <summary>
    /// An object changed in edits: BeginEdit starts one (IsEditing becomes true, raised as a
    /// property change), EndEdit finishes it, so listeners can react once per edit instead of at
    /// every change within it. Edits may nest; the outermost EndEdit ends editing.
    /// </summary>
    public interface IEditableObject
    {
        bool IsEditing { get; }

        /// <summary>
        /// The edit under way (the outermost one), null when not editing.
        /// </summary>
        IEditAction CurrentEditAction { get; }

        void BeginEdit(IEditAction action);

        void EndEdit();
    }
}
