/*
 * Declares managed wrappers for COM coclasses of a drawing application's object model: menu sets,
 * menus, OLE objects, pages, page collections, paths and rows. Each class is ComImport with a
 * class GUID and no generated class interface, so each extern InternalCall method has no managed
 * body and is forwarded through COM interop to the native object. The DispId on each member gives
 * the dispatch ID that late-bound callers use. Collection classes expose GetEnumerator through a
 * custom marshaler so foreach works over them. The classes that list ComSourceInterfaces also
 * surface the server's events through the matching event interfaces.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;
namespace Visio2000
{
    /// <summary>
    /// The GUID is the class's CLSID, so `new MenuSetsClass()` asks COM to create the native
    /// object; FCanCreate marks the coclass as creatable. Only this class and MenusClass carry that
    /// flag in this file.
    /// </summary>
    [ComImport, Guid("000D0235-0000-0000-C000-000000000046"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class MenuSetsClass : IVMenuSets, MenuSets, IEnumerable
    {
        /// <summary>
        /// DispId -4 is the COM standard DISPID_NEWENUM, and FRestricted hides the member from
        /// late-bound browsing. The custom marshaler wraps the IEnumVARIANT that the server returns
        /// as an IEnumerator, so each MoveNext in a foreach makes a call across the COM boundary.
        /// </summary>
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern IEnumerator GetEnumerator();
        /// <summary>
        /// SpecialName marks this as a property getter, and the int is passed by value. If the
        /// server rejects the ID, it returns a failing HRESULT, which interop raises as an
        /// exception rather than returning null.
        /// </summary>
        [DispId(0x60020002)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [SpecialName, MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern MenuSet get_ItemAtID([In] int lID);
        /// <summary>
        /// The returned interface pointer is wrapped in a runtime callable wrapper that keeps the
        /// new native object alive until the wrapper is released.
        /// </summary>
        [DispId(0x60020003)]
        [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern MenuSet Add();
        [DispId(0x60020004)]
        [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern MenuSet AddAtID([In] int lID);
    }
    /// <summary>
    /// Follows the MenuSetsClass pattern, but AddAt takes an int that is passed straight to the
    /// server in place of an ID.
    /// </summary>
    [ComImport, ClassInterface(ClassInterfaceType.None), Guid("000D0224-0000-0000-C000-000000000046"), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class MenusClass : IVMenus, Menus, IEnumerable
    {
        [DispId(-4), TypeLibFunc(TypeLibFuncFlags.FRestricted), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern IEnumerator GetEnumerator();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020002)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Menu Add();
        [DispId(0x60020003), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Menu AddAt([In] int lIndex);
    }
    /// <summary>
    /// Only enumeration is declared on the class itself, and it carries no FCanCreate flag; every
    /// other member a caller uses comes through the implemented interfaces.
    /// </summary>
    [ComImport, Guid("000D0A1C-0000-0000-C000-000000000046"), ClassInterface(ClassInterfaceType.None)]
    public class OLEObjectsClass : IVOLEObjects, OLEObjects, IEnumerable
    {
        [DispId(-4), TypeLibFunc(TypeLibFuncFlags.FRestricted), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern IEnumerator GetEnumerator();
    }
    /// <summary>
    /// The ComSourceInterfaces string is a null-terminated list of event interface names. Because
    /// the class implements EPage_Event, adding a managed handler makes the runtime connect to the
    /// server's connection point for that interface.
    /// </summary>
    [ComImport, ComSourceInterfaces("Visio2000.EPage\0"), ClassInterface(ClassInterfaceType.None), Guid("000D0A06-0000-0000-C000-000000000046")]
    public class PageClass : IVPage, Page, EPage_Event
    {
        [DispId(10), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Paste();
        /// <summary>
        /// FHidden hides this member from type browsers, but it can still be called. The short
        /// Format value is passed to the server unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        public virtual extern void PasteSpecial([In] short Format);
        /// <summary>
        /// The four doubles are sent by value in the order declared, and a new Shape wrapper is
        /// returned.
        /// </summary>
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Shape DrawLine([In] double xLeft, [In] double yTop, [In] double xRight, [In] double yBottom);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Shape DrawRectangle([In] double xLeft, [In] double yTop, [In] double xRight, [In] double yBottom);
        [return: MarshalAs(UnmanagedType.Interface)][DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern Shape DrawOval([In] double xLeft, [In] double yTop, [In] double xRight, [In] double yBottom);
        /// <summary>
        /// ObjectToDrop is marshaled as a raw IUnknown pointer, so the argument must be something
        /// interop can expose as a COM object.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)][MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        public virtual extern Shape Drop([In, MarshalAs(UnmanagedType.IUnknown)] object ObjectToDrop, [In] double xPos, [In] double yPos);
        [DispId(12), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Shape AddGuide([In] short Type, [In] double xPos, [In] double yPos);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(15)]
        public virtual extern void Print();
        [DispId(0x11), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Shape Import([In, MarshalAs(UnmanagedType.BStr)] string FileName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x12)]
        public virtual extern void Export([In, MarshalAs(UnmanagedType.BStr)] string FileName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x15)]
        public virtual extern void Delete([In] short fRenumberPages);
        [DispId(0x16), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void CenterDrawing();
        /// <summary>
        /// The double[] crosses as a SAFEARRAY of VT_R8, with each element becoming one R8 entry.
        /// Tolerance and Flags go by value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x19)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Shape DrawSpline([In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_R8)] ref double[] xyArray, [In] double Tolerance, [In] short Flags);
        [DispId(0x1a), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Shape DrawBezier([In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_R8)] ref double[] xyArray, [In] short degree, [In] short Flags);
        [DispId(0x1b), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Shape DrawPolyline([In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_R8)] ref double[] xyArray, [In] short Flags);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1c)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Shape InsertFromFile([In, MarshalAs(UnmanagedType.BStr)] string FileName, [In] short Flags);
        [DispId(0x1d), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Shape InsertObject([In, MarshalAs(UnmanagedType.BStr)] string ClassOrProgID, [In] short Flags);
        [return: MarshalAs(UnmanagedType.Interface)][MethodImpl(MethodImplOptions.InternalCall), DispId(0x1e)]
        public virtual extern Window OpenDrawWindow();
        /// <summary>
        /// IDArray is an out SAFEARRAY that the server allocates; interop converts it to a short[]
        /// on return. Each entry of ObjectsToInstance becomes a VARIANT under standard conversion,
        /// for example a string becomes VT_BSTR and an int becomes VT_I4.
        /// </summary>
        [DispId(0x1f), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern short DropMany([In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_VARIANT)] ref object[] ObjectsToInstance, [In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_R8)] ref double[] xyArray, [Out, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I2)] out short[] IDArray);
        /// <summary>
        /// The short[] goes in as a SAFEARRAY of VT_I2. formulaArray comes back as VARIANTs
        /// converted to boxed managed values, so callers must cast each element.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x20)]
        public virtual extern void GetFormulas([In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I2)] ref short[] SID_SRCStream, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_VARIANT), Out] out object[] formulaArray);
        /// <summary>
        /// UnitsNamesOrCodes is a VARIANT array, so its entries may be boxed strings or numbers.
        /// Which kinds are accepted is decided by the server.
        /// </summary>
        [DispId(0x21), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetResults([In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I2)] ref short[] SID_SRCStream, [In] short Flags, [In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_VARIANT)] ref object[] UnitsNamesOrCodes, [Out, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_VARIANT)] out object[] resultArray);
        /// <summary>
        /// The short return value is the server's result, passed back unchanged. Both arrays are
        /// marked [In].
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x22)]
        public virtual extern short SetFormulas([In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I2)] ref short[] SID_SRCStream, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_VARIANT), In] ref object[] formulaArray, [In] short Flags);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x23)]
        public virtual extern short SetResults([In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I2)] ref short[] SID_SRCStream, [In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_VARIANT)] ref object[] UnitsNamesOrCodes, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_VARIANT), In] ref object[] resultArray, [In] short Flags);
        [DispId(0x26), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Layout();
        /// <summary>
        /// The four out doubles are filled with whatever the server writes, since no managed code
        /// runs between the call and the return.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x27)]
        public virtual extern void BoundingBox([In] short Flags, out double lpr8Left, out double lpr8Bottom, out double lpr8Right, out double lpr8Top);
        /// <summary>
        /// Has the same signature as DropMany but a separate dispatch ID, 0x2d, which is 45.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x2d)]
        public virtual extern short DropManyU([In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_VARIANT)] ref object[] ObjectsToInstance, [In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_R8)] ref double[] xyArray, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I2), Out] out short[] IDArray);
        [DispId(0x2e), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetFormulasU([In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I2)] ref short[] SID_SRCStream, [Out, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_VARIANT)] out object[] formulaArray);
        /// <summary>
        /// weights is marked Optional and crosses as a VARIANT, unlike knots and xyArray, which are
        /// typed SAFEARRAYs of R8.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)][DispId(0x2f), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern Shape DrawNURBS([In] short degree, [In] short Flags, [In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_R8)] ref double[] xyArray, [In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_R8)] ref double[] knots, [MarshalAs(UnmanagedType.Struct), In, Optional] object weights);
    }
    /// <summary>
    /// Combines the page-collection event source with enumeration. Add here returns IVPage rather
    /// than Page.
    /// </summary>
    [ComImport, ComSourceInterfaces("Visio2000.EPages\0"), ClassInterface(ClassInterfaceType.None), Guid("000D0A05-0000-0000-C000-000000000046")]
    public class PagesClass : IVPages, Pages, EPages_Event, IEnumerable
    {
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IVPage Add();
        /// <summary>
        /// Each BSTR in the returned SAFEARRAY is converted to a managed string.
        /// </summary>
        [DispId(9), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetNames([Out, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_BSTR)] out string[] localeSpecificNameArray);
        /// <summary>
        /// NameOrIndex crosses as a VARIANT, so a caller can pass a string or an integer. For
        /// example, a boxed 1 becomes a VT_I4 variant.
        /// </summary>
        [DispId(10), SpecialName, MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IVPage get_ItemU([In, MarshalAs(UnmanagedType.Struct)] object NameOrIndex);
        [DispId(11), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetNamesU([Out, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_BSTR)] out string[] localeIndependentNameArray);
        [DispId(-4), TypeLibFunc(TypeLibFuncFlags.FRestricted), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern IEnumerator GetEnumerator();
    }
    /// <summary>
    /// get_Item uses DispId 0, the COM standard DISPID_VALUE, which makes it the default member
    /// that late-bound callers can index without naming it.
    /// </summary>
    [ComImport, ClassInterface(ClassInterfaceType.None), Guid("000D0A1F-0000-0000-C000-000000000046")]
    public class PathClass : IVPath, Path, IEnumerable
    {
        /// <summary>
        /// Tolerance is sent by value, and xyArray is returned as a server-allocated SAFEARRAY of
        /// R8 converted to double[].
        /// </summary>
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Points([In] double Tolerance, [Out, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_R8)] out double[] xyArray);
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName, DispId(0)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Curve get_Item([In] int Index);
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FRestricted)][return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern IEnumerator GetEnumerator();
    }
    /// <summary>
    /// Uses the same default-member pattern as PathClass, but each item is a Path rather than a
    /// Curve.
    /// </summary>
    [ComImport, Guid("000D0A1E-0000-0000-C000-000000000046"), ClassInterface(ClassInterfaceType.None)]
    public class PathsClass : IVPaths, Paths, IEnumerable
    {
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName, DispId(0)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Path get_Item([In] int Index);
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")][TypeLibFunc(TypeLibFuncFlags.FRestricted), DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern IEnumerator GetEnumerator();
    }
    /// <summary>
    /// Exposes row events through ERow_Event in the same way PageClass exposes page events.
    /// </summary>
    [ComImport, ComSourceInterfaces("Visio2000.ERow\0"), ClassInterface(ClassInterfaceType.None), Guid("000D0A23-0000-0000-C000-000000000046")]
    public class RowClass : IVRow, Row, ERow_Event
    {
        /// <summary>
        /// As with Pages.get_ItemU, the VARIANT argument can carry a name or an index, and the
        /// server resolves it to a Cell.
        /// </summary>
        [DispId(13), MethodImpl(MethodImplOptions.InternalCall), SpecialName][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Cell get_CellU([In, MarshalAs(UnmanagedType.Struct)] object NameOrIndex);
        /// <summary>
        /// Flags is sent by value, and the data comes back as a server-allocated SAFEARRAY of R8
        /// converted to double[].
        /// </summary>
        [DispId(14), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetPolylineData([In] short Flags, [Out, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_R8)] out double[] xyArray);
    }
}
