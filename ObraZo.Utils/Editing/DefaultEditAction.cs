namespace ObraZo.Utils.Editing
{
    /// <summary>
    /// An edit action that is only a name.
    /// </summary>
    public class DefaultEditAction : EditActionBase
    {
        public DefaultEditAction(string name) : base(name)
        {
        }
    }
}
