using System;

namespace ObraZo.Functions.Aop
{
    /// <summary>
    /// Runs work on an array without its change events, e.g. a store fitting the values of
    /// dependent variables to a changed argument before it reports the change once.
    /// </summary>
    internal static class ArrayEvents
    {
        public static void WithoutEvents(IMultiDimensionalArray array, Action action)
        {
            var fireEvents = array.FireEvents;
            array.FireEvents = false;
            try
            {
                action();
            }
            finally
            {
                array.FireEvents = fireEvents;
            }
        }
    }
}
