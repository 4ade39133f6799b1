// Stand-in for the usage statistics that the program sends to its maker. It sends nothing,
// stores nothing and never opens a connection: every call returns at once.
namespace ActionEnumeration
{
    internal sealed class Analytics
    {
        public static Analytics Instance { get; } = new Analytics();

        private Analytics()
        {
        }

        /// <summary>
        /// Would report that the user did an action (category, action). Sends nothing.
        /// </summary>
        public void TrackEvent(string category, string action)
        {
        }

        /// <summary>
        /// Would count one more use of a piece of code and report the count. Sends nothing.
        /// </summary>
        public void IncrementAndPostCodeMetricCount(string category, string metric)
        {
        }
    }
}
