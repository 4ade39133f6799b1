namespace Tordaza.SoftwareActivation
{
    /// <summary>
    /// A group of the current user: its account name (DOMAIN\name) and its security id.
    /// </summary>
    public class GroupSidInfo
    {
        public string Group;
        public string Sid;

        public GroupSidInfo(string group, string sid)
        {
            Group = group;
            Sid = sid;
        }

        public override string ToString()
        {
            return Group;
        }
    }
}
