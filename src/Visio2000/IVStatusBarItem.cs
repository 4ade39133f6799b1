/*
 * Binds to a COM status bar item object. Both members have no managed body and are forwarded
 * through COM interop, so a failing HRESULT is raised as an exception instead of being returned.
 */
#pragma warning disable 1591

namespace Visio2000
{
    [global::System.Reflection.DefaultMember("ActionText")]
    [global::System.Runtime.InteropServices.Guid("000D0272-0000-0000-C000-000000000046")]
    [global::System.Runtime.InteropServices.TypeLibType((short)4176)]
    [global::System.Runtime.InteropServices.ComImport]
    public interface IVStatusBarItem
    {
        [global::System.Runtime.InteropServices.DispId(1610743808)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void Delete();

        /// <summary>
        /// Despite its property-like name, this is a method call. The managed string is converted
        /// to a BSTR for the duration of the call.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(1610743809)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void IconFileName([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string IconFileName);
    }
}
