using System;
using System.Runtime.InteropServices;

namespace ObraZo.Utils.Interop
{
    /// <summary>
    /// Keeps an object (an array) at its place in memory while native code uses its address.
    /// </summary>
    public class Pinned : IDisposable
    {
        private GCHandle handle;

        public Pinned(object value)
        {
            handle = GCHandle.Alloc(value, GCHandleType.Pinned);
        }

        public IntPtr IntPtr
        {
            get { return handle.AddrOfPinnedObject(); }
        }

        public void Dispose()
        {
            if (handle.IsAllocated)
            {
                handle.Free();
            }
        }
    }
}
