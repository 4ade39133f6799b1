/*
 * Binds to a COM collection of toolbar items that can be walked with foreach and extended with Add
 * or AddAt. Each new item is created by the COM object and returned wrapped as a ToolbarItem.
 * Every member is forwarded through COM interop with no managed body, and a failing HRESULT
 * surfaces as an exception.
 */
#pragma warning disable 1591

namespace Visio2000
{
    [global::System.Runtime.InteropServices.TypeLibType((short)4176)]
    [global::System.Runtime.InteropServices.Guid("000D0245-0000-0000-C000-000000000046")]
    [global::System.Runtime.InteropServices.ComImport]
    public interface IVToolbarItems : global::System.Collections.IEnumerable
    {
        /// <summary>
        /// This is the COM new-enum member (DispId -4). The custom marshaler wraps the object's
        /// IEnumVARIANT as an IEnumerator, and each element comes back as object for the caller to
        /// cast.
        /// </summary>
        [global::System.Runtime.InteropServices.TypeLibFunc((short)(1))]
        [global::System.Runtime.InteropServices.DispId(-4)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        global::System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// Members of a ComImport interface map to native slots in declaration order. Reordering or
        /// inserting members here changes which native function each call reaches.
        /// </summary>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface, SafeArraySubType = global::System.Runtime.InteropServices.VarEnum.VT_EMPTY)]
        [global::System.Runtime.InteropServices.DispId(1610743810)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        Visio2000.ToolbarItem Add();

        /// <summary>
        /// Passes the 32-bit position straight to the COM object, which decides what range is
        /// valid. A position it refuses produces an exception, not a null item.
        /// </summary>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface, SafeArraySubType = global::System.Runtime.InteropServices.VarEnum.VT_EMPTY)]
        [global::System.Runtime.InteropServices.DispId(1610743811)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        Visio2000.ToolbarItem AddAt([global::System.Runtime.InteropServices.In] int lIndex);
    }
}
