// Stand-in for PostSharp's runtime library (PostSharp.dll): only the types that woven and
// hand-woven code of this program uses. The build-time weaving itself is done by the in-solution
// Fody weaver in stubs/PostSharp/Weaver, which weaves the project's own ObraZo.Utils.Aop aspects.

namespace PostSharp.Laos
{
    /// <summary>
    /// An object to which an aspect added interface T, implemented by a separate object.
    /// </summary>
    public interface IComposed<T>
    {
        T GetImplementation(InstanceCredentials credentials);

        void SetImplementation(InstanceCredentials credentials, T implementation);
    }
}
