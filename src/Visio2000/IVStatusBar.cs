/*
 * Binds to a COM status bar object whose only declared member, Delete, is forwarded through COM
 * interop and has no managed body.
 */
#pragma warning disable 1591

namespace Visio2000
{
    [global::System.Reflection.DefaultMember("Caption")]
    [global::System.Runtime.InteropServices.Guid("000D0282-0000-0000-C000-000000000046")]
    [global::System.Runtime.InteropServices.TypeLibType((short)4176)]
    [global::System.Runtime.InteropServices.ComImport]
    public interface IVStatusBar
    {
        /// <summary>
        /// A failing HRESULT from the COM object is raised as an exception.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(1610743808)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void Delete();
    }
}
