using System.Diagnostics;
using System.Reflection;

namespace ActionEnumeration
{
    /// <summary>The build of the running program, for the about boxes.</summary>
    internal static class ProductInfo
    {
        /// <summary>"Build" and the file version of the program.</summary>
        public static string BuildInfo
        {
            get { return "Build " + FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion; }
        }
    }
}
