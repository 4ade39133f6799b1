/*
 * Holds a case file's compliance frameworks in one owned list and exposes them three ways: as the
 * list itself, as an Entity array, and as one flat sequence of every objective in every framework.
 * It writes and reads that list inside a ComplianceFrameworkContainer element. It raises a
 * read-only change on the owning case file when its override changes. It also decides whether
 * children may be added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
  [TypeDescription("Compliance Framework Container", "Compliance Frameworks Containers", "Comp. Frmw cont.")]
  public class ComplianceFrameworkContainer : ContainerEntity, ICanSetReadOnly
  {
    private EntityList<ComplianceFramework> _frameworks;

    public ComplianceFrameworkContainer(BowTieCaseFile owningBowTieCaseFile)
      : base(owningBowTieCaseFile)
    {
      _frameworks = new EntityList<ComplianceFramework>(this, false);
    }

    [CollectionType(typeof(ComplianceFramework))]
    [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
    public EntityList<ComplianceFramework> Frameworks
    {
      get
      {
        return _frameworks;
      }
    }

    internal Entity[] FrameworkEntities
    {
      get
      {
        // ToArray takes a snapshot, so later changes to the list do not show in the returned
        // array; array covariance lets the ComplianceFramework array be returned as Entity[].
        Entity[] retArray = _frameworks.ToArray();
        return retArray;
      }
    }

    internal IEnumerable<Objective> AllObjectives
    {
      get
      {
        // The tree is walked again each time the sequence is enumerated. For one framework with
        // objectives A (children A1, A2) and B, the result is A, A1, A2, B.
        return _frameworks.SelectMany(cf => GetChildObjectives(cf));
      }
    }

    private static IEnumerable<Objective> GetChildObjectives(ComplianceFramework cf)
    {
      var objectives = cf.Objectives;

      return objectives.SelectMany(o => GetChildObjectives(o));
    }

    /// <summary>
    /// Pre-order, depth-first walk that yields the objective, then each descendant recursively, so
    /// a parent always comes before its children.
    /// </summary>
    private static IEnumerable<Objective> GetChildObjectives(Objective item)
    {
      yield return item;

      foreach (var kid in item.Objectives)
        foreach (var sub in GetChildObjectives(kid))
          yield return sub;
    }

    public override string Text
    {
      get
      {
        return OwningBowTieCaseFile.GetPluralTypeDescription(typeof(ComplianceFramework));
      }
    }

    public override Entity.ImageIndex TreeViewImageIndex
    {
      get
      {
        return Entity.ImageIndex.BallPurple;
      }
    }

    public override AbstractListViewColumn[] CreateColumnHeaders()
    {
      // Throws on every call, as does CreateListViewItem, so callers must not ask this container
      // for list columns or items.
      throw new ApplicationException("CreateColumnHeaders Should never be called on a container.");
    }

    public override AbstractListViewItem CreateListViewItem()
    {
      throw new ApplicationException("CreateListViewItem Should never be called on a container.");
    }

    internal override void Serialize(BowTieXmlWriter writer)
    {
      writer.BeginElement("ComplianceFrameworkContainer");

      base.Serialize(writer);

      writer.WriteEntityList(Frameworks, "Frameworks");

      writer.EndElement();
    }

    /// <summary>
    /// The steps mirror Serialize: base data first, then the list under the same Frameworks name.
    /// </summary>
    internal override void Deserialize(XmlCaseReader reader)
    {
      reader.BeginElement("ComplianceFrameworkContainer");

      base.Deserialize(reader);

      reader.ReadEntityList((IBowTieList)Frameworks, "Frameworks");

      reader.EndElement();
    }

    public void SetReadOnly(bool? value)
    {
      // The notification fires only on a real change; setting the same value again, including null
      // to null, does nothing.
      if (value != readOnlyOverride)
      {
        readOnlyOverride = value;
        OwningBowTieCaseFile.OnReadOnlyChanged(this, new EventArgs());
      }
    }

    public override bool AllowAddChildren
    {
      get
      {
        // When not read-only, adding is allowed; otherwise the case file's
        // AllowAddComplianceFrameworks flag decides.
        if (!IsReadOnly)
          return true;

        return OwningBowTieCaseFile.AllowAddComplianceFrameworks;
      }
    }
  }
}
