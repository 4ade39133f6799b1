// Stand-in for posting an error report to the maker's support server. It sends nothing and
// opens no connection: every report counts as not delivered.
namespace ActionEnumeration
{
    internal static class ServerVerifier
    {
        /// <summary>
        /// Would post the report and check the server's answer. Sends nothing; returns false
        /// (not delivered).
        /// </summary>
        public static bool PostAndVerify(string requestData)
        {
            return false;
        }
    }
}
