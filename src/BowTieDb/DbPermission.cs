/*
 * Holds one access grant: which item, given by type and Guid, an owner (a group or a user, named
 * by Owner) may read or write. A new instance defaults to a BowTieGroup with an empty Guid and no
 * rights.
 */
using System;
using System.Reflection;

namespace BowTieDb {
  [Obfuscation(Exclude = true, ApplyToMembers = true)]
  public class DbPermission {
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum ItemTypes { BowTieGroup, Audit, Incident, WikiGroup, ComplianceFramework, DocumentLinkGroup, ManagementSystem, BowTieSystemGroup }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum OwnerTypes { Group, User }


    /// <summary>
    /// Owner is not set here, so it stays null until assigned.
    /// </summary>
    public DbPermission() {
      ItemType = ItemTypes.BowTieGroup;
      ItemId = Guid.Empty;
      Read = false;
      Write = false;
      OwnerType = OwnerTypes.Group;
    }

    public ItemTypes ItemType { get; set; }
    public Guid ItemId { get; set; }
    public bool Read { get; set; }
    public bool Write { get; set; }
    public string Owner { get; set; }
    public OwnerTypes OwnerType { get; set; }
  }
}
