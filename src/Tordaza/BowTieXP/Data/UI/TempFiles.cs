using System;
using System.IO;

namespace Tordaza.BowTieXP.Data.UI
{
    /// <summary>
    /// Files the program writes for the moment (reports, exports, extracted plugins) go in one
    /// folder of its own under the user's temp folder.
    /// </summary>
    public static class TempFiles
    {
        public static string GetApplicationTempFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), System.Windows.Forms.Application.ProductName);
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// A new, unused path in the program's temp folder; the caller adds the extension.
        /// </summary>
        public static string GetTempFilenameWithoutExtension()
        {
            return Path.Combine(GetApplicationTempFolder(), Guid.NewGuid().ToString("N"));
        }
    }
}
