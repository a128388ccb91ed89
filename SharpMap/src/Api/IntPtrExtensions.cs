/*
 * Copies a run of values from unmanaged memory into a new managed array of the given length. Only
 * double and int are supported; any other element type throws NotImplementedException after the
 * array is allocated.
 */
using System;
using System.Runtime.InteropServices;

namespace SharpMap.Api
{
    public static class IntPtrExtensions
    {
        public static T[] CreateValueArray<T>(this IntPtr pointer, int size)
        {
            var valueArray = new T[size];

            if (typeof(T) == typeof(double))
            {
                Marshal.Copy(pointer, valueArray as double[], 0, size);

            }else if (typeof(T) == typeof(int))
            {
                Marshal.Copy(pointer, valueArray as int[], 0, size);
            }
            else
            {
                throw new NotImplementedException();
            }

            return valueArray;
        }
    }
}
