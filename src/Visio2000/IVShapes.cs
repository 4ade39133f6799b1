/*
 * Lets managed code drive a COM shape collection. The runtime binds this interface to an existing
 * COM object, and each member, having no managed body, is forwarded through COM interop, with a
 * failing HRESULT raised as an exception. Shapes can be fetched one at a time by numeric ID or by
 * a name-or-index key, or walked with foreach.
 */
#pragma warning disable 1591

namespace Visio2000
{
    [global::System.Runtime.InteropServices.TypeLibType((short)4176)]
    [global::System.Runtime.InteropServices.Guid("000D070D-0000-0000-C000-000000000046")]
    [global::System.Runtime.InteropServices.ComImport]
    public interface IVShapes : global::System.Collections.IEnumerable
    {
        /// <summary>
        /// Takes no arguments and returns nothing, so any effect happens inside the COM object, and
        /// a failure shows only as a thrown exception.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(8)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void CenterDrawing();
        
        /// <summary>
        /// Does the same lookup as get_ItemFromID but with a 16-bit ID. An ID of 40000 is above
        /// short.MaxValue (32767), so it cannot be passed here and must go through get_ItemFromID.
        /// </summary>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface, SafeArraySubType = global::System.Runtime.InteropServices.VarEnum.VT_EMPTY)]
        [global::System.Runtime.InteropServices.DispId(12)]
        [global::System.Runtime.InteropServices.TypeLibFunc((short)(64))]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        Visio2000.Shape get_ItemFromID16([global::System.Runtime.InteropServices.In] short ObjectID);
        
        /// <summary>
        /// Takes a 32-bit ID and wraps the returned interface pointer as a Shape. SpecialName marks
        /// it as a property getter, but callers still invoke it as a method.
        /// </summary>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface, SafeArraySubType = global::System.Runtime.InteropServices.VarEnum.VT_EMPTY)]
        [global::System.Runtime.InteropServices.DispId(14)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        Visio2000.Shape get_ItemFromID([global::System.Runtime.InteropServices.In] int ObjectID);
        
        /// <summary>
        /// The key is boxed in object and sent as a VARIANT, so a string goes as a BSTR and an int
        /// as a 4-byte integer. How the key is read is up to the COM object.
        /// </summary>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface, SafeArraySubType = global::System.Runtime.InteropServices.VarEnum.VT_EMPTY)]
        [global::System.Runtime.InteropServices.DispId(15)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        Visio2000.Shape get_ItemU([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object NameUIDOrIndex);
        
        /// <summary>
        /// DispId -4 is the standard COM new-enum member. The custom marshaler turns the object's
        /// IEnumVARIANT into an IEnumerator, so foreach yields each item typed as object.
        /// </summary>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [global::System.Runtime.InteropServices.DispId(-4)]
        [global::System.Runtime.InteropServices.TypeLibFunc((short)(1))]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = global::System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        global::System.Collections.IEnumerator GetEnumerator();
    }
}
