/*
 * Lets managed code call the Windows shell's SHChangeNotify to report changes to files, folders,
 * drives or associations, with the two enums giving the event codes and how the item pointers are
 * read.
 */
namespace ActionEnumeration {
    using System;
    using System.Reflection.Emit;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.Versioning;
    using System.Security;
    using System.Security.Principal;
    using System.Web;
    using System.Windows.Forms;
    using Microsoft.Win32;

    /// <summary>
    /// The item1 and item2 arguments are passed as raw pointers, so whatever they point to must
    /// stay valid for the whole call.
    /// </summary>
    internal sealed class ShellNotifier {
        // Methods
        [DllImport("shell32.dll", EntryPoint = "SHChangeNotify")]
        public extern static void SHChangeNotify(ShellNotifier.ShellChangeEvents eventId, ShellNotifier.ShellChangeFlags flags, IntPtr item1, IntPtr item2);

        // Nested Types
        [Flags]
        public enum ShellChangeEvents {
            // Fields
            AllEvents = 0x7fffffff,
            /// <summary>
            /// Each event is a single bit, so several can be OR'd into one eventId, and AllEvents
            /// sets every bit through 0x40000000.
            /// </summary>
            AssociationChanged = 0x8000000,
            Attributes = 0x800,
            Create = 2,
            Delete = 4,
            DriveAdd = 0x100,
            DriveAddGui = 0x10000,
            DriveRemoved = 0x80,
            ExtendedEvent = 0x4000000,
            FreeSpace = 0x40000,
            MediaInserted = 0x20,
            MediaRemoved = 0x40,
            ItemAdded = 8,
            NetworkShare = 0x200,
            NetworkUnshare = 0x400,
            RenameFolder = 0x20000,
            RenameItem = 1,
            ServerDisconnect = 0x4000,
            UpdateItem = 0x2000,
            UpdateDir = 0x1000,
            UpdateImage = 0x8000
        }

        [Flags]
        public enum ShellChangeFlags {
            // Fields
            Dword = 3,
            /// <summary>
            /// The low values are type codes, not independent bits (PathAnsi | PrinterAnsi equals
            /// Dword), so pick one; FlushAsync or FlushNoWait is OR'd onto it, e.g. PathUnicode |
            /// FlushAsync gives 0x1005.
            /// </summary>
            IdList = 0,
            PathAnsi = 1,
            PathUnicode = 5,
            PrinterAnsi = 2,
            PrinterUnicode = 6,
            FlushAsync = 0x1000,
            FlushNoWait = 0x2000
        }
    }
}
