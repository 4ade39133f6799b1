/*
 * Edits incident timeline events through name, description, actor, location, category and type
 * fields, and lets the user add or reorder the actors and locations that belong to an incident
 * diagram. LoadEntities records the owning case file, resolves the diagram and fills the actor and
 * location drop-downs. The same lists are rebuilt through the custom fill actions, after an add
 * dialog commits, and after a reorder dialog returns OK. Each action works on CurrentDiagram,
 * which is the diagram LoadEntities resolved, or else the diagram that owns the helper's active
 * list. The IsReadOnly setter and LoadEntities both set the four add and reorder buttons.
 */
using System;
using System.Windows.Forms;

using System.Collections.Generic;

using Tordaza.BowTieXP.Controls;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration {
	internal sealed partial class IncidentTimelineEditor : UserControl, IEntityEditor {
		/// <summary>
		/// InitializeComponent must run first because InitializeComponent2 and InitializeComponent3
		/// use the controls it creates. On both drop-downs Button1 adds an entry and Button2
		/// reorders the list.
		/// </summary>
		public IncidentTimelineEditor() {
			InitializeComponent();
			InitializeComponent2();

			AdjustForDpi(this.GetDeviceDpi(), this.GetDeviceDpi());
			actorEdit.Button1Click += new EventHandler(DropDownAddChange);
			actorEdit.Button2Click += new EventHandler(ReorderActors);

			locationEdit.Button1Click += new EventHandler(DropDownAddLocation);
			locationEdit.Button2Click += new EventHandler(ReorderLocations);

		}
		/// <summary>
		/// Runs the base rescale first, then the same adjustment the constructor applies once with
		/// the current DPI as both old and new value.
		/// </summary>
		protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew) {
			base.RescaleConstantsForDpi( deviceDpiOld, deviceDpiNew );
			AdjustForDpi( deviceDpiOld, deviceDpiNew );
		}
		private void AdjustForDpi(int oldDpi, int newDpi) {
		}

		/// <summary>
		/// Registration with EditorRegistry happens only after the caption map and fill actions are
		/// in place.
		/// </summary>
		private void InitializeComponent2() {
			InitializeComponent3();

			EditorRegistry.Register( this );
		}

		/// <summary>
		/// Holds the IsReadOnly value, so true here means read-only.
		/// </summary>
		private bool editingFlag = false;
		public bool IsReadOnly {
			get { return editingFlag; }
			// Field read-only state goes through ControlStateHelper with EntityEditorHelper. The
			// four add and reorder buttons are then set on their own, disabled when read-only and
			// enabled otherwise.
			set {
				if (value) {
					editingFlag = true;
					ControlStateHelper.SetReadOnly( this, EntityEditorHelper );
					actorEdit.Button1Enabled = false;
					actorEdit.Button2Enabled = false;
					locationEdit.Button1Enabled = false;
					locationEdit.Button2Enabled = false;
				}
				else {
					editingFlag = false;
					ControlStateHelper.ClearReadOnly( this, EntityEditorHelper );
					actorEdit.Button1Enabled = true;
					actorEdit.Button2Enabled = true;
					locationEdit.Button2Enabled = true;
					locationEdit.Button1Enabled = true;
				}
			}
		}
		/// <summary>
		/// After a reset CurrentDiagram falls back to OwnerDiagram until LoadEntities runs again.
		/// </summary>
		public void Reset() {
			OwningFile = null;
			IncidentDiagram = null;
		}

		/// <summary>
		/// Returns null because this editor has no tabs.
		/// </summary>
		public TabControl Tabs {
			get {
				return null;
			}
		}
		private EditorHelper entityEditorHelper;
		public EditorHelper EntityEditorHelper {
			get { return entityEditorHelper; }
			set { entityEditorHelper = value; }
		}

		/// <summary>
		/// Maps each edit control to a caption string and is exposed through BindingManager.
		/// </summary>
		private readonly ControlCaptionMap controlTags = new ControlCaptionMap();
		public ControlCaptionMap BindingManager {
			get { return controlTags; }
		}
		/// <summary>
		/// The map captions for location, category, type and actor use other resource ids than the
		/// designer captions. The fill actions rebuild the drop-downs from the current diagram
		/// instead of from a fixed list.
		/// </summary>
		private void InitializeComponent3() {
			controlTags.Add( nameEdit, StringTable.GetResourceString( 5162 ) );
			controlTags.Add( descriptionEdit, StringTable.GetResourceString( 14444 ) );
			controlTags.Add( locationEdit, StringTable.GetResourceString( 345588 ) );
			controlTags.Add( categoryEdit, StringTable.GetResourceString( 345621 ) );
			controlTags.Add( typeEdit, StringTable.GetResourceString( 345654 ) );
			controlTags.Add( actorEdit, StringTable.GetResourceString( 345701 ) );

			actorEdit.CustomFillAction = FillActors;
			locationEdit.CustomFillAction = FillLocations;
		}

		/// <summary>
		/// OwningFile comes from the first entity, or is null for an empty list. New actors and
		/// locations are created in this file.
		/// </summary>
		public void LoadEntities(List<Tordaza.BowTieXP.Data.Entity> entities, Tordaza.BowTieXP.Data.IBowTieList list ) {
			OwningFile = entities.Count > 0 ? entities[ 0 ].OwningBowTieCaseFile : null;
			IncidentDiagram = null;
			// The diagram is resolved in this order: the given list's owner's parent (a hard cast
			// that throws if it isn't an IncidentDiagram), then the active list's owner,
			// then the grandparent of the first entity that has a parent.
			if (list != null)
				IncidentDiagram = (IncidentDiagram)list.Owner.Parent;
			else {
				if (OwnerDiagram != null)
					IncidentDiagram = OwnerDiagram;
				else {
					foreach (Tordaza.BowTieXP.Data.Entity bowTieEntity in entities)
						if (bowTieEntity.Parent != null) {
							IncidentDiagram = bowTieEntity.Parent.Parent as IncidentDiagram;
							break;
						}
				}
			}

			// The loop cast throws if any entity is not a TimelineEvent. An event that has a
			// parent must have the resolved diagram as its grandparent; for example, events from
			// two diagrams raise the ApplicationException. The object casts make this a reference
			// comparison.
			foreach (TimelineEvent timelineEvent in entities)
				if (timelineEvent.Parent != null && (object)timelineEvent.Parent.Parent != (object)IncidentDiagram)
					throw new ApplicationException( StringTable.GetResourceString( 345728 ) );

			// The initial fill passes false, while refills after fill actions, additions and
			// reorders pass true.
			actorEdit.Fill( GetTimelineActors(), false );
			locationEdit.Fill( GetTimelineLocations(), false );

			// With no entities the add and reorder buttons stay disabled, whatever IsReadOnly is.
			// Otherwise they follow the setter's rule of being enabled only while IsReadOnly is
			// false.
			if (entities.Count > 0) {
				actorEdit.Button1Enabled = !IsReadOnly;
				actorEdit.Button2Enabled = !IsReadOnly;
				locationEdit.Button1Enabled = !IsReadOnly;
				locationEdit.Button2Enabled = !IsReadOnly;
			}
			else {
				actorEdit.Button1Enabled = false;
				actorEdit.Button2Enabled = false;
				locationEdit.Button1Enabled = false;
				locationEdit.Button2Enabled = false;
			}
		}

		private BowTieCaseFile OwningFile { get; set; }
		private IncidentDiagram IncidentDiagram { get; set; }
		/// <summary>
		/// EntityEditorHelper must be set before this is read. The value is null when the helper
		/// has no list or the list's owner is not an IncidentDiagram.
		/// </summary>
		private IncidentDiagram OwnerDiagram {
			get {
				return EntityEditorHelper.List == null ? null : EntityEditorHelper.List.Owner as IncidentDiagram;
			}
		}
		private IncidentDiagram CurrentDiagram {
			get {
				return IncidentDiagram != null ? IncidentDiagram : OwnerDiagram;
			}
		}
		/// <summary>
		/// Returns an empty list when the helper has no case file. Otherwise the case file's
		/// TimelineActorNullValue comes first, then the diagram's actors in list order, so a
		/// diagram with two actors yields three items.
		/// </summary>
		private List<TimelineActor> GetTimelineActors() {
			if (EntityEditorHelper.CaseFile == null)
				return new List<TimelineActor>();

			List<TimelineActor> timelineActors = new List<TimelineActor>();
			timelineActors.Add( EntityEditorHelper.CaseFile.TimelineActorNullValue );

			IncidentDiagram incidentDiagram = CurrentDiagram; 
			if (incidentDiagram != null)
				foreach (TimelineActor timelineActor in incidentDiagram.TimelineActors)
					timelineActors.Add( timelineActor );
			return timelineActors;
		}
		/// <summary>
		/// The caseFile argument is not used; the list comes from the helper's case file and
		/// CurrentDiagram.
		/// </summary>
		private void FillActors( BowTieCaseFile caseFile, DropDownEdit dropDown ) {
			dropDown.Fill( GetTimelineActors(), true );
		}
		/// <summary>
		/// Builds the list the same way as GetTimelineActors, with TimelineLocationNullValue first.
		/// </summary>
		private List<TimelineLocation> GetTimelineLocations() {
			if (EntityEditorHelper.CaseFile == null)
				return new List<TimelineLocation>();

			List<TimelineLocation> timelineLocations = new List<TimelineLocation>();
			timelineLocations.Add( EntityEditorHelper.CaseFile.TimelineLocationNullValue );

			IncidentDiagram incidentDiagram = CurrentDiagram; 
			if (incidentDiagram != null)
				foreach (TimelineLocation timelineLocation in incidentDiagram.TimelineLocations)
					timelineLocations.Add( timelineLocation );
			return timelineLocations;
		}
		private void FillLocations( BowTieCaseFile caseFile, DropDownEdit dropDown ) {
			dropDown.Fill( GetTimelineLocations(), true );
		}
		/// <summary>
		/// Does nothing without a diagram. The new actor reaches the diagram's list only if the
		/// editor dialog calls back into DropDownAddChangeNew.
		/// </summary>
		void DropDownAddChange( object sender, EventArgs e ) {
			IncidentDiagram incidentDiagram = CurrentDiagram; 
			if (incidentDiagram == null)
				return;
			TimelineActor timelineActor = new TimelineActor( OwningFile );
			EntityEditorForm.PendingAction dialogProperties = new EntityEditorForm.PendingAction( DropDownAddChangeNew, timelineActor, incidentDiagram.TimelineActors, -1, false );
			DialogResult result = EntityEditorForm.ShowEditorWithCallback( ParentForm, timelineActor, incidentDiagram.TimelineActors, dialogProperties, false );
		}
		/// <summary>
		/// Appends the entity to the list from the pending action and refills the drop-down so it
		/// contains the entity. Then it selects the entity, marks the drop-down touched, and always
		/// reports success.
		/// </summary>
		private bool DropDownAddChangeNew( Tordaza.BowTieXP.Data.Entity entity, IBowTieList list, int position, bool flag ) {
			list.Add( entity );
			FillActors( entity.OwningBowTieCaseFile, actorEdit );
			actorEdit.Value = entity;
			actorEdit.Touched = true;
			return true;
		}
		/// <summary>
		/// Same flow as DropDownAddChange, for a new location in the diagram's TimelineLocations.
		/// </summary>
		void DropDownAddLocation( object sender, EventArgs e ) {
			IncidentDiagram incidentDiagram = CurrentDiagram; 
			if (incidentDiagram == null)
				return;
			TimelineLocation timelineLocation = new TimelineLocation( OwningFile );
			EntityEditorForm.PendingAction dialogProperties = new EntityEditorForm.PendingAction( DropDownAddLocationNew, timelineLocation, incidentDiagram.TimelineLocations, -1, false );
			DialogResult result = EntityEditorForm.ShowEditorWithCallback( ParentForm, timelineLocation, incidentDiagram.TimelineLocations, dialogProperties, false );
		}
		private bool DropDownAddLocationNew( Tordaza.BowTieXP.Data.Entity entity, IBowTieList list, int position, bool flag ) {
			list.Add( entity );
			FillLocations( entity.OwningBowTieCaseFile, locationEdit );
			locationEdit.Value = entity;
			locationEdit.Touched = true;
			return true;
		}
		/// <summary>
		/// Returns early when there is no diagram or no actors. Only an OK result applies the
		/// dialog's NewEntitySequence and refills the drop-down; a cancel keeps the old order.
		/// </summary>
		void ReorderActors( object sender, EventArgs e ) {
			IncidentDiagram incidentDiagram = CurrentDiagram; 
			if (incidentDiagram == null)
				return;
			IBowTieList timelineActors = incidentDiagram.TimelineActors as IBowTieList;
			if (timelineActors.Count == 0)
				return;
			using( ReorderDialog reorderEntitiesDialog = new ReorderDialog( timelineActors ) ) {
				DialogResult result = reorderEntitiesDialog.ShowDialog( this );
				if (result == DialogResult.OK) {
					Tordaza.BowTieXP.Data.Entity.Reorder( timelineActors, reorderEntitiesDialog.NewEntitySequence );
					actorEdit.Fill( GetTimelineActors(), true );
				}
			}
		}
		/// <summary>
		/// Same flow as ReorderActors, applied to the diagram's TimelineLocations and the location
		/// drop-down.
		/// </summary>
		void ReorderLocations( object sender, EventArgs e ) {
			IncidentDiagram incidentDiagram = CurrentDiagram; 
			if (incidentDiagram == null)
				return;
			IBowTieList timelineLocations = incidentDiagram.TimelineLocations as IBowTieList;
			if (timelineLocations.Count == 0)
				return;
			using( ReorderDialog reorderEntititesDialog = new ReorderDialog( timelineLocations ) ) {
				DialogResult result = reorderEntititesDialog.ShowDialog( this );
				if (result == DialogResult.OK) {
					Tordaza.BowTieXP.Data.Entity.Reorder( timelineLocations, reorderEntititesDialog.NewEntitySequence );
					locationEdit.Fill( GetTimelineLocations(), true );
				}
			}
		}
	}
}
