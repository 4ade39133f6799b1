using System;
using System.Collections.Generic;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
  /// <summary>
  /// A folder of hazards (bow ties) in the case file, linked to the organisational units it
  /// applies to and holding its own diagram display profiles.
  /// </summary>
  [TypeDescription("Bow Tie Group", "Bow Tie Groups", "Grp.")]
  public partial class BowTieGroup : Entity, ICanSetReadOnly
  {
    public BowTieGroup(BowTieCaseFile b) : base(b)
    {
      _Hazards = new EntityList<Hazard>(this, false);
      _OrgUnits = new EntityList<OrgUnit>(this, false);
      // A hazard that joins the group may have to drop its link to a global hazard.
      _Hazards.ItemAdded += new EntityList<Hazard>.ItemAddedEventHandler(Hazards_ItemAdded);
    }

    /// <summary>
    /// Starts empty rather than null, so Text and the list row start blank.
    /// </summary>
    private string _Name = "";
    [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
    [PropertyDescription("Name", PropertyCategory.None)]
    public string Name
    {
      get {return _Name;}
      set {EnsureWritable(); _Name = value; }
    }

    private string _Description = "";
    [Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
    [PropertyDescription("Description", PropertyCategory.None)]
    public string Description
    {
      get {return _Description;}
      set {EnsureWritable(); _Description = value; }
    }

    private readonly EntityList<Hazard> _Hazards;
    [CollectionType(typeof(Hazard))]
    [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
    public EntityList<Hazard> Hazards
    {
      get {return _Hazards;}
    }

    private readonly EntityList<OrgUnit> _OrgUnits;
    [CollectionType(true, typeof(OrgUnit))]
    [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
    public EntityList<OrgUnit> OrgUnits
    {
      get {return _OrgUnits;}
    }

    private readonly List<DiagramDisplayOptionsProfile> _DisplayOptionsProfiles = new List<DiagramDisplayOptionsProfile>();
    /// <summary>
    /// Display profiles that belong to this group only, next to those of the case file.
    /// </summary>
    public List<DiagramDisplayOptionsProfile> DisplayOptionsProfiles
    {
      get {return _DisplayOptionsProfiles;}
    }

    /// <summary>
    /// The list holds only hazards, so the cast holds for every added item.
    /// </summary>
    private void Hazards_ItemAdded(object sender, CollectionModifiedEventArgs e)
    {
      ((Hazard)e.Item).OnParentGroupChanged(this);
    }

    /// <summary>
    /// Read-only when set so, else as its parent.
    /// </summary>
    public void SetReadOnly(bool? value)
    {
      // Notifies only on a real change. Null clears the override, so the group follows its parent
      // again. A group with no owning case file changes without notice.
      if (value != readOnlyOverride)
      {
        readOnlyOverride = value;
        if (OwningBowTieCaseFile != null)
          OwningBowTieCaseFile.OnReadOnlyChanged(this, EventArgs.Empty);
      }
    }

    public override string Text
    {
      get {return Name;}
    }

    public override ImageIndex TreeViewImageIndex
    {
      get {return ImageIndex.TriangleDownBlue;}
    }

    public override ValidationError[] Validate()
    {
      List<ValidationError> le = new List<ValidationError>();
      // A null or empty name fails; a name of only spaces passes.
      if (Name == null || Name.Length == 0) le.Add(new ValidationError(this, "Name", LocalizedStrings.Validation_CannotBeEmpty));
      return le.ToArray();
    }

    public override AbstractListViewColumn[] CreateColumnHeaders()
    {
      return new AbstractListViewColumn[] {
        new AbstractListViewColumn() { Text = GetPropertyDescription("Name") },
        new AbstractListViewColumn() { Text = GetPropertyDescription("Description") }
      };
    }

    public override AbstractListViewItem CreateListViewItem()
    {
      // Sub-item order must follow CreateColumnHeaders: Name, then Description. The Tag lets a
      // selected row map back to this group.
      AbstractListViewItem lvi = new AbstractListViewItem(Name);
      lvi.SubItems.Add(new AbstractListViewSubItem(Description));
      lvi.Tag = this;
      return lvi;
    }

    /// <summary>
    /// Element order here must match Deserialize.
    /// </summary>
    internal override void Serialize(BowTieXmlWriter writer)
    {
      writer.BeginElement("BowTieGroup");
      base.Serialize(writer);
      writer.WriteValue("Name", Name);
      writer.WriteValue("Description", Description);
      // OrgUnits may be left out when empty and is read back as references. Hazards are written as
      // whole entities, last.
      writer.WriteNonEmptyList(OrgUnits, "OrgUnits");
      DiagramDisplayOptionsProfile.WriteDisplayOptionsProfilesToXml(writer, DisplayOptionsProfiles);
      writer.WriteEntityList(Hazards, "Hazards");
      writer.EndElement();
    }

    internal override void Deserialize(XmlCaseReader reader)
    {
      reader.BeginElement("BowTieGroup");
      base.Deserialize(reader);
      // Assigned through the setters, so EnsureWritable also runs while loading.
      Name = reader.ReadStringElement("Name");
      Description = reader.ReadStringElement("Description");
      reader.ReadEntityReferences(OrgUnits, "OrgUnits");
      DiagramDisplayOptionsProfile.ReadDisplayOptionsProfilesFromXml(reader, DisplayOptionsProfiles);
      reader.ReadEntityList(Hazards, "Hazards");
      reader.EndElement();
    }
  }
}
