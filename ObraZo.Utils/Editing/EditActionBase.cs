/*
 * Gives an edit action a name fixed at construction, which ToString returns so the action shows by
 * that name.
 */
namespace ObraZo.Utils.Editing
{
    /// <summary>
    /// Base of the edit actions.
    /// </summary>
    public abstract class EditActionBase : IEditAction
    {
        protected EditActionBase(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
