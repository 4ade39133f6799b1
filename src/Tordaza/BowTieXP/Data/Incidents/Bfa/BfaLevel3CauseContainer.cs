/*
 * Holds the top-level BFA tertiary causes of a case file and serialises them as Entries within a
 * BfaLevel3Causes element. AllDescendants flattens the full cause tree into one array. The
 * container is read-only whenever the case file's lookup table container is read-only.
 */
using System.Collections.Generic;
using System.Linq;

using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data.Incidents.Bfa {
  [TypeDescription("BFA Tertiary Causes", "BFA Tertiary Cause Containers", "BFA 3C Cont.")]
  public class BfaLevel3CauseContainer : ContainerEntity {
    private EntityList<BfaLevel3Cause> causes;

    public BfaLevel3CauseContainer(BowTieCaseFile owner)
      : base(owner) {
      causes = new EntityList<BfaLevel3Cause>(this, false);
    }

    [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
    [CollectionType(typeof(BfaLevel3Cause))]
    public EntityList<BfaLevel3Cause> BfaLevel3Causes {
      get { return causes; }
    }

    /// <summary>
    /// Returns a copied list on each call.
    /// </summary>
    public ICollection<Level3Cause> Level3Causes {
      get { return causes.Cast<Level3Cause>().ToList(); }
    }

    /// <summary>
    /// Lists every cause in depth-first order with each parent ahead of its children. For example,
    /// roots X (with child X1, which has child X1a) and Y give X, X1, X1a, Y.
    /// </summary>
    internal Entity[] AllDescendants {
      get {
        var all = new EntityList<BfaLevel3Cause>();
        // The explicit enumerator sits in a using block, so it is disposed even if AddChildren
        // throws. The visiting order is the same as with foreach.
        using (var e = BfaLevel3Causes.GetEnumerator()) {
          while (e.MoveNext()) {
            var el = e.Current;
            all.Add(el);
            AddChildren(all, el);
          }
        }

        return all.ToArray();
      }
    }

    /// <summary>
    /// Recurses once per level, so stack depth follows the depth of the subtree under l.
    /// </summary>
    private void AddChildren(EntityList<BfaLevel3Cause> all, BfaLevel3Cause l) {
      using (var ee = l.BfaLevel3Causes.GetEnumerator()) {
        while (ee.MoveNext()) {
          var el = ee.Current;
          all.Add(el);
          AddChildren(all, el);
        }
      }
    }

    internal override void Serialize(BowTieXmlWriter w) {
      w.BeginElement("BfaLevel3Causes");
      base.Serialize(w);
      w.WriteEntityList(BfaLevel3Causes, "Entries");
      w.EndElement();
    }

    internal override void Deserialize(XmlCaseReader r) {
      r.BeginElement("BfaLevel3Causes");
      base.Deserialize(r);
      r.ReadEntityList(BfaLevel3Causes, "Entries");
      r.EndElement();
    }

    public override bool IsReadOnly {
      get {
        // Without an owning case file the container reports itself writable.
        if (OwningBowTieCaseFile == null) return false;
        return OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
      }
    }
  }
}
