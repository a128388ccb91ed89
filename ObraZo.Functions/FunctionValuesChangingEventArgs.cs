using System.Collections;
using ObraZo.Utils.Collections;

namespace ObraZo.Functions
{
    /// <summary>
    /// A change of the values of a variable (Function), or of a multi-dimensional array (Function
    /// null): values added or removed along a dimension (Index is the place along Dimension,
    /// Length the number of places), or replaced (Index the flat index; OldIndex differs when an
    /// auto-sorted value moved), or all values at once (Reset).
    /// </summary>
    public class FunctionValuesChangingEventArgs : NotifyCollectionChangingEventArgs
    {
        public FunctionValuesChangingEventArgs()
        {
            OldIndex = -1;
        }

        public IFunction Function { get; set; }

        /// <summary>
        /// The values added, removed or put in.
        /// </summary>
        public IList Items { get; set; }

        /// <summary>
        /// The dimension along which values were added or removed.
        /// </summary>
        public int Dimension { get; set; }

        /// <summary>
        /// The number of places added or removed along the dimension.
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// The shape of the array after the change.
        /// </summary>
        public int[] Shape { get; set; }

        public int[] Stride { get; set; }
    }
}
