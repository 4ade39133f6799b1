/*
 * Wraps a COM menu object whose Delete and IconFileName calls run on that object. TypeLibType 2
 * marks the coclass as creatable, and Caption is its default member.
 */
namespace Visio2000 {
  using System;
  using System.Reflection;
  using System.Runtime.InteropServices;

[ComImport]
  [TypeLibType(((short)(2)))]
  [DefaultMember("Caption")]
  [ClassInterface(((short)(0)))]
  [Guid("000D0220-0000-0000-C000-000000000046")]
  public class MenuClass : IVMenu, Menu {
    
    // The following extern methods were imported using attributes:
    [DispId(1610743808)]
    public virtual extern void Delete();
    
    /// <summary>
    /// Takes the icon file name as a BSTR argument, with nothing returned.
    /// </summary>
    [DispId(1610743845)]
    public virtual extern void IconFileName([MarshalAs(UnmanagedType.BStr)] [In] string IconFileName);
  }
}
