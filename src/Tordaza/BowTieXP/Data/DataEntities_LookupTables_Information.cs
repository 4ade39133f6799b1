/*
 * Defines three lookup-table entities of a case file: hazard categories (code, name, long
 * description, colours and a hatch pattern), job titles that nest into a tree under a container,
 * and a container of operation categories. Every property setter calls EnsureWritable before it
 * stores anything. The leaf entities reject an empty name in Validate, build their display Text
 * from Code and Description, and supply matching list columns and rows. Each type writes itself as
 * one XML element and reads it back along branches chosen by reader.fileVersion. The containers
 * are read-only whenever the case file's LookupTableContainer is, and are writable when they have
 * no owning case file.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using Tordaza.BowTieXP.Notifications;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;

namespace Tordaza.BowTieXP.Data
{
  [TypeDescription("Hazard Category", "Hazard Categories", "Haz. Cat.")]
  public class HazardCategory : Entity, ILookupItem, IHasCode, IHasDescription, IHasLongDescription, IHasColors
  {

    #region Fields
    private string _code = "";
    private string _description = "";
    private string _longDescription = "";
    private Color _color = Color.White;
    private Color _textColor = Color.Black;
    private Color _patternColor = Color.White;
    /// <summary>
    /// The default (HatchStyle)(-1) is not a named HatchStyle member. It is the value that
    /// Serialize writes when Pattern has never been set.
    /// </summary>
    private HatchStyle _pattern = (HatchStyle)(-1);
    #endregion

    #region Fundamentals
    public HazardCategory(BowTieCaseFile b) : base(b) { }
    #endregion

    #region Properties
    [PropertyDescription("Code", PropertyCategory.None)]
    [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
    public string Code
    {
      get { return _code; }
      set
      {
        // The check runs before the assignment, so _code changes only after EnsureWritable has
        // returned. Loading from a file also goes through this setter, because Deserialize assigns
        // the properties rather than the fields.
        EnsureWritable();
        _code = value;
      }
    }

    [PropertyDescription("Name", PropertyCategory.None)]
    [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
    public string Description
    {
      get { return _description; }
      set
      {
        EnsureWritable();
        _description = value;
      }
    }

    [PropertyDescription("Description", PropertyCategory.None)]
    [Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
    public string LongDescription
    {
      get { return _longDescription; }
      set
      {
        EnsureWritable();
        _longDescription = value;
      }
    }

    [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
    [PropertyDescription("Color", PropertyCategory.None)]
    public Color Color
    {
      get { return _color; }
      set
      {
        EnsureWritable();
        // The new colour is stored only when it differs from the current one. An equal value
        // leaves the field as it is, which ends up the same as a plain assignment.
        if (value != _color)
        {
          _color = value;
        }
      }
    }

    [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
    [PropertyDescription("Text Color", PropertyCategory.None)]
    public Color TextColor
    {
      get { return _textColor; }
      set
      {
        EnsureWritable();
        if (value != _textColor)
        {
          _textColor = value;
        }
      }
    }

    [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
    [PropertyDescription("Pattern color", PropertyCategory.None)]
    public Color PatternColor
    {
      get { return _patternColor; }
      set
      {
        EnsureWritable();
        if (value != _patternColor)
        {
          _patternColor = value;
        }
      }
    }

    [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
    [PropertyDescription("Pattern", PropertyCategory.None)]
    public HatchStyle Pattern
    {
      get { return _pattern; }
      set
      {
        EnsureWritable();
        if (value != _pattern)
        {
          _pattern = value;
        }
      }
    }
    #endregion

    #region Validation
    public override ValidationError[] Validate()
    {
      List<ValidationError> errors = new List<ValidationError>();
      // Only null or zero-length names fail. A name made only of spaces, such as "  ", passes this
      // check. At most one error is returned.
      if ((Description == null) || (Description.Length == 0))
        errors.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
      return errors.ToArray();
    }
    #endregion

    #region Overridden Methods
    public override string Text
    {
      get
      {
        // The code is added in front only if it has non-blank text. For example, Code "H1" and
        // Description "Fire" give "H1 Fire", while Code "  " gives just "Fire".
        return (Code.Trim().Length > 0) ? Code + " " + Description : Description;
      }
    }
    #endregion

    #region Overriden list support methods
    public override AbstractListViewColumn[] CreateColumnHeaders()
    {
      AbstractListViewColumn[] result = new AbstractListViewColumn[]
        {
          new AbstractListViewColumn(),
          new AbstractListViewColumn(),
        };
      // The header order must match CreateListViewItem, where the item text is Code and the first
      // sub-item is Description.
      result[0].Text = GetPropertyDescription("Code");
      result[1].Text = GetPropertyDescription("Description");
      return result;
    }
    public override AbstractListViewItem CreateListViewItem()
    {
      AbstractListViewItem item = new AbstractListViewItem(Code);
      item.SubItems.Add(new AbstractListViewSubItem(Description));
      // Tag keeps a reference back to this entity, so a selected row can be mapped back to its
      // category.
      item.Tag = this;
      return item;
    }
    #endregion

    #region Overridden Codec Support Methods
    internal override void Serialize(BowTieXmlWriter writer)
    {
      // The values are written in the same order that the current-format branch of Deserialize
      // reads them back.
      writer.BeginElement("HazardCategory");
      base.Serialize(writer);
      writer.WriteValue("Description", Description);
      writer.WriteValue("Code", Code);
      writer.WriteValue("LongDescription", LongDescription);
      writer.WriteValue("Color", Color);
      writer.WriteValue("TextColor", TextColor);
      writer.WriteValue("PatternColor", PatternColor);
      writer.WriteValue("Pattern", Pattern);
      writer.EndElement();
    }
    internal override void Deserialize(XmlCaseReader reader)
    {
      reader.BeginElement("HazardCategory");
      // Files older than ExtendedHazardCategories have no base entity data. The ID is read as an
      // optional int, and the entity is registered only when the ID is 0 or more. Before Version2
      // only Description is present. From Version2 on, Code and TextColor are also read, and the
      // background colour comes from "TextBackColor" into Color. LongDescription, PatternColor and
      // Pattern keep their defaults.
      if (reader.fileVersion < FileVersion.ExtendedHazardCategories)
      {
        UniqueID = reader.ReadOptionalInt("ID");
        if (UniqueID >= 0) reader.AddEntity(this);
        Description = reader.ReadStringElement("Description");
        if (reader.fileVersion >= FileVersion.Version2)
        {
          Code = reader.ReadStringElement("Code");
          TextColor = reader.ReadColorElement("TextColor");
          Color = reader.ReadColorElement("TextBackColor");
        }
      }
      else
      {
        // In the current format, base.Deserialize reads the common entity data before the
        // category's own values. This mirrors Serialize.
        base.Deserialize(reader);
        Description = reader.ReadStringElement("Description");
        Code = reader.ReadStringElement("Code");
        LongDescription = reader.ReadStringElement("LongDescription");
        Color = reader.ReadColorElement("Color");
        TextColor = reader.ReadColorElement("TextColor");
        PatternColor = reader.ReadColorElement("PatternColor");
        Pattern = reader.ReadHatchStyleElement("Pattern");
      }
      reader.EndElement();
    }  
    #endregion

  } // HazardCategory

  [TypeDescription("Job Title Container", "Job Title Containers", "JobT. cont.")]
  public class JobTitleContainer : ContainerEntity
  {
    #region Fields
    /// <summary>
    /// This list is created with the container as its owner and holds only the top-level job
    /// titles. Deeper titles live in each JobTitle's own list.
    /// </summary>
    EntityList<JobTitle> _jobTitles;
    #endregion

    #region Fundamentals
    public JobTitleContainer(BowTieCaseFile b) : base(b)
    {
      _jobTitles = new EntityList<JobTitle>(this, false);
    }
    #endregion

    #region Properties
    [CollectionType(typeof(JobTitle))]
    [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
    public EntityList<JobTitle> JobTitles
    {
      get { return _jobTitles; }
    }
    #endregion

    /// <summary>
    /// Builds a new list on each call, walking the tree depth-first with each parent placed before
    /// its children. For example, roots A (child A1, which has child A1a) and B give A, A1, A1a, B.
    /// </summary>
    internal Entity[] FlattenedJobTitles
    {
      get 
      {
        EntityList<JobTitle> result = new EntityList<JobTitle>();
        foreach (JobTitle jt in JobTitles)
        {
          result.Add(jt);
          FillInDescendents(result, jt);
        }
        return result.ToArray();
      }
    }

    /// <summary>
    /// Recursively appends all descendants of jt, each one followed by its own subtree, keeping the
    /// parent-first order used by FlattenedJobTitles.
    /// </summary>
    private void FillInDescendents(EntityList<JobTitle> result, JobTitle jt)
    {
      foreach (JobTitle desc in jt.JobTitles)
      {
        result.Add(desc);
        FillInDescendents(result, desc);
      }
    }

    #region Overridden Codec Support Methods
    internal override void Serialize(BowTieXmlWriter writer)
    {
      writer.BeginElement("JobTitles");
      base.Serialize(writer);
      writer.WriteEntityList(JobTitles, "Entries");
      writer.EndElement();
    }
    internal override void Deserialize(XmlCaseReader reader)
    {
      // Before Version3 the element is named "JobTitleContainer", its list is named "JobTitles",
      // and no base entity data is read. Later files use "JobTitles" with an "Entries" list after
      // base.Deserialize, matching Serialize.
      if (reader.fileVersion < FileVersion.Version3)
      {
        reader.BeginElement("JobTitleContainer");
        reader.ReadEntityList(JobTitles, "JobTitles");
        // For files older than Version6, the loaded list is passed to RebindEntityList together
        // with the reader. This happens after the whole list has been read.
        if (reader.fileVersion < FileVersion.Version6) OwningBowTieCaseFile.RebindEntityList(JobTitles, reader);
      }
      else
      {
        reader.BeginElement("JobTitles");
        base.Deserialize(reader);
        reader.ReadEntityList(JobTitles, "Entries");
        if (reader.fileVersion < FileVersion.Version6) OwningBowTieCaseFile.RebindEntityList(JobTitles, reader);
      }
      reader.EndElement();
    } 
    #endregion

    public override bool IsReadOnly
    {
      // With no owning case file the container is writable. Otherwise it follows the case file's
      // lookup-table container.
      get { return (OwningBowTieCaseFile == null) ? false : OwningBowTieCaseFile.LookupTableContainer.IsReadOnly; }
    }
  }
  
  [TypeDescription("Job Title", "Job Titles", "JobT.")]
  public class JobTitle : Entity, ISystemGroupMember, IHasCode, IHasDescription, IHasLongDescription
  {
    #region Fields
    /// <summary>
    /// Child job titles, each owned by this title, form the tree that FlattenedJobTitles walks. The
    /// list starts empty.
    /// </summary>
    EntityList<JobTitle> _jobTitles;
    string _code = "";
    string _description = "";
    string _longDescription = "";
    #endregion

    #region Fundamentals
    public JobTitle(BowTieCaseFile b) : base(b)
    {
      _jobTitles = new EntityList<JobTitle>(this, false);
    }
    #endregion

    #region Properties
    [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
    [PropertyDescription("Code", PropertyCategory.None)]
    public string Code
    {
      get { return _code; }
      set
      {
        EnsureWritable();
        _code = value;
      }
    }

    [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
    [PropertyDescription("Name", PropertyCategory.None)]
    public string Description
    {
      get { return _description; }
      set
      {
        EnsureWritable();
        _description = value;
      }
    }

    [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
    [PropertyDescription("Description", PropertyCategory.None)]
    public string LongDescription
    {
      get { return _longDescription; }
      set
      {
        EnsureWritable();
        _longDescription = value;
      }
    }

    [CollectionType(typeof(JobTitle))]
    [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
    public EntityList<JobTitle> JobTitles
    {
      get { return _jobTitles; }
    }
    #endregion

    #region Validation
    public override ValidationError[] Validate()
    {
      List<ValidationError> errors = new List<ValidationError>();
      if ((Description == null) || (Description.Length == 0))
        errors.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
      return errors.ToArray();
    }
    #endregion

    #region Overridden Methods
    public override string Text
    {
      get
      {
        // This uses the same rule as HazardCategory.Text: Code "JT7" with Description "Operator"
        // gives "JT7 Operator", and a blank code gives just "Operator".
        return (Code.Trim().Length > 0) ? Code + " " + Description : Description;
      }
    }
    #endregion

    #region Overriden list support methods
    public override AbstractListViewColumn[] CreateColumnHeaders()
    {
      AbstractListViewColumn[] result = new AbstractListViewColumn[]
        {
          new AbstractListViewColumn(),
          new AbstractListViewColumn(),
        };
      result[0].Text = GetPropertyDescription("Code");
      result[1].Text = GetPropertyDescription("Description");
      return result;
    }
    public override AbstractListViewItem CreateListViewItem()
    {
      AbstractListViewItem item = new AbstractListViewItem(Code);
      item.SubItems.Add(new AbstractListViewSubItem(Description));
      item.Tag = this;
      return item;
    }
    #endregion

    #region Overridden Codec Support Methods
    internal override void Serialize(BowTieXmlWriter writer)
    {
      writer.BeginElement("JobTitle");
      base.Serialize(writer);
      writer.WriteValue("Description", Description);
      writer.WriteValue("Code", Code);
      writer.WriteValue("LongDescription", LongDescription);
      // Writing the child list recurses through each child's Serialize, so the whole subtree is
      // stored inside this title's element.
      writer.WriteEntityList(_jobTitles, "JobTitles");
      writer.EndElement();
    }
    internal override void Deserialize(XmlCaseReader reader)
    {
      reader.BeginElement("JobTitle");
      // Before Version3, the ID is optional and the entity is registered only when the ID is not
      // negative. In this layout Code comes before Description, the reverse of the later layout.
      // There is no long description and there are no child titles.
      if (reader.fileVersion < FileVersion.Version3)
      {
        // is <3
        UniqueID = reader.ReadOptionalInt("ID");
        if (UniqueID >= 0) reader.AddEntity(this);
        Code = reader.ReadStringElement("Code");
        Description = reader.ReadStringElement("Description");
      }
      else
      {
        base.Deserialize(reader);
        Description = reader.ReadStringElement("Description");
        Code = reader.ReadStringElement("Code");
        // LongDescription exists only from Version4, and child titles only from PositionsAdded. In
        // older files these keep their empty defaults.
        if (reader.fileVersion >= FileVersion.Version4)
        {
          LongDescription = reader.ReadStringElement("LongDescription");
        }
        if(reader.fileVersion >= FileVersion.PositionsAdded)
        {
          // Reading the children recurses into each child's Deserialize, rebuilding the subtree
          // under this title.
          reader.ReadEntityList(_jobTitles, "JobTitles");
        }
      }
      reader.EndElement();
    }
    #endregion

  }

  [TypeDescription("Operation Category Container", "Operation Category Containers", "Op. Cat. cont.")]
  public class OperationCategoryContainer : ContainerEntity
  {
    #region Fields
    /// <summary>
    /// This list is created with the container as its owner and holds the operation categories.
    /// </summary>
    EntityList<OperationCategory> _operationCategories;
    #endregion

    #region Fundamentals
    public OperationCategoryContainer(BowTieCaseFile b) : base(b)
    {
      _operationCategories = new EntityList<OperationCategory>(this, false);
    } 
    #endregion

    #region Properties
    [CollectionType(typeof(OperationCategory))]
    [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
    public EntityList<OperationCategory> OperationCategories
    {
      get { return _operationCategories; }
    }
    #endregion

    #region Overridden Codec Support Methods
    internal override void Serialize(BowTieXmlWriter writer)
    {
      writer.BeginElement("OperationCategories");
      base.Serialize(writer);
      writer.WriteEntityList(OperationCategories, "Entries");
      writer.EndElement();
    }
    internal override void Deserialize(XmlCaseReader reader)
    {
      // Unlike the job title container, every file version reads the same element and list names,
      // with base entity data first.
      reader.BeginElement("OperationCategories");
      base.Deserialize(reader);
      reader.ReadEntityList(OperationCategories, "Entries");
      // For files older than Version6, the list is handed to RebindEntityList after it has been
      // read, in the same way as for job titles.
      if (reader.fileVersion < FileVersion.Version6) OwningBowTieCaseFile.RebindEntityList(OperationCategories, reader);
      reader.EndElement();
    }
    #endregion

    public override bool IsReadOnly
    {
      // Read-only state is taken from the case file's LookupTableContainer. Without an owning case
      // file the container is writable.
      get { return (OwningBowTieCaseFile == null) ? false : OwningBowTieCaseFile.LookupTableContainer.IsReadOnly; }
    }
  }
}
