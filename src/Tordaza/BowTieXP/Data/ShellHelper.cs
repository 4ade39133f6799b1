/*
 * Opens a document or URL with the shell's default handler and, when no usable file association
 * exists, falls back to the Windows "Open With" dialog. ShellExecuteWithFallBackToOpenWith calls
 * ShellExecute, maps its numeric result through ShellExecuteError, and routes association failures
 * to RunOpenAs. RunOpenAs issues the "openas" verb through ShellExecuteEx, using a
 * ShellExecuteInfo built by CreateOpenAsInfo. Failures from either call are raised as exceptions
 * and caught at the top, where they are shown in a localized error message box and not rethrown.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    public class ShellHelper
    {
        /// <summary>
        /// Numeric results of ShellExecute. A successful call returns a value above 32, which has
        /// no name here and casts to an unnamed member.
        /// </summary>
        private enum ShellExecuteError
        {
            NoError = 0,
            FileNotFound = 2,
            PathNotFound = 3,
            AccessDenied = 5,
            OutOfMemory = 8,
            DllNotFound = 32,
            SharingViolation = 26,
            AssocIncomplete = 27,
            DdeTimeout = 28,
            DdeFail = 29,
            DdeBusy = 30,
            NoAssoc = 31,
        }

        /// <summary>
        /// Values for the nShowCmd argument, where several names are aliases sharing a value; for
        /// example, Normal and ShowNormal are both 1.
        /// </summary>
        private enum ShowWindowCommand
        {
            Hide = 0,
            ShowNormal = 1,
            Normal = 1,
            ShowMinimized = 2,
            ShowMaximized = 3,
            Maximize = 3,
            ShowNoActivate = 4,
            Show = 5,
            Minimize = 6,
            ShowMinNoActive = 7,
            ShowCurrentNoActivate = 8,
            Restore = 9,
            ShowDefault = 10,
            ForceMinimize = 11,
            ForceMinimizeAlt = 11,
        }

        // shellapi.h
        [Flags]
        //This is based on the SHELLEXECUTEINFO.fMask from ShellAPI.h
        private enum ShellExecuteMask
        {
            /// <summary>
            /// Bits for the Mask field. Multi-bit values include smaller ones: ClassKey (0x3)
            /// contains ClassName (0x1), and InvokeIdList (0xc) contains IdList (0x4).
            /// </summary>
            ClassName       = 0x00000001,
            ClassKey        = 0x00000003,
            IdList          = 0x00000004,
            InvokeIdList    = 0x0000000c,
            Icon            = 0x00000010,
            HotKey          = 0x00000020,
            NoCloseProcess  = 0x00000040,
            ConnectNetDrive = 0x00000080,
            FlagDdeWait     = 0x00000100,
            DoEnvSubst      = 0x00000200,
            NoUi            = 0x00000400,
            Unicode         = 0x00004000,
            NoConsole       = 0x00008000,
            AsyncOk         = 0x00100000,
            NoQueryClass    = 0x00200000,
        }

        /// <summary>
        /// SetLastError lets RunOpenAs read the failure code through Marshal.GetLastWin32Error
        /// after a false return.
        /// </summary>
        [DllImport("shell32.dll", SetLastError=true)]
        private static extern bool ShellExecuteEx(ref ShellExecuteInfo lpExecInfo);

        /// <summary>
        /// Declared to return ShellExecuteError so the HINSTANCE result compares directly against
        /// the enum members.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "ShellExecute", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern ShellExecuteError ShellExecute(IntPtr hwnd, String lpOperation, String lpFile, String lpParameters, String lpDirectory, ShowWindowCommand nShowCmd);

        /// <summary>
        /// Gives readable text for four common codes. Any other value falls back to the enum name,
        /// or to its number when unnamed, so 31 gives "NoAssoc".
        /// </summary>
        private static string ShellExecuteErrorString(ShellExecuteError errorValue)
        {
            switch(errorValue)
            {
                case ShellExecuteError.FileNotFound:
                    return "Cannot find the file.";
                case ShellExecuteError.PathNotFound:
                    return "Cannot find the path.";
                case ShellExecuteError.AccessDenied:
                    return "Access to the file or path was denied.";
                case ShellExecuteError.SharingViolation:
                    return "A Sharing violation occurred. Is the file already open?";
                default:
                    return errorValue.ToString();
            }
        }

        public static void ShellExecuteWithFallBackToOpenWith(string filename)
        {
            try
            {
                // A null operation uses the file's default verb, and no owner window is given.
                ShellExecuteError result = ShellExecute(IntPtr.Zero, null, filename, null, null, ShowWindowCommand.ShowNormal);
                // No association (31) or an incomplete one (27) opens the Open With dialog instead
                // of failing. Any other value below 32 becomes an exception, so 2 throws "Cannot
                // find the file.", while results of 32 and above are treated as a launch.
                if((ShellExecuteError.NoAssoc == result) || (ShellExecuteError.AssocIncomplete == result)) 
                {
                    RunOpenAs(filename);
                }
                else if(((int)result) < 32) {
                    throw new ApplicationException(ShellExecuteErrorString(result));
                }
            }
            catch (System.ComponentModel.Win32Exception win32Ex)
            {
                // Win32 errors raised by RunOpenAs are reported with the system message under the
                // localized heading.
                string errMessage = string.Format(LocalizedStrings.CannotOpenTheDocument + "\r\n{0}", win32Ex.Message);

                DialogResult Answer = MessageBox.Show(errMessage, (LocalizedStrings.ErrorOpeningDocument), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (ApplicationException appEx)
            {
                string errMessage = string.Format(LocalizedStrings.CannotOpenTheDocument + "\r\n{0}", appEx.Message);

                DialogResult Answer = MessageBox.Show(errMessage, (LocalizedStrings.ErrorOpeningDocument), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch(Exception ex) 
            {
                // A null filename is shown as empty text so the format call still gets its second
                // argument.
                string msg = filename == null ? "" : filename;
                    
                string errMessage = string.Format(LocalizedStrings.CannotOpenTheDocument + "\r\n{0}\r\n{1}", ex.Message, msg);

                MessageBox.Show(errMessage, (LocalizedStrings.ErrorOpeningDocument), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private static void RunOpenAs(string documentPath)
        {
            ShellExecuteError shellExecuteResult;

            // URIs return without showing any dialog, so a web address with no handler ends
            // without a message.
            if(documentPath.StartsWith("http://") || documentPath.StartsWith("https://")) {
                // The 'open as' code is disabled for URIs.
                return;
            }
            else {        
                ShellExecuteInfo info = ShellExecuteInfo.CreateOpenAsInfo(@"openas", documentPath);

                // On failure a positive last-error code takes precedence; otherwise the code is
                // read from InstApp and reported through the same error strings as ShellExecute.
                if(!ShellExecuteEx(ref info)) {
                    int lastWin32Error = Marshal.GetLastWin32Error();

                    if(lastWin32Error > 0) {
                        throw new System.ComponentModel.Win32Exception(lastWin32Error);
                    }

                    shellExecuteResult = (ShellExecuteError)info.InstApp.ToInt32();

                    throw new ApplicationException(ShellExecuteErrorString(shellExecuteResult));
                }
            }
        }
        
        /// <summary>
        /// Managed copy of SHELLEXECUTEINFO that is marshaled sequentially by reference, so the
        /// field order must match the native layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
        private struct ShellExecuteInfo
        {
            public int CbSize;
            public ShellExecuteMask Mask;
            public IntPtr Hwnd;
            [MarshalAs(UnmanagedType.LPStr)]
            public string Verb;
            [MarshalAs(UnmanagedType.LPStr)]
            public string File;
            [MarshalAs(UnmanagedType.LPStr)]
            public string Parameters;
            [MarshalAs(UnmanagedType.LPStr)]
            public string Directory;
            public ShowWindowCommand Show;
            public IntPtr InstApp;

            // optional members
            public IntPtr IdList;
            [MarshalAs(UnmanagedType.LPStr)]
            public string     Class;
            public IntPtr ClassKey;
            public Int32 HotKey;
            public IntPtr Icon;
            public IntPtr Process;

            /// <summary>
            /// Fills only the size, show mode, verb and file. The mask, window handle and optional
            /// members stay zero or null, and CbSize must equal the marshaled size of the whole
            /// struct.
            /// </summary>
            public static ShellExecuteInfo CreateOpenAsInfo(string verb, string file)
            {
                return new ShellExecuteInfo
                {
                    CbSize = Marshal.SizeOf(typeof(ShellExecuteInfo)),
                    Show = ShowWindowCommand.ShowNormal,
                    Verb = verb,
                    File = file
                };
            }
        }
    }
}
