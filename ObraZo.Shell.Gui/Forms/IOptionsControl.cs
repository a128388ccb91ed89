namespace ObraZo.Shell.Gui.Forms
{
    /// <summary>
    /// A page of user options: its title and category, and whether the edits are kept.
    /// </summary>
    public interface IOptionsControl
    {
        string Title { get; }

        string Category { get; }

        void AcceptChanges();

        void DeclineChanges();
    }
}
