namespace ObraZo.Utils
{
    /// <summary>
    /// A pair of values that can be changed after it is made.
    /// </summary>
    public class Tuple<T1, T2>
    {
        public Tuple()
        {
        }

        public Tuple(T1 first, T2 second)
        {
            First = first;
            Second = second;
        }

        public T1 First { get; set; }

        public T2 Second { get; set; }
    }
}
