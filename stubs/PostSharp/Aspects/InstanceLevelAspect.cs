// Stand-in for PostSharp's runtime library (PostSharp.dll): only the types that woven and
// hand-woven code of this program uses. The build-time weaving itself is done by the in-solution
// Fody weaver in stubs/PostSharp/Weaver, which weaves the project's own ObraZo.Utils.Aop aspects.

using System;
using PostSharp.Extensibility;

namespace PostSharp.Aspects
{
    /// <summary>
    /// An aspect of which every instance of the target class gets its own copy. The attribute
    /// written on the class is the prototype; CreateInstance makes the copy for one object.
    /// </summary>
    [Serializable]
    public abstract class InstanceLevelAspect : MulticastAttribute, ICloneAwareAspect
    {
        [NonSerialized]
        private object instance;

        /// <summary>
        /// The object this aspect copy belongs to (null on the prototype).
        /// </summary>
        public object Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Makes the copy of this prototype for the object in adviceArgs.
        /// </summary>
        public virtual object CreateInstance(AdviceArgs adviceArgs)
        {
            var aspect = (InstanceLevelAspect) MemberwiseClone();
            aspect.instance = adviceArgs.Instance;
            return aspect;
        }

        /// <summary>
        /// Called once the copy is bound to its object.
        /// </summary>
        public virtual void RuntimeInitializeInstance()
        {
        }

        public virtual void OnCloned(ICloneAwareAspect original)
        {
        }
    }
}
