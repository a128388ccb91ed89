/*
 * Base of the commands: Enabled is always true and Checked always false unless overridden, and
 * Execute hands its arguments straight to the subclass's OnExecute.
 */
namespace ObraZo.Controls
{
    /// <summary>
    /// Base of the commands: Execute runs OnExecute.
    /// </summary>
    public abstract class Command : ICommand
    {
        public virtual bool Enabled
        {
            get { return true; }
        }

        public virtual bool Checked
        {
            get { return false; }
        }

        public void Execute(params object[] arguments)
        {
            OnExecute(arguments);
        }

        protected abstract void OnExecute(params object[] arguments);
    }
}
