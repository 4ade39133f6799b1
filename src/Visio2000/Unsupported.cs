/*
 * Declares two imported COM dispatch interfaces whose methods each take one interface pointer;
 * InterfaceType 2 makes calls go through IDispatch by the listed DispId rather than by vtable
 * slot.
 */
namespace Visio2000
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Represents the COM interface ECell.
    /// </summary>
    [ComImport, TypeLibType((short)0x1010), Guid("000D0B0D-0000-0000-C000-000000000046"), InterfaceType((short)2)]
    public interface ECell
    {
        /// <summary>
        /// PreserveSig keeps a failing HRESULT from being turned into an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig), DispId(0x2800)]
        void CellChanged([In, MarshalAs(UnmanagedType.Interface)] Cell Cell);

        /// <summary>
        /// Calls match on DispId 0x3000, so reordering these methods does not change which one is
        /// invoked.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig), DispId(0x3000)]
        void FormulaChanged([In, MarshalAs(UnmanagedType.Interface)] Cell Cell);
    }

    /// <summary>
    /// Represents the COM interface ECharacters.
    /// </summary>
    [ComImport, TypeLibType((short)0x1010), Guid("000D0B0C-0000-0000-C000-000000000046"), InterfaceType((short)2)]
    public interface ECharacters
    {
        /// <summary>
        /// Shape arrives marshaled as a COM interface pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig), DispId(0x2080)]
        void TextChanged([In, MarshalAs(UnmanagedType.Interface)] Shape Shape);
    }
}
