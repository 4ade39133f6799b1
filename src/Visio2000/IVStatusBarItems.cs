/*
 * Binds to a COM collection of status bar items that can be enumerated and extended. GetEnumerator
 * supports foreach, while Add and AddAt each create an item inside the COM object and hand it back
 * wrapped as a StatusBarItem. Calls are forwarded through COM interop, so a failing HRESULT
 * arrives as an exception.
 */
#pragma warning disable 1591

namespace Visio2000
{
    [global::System.Runtime.InteropServices.TypeLibType((short)4176)]
    [global::System.Runtime.InteropServices.Guid("000D0275-0000-0000-C000-000000000046")]
    [global::System.Runtime.InteropServices.ComImport]
    public interface IVStatusBarItems : global::System.Collections.IEnumerable
    {
        /// <summary>
        /// DispId -4 is the standard COM new-enum member. The custom marshaler adapts the returned
        /// IEnumVARIANT to IEnumerator, so items reach foreach as object.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(-4)]
        [global::System.Runtime.InteropServices.TypeLibFunc((short)(1))]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        global::System.Collections.IEnumerator GetEnumerator();

        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface, SafeArraySubType = global::System.Runtime.InteropServices.VarEnum.VT_EMPTY)]
        [global::System.Runtime.InteropServices.DispId(1610743810)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        Visio2000.StatusBarItem Add();

        /// <summary>
        /// Unlike Add, this takes a 32-bit position. The COM object decides which values it accepts
        /// and where the new item goes, and a rejected value comes back as an exception.
        /// </summary>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface, SafeArraySubType = global::System.Runtime.InteropServices.VarEnum.VT_EMPTY)]
        [global::System.Runtime.InteropServices.DispId(1610743811)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        Visio2000.StatusBarItem AddAt([global::System.Runtime.InteropServices.In] int lIndex);
    }
}
