namespace ObraZo.Functions
{
    /// <summary>
    /// Sizes and index arithmetic of row-major multi-dimensional arrays.
    /// </summary>
    public static class MultiDimensionalArrayHelper
    {
        /// <summary>
        /// The number of values of an array of the shape; 1 for a shape without dimensions.
        /// </summary>
        public static int GetTotalLength(int[] shape)
        {
            var length = 1;
            foreach (var dimensionLength in shape)
            {
                length *= dimensionLength;
            }
            return length;
        }

        /// <summary>
        /// The distance in the flat values between neighbours along each dimension: for [n, m, k]
        /// it is [m * k, k, 1].
        /// </summary>
        public static int[] GetStride(int[] shape)
        {
            var stride = new int[shape.Length];
            var step = 1;
            for (var i = shape.Length - 1; i >= 0; i--)
            {
                stride[i] = step;
                step *= shape[i];
            }
            return stride;
        }

        /// <summary>
        /// The flat index of a multi-dimensional index.
        /// </summary>
        public static int GetIndex(int[] index, int[] stride)
        {
            var flatIndex = 0;
            for (var i = 0; i < index.Length; i++)
            {
                flatIndex += index[i] * stride[i];
            }
            return flatIndex;
        }

        /// <summary>
        /// Steps a multi-dimensional index to the next place in row-major order; false after the
        /// last place.
        /// </summary>
        public static bool IncrementIndex(int[] index, int[] shape)
        {
            for (var i = index.Length - 1; i >= 0; i--)
            {
                index[i]++;
                if (index[i] < shape[i])
                {
                    return true;
                }
                index[i] = 0;
            }
            return false;
        }
    }
}
