/*
 * Wraps a COM master shortcut object, and its extern icon, window and delete calls are forwarded
 * directly to that object. DefaultMember Name makes Name the default member for late-bound
 * callers.
 */
namespace Visio2000 {
  using System;
  using System.Reflection;
  using System.Runtime.InteropServices;
  
  
  [ComImport()]
  [ClassInterface(((System.Int16)(0)))]
  [Guid("000D0A25-0000-0000-C000-000000000046")]
  [DefaultMemberAttribute("Name")]
  public class MasterShortcutClass : IVMasterShortcut, MasterShortcut {
    
    // The following extern methods were imported using attributes:
    [DispId(((System.Int32)(10)))]
    public virtual extern void ImportIcon([In()] [MarshalAs(UnmanagedType.BStr)] string FileName);
    
    /// <summary>
    /// TransparentRGB is an optional VARIANT, so callers may pass only the file name and the flags.
    /// </summary>
    [DispId(((System.Int32)(11)))]
    public virtual extern void ExportIcon([In()] [MarshalAs(UnmanagedType.BStr)] string FileName, [In()] System.Int16 Flags, [In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object TransparentRGB);
    
    [DispId(((System.Int32)(13)))]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern Window OpenIconWindow();
    
    [DispId(((System.Int32)(9)))]
    public virtual extern void Delete();
  }
}
