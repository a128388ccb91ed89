// Stand-in for PostSharp's runtime library (PostSharp.dll): only the types that woven and
// hand-woven code of this program uses. The build-time weaving itself is done by the in-solution
// Fody weaver in stubs/PostSharp/Weaver, which weaves the project's own ObraZo.Utils.Aop aspects.

using System;

namespace PostSharp.Laos
{
    /// <summary>
    /// Marks a member that no aspect may be woven into (hand-woven aspect code).
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class ExcludeAspectsAttribute : Attribute
    {
    }
}
