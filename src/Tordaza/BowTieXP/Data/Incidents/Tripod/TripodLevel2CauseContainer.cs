using System.Collections.Generic;
using System.Linq;

using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data.Incidents.Tripod {
  /// <summary>
  /// Container for the top-level secondary causes. Each cause can nest further causes of the same
  /// type, so the whole tree hangs off this list.
  /// </summary>
  [TypeDescription("Tripod Precondition Types", "Tripod Precondition Type Containers", "Trpd. 2C Cont.")]
  public class TripodLevel2CauseContainer : ContainerEntity {
    private EntityList<TripodLevel2Cause> causes;

    public TripodLevel2CauseContainer(BowTieCaseFile owner)
      : base(owner) {
      causes = new EntityList<TripodLevel2Cause>(this, false);
    }

    [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
    [CollectionType(typeof(TripodLevel2Cause))]
    public EntityList<TripodLevel2Cause> TripodLevel2Causes {
      get { return causes; }
    }

    /// <summary>
    /// Returns a new list on every call, so adding to or removing from it leaves the container
    /// unchanged.
    /// </summary>
    public ICollection<Level2Cause> Level2Causes {
      get { return causes.Cast<Level2Cause>().ToList(); }
    }

    /// <summary>
    /// Depth-first, each cause before its children. For A with children B and C, where B has child
    /// D, the result is A, B, D, C.
    /// </summary>
    internal Entity[] AllDescendants {
      get {
        var all = new EntityList<TripodLevel2Cause>();
        foreach (var c in TripodLevel2Causes) {
          all.Add(c);
          AddChildren(all, c);
        }

        return all.ToArray();
      }
    }

    private void AddChildren(EntityList<TripodLevel2Cause> all, TripodLevel2Cause c) {
      foreach (var cc in c.TripodLevel2Causes) {
        all.Add(cc);
        AddChildren(all, cc);
      }
    }

    /// <summary>
    /// The element name and the order (base, then entries) must match Deserialize, or saved files
    /// will not load back.
    /// </summary>
    internal override void Serialize(BowTieXmlWriter w) {
      w.BeginElement("TripodLevel2Causes");
      base.Serialize(w);
      w.WriteEntityList(TripodLevel2Causes, "Entries");
      w.EndElement();
    }

    internal override void Deserialize(XmlCaseReader r) {
      r.BeginElement("TripodLevel2Causes");
      base.Deserialize(r);
      r.ReadEntityList(TripodLevel2Causes, "Entries");
      r.EndElement();
    }

    /// <summary>
    /// A container not yet attached to a case file stays editable; otherwise it follows the lookup
    /// table container.
    /// </summary>
    public override bool IsReadOnly {
      get {
        if (OwningBowTieCaseFile == null) return false;
        return OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
      }
    }
  }
}
