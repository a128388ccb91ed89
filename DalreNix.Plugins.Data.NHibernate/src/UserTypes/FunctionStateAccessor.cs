using System;
using ObraZo.Functions;

namespace DalreNix.Plugins.Data.NHibernate.UserTypes
{
    /// <summary>
    /// Access to the <see cref="FunctionState"/> of a function as if it were a property: reading
    /// it takes the state of the function, setting it gives the function the saved variables and
    /// values. A mapping names it as the access of its function state property.
    /// </summary>
    [Serializable]
    public class FunctionStateAccessor : StateAccessorBase
    {
        protected override Type StateType
        {
            get { return typeof(FunctionState); }
        }

        protected override object GetState(object target)
        {
            return FunctionState.Create((IFunction) target);
        }

        protected override void SetState(object target, object state)
        {
            if (state != null)
            {
                ((FunctionState) state).ApplyTo((IFunction) target);
            }
        }
    }
}
