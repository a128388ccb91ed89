// Stand-in for PostSharp's runtime library (PostSharp.dll): only the types that woven and
// hand-woven code of this program uses. The build-time weaving itself is done by the in-solution
// Fody weaver in stubs/PostSharp/Weaver, which weaves the project's own ObraZo.Utils.Aop aspects.

namespace PostSharp.Aspects
{
    /// <summary>
    /// A get or set of a field or property handed to an aspect. ProceedSetValue stores Value the
    /// way the location itself would; GetCurrentValue reads what is stored now.
    /// </summary>
    public abstract class LocationInterceptionArgs : AdviceArgs
    {
        protected LocationInterceptionArgs(object instance, Arguments index) : base(instance)
        {
            Index = index;
        }

        public Arguments Index { get; private set; }

        /// <summary>
        /// Name of the intercepted field or property.
        /// </summary>
        public string LocationName { get; set; }

        /// <summary>
        /// The value being set (or the value read by ProceedGetValue).
        /// </summary>
        public abstract object Value { get; set; }

        public abstract object GetCurrentValue();

        public abstract void ProceedGetValue();

        public abstract void ProceedSetValue();
    }
}
