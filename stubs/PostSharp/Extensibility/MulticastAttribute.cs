// Stand-in for PostSharp's runtime library (PostSharp.dll): only the types that woven and
// hand-woven code of this program uses. The build-time weaving itself is done by the in-solution
// Fody weaver in stubs/PostSharp/Weaver, which weaves the project's own ObraZo.Utils.Aop aspects.

using System;

namespace PostSharp.Extensibility
{
    /// <summary>
    /// Base of the aspect attributes. Applied to a class, an aspect also reaches its members and
    /// the classes derived from it; which members the weaver touches is decided by the weaver.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = true)]
    public abstract class MulticastAttribute : Attribute
    {
    }
}
