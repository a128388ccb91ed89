using System;
using System.Collections;
using System.Reflection;
using NHibernate.Engine;
using NHibernate.Properties;
using ObraZo.Shell.Core;

namespace DalreNix.Plugins.Data.NHibernate.UserTypes
{
    /// <summary>
    /// Access to the <see cref="ObjectState"/> of a project as if it were a property: reading it
    /// gives the state made when the project was last saved (or the one it was opened with),
    /// setting it keeps the loaded state for the repository to set on the entities.
    /// </summary>
    [Serializable]
    public class ObjectStateAccessor : IPropertyAccessor
    {
        public IGetter GetGetter(Type theClass, string propertyName)
        {
            return new ObjectStateGetterSetter(propertyName);
        }

        public ISetter GetSetter(Type theClass, string propertyName)
        {
            return new ObjectStateGetterSetter(propertyName);
        }

        public bool CanAccessThroughReflectionOptimizer
        {
            get { return false; }
        }

        [Serializable]
        private class ObjectStateGetterSetter : IGetter, ISetter
        {
            private readonly string propertyName;

            public ObjectStateGetterSetter(string propertyName)
            {
                this.propertyName = propertyName;
            }

            public object Get(object target)
            {
                return ObjectState.GetState((Project) target);
            }

            public object GetForInsert(object owner, IDictionary mergeMap, ISessionImplementor session)
            {
                return Get(owner);
            }

            public void Set(object target, object value)
            {
                ObjectState.SetState((Project) target, (ObjectState) value);
            }

            public Type ReturnType
            {
                get { return typeof(ObjectState); }
            }

            public string PropertyName
            {
                get { return propertyName; }
            }

            public MethodInfo Method
            {
                get { return null; }
            }
        }
    }
}
