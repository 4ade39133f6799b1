/*
 * Models a BFA tertiary cause owned by a case file, with a code, a name and a long description. It
 * can hold child causes of its own type and so forms a tree. Setters call EnsureWritable before
 * storing a value. The class provides validation, tree and list-view display, and XML reading and
 * writing in which each child sits in its own nested BfaLevel3Cause element inside the parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data.Incidents.Bfa {
  [TypeDescription("BFA Tertiary Cause", "BFA Tertiary Causes", "BFA 3C")]
  public class BfaLevel3Cause : Level3Cause, IHasCode, IHasDescription, IHasLongDescription {
    private EntityList<BfaLevel3Cause> causes;
    private string code = "";
    private string description = "";
    private string longDescription = "";

    public BfaLevel3Cause(BowTieCaseFile owner)
      : base(owner) {
      // The child list is created with this entity as its owner.
      causes = new EntityList<BfaLevel3Cause>(this, false);
    }

    [PropertyDescription("Code", PropertyCategory.None)]
    [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
    public string Code {
      get { return code; }
      set { EnsureWritable(); code = value; }
    }

    [PropertyDescription("Name", PropertyCategory.None)]
    [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
    public string Description {
      get { return description; }
      set { EnsureWritable(); description = value; }
    }

    [PropertyDescription("Description", PropertyCategory.None)]
    [Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
    public string LongDescription {
      get { return longDescription; }
      set { EnsureWritable(); longDescription = value; }
    }

    [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
    [CollectionType(typeof(BfaLevel3Cause))]
    public EntityList<BfaLevel3Cause> BfaLevel3Causes {
      get { return causes; }
    }

    public override ValidationError[] Validate() {
      var r = new List<ValidationError>();
      // Only the name field is required. A null or empty value gives one error, but whitespace
      // alone passes.
      if (description == null || description.Length == 0) r.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
      return r.ToArray();
    }

    public override string Text {
      // For example, code "T3" and name "Fatigue" show as "T3 Fatigue", while a blank or
      // whitespace code shows only "Fatigue".
      get { return Code.Trim().Length > 0 ? Code + " " + Description : Description; }
    }

    public override Entity.ImageIndex TreeViewImageIndex {
      get { return ImageIndex.BallGreen; }
    }

    /// <summary>
    /// The column order, Code then Description, lines up with the item and sub-item added in
    /// CreateListViewItem.
    /// </summary>
    public override AbstractListViewColumn[] CreateColumnHeaders() {
      return new AbstractListViewColumn[] {
        new AbstractListViewColumn { Text = GetPropertyDescription("Code") },
        new AbstractListViewColumn { Text = GetPropertyDescription("Description") },
      };
    }

    public override AbstractListViewItem CreateListViewItem() {
      var r = new AbstractListViewItem(Code);
      r.SubItems.Add(new AbstractListViewSubItem(Description));
      // Tag keeps the entity with its list row.
      r.Tag = this;
      return r;
    }

    /// <summary>
    /// Deserialize reads in this same order, so the two methods must change together.
    /// </summary>
    internal override void Serialize(BowTieXmlWriter w) {
      w.BeginElement("BfaLevel3Cause");
      base.Serialize(w);
      w.WriteValue("Code", Code);
      w.WriteValue("Description", Description);
      w.WriteValue("LongDescription", LongDescription);
      w.WriteEntityList(BfaLevel3Causes, "BfaLevel3Causes");
      w.EndElement();
    }

    internal override void Deserialize(XmlCaseReader r) {
      r.BeginElement("BfaLevel3Cause");
      base.Deserialize(r);
      // These assignments pass through the setters, so each one calls EnsureWritable during
      // loading.
      Code = r.ReadStringElement("Code");
      Description = r.ReadStringElement("Description");
      // Older files lack the LongDescription element, so for them it stays "".
      if (r.fileVersion >= FileVersion.LongDescriptionAdded)
        LongDescription = r.ReadStringElement("LongDescription");
      r.ReadEntityList(BfaLevel3Causes, "BfaLevel3Causes");
      r.EndElement();
    }

    public override ICollection<Level3Cause> Level3Causes {
      // Returns a new list each time, so changes to it do not reach the child collection.
      get { return causes.Cast<Level3Cause>().ToList(); }
    }
  }
}
