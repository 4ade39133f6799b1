/*
 * Describes a user: names, e-mail, job title fields, the Guid of its repository permissions and
 * the groups it belongs to. Every string and Guid starts empty, and Groups starts as an empty
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BowTieDb {
  [Obfuscation(Exclude = true, ApplyToMembers = true)]
  public class UserInfo {
    public static readonly UserInfo Empty = new UserInfo();

    public UserInfo() {
      Name = "";
      FullName = "";
      Email = "";
      RepoPermissions = Guid.Empty;
      JobTitleId = Guid.Empty;
      JobTitle = "";
      JobTitleCode = "";
      Groups = new List<GroupInfo>();
    }

    public string Name { get; set; }
    public string FullName { get; set; }
    public string Email { get; set; }
    public Guid RepoPermissions { get; set; }

    public Guid JobTitleId { get; set; }
    public string JobTitle { get; set; }
    public string JobTitleCode { get; set; }

    /// <summary>
    /// Callers cannot replace the list itself, only add to or remove from its contents.
    /// </summary>
    public List<GroupInfo> Groups { get; private set; }
    /// <summary>
    /// Builds a new array from Groups on every read, keeping the list order.
    /// </summary>
    public string[] GroupNames {
      get {
        return Groups.Select(g => g.Name).ToArray();
      }
    }
  }
}
