// Stand-in for PostSharp's runtime library (PostSharp.dll): only the types that woven and
// hand-woven code of this program uses. The build-time weaving itself is done by the in-solution
// Fody weaver in stubs/PostSharp/Weaver, which weaves the project's own ObraZo.Utils.Aop aspects.

namespace PostSharp.Aspects
{
    /// <summary>
    /// An aspect instance that is told when the object it belongs to was cloned.
    /// </summary>
    public interface ICloneAwareAspect
    {
        /// <summary>
        /// Called on the new aspect of the clone, with the aspect of the original object.
        /// </summary>
        void OnCloned(ICloneAwareAspect original);
    }
}
