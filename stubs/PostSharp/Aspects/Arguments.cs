// Stand-in for PostSharp's runtime library (PostSharp.dll): only the types that woven and
// hand-woven code of this program uses. The build-time weaving itself is done by the in-solution
// Fody weaver in stubs/PostSharp/Weaver, which weaves the project's own ObraZo.Utils.Aop aspects.

namespace PostSharp.Aspects
{
    /// <summary>
    /// The arguments of an intercepted member (the index of an indexer); properties have none.
    /// </summary>
    public class Arguments
    {
        public static readonly Arguments Empty = new Arguments(new object[0]);

        private readonly object[] values;

        public Arguments(object[] values)
        {
            this.values = values;
        }

        public int Count
        {
            get { return values.Length; }
        }

        public object this[int index]
        {
            get { return values[index]; }
        }
    }
}
