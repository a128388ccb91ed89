// Stand-in for PostSharp's runtime library (PostSharp.dll): only the types that woven and
// hand-woven code of this program uses. The build-time weaving itself is done by the in-solution
// Fody weaver in stubs/PostSharp/Weaver, which weaves the project's own ObraZo.Utils.Aop aspects.

using PostSharp.Aspects;

namespace PostSharp.Aspects.Internals
{
    /// <summary>
    /// LocationInterceptionArgs of a location of type T, reading and writing it through its
    /// binding.
    /// </summary>
    public class LocationInterceptionArgsImpl<T> : LocationInterceptionArgs
    {
        public LocationInterceptionArgsImpl(object instance, Arguments index) : base(instance, index)
        {
        }

        public LocationBinding<T> TypedBinding { get; set; }

        public T TypedValue { get; set; }

        public override object Value
        {
            get { return TypedValue; }
            set { TypedValue = (T) value; }
        }

        public override object GetCurrentValue()
        {
            var instance = Instance;
            return TypedBinding.GetValue(ref instance, Index, this);
        }

        public override void ProceedGetValue()
        {
            var instance = Instance;
            TypedValue = TypedBinding.GetValue(ref instance, Index, this);
        }

        public override void ProceedSetValue()
        {
            var instance = Instance;
            TypedBinding.SetValue(ref instance, Index, TypedValue, this);
        }
    }
}
