/*
 * Defines three levels of BSCAT cause entities and containers for the level 2 and level 3 causes.
 * Each cause holds a code, a name and a long description, and can contain child causes of its own
 * type, so each level forms a tree. Serialize writes the base content, the three strings and then
 * the child list. Deserialize reads them back in the same order, and which elements it expects
 * depends on the file version. For older files, Deserialize splits a combined "code - name" string
 * into a prefixed code and a name. The containers hold the top-level causes, can flatten a tree
 * into one array, and take their read-only state from the case file's lookup table container.
 */
using System.Linq;
using Tordaza.BowTieXP.Notifications;


namespace Tordaza.BowTieXP.Data.Incidents.Bscat
{
	/// <summary>
	/// Level-1 cause whose Text, list-view row and XML are all built from Code and Description,
	/// with nested level-1 causes held in BscatLevel1Causes.
	/// </summary>
	[TypeDescription("BSCAT Immediate Cause", "BSCAT Immediate Causes", "BSCAT I.C.")]
	public class BscatLevel1Cause : Level1Cause, IHasCode, IHasDescription, IHasLongDescription
	{
		/* Member variables */
		private EntityList<BscatLevel1Cause> fLevel1Causes;

		/// <summary>
		/// Starts as an empty string rather than null because Text calls Code.Trim(). A null
		/// assigned through the setter would make Text throw.
		/// </summary>
		private string fCode					= "";
		[Searchable(UseAutoComplete = true,
			   	   UseInSpellCheck = false,
				   UseInTextSearch = true)]
		[PropertyDescription("Code", PropertyCategory.None)]
		public string Code
		{
			get { return this.fCode; }
			set 
			{
				// The setter calls EnsureWritable before storing the value, so that check runs
				// before the field changes. The other setters here follow the same pattern, and
				// Deserialize goes through them too.
				this.EnsureWritable();
				this.fCode = value; 
			}
		}

		private string fDescription				= "";
		[Searchable(UseAutoComplete = true,
			   	   UseInSpellCheck = true,
				   UseInTextSearch = true)]
		[PropertyDescription("Name", PropertyCategory.None)]
		public string Description
		{
			get { return this.fDescription; }
			set 
			{
				this.EnsureWritable();
				this.fDescription = value; 
			}
		}

		private string fLongDescription		= "";
		[Searchable(UseAutoComplete = false,
			   	   UseInSpellCheck = true,
				   UseInTextSearch = true)]
		[PropertyDescription("Description", PropertyCategory.None)]
		public string LongDescription
		{
			get { return this.fLongDescription; }
			set 
			{
				this.EnsureWritable();
				this.fLongDescription = value; 
			}
		}

		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
		[CollectionType(typeof(BscatLevel1Cause))]
		public EntityList<BscatLevel1Cause> BscatLevel1Causes { get { return this.fLevel1Causes; } }

		/* Constructors */

		public BscatLevel1Cause(BowTieCaseFile b)
			: base(b)
		{
			this.fLevel1Causes = new EntityList<BscatLevel1Cause>(this, false);
		}

		/// <summary>
		/// The only rule is a non-empty Description, checked on the field itself. A whitespace-only
		/// name passes, and an entity with a valid name returns an empty array, not null.
		/// </summary>
		public override ValidationError[] Validate()
		{
			System.Collections.Generic.List<ValidationError> errors 
				= new System.Collections.Generic.List<ValidationError>();

			if (this.fDescription == null || this.fDescription.Length == 0)
			{
				errors.Add(new ValidationError(
									this,
									nameof(this.Description),
									LocalizedStrings.Validation_CannotBeEmpty));
			}

			return errors.ToArray();
		}

		public override string Text
		{
			get 
			{ 
				// Code "IC3" with Description "Speed" gives "IC3 Speed". A code of "  " trims to
				// length 0, so only "Speed" is shown.
				return (this.Code.Trim().Length > 0) 
					   ? this.Code + " " + this.Description 
					   : this.Description; 
			}
		}

		public override ImageIndex TreeViewImageIndex
		{
			get
			{
				return ImageIndex.BallGreen;
			}
		}

		public override AbstractListViewColumn[] CreateColumnHeaders()
		{
			// The two headers line up with the two values CreateListViewItem fills: Code as the
			// item text and Description as its single sub-item. Change both methods together.
			AbstractListViewColumn[] headers = new AbstractListViewColumn[2];
			headers[0] = new AbstractListViewColumn();
			headers[0].Text = this.GetPropertyDescription("Code");
			headers[1] = new AbstractListViewColumn();
			headers[1].Text = this.GetPropertyDescription("Description");
			return headers;
		}

		public override AbstractListViewItem CreateListViewItem()
		{
			AbstractListViewItem item = new AbstractListViewItem(this.Code);
			item.SubItems.Add(new AbstractListViewSubItem(this.Description));
			// The row carries the entity itself in Tag, so code handling the row can get back to
			// it.
			item.Tag = this;

			return item;
		}

		/// <summary>
		/// Writes the base content, then Code, Description and LongDescription, then the child
		/// list. Deserialize expects exactly this order, so any change here must be mirrored there.
		/// </summary>
		internal override void Serialize(BowTieXmlWriter node)
		{
			node.BeginElement("Level1Cause");

			// Base class persistence.
			//
			base.Serialize(node);

			// Properties.
			//
			node.WriteValue("Code", this.Code);
			node.WriteValue("Description", this.Description);
			node.WriteValue("LongDescription", this.LongDescription);

			// Child entities.
			//
			node.WriteEntityList(this.BscatLevel1Causes, "Level1Causes");
			
			node.EndElement();
		}

		internal override void Deserialize(XmlCaseReader node)
		{
			node.BeginElement("Level1Cause");

			base.Deserialize(node);

			// Only files at V1_5 or later have a separate Code element. In older files Code stays
			// "" unless SplitDescriptionAndCode finds a dash.
			if (node.fileVersion >= FileVersion.V1_5)
			{
				this.Code = node.ReadStringElement("Code");
			}

			this.Description = node.ReadStringElement("Description");

			// The split has to run after Description is read, because it parses that value and
			// overwrites both properties.
			if (node.fileVersion < FileVersion.V1_5)
			{
				// The description field includes the code.
				// Format in this file is "<Code> - <Description>".
				//
				this.SplitDescriptionAndCode();
			}

			// Files older than LongDescriptionAdded have no such element, so LongDescription keeps
			// its initial "".
			if (node.fileVersion >= FileVersion.LongDescriptionAdded)
			{
				this.LongDescription = node.ReadStringElement("LongDescription");
			}

			// The element name "Level1Causes" must match the one Serialize passes to
			// WriteEntityList.
			node.ReadEntityList(this.BscatLevel1Causes, "Level1Causes");

			node.EndElement();
		}

		/* Private helper methods */
		private void SplitDescriptionAndCode()
		{
			// Splits at the first dash only. "3 - Speed" gives Code "IC3" and Description "Speed",
			// while "3 - Anti-slip" gives Description "Anti-slip". Text with no dash is left
			// unchanged, and "-Speed" gives Code "IC".
			int firstDash = this.Description.IndexOf('-');

			if (firstDash >= 0)
			{
				string code = Description.Substring(0, firstDash).Trim();
				string desc = Description.Substring(firstDash + 1).Trim();
				this.Code = "IC" + code;
				this.Description = desc;
			}
		}

		/// <summary>
		/// ToList builds a new list on every call, so adding to or removing from the result does
		/// not change BscatLevel1Causes.
		/// </summary>
		public override System.Collections.Generic.ICollection<Level1Cause> Level1Causes
		{
			get { return this.BscatLevel1Causes.Cast<Level1Cause>().ToList(); }
		}
	}

	/// <summary>
	/// Container for the top-level basic causes. It adds no fields of its own beyond this list.
	/// </summary>
	[TypeDescription("BSCAT Basic Causes", 
					  "BSCAT Basic Cause Containers", 
					  "BSCAT B.C. cont.")]
	public class BscatLevel2CauseContainer : ContainerEntity
	{
		private EntityList<BscatLevel2Cause> fLevel2Causes;

		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
		[CollectionType(typeof(BscatLevel2Cause))]
		public EntityList<BscatLevel2Cause> BscatLevel2Causes 
		{ 
			get { return this.fLevel2Causes; } 
		}

		/// <summary>
		/// Returns a fresh copy on each call, so changes to the result do not reach the container's
		/// list.
		/// </summary>
		public System.Collections.Generic.ICollection<Level2Cause> Level2Causes
		{
			get { return this.BscatLevel2Causes.Cast<Level2Cause>().ToList(); }
		}

		/* Constructors */

		public BscatLevel2CauseContainer(BowTieCaseFile b)
			: base(b)
		{
			this.fLevel2Causes 
				= new EntityList<BscatLevel2Cause>(this, false);
		}

		/* Helper methods */

		internal Entity[] DescendantEntities
		{
			// Builds a depth-first, parent-before-child list of all causes in the tree. If A has
			// children B and C, and B has child D, the result is A, B, D, C. The working list is
			// created without an owner and serves only to collect the entities.
			get
			{
				EntityList<BscatLevel2Cause> list = new EntityList<BscatLevel2Cause>();
				foreach (BscatLevel2Cause elem in this.BscatLevel2Causes)
				{
					list.Add(elem);
					this.HelperAddSubChildren(list, elem);
				}

				return list.ToArray();
			}
		}

		/// <summary>
		/// Recurses once per nesting level, appending each child before that child's own
		/// descendants.
		/// </summary>
		private void HelperAddSubChildren(EntityList<BscatLevel2Cause> list, BscatLevel2Cause elem)
		{
			foreach (BscatLevel2Cause child in elem.BscatLevel2Causes)
			{
				list.Add(child);
				this.HelperAddSubChildren(list, child);
			}
		}
	
		internal override void Serialize(BowTieXmlWriter node)
		{
			// The container writes its children under "Entries", while each cause writes its own
			// children under "Level2Causes". The names differ with nesting depth, and Deserialize
			// must use the same ones.
			node.BeginElement("Level2Causes");

			// Base class persistence.
			//
			base.Serialize(node);

			// Child entities.
			//
			node.WriteEntityList(this.BscatLevel2Causes, "Entries");

			node.EndElement();
		}

		internal override void Deserialize(XmlCaseReader node)
		{
			node.BeginElement("Level2Causes");
			
			base.Deserialize(node);

			node.ReadEntityList(this.BscatLevel2Causes, "Entries");
			
			node.EndElement();
		}

		public override bool IsReadOnly
		{
			get 
			{ 
				// An entity not attached to a case file reports itself as editable. Otherwise it
				// follows the lookup table container's read-only flag.
				if (this.OwningBowTieCaseFile == null)
					return false;
				else
					return this.OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
			}
		}
	}
	
	/// <summary>
	/// Level-2 counterpart of BscatLevel1Cause. It has the same fields, validation, display and XML
	/// layout, but uses Level2Cause elements and the "BC" prefix for codes in older files.
	/// </summary>
	[TypeDescription("BSCAT Basic Cause", "BSCAT Basic Causes", "BSCAT B.C.")]
	public class BscatLevel2Cause : Level2Cause, IHasCode, IHasDescription, IHasLongDescription
	{
		/* Member variables */
		private EntityList<BscatLevel2Cause> fLevel2Causes;

		/// <summary>
		/// Must stay non-null, because Text calls Trim on it.
		/// </summary>
		private string fCode					= "";
		[Searchable(UseAutoComplete = true,
			   	   UseInSpellCheck = false,
				   UseInTextSearch = true)]
		[PropertyDescription("Code", PropertyCategory.None)]
		public string Code
		{
			get { return this.fCode; }
			set 
			{
				this.EnsureWritable();
				this.fCode = value; 
			}
		}

		private string fDescription				= "";
		[Searchable(UseAutoComplete = true,
			   	   UseInSpellCheck = true,
				   UseInTextSearch = true)]
		[PropertyDescription("Name", PropertyCategory.None)]
		public string Description
		{
			get { return this.fDescription; }
			set 
			{
				this.EnsureWritable();
				this.fDescription = value; 
			}
		}

		private string fLongDescription			= "";
		[Searchable(UseAutoComplete = false,
			   	   UseInSpellCheck = true,
				   UseInTextSearch = true)]
		[PropertyDescription("Description", PropertyCategory.None)]
		public string LongDescription
		{
			get { return this.fLongDescription; }
			set 
			{
				this.EnsureWritable();
				this.fLongDescription = value; 
			}
		}

		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
		[CollectionType(typeof(BscatLevel2Cause))]
		public EntityList<BscatLevel2Cause> BscatLevel2Causes { get { return this.fLevel2Causes; } }

		/* Constructors */

		public BscatLevel2Cause(BowTieCaseFile b)
			: base(b)
		{
			this.fLevel2Causes = new EntityList<BscatLevel2Cause>(this, false);
		}

		/// <summary>
		/// Checks only that Description is non-null and non-empty. It returns an empty array when
		/// the entity is valid.
		/// </summary>
		public override ValidationError[] Validate()
		{
			System.Collections.Generic.List<ValidationError> errors 
				= new System.Collections.Generic.List<ValidationError>();

			if (this.fDescription == null || this.fDescription.Length == 0)
			{
				errors.Add(new ValidationError(
									this,
									nameof(this.Description),
									LocalizedStrings.Validation_CannotBeEmpty));
			}

			return errors.ToArray();
		}

		public override string Text
		{
			get 
			{ 
				// Code "BC2" with Description "Training" shows as "BC2 Training". A blank Code
				// shows only the Description.
				return (this.Code.Trim().Length > 0) 
					   ? this.Code + " " + this.Description 
					   : this.Description; 
			}
		}

		public override ImageIndex TreeViewImageIndex
		{
			get
			{
				return ImageIndex.BallGreen;
			}
		}

		public override AbstractListViewColumn[] CreateColumnHeaders()
		{
			AbstractListViewColumn[] headers = new AbstractListViewColumn[2];
			headers[0] = new AbstractListViewColumn();
			headers[0].Text = this.GetPropertyDescription("Code");
			headers[1] = new AbstractListViewColumn();
			headers[1].Text = this.GetPropertyDescription("Description");
			return headers;
		}

		public override AbstractListViewItem CreateListViewItem()
		{
			AbstractListViewItem item = new AbstractListViewItem(this.Code);
			item.SubItems.Add(new AbstractListViewSubItem(this.Description));
			item.Tag = this;

			return item;
		}

		/// <summary>
		/// The write order here must match the read order in Deserialize below.
		/// </summary>
		internal override void Serialize(BowTieXmlWriter node)
		{
			node.BeginElement("Level2Cause");

			// Base class persistence.
			//
			base.Serialize(node);

			// Properties.
			//
			node.WriteValue("Code", this.Code);
			node.WriteValue("Description", this.Description);
			node.WriteValue("LongDescription", this.LongDescription);

			// Child entities.
			//
			node.WriteEntityList(this.BscatLevel2Causes, "Level2Causes");
			
			node.EndElement();
		}

		internal override void Deserialize(XmlCaseReader node)
		{
			node.BeginElement("Level2Cause");

			base.Deserialize(node);

			// Code exists as its own element only from V1_5 on.
			if (node.fileVersion >= FileVersion.V1_5)
			{
				this.Code = node.ReadStringElement("Code");
			}

			this.Description = node.ReadStringElement("Description");

			// Earlier files store the code inside Description. The split therefore has to follow
			// the Description read.
			if (node.fileVersion < FileVersion.V1_5)
			{
				// The description field includes the code.
				// Format in this file is "<Code> - <Description>".
				//
				this.SplitDescriptionAndCode();
			}

			if (node.fileVersion >= FileVersion.LongDescriptionAdded)
			{
				this.LongDescription = node.ReadStringElement("LongDescription");
			}

			node.ReadEntityList(this.BscatLevel2Causes, "Level2Causes");

			node.EndElement();
		}

		/* Private helper methods */
		private void SplitDescriptionAndCode()
		{
			// For "12 - Training", code "12" becomes "BC12" and the name becomes "Training". Text
			// with no dash leaves both properties as they were read.
			int firstDash = this.Description.IndexOf('-');

			if (firstDash >= 0)
			{
				string code = this.Description.Substring(0, firstDash).Trim();
				string desc = this.Description.Substring(firstDash + 1).Trim();
				this.Code = "BC" + code;
				this.Description = desc;
			}
		}

		/// <summary>
		/// Returns a new list on each call and does not give access to the underlying EntityList.
		/// </summary>
		public override System.Collections.Generic.ICollection<Level2Cause> Level2Causes
		{
			get { return this.BscatLevel2Causes.Cast<Level2Cause>().ToList(); }
		}
	}
	
	/// <summary>
	/// Container for the top-level level-3 causes. It has the same shape as
	/// BscatLevel2CauseContainer.
	/// </summary>
	[TypeDescription("BSCAT Control areas for improvement actions", 
					  "BSCAT Control area for improvement actions containers", 
					  "BSCAT MSF cont.")]
	public class BscatLevel3CauseContainer : ContainerEntity
	{
		private EntityList<BscatLevel3Cause> fLevel3Causes;

		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
		[CollectionType(typeof(BscatLevel3Cause))]
		public EntityList<BscatLevel3Cause> BscatLevel3Causes 
		{ 
			get { return this.fLevel3Causes; } 
		}

		public System.Collections.Generic.ICollection<Level3Cause> Level3Causes
		{
			get { return this.BscatLevel3Causes.Cast<Level3Cause>().ToList(); }
		}

		/* Constructors */

		public BscatLevel3CauseContainer(BowTieCaseFile b)
			: base(b)
		{
			this.fLevel3Causes 
				= new EntityList<BscatLevel3Cause>(this, false);
		}

		/* Helper methods */

		internal Entity[] DescendantEntities
		{
			// Produces the same depth-first, parent-first ordering as the level-2 container, over
			// BscatLevel3Cause trees.
			get
			{
				EntityList<BscatLevel3Cause> list = new EntityList<BscatLevel3Cause>();
				foreach (BscatLevel3Cause elem in this.BscatLevel3Causes)
				{
					list.Add(elem);
					this.HelperAddSubChildren(list, elem);
				}

				return list.ToArray();
			}
		}

		private void HelperAddSubChildren(EntityList<BscatLevel3Cause> list, BscatLevel3Cause elem)
		{
			foreach (BscatLevel3Cause child in elem.BscatLevel3Causes)
			{
				list.Add(child);
				this.HelperAddSubChildren(list, child);
			}
		}
	
		internal override void Serialize(BowTieXmlWriter node)
		{
			// Children go under "Entries" here, but under "Level3Causes" inside each cause, and
			// the reads must match.
			node.BeginElement("Level3Causes");

			// Base class persistence.
			//
			base.Serialize(node);

			// Child entities.
			//
			node.WriteEntityList(this.BscatLevel3Causes, "Entries");

			node.EndElement();
		}

		internal override void Deserialize(XmlCaseReader node)
		{
			node.BeginElement("Level3Causes");
			
			base.Deserialize(node);

			node.ReadEntityList(this.BscatLevel3Causes, "Entries");
			
			node.EndElement();
		}

		public override bool IsReadOnly
		{
			get 
			{ 
				// With no owning case file the container counts as writable. Otherwise it mirrors
				// the lookup table container's read-only state.
				if (this.OwningBowTieCaseFile == null)
					return false;
				else
					return this.OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
			}
		}
	}
	
	/// <summary>
	/// Level-3 counterpart of the other causes. It uses Level3Cause elements and the "MSF" prefix
	/// for codes split out of older files.
	/// </summary>
	[TypeDescription("BSCAT Control area for improvement actions", 
					  "BSCAT Control areas for improvement actions", 
					  "BSCAT MSF.")]
	public class BscatLevel3Cause : Level3Cause, IHasCode, IHasDescription, IHasLongDescription
	{
		/* Member variables */
		private EntityList<BscatLevel3Cause> fLevel3Causes;

		/// <summary>
		/// Must stay non-null, because Text trims it.
		/// </summary>
		private string fCode					= "";
		[Searchable(UseAutoComplete = true,
			   	   UseInSpellCheck = false,
				   UseInTextSearch = true)]
		[PropertyDescription("Code", PropertyCategory.None)]
		public string Code
		{
			get { return this.fCode; }
			set 
			{
				this.EnsureWritable();
				this.fCode = value; 
			}
		}

		private string fDescription				= "";
		[Searchable(UseAutoComplete = true,
			   	   UseInSpellCheck = true,
				   UseInTextSearch = true)]
		[PropertyDescription("Name", PropertyCategory.None)]
		public string Description
		{
			get { return this.fDescription; }
			set 
			{
				this.EnsureWritable();
				this.fDescription = value; 
			}
		}

		private string fLongDescription		= "";
		[Searchable(UseAutoComplete = false,
			   	   UseInSpellCheck = true,
				   UseInTextSearch = true)]
		[PropertyDescription("Description", PropertyCategory.None)]
		public string LongDescription
		{
			get { return this.fLongDescription; }
			set 
			{
				this.EnsureWritable();
				this.fLongDescription = value; 
			}
		}

		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
		[CollectionType(typeof(BscatLevel3Cause))]
		public EntityList<BscatLevel3Cause> BscatLevel3Causes { get { return this.fLevel3Causes; } }

		/* Constructors */

		public BscatLevel3Cause(BowTieCaseFile b)
			: base(b)
		{
			this.fLevel3Causes = new EntityList<BscatLevel3Cause>(this, false);
		}

		/// <summary>
		/// The only error it can report is an empty Description.
		/// </summary>
		public override ValidationError[] Validate()
		{
			System.Collections.Generic.List<ValidationError> errors 
				= new System.Collections.Generic.List<ValidationError>();

			if (this.fDescription == null || this.fDescription.Length == 0)
			{
				errors.Add(new ValidationError(
									this,
									nameof(this.Description),
									LocalizedStrings.Validation_CannotBeEmpty));
			}

			return errors.ToArray();
		}

		public override string Text
		{
			get 
			{
				// Code "MSF4" with Description "Supervision" shows as "MSF4 Supervision". A
				// whitespace-only code is left out.
				return (this.Code.Trim().Length > 0) 
					   ? this.Code + " " + this.Description 
					   : this.Description; 
			}
		}

		public override ImageIndex TreeViewImageIndex
		{
			get
			{
				return ImageIndex.BallGreen;
			}
		}

		public override AbstractListViewColumn[] CreateColumnHeaders()
		{
			AbstractListViewColumn[] headers = new AbstractListViewColumn[2];
			headers[0] = new AbstractListViewColumn();
			headers[0].Text = this.GetPropertyDescription("Code");
			headers[1] = new AbstractListViewColumn();
			headers[1].Text = this.GetPropertyDescription("Description");
			return headers;
		}

		public override AbstractListViewItem CreateListViewItem()
		{
			AbstractListViewItem item = new AbstractListViewItem(this.Code);
			item.SubItems.Add(new AbstractListViewSubItem(this.Description));
			item.Tag = this;

			return item;
		}

		/// <summary>
		/// Deserialize reads these elements back in the same sequence.
		/// </summary>
		internal override void Serialize(BowTieXmlWriter node)
		{
			node.BeginElement("Level3Cause");

			// Base class persistence.
			//
			base.Serialize(node);

			// Properties.
			//
			node.WriteValue("Code", this.Code);
			node.WriteValue("Description", this.Description);
			node.WriteValue("LongDescription", this.LongDescription);

			// Child entities.
			//
			node.WriteEntityList(this.BscatLevel3Causes, "Level3Causes");
			
			node.EndElement();
		}

		internal override void Deserialize(XmlCaseReader node)
		{
			node.BeginElement("Level3Cause");

			base.Deserialize(node);

			if (node.fileVersion >= FileVersion.V1_5)
			{
				this.Code = node.ReadStringElement("Code");
			}

			this.Description = node.ReadStringElement("Description");

			// Files older than V1_5 carry the code inside Description, so the split must run after
			// that read.
			if (node.fileVersion < FileVersion.V1_5)
			{
				// The description field includes the code.
				// Format in this file is "<Code> - <Description>".
				//
				this.SplitDescriptionAndCode();
			}

			if (node.fileVersion >= FileVersion.LongDescriptionAdded)
			{
				this.LongDescription = node.ReadStringElement("LongDescription");
			}

			node.ReadEntityList(this.BscatLevel3Causes, "Level3Causes");

			node.EndElement();
		}

		/* Private helper methods */
		private void SplitDescriptionAndCode()
		{
			// For "4 - Supervision", Code becomes "MSF4" and Description becomes "Supervision".
			// Only the first dash splits, and later dashes stay in the name.
			int firstDash = this.Description.IndexOf('-');

			if (firstDash >= 0)
			{
				string code = this.Description.Substring(0, firstDash).Trim();
				string desc = this.Description.Substring(firstDash + 1).Trim();
				this.Code = "MSF" + code;
				this.Description = desc;
			}
		}

		/// <summary>
		/// Copies the children into a new list on each call, so edits to the result are not
		/// reflected in BscatLevel3Causes.
		/// </summary>
		public override System.Collections.Generic.ICollection<Level3Cause> Level3Causes
		{
			get { return this.BscatLevel3Causes.Cast<Level3Cause>().ToList(); }
		}
	}
}
