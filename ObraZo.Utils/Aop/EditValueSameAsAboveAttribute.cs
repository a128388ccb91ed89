using System;

namespace ObraZo.Utils.Aop
{
    /// <summary>
    /// A property whose sets are edits of the same kind as the [EditAction] member above it:
    /// woven like [EditAction].
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class EditValueSameAsAboveAttribute : Attribute
    {
    }
}
