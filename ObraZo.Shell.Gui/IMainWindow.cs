namespace ObraZo.Shell.Gui
{
    /// <summary>
    /// The main window of the application.
    /// </summary>
    public interface IMainWindow
    {
        string Title { get; set; }

        bool Visible { get; }

        void Close();

        /// <summary>
        /// Shows the wait cursor over the window until SetWaitCursorOff.
        /// </summary>
        void SetWaitCursorOn();

        void SetWaitCursorOff();
    }
}
