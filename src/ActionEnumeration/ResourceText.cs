using System.Text;

namespace ActionEnumeration
{
    /// <summary>
    /// Texts looked up by key name: the text is the key's last part (after the last '_'), its words split at the
    /// capitals ("IncidentColumn_ActorCode" gives "Actor code").
    /// </summary>
    internal static class ResourceText
    {
        internal static string GetString(string key)
        {
            if (string.IsNullOrEmpty(key)) return string.Empty;
            string name = key.Substring(key.LastIndexOf('_') + 1);
            StringBuilder text = new StringBuilder(name.Length + 8);
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                if (i > 0 && char.IsUpper(c) && !char.IsUpper(name[i - 1])) text.Append(' ').Append(char.ToLowerInvariant(c));
                else text.Append(c);
            }
            return text.ToString();
        }
    }
}
