/*
 * Defines the lookup-style entities of a bow-tie case file and their XML round trip. Competencies
 * carry a description and a nested list of child competencies. Activity categories and BRF codes
 * carry a code, a name, a long description, display colors and a hatch pattern, and each has a
 * container entity that holds its list. Every type writes one XML element in Serialize and reads
 * the same element back in Deserialize, in the same field order and with base entity data first;
 * the reader's fileVersion decides which fields older files contain. Every property setter calls
 * EnsureWritable before it stores a value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
	#region Competency
	/// <summary>
	/// A described entity that owns a list of further Competency objects, so competencies can nest
	/// to any depth.
	/// </summary>
	[TypeDescription("Competency", "Competencies", "Compcy.")]
	public class Competency : Entity
	{
		#region Simple Properties

		/// <summary>
		/// Starts empty rather than null, so Validate reports a new competency as having no
		/// description until one is set.
		/// </summary>
		string description = "";
		[Searchable(UseAutoComplete=true, UseInSpellCheck=true, UseInTextSearch=true),
		PropertyDescription("Description", PropertyCategory.None)]
		public string Description
		{
			get { return description; }
			set {
				// The writability check runs before the field is assigned, so any refusal happens
				// before the entity's state changes.
				this.EnsureWritable();
				description = value;
			}
		}

		/// <summary>
		/// Built in the constructor with this entity as its first argument and exposed without a
		/// setter; callers change its contents and never replace the list itself.
		/// </summary>
		EntityList<Competency> competencies;
		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
		[CollectionType(typeof(Competency))]
		public EntityList<Competency> Competencies
		{
			get { return competencies; }
		}

		#endregion

		#region BowTieCaseFile

		public Competency(BowTieCaseFile bowTieCaseFile)
			: base(bowTieCaseFile)
		{
			this.competencies = new EntityList<Competency>(this, false);
		}

		#endregion
		#region ICanValidate Members

		public override ValidationError[] Validate()
		{
			List<ValidationError> errors = new List<ValidationError>();
			// Null and zero length both count as missing; a description made only of spaces
			// passes, because only Length is tested.
			if (this.description == null || this.description.Length == 0)
				errors.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
			return errors.ToArray();
		}

		#endregion
		#region Listable Implementation

		/// <summary>
		/// Returns the raw field, so an entity with no description shows an empty label.
		/// </summary>
		public override string Text
		{
			get { return this.description; }
		}

		public override ImageIndex TreeViewImageIndex
		{
			get { return Entity.ImageIndex.PlusSignYellow; }
		}

		public override AbstractListViewColumn[] CreateColumnHeaders()
		{
			// A single column whose header is the display name registered for the Description
			// property; CreateListViewItem fills exactly that one column.
			AbstractListViewColumn[] columnHeaders = new AbstractListViewColumn[1];
			columnHeaders[0] = new AbstractListViewColumn();
			columnHeaders[0].Text = this.GetPropertyDescription("Description");
			return columnHeaders;
		}

		public override AbstractListViewItem CreateListViewItem()
		{
			AbstractListViewItem item = new AbstractListViewItem(this.Description);
			// The Tag points back to this entity so a selected row can be mapped to its source
			// object.
			item.Tag = this;
			return item;
		}

		#endregion
		#region Storeable Implementation

		internal override void Serialize(BowTieXmlWriter context)
		{
			// The write order must mirror Deserialize: base data, then Description, then the child
			// list under "Competencies", where each child writes its own nested Competency
			// element.
			context.BeginElement("Competency");
			base.Serialize(context);
			context.WriteValue("Description", this.Description);
			context.WriteEntityList(this.Competencies, "Competencies");
			context.EndElement();
		}

		internal override void Deserialize(XmlCaseReader context)
		{
			context.BeginElement("Competency");
			base.Deserialize(context);
			this.Description = context.ReadStringElement("Description");
			// Files older than Version370 have no Competencies element, so the child list stays
			// empty when they are loaded.
			if (context.fileVersion >= FileVersion.Version370)
				context.ReadEntityList(this.Competencies, "Competencies");
			context.EndElement();
		}
		
		#endregion
	}

	#endregion
	#region Activity Category container
	/// <summary>
	/// Activity Category Container
	/// </summary>
	[TypeDescription("Activity Category Container", "Activity Category Containers", "Act. Cat. cont.")]
	public class ActivityCategoryContainer : ContainerEntity
	{
		#region List of Activity Categories

		/// <summary>
		/// Created in the constructor and never reassigned; the property below exposes it
		/// read-only.
		/// </summary>
		EntityList<ActivityCategory> activityCategories;
		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
		[CollectionType(typeof(ActivityCategory))]
		public EntityList<ActivityCategory> ActivityCategories
		{
			get { return activityCategories; }
		}

		#endregion

		#region BowTieCaseFile

		public ActivityCategoryContainer(BowTieCaseFile bowTieFile)
			: base(bowTieFile)
		{
			this.activityCategories = new EntityList<ActivityCategory>(this, false);
		}

		#endregion

		#region Storeable Implementation

		internal override void Serialize(BowTieXmlWriter context)
		{
			// The element name is "ActivityCategories" and the list is written under "Entries";
			// Deserialize expects exactly these names.
			context.BeginElement("ActivityCategories");
			base.Serialize(context);
			context.WriteEntityList(this.ActivityCategories, "Entries");
			context.EndElement();
		}

		internal override void Deserialize(XmlCaseReader context)
		{
			context.BeginElement("ActivityCategories");
			base.Deserialize(context);
			context.ReadEntityList(this.ActivityCategories, "Entries");
			// For files older than Version200, the entries just read are passed with the reader to
			// the case file's RebindEntityList before the element is closed.
			if (context.fileVersion < FileVersion.Version200)
				this.OwningBowTieCaseFile.RebindEntityList(this.ActivityCategories, context);
			context.EndElement();
		}

		#endregion

		#region ContainerEntity override

		/// <summary>
		/// A container that has no owning case file reports itself writable. Otherwise it takes its
		/// read-only state from the case file's lookup table container, so this list and the BRF
		/// code list lock and unlock together.
		/// </summary>
		public override bool IsReadOnly
		{
			get { return (this.OwningBowTieCaseFile == null) ? false : this.OwningBowTieCaseFile.LookupTableContainer.IsReadOnly; }
		}

		#endregion
	}

	#endregion
	#region Activity Category
	/// <summary>
	/// Activity Category
	/// </summary>
	[TypeDescription("Activity Category", "Activity Categories", "Act. Cat.")]
	public class ActivityCategory : Entity, ILookupItem, IHasCode, IHasDescription, IHasLongDescription, IHasColors
	{
		#region Simple Properties

		/// <summary>
		/// Code, name and long description default to empty strings, which are the values kept when
		/// an older file lacks these elements.
		/// </summary>
		string code = "";
		[Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true),
		PropertyDescription("Code", PropertyCategory.None)]
		public string Code
		{
			get { return this.code; }
			set
			{
				this.EnsureWritable();
				this.code = value;
			}
		}

		string description = "";
		[Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true),
		PropertyDescription("Name", PropertyCategory.None)]
		public string Description
		{
			get { return description; }
			set {
				this.EnsureWritable();
				description = value;
			}
		}

		string longDescription = "";
		[Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true),
		PropertyDescription("Description", PropertyCategory.None)]
		public string LongDescription
		{
			get { return this.longDescription; }
			set
			{
				this.EnsureWritable();
				this.longDescription = value;
			}
		}
		/// <summary>
		/// The setter compares before storing, but EnsureWritable is still called when the value is
		/// unchanged, so assigning the same color to a read-only entity still goes through the
		/// check.
		/// </summary>
		Color color = Color.Black;
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false),
		PropertyDescription("Color", PropertyCategory.None)]
		public Color Color
		{
			get { return this.color; }
			set
			{
				this.EnsureWritable();
				if (value != this.color)
					this.color = value;
			}
		}
		Color textColor = Color.Black;
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false),
		PropertyDescription("Text Color", PropertyCategory.None)]
		public Color TextColor
		{
			get { return this.textColor; }
			set
			{
				this.EnsureWritable();
				if (value != this.textColor)
					this.textColor = value;
			}
		}
		Color patternColor = Color.White;
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false),
		PropertyDescription("Pattern color", PropertyCategory.None)]
		public Color PatternColor
		{
			get { return this.patternColor; }
			set
			{
				this.EnsureWritable();
				if (value != this.patternColor)
					this.patternColor = value;
			}
		}
		/// <summary>
		/// The default is -1 cast to HatchStyle, a value that no named HatchStyle member has.
		/// </summary>
		System.Drawing.Drawing2D.HatchStyle pattern = (System.Drawing.Drawing2D.HatchStyle)(-1);
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false),
		PropertyDescription("Pattern", PropertyCategory.None)]
		public System.Drawing.Drawing2D.HatchStyle Pattern
		{
			get { return this.pattern; }
			set
			{
				this.EnsureWritable();
				if (value != this.pattern)
					this.pattern = value;
			}
		}

		#endregion

		#region BowTieCaseFile

		public ActivityCategory(BowTieCaseFile bowTieCaseFile)
			: base(bowTieCaseFile)
		{
		}

		#endregion
		#region ICanValidate Members

		public override ValidationError[] Validate()
		{
			List<ValidationError> errors = new List<ValidationError>();
			// Only the name is required; an empty Code passes validation here, unlike BrfCode.
			if (this.description == null || this.description.Length == 0)
				errors.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
			return errors.ToArray();
		}

		#endregion
		#region Listable Implementation

		public override string Text
		{
			// Uses the name alone, even when a Code is set.
			get { return this.Description; }
		}

		public override AbstractListViewColumn[] CreateColumnHeaders()
		{
			AbstractListViewColumn[] columnHeaders = new AbstractListViewColumn[1];
			columnHeaders[0] = new AbstractListViewColumn();
			// One column under the display name of Description, which the attribute above sets to
			// "Name".
			columnHeaders[0].Text = this.GetPropertyDescription("Description");
			return columnHeaders;
		}

		public override AbstractListViewItem CreateListViewItem()
		{
			AbstractListViewItem item = new AbstractListViewItem(this.Description);
			item.Tag = this;
			return item;
		}

		#endregion
		#region Storeable Implementation

		internal override void Serialize(BowTieXmlWriter context)
		{
			// Writes Description, Code, LongDescription, the three colors and Pattern in that
			// order; Deserialize reads them back in the same sequence.
			context.BeginElement("ActivityCategory");
			base.Serialize(context);
			context.WriteValue("Description", this.Description);
			context.WriteValue("Code", this.Code);
			context.WriteValue("LongDescription", this.LongDescription);
			context.WriteValue("Color", this.Color);
			context.WriteValue("TextColor", this.TextColor);
			context.WriteValue("PatternColor", this.PatternColor);
			context.WriteValue("Pattern", this.Pattern);
			context.EndElement();
		}

		internal override void Deserialize(XmlCaseReader context)
		{
			context.BeginElement("ActivityCategory");
			base.Deserialize(context);
			this.Description = context.ReadStringElement("Description");
			// Files before Version310 store only the name. Every other property keeps its field
			// default: empty strings, black color and text color, white pattern color and the -1
			// pattern.
			if (context.fileVersion >= FileVersion.Version310)
			{
				this.Code = context.ReadStringElement("Code");
				this.LongDescription = context.ReadStringElement("LongDescription");
				this.Color = context.ReadColorElement("Color");
				this.TextColor = context.ReadColorElement("TextColor");
				this.PatternColor = context.ReadColorElement("PatternColor");
				this.Pattern = context.ReadHatchStyleElement("Pattern");
			}
			context.EndElement();
		}

		#endregion
	}

	#endregion
	#region BrfCode container
	/// <summary>
	/// BRF Code container
	/// </summary>
	[TypeDescription("BRF Codes Container", "BRF Codes Containers", "BRF cont.")]
	public class BrfCodeContainer : ContainerEntity
	{
		#region List of BRF Codess

		/// <summary>
		/// Holds the BRF codes; created once in the constructor and never replaced.
		/// </summary>
		EntityList<BrfCode> brfcodes;
		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
		[CollectionType(typeof(BrfCode))]
		public EntityList<BrfCode> BrfCodes
		{
			get { return brfcodes; }
		}

		#endregion

		#region BowTieCaseFile

		public BrfCodeContainer(BowTieCaseFile bowTieFile)
			: base(bowTieFile)
		{
			this.brfcodes = new EntityList<BrfCode>(this, false);
		}

		#endregion

		#region Storeable Implementation

		internal override void Serialize(BowTieXmlWriter context)
		{
			// Writes the list as "Entries" inside a "BrfCodes" element, the same layout the
			// activity category container uses.
			context.BeginElement("BrfCodes");
			base.Serialize(context);
			context.WriteEntityList(this.BrfCodes, "Entries");
			context.EndElement();
		}

		internal override void Deserialize(XmlCaseReader context)
		{
			context.BeginElement("BrfCodes");
			base.Deserialize(context);
			context.ReadEntityList(this.BrfCodes, "Entries");
			// As in the activity category container, lists from files older than Version200 go
			// through RebindEntityList after reading.
			if (context.fileVersion < FileVersion.Version200)
				this.OwningBowTieCaseFile.RebindEntityList(this.BrfCodes, context);
			context.EndElement();
		}

		#endregion

		#region ContainerEntity override

		/// <summary>
		/// Shares its read-only state with the lookup table container; with no owning case file it
		/// reports writable.
		/// </summary>
		public override bool IsReadOnly
		{
			get { return (this.OwningBowTieCaseFile == null) ? false : this.OwningBowTieCaseFile.LookupTableContainer.IsReadOnly; }
		}

		#endregion
	}

	#endregion
	#region BRF Code
	/// <summary>
	/// BrfCode
	/// </summary>
	[TypeDescription("BRF Code", "BRF Codes", "BRF")]
	public class BrfCode : Entity, ILookupItem, IHasCode, IHasDescription, IHasLongDescription, IHasColors
	{
		#region Simple Properties

		/// <summary>
		/// Both code and name default to empty, so a new BRF code fails validation twice until both
		/// are filled in.
		/// </summary>
		string code = "";
		[Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true),
		PropertyDescription("Code", PropertyCategory.None)]
		public string Code
		{
			get { return this.code; }
			set
			{
				this.EnsureWritable();
				this.code = value;
			}
		}

		string description = "";
		[Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true),
		PropertyDescription("Name", PropertyCategory.None)]
		public string Description
		{
			get { return description; }
			set {
				this.EnsureWritable();
				description = value;
			}
		}
		string longDescription = "";
		[Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true),
		PropertyDescription("Description", PropertyCategory.None)]
		public string LongDescription
		{
			get { return this.longDescription; }
			set
			{
				this.EnsureWritable();
				this.longDescription = value;
			}
		}
		Color color = Color.Black;
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false),
		PropertyDescription("Color", PropertyCategory.None)]
		public Color Color
		{
			get { return this.color; }
			set
			{
				this.EnsureWritable();
				if (value != this.color)
					this.color = value;
			}
		}
		Color textColor = Color.Black;
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false),
		PropertyDescription("Text Color", PropertyCategory.None)]
		public Color TextColor
		{
			get { return this.textColor; }
			set
			{
				this.EnsureWritable();
				if (value != this.textColor)
					this.textColor = value;
			}
		}
		Color patternColor = Color.White;
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false),
		PropertyDescription("Pattern color", PropertyCategory.None)]
		public Color PatternColor
		{
			get { return this.patternColor; }
			set
			{
				this.EnsureWritable();
				if (value != this.patternColor)
					this.patternColor = value;
			}
		}
		/// <summary>
		/// Same -1 default pattern as ActivityCategory, kept when an older file has no Pattern
		/// element.
		/// </summary>
		System.Drawing.Drawing2D.HatchStyle pattern = (System.Drawing.Drawing2D.HatchStyle)(-1);
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false),
		PropertyDescription("Pattern", PropertyCategory.None)]
		public System.Drawing.Drawing2D.HatchStyle Pattern
		{
			get { return this.pattern; }
			set
			{
				this.EnsureWritable();
				if (value != this.pattern)
					this.pattern = value;
			}
		}

		#endregion

		#region BowTieCaseFile

		public BrfCode(BowTieCaseFile bowTieCaseFile)
			: base(bowTieCaseFile)
		{
		}

		#endregion
		#region ICanValidate Members

		public override ValidationError[] Validate()
		{
			List<ValidationError> errors = new List<ValidationError>();
			// Both checks always run, so an entity with neither value set returns two errors, one
			// for Description and one for Code.
			if (this.description == null || this.description.Length == 0)
				errors.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
			if (this.code == null || this.code.Length == 0)
				errors.Add(new ValidationError(this, "Code", LocalizedStrings.Validation_CannotBeEmpty));
			return errors.ToArray();
		}

		#endregion
		#region Listable Implementation

		public override string Text
		{
			// Blank codes are left out of the label. With Code "B1" and Description "Spill" the
			// text is "B1 Spill"; with Code "  " Trim gives length 0 and the text is just "Spill".
			// A code that is not blank is shown untrimmed.
			get { return this.Code.Trim().Length > 0 ? this.Code + " " + this.Description : this.Description; }
		}

		public override AbstractListViewColumn[] CreateColumnHeaders()
		{
			// Two columns, Code then Description, in the same order that CreateListViewItem fills
			// them.
			AbstractListViewColumn[] columnHeaders = new AbstractListViewColumn[2];
			columnHeaders[0] = new AbstractListViewColumn();
			columnHeaders[0].Text = this.GetPropertyDescription("Code");
			columnHeaders[1] = new AbstractListViewColumn();
			columnHeaders[1].Text = this.GetPropertyDescription("Description");
			return columnHeaders;
		}

		public override AbstractListViewItem CreateListViewItem()
		{
			// The main text holds the code and the single sub-item holds the name, matching the
			// two headers.
			AbstractListViewItem item = new AbstractListViewItem(this.Code);
			item.SubItems.Add(new AbstractListViewSubItem(this.Description));
			item.Tag = this;
			return item;
		}

		#endregion
		#region Storeable Implementation

		internal override void Serialize(BowTieXmlWriter context)
		{
			context.BeginElement("BrfCode");
			base.Serialize(context);
			context.WriteValue("Description", this.Description);
			context.WriteValue("Code", this.Code);
			context.WriteValue("LongDescription", this.LongDescription);
			context.WriteValue("Color", this.Color);
			context.WriteValue("TextColor", this.TextColor);
			context.WriteValue("PatternColor", this.PatternColor);
			context.WriteValue("Pattern", this.Pattern);
			context.EndElement();
		}

		internal override void Deserialize(XmlCaseReader context)
		{
			context.BeginElement("BrfCode");
			// Files before Version400 use a shorter layout and base.Deserialize is not called. The
			// ID is read as an optional integer and the entity is registered with the reader only
			// when that ID is zero or more. After that only Description and Code are read, and all
			// other properties keep their defaults.
			if (context.fileVersion < FileVersion.Version400)
			{
				this.UniqueID = context.ReadOptionalInt("ID");
				if (this.UniqueID >= 0)
					context.AddEntity(this);
				this.Description = context.ReadStringElement("Description");
				this.Code = context.ReadStringElement("Code");
			}
			else
			{
				// From Version400 on, the layout matches Serialize: base data first, then the
				// name, the code, the long description, the three colors and the pattern.
				base.Deserialize(context);
				this.Description = context.ReadStringElement("Description");
				this.Code = context.ReadStringElement("Code");
				this.LongDescription = context.ReadStringElement("LongDescription");
				this.Color = context.ReadColorElement("Color");
				this.TextColor = context.ReadColorElement("TextColor");
				this.PatternColor = context.ReadColorElement("PatternColor");
				this.Pattern = context.ReadHatchStyleElement("Pattern");
			}
			context.EndElement();
		}

		#endregion
	}

	#endregion
}
