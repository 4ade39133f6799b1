/*
 * Holds one operation type as a lookup item, with the same seven values as an operation category:
 * code, name, long description, fill, text and pattern colors, and hatch pattern. Each setter
 * calls EnsureWritable before changing its field, and this also applies when Deserialize fills the
 * object. Text, Validate and the two list-view methods use only Code and Description. Serialize
 * and the current-format branch of Deserialize share one element order. Files older than v13_2_0
 * are read with a separate layout that starts from a bare ID.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data {
	[TypeDescription ("Operation Type", "Operation Types", "Op. Type.")]
	public class OperationType : Entity, ILookupItem, IHasCode, IHasDescription, IHasLongDescription, IHasColors
	{
		public OperationType (BowTieCaseFile b)
			: base (b) {
		}

		[PropertyDescription ("Code", PropertyCategory.None)]
		[Searchable (UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
		public string Code {
			get { return code; }
			set { 
				// Every setter calls EnsureWritable first, so loading values through these
				// properties needs a writable entity too.
				EnsureWritable();
				this.code = value;
			}
		}
		/// <summary>
		/// The empty default lets Text call Trim on a fresh instance; null is still accepted by the
		/// setter.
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
				// Equal colors skip only the store; the writability check above has already run.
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
		/// Starts at -1, which lies outside HatchStyle's named values, until a pattern is assigned
		/// or read.
		/// </summary>
		private HatchStyle pattern = (HatchStyle) (-1);

		
		/// <summary>
		/// Both checks always run, giving zero, one or two errors. A null or zero-length value
		/// fails, while a value of only spaces passes.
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
				// Example: Code "OT2" and Description "Lifting" give "OT2 Lifting". A blank or
				// space-only Code gives "Lifting" alone, and a Code with surrounding spaces is
				// kept as written.
				return Code.Trim ().Length > 0 ? Code + " " + Description : Description;
			}
		}

		public override AbstractListViewColumn[] CreateColumnHeaders () {
			AbstractListViewColumn[] columns = new AbstractListViewColumn[2];
			columns[0] = new AbstractListViewColumn ();
			columns[0].Text = GetPropertyDescription ("Code");
			columns[1] = new AbstractListViewColumn ();
			columns[1].Text = GetPropertyDescription ("Description");
			return columns;
		}

		/// <summary>
		/// Code becomes the main cell and Description the sub-item, matching the two headers built
		/// above; Tag links the row back to this entity.
		/// </summary>
		public override AbstractListViewItem CreateListViewItem () {
			AbstractListViewItem item = new AbstractListViewItem (Code);
			item.SubItems.Add (new AbstractListViewSubItem (Description));
			item.Tag = this;
			return item;
		}

		internal override void Serialize (BowTieXmlWriter w) {
			w.BeginElement ("OperationType");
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
			r.BeginElement ("OperationType");
			// Before v13_2_0 the ID is read directly and registered only when it is zero or more.
			// In this branch the four display values come right after Code, with no version check,
			// and LongDescription comes last.
			if (r.fileVersion < FileVersion.v13_2_0) {
				this.UniqueID = r.ReadOptionalInt ("ID");
				if (this.UniqueID >= 0) r.AddEntity (this);
				
				Description = r.ReadStringElement ("Description");
				Code = r.ReadStringElement ("Code");
				
				Color = r.ReadColorElement ("Color");
				TextColor = r.ReadColorElement ("TextColor");
				PatternColor = r.ReadColorElement ("PatternColor");
				Pattern = r.ReadHatchStyleElement ("Pattern");
				
				LongDescription = r.ReadStringElement ("LongDescription");
			} else {
				// From v13_2_0 on, base data comes first, then the same order Serialize uses.
				base.Deserialize(r);
				Description = r.ReadStringElement ("Description");
				Code = r.ReadStringElement ("Code");
				LongDescription = r.ReadStringElement ("LongDescription");
				Color = r.ReadColorElement ("Color");
				TextColor = r.ReadColorElement ("TextColor");
				PatternColor = r.ReadColorElement ("PatternColor");
				Pattern = r.ReadHatchStyleElement ("Pattern");
			}
			r.EndElement ();
		}

	}

}
