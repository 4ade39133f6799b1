/*
 * Turns navigation events into an allow-or-suppress decision and a one-time redirect, using state
 * shared between the two public methods. The constructor fixes the server and redirect URIs, and
 * it may add a query parameter to the redirect. While Capture is set, ShouldSuppressNavigation
 * blocks everything. The first HandleNavigation call clears Capture and may call the supplied
 * navigate delegate. After that, only destinations under ServerUri that are not OAuth paths are
 * allowed.
 */
namespace ActionEnumeration
{
    using System;
    using System.Linq;
    using System.Windows.Forms;

    internal sealed class NavigationRedirector
    {
        public Uri ServerUri { get; private set; }
        public Uri Redirect { get; private set; }
        private Action<string> Navigate { get; set; }

        public NavigationRedirector(Uri serverUri, Uri redirectUri, Action<string> navigate)
        {
            if (serverUri == null || redirectUri == null)
                throw new ArgumentException(StringTable.GetResourceString(163766));

            ServerUri = serverUri;
            Redirect = redirectUri;
            // True when the redirect URI lies under the server URI; only then is the redirect
            // query adjusted and used in HandleNavigation.
            UsingLocalhost = serverUri.IsBaseOf(redirectUri);
            Navigate = navigate;

            if (UsingLocalhost)
            {
                UriBuilder builder = new UriBuilder(Redirect);
                // A parameter is added only when the lowercased query lacks the marker resource
                // string, so a redirect that already carries it keeps its query unchanged.
                if (builder.Query != null && !builder.Query.ToLower().Contains(StringTable.GetResourceString(163811)))
                {
                    string form_post = StringTable.GetResourceString(163826);
                    
                    // The getter includes the leading '?', so a length above 1 means real
                    // parameters exist; Substring(1) drops the '?' before the old query and the
                    // new parameter are joined with a separator.
                    if (builder.Query != null && builder.Query.Length > 1)
                        builder.Query = builder.Query.Substring(1) + StringTable.GetResourceString(35676) + form_post;
                    else
                        builder.Query = form_post;
                }

                // Outside this branch, Redirect stays exactly as passed in.
                Redirect = builder.Uri;
            }


        }

        private bool UsingLocalhost = false;

        /// <summary>
        /// Starts true, so every navigation is suppressed until HandleNavigation has run once.
        /// </summary>
        private bool Capture = true;

        /// <summary>
        /// Returns true if a navigation to the destination should be suppressed.  This happens when
        ///    (1) capturing is still active;
        ///    (2) the destination uri does not point to the server; or
        ///    (3) the destination uri points to an OAuth endpoint.
        /// </summary>
        /// <param name="destination"></param>
        /// <returns></returns>
        public bool ShouldSuppressNavigation(Uri destination)
        {
            System.Console.WriteLine(string.Format(StringTable.GetResourceString(162077), Capture, destination));

            if (Capture)
            {
                System.Console.WriteLine(StringTable.GetResourceString(162233));
                return true;
            }

            // The destination must sit under ServerUri by scheme, host and path prefix; any other
            // destination is blocked.
            if (!ServerUri.IsBaseOf(destination))
            {
                System.Console.WriteLine(string.Format(StringTable.GetResourceString(162445), destination, ServerUri));
                return true;
            }

            if (IsOAuthPath(destination.AbsolutePath))
            {   
                System.Console.WriteLine(StringTable.GetResourceString(162771) + destination.AbsolutePath + StringTable.GetResourceString(162868));
                return true;
            }

            return false;
        }

        private static bool IsOAuthPath(string p)
        {
            if (string.IsNullOrEmpty(p)) return false;
            // Trailing slashes are removed so "/x/" and "/x" match the same suffix; a path of only
            // "/" becomes empty and is not treated as OAuth.
            string tsp = p.TrimEnd('/');
            if (tsp.Length == 0) return false; // it was only slashes
            return  tsp.EndsWith(StringTable.GetResourceString(163006), StringComparison.OrdinalIgnoreCase)
                 || tsp.EndsWith(StringTable.GetResourceString(163035), StringComparison.OrdinalIgnoreCase)
                 || tsp.EndsWith(StringTable.GetResourceString(163080), StringComparison.OrdinalIgnoreCase)
                 ;
        }

        /// <summary>
        /// On the first navigation while capturing, stop capturing; if the destination is the
        /// expected start address, navigate to the redirect uri (when local) or the server uri.
        /// </summary>
        /// <param name="uri"></param>
        public void HandleNavigation(Uri uri)
        {
            System.Console.WriteLine(string.Format(StringTable.GetResourceString(163105), Capture, uri.ToString()));
            if (!Capture)
            {
                System.Console.WriteLine(string.Format(StringTable.GetResourceString(163241), Capture));
                return;
            }

            System.Console.WriteLine(StringTable.GetResourceString(163391));
            // Capture is cleared before the URI comparison, so even a first navigation that
            // doesn't match ends capturing without navigating.
            Capture = false;

            if (uri.ToString() == StringTable.GetResourceString(163531))
            {
                // When the redirect is not under the server, the navigation goes to the server URI
                // itself.
                Uri redir2 = (UsingLocalhost) ? Redirect : ServerUri;
                string uristr = redir2.ToString();
                System.Console.WriteLine(string.Format(StringTable.GetResourceString(163554), UsingLocalhost, uristr));
                Navigate(uristr);
            }
        }
    }
}
