/*
 * Defines a lookup entity for a frequency, holding a code, a name, a long description, three
 * colours, a hatch pattern and a default frequency value. Every setter calls EnsureWritable before
 * it changes its field, so values can only be set, including during Deserialize, while the entity
 * is writable. Validate, Text and the list-view methods all build on Code and Description.
 * Serialize writes one TaskFrequency XML element, and Deserialize reads it back, choosing which
 * elements to expect by the reader's file version.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
	[TypeDescription("Frequency", "Frequencies", "Freq.")]
	public class TaskFrequency : Entity, ILookupItem, IHasCode, IHasDescription, IHasLongDescription, IHasColors
	{
        private string _code = "";
        private string _description = "";
        private string _longDescription = "";
        private Color _color = Color.Black;
        private Color _textColor = Color.Black;
        private Color _patternColor = Color.White;
        private HatchStyle _pattern = (HatchStyle)(-1);
		/// <summary>
		/// Stays 0.0 when a file is loaded whose version is below FILEVERSION_33, because
		/// Deserialize reads this value only from that version on.
		/// </summary>
		private double _freqvalue = 0.0d;


		public TaskFrequency(BowTieCaseFile b) : base(b)
		{
		}

        #region [---  Properties  ---]

        [PropertyDescription("Code", PropertyCategory.None)]
        [Searchable(UseAutoComplete=true, UseInSpellCheck=false, UseInTextSearch=true)]
        public string Code
        {
            get { return _code; }
            set
            {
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

        [PropertyDescription("Color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public Color Color
        {
            get { return _color; }
            set
            {
				// EnsureWritable() runs before the field changes, even when the new colour equals the old
				// one.
				EnsureWritable();
				if (value != _color)
				{
					_color = value;
				}
            }
        }
        [PropertyDescription("Text Color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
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
		[PropertyDescription("Pattern color", PropertyCategory.None)]
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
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
		[PropertyDescription("Pattern", PropertyCategory.None)]
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		public System.Drawing.Drawing2D.HatchStyle Pattern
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

		[PropertyDescription("Default frequency value", PropertyCategory.Lopa)]
		[Searchable(LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa }, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		[NumberFormat("0.####E+0")]
		public double LP_DefaultFrequencyValue
		{
			get { return _freqvalue; }
			set
			{
				EnsureWritable();
				_freqvalue = value;
			}
		}

		[PropertyDescription("The #TaskFrequency@pl:LP_DefaultFrequencyValue# is the default value for #Threat@s# #Threat@p:LP_CurThreatIniFrequency#", PropertyCategory.None)]
		public string LP_HelpText
		{
			get
			{
				// Read-only. The text comes from GetPropertyDescription, keyed by this property's
				// own name, the same lookup CreateColumnHeaders uses for its header texts.
				return GetPropertyDescription("LP_HelpText");
			}
		}
        #endregion

        #region [---  Entity Methods  ---]
        /// <summary>
        /// Validate the information in the object instance and return
        /// a list of ValidationError objects.  This list will be 0 in length
        /// if there are no errors.
        /// </summary>
        public override ValidationError[] Validate()
		{
			// Starts empty, so an entity with both fields filled returns a zero-length array
			// rather than null.
			List<ValidationError> list = new List<ValidationError>();

			// Only null or zero-length text fails. A value of "  " passes, because nothing is
			// trimmed here.
			if (Description == null || Description.Length == 0)
				list.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));

			if (Code == null || Code.Length == 0)
				list.Add(new ValidationError(this, "Code", LocalizedStrings.Validation_CannotBeEmpty));


			return list.ToArray();
		}

		public override string Text
		{
			get
			{
				// The emptiness test trims Code, but the concatenation uses it untrimmed. For
				// example, Code "F1" with Description "Daily" gives "F1 Daily", while Code "  "
				// gives just "Daily".
				return (Code.Trim().Length > 0 ? Code + " " + Description : Description);
			}
		}

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            // The two headers line up with the item text (Code) and the single subitem
            // (Description) that CreateListViewItem builds.
            AbstractListViewColumn[] colHeaders = new AbstractListViewColumn[2];
            colHeaders[0] = new AbstractListViewColumn();
            colHeaders[0].Text = GetPropertyDescription("Code");
            colHeaders[1] = new AbstractListViewColumn();
            colHeaders[1].Text = GetPropertyDescription("Description");
            return colHeaders;
		}

        public override AbstractListViewItem CreateListViewItem()
        {
            AbstractListViewItem lvi = new AbstractListViewItem(Code);
            lvi.SubItems.Add(new AbstractListViewSubItem(Description));
            // The tag lets a list-view row be mapped back to this entity.
            lvi.Tag = this;
            return lvi;
        }

		internal override void Serialize(BowTieXmlWriter o)
		{
			o.BeginElement("TaskFrequency");
			// The base entity data is written inside the TaskFrequency element, ahead of the
			// fields of this type.
			base.Serialize(o);
			o.WriteValue("Description", Description);
			o.WriteValue("Code", Code);
			o.WriteValue("LongDescription", LongDescription);
			o.WriteValue("Color", Color);
			o.WriteValue("TextColor", TextColor);
			o.WriteValue("PatternColor", PatternColor);
			o.WriteValue("Pattern", Pattern);
			o.WriteValue("LP_DefaultFrequencyValue", LP_DefaultFrequencyValue);
			o.EndElement();
		}

		internal override void Deserialize(XmlCaseReader o)
		{
			o.BeginElement("TaskFrequency");
			// Files older than FILEVERSION_04 carry only an optional ID, user data and a
			// description. Code, the colours and the pattern then keep their field defaults.
			if (o.fileVersion < FileVersion.FILEVERSION_04)
			{
				UniqueID = o.ReadOptionalInt("ID");

				// Only a non-negative ID registers this entity with the reader.
				if (UniqueID >= 0)
					o.AddEntity(this);


				if (o.fileVersion >= FileVersion.FILEVERSION_09)
					UserData.Deserialize(o);

				Description = o.ReadStringElement("Description");
			}
			else
			{
				if (o.fileVersion < FileVersion.FILEVERSION_15)
				{
					// Files older than FILEVERSION_15 carry a Name element. It is read and
					// discarded so that the reader moves past it before base.Deserialize runs.
					o.ReadStringElement("Name");
				}

				base.Deserialize(o);
				// These elements are read in the same order Serialize writes them.
				Description = o.ReadStringElement("Description");
				Code = o.ReadStringElement("Code");
				LongDescription = o.ReadStringElement("LongDescription");
				Color = o.ReadColorElement("Color");
				TextColor = o.ReadColorElement("TextColor");
				PatternColor = o.ReadColorElement("PatternColor");
				Pattern = o.ReadHatchStyleElement("Pattern");
			}

			// This check sits outside both branches, so it applies to every file version read
			// here.
			if (o.fileVersion >= FileVersion.FILEVERSION_33) LP_DefaultFrequencyValue = o.ReadDoubleElement("LP_DefaultFrequencyValue");

			o.EndElement();
		}
		#endregion
	}
}
