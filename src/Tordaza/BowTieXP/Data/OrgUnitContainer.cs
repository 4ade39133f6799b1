/*
 * Keeps the top-level organizational units of a case file and writes and reads them inside an
 * "OrgUnitContainer" element. Its display text is the plural type name of OrgUnit, and its
 * read-only state follows the case file's lookup table container. AllOrgUnits flattens the whole
 * unit tree by recursing through AddHierarchy. List-view methods throw, so this container is not
 * shown as a list row.
 */
using System;
using System.Linq;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Notifications;


namespace Tordaza.BowTieXP.Data
{
  [TypeDescription("Organizational Unit Container", "Organizational Unit Containers", "O.U. cont.")]
  public class OrgUnitContainer : ContainerEntity
  {
    public OrgUnitContainer(BowTieCaseFile b) : base(b)
    {
      _OrgUnits = new EntityList<OrgUnit>(this, false);
    }
    

    private EntityList<OrgUnit> _OrgUnits; //Not Read Only
    [CollectionType(typeof(OrgUnit))]
    [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
    public EntityList<OrgUnit> OrgUnits
    {
      get
      {
        return _OrgUnits;
      }
    }
    
    public override string Text
    {
      get
      {
        // The text is looked up on the owning case file each time it is read, so it follows that
        // file's type descriptions.
        return OwningBowTieCaseFile.GetPluralTypeDescription(typeof(OrgUnit));
      }
    }

    public override Entity.ImageIndex TreeViewImageIndex
    {
      get
      {
        return ImageIndex.BallGreen;
      }
    }

    public override AbstractListViewColumn[] CreateColumnHeaders()
    {
      throw new ApplicationException("CreateColumnHeaders Should never be called on a container.");
    }

    public override AbstractListViewItem CreateListViewItem()
    {
      throw new ApplicationException("CreateListViewItem Should never be called on a container.");
    }

    /// <summary>
    /// Returns a depth-first, parent-before-children list: for A with child B, B with child C, then
    /// a second top unit D, the result is A, B, C, D.
    /// </summary>
    internal Entity[] AllOrgUnits
    {
      get
      {
        EntityList<OrgUnit> el = new EntityList<OrgUnit>();
        foreach (OrgUnit cl in OrgUnits)
        {
          el.Add(cl);
          AddHierarchy(el, cl);
        }
        return el.ToArray();
      }
    }

    /// <summary>
    /// Appends every descendant of cl after cl itself, recursing into each child before moving on
    /// to its next sibling.
    /// </summary>
    private void AddHierarchy(EntityList<OrgUnit> el, OrgUnit cl)
    {
      foreach (OrgUnit cl2 in cl.OrgUnits)
      {
        el.Add(cl2);
        AddHierarchy(el, cl2);
      }
    }

    internal override void Serialize(BowTieXmlWriter Writer)
    {
      Writer.BeginElement("OrgUnitContainer");
      base.Serialize(Writer);
      Writer.WriteEntityList(OrgUnits, "OrgUnits");
      
      Writer.EndElement();
    }

    internal override void Deserialize(XmlCaseReader Reader)
    {
      // Reads the same elements in the same order that Serialize writes them: base data first,
      // then the units.
      Reader.BeginElement("OrgUnitContainer");
      base.Deserialize(Reader);
      Reader.ReadEntityList(OrgUnits, "OrgUnits");
      
      Reader.EndElement();
    }

    public override bool IsReadOnly
    {
      get
      {
        // With no owning case file there is no lookup table container to ask, so the container
        // counts as writable.
        if (OwningBowTieCaseFile == null) return false;
        return OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
      }
    }
  }
}
