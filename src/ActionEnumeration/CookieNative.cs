using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ActionEnumeration
{
    /// <summary>
    /// Reads the cookies the system browser control holds for an address, HttpOnly ones included (the sign-in
    /// cookies of the server). Where the browser's cookie store does not exist (not Windows), there are none.
    /// </summary>
    internal static class CookieNative
    {
        private const int INTERNET_COOKIE_HTTPONLY = 0x00002000;

        [DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool InternetGetCookieEx(string url, string cookieName, StringBuilder cookieData, ref int size, int flags, IntPtr reserved);

        /// <summary>The cookie header text for the address, or null when there is none.</summary>
        public static string GetCookie(string url)
        {
            try
            {
                int size = 0;
                if (!InternetGetCookieEx(url, null, null, ref size, INTERNET_COOKIE_HTTPONLY, IntPtr.Zero) || size <= 0)
                    return null;
                StringBuilder data = new StringBuilder(size);
                if (!InternetGetCookieEx(url, null, data, ref size, INTERNET_COOKIE_HTTPONLY, IntPtr.Zero))
                    return null;
                return data.ToString();
            }
            catch (DllNotFoundException) { return null; }
            catch (EntryPointNotFoundException) { return null; }
        }
    }
}
