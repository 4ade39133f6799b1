/*
 * Gives a Windows Forms process a console for text output, either by joining the console of the
 * process that started it or by creating a new one, and can free it again. Each path then calls
 * RedirectStandardStreams, which rebinds Console.Out and Console.Error to the current standard
 * output.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;

namespace ActionEnumeration
{
    internal sealed class ConsoleHost
    {
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "AllocConsole", SetLastError = true)]
        private static extern bool AllocConsole();
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "FreeConsole")]
        private static extern bool FreeConsole();
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "AttachConsole")]
        private static extern bool AttachConsole(int processId);

        public ConsoleHost()
        {
        }

        public static void AttachParentConsole()
        {
            try
            {
                // -1 asks Windows for the parent process's console; the result is ignored and any
                // exception swallowed, so a program started without a console carries on.
                AttachConsole(-1);
                RedirectStandardStreams();
            }
            catch
            {
            }
        }

        public static void AllocateConsole()
        {
            if (!AllocConsole())
                throw new System.Exception(StringTable.GetResourceString(55226));
            RedirectStandardStreams();
        }

        public static void ReleaseConsole()
        {
            if (!FreeConsole())
                throw new System.Exception(StringTable.GetResourceString(55269));
            RedirectStandardStreams();
        }

        static void RedirectStandardStreams()
        {
            // Out and Error share one UTF-8 writer with AutoFlush on, so each write reaches the
            // console at once and error text goes to standard output.
            Stream output = Console.OpenStandardOutput();
            StreamWriter writer = new StreamWriter(output, System.Text.Encoding.UTF8);
            writer.AutoFlush = true;
            Console.SetOut(writer);
            Console.SetError(writer);
        }
    }
}
