/*
 * Hosts an incident diagram in a Go view and maps view input and selection onto case-file
 * entities. Changes are batched through flags that OnIdle consumes, so rebuilds and command
 * refreshes run at most once per idle pass. The Diagram setter is the single entry point for
 * switching diagrams: it moves every event subscription from the old diagram's entities to the new
 * one's, rebuilds the view and raises IncidentDiagramChanged. Selection events are suppressed
 * between OnBeginUpdate and OnEndUpdate, and one catch-up OnSelectionChanged runs when the update
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using System.Linq;

using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.Incidents.Tripod;
using Northwoods.Go;
using Tordaza.BowTieXP.Data.UI;



namespace ActionEnumeration
{
	public sealed partial class IncidentDiagramEvents : BaseDiagramForm
	{
		#region Partial Methods

		/// <summary>
		/// Each flag is cleared before its work runs, so a handler that sets it again during
		/// RebuildDiagram or UpdateCommandStates is handled on the next idle pass rather than lost.
		/// </summary>
		protected override void OnIdle(object sender, EventArgs e)
		{
			base.OnIdle(sender, e);
			if (isDirty)
			{
				isDirty = false;
				RebuildDiagram();
			}
			if (hazardChangePending)
			{
				hazardChangePending = false;
				UpdateCommandStates();
			}
		}
		/// <summary>
		/// A refresh request only re-applies tooltip texts; it does not rebuild the diagram.
		/// </summary>
		private void HandleRefreshRequested(object sender, EventArgs e)
		{
			UpdateToolTips();
		}
		private void UpdateToolTips()
		{
			// Set up the tooltips which need to contains terms from the current casefile
			BowTieCaseFile caseFile = CaseFile;
			// With no case file there are no terms to apply, so the tooltips keep whatever text
			// they had before.
			if (caseFile == null)
			{
				return;
			}
			caseFile.GetTypeDescriptionObject(typeof(ActiveFailure));
			caseFile.GetTypeDescriptionObject(typeof(LatentFailure));

			// Toolbar
			hazardsDropDown.ToolTipText = caseFile.ToTerm(DiagramStrings.BscatDiagram_AddBscatEventSFromBowtie + StringTable.GetResourceString(9720));

			// Texts that go through ToTerm may contain case-file terminology and are converted per
			// file; the rest are set unchanged.
			cutMenuItem.ToolTipText = caseFile.ToTerm(StringTable.GetResourceString(252978));

			alignButton.ToolTipText = caseFile.ToTerm(StringTable.GetResourceString(253005));

			// ENABLE ANIMATIONS
			labelsButton.ToolTipText = DiagramStrings.BscatDiagram_EnableAnimations;

			// SHOW TOOLTIPS
			editModeButton.ToolTipText = DiagramStrings.BscatDiagram_ShowTooltips;

			// COPY DIAGRAM
			redoButton.ToolTipText = DiagramStrings.BscatDiagram_CopyDiagramToClipboard;

			// EXPORT DIAGRAM
			zoomInButton.ToolTipText = DiagramStrings.BscatDiagram_SaveDiagramAs + StringTable.GetResourceString(9720);

			// NEW INCIDENT DIAGRAM
			gridButton.ToolTipText = caseFile.ToTerm(DiagramStrings.BscatDiagram_AddNewBscatDiagram);

			// SELECT PROFILE
			fontComboBox.ToolTipText = DiagramStrings.BscatDiagram_ChooseADisplayProfile;

			// CHANGE DISPLAY SETTINGS
			deleteButton.ToolTipText = DiagramStrings.BscatDiagram_ChangeDisplaySettings;

			// MANAGE PROFILES
			addNodeButton.ToolTipText = DiagramStrings.BscatDiagram_ManageProfiles;

			// AUTO LAYOUT
			helpMenuItem.ToolTipText = DiagramStrings.BscatDiagram_PerformAutoLayout;

			// REFRESH BUTTON
			zoomOutButton.ToolTipText = DiagramStrings.BscatDiagram_Refresh;

			// EDIT DETAILS IN GRAPH
			helpButton.ToolTipText = DiagramStrings.IncidentDiagramControl_EditDetails;

			// ZOOM TO 50%
			copyMenuItem.ToolTipText = DiagramStrings.BscatDiagram_ZoomTo50;

			// ZOOM TO 75%
			pasteMenuItem.ToolTipText = DiagramStrings.BscatDiagram_ZoomTo75;

			// ZOOM TO 125%
			sendBackButton.ToolTipText = DiagramStrings.BscatDiagram_ZoomTo125;

			// ZOOM TO 100%
			printButton.ToolTipText = DiagramStrings.BscatDiagram_ZoomTo100;

			// ZOOM IN
			openButton.ToolTipText = DiagramStrings.BscatDiagram_ZoomIn;

			// ZOOM OUT
			saveButton.ToolTipText = DiagramStrings.BscatDiagram_ZoomOut;

			// ZOOM TO FIT
			undoButton.ToolTipText = DiagramStrings.BscatDiagram_ZoomToFit;

			// SHOW ONLY M BUTTON
			fitButton.ToolTipText = caseFile.ToTerm(DiagramStrings.IncidentDiagram_ShowOnlyIncidentEventM);

			// SHOW ONLY M AND IC BUTTON
			actualSizeButton.ToolTipText = caseFile.ToTerm(DiagramStrings.IncidentDiagram_ShowOnlyIncidentEventMAndIncidentControlM);

			// SHOW ALL BUTTON
			exportButton.ToolTipText = caseFile.ToTerm(DiagramStrings.IncidentDiagram_ShowAll);
		}
		/// <summary>
		/// In compact mode the profiles button is not highlighted.
		/// </summary>
		private void UpdateManageProfilesHint()
		{
			if (!FeatureFlags.Options.IsCompact)
			{
				HighlightButton(addNodeButton);
			}
		}
		/// <summary>
		/// While isUpdatingSelection is set, command states are not refreshed, but base handling
		/// and the selection event still run.
		/// </summary>
		public override void OnSelectionChanged()
		{
			if (!isUpdatingSelection)
			{
				UpdateCommandStates();
			}
			base.OnSelectionChanged();
			RaiseSelectionChanged();
		}
		/// <summary>
		/// Nodes give their entity with the item's list, entity links give their owning entity with
		/// the link list, and RCA edges give their entity with their list or the entity's parent
		/// collection. An entity, or a link's list owner, that is a null value or outside the
		/// case-file tree is skipped. Other Go objects are ignored.
		/// </summary>
		public override EntitySelectionContext GetCurrentSelectionContext()
		{
			EntitySelectionContext result = new EntitySelectionContext();
			using (GoCollectionEnumerator enumer = View.Selection.GetEnumerator())
			{
				while (enumer.MoveNext())
				{
					GoObject go = enumer.Current;
					if (go is DiagramItem)
					{
						DiagramItem iel = (DiagramItem) go;
						var e = iel.Entity;
						if (e != null && !e.IsNullValue && e.IsPartOfCaseFileTree)
						{
							result.Add(e, iel.BowTieList);
						}
					}
					else if (go is BowTieEntityLink)
					{
						BowTieEntityLink nel = (BowTieEntityLink) go;
						var e = nel.OwningEntity;
						IBowTieList l = nel.LinkList;

						var xe = l.Owner;
						if (!e.IsNullValue && e.IsPartOfCaseFileTree && !xe.IsNullValue && xe.IsPartOfCaseFileTree)
						{
							result.Add(e, l);
						}
					}
					else if (go is RcaEdgeLink)
					{
						RcaEdgeLink el = (RcaEdgeLink) go;
						var e = el.Entity;
						IBowTieList l = el.BowTieList;
						if (l == null) l = e.ParentCollection;

						var xe = l.Owner;

						if (!e.IsNullValue && e.IsPartOfCaseFileTree && !xe.IsNullValue && xe.IsPartOfCaseFileTree)
						{
							result.Add(e, l);
						}
					}
				}
			}
			// With nothing usable selected, the shown diagram itself becomes the selection, so
			// callers get the diagram rather than an empty context; with no diagram the context
			// stays empty.
			if (result.SelectedEntities.Length == 0 && currentIncident != null)
			{
				result.Add(currentIncident, currentIncident.ParentCollection);
			}
			return result;
		}
		/// <summary>
		/// Nothing is inserted without a diagram or when it is read-only. The new event goes at the
		/// point from the last mouse-down. A null result from AddIncidentEvent leaves the view
		/// unchanged; otherwise the event is selected, the view updated and scrolled, and in-place
		/// editing starts if configured.
		/// </summary>
		protected override void OnInsertEntityInput(object sender, GoInputEventArgs e)
		{
			if (!HasDiagram) return;
			if (Diagram.IsReadOnly) return;
			var kv = EntityEditor2.Instance.AddIncidentEvent(Instance.Diagram, Instance.LastMouseDocPoint.X, Instance.LastMouseDocPoint.Y, Config.Inst.UseInPlaceEditing);
			if (kv != null)
			{
				Instance.SelectEntity(kv);
				Instance.UpdateView(1);
				Instance.ScrollToEntity(kv);
				if (Config.Inst.UseInPlaceEditing)
					Instance.BeginInPlaceEdit((GraphableEntity) kv, true);
			}
		}

		protected override void OnObjectPicked(object sender, GoObjectEventArgs e)
		{
			base.OnObjectPicked(sender, e);
		}
		/// <summary>
		/// An empty selection does nothing. Otherwise the click either starts in-place editing on
		/// the clicked object or opens the editor for every selected entity.
		/// </summary>
		protected override void OnObjectClicked(object sender, GoObjectEventArgs e)
		{
			EntitySelectionContext context = GetCurrentSelectionContext();

			if (!context.IsEmptySelection)
			{
				if (Config.Inst.UseInPlaceEditing && CanEditInPlace(e.GoObject, e.DocPoint, context))
				{
					// Only the context's single SelectedEntity is edited in place.
					StartInPlaceEdit(e.GoObject, e.DocPoint, (GraphableEntity)context.SelectedEntity.Entity, false);
				}
				else
				{
					// An entity can be added to the context once per selected object, for example
					// via both its node and a link, so duplicates are dropped before editing.
					List<Entity> toEdit = new List<Entity>();
					foreach (SelectedEntity selectedEntity in context.SelectedEntities)
					{
						if (!toEdit.Contains(selectedEntity.Entity))
							toEdit.Add(selectedEntity.Entity);
					}

					EditEntities(toEdit);
				}
			}
		}

		protected override void OnObjectContextRequested(object sender, GoObjectEventArgs e)
		{
			base.OnObjectContextRequested(sender, e);

			ShowEntityContextMenu();
		}
		protected override void OnInputContextRequested(object sender, GoInputEventArgs e)
		{
			base.OnInputContextRequested(sender, e);
			ShowEntityContextMenu();
		}
		/// <summary>
		/// Base handling runs first; only the Apps key also opens the entity menu.
		/// </summary>
		protected override void OnKeyDownShowMenu(object sender, KeyEventArgs e)
		{
			base.OnKeyDownShowMenu(sender, e);
			if (e.KeyCode == Keys.Apps) ShowEntityContextMenu();
		}

		public PointF LastMouseDocPoint
		{
			get { return lastMousePosition; } 
		}
		/// <summary>
		/// The point is stored before base handling so LastMouseDocPoint already holds it when an
		/// insert command uses it.
		/// </summary>
		protected override void OnMouseDownRecordPoint(object sender, MouseEventArgs e)
		{
			lastMousePosition = View.LastInput.DocPoint;
			base.OnMouseDownRecordPoint(sender, e);
		}
		/// <summary>
		/// Below model level 3 the text is a level message, plus a hidden-causations warning, plus
		/// at levels 0 and 1 a hidden-incident-controls warning. At level 3 or above it stays
		/// empty. Example: level 1 with hidden controls but no hidden causations gives the level
		/// message followed by the controls warning. The banner is set in every case.
		/// </summary>
		private void ShowDiagramWarning()
		{
			String text = "";
			int level = Presenter.ModelLevel;
			if (level < 3)
			{
				text = string.Format(DiagramStrings.IncidentDiagram_ExpandLevel0, level);
				if (hasHiddenCausations) text += CaseFile.ToTerm(DiagramStrings.IncidentDiagram_WarningCausationsArePresentButNotShown) + StringTable.GetResourceString(5159);
				if (level < 2 && hasHiddenIncidentControls) text += CaseFile.ToTerm(DiagramStrings.IncidentDiagram_WarningIncidentControlsArePresentButNotShown) + StringTable.GetResourceString(5159);
				text = text.Trim();
			}
			SetWarningBanner(StringTable.GetResourceString(253036), text, Color.Red);
		}
		private void ShowEntityContextMenu()
		{
			if (EntityContextMenuStrip != null)
			{
				// MousePosition is in screen coordinates, so it is converted to the view's client
				// coordinates, which Show expects.
				Point p = View.PointToClient(MousePosition);
				EntityContextMenuStrip.Show(View, p);
			}
		}

		/// <summary>
		/// isLoading makes the Go selection handlers below return early for the length of a bulk
		/// update.
		/// </summary>
		protected override void OnBeginUpdate(object sender, EventArgs e)
		{
			isLoading = true;
		}
		protected override void OnEndUpdate(object sender, EventArgs e)
		{
			// One selection update after the batch replaces the ones skipped while loading.
			isLoading = false;
			OnSelectionChanged();
		}
		protected override void OnGoSelectionChanged(object sender, GoSelectionEventArgs e)
		{
			if (isLoading) return;
			OnSelectionChanged();
		}
		protected override void OnGoSelectionChanging(object sender, GoSelectionEventArgs e)
		{
			if (isLoading) return;
			OnSelectionChanged();
		}
		/// <summary>
		/// Edit mode is turned off before the rebuild.
		/// </summary>
		protected override void OnLayoutReset()
		{
			EditMode = false;
			RebuildDiagram();
		}

		/// <summary>
		/// The Incident Diagram that this control is showing
		/// </summary>
		public IncidentDiagram Diagram
		{
			get
			{
				return currentIncident;
			}
			// Assigning the same reference does nothing. Otherwise pending edits are committed
			// while the old diagram is still current, and its handlers are removed before the
			// field changes. A new diagram is shown at model level 3, where ShowDiagramWarning
			// produces no warning text. Null clears the view. The remaining updates run for any
			// actual change, including to null.
			set
			{
				if (!ReferenceEquals(currentIncident, value))
				{
					CommitPendingChanges();
					if (currentIncident != null)
					{
						UnsubscribeFromDiagram(currentIncident);
					}

					this.currentIncident = value;

					if (currentIncident != null)
					{
						Presenter.ModelLevel = 3;

						SubscribeToDiagram(currentIncident);
						BuildDiagram();
						Console.WriteLine(StringTable.GetResourceString(253049), currentIncident.Text);
					}
					else
					{
						ClearDiagram();
					}

					UpdateLayoutMenuItems();

					UpdateDragBehavior();

					if (Config.Inst.CurrentFile != null) Config.Inst.CurrentFile.LastIncidentDiagram = value;
					UpdateTitle();
					RaiseDiagramChanged();
				}
			}
		}
		#endregion

		#region Events
		/// <summary>
		/// Handlers are stored in toolbarState. Add and remove retry the compare-exchange until no
		/// other thread has changed the field between the read and the swap, so concurrent
		/// subscribers are not lost.
		/// </summary>
		public event IncidentDiagramEvents.IncidentDiagramEventHandler IncidentDiagramChanged
		{
			add
			{
				IncidentDiagramEvents.IncidentDiagramEventHandler previous;
				IncidentDiagramEvents.IncidentDiagramEventHandler current = toolbarState;
				do
				{
					previous = current;
					IncidentDiagramEvents.IncidentDiagramEventHandler combined = (IncidentDiagramEvents.IncidentDiagramEventHandler) Delegate.Combine(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref toolbarState, combined, previous);
				}
				while (current != previous);
			}

			remove
			{
				IncidentDiagramEvents.IncidentDiagramEventHandler previous;
				IncidentDiagramEvents.IncidentDiagramEventHandler current = toolbarState;
				do
				{
					previous = current;
					IncidentDiagramEvents.IncidentDiagramEventHandler reduced = (IncidentDiagramEvents.IncidentDiagramEventHandler) Delegate.Remove(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref toolbarState, reduced, previous);
				}
				while (current != previous);
			}
		}

		public void RaiseDiagramChanged()
		{
			// The event carries the current Diagram, which is null after the view is cleared.
			IncidentDiagramEvents.IncidentDiagramEventArgs newEvent = new IncidentDiagramEvents.IncidentDiagramEventArgs(Diagram);
			if (toolbarState != null) toolbarState(this, newEvent);
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Diagram-level events come first, then edges through SubscribeToEntity, then events,
		/// active failures, preconditions and latent failures through Attach.
		/// UnsubscribeFromDiagram walks the same collections, so both must change together or
		/// handlers stay on a replaced diagram.
		/// </summary>
		private void SubscribeToDiagram(IncidentDiagram diagram)
		{
			diagram.PropertiesChanged += OnStructureChanged;
			diagram.Deleted += OnDiagramDeleted;
			diagram.CollectionReordered += OnCollectionReordered;
			diagram.LayoutChanged += OnRefreshRequested;
			diagram.ChildAdded += OnChildAdded;
			diagram.ChildDeleted += OnChildDeleted;

			foreach (var ga in diagram.BaseIncidentEdges)
				SubscribeToEntity(ga);

			foreach (var me in diagram.BaseIncidentEvents)
				Attach(me);

			foreach (var fa in diagram.ActiveFailures)
				Attach(fa);

			foreach (var pre in diagram.Preconditions)
				Attach(pre);

			foreach (var latentFail in diagram.LatentFailures)
				Attach(latentFail);
		}
		private void UnsubscribeFromDiagram(IncidentDiagram diagram)
		{
			diagram.PropertiesChanged -= OnStructureChanged;
			diagram.Deleted -= OnDiagramDeleted;
			diagram.CollectionReordered -= OnCollectionReordered;
			diagram.LayoutChanged -= OnRefreshRequested;
			diagram.ChildAdded -= OnChildAdded;
			diagram.ChildDeleted -= OnChildDeleted;

			foreach (var ga in diagram.BaseIncidentEdges)
				Detach(ga);

			foreach (var me in diagram.BaseIncidentEvents)
				Detach(me);

			foreach (var fa in diagram.ActiveFailures)
				Detach(fa);

			foreach (var pre in diagram.Preconditions)
				Detach(pre);

			foreach (var latentFail in diagram.LatentFailures)
				Detach(latentFail);
		}
		/// <summary>
		/// Each of ChildAdded and ChildDeleted gets two handlers. Incident controls are attached
		/// only for BbmEdge edges, since only that type exposes them here.
		/// </summary>
		private void SubscribeToEntity(BaseIncidentEdge edge)
		{
			edge.ChildAdded += SyncActionsAdded;
			edge.ChildDeleted += SyncActionsDeleted;
			edge.ChildAdded += OnIncidentControlAdded;
			edge.ChildDeleted += OnIncidentControlDeleted;
			edge.CollectionReordered += OnIncidentControlsReordered;
			edge.PropertiesChanged += OnRefreshAll;
			if (edge is BbmEdge)
			{
				foreach (var ic in ((BbmEdge) edge).IncidentControls)
					Attach(ic);
			}
		}
		#endregion
	}
}
