using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace ActionEnumeration
{
    /// <summary>
    /// The browser of the cookie login form.
    /// </summary>
    public class WebBrowserEx : WebBrowser
    {
        /// <summary>
        /// On Windows, has the embedded browser render pages in the engine's current (IE11) mode
        /// for this program instead of the IE7 mode embedded browsers get by default.
        /// </summary>
        public void ApplyInternetOptions()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return;
            string exe = Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION"))
                key?.SetValue(exe, 11001, RegistryValueKind.DWord);
        }
    }
}
