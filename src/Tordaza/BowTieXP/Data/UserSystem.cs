using System;
using System.Collections.Generic;
using Tordaza.BowTieXP.Notifications;
using System.ComponentModel;
using System.Xml;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

namespace Tordaza.BowTieXP.Data
{
	// To add a new property
	// 1) Add a private variable to hold the new property
	// 2) Add a property SET that raises change events
	// 3) Add a property GET that reads that variable
	// 4) Add serialization code
	//
    [TypeDescription("User System", "User Systems", "Usr.Sys.")]
	public class UserSystem : Entity, IHasCode, IHasDescription, IHasColors
	{
		private string m_id = "";
		private string m_code = "";
		private Color m_backColor = Color.Green;
		private Color m_textColor = Color.Black;
		private Color m_patternColor = Color.White;
		/// <summary>
		/// -1 is outside the named HatchStyle values, so a new system starts with no named pattern;
		/// it is still saved and read back through Pattern like any other value.
		/// </summary>
		private HatchStyle m_hatchStyle = (HatchStyle)(-1);

		#region Constructors

		/// <summary>
		/// The sub-system list is created with this system as its owner, so UserSystems is never
		/// null.
		/// </summary>
		public UserSystem(BowTieCaseFile bowtieCaseFile)
			: base(bowtieCaseFile)
		{
			// A new User System needs to know about it's children - it has sub User Systems in it.
			subUserSystems = new EntityList<UserSystem>(this, false);
		}

        #endregion

		#region Public properties

        [PropertyDescription("Description", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Description
        {
            get { return m_id; }
            set { EnsureWritable(); m_id = value; }
        }

		[PropertyDescription("Code", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
        public string Code
		{
            get { return m_code; }
            set { EnsureWritable(); m_code = value; }
		}

		[PropertyDescription("Color", PropertyCategory.None)]
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		public Color Color
		{
			get { return m_backColor; }
			set
			{
				// EnsureWritable() runs before the equality check, so assigning the current value still
				// raises the change notification; only the stored field is left alone.
				EnsureWritable();
				if (value != m_backColor)
				{
					m_backColor = value;
				}
			}
		}

		[PropertyDescription("Text Color", PropertyCategory.None)]
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		public Color TextColor
		{
			get { return m_textColor; }
			set
			{
				EnsureWritable();
				if (value != m_textColor)
				{
					m_textColor = value;
				}
			}
		}

		[PropertyDescription("Pattern color", PropertyCategory.None)]
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		public Color PatternColor
		{
			get { return m_patternColor; }
			set
			{
				EnsureWritable();
				if (value != m_patternColor)
				{
					m_patternColor = value;
				}
			}
		}

		[PropertyDescription("Pattern", PropertyCategory.None)]
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		public HatchStyle Pattern
		{
			get { return m_hatchStyle; }
			set
			{
				EnsureWritable();
				if (value != m_hatchStyle)
				{
					m_hatchStyle = value;
				}
			}
		}

		//=============================================
		// Store a list of sub systems in this system
		//=============================================
		private EntityList<UserSystem> subUserSystems;

		//===========================================
		// BowTieX allows users to create new objects
		// for themselves - with this list we enable
		// that process
		//===========================================
        [CollectionType(typeof(UserSystem))]
		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
		public EntityList<UserSystem> UserSystems
		{
			get { return subUserSystems; }
		}

		#endregion

		#region Validate and TreeControl image support

		//===============================================================
		// Validation - if the description is empty then say it is
		// not a valid object.  We also create one or more 
		// validation errors to explain what needs to be fixed.  Users 
		// are able to navigate to the exact location of the problem.
		//===============================================================
		public override ValidationError[] Validate()
		{
			List<ValidationError> errors = new List<ValidationError>();
            // Only the description is required; an empty Code is valid.
            if (m_id == null || m_id.Length == 0)
                errors.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
			return errors.ToArray();
		}

		//================================================
		// Provide a means to extract the visible 'Text' 
		// from this object - used in Search routines
		//================================================
		public override string Text
		{
			get {
                    // A code of only spaces counts as empty. For example, code "A1" with
                    // description "Pump" gives "A1 Pump", and code "  " gives "Pump".
                    if (m_code.Trim().Length > 0)
                        return m_code + " " + m_id;
                    else
                        return m_id;
			}
		}

		// Provide an image for the TreeView control that is sensible 
		// for your specific type of Entity
		public override ImageIndex TreeViewImageIndex
		{
			get { return Entity.ImageIndex.PlusSignYellow; }
		}

		// Provide some headings for User details ListView control
		public override AbstractListViewColumn[] CreateColumnHeaders()
		{
			AbstractListViewColumn[] ch = new AbstractListViewColumn[2];
			ch[0] = new AbstractListViewColumn();
            ch[0].Text = GetPropertyDescription("Code");
			ch[1] = new AbstractListViewColumn();
            ch[1].Text = GetPropertyDescription("Description");
			return ch;
		}

		// Provide some data for each User property details ListView 
		// control - make sure the number of SubItems array element 
		// matches the number above!
		public override AbstractListViewItem CreateListViewItem()
		{
			// The item's own text fills the first column (Code) and its single sub item fills the
			// second (Description), matching the two headers above.
			AbstractListViewItem item = new AbstractListViewItem(Code);
            item.SubItems.Add(new AbstractListViewSubItem(Description));
			item.Tag = this;
			return item;
		}

        #endregion

		#region Serialization

        internal override void Serialize(BowTieXmlWriter writer)
		{
			//=======================================================
			// Save all the data from this object to an Xml file
			//=======================================================
			writer.BeginElement("UserSystem");

			// save common parts
			base.Serialize(writer);

			// save local property
			writer.WriteValue("Description", Description);
			// The reader takes these elements in sequence, so the order here must match ReadXml
			// exactly.
			writer.WriteValue("Code", Code);
			writer.WriteValue("Color", Color);
			writer.WriteValue("TextColor", TextColor);
			writer.WriteValue("PatternColor", PatternColor);
			writer.WriteValue("Pattern", Pattern);

			// now save sub Units
			writer.WriteEntityList(UserSystems, "UserSystems");

			// End of User entity
			writer.EndElement();
		}

		internal override void Deserialize(XmlCaseReader reader)
		{
            reader.BeginElement("UserSystem");

			// First to common properties
			base.Deserialize(reader);

			// Now the local properties
			Description = reader.ReadStringElement("Description");
			// This order mirrors WriteXml. Each value goes through its property setter, so
			// EnsureWritable() is raised during load as well.
			Code = reader.ReadStringElement("Code");
			Color = reader.ReadColorElement("Color");
			TextColor = reader.ReadColorElement("TextColor");
			PatternColor = reader.ReadColorElement("PatternColor");
			Pattern = reader.ReadHatchStyleElement("Pattern");

			// And the sub systems
			reader.ReadEntityList(UserSystems, "UserSystems");

			// This code is included in case you want to read data 
			// files that existed before these fields existed, 
			// so we are checking what version of our file we 
			// are opening...
			if (reader.fileVersion < FileVersion.LongDescriptionAdded)
			{
				// Files from PositionsAdded up to before LongDescriptionAdded hold part references
				// and availability-rule elements after the sub systems. They must be consumed so
				// that EndElement meets the closing tag; nothing read here is assigned to this
				// system.
				if (reader.fileVersion >= FileVersion.PositionsAdded)
				{
					EntityList<Part> parts = new EntityList<Part>(this, true);
					reader.ReadEntityReferences(parts, "Parts");

					reader.ReadBoolElement("AtLeastOnlineRuleActive"); // legacy
					reader.ReadBoolElement("AtLeastOnlineIsPercentage"); // legacy
					reader.ReadDecimalElement("AtLeastOnline"); // legacy

					reader.ReadBoolElement("NoMoreThanOfflineRuleActive"); // legacy
					reader.ReadBoolElement("NoMoreThanOfflineIsPercentage"); // legacy
					reader.ReadDecimalElement("NoMoreThanOffline"); // legacy

					reader.ReadStringElement("CombiningRule"); // legacy
					// IsAvailable is only present from AvailabilityAdded onward.
					if (reader.fileVersion >= FileVersion.AvailabilityAdded)
					{
                        reader.ReadBoolElement("IsAvailable");
					}
				}
			}

			reader.EndElement();
		}
		#endregion
	}
}
