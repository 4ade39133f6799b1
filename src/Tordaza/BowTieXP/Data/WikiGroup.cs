/*
 * Models a wiki group: a code, a name and a description, plus owned lists of attachments and wiki
 * pages. Setters pass through EnsureWritable, and Deserialize fills the group through those same
 * setters. The display text combines code and name, and Validate requires both to be non-empty.
 * AllWikiPages lazily walks the nested page tree through the recursive GetHierarchy iterator.
 * SetReadOnly stores an override and tells the case file only when the value actually changes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Notifications;


namespace Tordaza.BowTieXP.Data
{
  [TypeDescription("Wiki Group", "Wiki Groups", "Wiki grp.")]
  public class WikiGroup : Entity, ICanSetReadOnly, IHasAttachments, IHasCode
  {
    public WikiGroup(BowTieCaseFile b) : base(b)
    {
      _Attachments = new EntityList<Attachment>(this, false);
      _WikiPages = new EntityList<WikiPage>(this, false);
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

    private readonly EntityList<Attachment> _Attachments;
    [CollectionType(typeof(Attachment))]
    [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
    public EntityList<Attachment> Attachments
    {
      get
      {
        return _Attachments;
      }
    }
    

    private readonly EntityList<WikiPage> _WikiPages;
    [CollectionType(typeof(WikiPage))]
    [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
    public EntityList<WikiPage> WikiPages
    {
      get
      {
        return _WikiPages;
      }
    }
    

    
    public override string Text
    {
      get
      {
        // Trimming treats a whitespace-only code as absent: code "  " with name "Intro" gives
        // "Intro", while code "W1" gives "W1 Intro".
        if (Code.Trim().Length==0) return Name;
        else return Code + " " + Name;
      }
    }

    public override ValidationError[] Validate()
    {
      List<ValidationError> le = new List<ValidationError>();
      // Only null or zero length fails here, so a code of spaces passes validation even though
      // Text treats it as absent.
      if (Code == null || Code.Length == 0) le.Add(new ValidationError(this, "Code", LocalizedStrings.Validation_CannotBeEmpty));
      
      if (Name == null || Name.Length == 0) le.Add(new ValidationError(this, "Name", LocalizedStrings.Validation_CannotBeEmpty));
      

      return le.ToArray();
    }

    /// <summary>
    /// Evaluated lazily on each enumeration, yielding each top-level page followed by all its
    /// nested pages before the next top-level page.
    /// </summary>
    internal IEnumerable<WikiPage> AllWikiPages => WikiPages.SelectMany(p => GetHierarchy(p));

    /// <summary>
    /// Yields the page itself first, then recurses into each child; every nesting level adds one
    /// more iterator layer to each yielded page.
    /// </summary>
    private static IEnumerable<WikiPage> GetHierarchy(WikiPage p)
    {
      yield return p;
      foreach (var p2 in p.WikiPages)
      {
        foreach (var p3 in GetHierarchy(p2))
        {
          yield return p3;
        }
      }
    }

    public override AbstractListViewColumn[] CreateColumnHeaders()
    {
      return new AbstractListViewColumn[] {
        new AbstractListViewColumn() 
        {
          Text = GetPropertyDescription("Code")
        },
        
        new AbstractListViewColumn() 
        {
          Text = GetPropertyDescription("Name")
        }
        
      };
    }

    public override AbstractListViewItem CreateListViewItem()
    {
      // The row's first cell is Code and its sub-item is Name, matching the column order built in
      // CreateColumnHeaders.
      AbstractListViewItem lvi = new AbstractListViewItem(Code);
      lvi.SubItems.Add(new AbstractListViewSubItem(Name));
      // Tag lets a selected list row be mapped back to this group.
      lvi.Tag = this;
      return lvi;
    }

    internal override void Serialize(BowTieXmlWriter Writer)
    {
      Writer.BeginElement("WikiGroup");
      base.Serialize(Writer);
      Writer.WriteValue("Code", Code);
      
      Writer.WriteValue("Name", Name);
      
      Writer.WriteValue("Description", Description);
      
      Writer.WriteEntityList(Attachments, "Attachments");
      
      Writer.WriteEntityList(WikiPages, "WikiPages");
      
      Writer.EndElement();
    }

    internal override void Deserialize(XmlCaseReader Reader)
    {
      Reader.BeginElement("WikiGroup");
      base.Deserialize(Reader);
      // Values are assigned through the property setters, so each one passes the same
      // EnsureWritable check as an edit does.
      Code = Reader.ReadStringElement("Code");
      
      Name = Reader.ReadStringElement("Name");
      
      Description = Reader.ReadStringElement("Description");
      
      Reader.ReadEntityList(Attachments, "Attachments");
      
      Reader.ReadEntityList(WikiPages, "WikiPages");
      
      Reader.EndElement();
    }
  
    public void SetReadOnly(bool? value)
    {
      // Comparing the nullable values means passing the current value again, including null twice,
      // raises no notification.
      if (value != readOnlyOverride)
      {
        readOnlyOverride = value;
        OwningBowTieCaseFile.OnReadOnlyChanged(this, new EventArgs());
      }
    }
  }
}
