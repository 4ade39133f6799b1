using System;
using System.IO;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// The lock on a case file: a file beside it that names the user and machine editing it
    /// and since when.
    /// </summary>
    public class LockFile
    {
        /// <summary>
        /// Reads the lock on the case file; a lock file that is missing or unreadable leaves
        /// DateTime at MinValue, which the callers show as an unknown user.
        /// </summary>
        public LockFile(string filename)
        {
            Filename = filename;
            try
            {
                string[] lines = File.ReadAllLines(LockFileNameFor(filename));
                UserName = lines[0];
                MachineName = lines[1];
                DateTime = new DateTime(long.Parse(lines[2]), DateTimeKind.Utc);
            }
            catch (Exception)
            {
                DateTime = DateTime.MinValue;
            }
        }

        public string Filename { get; }
        public string UserName { get; }
        public string MachineName { get; }
        public DateTime DateTime { get; }

        /// <summary>
        /// Whether this session holds the lock, so ReleaseLock may remove it.
        /// </summary>
        public bool HaveLock { get; private set; }

        public static string LockFileNameFor(string filename)
        {
            return filename + ".lock";
        }

        public void ReleaseLock()
        {
            if (!HaveLock) return;
            File.Delete(LockFileNameFor(Filename));
            HaveLock = false;
        }
    }
}
