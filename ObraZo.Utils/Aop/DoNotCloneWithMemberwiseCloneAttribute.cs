using System;

namespace ObraZo.Utils.Aop
{
    /// <summary>
    /// A property that TypeUtils.MemberwiseClone leaves at its default value in the copy.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DoNotCloneWithMemberwiseCloneAttribute : Attribute
    {
    }
}
