/*
 * Defines a lookup entry for consequence types that carries a code, a name, a longer description,
 * and colour and hatch settings. Every setter calls EnsureWritable before storing, so each edit
 * passes the entity's write check, and deserialization goes through the same setters. Text, the
 * list-view column headers and the list-view items show the code and name together. Validate
 * requires only the name, and Serialize and Deserialize round-trip the seven values inside a
 * ConsequenceType element.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using Tordaza.BowTieXP.Notifications;


namespace Tordaza.BowTieXP.Data
{
	[TypeDescription("Consequence Type", "Consequence Types", "Cns. Tpe.")]
	public class ConsequenceType : Entity, 
		ILookupItem,
		IHasCode, 
		IHasDescription,
		IHasLongDescription, 
		IHasColors
	{
	//---------------------------------------------------------------------
	//	Construction.
	//---------------------------------------------------------------------
		public ConsequenceType(BowTieCaseFile owner)
            : base(owner)
        {
		}

		
		/*************************************************************************
		 * Properties.
		 * 
		 *************************************************************************/
		private string m_Code = "";
		[PropertyDescription("Code", PropertyCategory.None)]
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
		public string Code
		{
			get
			{
				return m_Code;
			}
			set
			{
				EnsureWritable();
				this.m_Code = value;
			}
		}
		private string m_Description = "";
		[PropertyDescription("Name", PropertyCategory.None)]
		[Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
		public string Description
		{
			get
			{
				return m_Description;
			}
			set
			{
				EnsureWritable();
				this.m_Description = value;
			}
		}

		private string m_LongDescription = "";
		[PropertyDescription("Description", PropertyCategory.None)]
		[Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
		public string LongDescription
		{
			get
			{
				return m_LongDescription;
			}
			set
			{
				EnsureWritable();
				this.m_LongDescription = value;
			}
		}
		/// <summary>
		/// With these defaults a new type has a red fill, black text and a white pattern colour.
		/// </summary>
		private Color m_Color = System.Drawing.Color.Red;
		[PropertyDescription("Color", PropertyCategory.None)]
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		public Color Color
		{
			get
			{
				return m_Color;
			}
			set
			{
				EnsureWritable();
				if(value != this.m_Color)
				{
					this.m_Color = value;
				}
			}
		}
		
		private Color m_TextColor = System.Drawing.Color.Black;
		[PropertyDescription("Text Color", PropertyCategory.None)]
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		public Color TextColor
		{
			get
			{
				return m_TextColor;
			}
			set
			{
				EnsureWritable();
				if(value != this.m_TextColor)
				{
					this.m_TextColor = value;
				}
			}
		}

		private Color m_PatternColor = System.Drawing.Color.White;
		[PropertyDescription("Pattern color", PropertyCategory.None)]
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		public Color PatternColor
		{
			get
			{
				return m_PatternColor;
			}
			set
			{
				EnsureWritable();
				if(value != this.m_PatternColor)
				{
					this.m_PatternColor = value;
				}
			}
		}
		/// <summary>
		/// The default is -1 cast to HatchStyle, which is not one of the enum's named members, so
		/// Pattern can hold a value outside the defined set until one is assigned.
		/// </summary>
		private HatchStyle m_Pattern = (HatchStyle)(-1);
		[PropertyDescription("Pattern", PropertyCategory.None)]
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		public HatchStyle Pattern
		{
			get
			{
				return m_Pattern;
			}
			set
			{
				EnsureWritable();
				if(value != this.m_Pattern)
				{
					this.m_Pattern = value;
				}
			}
		}

		/// <summary>
		/// Only the name is checked: a null or empty Description yields one error, while an empty
		/// Code is accepted. An empty array means there are no errors.
		/// </summary>
		public override ValidationError[] Validate()
		{
			List<ValidationError> errors = new System.Collections.Generic.List<ValidationError>();

			if(Description == null || Description.Length == 0)
			{
                errors.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
			}
			
			return errors.ToArray();
		}
		
		public override string Text
		{
			get
			{
				// Code is shown only when it has non-blank characters. Code "C1" with Description
				// "Fire" gives "C1 Fire", while Code "  " gives just "Fire". The untrimmed Code is
				// what goes into the output.
				return (this.Code.Trim().Length > 0 ? (Code + " " + Description) : Description);
			}
		}
		/// <summary>
		/// Two columns, labelled from the property descriptions of Code and Description, matching
		/// the two cells that CreateListViewItem fills.
		/// </summary>
		public override AbstractListViewColumn[] CreateColumnHeaders()
		{
			AbstractListViewColumn [] ameColumns = new AbstractListViewColumn[2];		
			
			ameColumns[0] = new AbstractListViewColumn();
			ameColumns[0].Text = GetPropertyDescription("Code");
			
			ameColumns[1] = new AbstractListViewColumn();
			ameColumns[1].Text = GetPropertyDescription("Description");
						
            return ameColumns;
		}
		public override AbstractListViewItem CreateListViewItem()
		{
			AbstractListViewItem   ameListItem  = new AbstractListViewItem(Code);
			ameListItem.SubItems.Add(new AbstractListViewSubItem(Description));
			// Tag points back to this entity so that a selected row can be mapped to its
			// ConsequenceType.
			ameListItem.Tag = this;

            return ameListItem;
		}
		
		/*************************************************************************
		 * 
		 * Freezing and Thawing
		 * 
		 *************************************************************************/
		internal override void Serialize(BowTieXmlWriter writer)
		{
			writer.BeginElement("ConsequenceType");
			// Base entity data is written first, inside the element, before this type's own
			// values.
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
			reader.BeginElement("ConsequenceType");
			base.Deserialize(reader);

			// Values are read in the same order that Serialize writes them and are assigned
			// through the property setters, so each assignment runs EnsureWritable.
			this.Description = reader.ReadStringElement("Description");
			this.Code = reader.ReadStringElement("Code");
			this.LongDescription = reader.ReadStringElement("LongDescription");
			this.Color = reader.ReadColorElement("Color");
			this.TextColor = reader.ReadColorElement("TextColor");
			this.PatternColor = reader.ReadColorElement("PatternColor");
			this.Pattern = reader.ReadHatchStyleElement("Pattern");
			
			reader.EndElement();
		}
	}
}
