/*
 * Wraps a COM menu item object. Deletion and icon file assignment are forwarded to it, and Caption
 * serves as the default member for late-bound access.
 */
namespace Visio2000 {
  using System;
  using System.Reflection;
  using System.Runtime.InteropServices;

[ComImport]
  [DefaultMember("Caption")]
  [ClassInterface(((short)(0)))]
  [TypeLibType(((short)(2)))]
  [Guid("000D0210-0000-0000-C000-000000000046")]
  public class MenuItemClass : IVMenuItem, MenuItem {
    
    // The following extern methods were imported using attributes:
    [DispId(1610743808)]
    public virtual extern void Delete();
    
    /// <summary>
    /// The icon file name is passed as a BSTR, and the call returns nothing.
    /// </summary>
    [DispId(1610743843)]
    public virtual extern void IconFileName([MarshalAs(UnmanagedType.BStr)] [In] string IconFileName);
  }
}
