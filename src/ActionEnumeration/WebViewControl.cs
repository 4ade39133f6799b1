// Stand-in for the embedded browser control (a web view with its own runtime, loaded from the path the settings
// name in InstalledWebViewLoaderPath) that WebViewForm hosts for the server sign-in. No such runtime runs under
// Mono: the control is an empty panel whose core web view is never created (CoreWebView stays null), so
// WebViewForm.CanUseWebView answers false and the form's browser code is never reached. Only the members
// WebViewForm names are here.
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ActionEnumeration
{
    internal sealed class WebViewControl : Control
    {
        /// <summary>The running browser core; none without a web view runtime.</summary>
        public SaveAsDialogHost CoreWebView { get; private set; }
    }

    /// <summary>The browser core of a web view: navigation, current address and cookie store.</summary>
    internal sealed class SaveAsDialogHost
    {
        private SaveAsDialogHost() { }

        public string Source { get; private set; }
        public CookieStore CookieManager { get; private set; }

        public void Navigate(string url) { Source = url; }

        internal sealed class CookieStore
        {
            public Task<List<CookieDescriptor>> GetCookiesAsync(string url) { return Task.FromResult(new List<CookieDescriptor>()); }
        }
    }

    /// <summary>A cookie as the web view reports it.</summary>
    internal sealed class CookieDescriptor
    {
        private readonly Cookie cookie;

        public CookieDescriptor(Cookie cookie) { this.cookie = cookie; }

        public Cookie ToSystemNetCookie() { return cookie; }
    }

    /// <summary>A set-cookie header offered with a web response.</summary>
    internal sealed class CookieHeader
    {
    }

    /// <summary>Starts the web view runtime from the loader path and reports when its process has ended.</summary>
    internal sealed class WebViewLoader
    {
        private static string loaderPath;

        public static void SetLoaderPath(string path) { loaderPath = path; }

        public event EventHandler<CompletionEventArgs> Completed;
    }

    internal sealed class CompletionEventArgs : EventArgs
    {
    }

    internal sealed class NavigationRequestEventArgs : EventArgs
    {
        public Uri Uri { get; set; }
    }

    internal enum CertificateErrorAction { Default, AlwaysAllow, Cancel }

    internal sealed class CertificateErrorEventArgs : EventArgs
    {
        public CertificateErrorAction Action { get; set; }
    }

    internal sealed class WebResourceResponseEventArgs : EventArgs
    {
        public IReadOnlyList<CookieHeader> AvailableHeaders { get; set; }
        public CookieHeader SelectedHeader { get; set; }
        public bool Handled { get; set; }
    }
}
