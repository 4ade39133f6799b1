/*
 * Holds one operation category as a lookup item: a code, a name (Description), a long description
 * and four display values (fill color, text color, pattern color, hatch pattern). Every setter
 * calls EnsureWritable before storing, so all changes, including those made while loading, pass
 * the entity's writability check. Validate, Text and the list-view methods read only Code and
 * Description. Serialize writes all seven values after the base entity data, and Deserialize reads
 * them back in a layout chosen by the reader's file version.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data {
	[TypeDescription ("Operation Category", "Operation Categories", "Op. Cat.")]
	public class OperationCategory : Entity, ILookupItem, IHasCode, IHasDescription, IHasLongDescription, IHasColors
	{
		public OperationCategory (BowTieCaseFile b)
			: base (b) {
		}

		[PropertyDescription ("Code", PropertyCategory.None)]
		[Searchable (UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
		public string Code {
			get { return code; }
			set { 
				// EnsureWritable runs before the field changes, whatever the new value is; every
				// setter in this class keeps this order.
				EnsureWritable();
				this.code = value;
			}
		}
		/// <summary>
		/// Starts empty rather than null, so Text can trim it and Validate can test it on a new
		/// instance; the setter itself accepts null.
		/// </summary>
		private string code = "";

		[PropertyDescription ("Name", PropertyCategory.None)]
		[Searchable (UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
		public string Description {
			get { return description; }
			set { 
				EnsureWritable();
				this.description = value;
			}
		}
		private string description = "";

		[PropertyDescription ("Description", PropertyCategory.None)]
		[Searchable (UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
		public string LongDescription {
			get { return longDescription; }
			set { 
				EnsureWritable();
				this.longDescription = value;
			}
		}
		private string longDescription = "";

		[PropertyDescription ("Color", PropertyCategory.None)]
		[Searchable (UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		public Color Color {
			get { return color; }
			set {
				EnsureWritable();
				// The comparison only skips a redundant store, because EnsureWritable has already
				// been called even when the color is unchanged.
				if (value != color) {
					color = value;
				}
			}
		}
		private Color color = Color.White;

		[PropertyDescription ("Text Color", PropertyCategory.None)]
		[Searchable (UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		public Color TextColor {
			get { return textColor; }
			set { 
				EnsureWritable();
				if (value != textColor) {
					textColor = value;
				}
			}
		}
		private Color textColor = Color.Black;

		[Searchable (UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		[PropertyDescription ("Pattern color", PropertyCategory.None)]
		public Color PatternColor {
			get { return patternColor; }
			set { 
				EnsureWritable();
				if (value != patternColor) {
					patternColor = value;
				}
			}
		}
		private Color patternColor = Color.White;

		[PropertyDescription ("Pattern", PropertyCategory.None)]
		[Searchable (UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		public HatchStyle Pattern {
			get { return pattern; } 	
			set { 
				EnsureWritable();
				if (value != pattern) {
					pattern = value;
				}
			}
		}
		/// <summary>
		/// -1 is not one of HatchStyle's named values, so a new category has no defined hatch style
		/// until one is set or loaded.
		/// </summary>
		private HatchStyle pattern = (HatchStyle) (-1);

		
		/// <summary>
		/// Collects every failure instead of stopping at the first, so null or empty Description
		/// and Code give two errors and a valid entry gives an empty array. Whitespace-only text
		/// passes, because only Length is checked.
		/// </summary>
		public override ValidationError[] Validate ()
		{
			List<ValidationError> notifications = new List<ValidationError> ();
			if (Description == null || Description.Length == 0) notifications.Add (new ValidationError (this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
			if (Code == null || Code.Length == 0) notifications.Add (new ValidationError (this, "Code", LocalizedStrings.Validation_CannotBeEmpty));
			
			return notifications.ToArray ();
		}


		public override string Text {
			get {
				// The code is tested trimmed but joined untrimmed. Code "OC1" with Description
				// "Drilling" gives "OC1 Drilling", while Code "  " gives just "Drilling".
				return Code.Trim ().Length > 0 ? Code + " " + Description: Description;
			}
		}

		/// <summary>
		/// Column order matches CreateListViewItem: Code first, then Description as the sub-item.
		/// </summary>
		public override AbstractListViewColumn[] CreateColumnHeaders () {
			AbstractListViewColumn[] columns = new AbstractListViewColumn[2];
			columns[0] = new AbstractListViewColumn ();
			columns[0].Text = GetPropertyDescription ("Code");
			columns[1] = new AbstractListViewColumn ();
			columns[1].Text = GetPropertyDescription ("Description");
			return columns;
		}

		public override AbstractListViewItem CreateListViewItem () {
			AbstractListViewItem item = new AbstractListViewItem (Code);
			item.SubItems.Add (new AbstractListViewSubItem (Description));
			item.Tag = this;
			return item;
		}

		internal override void Serialize (BowTieXmlWriter w) {
			w.BeginElement ("OperationCategory");
			base.Serialize(w);
			w.WriteValue ("Description", Description);
			w.WriteValue ("Code", Code);
			w.WriteValue ("LongDescription", LongDescription);
			w.WriteValue ("Color", Color);
			w.WriteValue ("TextColor", TextColor);
			w.WriteValue ("PatternColor", PatternColor);
			w.WriteValue ("Pattern", Pattern);
			w.EndElement ();
		}

		internal override void Deserialize (XmlCaseReader r) {
			r.BeginElement ("OperationCategory");
			// Files before v13_2_0 store the ID directly instead of the base entity data. An ID
			// below zero is read but not registered with the reader.
			if (r.fileVersion < FileVersion.v13_2_0) {
				this.UniqueID = r.ReadOptionalInt ("ID");
				if (this.UniqueID >= 0) r.AddEntity (this);
				Description = r.ReadStringElement ("Description");
				Code = r.ReadStringElement ("Code");
				// Colors, pattern and long description exist only from v12_2_0 on. Older files
				// keep the field defaults: white, black, white, the -1 pattern and empty text.
				if (r.fileVersion >= FileVersion.v12_2_0) {
					Color = r.ReadColorElement ("Color");
					TextColor = r.ReadColorElement ("TextColor");
					PatternColor = r.ReadColorElement ("PatternColor");
					Pattern = r.ReadHatchStyleElement ("Pattern");
					LongDescription = r.ReadStringElement ("LongDescription");
				}
			} else {
				// Current layout: base data first, then the values in the exact order Serialize
				// writes them.
				base.Deserialize(r);
				Description = r.ReadStringElement ("Description");
				Code = r.ReadStringElement ("Code");
				LongDescription = r.ReadStringElement ("LongDescription");
				Color = r.ReadColorElement("Color");
				TextColor = r.ReadColorElement("TextColor");
				PatternColor = r.ReadColorElement("PatternColor");
				Pattern = r.ReadHatchStyleElement("Pattern");
			}
			r.EndElement ();
		}

	}

}
