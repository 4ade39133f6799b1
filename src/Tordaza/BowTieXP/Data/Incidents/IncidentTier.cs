/*
 * Defines an incident tier lookup entry with a code, a name, a long description, fill and text
 * colours and a hatch pattern, and every setter calls EnsureWritable before it stores a value.
 * Text, the list view builders and Validate all read Code and Description. Serialize and
 * Deserialize move every value through an IncidentTier XML element in one fixed order that both
 * must share.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data.Incidents {
	/// <summary>
	/// Lookup item with code, name, description, colours and fill pattern. Like IncidentType, its
	/// setters call EnsureWritable before assigning.
	/// </summary>
	[TypeDescription("Incident Tier", "Incident Tiers", "Tier.")]
	public class IncidentTier : Entity, ILookupItem, IHasCode, IHasDescription, IHasLongDescription, IHasColors {
		public IncidentTier(BowTieCaseFile caseFile) : base(caseFile) { }

		private string code = "";
		[Searchable(UseAutoComplete=true, UseInSpellCheck=false, UseInTextSearch=true)]
		[PropertyDescription("Code", PropertyCategory.None)]
		public string Code { 
			get { return code; }
			// There is no change test here, so assigning the same string still runs
			// EnsureWritable. A null is stored as given and is then flagged by Validate.
			set { EnsureWritable(); code = value; }
		}

		private string description = "";
		[PropertyDescription("Name", PropertyCategory.None)]
		[Searchable(UseAutoComplete=true, UseInSpellCheck=true, UseInTextSearch=true)]
		public string Description { 
			get { return description; }
			set { EnsureWritable(); description = value; }
		}

		private string longDescription = "";
		[Searchable(UseAutoComplete=false, UseInSpellCheck=true, UseInTextSearch=true)]
		[PropertyDescription("Description", PropertyCategory.None)]
		public string LongDescription { 
			get { return longDescription; }
			set { EnsureWritable(); longDescription = value; }
		}

		Color color = Color.White;
		[PropertyDescription("Color", PropertyCategory.None)]
		[Searchable(UseAutoComplete=false, UseInSpellCheck=false, UseInTextSearch=false)]
		public Color Color { 
			get { return color; }
			// EnsureWritable runs before the comparison, so even an unchanged colour goes through
			// the writability check.
			set { EnsureWritable();
				// The field is assigned only when the value differs.
				if ((value != color)) {
					color = value;
				}
			}
		}

		Color textColor = Color.Black;
		[Searchable(UseAutoComplete=false, UseInSpellCheck=false, UseInTextSearch=false)]
		[PropertyDescription("Text Color", PropertyCategory.None)]
		public Color TextColor { 
			get { return textColor; }
			set { EnsureWritable();
				if ((value != textColor)) {
					textColor = value;
				}
			}
		}

		
		Color hatchColor = Color.White;
		[Searchable(UseAutoComplete=false, UseInSpellCheck=false, UseInTextSearch=false)]
		[PropertyDescription("Pattern color", PropertyCategory.None)]
		public Color PatternColor { 
			get { return hatchColor; }
			set { EnsureWritable();
				if (value != hatchColor) {
					hatchColor = value;
				}
			}
		}

		/// <summary>
		/// -1 is outside the defined HatchStyle members, which start at zero, so a new tier starts
		/// with a value that names no pattern.
		/// </summary>
		HatchStyle pattern = ((HatchStyle)(-1));
		[PropertyDescription("Pattern", PropertyCategory.None)]
		[Searchable(UseAutoComplete=false, UseInSpellCheck=false, UseInTextSearch=false)]
		public HatchStyle Pattern { 
			get { return pattern; }
			set { EnsureWritable();
				if (value != pattern) {
					pattern = value;
				}
			}
		}

		/// <summary>
		/// Reports every empty required field rather than stopping at the first one, so a blank
		/// tier gives two errors, Description then Code. Only null or zero length fails, so a code
		/// of spaces passes.
		/// </summary>
		public override ValidationError[] Validate() {
			List<ValidationError> list = new List<ValidationError>();
			if ((this.Description == null) || (this.Description.Length == 0))
				list.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
			if ((this.Code == null) || (this.Code.Length == 0))
				list.Add(new ValidationError(this, "Code", LocalizedStrings.Validation_CannotBeEmpty));
			return list.ToArray();
		}

		/// <summary>
		/// Joins code and name when the code has visible characters. For example, Code "T1" with
		/// Description "Major" gives "T1 Major", and Code "  " gives "Major". The join uses the
		/// untrimmed code.
		/// </summary>
		public override String Text {
			get { return this.Code.Trim().Length>0 ? this.Code+" "+this.Description : this.Description;}
		}

		/// <summary>
		/// The column order must match CreateListViewItem, which puts Code in the main cell and
		/// Description in the first sub-item.
		/// </summary>
		public override AbstractListViewColumn[] CreateColumnHeaders() {
			return new AbstractListViewColumn[] {
				new AbstractListViewColumn{ Text = this.GetPropertyDescription("Code") }, 
				new AbstractListViewColumn{ Text = this.GetPropertyDescription("Description") }
			};
		}
		public override AbstractListViewItem CreateListViewItem() {
			AbstractListViewItem lvi = new AbstractListViewItem(this.Code);
			lvi.SubItems.Add(new AbstractListViewSubItem(this.Description));
			lvi.Tag = this;
			return lvi;
		}
		
		#region CopyPropertiesFrom
		/// <summary>
		/// Base entity data is written first inside the element. Deserialize reads the same names
		/// in the same order, so a new value must be added at the same position in both.
		/// </summary>
		internal override void Serialize(BowTieXmlWriter op)
		{
			op.BeginElement("IncidentTier");
			base.Serialize(op);
			op.WriteValue("Description", this.Description);
			op.WriteValue("Code", this.Code);
			op.WriteValue("LongDescription", this.LongDescription);
			op.WriteValue("Color", this.Color);
			op.WriteValue("TextColor", this.TextColor);
			op.WriteValue("PatternColor", this.PatternColor);
			op.WriteValue("Pattern", this.Pattern);
			op.EndElement();
		}
		/// <summary>
		/// Values are assigned through the public setters, so each read value passes through
		/// EnsureWritable while loading.
		/// </summary>
		internal override void Deserialize(XmlCaseReader op)
		{
			op.BeginElement("IncidentTier");
			base.Deserialize(op);
			this.Description = op.ReadStringElement("Description");
			this.Code = op.ReadStringElement("Code");
			this.LongDescription = op.ReadStringElement("LongDescription");
			this.Color = op.ReadColorElement("Color");
			this.TextColor = op.ReadColorElement("TextColor");
			this.PatternColor = op.ReadColorElement("PatternColor");
			this.Pattern = op.ReadHatchStyleElement("Pattern");			
			op.EndElement();
		}
		#endregion
	}
}
