/*
 * One block of a multidimensional array: flat values, origin and shape.
 */
namespace DalreNix.Plugins.NetCDF
{
    public class Chunk<T>
    {
        public T[] Array { get; set; }

        public int[] Origin { get; set; }

        public int[] Shape { get; set; }
    }
}
