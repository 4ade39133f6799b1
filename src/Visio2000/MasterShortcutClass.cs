/*
 * Declares the master shortcut COM wrapper. Icon import and export, opening the icon window and
 * deletion all run on the COM object, with arguments marshaled by their attributes.
 */
namespace Visio2000 {
  using System;
  using System.Reflection;
  using System.Runtime.InteropServices;
  

  [ComImport]
  [DefaultMember("Name")]
  [ClassInterface(((short)(0)))]
  [Guid("000D0A25-0000-0000-C000-000000000046")]
  public class MasterShortcutClass : IVMasterShortcut, MasterShortcut {
    
    // The following extern methods were imported using attributes:
    [DispId(((int)(10)))]
    public virtual extern void ImportIcon([MarshalAs(UnmanagedType.BStr)] [In] string FileName);
    
    [DispId(((int)(11)))]
    public virtual extern void ExportIcon([MarshalAs(UnmanagedType.BStr)] [In] string FileName, [In] short Flags, [MarshalAs(UnmanagedType.Struct)] [In] [Optional] object TransparentRGB);
    
    /// <summary>
    /// The returned window comes back as an interface pointer wrapped as Window.
    /// </summary>
    [DispId(((int)(13)))]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern Window OpenIconWindow();
    
    [DispId(((int)(9)))]
    public virtual extern void Delete();
  }
}
