using System;

// Filed in ObraZo.Functions under the namespace the NetCDF store imports for it.
namespace ObraZo.Functions.ObraZo.Utils.Tuples
{
    /// <summary>
    /// Two values, e.g. the first and last index of an index range.
    /// </summary>
    [Serializable]
    public class Pair<TFirst, TSecond>
    {
        public Pair()
        {
        }

        public Pair(TFirst first, TSecond second)
        {
            First = first;
            Second = second;
        }

        public TFirst First { get; set; }

        public TSecond Second { get; set; }

        public override string ToString()
        {
            return "(" + First + ", " + Second + ")";
        }
    }
}
