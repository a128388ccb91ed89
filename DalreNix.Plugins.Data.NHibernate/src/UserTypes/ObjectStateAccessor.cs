using System;
using ObraZo.Shell.Core;

namespace DalreNix.Plugins.Data.NHibernate.UserTypes
{
    /// <summary>
    /// Access to the <see cref="ObjectState"/> of a project as if it were a property: reading it
    /// gives the state made when the project was last saved (or the one it was opened with),
    /// setting it keeps the loaded state for the repository to set on the entities.
    /// </summary>
    [Serializable]
    public class ObjectStateAccessor : StateAccessorBase
    {
        protected override Type StateType
        {
            get { return typeof(ObjectState); }
        }

        protected override object GetState(object target)
        {
            return ObjectState.GetState((Project) target);
        }

        protected override void SetState(object target, object state)
        {
            ObjectState.SetState((Project) target, (ObjectState) state);
        }
    }
}
