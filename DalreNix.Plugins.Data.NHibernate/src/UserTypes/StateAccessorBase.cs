/*
 * Lets NHibernate map a piece of object state that is not a real property. A subclass says how to
 * read and write the state and what type it has, and StateAccessorBase hands NHibernate a
 * StateGetterSetter that serves as both getter and setter. Every Get, GetForInsert and Set call
 * goes straight back to the subclass's GetState or SetState, so all the access logic lives in the
 * subclass.
 */
using System;
using System.Collections;
using System.Reflection;
using NHibernate.Engine;
using NHibernate.Properties;

namespace DalreNix.Plugins.Data.NHibernate.UserTypes
{
    /// <summary>
    /// Access to a state of an object as if it were a property: reading it takes the state from
    /// the object, setting it gives the state to the object.
    /// </summary>
    [Serializable]
    public abstract class StateAccessorBase : IPropertyAccessor
    {
        /// <summary>
        /// The class argument is ignored, and the name is kept only so that PropertyName can report
        /// it.
        /// </summary>
        public IGetter GetGetter(Type theClass, string propertyName)
        {
            return new StateGetterSetter(this, propertyName);
        }

        public ISetter GetSetter(Type theClass, string propertyName)
        {
            return new StateGetterSetter(this, propertyName);
        }

        /// <summary>
        /// False keeps NHibernate from generating direct access code, so every access goes through
        /// Get and Set.
        /// </summary>
        public bool CanAccessThroughReflectionOptimizer
        {
            get { return false; }
        }

        protected abstract Type StateType { get; }

        protected abstract object GetState(object target);

        protected abstract void SetState(object target, object state);

        [Serializable]
        private class StateGetterSetter : IGetter, ISetter
        {
            private readonly StateAccessorBase accessor;
            private readonly string propertyName;

            public StateGetterSetter(StateAccessorBase accessor, string propertyName)
            {
                this.accessor = accessor;
                this.propertyName = propertyName;
            }

            public object Get(object target)
            {
                return accessor.GetState(target);
            }

            public object GetForInsert(object owner, IDictionary mergeMap, ISessionImplementor session)
            {
                return Get(owner);
            }

            public void Set(object target, object value)
            {
                accessor.SetState(target, value);
            }

            public Type ReturnType
            {
                get { return accessor.StateType; }
            }

            public string PropertyName
            {
                get { return propertyName; }
            }

            /// <summary>
            /// No real method backs the state, so there is none to return.
            /// </summary>
            public MethodInfo Method
            {
                get { return null; }
            }
        }
    }
}
