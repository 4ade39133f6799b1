/*
 * Defines Priority, a lookup entry held in a case file with a code, a name, a long description,
 * and fill, text and pattern colors. Most setters run the entity's write check before storing a
 * value. The Text property joins code and name for display, and the list-view helpers build a
 * single name column. Serialize writes the fields in a fixed order. Deserialize reads them back,
 * using the file version to decide which elements the stored entry holds and leaving constructor
 * defaults for the rest.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
	[TypeDescription("Priority", "Priorities", "Pri.")]
	public class Priority : Entity, ILookupItem, IHasCode, IHasDescription, IHasLongDescription, IHasColors
	{
		private string fieldCode = "";
		private string fieldDescription = "";
		private string fieldLongDescription = "";
		
		/// <summary>
		/// These defaults stay on new entries and on entries read from files too old to carry color
		/// elements.
		/// </summary>
		private Color fieldColor = Color.FromArgb(254, 255, 128);
		private Color fieldTextColor = Color.Black;
		private Color fieldPatternColor = Color.White;
		/// <summary>
		/// Starts as -1 cast to HatchStyle, which matches none of the named HatchStyle members.
		/// </summary>
		private HatchStyle fieldPattern = (HatchStyle)(-1);

		public Priority(BowTieCaseFile owner) : base(owner)
		{
		}

    [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
    [PropertyDescription("Code", PropertyCategory.None)]
		public string Code
		{
			get { return fieldCode; }
			set
			{
				EnsureWritable();
				fieldCode = value;
			}
		}

    [PropertyDescription("Name", PropertyCategory.None)]
    [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
    public string Description
		{
			get { return fieldDescription; }
			set
			{
				EnsureWritable();
				fieldDescription = value;
			}
		}

		[PropertyDescription("Description", PropertyCategory.None)]
    [Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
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
		/// Only Description is checked, by Length and without Trim. An all-space name such as "  "
		/// passes, while null or "" gives one error on the Description property.
		/// </summary>
		public override ValidationError[] Validate()
		{
			var errors = new List<ValidationError>();

			if (Description == null || Description.Length == 0)
			{
				errors.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
			}
			return errors.ToArray();
		}

		/// <summary>
		/// Trimming only decides whether the code counts; the untrimmed code is what gets joined.
		/// Code "P1" with name "High" gives "P1 High", while code " " gives just "High".
		/// </summary>
		public override string Text
		{
			get
			{
				if (fieldCode.Trim().Length > 0)
				{
					return fieldCode + " " + fieldDescription;
				}
				else
				{
					return fieldDescription;
				}
			}
		}

		/// <summary>
		/// One column, labelled with the display name GetPropertyDescription returns for
		/// Description, to match the single cell from CreateListViewItem.
		/// </summary>
		public override AbstractListViewColumn[] CreateColumnHeaders()
		{
			AbstractListViewColumn[] result = new AbstractListViewColumn[1];
			result[0] = new AbstractListViewColumn();
			result[0].Text = GetPropertyDescription("Description");
			return result;
		}

		public override AbstractListViewItem CreateListViewItem()
		{
			AbstractListViewItem item = new AbstractListViewItem(Description);
			// Tag holds the entity, so a list item maps back to the Priority it shows.
			item.Tag = this;
			return item;
		}

		/// <summary>
		/// Writes base entity data first, then the fields in the order Deserialize reads them for
		/// current files.
		/// </summary>
		internal override void Serialize(BowTieXmlWriter writer)
		{
			writer.BeginElement("Priority");
			base.Serialize(writer);
			writer.WriteValue("Code", Code);
			writer.WriteValue("Description", Description);
			writer.WriteValue("LongDescription", LongDescription);
			writer.WriteValue("Color", Color);
			writer.WriteValue("TextColor", TextColor);
			writer.WriteValue("PatternColor", PatternColor);
			writer.WriteValue("Pattern", Pattern);
			writer.EndElement();
		}

		internal override void Deserialize(XmlCaseReader reader)
		{
			reader.BeginElement("Priority");
			base.Deserialize(reader);
			// Code and LongDescription are read only from files at Version02_2_1_comp or later;
			// older files leave both as empty strings.
			if (reader.fileVersion >= FileVersion.Version02_2_1_comp)
				Code = reader.ReadStringElement("Code");
			Description = reader.ReadStringElement("Description");
			if (reader.fileVersion >= FileVersion.Version02_2_1_comp)
				LongDescription = reader.ReadStringElement("LongDescription");
			// Files from Version02_2_10_comp up to, but not including, Version03_0_0_comp hold
			// fill color, pattern color and pattern but no text color, so TextColor stays black.
			// Files before Version02_2_10_comp hold no colors and keep every default.
			if (reader.fileVersion >= FileVersion.Version02_2_10_comp && reader.fileVersion < FileVersion.Version03_0_0_comp)
			{
				Color = reader.ReadColorElement("Color");
				PatternColor = reader.ReadColorElement("PatternColor");
				Pattern = reader.ReadHatchStyleElement("Pattern");
			}
			else if (reader.fileVersion >= FileVersion.Version03_0_0_comp)
			{
				Color = reader.ReadColorElement("Color");
				TextColor = reader.ReadColorElement("TextColor");
				PatternColor = reader.ReadColorElement("PatternColor");
				Pattern = reader.ReadHatchStyleElement("Pattern");
			}
			reader.EndElement();
		}
	}
}
