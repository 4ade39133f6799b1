/*
 * Pairs a group name with the Guid of its repository permissions; both start empty.
 */
using System;
using System.Reflection;

namespace BowTieDb {
  [Obfuscation(Exclude = true, ApplyToMembers = true)]
  public class GroupInfo {
    public GroupInfo() {
      Name = "";
      RepoPermissions = Guid.Empty;
    }

    public string Name { get; set; }
    public Guid RepoPermissions { get; set; }
  }
}
