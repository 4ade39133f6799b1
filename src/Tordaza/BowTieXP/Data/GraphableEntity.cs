using System;
using System.Xml;
using System.Drawing;
using System.Diagnostics;
using System.Collections.Generic;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data {
	/// <summary>Base class for entities that can appear in BowTieControls.</summary>
	
	public abstract class GraphableEntity : Entity {

		/// <summary>An X coordinate on a theoretical grid used during topological layout.</summary>

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int topologicalX = 0;

		/// <summary>A Y coordinate on a theoretical grid used during topological layout.</summary>

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int topologicalY = 0;

		/// <summary>An X coordinate on the FlowChart page.</summary>
	
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private float positionX = 0;

		/// <summary>A Y coordinate on the FlowChart page.</summary>
	
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private float positionY = 0;

		public int BowTieTopologicalX = 0;

		public int BowTieTopologicalY = 0;

		/// <summary>A font.</summary>

		internal BowTieFont fontOverride = null;

		/// <summary>The font color.</summary>

		internal Color fontColorOverride = Color.Empty;

		/// <summary>A font used for extra information.</summary>

		internal BowTieFont extraInfoFontOverride = null;

		/// <summary>The font color for extra information.</summary>

		internal Color extraInfoFontColorOverride = Color.Empty;

		/// <summary>Event fired when the font or font color changes.</summary>

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private EventHandler fontChanged;

		/// <summary>Where a GraphableEntity collapses its children.</summary>
	
		private bool collapsed = false;

		/// <summary>List of DocumentLinks that live in a GraphableEntity.</summary>
	
		private EntityList<DocumentLink> documentLinks;

		/// <summary>List of zero or more  actions that live in a GraphableEntity.</summary>
	
		private EntityList<Action> actions;

		/// <summary>Fired when the Collapsed property changes.</summary>

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private EventHandler collapsedChanged;

		/// <summary>Represents whether an entity can be shown/hidden in selective text mode</summary>

		private bool selectiveVisibility = false;

		/// <summary>Are lines drawn from left to right?</summary>

		public abstract bool LeftToRight {get;}

		/// <summary>Things that live in the connection dimension.</summary>
	
		public abstract IBowTieList Children {get;}

		/// <summary>Create a new GraphableEntity that lives in the given BowTieCaseFile.</summary>

		protected GraphableEntity(BowTieCaseFile o) : base(o) {
			documentLinks = new EntityList<DocumentLink>(this, true);
			actions = new EntityList<Action>(this, false);
			// Keeps the collapse flags consistent as children are deleted; see the handler below.
			ChildDeleted += new ChildDeletedEventHandler(GraphableEntity_ChildDeleted);
		}

		/// <summary>An X coordinate on a theoretical grid used during topological layout.</summary>

		public virtual int TopologicalX {
			get {return topologicalX;}
			set {topologicalX = value;}
		}

		/// <summary>A Y coordinate on a theoretical grid used during topological layout.</summary>

		public virtual int TopologicalY {
			get {return topologicalY;}
			set {topologicalY = value;}
		}

		/// <summary>An X coordinate on the Flow chart page.</summary>
	
		public virtual float PositionX {
			get {return positionX;}
			set {positionX = value;}
		}

		/// <summary>A Y coordinate on the Flow chart page.</summary>
	
		public virtual float PositionY {
			get {return positionY;}
			set {positionY = value;}
		}

		/// <summary>The font used to display this Entity's DisplayText.</summary>
	
		[PropertyDescription("Font", PropertyCategory.None)]
		[Searchable(UseInSpellCheck = false, UseInTextSearch = false, UseAutoComplete = false)]  
		public virtual BowTieFont Font {
			// A null override means the file default is read on every access.
			get {
				return fontOverride != null ?
					fontOverride :
					OwningBowTieCaseFile.DisplayOptions.DefaultFont.Font;
			}
			set {
				// A value equal to the file default is stored as null, so the entity keeps
				// following the file default if that default later changes. IsDefaultFont then
				// reports true and Serialize omits the Font element.
				if (value != null && value.Equals(OwningBowTieCaseFile.DisplayOptions.DefaultFont.Font))
					value = null;

				EnsureWritable();

				// The undo command captures the new and old override before the field is
				// overwritten. No command or event is produced when nothing changes, including a
				// default-equal value replacing an existing null.
				if (value != fontOverride) {
					CommandManager.Inst.AddCommand(
						new ChangeFontCommand(this, value, fontOverride));
					fontOverride = value;
					RaiseFontChanged(this, new EventArgs());
				}
			}
		}

		/// <summary>Is the font currently set to a default (i.e. the default for the file)?</summary>
		
		public bool IsDefaultFont {
			get {return fontOverride == null;}
		}

		/// <summary>The color of the font.</summary>

		[PropertyDescription("Font color", PropertyCategory.None)]
		[Searchable(UseInSpellCheck = false, UseInTextSearch = false, UseAutoComplete = false)]  
		public virtual Color FontColor {
			get {
				return fontColorOverride != Color.Empty ?
					fontColorOverride :
					OwningBowTieCaseFile.DisplayOptions.DefaultFont.Color;
			}
			set {
				// Compared by ARGB because Color equality also compares names, so Color.Red and
				// Color.FromArgb(255, 0, 0) would otherwise differ. A match is stored as
				// Color.Empty, meaning "use the file default".
				if (value.ToArgb() == OwningBowTieCaseFile.DisplayOptions.DefaultFont.Color.ToArgb())
					value = Color.Empty;

				EnsureWritable();

				if (value != fontColorOverride) {
					CommandManager.Inst.AddCommand(
						new ChangeFontColorCommand(this, value, fontColorOverride));
					fontColorOverride = value;
					RaiseFontChanged(this, new EventArgs());
				}
			}
		}

		/// <summary>Is the font color currently set to a default (i.e. the default for the file)?</summary>
		
		public bool IsDefaultFontColor {
			get {return fontColorOverride == Color.Empty;}
		}

		/// <summary>Fired when the Font, FontColor, ExtraInfoFont or ExtraInfoFontColor properties change.</summary>

		public event EventHandler FontChanged {
			add {fontChanged += value;}
			remove {fontChanged -= value;}
		}

		internal void RaiseFontChanged(object o, EventArgs e) {
			if (fontChanged != null)
				fontChanged(o, e);
		}

		/// <summary>The font used for extra information (detail text or elements of title text).</summary>

		[PropertyDescription("Extra info font", PropertyCategory.None)]
		[Searchable(UseInSpellCheck = false, UseInTextSearch = false, UseAutoComplete = false)]  
		public BowTieFont ExtraInfoFont {
			get {
				return extraInfoFontOverride != null ?
					extraInfoFontOverride :
					OwningBowTieCaseFile.DisplayOptions.DefaultExtraInfoFont.Font;
			}
			set {
				// Same normalisation as Font, against the file's extra info default.
				if (value != null && value.Equals(OwningBowTieCaseFile.DisplayOptions.DefaultExtraInfoFont.Font))
					value = null;

				EnsureWritable();

				if (value != extraInfoFontOverride) {
					CommandManager.Inst.AddCommand(
						new ChangeExtraInfoFontCommand(this, value, extraInfoFontOverride));
					extraInfoFontOverride = value;
					RaiseFontChanged(this, new EventArgs());
				}
			}
		}

		/// <summary>Is the extra info font currently set to a default (i.e. the default for the file)?</summary>
		
		public bool IsDefaultExtraInfoFont {
			get {return extraInfoFontOverride == null;}
		}

		/// <summary>The color of the font used for extra information.</summary>

		[PropertyDescription("Extra info font color", PropertyCategory.None)]
		[Searchable(UseInSpellCheck = false, UseInTextSearch = false, UseAutoComplete = false)]  
		public Color ExtraInfoFontColor {
			get {
				return extraInfoFontColorOverride != Color.Empty ?
					extraInfoFontColorOverride :
					OwningBowTieCaseFile.DisplayOptions.DefaultExtraInfoFont.Color;
			}
			set {
				// ARGB comparison for the same reason as in FontColor.
				if (value.ToArgb() == OwningBowTieCaseFile.DisplayOptions.DefaultExtraInfoFont.Color.ToArgb())
					value = Color.Empty;

				EnsureWritable();

				if (value != extraInfoFontColorOverride) {
					CommandManager.Inst.AddCommand(
						new ChangeExtraInfoFontColorCommand(this, value, extraInfoFontColorOverride));
					extraInfoFontColorOverride = value;
					RaiseFontChanged(this, new EventArgs());
				}
			}
		}

		/// <summary>Is the extra info font color currently set to a default (i.e. the default for the file)?</summary>
		
		public bool IsDefaultExtraInfoFontColor {
			get {return extraInfoFontColorOverride == Color.Empty;}
		}

		/// <summary>The DocumentLinks.</summary>

		[CollectionType(true, typeof(DocumentLink))]	
		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
		public virtual EntityList<DocumentLink> DocumentLinks {
			get {return documentLinks;}
		}

		/// <summary>Zero or more Actions.</summary>

		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
	    [CollectionType(typeof(Action))]
	    public virtual EntityList<Action> Actions {
			get {return actions;}
		}

		private void GraphableEntity_ChildDeleted(object sender, ChildDeletedEventArgs e) {
			GraphableEntity_ChildDeleted(e.DeletedEntity);
		}

		/// <summary>Is this GraphableEntity collapsed?</summary>
						  
		public bool Collapsed {
			get {return collapsed;}
			set {
				// The event is raised only on an actual change.
				if (collapsed != value) {
					collapsed = value;
					RaiseCollapsedChanged(this, new EventArgs());
				}
			}
		}

		/// <summary>Fired when the Collapsed property changes.</summary>
	
		public event EventHandler CollapsedChanged {
			add {collapsedChanged += value;}
			remove {collapsedChanged -= value;}
		}

		internal void RaiseCollapsedChanged(object o, EventArgs e) {
			if (collapsedChanged != null)
				collapsedChanged(o, e);
		}

		private void GraphableEntity_ChildDeleted(Entity deletedEntity) {
			// When the last child goes, the collapsed flag is cleared so the entity does not stay
			// collapsed with nothing under it. For a BowTieControl this happens only when the
			// deleted entity is an EscalationFactor.
			if ((this is BowTieControl) && (deletedEntity is EscalationFactor) && (Children.Count == 0))
				Collapsed = false;

			if ((!(this is BowTieControl)) && (Children.Count == 0))
				Collapsed = false;

			// Each Hazard side is reset only by deleting the last entity on that side.
			if ((this is Hazard) && (deletedEntity is Threat) && ((Hazard)this).Threats.Count == 0)
				((Hazard)this).LeftCollapsed = false;

			if ((this is Hazard) && (deletedEntity is Consequence) && ((Hazard)this).Consequences.Count == 0)
				((Hazard)this).RightCollapsed = false;
		}

		/// <summary>Expand all GraphableEntities that are "above" this one.</summary>
		
		public void ExpandParents() {
			// Boolean to track if anything gets expanded

            var test = Parent as GraphableEntity;
            // This flag makes BeginGraphableSuspend run at most once, on the first level that
            // actually expands. EndGraphableSuspend runs only when it did, so the calls stay
            // paired and nothing is suspended when every parent was already open.
            Boolean changes = false;
            GraphableEntity child = this;
            while (test != null)
            {
                // A Hazard has separate left and right collapse states. Which one to open depends
                // on whether the path up arrived from a Threat or a Consequence, and its plain
                // Collapsed flag is not touched here.
                if (test is Hazard && child is Threat)
                {
                    if (((Hazard)test).LeftCollapsed)
                    {
                        ((Hazard)test).LeftCollapsed = false;
                        // Only notify if we need to
                        if (!changes)
                        {
                            changes = true;
                            OwningBowTieCaseFile.BeginGraphableSuspend();
                        }
                    }
                }
                else if (test is Hazard && child is Consequence)
                {
                    if (((Hazard)test).RightCollapsed)
                    {
                        ((Hazard)test).RightCollapsed = false;
                        // Only notify if we need to
                        if (!changes)
                        {
                            changes = true;
                            OwningBowTieCaseFile.BeginGraphableSuspend();
                        }
                    }
                }
                else
                {
                    if (test.Collapsed)
                    {
                        test.Collapsed = false;
                        // Only notify if we need to
                        if (!changes)
                        {
                            changes = true;
                            OwningBowTieCaseFile.BeginGraphableSuspend();
                        }
                    }
                }
                // child tracks the level just left so the next Hazard test knows which side it
                // came from.
                child = test;
                // Go up one level
                test = test.Parent as GraphableEntity;
            }
            if (changes)
            {
                OwningBowTieCaseFile.EndGraphableSuspend();
            }
		}
		
		/// <summary>Fully expand this GraphableEntity and all those below it, recursively.</summary>
		
		public void ExpandRecursive() {
			// Children and, for a BowTieControl, its Activities are expanded before this entity,
			// all inside one suspend pair.
			OwningBowTieCaseFile.BeginGraphableSuspend();
			foreach (GraphableEntity g in Children)
				g.ExpandRecursive();
			if (this is BowTieControl) {
				foreach (GraphableEntity g in ((BowTieControl)this).Activities)
					g.ExpandRecursive();
			}
			Collapsed = false;
			OwningBowTieCaseFile.EndGraphableSuspend();
		}

		/// <summary>Expand this GraphableEntity but not those below it.</summary>
		
		public void Expand() {
			OwningBowTieCaseFile.BeginGraphableSuspend();
			Collapsed = false;
			OwningBowTieCaseFile.EndGraphableSuspend();
		}
		
		/// <summary>Fully collapse this GraphableEntity and all those below it, recursively.</summary>

		public void CollapseRecursive()
		{
		    OwningBowTieCaseFile.BeginGraphableSuspend();
		    foreach (GraphableEntity g in Children)
		        g.CollapseRecursive();
		    if (this is BowTieControl)
		    {
		        foreach (GraphableEntity g in ((BowTieControl)this).Activities)
		            g.CollapseRecursive();
		    }
		    // A BowTieControl with neither children nor activities is left expanded, since there
		    // is nothing to hide. The early return must still end the suspend begun above.
		    if ((this is BowTieControl) && Children.Count == 0 && ((BowTieControl)this).Activities.Count == 0)
		    {
		        OwningBowTieCaseFile.EndGraphableSuspend();
		        return;
		    }
		    Collapsed = true;
		    OwningBowTieCaseFile.EndGraphableSuspend();
		}

		/// <summary>Represents whether this control and its children should be visible in selective text view</summary>
		
		public bool SelectiveVisibility {
			get {return selectiveVisibility;}
			set {selectiveVisibility = value;}
		}

		// Writing and reading

		internal override void Serialize(BowTieXmlWriter w) {
			base.Serialize(w);
			// Font and FontColor are written only when overridden. Deserialize treats both as
			// optional and reads them in this same order.
			if (!IsDefaultFont)
				w.WriteValue("Font", Font);
			if (!IsDefaultFontColor)
				w.WriteValue("FontColor", FontColor);
			w.WriteValue("Collapsed", Collapsed);
			w.WriteValue("Hidden", SelectiveVisibility);
		}

		internal override void Deserialize(XmlCaseReader reader) {
			base.Deserialize(reader);

			reader.MoveToContentElement();
			// Elements are read in the order Serialize writes them. Each optional one is matched
			// by name at the current position, so reordering either side would skip values.
			if (reader.Reader.NodeType != XmlNodeType.None) {
				if (reader.Reader.Name == "Font")
					Font = reader.ReadFontElement("Font");

				reader.MoveToContentElement();
				if (reader.Reader.Name == "FontColor")
					FontColor = reader.ReadColorElement("FontColor");

				// The ID is read only when none was assigned yet, and the entity is registered
				// with the reader only for a non-negative ID.
				if (UniqueID <= 0) {
					UniqueID = reader.ReadOptionalInt("ID");
					if (UniqueID >= 0)
						reader.AddEntity(this);
				}

				// Collapsed and Hidden are read only from files at or above this version; older
				// files leave both false.
				if (reader.fileVersion >= FileVersion.VERSION_11_5_0_7) {
					reader.MoveToContentElement();
					if (reader.Reader.Name == "Collapsed")
						Collapsed = reader.ReadBoolElement("Collapsed");
					reader.MoveToContentElement();
					// The Hidden element carries SelectiveVisibility.
					if (reader.Reader.Name == "Hidden")
						SelectiveVisibility = reader.ReadBoolElement("Hidden");
				}
			}
		}
	}
}
