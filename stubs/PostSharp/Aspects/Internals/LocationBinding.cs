// Stand-in for PostSharp's runtime library (PostSharp.dll): only the types that woven and
// hand-woven code of this program uses. The build-time weaving itself is done by the in-solution
// Fody weaver in stubs/PostSharp/Weaver, which weaves the project's own ObraZo.Utils.Aop aspects.

using PostSharp.Aspects;

namespace PostSharp.Aspects.Internals
{
    /// <summary>
    /// Reads and writes one location (usually the backing field of a property) without going
    /// through the intercepted accessor again.
    /// </summary>
    public abstract class LocationBinding<T>
    {
        public abstract T GetValue(ref object instance, Arguments index, object aspectArgs);

        public abstract void SetValue(ref object instance, Arguments index, T value, object aspectArgs);
    }
}
