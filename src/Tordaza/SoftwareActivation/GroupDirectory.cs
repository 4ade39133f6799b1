using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;

namespace Tordaza.SoftwareActivation
{
    /// <summary>
    /// The Windows groups of the current user, as the group activation codes see them. Where the
    /// groups cannot be read (no Windows identity), the user has no groups, so no group code
    /// applies.
    /// </summary>
    internal static class GroupDirectory
    {
        /// <summary>
        /// Groups of the current user. With accountGroupsOnly, built-in and well-known groups
        /// (Everyone, Users ...) are skipped: only groups of a machine or domain account base can
        /// carry a site. With a shortHash, only groups whose GetShortHash matches are returned.
        /// </summary>
        public static GroupSidInfo[] GetGroupMembership(bool accountGroupsOnly, ushort? shortHash)
        {
            var result = new List<GroupSidInfo>();
            try
            {
                using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
                {
                    if (identity.Groups == null) return result.ToArray();
                    foreach (IdentityReference reference in identity.Groups)
                    {
                        var sid = reference as SecurityIdentifier;
                        if (sid == null) continue;
                        if (accountGroupsOnly && sid.AccountDomainSid == null) continue;
                        string sidText = sid.Value;
                        if (shortHash.HasValue && GetShortHash(sidText) != shortHash.Value) continue;
                        string name;
                        try
                        {
                            name = sid.Translate(typeof(NTAccount)).Value;
                        }
                        catch (IdentityNotMappedException)
                        {
                            name = sidText;
                        }
                        result.Add(new GroupSidInfo(name, sidText));
                    }
                }
            }
            catch (Exception)
            {
                // No Windows identity here: the user belongs to no group.
            }
            return result.ToArray();
        }

        /// <summary>
        /// The groups of the current user that a site id can be issued for.
        /// </summary>
        public static GroupSidInfo[] GetActivationGroups()
        {
            return GetGroupMembership(true, null);
        }

        /// <summary>
        /// 16-bit sum of the security id text (upper case, UTF-8), two bytes at a time; group
        /// codes carry this sum to name their group.
        /// </summary>
        public static ushort GetShortHash(string sid)
        {
            byte[] bytes = Encoding.UTF8.GetBytes((sid ?? "").ToUpperInvariant());
            ushort sum = 0;
            for (int i = 0; i < bytes.Length; i += 2)
            {
                int high = bytes[i] << 8;
                int low = i + 1 < bytes.Length ? bytes[i + 1] : 0;
                sum = (ushort)(sum + high + low);
            }
            return sum;
        }

        /// <summary>
        /// Site id of a group: a guid made from its security id, in the checked form that
        /// ActivationChecker.GetGuidStringFromGuid gives.
        /// </summary>
        public static string GetSiteIdFromGroup(GroupSidInfo group)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(group.Sid.ToUpperInvariant()));
                return BowTie.ActivationChecker.GetGuidStringFromGuid(new Guid(hash));
            }
        }

        /// <summary>
        /// Number of members of a group of this machine. -3: the group belongs to a domain and
        /// only its directory can count it; -2: the group could not be read.
        /// </summary>
        public static int GetActivationCallerCustomerCount(string group)
        {
            try
            {
                string domain = Environment.MachineName;
                string name = group;
                int separator = group.IndexOf('\\');
                if (separator >= 0)
                {
                    domain = group.Substring(0, separator);
                    name = group.Substring(separator + 1);
                }
                if (!string.Equals(domain, Environment.MachineName, StringComparison.OrdinalIgnoreCase)
                    && !string.Equals(domain, "BUILTIN", StringComparison.OrdinalIgnoreCase))
                    return -3;
                using (var entry = new System.DirectoryServices.DirectoryEntry("WinNT://" + Environment.MachineName + "/" + name + ",group"))
                {
                    var members = (IEnumerable)entry.Invoke("Members");
                    int count = 0;
                    foreach (object member in members) count++;
                    return count;
                }
            }
            catch (Exception)
            {
                return -2;
            }
        }
    }
}
