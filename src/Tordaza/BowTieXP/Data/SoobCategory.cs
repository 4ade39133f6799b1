/*
 * Defines SoobCategory lookup entries and SoobCategoryContainer, the container entity that holds
 * them in an entity list. The container writes and reads that list as the Entries of a
 * SoobCategories element. Each entry keeps a code, a name, a long description, colors and a hatch
 * pattern, and each setter runs the write check before storing. Validation requires at least one
 * of code and name, and list views show code and name in two columns. Deserialize has two paths:
 * files before Version02_0_0_beta5 read the ID directly and hold a different set of elements,
 * while later files go through the base entity reader.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
	[TypeDescription("Soob Category Container", "Soob Category Containers", "SBCat. cont.")]
	public class SoobCategoryContainer : ContainerEntity
	{
		private EntityList<SoobCategory> multiSoobCategory;
		public SoobCategoryContainer(BowTieCaseFile owner)
			: base(owner)
		{
			multiSoobCategory = new EntityList<SoobCategory>(this, false);
		}

		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
		[CollectionType(typeof(SoobCategory))]
		public EntityList<SoobCategory> SoobCategories
		{
			get { return multiSoobCategory; }
		}
		internal override void Serialize(BowTieXmlWriter writer)
		{
			writer.BeginElement("SoobCategories");
			base.Serialize(writer);
			writer.WriteEntityList(SoobCategories, "Entries");
			writer.EndElement();
		}
		/// <summary>
		/// Entries are read into the existing list. For files older than Version03_0_0_comp, the
		/// owning case file's RebindEntityList then runs over the loaded list with the same reader.
		/// </summary>
		internal override void Deserialize(XmlCaseReader reader)
		{
			reader.BeginElement("SoobCategories");
			base.Deserialize(reader);
			reader.ReadEntityList(SoobCategories, "Entries");
			if (reader.fileVersion < FileVersion.Version03_0_0_comp) 
				OwningBowTieCaseFile.RebindEntityList(SoobCategories, reader);
			reader.EndElement();
		}

    /// <summary>
    /// Follows the read-only state of the case file's LookupTableContainer, and is false when there
    /// is no owning case file.
    /// </summary>
    public override bool IsReadOnly
    {
      get
      {
        return OwningBowTieCaseFile == null ? false : OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
      }
    }
	}

	[TypeDescription("Soob Category", "Soob Categories", "SBCat.")]
	public class SoobCategory : Entity, ILookupItem, IHasCode, IHasDescription, IHasLongDescription, IHasColors
	{
		private string fieldCode = "";
		private string fieldDescription = "";
		private string fieldLongDescription = "";
		
		/// <summary>
		/// Defaults are white fill, black text, white pattern color and a pattern of -1 cast to
		/// HatchStyle. They remain for any element an older file does not hold.
		/// </summary>
		private Color fieldColor = Color.White;
		private Color fieldTextColor = Color.Black;
		private Color fieldPatternColor = Color.White;
		private HatchStyle fieldPattern = (HatchStyle)(-1);

		public SoobCategory(BowTieCaseFile owner)
				: base(owner)
		{
		}

    [PropertyDescription("Code", PropertyCategory.None)]
    [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
    public string Code
    {
      get { return fieldCode; }
      set
      {
        EnsureWritable();
        fieldCode = value;
      }
    }


    [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
    [PropertyDescription("Name", PropertyCategory.None)]
		public string Description
		{
			get { return fieldDescription; }
			set
			{
				EnsureWritable();
				fieldDescription = value;
			}
		}

    [Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
    [PropertyDescription("Description", PropertyCategory.None)]
		public string LongDescription
		{
			get { return fieldLongDescription; }
			set
			{
				EnsureWritable();
				fieldLongDescription = value;
			}
		}

    [PropertyDescription("Color", PropertyCategory.None)]
    [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
    public Color Color
		{
			get { return fieldColor; }
			set
			{
				EnsureWritable();
				if (value != fieldColor)
				{
					fieldColor = value;
				}
			}
		}

    [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
    [PropertyDescription("Text Color", PropertyCategory.None)]
			public Color TextColor
			{
				get { return fieldTextColor; }
				set
				{
          EnsureWritable();
					if (value != fieldTextColor)
					{
						fieldTextColor = value;
					}
				}
			}

    [PropertyDescription("Pattern color", PropertyCategory.None)]
    [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
    public Color PatternColor
		{
			get { return fieldPatternColor; }
			set
			{
				EnsureWritable();
				if (value != fieldPatternColor)
				{
					fieldPatternColor = value;
				}
			}
		}

    [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
    [PropertyDescription("Pattern", PropertyCategory.None)]
		public HatchStyle Pattern
		{
			get { return fieldPattern; }
			set
			{
				EnsureWritable();
				if (value != fieldPattern)
				{
					fieldPattern = value;
				}
			}
		}

		/// <summary>
		/// An error arises only when code and name are both null or blank after trimming. It is
		/// added once for each of the two properties with the same message, so both fields are
		/// flagged. Code "A1" with an empty name passes.
		/// </summary>
		public override ValidationError[] Validate()
		{
			var errors = new List<ValidationError>();

			if ((Description == null || Description.Trim().Length == 0) && (Code == null || Code.Trim().Length == 0))
			{
				string pcode = GetPropertyDescription("Code");
				string pdescription = GetPropertyDescription("Description");
				string message = string.Format(LocalizedStrings.SoobCategory_And1CanNotBeBothEmpty, pcode, pdescription);
				errors.Add(new ValidationError(this, "Description", message));
				errors.Add(new ValidationError(this, "Code", message));
			}
			return errors.ToArray();
		}

		/// <summary>
		/// Uses the untrimmed code when it has any non-blank character: code "C2" with name "Wet"
		/// gives "C2 Wet", and code "" gives "Wet".
		/// </summary>
		public override string Text
		{
			get { return Code.Trim().Length > 0 ? Code + " " + Description : Description; }
		}

		public override AbstractListViewColumn[] CreateColumnHeaders()
		{
			// Two columns, code then name, in the same order as the cell and sub-item built by
			// CreateListViewItem.
			AbstractListViewColumn[] result = new AbstractListViewColumn[2];
			result[0] = new AbstractListViewColumn();
			result[0].Text = GetPropertyDescription("Code");
			result[1] = new AbstractListViewColumn();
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

		internal override void Serialize(BowTieXmlWriter writer)
		{
			// Description is written before Code, the same order Deserialize reads them in.
			writer.BeginElement("SoobCategory");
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
			reader.BeginElement("SoobCategory");
			// Files before Version02_0_0_beta5 are read without base.Deserialize. The ID is read
			// as an optional integer, and the entity is registered with the reader only when that
			// ID is zero or more.
			if (reader.fileVersion < FileVersion.Version02_0_0_beta5)
			{
        this.UniqueID = reader.ReadOptionalInt("ID");
        if (UniqueID >= 0)
			    reader.AddEntity(this);
				Description = reader.ReadStringElement("Description");
				Code = reader.ReadStringElement("Code");
				Color = reader.ReadColorElement("Color");
				TextColor = reader.ReadColorElement("TextColor");
				// PatternColor and Pattern are read only at Version02_0_2_beta5_comp or later;
				// otherwise the white and -1 defaults remain.
				if (reader.fileVersion >= FileVersion.Version02_0_2_beta5_comp)
				{
					PatternColor = reader.ReadColorElement("PatternColor");
					Pattern = reader.ReadHatchStyleElement("Pattern");
				}
        // For files from Version02_2_0_comp up to, but not including, Version02_2_2_comp,
        // IndicatesDependence is read and its value is not kept.
        if (reader.fileVersion >= FileVersion.Version02_2_0_comp && reader.fileVersion < FileVersion.Version02_2_2_comp)
          reader.ReadBoolElement("IndicatesDependence");
        // DocumentLinks is skipped, not read, for files before Version02_0_0_comp.
        if (reader.fileVersion < FileVersion.Version02_0_0_comp)
				  reader.SkipElement("DocumentLinks");
        if (reader.fileVersion >= FileVersion.Version02_2_5_comp)
        {
          LongDescription = reader.ReadStringElement("LongDescription");
        }
			}
			else
			{
				// Later files hold all seven fields after the base entity data, in the order
				// Serialize writes them.
				base.Deserialize(reader);
				Description = reader.ReadStringElement("Description");
				Code = reader.ReadStringElement("Code");
				LongDescription = reader.ReadStringElement("LongDescription");
				Color = reader.ReadColorElement("Color");
				TextColor = reader.ReadColorElement("TextColor");
				PatternColor = reader.ReadColorElement("PatternColor");
				Pattern = reader.ReadHatchStyleElement("Pattern");
				if (reader.fileVersion < FileVersion.Version02_0_0_comp)
					reader.SkipElement("DocumentLinks");
			}
			reader.EndElement();
		}
	}
}
