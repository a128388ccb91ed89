// Stand-in for PostSharp's runtime library (PostSharp.dll): only the types that woven and
// hand-woven code of this program uses. The build-time weaving itself is done by the in-solution
// Fody weaver in stubs/PostSharp/Weaver, which weaves the project's own ObraZo.Utils.Aop aspects.

using PostSharp.Extensibility;

namespace PostSharp.Laos
{
    /// <summary>
    /// An aspect that adds an interface to a class, implemented by an object it creates per
    /// instance.
    /// </summary>
    public abstract class CompositionAspect : MulticastAttribute
    {
        public abstract object CreateImplementationObject(InstanceBoundLaosEventArgs eventArgs);
    }
}
