namespace ActionEnumeration
{
    /// <summary>
    /// Rules on user data keys.
    /// </summary>
    internal static class UsrData
    {
        /// <summary>
        /// True for a key that names an identifier: its last word is "ID" ("ID", "External ID", "ExternalID",
        /// "External_Id", "externalId"), which the options can hide from the user data editor.
        /// </summary>
        public static bool IsUserDataIDKey(string keyName)
        {
            if (string.IsNullOrEmpty(keyName)) return false;
            string key = keyName.TrimEnd();
            if (key.Length < 2) return false;
            string last = key.Substring(key.Length - 2);
            if (!string.Equals(last, "id", System.StringComparison.OrdinalIgnoreCase)) return false;
            if (key.Length == 2) return true;
            char before = key[key.Length - 3];
            if (!char.IsLetterOrDigit(before)) return true;          // "External ID", "External_Id"
            if (last == "ID") return !char.IsUpper(before) || key.Length == 3 || !char.IsUpper(key[key.Length - 4]); // "ExternalID", not "PAID"
            return last == "Id" && char.IsLower(before);              // "externalId", not "Paid"
        }
    }
}
