using System;

namespace ActionEnumeration
{
    /// <summary>
    /// Holds the spell checker's options for the whole program.
    /// </summary>
    public sealed class SpellingSettingsHost
    {
        public sealed class SpellingOptions
        {
            public bool IgnoreWordsStartingWithDigits { get; set; }
            public bool IgnoreWordsContainingDigits { get; set; }
            public bool IgnoreAllCapsWords { get; set; }
            public bool IgnoreHtml { get; set; }
            /// <summary>
            /// Stays 0 until it is set, like every option here that has no initialiser.
            /// </summary>
            public int MaxSuggestions { get; set; }
        }

        public sealed class DictionaryFileEventArgs : EventArgs
        {
            public DictionaryFileEventArgs(string fileName)
            {
                FileName = fileName;
            }

            public string FileName { get; }
        }

        /// <summary>
        /// The one shared instance. The constructor is private, so no other instance can be made.
        /// </summary>
        public static SpellingSettingsHost Instance { get; } = new SpellingSettingsHost();

        SpellingSettingsHost()
        {
        }

        /// <summary>
        /// Created once and never replaced. Callers change its properties in place.
        /// </summary>
        public SpellingOptions Spelling { get; } = new SpellingOptions();

        /// <summary>
        /// Raised when the user picks another dictionary file.
        /// </summary>
        public event EventHandler<DictionaryFileEventArgs> DictionaryFileChanged;
    }
}
