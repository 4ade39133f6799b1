/*
 * Wraps a COM menu set object whose only extern call is Delete. Caption is its default member, and
 * TypeLibType 2 marks the coclass as creatable.
 */
namespace Visio2000 {
  using System;
  using System.Reflection;
  using System.Runtime.InteropServices;

[ComImport]
  [TypeLibType(((short)(2)))]
  [DefaultMember("Caption")]
  [ClassInterface(((short)(0)))]
  [Guid("000D0230-0000-0000-C000-000000000046")]
  public class MenuSetClass : IVMenuSet, MenuSet {
    
    // The following extern methods were imported using attributes:
    [DispId(1610743808)]
    public virtual extern void Delete();
  }
}
