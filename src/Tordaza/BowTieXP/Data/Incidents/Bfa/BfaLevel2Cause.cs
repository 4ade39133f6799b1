/*
 * Models a BFA secondary cause owned by a case file, with a code, a name and a long description.
 * It can hold child causes of the same type and so forms a tree. Each setter calls EnsureWritable
 * before it stores a value. The class supplies validation, tree and list-view display, and XML
 * round-tripping in which each child is written and read recursively inside its parent's element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data.Incidents.Bfa {
  [TypeDescription("BFA Secondary Cause", "BFA Secondary Causes", "BFA 2C")]
  public class BfaLevel2Cause : Level2Cause, IHasCode, IHasDescription, IHasLongDescription {
    private EntityList<BfaLevel2Cause> causes;
    private string code = "";
    private string description = "";
    private string longDescription = "";

    public BfaLevel2Cause(BowTieCaseFile owner)
      : base(owner) {
      // The child list is created with this entity as its owner.
      causes = new EntityList<BfaLevel2Cause>(this, false);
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
    [CollectionType(typeof(BfaLevel2Cause))]
    public EntityList<BfaLevel2Cause> BfaLevel2Causes {
      get { return causes; }
    }

    public override ValidationError[] Validate() {
      var r = new List<ValidationError>();
      // Only the name, held in description, is checked. Null and empty both fail, while whitespace
      // passes. Code and LongDescription may be empty.
      if (description == null || description.Length == 0) r.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
      return r.ToArray();
    }

    public override string Text {
      // The code is put in front only when it has non-whitespace text. For example, code "A1" and
      // name "Leak" give "A1 Leak", but code "  " gives just "Leak".
      get { return Code.Trim().Length > 0 ? Code + " " + Description : Description; }
    }

    public override Entity.ImageIndex TreeViewImageIndex {
      get { return ImageIndex.BallGreen; }
    }

    /// <summary>
    /// Two columns, Code then Description, in the same order as the item and sub-item that
    /// CreateListViewItem builds.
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
      // Tag carries the entity so the list item leads back to it.
      r.Tag = this;
      return r;
    }

    /// <summary>
    /// The element order here must match Deserialize: base data, Code, Description,
    /// LongDescription, then the children.
    /// </summary>
    internal override void Serialize(BowTieXmlWriter w) {
      w.BeginElement("BfaLevel2Cause");
      base.Serialize(w);
      w.WriteValue("Code", Code);
      w.WriteValue("Description", Description);
      w.WriteValue("LongDescription", LongDescription);
      w.WriteEntityList(BfaLevel2Causes, "BfaLevel2Causes");
      w.EndElement();
    }

    internal override void Deserialize(XmlCaseReader r) {
      r.BeginElement("BfaLevel2Cause");
      base.Deserialize(r);
      // Loading goes through the public setters, so EnsureWritable runs for each field.
      Code = r.ReadStringElement("Code");
      Description = r.ReadStringElement("Description");
      // Files older than LongDescriptionAdded have no such element, so the field keeps its empty
      // default.
      if (r.fileVersion >= FileVersion.LongDescriptionAdded)
        LongDescription = r.ReadStringElement("LongDescription");
      r.ReadEntityList(BfaLevel2Causes, "BfaLevel2Causes");
      r.EndElement();
    }

    public override ICollection<Level2Cause> Level2Causes {
      // Returns a new list on each call, so adding to it does not change the children.
      get { return causes.Cast<Level2Cause>().ToList(); }
    }
  }
}
