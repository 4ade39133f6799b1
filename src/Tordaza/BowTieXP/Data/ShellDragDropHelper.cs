/*
 * Inspects drag-and-drop data and turns it into path or URL strings. The private checks test for
 * the FileDrop format or the "UniformResourceLocator" format, and the public predicates combine
 * them to decide whether a drag can be accepted. GetFileNamesFromDrop then extracts the names and
 * prefers the file list over the URL when both are present. File paths are passed through
 * WNetGetUniversalName to get their network form unless Shift is held.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System;

namespace Tordaza.BowTieXP.Data
{
    public class ShellDragDropHelper
    {
        /// <summary>
        /// Resolves a local path on a redirected drive to its network name, returning zero on
        /// success and a non-zero error code otherwise.
        /// </summary>
        [DllImport("mpr.dll", EntryPoint = "WNetGetUniversalName", CharSet = CharSet.Auto)]
        private static extern int WNetGetUniversalName(string lpLocalPath, int dwInfoLevel, IntPtr lpBuffer, ref int lpBufferSize);

        /// <summary>
        /// Mirrors the level-1 result buffer, whose first member is a pointer to the remote name
        /// string; PtrToStructure reads only that pointer from the start of the buffer.
        /// </summary>
        private struct UniversalNameInfo
        {
            [MarshalAs(UnmanagedType.LPTStr)]
            public string RemoteName;
        }

        /// <summary>
        /// Each of these format checks treats a null event or a null data object as no match rather
        /// than throwing.
        /// </summary>
        private static bool IsCFFileDrop(DragEventArgs e)
        {
            return (e == null) ? false : (e.Data == null) ? false : e.Data.GetDataPresent(DataFormats.FileDrop);
        }

        private static string[] CF_FileDrop(DragEventArgs e)
        {
            return (e == null) ? null : (e.Data == null) ? null : e.Data.GetData(DataFormats.FileDrop) as string[];
        }

        private static bool IsCFUrl(DragEventArgs e)
        {
            return (e == null) ? false : (e.Data == null) ? false : e.Data.GetDataPresent("UniformResourceLocator");
        }
        
        public static bool IsValidShellDrag(DragEventArgs e)
        {
            return IsCFFileDrop (e) || IsCFUrl (e);
        }

        /// <summary>
        /// Unlike IsLocalFileDrag, which accepts one or more files, this requires exactly one
        /// entry, so an empty list or a multi-file drop gives false.
        /// </summary>
        public static bool IsSingleLocalFileDrag(DragEventArgs e)
        {
            if (IsCFFileDrop (e))
            {
                string[] filenames = CF_FileDrop(e);
                if (filenames != null && filenames.Length == 1)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Have at least one file
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool IsLocalFileDrag(DragEventArgs e)
        {
            if (IsCFFileDrop (e))
            {
                string[] filenames = CF_FileDrop(e);
                if (filenames != null && filenames.Length >= 1)
                    return true;
            }

            return false;
        }


        // Check to see if the drag contains a valid shell object that can be shell
        // Executed once it's dropped
        public static bool IsValidSingleLocationShellDrag(DragEventArgs e)
        {
            // A URL drag counts as a single location whatever else it carries, while a file drop
            // counts only when it holds exactly one path.
            if (IsCFFileDrop (e))
            {
                string[] filenames = CF_FileDrop(e);
                if (filenames != null && filenames.Length == 1)
                    return true;
            }
            
            if (IsCFUrl(e))
                return true;

            return false;
        }

        public static string[] GetFileNamesFromDrop(DragEventArgs e)
        {
            // File drops are checked first, so data carrying both formats yields file paths, not
            // the URL. KeyState bit 4 is the Shift key, so holding Shift keeps paths exactly as
            // dropped.
            if (IsCFFileDrop (e))
                return GetFileDropCFNames(e, ((e.KeyState & 4) != 4)); // return true if the shift key is not pressed
            else if (IsCFUrl(e))
                return GetUrlCFNames(e);

            return null;
        }

        private static string[] GetFileDropCFNames(DragEventArgs e, bool universalPath)
        {
            // A missing list becomes an empty array, so callers get zero names rather than null;
            // the array is then rewritten in place.
            string[] filenames = CF_FileDrop(e) ?? new string[0];

            for (int index = 0; index < filenames.Length; ++index)
                filenames[index] = universalPath ? GetUniversalName (filenames[index]) : filenames[index];

            return filenames;
        }

        private static string[] GetUrlCFNames(DragEventArgs e)
        {
            string[] filenames = new string[0];

            try
            {
                Stream file = e.Data.GetData("UniformResourceLocator") as Stream;
                if (file == null) return filenames;

                using(file)
                {
                    // Only the first 512 bytes are read, and each byte is widened to one char up
                    // to the first zero byte, so the URL is treated as single-byte,
                    // null-terminated text.
                    byte[] buffer = new byte[512];
                    file.Read(buffer, 0, 512);

                    file.Close();

                    StringBuilder fileUri = new StringBuilder();

                    for (int index = 0; buffer[index] != 0 ; index++)
                        fileUri.Append((char)buffer[index]);

                    filenames = new string[] { fileUri.ToString() };
                }
            }
            catch (Exception err)
            {
                // Any failure is written to the console and the empty array is returned, because
                // the result array is assigned only after the whole URL has been read.
                System.Console.WriteLine (err.ToString ());
            }

            return filenames;
        }

        /// <summary> look up UNC name assuming the drive mapped to a remote share </summary>
        /// <param name="input">path to process</param>
        /// <returns>potentially corrected path</returns>
        public static string GetUniversalName(string input)
        {
            // 4096 bytes are allocated for the result, which holds the structure and the string it
            // points to; the size is passed by reference so the API can update it.
            int dwTarg = 4096;

            IntPtr ptr = Marshal.AllocHGlobal(dwTarg);

            string ret = input;

            try
            {
                int rtn = WNetGetUniversalName(input, 1, ptr, ref dwTarg);

                // On any non-zero result the input is returned unchanged, so a path the API cannot
                // resolve passes through as given.
                if (rtn == 0)
                    ret = ((UniversalNameInfo)Marshal.PtrToStructure(ptr, typeof(UniversalNameInfo))).RemoteName;
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine("Caught exception running WNetGetUniversalName(..): {0}", ex.ToString());
            }
            finally
            {
                // Freeing in finally releases the buffer even when the call or the marshaling
                // throws.
                Marshal.FreeHGlobal(ptr);
            }

            return ret;
        }
    }
}
