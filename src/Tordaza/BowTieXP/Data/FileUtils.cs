using System.IO;
using System.Threading;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// File helpers for saving.
    /// </summary>
    public static class FileUtils
    {
        /// <summary>
        /// Replaces dest by source: dest is deleted when it exists, then source is moved to dest.
        /// With a mutex, both steps run while holding it.
        /// </summary>
        public static void SafeDeleteDestAndMoveToDest(string source, string dest, Mutex mutex = null)
        {
            if (mutex != null)
                mutex.WaitOne();
            try
            {
                if (File.Exists(dest))
                    File.Delete(dest);
                File.Move(source, dest);
            }
            finally
            {
                if (mutex != null)
                    mutex.ReleaseMutex();
            }
        }
    }
}
