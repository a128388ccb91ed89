using System;

namespace ObraZo.Utils.Aop
{
    /// <summary>
    /// A property of an entity whose sets raise no change events and whose value's events are
    /// not passed on.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method)]
    public class NoNotifyPropertyChangeAttribute : Attribute
    {
    }
}
