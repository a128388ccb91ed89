// Stand-in for PostSharp's runtime library (PostSharp.dll): only the types that woven and
// hand-woven code of this program uses. The build-time weaving itself is done by the in-solution
// Fody weaver in stubs/PostSharp/Weaver, which weaves the project's own ObraZo.Utils.Aop aspects.

namespace PostSharp.Laos
{
    /// <summary>
    /// Handed to an aspect working on one object: the object and its credentials.
    /// </summary>
    public class InstanceBoundLaosEventArgs
    {
        public InstanceBoundLaosEventArgs(object instance)
        {
            Instance = instance;
        }

        public object Instance { get; private set; }

        public InstanceCredentials InstanceCredentials { get; set; }
    }
}
