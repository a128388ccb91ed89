using ObraZo.Controls;

namespace ObraZo.Shell.Gui
{
    /// <summary>
    /// A command acting on the gui (its views, selection, ...).
    /// </summary>
    public interface IGuiCommand : ICommand
    {
        IGui Gui { get; set; }
    }
}
