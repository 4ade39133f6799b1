/*
 * Holds one row of nullable item Guids with one column per item kind, such as audit, hazard or
 * wiki group. A null entry leaves that column empty in the row.
 */
using System;
using System.Reflection;

namespace BowTieDb {
  [Obfuscation(Exclude = true, ApplyToMembers = true)]
  public class WeakLinkMatrixRow {
    public Guid? Audit { get; set; }
    public Guid? BowTieGroup { get; set; }
    public Guid? ComplianceFramework { get; set; }
    public Guid? BowTieSystemGroup { get; set; }
    public Guid? DocumentLinkGroup { get; set; }
    public Guid? Hazard { get; set; }
    public Guid? Incident { get; set; }
    public Guid? IncidentDiagram { get; set; }
    public Guid? ManagementSystem { get; set; }
    public Guid? WikiGroup { get; set; }
  }
}
