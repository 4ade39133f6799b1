/*
 * Wraps a COM collection of menu items. It can append an item or insert one at an index, and
 * foreach works through the standard COM enumerator.
 */
namespace Visio2000 {
  using System;
  using System.Runtime.InteropServices;

[ComImport]
  [ClassInterface(((short)(0)))]
  [Guid("000D0215-0000-0000-C000-000000000046")]
  [TypeLibType(((short)(2)))]
  public class MenuItemsClass : IVMenuItems, MenuItems, System.Collections.IEnumerable {
    
    // The following extern methods were imported using attributes:
    [DispId(-4)]
    [TypeLibFunc(((short)(1)))]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b0" +
        "3f5f7f11d50a3a")]
    public virtual extern System.Collections.IEnumerator GetEnumerator();
    
    [DispId(1610743810)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern MenuItem Add();
    
    /// <summary>
    /// lIndex is passed by value as a 32-bit int, and the new item comes back as a MenuItem
    /// interface.
    /// </summary>
    [DispId(1610743811)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern MenuItem AddAt([In()] int lIndex);
  }
}
