// Stand-in for PostSharp's runtime library (PostSharp.dll): only the types that woven and
// hand-woven code of this program uses. The build-time weaving itself is done by the in-solution
// Fody weaver in stubs/PostSharp/Weaver, which weaves the project's own ObraZo.Utils.Aop aspects.

namespace PostSharp.Laos
{
    /// <summary>
    /// An interface T of an object that only code holding the object's credentials may reach.
    /// </summary>
    public interface IProtectedInterface<T>
    {
        T GetInterface(InstanceCredentials credentials);
    }
}
