/*
 * Declares COM interop interfaces that call native objects straight through their vtables, plus
 * two bit-flag enums. Every interface method uses PreserveSig, so the caller gets the native
 * HRESULT back as an int instead of an exception, and has to check it before using any out value.
 * BindToObject and ObtainInterface hand back raw IntPtr values that the caller must turn into
 * usable objects.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace ActionEnumeration
{
    /// <summary>
    /// The interface derives only from IUnknown, so these four methods must stay in exactly this
    /// order: moving one shifts its vtable slot and calls the wrong native method.
    /// </summary>
    [ComImport]
    [Guid("00020400-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IComDispatch
    {
        [PreserveSig]
        int GetTypeInfoCount(out int count);

        [PreserveSig]
        int GetTypeInfo([MarshalAs(UnmanagedType.U4)] int typeInfoIndex, [MarshalAs(UnmanagedType.U4)] int lcid, out ITypeInfo typeInfo);

        [PreserveSig]
        int GetIdsOfNames(ref Guid riid, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] names, int nameCount, int lcid, [MarshalAs(UnmanagedType.LPArray)] int[] dispIds);

        /// <summary>
        /// Arguments travel in DISPPARAMS. When the returned code signals failure, EXCEPINFO and
        /// argumentError describe the error, so result is meaningful only on success.
        /// </summary>
        [PreserveSig]
        int Invoke(int dispId, ref Guid riid, uint lcid, ushort flags, ref System.Runtime.InteropServices.ComTypes.DISPPARAMS parameters, out object result, ref System.Runtime.InteropServices.ComTypes.EXCEPINFO exceptionInfo, out uint argumentError);
    }

    /// <summary>
    /// Each named value is a single distinct bit, so options combine with bitwise OR. For example,
    /// Value1 | Value8 gives 0x0009.
    /// </summary>
    [Flags]
    public enum ComponentOptions : int
    {
        None = 0x0000,
        Value1 = 0x0001,
        Value2 = 0x0002,
        Value4 = 0x0004,
        Value8 = 0x0008,
        Value16 = 0x0010,
        Value32 = 0x0020,
        Value64 = 0x0040,
        Value128 = 0x0080,
        Value256 = 0x0100,
        Value512 = 0x0200,
        Value1024 = 0x0400,
        Value2048 = 0x0800,
        Value4096 = 0x1000
    }

    [ComImport]
    [Guid("79eac9d7-bafa-11ce-8c82-00aa004ba90b")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IServiceLocator
    {
        /// <summary>
        /// Because pointer is passed in both directions, it should hold a defined value before the
        /// call and be read only after a success code.
        /// </summary>
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.I4)]
        int ObtainInterface([In] ref Guid interfaceId, [In, Out] ref IntPtr pointer);

        [PreserveSig]
        int SetOptions([In, MarshalAs(UnmanagedType.U4)] uint options);
    }

    [ComImport]
    [Guid("6D5140C1-7436-11CE-8034-00AA006009FA")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IObjectBinder
    {
        /// <summary>
        /// The result comes back untyped, so the caller converts it, for example with
        /// Marshal.GetObjectForIUnknown, after checking the return code.
        /// </summary>
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.I4)]
        int BindToObject([In] ref Guid serviceId, [In] ref Guid interfaceId, out IntPtr result);
    }
}

namespace Tordaza.BowTieXP.Notifications
{
    [Flags]
    internal enum ResultFlags : int
    {
        /// <summary>
        /// All is -1, which sets every bit in two's complement, so it covers any combination.
        /// Flag1And2 is 0x0003, which is Flag1 plus the 0x0002 bit that has no name of its own.
        /// </summary>
        All = -1,
        None = 0x0000,
        Flag1 = 0x0001,
        Flag1And2 = 0x0003,
        Flag4 = 0x0004,
        Flag8 = 0x0008,
        Flag16 = 0x0010,
        Flag32 = 0x0020,
        Flag64 = 0x0040,
        Flag128 = 0x0080,
        Flag256 = 0x0100,
        Flag512 = 0x0200,
        Flag1024 = 0x0400,
        Flag2048 = 0x0800,
        Flag4096 = 0x1000,
        Flag8192 = 0x2000
    }
}
