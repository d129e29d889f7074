using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace LANTAVIA.GCHelper
{
    /// <summary>
    /// Hands out small cookies for GC handles, so the driver's exception queue carries a number
    /// instead of a managed pointer; GetHandle turns a cookie from a queue entry back into the
    /// handle (IntPtr.Zero for an unknown cookie).
    /// </summary>
    public class CGCHandleCookieTable
    {
        private readonly object tableLock = new object();
        private readonly Dictionary<long, IntPtr> handles = new Dictionary<long, IntPtr>();
        private long lastCookie;

        /// <summary>
        /// Allocates a GC handle for target and returns its new cookie.
        /// </summary>
        public IntPtr Add(object target)
        {
            GCHandle handle = GCHandle.Alloc(target);
            lock (tableLock)
            {
                lastCookie++;
                handles.Add(lastCookie, GCHandle.ToIntPtr(handle));
                return new IntPtr(lastCookie);
            }
        }

        public IntPtr GetHandle(IntPtr cookie)
        {
            lock (tableLock)
            {
                IntPtr handle;
                return handles.TryGetValue(cookie.ToInt64(), out handle) ? handle : IntPtr.Zero;
            }
        }

        /// <summary>
        /// Frees the GC handle of a cookie; false for an unknown cookie.
        /// </summary>
        public bool Remove(IntPtr cookie)
        {
            IntPtr handle;
            lock (tableLock)
            {
                if (!handles.TryGetValue(cookie.ToInt64(), out handle))
                {
                    return false;
                }
                handles.Remove(cookie.ToInt64());
            }
            GCHandle.FromIntPtr(handle).Free();
            return true;
        }
    }
}
