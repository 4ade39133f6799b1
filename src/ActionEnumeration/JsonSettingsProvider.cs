using Newtonsoft.Json;

namespace ActionEnumeration
{
    /// <summary>
    /// The JSON serializer settings for the diagram data handed to the web server.
    /// </summary>
    internal sealed class JsonSettingsProvider
    {
        private static readonly JsonSettingsProvider instance = new JsonSettingsProvider();

        private JsonSettingsProvider()
        {
        }

        public static JsonSettingsProvider Instance
        {
            get { return instance; }
        }

        /// <summary>Settings for a diagram's display data: empty values are left out.</summary>
        public JsonSerializerSettings GetCreateDisplaySettingsObject()
        {
            return new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore
            };
        }
    }
}
