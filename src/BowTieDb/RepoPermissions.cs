/*
 * Holds repository rights as bool properties and reads them through reflection. GetEnabled and
 * GetDisabled split the property names by their current value, and GetAddProperty maps an item
 * type to the property that grants the right to add that type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BowTieDb {
  [Obfuscation(Exclude = true, ApplyToMembers = true)]
  public class RepoPermissions {
    /// <summary>
    /// Builds a new all-false instance on every read, so a caller can change the result without
    /// affecting anyone else.
    /// </summary>
    public static RepoPermissions Empty { get { return new RepoPermissions(); } }

    public bool Administrator { get; set; }
    public bool Read { get; set; }
    public bool Write { get; set; }
    public bool ReadHistory { get; set; }
    public bool AddBowTieGroup { get; set; }
    public bool AddIncident { get; set; }
    public bool AddAudit { get; set; }
    public bool AddWikiGroup { get; set; }
    public bool AddComplianceFramework { get; set; }
    public bool AddDocumentLinkGroup { get; set; }
    public bool AddManagementSystem { get; set; }
    public bool AddSystemGroup { get; set; }
    public bool ReadActions { get; set; }
    public bool AddActions { get; set; }
    public bool ReadOrgUnitActions { get; set; }
    public bool WriteOrgUnitBowTieGroups { get; set; }
    public bool ReadOrgUnitBowTieGroups { get; set; }

    public string[] GetEnabled() {
      return PublicBools()
        .Where(p => (bool)p.GetValue(this))
        .Select(p => p.Name)
        .ToArray();
    }

    public string[] GetDisabled() {
      return PublicBools()
        .Where(p => !(bool)p.GetValue(this))
        .Select(p => p.Name)
        .ToArray();
    }

    /// <summary>
    /// Any public bool property added to this class is picked up here and so also appears in
    /// GetEnabled and GetDisabled.
    /// </summary>
    public static IEnumerable<PropertyInfo> PublicBools() {
      return typeof(RepoPermissions).GetProperties()
        .Where(p => p.PropertyType == typeof(bool));
    }

    /// <summary>
    /// Builds the name from "Add" plus the enum name, so Audit gives AddAudit. BowTieSystemGroup is
    /// special-cased to AddSystemGroup. With that case handled, each ItemTypes value matches an
    /// existing property; a name with no match would make GetProperty return null.
    /// </summary>
    public static PropertyInfo GetAddProperty(DbPermission.ItemTypes type) {
      var name = type == DbPermission.ItemTypes.BowTieSystemGroup
        ? "AddSystemGroup"
        : "Add" + type.ToString();
      return typeof(RepoPermissions).GetProperty(name);
    }
  }
}
