using System.Collections.Generic;
using System.Linq;

using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data.Incidents.Tripod {
  [TypeDescription("Tripod Latent Failure Types", "Tripod Latent Failure Type Containers", "Trpd. 3C Cont.")]
  public class TripodLevel3CauseContainer : ContainerEntity {
    private EntityList<TripodLevel3Cause> causes;

    public TripodLevel3CauseContainer(BowTieCaseFile owner)
      : base(owner) {
      causes = new EntityList<TripodLevel3Cause>(this, false);
    }

    [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
    [CollectionType(typeof(TripodLevel3Cause))]
    public EntityList<TripodLevel3Cause> TripodLevel3Causes {
      get { return causes; }
    }

    /// <summary>
    /// Returns a new list on every call; changing it does not change the container.
    /// </summary>
    public ICollection<Level3Cause> Level3Causes {
      get { return causes.Cast<Level3Cause>().ToList(); }
    }

    /// <summary>
    /// Pre-order walk, so a parent always comes before its descendants. For A(B(D), C) the result
    /// is A, B, D, C. The using block disposes each enumerator.
    /// </summary>
    internal Entity[] AllDescendants {
      get {
        var all = new EntityList<TripodLevel3Cause>();
        using (var e = TripodLevel3Causes.GetEnumerator()) {
          while (e.MoveNext()) {
            var el = e.Current;
            all.Add(el);
            AddChildren(all, el);
          }
        }

        return all.ToArray();
      }
    }

    private void AddChildren(EntityList<TripodLevel3Cause> all, TripodLevel3Cause l) {
      using (var ee = l.TripodLevel3Causes.GetEnumerator()) {
        while (ee.MoveNext()) {
          var el = ee.Current;
          all.Add(el);
          AddChildren(all, el);
        }
      }
    }

    /// <summary>
    /// The element name and the order base, then entries must match Deserialize.
    /// </summary>
    internal override void Serialize(BowTieXmlWriter w) {
      w.BeginElement("TripodLevel3Causes");
      base.Serialize(w);
      w.WriteEntityList(TripodLevel3Causes, "Entries");
      w.EndElement();
    }

    internal override void Deserialize(XmlCaseReader r) {
      r.BeginElement("TripodLevel3Causes");
      base.Deserialize(r);
      r.ReadEntityList(TripodLevel3Causes, "Entries");
      r.EndElement();
    }

    /// <summary>
    /// With no owning case file this is never read-only; otherwise it follows the lookup table
    /// container.
    /// </summary>
    public override bool IsReadOnly {
      get {
        if (OwningBowTieCaseFile == null) return false;
        return OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
      }
    }
  }
}
