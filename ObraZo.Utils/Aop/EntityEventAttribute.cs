using System;

namespace ObraZo.Utils.Aop
{
    /// <summary>
    /// Marks a method of an entity as work done on behalf of entity events of the given kind
    /// (e.g. typeof(INotifyPropertyChanged)). A marker only: nothing is woven into it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class EntityEventAttribute : Attribute
    {
        public EntityEventAttribute(Type eventInterface)
        {
            EventInterface = eventInterface;
        }

        public Type EventInterface { get; private set; }
    }
}
