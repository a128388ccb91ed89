using System;
using System.Collections;
using System.Reflection;
using NHibernate.Engine;
using NHibernate.Properties;
using ObraZo.Functions;

namespace DalreNix.Plugins.Data.NHibernate.UserTypes
{
    /// <summary>
    /// Access to the <see cref="FunctionState"/> of a function as if it were a property: reading
    /// it takes the state of the function, setting it gives the function the saved variables and
    /// values. A mapping names it as the access of its function state property.
    /// </summary>
    [Serializable]
    public class FunctionStateAccessor : IPropertyAccessor
    {
        public IGetter GetGetter(Type theClass, string propertyName)
        {
            return new FunctionStateGetterSetter(propertyName);
        }

        public ISetter GetSetter(Type theClass, string propertyName)
        {
            return new FunctionStateGetterSetter(propertyName);
        }

        public bool CanAccessThroughReflectionOptimizer
        {
            get { return false; }
        }

        [Serializable]
        private class FunctionStateGetterSetter : IGetter, ISetter
        {
            private readonly string propertyName;

            public FunctionStateGetterSetter(string propertyName)
            {
                this.propertyName = propertyName;
            }

            public object Get(object target)
            {
                return FunctionState.Create((IFunction) target);
            }

            public object GetForInsert(object owner, IDictionary mergeMap, ISessionImplementor session)
            {
                return Get(owner);
            }

            public void Set(object target, object value)
            {
                if (value != null)
                {
                    ((FunctionState) value).ApplyTo((IFunction) target);
                }
            }

            public Type ReturnType
            {
                get { return typeof(FunctionState); }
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
