using System.Runtime.InteropServices;

namespace ActionEnumeration
{
    /// <summary>
    /// One item of IBatchEnumerator.ReadItems, marshaled as an array element: a command's id and
    /// the flags of its state.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ScriptCommandInfo
    {
        public uint CommandId;
        public uint Flags;
    }
}
