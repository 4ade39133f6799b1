/*
 * Defines an incident type lookup entry with a code, a name, a long description, fill and text
 * colours and a hatch pattern, and each setter calls EnsureWritable first. Validate, Text and the
 * list view column and row builders are built from Code and Description. Serialize and Deserialize
 * carry every value inside an IncidentType element in one shared order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data.Incidents {
	[TypeDescription("Incident Type", "Incident Types", "Type")]
	public class IncidentType : Entity, ILookupItem, IHasCode, IHasDescription, IHasLongDescription, IHasColors{
		private string code = "";
		[Searchable(UseAutoComplete=true, UseInSpellCheck=false, UseInTextSearch=true)]
		[PropertyDescription("Code", PropertyCategory.None)]
		public string Code { 
			get { return code; }
			// Stores without comparing, so every assignment runs EnsureWritable, even one with the
			// same text or null.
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
			// The colour setters check writability first and assign only on a change, so equal
			// values leave the field as it is after the check.
			set { EnsureWritable(); if ((value != color)) {
					color = value;
				}}
		}

		Color textColor = Color.Black;
		[Searchable(UseAutoComplete=false, UseInSpellCheck=false, UseInTextSearch=false)]
		[PropertyDescription("Text Color", PropertyCategory.None)]
		public Color TextColor { 
			get { return textColor; }
			set { EnsureWritable(); 
				if ((value != textColor)) {
					textColor = value;
				} }
		}

		
		Color hatchColor = Color.White;
		[Searchable(UseAutoComplete=false, UseInSpellCheck=false, UseInTextSearch=false)]
		[PropertyDescription("Pattern color", PropertyCategory.None)]
		public Color PatternColor { 
			get { return hatchColor; }
			set { EnsureWritable(); if (value != hatchColor) {
					hatchColor = value;
				}}
		}

		/// <summary>
		/// -1 is not a defined HatchStyle member, so a new type starts with no named pattern until
		/// one is set or read from file.
		/// </summary>
		HatchStyle pattern = ((HatchStyle)(-1));
		[PropertyDescription("Pattern", PropertyCategory.None)]
		[Searchable(UseAutoComplete=false, UseInSpellCheck=false, UseInTextSearch=false)]
		public HatchStyle Pattern { 
			get { return pattern; }
			set { EnsureWritable(); 
				if ((value != pattern)) {
					pattern = value;
				} }
		}
		public IncidentType(BowTieCaseFile caseFile) : base(caseFile) { }

		/// <summary>
		/// Only null or zero length counts as empty, so whitespace passes. An entry missing both
		/// fields gets two errors, Description first.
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
		/// Code "A" and Description "Fall" give "A Fall". A code of only spaces leaves just the
		/// description.
		/// </summary>
		public override String Text {
			get { return this.Code.Trim().Length>0 ? this.Code+" "+this.Description : this.Description;}
		}

		public override AbstractListViewColumn[] CreateColumnHeaders() {
			return new AbstractListViewColumn[] {
				new AbstractListViewColumn{ Text = this.GetPropertyDescription("Code") }, 
				new AbstractListViewColumn{ Text = this.GetPropertyDescription("Description") }
			};
		}
		/// <summary>
		/// The row layout must follow CreateColumnHeaders: code in the main cell, name in the
		/// sub-item. Tag keeps the entity reachable from the row.
		/// </summary>
		public override AbstractListViewItem CreateListViewItem() {
			AbstractListViewItem lvi = new AbstractListViewItem(this.Code);
			lvi.SubItems.Add(new AbstractListViewSubItem(this.Description));
			lvi.Tag = this;
			return lvi;
		}
		#region CopyPropertiesFrom
		/// <summary>
		/// Base entity content goes first inside the IncidentType element, and Deserialize depends
		/// on this exact order.
		/// </summary>
		internal override void Serialize(BowTieXmlWriter op)
		{
			op.BeginElement("IncidentType");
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
		/// Reads in write order and assigns through the setters, so loading triggers EnsureWritable
		/// for each value.
		/// </summary>
		internal override void Deserialize(XmlCaseReader op)
		{
			op.BeginElement("IncidentType");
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
