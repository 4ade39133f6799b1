using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// How the open case file was asked for: the open request read from the command line, the
    /// load token it carried and whether it asked for a read-only open.
    /// </summary>
    internal static class SessionState
    {
        /// <summary>The decoded load token of the last download, or null.</summary>
        public static string LoadToken;

        /// <summary>The last open request asked for the file read-only.</summary>
        public static bool ReadOnlyOpen;

        /// <summary>
        /// Splits an open request into what to open and its parameters. A request is a URL or a
        /// file path, optionally followed by "?name=value&amp;..." parameters. A path that is no
        /// file on disk, or a string that is no valid URI, is refused.
        /// </summary>
        public static bool TryParseOpenRequest(IWin32Window owner, string request, out object target, out Dictionary<string, string> parameters)
        {
            target = null;
            parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (string.IsNullOrWhiteSpace(request)) return false;

            string location = request.Trim();
            if (File.Exists(location))
            {
                target = new Uri(Path.GetFullPath(location)).AbsoluteUri;
                return true;
            }

            int query = location.IndexOf('?');
            if (query >= 0)
            {
                foreach (string pair in location.Substring(query + 1).Split('&'))
                {
                    if (pair.Length == 0) continue;
                    int eq = pair.IndexOf('=');
                    string name = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
                    parameters[name] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
                }
                location = location.Substring(0, query);
            }

            if (File.Exists(location)) location = Path.GetFullPath(location);
            Uri uri;
            if (!Uri.TryCreate(location, UriKind.Absolute, out uri)) return false;
            if (uri.IsFile && !File.Exists(uri.LocalPath)) return false;
            target = uri.AbsoluteUri;
            return true;
        }
    }
}
