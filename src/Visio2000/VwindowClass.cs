/*
 * Declares the COM interop types for a Visio window collection and a windowless application
 * object. Neither type has managed method bodies: each call goes through the runtime's COM interop
 * layer to the underlying COM object and is identified by its DispId. Arguments and results are
 * converted between .NET types and COM types as each MarshalAs attribute directs.
 */
namespace Visio2000
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The window collection interface; because it extends IEnumerable, callers can walk it with
    /// foreach through GetEnumerator below.
    /// </summary>
    [ComImport, Guid("000D0711-0000-0000-C000-000000000046"), TypeLibType((short) 0x1050)]
    public interface IVWindows : IEnumerable
    {
        [DispId(4), TypeLibFunc((short) 0x40)]
        void VoidArrange();
        /// <summary>
        /// Every argument is optional and is marshaled as a VARIANT, so C# callers may omit any of
        /// them; omitted object arguments reach COM as missing-parameter values.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(7)]
        Window Add([In, Optional, MarshalAs(UnmanagedType.Struct)] object bstrCaption, [In, Optional, MarshalAs(UnmanagedType.Struct)] object nFlags, [In, Optional, MarshalAs(UnmanagedType.Struct)] object nType, [In, Optional, MarshalAs(UnmanagedType.Struct)] object nLeft, [In, Optional, MarshalAs(UnmanagedType.Struct)] object nTop, [In, Optional, MarshalAs(UnmanagedType.Struct)] object nWidth, [In, Optional, MarshalAs(UnmanagedType.Struct)] object nHeight);
        [DispId(8)]
        void Arrange([In, Optional, MarshalAs(UnmanagedType.Struct)] object nArrangeFlags);
        /// <summary>
        /// DispId -4 is the standard COM id for a collection's enumerator, and the custom marshaler
        /// wraps the returned COM enumerator as a .NET IEnumerator.
        /// </summary>
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [DispId(-4), TypeLibFunc((short) 1)]
        IEnumerator GetEnumerator();
        /// <summary>
        /// Looks up a single window by its integer id and returns it as a COM interface pointer.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(9)]
        Window get_ItemFromID([In] int nID);
    }

    /// <summary>
    /// The creatable COM class behind the application interfaces; ComSourceInterfaces names
    /// EApplication as the interface that carries its events.
    /// </summary>
    [ComImport, Guid("000D0A26-0000-0000-C000-000000000046"), TypeLibType((short) 2), ClassInterface((short) 0), ComSourceInterfaces("Visio2000.EApplication\0")]
    public class InvisibleAppClass : IVApplication, InvisibleApp, EApplication_Event
    {
        /// <summary>
        /// Each extern member has no managed body; the runtime forwards the call to the COM
        /// object's method with the matching DispId.
        /// </summary>
        [DispId(9)]
        public virtual extern void Quit();
        [DispId(10)]
        public virtual extern void Redo();
        [DispId(13)]
        public virtual extern void Undo();
        [DispId(25)]
        public virtual extern void SetCustomMenus([In, MarshalAs(UnmanagedType.Interface)] UIObject MenusObject);
        [DispId(0x1b)]
        public virtual extern void ClearCustomMenus();
        [DispId(0x1d)]
        public virtual extern void SetCustomToolbars([In, MarshalAs(UnmanagedType.Interface)] UIObject ToolbarsObject);
        [DispId(0x1f)]
        public virtual extern void ClearCustomToolbars();
        [DispId(0x2a)]
        public virtual extern void SaveWorkspaceAs([In, MarshalAs(UnmanagedType.BStr)] string FileName);
        [DispId(0x2b)]
        public virtual extern void DoCmd([In] short CommandID);
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(0x2d)]
        public virtual extern string get_EventInfo([In] int eventSeqNum);
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(0x39)]
        public virtual extern string FormatResult([In, MarshalAs(UnmanagedType.Struct)] object StringOrNumber, [In, MarshalAs(UnmanagedType.Struct)] object UnitsIn, [In, MarshalAs(UnmanagedType.Struct)] object UnitsOut, [In, MarshalAs(UnmanagedType.BStr)] string Format);
        [DispId(0x3a)]
        public virtual extern double ConvertResult([In, MarshalAs(UnmanagedType.Struct)] object StringOrNumber, [In, MarshalAs(UnmanagedType.Struct)] object UnitsIn, [In, MarshalAs(UnmanagedType.Struct)] object UnitsOut);
        /// <summary>
        /// The directory names come back through the out parameter as a SAFEARRAY of BSTRs, which
        /// interop converts into a string array.
        /// </summary>
        [DispId(60)]
        public virtual extern void EnumDirectories([In, MarshalAs(UnmanagedType.BStr)] string PathsString, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_BSTR)] out string[] NameArray);
        [DispId(0x3e)]
        public virtual extern void PurgeUndo();
        [DispId(0x3f)]
        public virtual extern int QueueMarkerEvent([In, MarshalAs(UnmanagedType.BStr)] string ContextString);
        /// <summary>
        /// Returns an int; EndUndoScope takes an int scope id together with a commit flag.
        /// </summary>
        [DispId(0x44)]
        public virtual extern int BeginUndoScope([In, MarshalAs(UnmanagedType.BStr)] string bstrUndoScopeName);
        [DispId(0x45)]
        public virtual extern void EndUndoScope([In] int nScopeID, [In] bool bCommit);
        /// <summary>
        /// The undo unit is passed as a raw IUnknown pointer rather than as a VARIANT.
        /// </summary>
        [DispId(70)]
        public virtual extern void AddUndoUnit([In, MarshalAs(UnmanagedType.IUnknown)] object pUndoUnit);
        [DispId(0x4a)]
        public virtual extern bool get_IsInScope([In] int nCmdID);
    }
}
