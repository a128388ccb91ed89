namespace ObraZo.Controls
{
    /// <summary>
    /// An action of a menu, toolbar or ribbon button: run with arguments, enabled or not, checked
    /// (for a button that stays pressed while its tool is on).
    /// </summary>
    public interface ICommand
    {
        bool Enabled { get; }

        bool Checked { get; }

        void Execute(params object[] arguments);
    }
}
