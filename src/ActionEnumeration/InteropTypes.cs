using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ActionEnumeration
{
    [Flags]
    public enum OptionFlags : int
    {
        OptionBit0 = 0x1,
        OptionBit1 = 0x2,
        OptionBit2 = 0x4,
        OptionBit3 = 0x8,
        OptionBit4 = 0x10,
        OptionBit5 = 0x20,
        OptionBit6 = 0x40,
        OptionBit7 = 0x80,
        OptionBit8 = 0x100,
        OptionBit9 = 0x200,
        OptionBit10 = 0x400,
        OptionBit11 = 0x800,
        OptionBit12 = 0x1000,
        OptionBit13 = 0x2000,
        OptionBit14 = 0x4000,
        OptionBit15 = 0x8000,
    }
    /// <summary>
    /// IUnknown-based, so no IDispatch slots precede ObtainInterface.
    /// </summary>
    [ComImport, ComVisible(true), Guid("79eac9d5-bafa-11ce-8c82-00aa004ba90b"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IInterfaceProvider
    {
        [MethodImpl(MethodImplOptions.PreserveSig)][return: MarshalAs(UnmanagedType.I4)]
        int ObtainInterface([In] ref Guid interfaceId, [In, Out] ref IntPtr interfacePointer);
    }
    public interface IColumnSource
    {
        System.Collections.ObjectModel.ReadOnlyCollection<Ralnono.Reporting.CellColumn> Columns { get; }
    }
    [Flags]
    public enum RenderFlags : int
    {
        /// <summary>
        /// Zero means no flag set.
        /// </summary>
        None = 0,
        Flag0 = 1,
        Flag1 = 2,
        Flag2 = 4,
        Flag3 = 8,
        Flag4 = 0x10,
        Flag5 = 0x20,
        Flag6 = 0x40,
    }
    /// <summary>
    /// The GUID must match the native interface, and member order must not change, since each
    /// method maps to a vtable slot after the IUnknown methods.
    /// </summary>
    [ComImport, ComVisible(true), Guid("b722bccb-4e68-101b-a2bc-00aa00404770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBatchEnumerator
    {
        /// <summary>
        /// Failures return as the HRESULT instead of throwing; count, parameter index 1, sets how
        /// many array elements are marshaled.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)][return: MarshalAs(UnmanagedType.I4)]
        int ReadItems(IntPtr context, uint count, [In, Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] ScriptCommandInfo[] items, IntPtr itemsRead);
        [MethodImpl(MethodImplOptions.PreserveSig)][return: MarshalAs(UnmanagedType.I4)]
        int SetItemValue(IntPtr context, uint itemId, uint options, [In] ref object value, IntPtr result);
    }
}
