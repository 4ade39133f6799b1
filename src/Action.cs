using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using Tordaza.BowTieXP.Notifications;
namespace Tordaza.BowTieXP.
Data
{
	/// <summary>
	/// Definition of the Action entity class, a derived class of GraphableEntity.
	/// </summary>
	[TypeDescription("Action", "Actions", "Actn.")]
	public class Action: GraphableEntity, IHasCode, IRegisterKeyProvider, IHasAttachments
	{
		readonly EntityList<Attachment> attachments;
		/// <summary>
		/// Defaults to DateTime.MinValue. HasDateTarget and the list view treat that value as "not
		/// set".
		/// </summary>
		private DateTime dateTargetVal;
		private DateTime signOffDateVal;
		private JobTitle signOffAuthorizedVal;
		private ActionCategory categoryVal;
		private OrgUnit OrgUnitVal;
		private string codeVal = "";
		private string nameVal = "";
		private string descriptionVal = "";
		private string externalReferenceVal = "";
		private bool completedVal = false;
		private JobTitle actionPartyVal = null;
		private Priority priorityVal = null;
		private string signOffCommentVal = "";
		private string supervisorVal = "";
		private string ownerVal = "";

		#region Constructor(s) 

		/// <summary>
		/// Constructor of Action. The parameter is the BowTie owner of this Action.
		/// </summary>
		public Action(BowTieCaseFile b):base(b)
		{
			// The reference properties start at the case file's null-value objects rather than
			// null. The setters call OnOwnedPropertyAboutToBeRemoved on the old value, and the
			// list view reads Description or Text, all without a null check.
			actionPartyVal = b.JobTitleNullValue;
			priorityVal = b.PriorityNullValue;
			signOffAuthorizedVal = b.JobTitleNullValue;
			categoryVal = b.ActionCategoryNullValue;
			OrgUnitVal = b.OrgUnitNullValue;
			attachments = new EntityList<Attachment>(this, false);
		}
		#endregion

		#region Public Properties

		[PropertyDescription("#ItemType@m#", PropertyCategory.None), CollectionType(typeof(Attachment))]
		public EntityList<Attachment> Attachments
		{
			get { return attachments; }
		}

		/// <summary>
		/// The Code property.  WARNING: Implemented as a string
		/// Owning reference is: Action, Relationship Type is Single
		/// </summary>		
		[PropertyDescription("Code", PropertyCategory.None), Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
		public string Code
		{
			get { return codeVal; }
			set
			{
				EnsureWritable();
				codeVal = value;
					
			}
		}

		/// <summary>
		/// The Name property.  WARNING: Implemented as a string
		/// Owning reference is: Action, Relationship Type is Single
		/// </summary>		
		[PropertyDescription("Name", PropertyCategory.None), Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
		public string Name
		{
			get { return nameVal; }
			set
			{
				EnsureWritable();
				nameVal = value;
					
			}
		}

		/// <summary>
		/// The Description property.  WARNING: Implemented as a string
		/// Owning reference is: Action, Relationship Type is Single
		/// </summary>		
		[PropertyDescription("Description", PropertyCategory.None), Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
		public string Description
		{
			get { return descriptionVal; }
			set
			{
				EnsureWritable();
				descriptionVal = value;

			}
		}

		/// <summary>
		/// The ExternalReference property.
		/// </summary>		
		[PropertyDescription("External Reference", PropertyCategory.None), Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
		public string ExternalReference
		{
			get { return externalReferenceVal; }
			set
			{
				EnsureWritable();
				externalReferenceVal = value;
					
			}
		}

		/// <summary>
		/// The Completed property.
		/// </summary>		
		[PropertyDescription("Completed", PropertyCategory.None), Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		public bool Completed
		{
			get { return completedVal; }
			set
			{
				EnsureWritable();
				completedVal = value;
					
			}
		}

		/// <summary>
		/// The DateTarget property.
		/// </summary>		
		[PropertyDescription("Due date", PropertyCategory.None), Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		public DateTime DateTarget
		{
			get { return dateTargetVal; }
			set
			{
				EnsureWritable();
				// The value is validated before it is stored, so a rejected date leaves the
				// previous one unchanged.
				ValidateDateTime(value);
				dateTargetVal = StripTime(value);		
			}
		}

		/// <summary>
		/// The JobTitle property.  The property value is a pointer back to the JobTitle entity
		/// Owning reference is: Action, Relationship Type is Single
		/// </summary>		
		[PropertyDescription("Action party", PropertyCategory.None), Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		public JobTitle ActionParty
		{
			get { return actionPartyVal; }
			set
			{
				AssertSetAllowed(GetType(), value);
				// Order matters here. The old value is told it is losing this action and is
				// unsubscribed before the field changes. Only then is the new value subscribed and
				// notified. ValidateNewPropertyValue runs first, so a rejected value leaves the
				// old reference and its subscriptions in place.
				if (value != actionPartyVal) 
				{
					ValidateNewPropertyValue(value);
					actionPartyVal.NotifyBeforePropertyChanged(this, "ActionParty");
					UnsubscribePropertiesChangedHandler(actionPartyVal);
					actionPartyVal = value;
					SubscribePropertiesChangedHandler(actionPartyVal);
					actionPartyVal.NotifyAfterPropertyChanged(this, "ActionParty");
		
				}
			}
		}		

		/// <summary>
		/// The Priority property.  The property value is a pointer back to the Priority entity
		/// Owning reference is: Action, Relationship Type is Single
		/// </summary>		
		[PropertyDescription("Priority", PropertyCategory.None), Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		public Priority Priority
		{
			get { return priorityVal; }
			set
			{
				AssertSetAllowed(GetType(), value);
				if (value != priorityVal) 
				{
					ValidateNewPropertyValue(value);
					priorityVal.NotifyBeforePropertyChanged(this, "Priority");
					UnsubscribePropertiesChangedHandler(priorityVal);
					priorityVal = value;
					SubscribePropertiesChangedHandler(priorityVal);
					priorityVal.NotifyAfterPropertyChanged(this, "Priority");
		
				}
			}
		}		

		/// <summary>
		/// The SignOffComment property.  WARNING: Implemented as a string
		/// Owning reference is: Action, Relationship Type is Single
		/// </summary>		
		[PropertyDescription("Sign off comment", PropertyCategory.None), Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
		public string SignOffComment
		{
			get { return signOffCommentVal; }
			set
			{
				EnsureWritable();
				signOffCommentVal = value;
					
			}
		}

		/// <summary>
		/// The SignOffDate property.
		/// </summary>		
		[PropertyDescription("Sign off date", PropertyCategory.None), Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		public DateTime SignOffDate
		{
			get { return signOffDateVal; }
			set
			{
				EnsureWritable();
				ValidateDateTime(value);
				signOffDateVal = StripTime(value);		
			}
		}

		/// <summary>
		/// The JobTitle property.  The property value is a pointer back to the JobTitle entity
		/// Owning reference is: Action, Relationship Type is Single
		/// </summary>		
		[PropertyDescription("Sign off authorized by", PropertyCategory.None), Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		public JobTitle SignOffAuthorized
		{
			get { return signOffAuthorizedVal; }
			set
			{
				AssertSetAllowed(GetType(), value);
				if (value != signOffAuthorizedVal) 
				{
					ValidateNewPropertyValue(value);
					signOffAuthorizedVal.NotifyBeforePropertyChanged(this, "SignOffAuthorized");
					UnsubscribePropertiesChangedHandler(signOffAuthorizedVal);
					signOffAuthorizedVal = value;
					SubscribePropertiesChangedHandler(signOffAuthorizedVal);
					signOffAuthorizedVal.NotifyAfterPropertyChanged(this, "SignOffAuthorized");
		
				}
			}
		}		

		/// <summary>
		/// The ActionCategory property.  The property value is a pointer back to the ActionCategory entity
		/// Owning reference is: Action, Relationship Type is Single
		/// </summary>		
		[PropertyDescription("Category", PropertyCategory.None), Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		public ActionCategory Category
		{
			get { return categoryVal; }
			set
			{
				AssertSetAllowed(GetType(), value);
				if (value != categoryVal) 
				{
					ValidateNewPropertyValue(value);
					categoryVal.NotifyBeforePropertyChanged(this, "Category");
					UnsubscribePropertiesChangedHandler(categoryVal);
					categoryVal = value;
					SubscribePropertiesChangedHandler(categoryVal);
					categoryVal.NotifyAfterPropertyChanged(this, "Category");
		
				}
			}
		}		

		/// <summary>
		/// The OrgUnit property.  The property value is a pointer back to the OrgUnit entity
		/// Owning reference is: Action, Relationship Type is Single
		/// </summary>		
		[PropertyDescription("Organizational Unit", PropertyCategory.None), Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		public OrgUnit OrgUnit
		{
			get { return OrgUnitVal; }
			set
			{
				AssertSetAllowed(GetType(), value);
				if (value != OrgUnitVal) 
				{
					ValidateNewPropertyValue(value);
					OrgUnitVal.NotifyBeforePropertyChanged(this, "OrgUnit");
					UnsubscribePropertiesChangedHandler(this.OrgUnit);
					OrgUnitVal = value;
					SubscribePropertiesChangedHandler(this.OrgUnit);
					OrgUnitVal.NotifyAfterPropertyChanged(this, "OrgUnit");
		
				}
			}
		}		

		/// <summary>
		/// The Supervisor property.
		/// </summary>		
		[PropertyDescription("Supervisor", PropertyCategory.None), Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
		public string Supervisor
		{
			get { return supervisorVal; }
			set
			{
				EnsureWritable();
				supervisorVal = value;
			}
		}

		/// <summary>
		/// The Owner property.
		/// </summary>		
		[PropertyDescription("Owner", PropertyCategory.None), Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
		public string Owner
		{
			get { return ownerVal; }
			set
			{
				EnsureWritable();
				ownerVal = value;
			}
		}
		#endregion

		#region validation 

		/// <summary>
		/// Returns the fatal validation errors of this Action
		/// </summary>
		public override ValidationError[] Validate()
		{
			List<ValidationError> al = new List<ValidationError>();

			// Only Code and Name are required. A whitespace-only value passes, because only null
			// and zero length are rejected.
			if (codeVal == null || codeVal.Length == 0)
				al.Add(new ValidationError(this, "Code", LocalizedStrings.Validation_CannotBeEmpty));
			if( nameVal == null || nameVal.Length == 0 ) 
				al.Add( new ValidationError( this, "Name", LocalizedStrings.Validation_CannotBeEmpty ) );
			return al.ToArray();
		}
		#endregion

		#region Overrides to make this an IBowtieViewerListItem

		override public string Text
		{
			get
			{
				// Code "A1" and name "Pump check" give "A1 Pump check". A code that is empty or
				// only whitespace gives the name alone.
				if(codeVal.Trim().Length>0)
					return codeVal + " " + Name;
				return nameVal;
			}
		}

		override public ImageIndex TreeViewImageIndex
		{
			get
			{
				return ImageIndex.CrossRed;
			}
		}

		override public AbstractListViewColumn[] CreateColumnHeaders()
		{
			// This column order must match the sub-item order in CreateListViewItem. The two date
			// columns sort as dates, not text.
			AbstractListViewColumn[] columns = 
				{
					new AbstractListViewColumn() {Text = GetPropertyDescription("Code")},
					new AbstractListViewColumn() {Text = GetPropertyDescription("Name")},
					new AbstractListViewColumn() {Text = GetPropertyDescription("Description")},
					new AbstractListViewColumn() {Text = GetPropertyDescription("Category")},
					new AbstractListViewColumn() {Text = GetPropertyDescription("ActionParty")},
					new AbstractListViewColumn() {Text = GetPropertyDescription("OrgUnit")},
					new AbstractListViewColumn() {Text = GetPropertyDescription("DateTarget"), SortDataType = AbstractListViewColumn.Sort.Date},
					new AbstractListViewColumn() {Text = GetPropertyDescription("Priority")},
					new AbstractListViewColumn() {Text = GetPropertyDescription("Completed")},
					new AbstractListViewColumn() {Text = GetPropertyDescription("SignOffAuthorized")},
					new AbstractListViewColumn() {Text = GetPropertyDescription("SignOffDate"), SortDataType = AbstractListViewColumn.Sort.Date},
					new AbstractListViewColumn() {Text = GetPropertyDescription("SignOffComment")}
				};
			return columns;
		}

        override public AbstractListViewItem CreateListViewItem()
		{
			AbstractListViewItem item = new AbstractListViewItem(Code);
			item.SubItems.Add(new AbstractListViewSubItem(Name));
			item.SubItems.Add(new AbstractListViewSubItem(Description));
			// This relies on Category, ActionParty, OrgUnit, Priority and SignOffAuthorized
			// holding objects, never null.
			item.SubItems.Add(new AbstractListViewSubItem(Category.Description));			
			item.SubItems.Add(new AbstractListViewSubItem(ActionParty.Description));
			item.SubItems.Add(new AbstractListViewSubItem(OrgUnit.Description));
			
			string sttr = "";
			// A date of DateTime.MinValue is shown as an empty cell rather than the minimum date.
			if (DateTarget != DateTime.MinValue)
				sttr = DateTarget.ToShortDateString();			
			item.SubItems.Add(new AbstractListViewSubItem(sttr));
			item.SubItems.Add(new AbstractListViewSubItem(Priority.Description));
			item.SubItems.Add(new AbstractListViewSubItem((Completed ? LocalizedStrings.Yes : LocalizedStrings.No))); 
			item.SubItems.Add(new AbstractListViewSubItem(SignOffAuthorized.Text));

			sttr = "";
			if (SignOffDate != DateTime.MinValue)
				sttr = SignOffDate.ToShortDateString();
			item.SubItems.Add(new AbstractListViewSubItem(sttr));
			item.SubItems.Add(new AbstractListViewSubItem(SignOffComment));
            item.Tag = this;

			return item;
		}
        #endregion

        #region Untyped Properties got Entity

        override public IBowTieList Children
		{
			get 
			{
				// Each call returns a new empty list, so anything added to it is not kept.
				return new EntityList<Entity>();
			}
		}

		public override bool LeftToRight
		{
			// Takes the parent's orientation, so Parent must be set when this is read.
			get { return Parent.LeftToRight; }
		}
        #endregion

        #region Untyped Properties got GraphableEntity

        override public EntityList<DocumentLink> DocumentLinks
		{
			get
			{
				return new EntityList<DocumentLink>();
			}
		}

		override public EntityList<Action> Actions
		{
			get
			{
				return new EntityList<Action>();
			}
		}

		#endregion

		#region Other Public Properties and Helper Methods

		/// <summary>
		/// False if the Action is complete or if the Action does not
		/// have a due date, otherwise the due date is compared to today's date and returns true
		/// if the Action is overdue and false if the Action is not overdue
		/// </summary>
		public bool IsOverdue
		{
			get
			{
				// A due date of DateTime.MinValue means no due date, so it is never overdue. A
				// completed action is never overdue either.
				if (Completed || !HasDateTarget)		// No Date Target given means no overdue
					return false;
				// Today is taken in local time. A due date one day before local today is overdue,
				// one equal to it is not.
				return DateTarget.Date < DateTime.Now.Date;
			}
		}

		public bool HasDateTarget
		{
			get { return DateTarget != DateTime.MinValue; }
		}
		#endregion

		#region Writing to an XML document

		/// <summary>
		/// Overriden modifier: Writes this item to an XML writer
		/// </summary>
		internal override void Serialize(BowTieXmlWriter writer)
		{
			// Elements are written in the same order Deserialize reads them for the current
			// version. Adding, moving or removing one needs a matching change there behind a new
			// file version.
			writer.BeginElement("Action");

			base.Serialize(writer);
			writer.WriteValue("Code", Code);
			writer.WriteValue("Name", Name);
			writer.WriteValue("Description", Description);
			writer.WriteLink("ActionParty", ActionParty);
			writer.WriteValue("DateTarget", DateTarget);
			writer.WriteLink("Priority", Priority);
			writer.WriteValue("Completed", Completed);
			writer.WriteValue("ExternalReference", ExternalReference);
			writer.WriteLink("Category", Category);
			writer.WriteLink("OrgUnit", OrgUnit);
			writer.WriteValue("SignOffComment", SignOffComment);
			writer.WriteValue("SignOffDate", SignOffDate);
			writer.WriteLink("SignOffAuthorized", SignOffAuthorized);
			writer.WriteValue("Supervisor", Supervisor);
			writer.WriteValue("Owner", Owner);
			writer.WriteEntityList(Attachments, "Attachments");
			writer.EndElement();
		}
		#endregion

		#region "Reading from an XML document"

		/// <summary>
		/// Overriden modifier: Read from an XML source
		/// </summary>
		internal override void Deserialize(XmlCaseReader reader)
		{
			reader.BeginElement("Action");
			// Files older than Code13d hold only an ID here instead of the base entity data. A
			// negative ID leaves the action unregistered with the reader.
			if( reader.fileVersion < FileVersion.Code13d )
			{
				UniqueID = reader.ReadOptionalInt( "ID" );
				if(UniqueID >= 0)
					reader.AddEntity(this);
			}
			else
			{
				base.Deserialize(reader);
			}
			// Files older than StartOneCode have no Code element. A single space is stored
			// instead, so Validate's empty check passes (length 1), while Text trims it and shows
			// the name alone.
			if(reader.fileVersion >= FileVersion.StartOneCode)
				Code = reader.ReadStringElement("Code");
			else
				Code = " "; 
			Name = reader.ReadStringElement("Name");
			Description = reader.ReadStringElement("Description");
			ActionParty = (JobTitle) reader.ReadLinkedEntity("ActionParty", typeof(JobTitle));
			DateTarget = reader.ReadDateTimeElement("DateTarget");
			// Files older than StartOneCode hold a BrfCode link at this point. It is read and
			// discarded so the following elements line up.
			if( reader.fileVersion < FileVersion.StartOneCode )
				reader.ReadLinkedEntity("BrfCode", typeof(BrfCode));
			Priority = (Priority) reader.ReadLinkedEntity("Priority", typeof(Priority));
			// In files older than StartOneCode, Completed keeps its default of false.
			// ExternalReference, Category, OrgUnit and the later fields likewise keep their
			// constructor values when their version gate is not met.
			if(reader.fileVersion >= FileVersion.StartOneCode)
				Completed = reader.ReadBoolElement("Completed");
			if(reader.fileVersion >= FileVersion.Code13z)
				ExternalReference = reader.ReadStringElement("ExternalReference");
			if( reader.fileVersion >= FileVersion.Code13v )	// Categories introduced at version 13v
				Category = (ActionCategory) reader.ReadLinkedEntity("Category", typeof(ActionCategory));
			if( reader.fileVersion >= FileVersion.CodeYetAnother )	// This Action Org Unit
				OrgUnit = (OrgUnit) reader.ReadLinkedEntity("OrgUnit", typeof(OrgUnit));
			// The nested test is true only for files of exactly Code13d. Only those carry a
			// SignOffBuildComplete flag, which is read and dropped to keep the reader aligned.
			if( reader.fileVersion >= FileVersion.Code13d)
			{
				// This is no longer relevant so read and discard if encountered
				if (reader.fileVersion <= FileVersion.Code13d)
					reader.ReadBoolElement("SignOffBuildComplete");
				SignOffComment = reader.ReadStringElement("SignOffComment");
				SignOffDate = reader.ReadDateTimeElement("SignOffDate");
				SignOffAuthorized = (JobTitle) reader.ReadLinkedEntity("SignOffAuthorized", typeof(JobTitle));
			}
			if(reader.fileVersion >= FileVersion.Code13k )
			{
				Supervisor = reader.ReadStringElement("Supervisor");
				Owner = reader.ReadStringElement("Owner");
				// Attachments are read only from Code13k onward. For older files the list stays
				// empty, as created in the constructor.
				reader.ReadEntityList(Attachments, "Attachments");
			}
			reader.EndElement();
		}
		#endregion 

		public static List<Action> CollectActions(BowTieCaseFile bc)
		{
			// A null case file gives an empty list rather than an exception.
			if (bc == null)
				return new List<Action>();
			// Entities are grouped by string key. Keys are sorted with the default
			// culture-sensitive comparison. Within a key, entities keep the order the index
			// returns.
			Dictionary<string, List<Entity>> dl = bc.ChildIndex.GetKeyIndex(typeof(Action));

			// Build list of all Keys
			List<string> sortMe = new List<string>();
			foreach (string key in dl.Keys)
				sortMe.Add(key);
			sortMe.Sort();

			// Do actual collections
			List<Action> returnValue = new List<Action>();
			foreach (string s in sortMe)
				foreach (Entity e in dl[s])
					returnValue.Add((Action)e);
			return returnValue;
		}

		#region Sometimes needed Overrides

		override public bool IsReadOnly
		{
			get
			{
				// With a navigator read-only license, actions stay editable even when the base
				// reports read-only. CheckIsReadOnly in the setters then lets changes through.
				bool returnValue = base.IsReadOnly;
				if (BowTieCaseFile.IsNavigatorReadonlyLicense)
					returnValue = false;
				return returnValue;
			}
		}
		#endregion

		public string GetRegisterKey()
		{
			// Keys are trimmed and lower-cased, so "A1 " and "a1" give the same key. Any mode
			// other than CodeOnly or NameOnly keys on Text, which is code plus name.
			if (OwningBowTieCaseFile.ActionRegisterKeyMode == BowTieCaseFile.RegisterKeyModeEnum.CodeOnly)
				return Code.Trim().ToLower();
			else if (OwningBowTieCaseFile.ActionRegisterKeyMode == BowTieCaseFile.RegisterKeyModeEnum.NameOnly)
				return Name.Trim().ToLower();
			else
				return Text.Trim().ToLower();
		}

		public Entity [] GetGroupMembers()
		{
			// An action not attached to a case file tree has no group and gets an empty array.
			if (!IsPartOfCaseFileTree)
				return new Entity[0];
			return OwningBowTieCaseFile.ChildIndex.GetSameKeyEntities(this);
		}
		public List<Action> GetActionGroupMembers()
		{
			Entity[] allRel = GetGroupMembers();
			List<Action> list = new List<Action>();
			// Each group member is cast to Action. Any other entity type in the group would throw
			// InvalidCastException.
			foreach (Entity e in allRel)
				list.Add((Action)e);
			return list;
		}
	}
}
