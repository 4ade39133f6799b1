/*
 * Wraps a COM collection of masters. It adds and drops masters, reads locale-specific or
 * locale-independent name lists, and fetches items, while IEnumerable lets foreach walk the
 * collection through the COM enumerator. Events come through EMasters_Event.
 */
namespace Visio2000 {
  using System;
  using System.Runtime.InteropServices;

[ComImport]
  [ClassInterface(((short)(0)))]
  [Guid("000D0A03-0000-0000-C000-000000000046")]
  [ComSourceInterfaces("Visio2000.EMasters\0")]
  public class MastersClass : IVMasters, Masters, EMasters_Event, System.Collections.IEnumerable {
    
    // The following extern methods were imported using attributes:
    [DispId(8)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern Master Add();
    
    /// <summary>
    /// The names come back as a SAFEARRAY of BSTR that the COM side allocates, so the out array
    /// replaces whatever the caller held.
    /// </summary>
    [DispId(9)]
    public virtual extern void GetNames([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_BSTR)] out string[] localeSpecificNameArray);
    
    [DispId(10)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern Master Drop([In()] [MarshalAs(UnmanagedType.IUnknown)] object ObjectToDrop, [In()] short xPos, [In()] short yPos);
    
    /// <summary>
    /// SpecialName marks this as the accessor of a parameterized property. Its key is a VARIANT, so
    /// a single argument can carry either a string or a number.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    [DispId(11)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern Master get_ItemU([In()] [MarshalAs(UnmanagedType.Struct)] object NameUIDOrIndex);
    
    [DispId(12)]
    public virtual extern void GetNamesU([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_BSTR)] out string[] localeIndependentNameArray);
    
    /// <summary>
    /// Dispatch identifier -4 is the standard new-enumerator slot, and TypeLibFunc 1 restricts it.
    /// The custom marshaler turns the returned IEnumVARIANT into an IEnumerator.
    /// </summary>
    [DispId(-4)]
    [TypeLibFunc(((short)(1)))]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b0" +
        "3f5f7f11d50a3a")]
    public virtual extern System.Collections.IEnumerator GetEnumerator();
  }
}
