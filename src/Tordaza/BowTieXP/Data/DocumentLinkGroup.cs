using System;
using System.Collections.Generic;
using System.Linq;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
  /// <summary>
  /// A named group of document links, held by the DocumentLinkGroupContainer.
  /// </summary>
  [TypeDescription("Document Link Group", "Document Link Groups", "Doc. grp.")]
  public class DocumentLinkGroup : Entity
  {
    public DocumentLinkGroup(BowTieCaseFile b) : base(b)
    {
      // The field is readonly, so DocumentLinks always returns this one list, and Deserialize
      // fills it in place rather than replacing it.
      _DocumentLinks = new EntityList<DocumentLink>(this, false);
    }

    private string _Name = "";
    [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
    [PropertyDescription("Name", PropertyCategory.None)]
    public string Name
    {
      get {return _Name;}
      // EnsureWritable runs before the store, so if it throws, the old name is kept.
      set {EnsureWritable(); _Name = value; }
    }

    private readonly EntityList<DocumentLink> _DocumentLinks;
    [CollectionType(typeof(DocumentLink))]
    [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
    public EntityList<DocumentLink> DocumentLinks
    {
      get {return _DocumentLinks;}
    }

    /// <summary>
    /// All links of the group with the links below them, depth first; rebuilt on every
    /// enumeration.
    /// </summary>
    internal IEnumerable<DocumentLink> RecursiveDocumentLinks
    {
      get { return DocumentLinks.SelectMany(link => link.RecursiveDocumentLinks); }
    }

    public override string Text
    {
      get { return Name; }
    }

    public override ImageIndex TreeViewImageIndex
    {
      get { return ImageIndex.BallPurple; }
    }

    public override ValidationError[] Validate()
    {
      List<ValidationError> le = new List<ValidationError>();
      // Both null and empty names fail. A name of only spaces passes.
      if (Name == null || Name.Length == 0) le.Add(new ValidationError(this, "Name", LocalizedStrings.Validation_CannotBeEmpty));
      return le.ToArray();
    }

    public override AbstractListViewColumn[] CreateColumnHeaders()
    {
      return new AbstractListViewColumn[] {
        new AbstractListViewColumn() { Text = GetPropertyDescription("Name") }
      };
    }

    public override AbstractListViewItem CreateListViewItem()
    {
      AbstractListViewItem lvi = new AbstractListViewItem(Name);
      lvi.Tag = this;
      return lvi;
    }

    internal override void Serialize(BowTieXmlWriter writer)
    {
      // The elements are written as Name, then DocumentLinks. Deserialize reads them in the same
      // order, so any change must be made in both methods.
      writer.BeginElement("DocumentLinkGroup");
      base.Serialize(writer);
      writer.WriteValue("Name", Name);
      writer.WriteEntityList(DocumentLinks, "DocumentLinks");
      writer.EndElement();
    }

    internal override void Deserialize(XmlCaseReader reader)
    {
      reader.BeginElement("DocumentLinkGroup");
      base.Deserialize(reader);
      // This goes through the Name setter, so EnsureWritable also applies while loading.
      Name = reader.ReadStringElement("Name");
      reader.ReadEntityList(DocumentLinks, "DocumentLinks");
      reader.EndElement();
    }
  }
}
