using System;

namespace ObraZo.Utils.Aop
{
    /// <summary>
    /// A property of an entity that refers to an object the entity does not own (a parent, a
    /// shared object): its sets raise change events, but the value's events are not passed on
    /// and the value gets no HasParent.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class AggregationAttribute : Attribute
    {
    }
}
