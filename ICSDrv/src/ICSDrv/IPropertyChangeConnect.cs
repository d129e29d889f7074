/*
 * Imported COM interface, bound to its native type by GUID, for registering a sink object with
 * flags and unregistering it by cookie.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ICSDrv
{
    [TypeIdentifier("4AD4C60E-200F-4253-94F2-B2DE2DCAA0EB", "ICSDrv.IPropertyChangeConnect")]
    [Guid("4AD4C60E-200F-4253-94F2-B2DE2DCAA0EB")]
    [ComImport]
    public interface IPropertyChangeConnect
    {
        /// <summary>
        /// The caller must keep the cookie returned here, since UnAdvise takes nothing else.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1610743808)]
        void Advise([MarshalAs(UnmanagedType.IUnknown)] [In] object pSink, [In] uint dwFlags, out uint pdwCookie);

        /// <summary>
        /// Pass the cookie that Advise returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1610743809)]
        void UnAdvise([In] uint dwCookie);
    }
}
