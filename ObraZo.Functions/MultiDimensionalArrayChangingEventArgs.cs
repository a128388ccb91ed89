using System.Collections;
using ObraZo.Utils.Collections;

namespace ObraZo.Functions
{
    /// <summary>
    /// A change of a multi-dimensional array: values added or removed along a dimension (Index is
    /// the place along Dimension, Length the number of places), or replaced (Index the flat index;
    /// OldIndex differs when an auto-sorted value moved), or all values at once (Reset).
    /// </summary>
    public class MultiDimensionalArrayChangingEventArgs : NotifyCollectionChangingEventArgs
    {
        public MultiDimensionalArrayChangingEventArgs()
        {
            OldIndex = -1;
        }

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
