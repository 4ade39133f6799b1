/*
 * Binds the master shortcut coclass by its Guid; each extern call is dispatched through
 * IVMasterShortcut and MasterShortcut, since ClassInterface 0 suppresses a generated class
 * interface.
 */
namespace Visio2000 {
  using System;
  using System.Reflection;
  using System.Runtime.InteropServices;
  
  [ComImport()]
  [DefaultMemberAttribute("Name")]
  [Guid("000D0A25-0000-0000-C000-000000000046")]
  [ClassInterface(((short)(0)))]
  public class MasterShortcutClass : IVMasterShortcut, MasterShortcut {
    
    // The following extern methods were imported using attributes:
    [DispId(10)]
    public virtual extern void ImportIcon([In()] [MarshalAs(UnmanagedType.BStr)] string FileName);
    
    /// <summary>
    /// The file name is sent as a BSTR, and the optional TransparentRGB is a VARIANT that C# fills
    /// with Type.Missing when it is left out.
    /// </summary>
    [DispId(11)]
    public virtual extern void ExportIcon([In()] [MarshalAs(UnmanagedType.BStr)] string FileName, [In()] short Flags, [In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object TransparentRGB);
    
    [DispId(13)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern Window OpenIconWindow();
    
    [DispId(9)]
    public virtual extern void Delete();
  }
}
