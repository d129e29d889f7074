/*
 * Imported COM interface, identified by its GUID, that registers a sink object under given flags
 * and later removes it by cookie.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ICSDrv
{
    [TypeIdentifier("7C02EBE3-CBBE-4C4C-A4B2-8F87B40F4EC2", "ICSDrv.ILogViewerConnect")]
    [Guid("7C02EBE3-CBBE-4C4C-A4B2-8F87B40F4EC2")]
    [ComImport]
    public interface ILogViewerConnect
    {
        /// <summary>
        /// The cookie written to pdwCookie identifies this registration for UnAdvise.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1610743808)]
        void Advise([MarshalAs(UnmanagedType.IUnknown)] [In] object pSink, [In] uint dwFlags, out uint pdwCookie);

        /// <summary>
        /// Expects the cookie from an earlier Advise call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1610743809)]
        void UnAdvise([In] uint dwCookie);
    }
}
