using System.Net;

namespace ActionEnumeration
{
    /// <summary>
    /// A sign-in form that hands over the server's cookies once the user has signed in.
    /// </summary>
    public interface ICookieSource
    {
        CookieCollection Cookies { get; }
    }
}
