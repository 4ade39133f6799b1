namespace ActionEnumeration
{
    /// <summary>
    /// Cleans texts that go into the diagram data sent to the web view.
    /// </summary>
    internal static class TextSanitizer
    {
        /// <summary>
        /// A missing text becomes empty; line breaks become "\n" and surrounding blanks go.
        /// </summary>
        public static string GetTranslatedExtraInfoString(string text)
        {
            if (text == null) return "";
            return text.Replace("\r\n", "\n").Replace('\r', '\n').Trim();
        }
    }
}
