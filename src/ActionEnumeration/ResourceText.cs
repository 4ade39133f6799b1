using System.Text;

namespace ActionEnumeration
{
    /// <summary>
    /// Texts looked up by key: the plain text made from the key's name (the part after its
    /// prefix, its words spaced).
    /// </summary>
    internal static class ResourceText
    {
        internal static string GetString(string key)
        {
            if (string.IsNullOrEmpty(key)) return string.Empty;
            string name = key.Substring(key.IndexOf('_') + 1);
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                if (c == '_') { text.Append(' '); continue; }
                if (i > 0 && char.IsUpper(c) && char.IsLower(name[i - 1])) text.Append(' ');
                text.Append(text.Length > 0 ? char.ToLowerInvariant(c) : c);
            }
            return text.ToString();
        }
    }
}
