using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
  /// <summary>
  /// A link to a document (a file path, relative to the case file, or a URL). A link can hold
  /// further links, so links form a tree inside a document link group.
  /// </summary>
  [TypeDescription("Document Link", "Document Links", "Doc.")]
  public class DocumentLink : Entity, IHasCode
  {
    public DocumentLink(BowTieCaseFile b) : base(b)
    {
      _DocumentLinks = new EntityList<DocumentLink>(this, false);
    }

    private string _Code = "";
    [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
    [PropertyDescription("Code", PropertyCategory.None)]
    public string Code
    {
      get {return _Code;}
      set {EnsureWritable(); _Code = value; }
    }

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

    private string _Location = "";
    [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
    [PropertyDescription("Location", PropertyCategory.None)]
    public string Location
    {
      get {return _Location;}
      set {EnsureWritable(); _Location = value ?? ""; }
    }

    private string _WikiCode = "";
    [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
    [PropertyDescription("Wiki code", PropertyCategory.None)]
    public string WikiCode
    {
      get {return _WikiCode;}
      set {EnsureWritable(); _WikiCode = value; }
    }

    /// <summary>
    /// The ID the link had in a file from before document links (reference documents, products);
    /// links of such files still refer to it.
    /// </summary>
    public int LegacyUniqueId { get; set; }

    private readonly EntityList<DocumentLink> _DocumentLinks;
    [CollectionType(typeof(DocumentLink))]
    [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
    public EntityList<DocumentLink> DocumentLinks
    {
      get {return _DocumentLinks;}
    }

    /// <summary>
    /// This link followed by all links below it, depth first.
    /// </summary>
    internal IEnumerable<DocumentLink> RecursiveDocumentLinks
    {
      get
      {
        yield return this;
        foreach (DocumentLink child in DocumentLinks)
          foreach (DocumentLink link in child.RecursiveDocumentLinks)
            yield return link;
      }
    }

    /// <summary>
    /// The location as an absolute path: a path relative to the case file is resolved against the
    /// folder the case file was last saved in. URLs and absolute paths are returned as they are.
    /// </summary>
    public string LocationAsAbsolutePath
    {
      get { return MakeAbsolute(Location); }
    }

    private string MakeAbsolute(string location)
    {
      if (string.IsNullOrEmpty(location) || IsUrl(location) || Path.IsPathRooted(location))
        return location;
      string caseFilePath = OwningBowTieCaseFile == null ? null : OwningBowTieCaseFile.LastKnownPath;
      if (string.IsNullOrEmpty(caseFilePath))
        return location;
      return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(caseFilePath)), location));
    }

    private static bool IsUrl(string location)
    {
      Uri uri;
      return Uri.TryCreate(location, UriKind.Absolute, out uri) && !uri.IsFile;
    }

    /// <summary>
    /// The path of file relative to the folder of the case file when the file lies in or below
    /// that folder; otherwise the file's full path. Without a case file path the file is returned
    /// as it is.
    /// </summary>
    public static string DeduceRelativePath(string caseFilePath, string file)
    {
      if (string.IsNullOrEmpty(caseFilePath) || string.IsNullOrEmpty(file) || IsUrl(file))
        return file;
      string folder = Path.GetDirectoryName(Path.GetFullPath(caseFilePath));
      string full = Path.GetFullPath(file);
      string prefix = folder.EndsWith(Path.DirectorySeparatorChar.ToString()) ? folder : folder + Path.DirectorySeparatorChar;
      if (full.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
        return full.Substring(prefix.Length);
      return full;
    }

    /// <summary>
    /// Opens the given location (relative locations are resolved like LocationAsAbsolutePath)
    /// with the program the system associates with it.
    /// </summary>
    public void Open(string location)
    {
      ShellHelper.ShellExecuteWithFallBackToOpenWith(MakeAbsolute(location));
    }

    /// <summary>
    /// Called after a link was built from an older file by hand: an empty name takes the
    /// location, so the link is not shown blank.
    /// </summary>
    internal void FinalizeDeserialization()
    {
      if (string.IsNullOrEmpty(_Name))
        _Name = _Location;
    }

    public override string Text
    {
      get
      {
        if (Code.Trim().Length==0) return Name;
        else return Code + " " + Name;
      }
    }

    public override ImageIndex TreeViewImageIndex
    {
      get { return ImageIndex.BallPurple; }
    }

    public override ValidationError[] Validate()
    {
      List<ValidationError> le = new List<ValidationError>();
      if (Name == null || Name.Length == 0) le.Add(new ValidationError(this, "Name", LocalizedStrings.Validation_CannotBeEmpty));
      return le.ToArray();
    }

    public override AbstractListViewColumn[] CreateColumnHeaders()
    {
      return new AbstractListViewColumn[] {
        new AbstractListViewColumn() { Text = GetPropertyDescription("Code") },
        new AbstractListViewColumn() { Text = GetPropertyDescription("Name") },
        new AbstractListViewColumn() { Text = GetPropertyDescription("Location") }
      };
    }

    public override AbstractListViewItem CreateListViewItem()
    {
      AbstractListViewItem lvi = new AbstractListViewItem(Code);
      lvi.SubItems.Add(new AbstractListViewSubItem(Name));
      lvi.SubItems.Add(new AbstractListViewSubItem(Location));
      lvi.Tag = this;
      return lvi;
    }

    /// <summary>
    /// Element order here must match Deserialize.
    /// </summary>
    internal override void Serialize(BowTieXmlWriter writer)
    {
      writer.BeginElement("DocumentLink");
      base.Serialize(writer);
      writer.WriteValue("Code", Code);
      writer.WriteValue("Name", Name);
      writer.WriteValue("Description", Description);
      writer.WriteValue("Location", Location);
      writer.WriteValue("WikiCode", WikiCode);
      writer.WriteValue("LegacyUniqueId", LegacyUniqueId);
      writer.WriteEntityList(DocumentLinks, "DocumentLinks");
      writer.EndElement();
    }

    internal override void Deserialize(XmlCaseReader reader)
    {
      reader.BeginElement("DocumentLink");
      base.Deserialize(reader);
      Code = reader.ReadStringElement("Code");
      Name = reader.ReadStringElement("Name");
      Description = reader.ReadStringElement("Description");
      Location = reader.ReadStringElement("Location");
      if (reader.fileVersion >= FileVersion.ReportFieldsAdded) WikiCode = reader.ReadStringElement("WikiCode");
      LegacyUniqueId = reader.ReadIntElement("LegacyUniqueId");
      // The nested list was called ReferenceDocuments before DocumentLinksRenamed.
      if (reader.fileVersion < FileVersion.DocumentLinksRenamed)
        reader.ReadEntityList(DocumentLinks, "ReferenceDocuments");
      else
        reader.ReadEntityList(DocumentLinks, "DocumentLinks");
      reader.EndElement();
    }
  }
}
