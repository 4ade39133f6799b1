using System;
using System.ComponentModel;
using System.Windows.Forms;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// Browser sign-in that captures the server cookies
    /// </summary>
    public sealed class CookieLoginForm : Form, ICookieSource
    {
        private WebBrowserEx webBrowser;
        private NavigationRedirector redirector;
        private System.Net.CookieCollection cookies;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel statusLabel;

        /// <summary>
        /// Initialize Form
        /// </summary>
        /// <param name="baseUrl">Server Path</param>
        /// <param name="redirectUrl">Redirect Path</param>
        public CookieLoginForm(Uri baseUrl, Uri redirectUrl)
        {
            // DPI patching runs first, before any control exists or any resource layout is
            // applied.
            Tordaza.Windows.Forms.DpiTools.PatchDpi(this);

            // The redirector must exist before the browser. The first navigation raises events
            // that use it, and cookie reading takes the server address from it.
            redirector = new NavigationRedirector(baseUrl, redirectUrl, NavigateTo);

            // This creates statusStrip and statusLabel, which InitializeBrowser and AdjustDpi both
            // touch, so it has to run before them.
            InitializeResources();

            // Authority plus path drops the scheme, query and fragment, and keeps a non-default
            // port.
            this.Text = baseUrl.Authority + baseUrl.AbsolutePath;

            InitializeBrowser();

            // OnDpiChanged fires only on a change, so the icon and status image are set once here
            // at the starting DPI.
            AdjustDpi(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

        /// <summary>
        /// When Dpi Changed
        /// </summary>
        /// <param name="e">Args</param>
#if !MONO
        protected override void OnDpiChanged(DpiChangedEventArgs e)
        {
            base.OnDpiChanged(e);
            AdjustDpi(e.DeviceDpiOld, e.DeviceDpiNew);
        }
#endif

        /// <summary>
        /// Adjust Dpi
        /// </summary>
        /// <param name="oldDpi"></param>
        /// <param name="newDpi"></param>
        private void AdjustDpi(int oldDpi, int newDpi)
        {
            Tordaza.Windows.Forms.DpiTools.FixFormIcon(this, 32);

            statusLabel.Image = Tordaza.Windows.Forms.DpiTools
                    .ImageFromSvg(StringTable.GetResourceString(163851), this.From96Dpi(16));
        }

        /// <summary>
        /// Initialize Browser
        /// </summary>
        private void InitializeBrowser()
        {
            this.SuspendLayout();

            //
            // WebBrowser
            //
            webBrowser = new WebBrowserEx();
            webBrowser.Location = new System.Drawing.Point(0, 0);
            webBrowser.ScriptErrorsSuppressed = false;
            webBrowser.Dock = DockStyle.Fill;
            webBrowser.Name = StringTable.GetResourceString(163882);
            // The handlers get the field webBrowser rather than the event's sender.
            webBrowser.Navigated += (sender, e) => WhenWebBrowserNavigated(webBrowser, e);
            webBrowser.DocumentCompleted += (sender, e) => WhenWebBrowserDocumentCompleted(webBrowser, e);
            this.Controls.Add(webBrowser);

            Console.WriteLine(StringTable.GetResourceString(166270));

            // Options are applied before the first Navigate so that they cover the first request.
            webBrowser.ApplyInternetOptions();
            webBrowser.Navigate(StringTable.GetResourceString(163531));

            this.ResumeLayout(false);

            //
            // Event
            //
            this.Load += (sender, e) => WhenLoad();

            // Close() in the navigated handler raises this, so settings are saved on both success
            // and failure.
            this.FormClosing += (sender, e) => WhenClosing();

            //
            // Status
            //
            statusStrip.Visible = false;
            // The status strip is the warning that certificate checks are off and shows only in
            // that case.
            if (Tordaza.BowTieXP.Config.Inst.BowTieServer_IgnoreCertificateErrors)
                statusStrip.Visible = true;
        }

        /// <summary>
        /// When Redirect
        /// </summary>
        /// <param name="redirectPath">Redirect Path</param>
        private void NavigateTo(string redirectPath)
        {
            webBrowser.Navigate(redirectPath);
        }

        /// <summary>
        /// When Navigated
        /// </summary>
        private void WhenWebBrowserNavigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            Console.WriteLine(StringTable.GetResourceString(166339));

            // Navigations the redirector claims are ignored. The first one it does not claim ends
            // the dialog, whatever the cookie outcome.
            if (redirector.ShouldSuppressNavigation(e.Url))
                return;

            // On failure Cookies stays null and the result is Cancel.
            cookies = ReadServerCookies();
            if (cookies != null)
            {
                Console.WriteLine(StringTable.GetResourceString(166414));
                DialogResult = DialogResult.OK;
            }
            else
            {
                Console.WriteLine(StringTable.GetResourceString(166654));
                DialogResult = DialogResult.Cancel;
            }

            Console.WriteLine(StringTable.GetResourceString(166914));

            // DialogResult alone ends only a modal ShowDialog. Close() also ends a form shown with
            // Show.
            Close();
        }

        /// <summary>
        /// Document Load Complete
        /// </summary>
        private void WhenWebBrowserDocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            Console.WriteLine(StringTable.GetResourceString(167033));

            // The redirector may respond here by calling NavigateTo.
            redirector.HandleNavigation(e.Url);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing">Whether Managed Dispose</param>
        protected override void Dispose(bool disposing)
        {
            // Load and Save settings use ?. on redirector, so they do nothing once it is cleared.
            redirector = null;

            if (disposing)
            {
                webBrowser.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Cookie After Closing
        /// </summary>
        public System.Net.CookieCollection Cookies => cookies;

        /// <summary>
        /// Read the server cookies
        /// </summary>
        /// <returns></returns>
        private System.Net.CookieCollection ReadServerCookies()
        {
            var baseUrl = redirector.ServerUri;
            string s1 = baseUrl.ToString();

            string s2 = CookieNative.GetCookie(s1);

            // A null or empty cookie string counts as a failed sign-in.
            if (string.IsNullOrEmpty(s2))
                return null;

            // Both tokens map to the same replacement before the text reaches SetCookies.
            // SetCookies throws CookieException on input it cannot parse.
            s2 = s2.Replace(StringTable.GetResourceString(167124), StringTable.GetResourceString(155166))
                   .Replace(StringTable.GetResourceString(90036), StringTable.GetResourceString(155166));

            // The URI is logged, but the cookie values are masked.
            Console.WriteLine(StringTable.GetResourceString(167129), s1, "***");

            var cookieContainer = new System.Net.CookieContainer();
            cookieContainer.SetCookies(baseUrl, s2);

            // GetCookies never returns null, so once parsing succeeds the sign-in is reported as
            // OK.
            return cookieContainer.GetCookies(baseUrl);
        }

        /// <summary>
        /// Load
        /// </summary>
        private void WhenLoad()
        {
            LoadRedirectSettings();
        }

        /// <summary>
        /// Closing
        /// </summary>
        private void WhenClosing()
        {
            SaveRedirectSettings();
        }

        /// <summary>
        /// Load Settings for the Redirect
        /// </summary>
        private void LoadRedirectSettings()
        {
            var redirectUrl = redirector?.Redirect;
            if (redirectUrl == null)
                return;

            // The key is a fixed prefix plus the return address, so each return address keeps its
            // own window settings.
            string redirectPath = StringTable.GetResourceString(164622) + redirectUrl.ToString();

            Tordaza.BowTieXP.Config.Inst.LoadSettings(this, redirectPath);
        }

        /// <summary>
        /// Save Settings for the Redirect
        /// </summary>
        private void SaveRedirectSettings()
        {
            var redirectUrl = redirector?.Redirect;
            if (redirectUrl == null)
                return;

            // This must build the same key as LoadRedirectSettings, or saved settings are never
            // found again.
            string redirectPath = StringTable.GetResourceString(164622) + redirectUrl.ToString();

            Tordaza.BowTieXP.Config.Inst.SaveSettings(this, redirectPath);
        }

        /// <summary>
        /// Initialize Resource
        /// </summary>
        private void InitializeResources()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CookieLoginForm));

            //
            // StatusStrip
            //
            statusStrip = new System.Windows.Forms.StatusStrip();
            statusLabel = new System.Windows.Forms.ToolStripStatusLabel();

            statusStrip.SuspendLayout();

            this.SuspendLayout();

            //
            // statusStrip
            //
            statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.statusLabel});
            resources.ApplyResources(statusStrip, StringTable.GetResourceString(157242));
            statusStrip.Name = StringTable.GetResourceString(157242);

            //
            // statusLabel
            //
            resources.ApplyResources(statusLabel, StringTable.GetResourceString(164655));
            statusLabel.Name = StringTable.GetResourceString(164655);
            statusLabel.Tag = StringTable.GetResourceString(164698);

            //
            // Form
            //
            resources.ApplyResources(this, StringTable.GetResourceString(1508));
            // AutoScaleMode is set after ApplyResources so that resource values do not override
            // it.
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(statusStrip);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = StringTable.GetResourceString(164737);
            this.Tag = StringTable.GetResourceString(38602);

            statusStrip.ResumeLayout(false);
            statusStrip.PerformLayout();

            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
