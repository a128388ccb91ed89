using System;

namespace ObraZo.Utils.Aop
{
    /// <summary>
    /// A property of an entity whose value's collection changes are not passed on.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class NoNotifyCollectionChangeAttribute : Attribute
    {
    }
}
