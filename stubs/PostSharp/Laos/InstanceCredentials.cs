// Stand-in for PostSharp's runtime library (PostSharp.dll): only the types that woven and
// hand-woven code of this program uses. The build-time weaving itself is done by the in-solution
// Fody weaver in stubs/PostSharp/Weaver, which weaves the project's own ObraZo.Utils.Aop aspects.

using System;
using System.Threading;

namespace PostSharp.Laos
{
    /// <summary>
    /// A token made for one object when its aspects are set up. Only code holding the token may
    /// reach the object's protected aspect interfaces (IComposed, IProtectedInterface).
    /// </summary>
    [Serializable]
    public struct InstanceCredentials
    {
        private static long lastValue;

        private readonly long value;

        private InstanceCredentials(long value)
        {
            this.value = value;
        }

        public static InstanceCredentials MakeNew()
        {
            return new InstanceCredentials(Interlocked.Increment(ref lastValue));
        }

        /// <summary>
        /// Throws when the given credentials are not these.
        /// </summary>
        public void AssertEquals(InstanceCredentials credentials)
        {
            if (credentials.value != value)
            {
                throw new InvalidOperationException("Invalid instance credentials.");
            }
        }
    }
}
