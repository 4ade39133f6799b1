/*
 * Keeps the incident diagram form subscribed to change events across a tree of incident data:
 * events, controls, BSCAT and BFA causations, Tripod failures and preconditions, and the actions
 * under each. Each Attach overload adds a fixed set of handlers to one node and then recurses into
 * its children, ending at Action, which only forwards property changes. Each Detach overload
 * removes the same handlers from the same nodes. Because C# events count subscriptions, each
 * Attach and its Detach must stay mirrored, and a node attached twice would raise each handler
 * twice. The last few methods turn diagram-level notifications into a raised change, a cleared
 * Diagram or a redraw.
 */
using System;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.Incidents.Bscat;
using Tordaza.BowTieXP.Data.Incidents.Bfa;
using Tordaza.BowTieXP.Data.Incidents.Tripod;
namespace ActionEnumeration {
		public sealed partial class IncidentDiagramEvents: BaseDiagramForm {
			
			  /// <summary>
			  /// Unhooks an edge and, for a BbmEdge, each of its incident controls; removing a
			  /// handler that was never added is a no-op in C#, so a partly hooked edge does not
			  /// throw here.
			  /// </summary>
			  void Detach( Tordaza.BowTieXP.Data.Incidents.BaseIncidentEdge edge ) {
				
				  edge.ChildAdded -= (SyncActionsAdded);

				  edge.ChildDeleted -= (SyncActionsDeleted);


				  // The edge carries two handlers each on ChildAdded and ChildDeleted, one for
				  // action syncing and one for incident controls; both must be removed, or the
				  // edge keeps a reference to this form through its event.
				  edge.ChildAdded -= (OnIncidentControlAdded);

				  edge.ChildDeleted -= (OnIncidentControlDeleted);

				  // On the edge, the reorder event maps to the incident-control handler, not to
				  // action syncing.
				  edge.CollectionReordered -= (OnIncidentControlsReordered);

				  edge.PropertiesChanged -= (OnRefreshAll);
				
				// The type test limits the recursion into controls to BbmEdge, the edge type here
				// that exposes IncidentControls.
				if( edge is Tordaza.BowTieXP.Data.Incidents.BbmEdge ) {
				  foreach( Tordaza.BowTieXP.Data.Incidents.IncidentControl c in (   (Tordaza.BowTieXP.Data.Incidents.BbmEdge)edge   ).IncidentControls ) {
					    Detach( c ); } }  }  void Attach( Tordaza.BowTieXP.Data.Incidents.BaseIncidentEvent incidentEvent ) {
				
				  // Hooks one incident event, whose own property changes go to OnEntityChanged;
				  // its actions are hooked afterwards so their property changes reach
				  // OnEntityUpdated.
				  incidentEvent.ChildAdded += (SyncActionsAdded);

				  incidentEvent.ChildDeleted += (SyncActionsDeleted);

				  incidentEvent.CollectionReordered += (SyncActionsReordered);

				  incidentEvent.PropertiesChanged += (OnEntityChanged);

				  incidentEvent.LinkedChildPropertiesChanged += (OnLinkedPropertiesChanged);

				  incidentEvent.FontChanged += (OnRefreshRequested);
				  foreach( Tordaza.BowTieXP.Data.Action a in incidentEvent.Actions ) {
					    Attach( a ); } }  void Detach( Tordaza.BowTieXP.Data.Incidents.BaseIncidentEvent incidentEvent ) {
				
				  // Mirror of Attach(BaseIncidentEvent); it walks Actions as they are at call
				  // time, so only actions still in the collection are unhooked.
				  incidentEvent.ChildAdded -= (SyncActionsAdded);

				  incidentEvent.ChildDeleted -= (SyncActionsDeleted);

				  incidentEvent.CollectionReordered -= (SyncActionsReordered);

				  incidentEvent.PropertiesChanged -= (OnEntityChanged);

				  incidentEvent.LinkedChildPropertiesChanged -= (OnLinkedPropertiesChanged);

				  incidentEvent.FontChanged -= (OnRefreshRequested);
				  foreach( Tordaza.BowTieXP.Data.Action a in incidentEvent.Actions ) {
					    // Attach(IncidentControl) hooks the control and, through the causation
					    // overloads, each BSCAT and BFA causation together with that causation's
					    // actions, then the control's own actions.
					    Detach( a ); } }  void Attach( Tordaza.BowTieXP.Data.Incidents.IncidentControl incidentControl ) {
				
				  // ChildAdded and ChildDeleted each get two handlers here, and C# invokes them in
				  // subscription order, so SyncActionsAdded runs before OnCausationChildAdded for
				  // the same child.
				  incidentControl.ChildAdded += (SyncActionsAdded);

				  incidentControl.ChildDeleted += (SyncActionsDeleted);

				  incidentControl.CollectionReordered += (SyncActionsReordered);


				  incidentControl.ChildAdded += (OnCausationChildAdded);

				  incidentControl.ChildDeleted += (OnCausationChildDeleted);

				  incidentControl.PropertiesChanged += (OnEntityModified);

				  incidentControl.LinkedChildPropertiesChanged += (OnLinkedPropertiesChanged);

				  incidentControl.FontChanged += (OnRefreshRequested);
				  foreach( Tordaza.BowTieXP.Data.Incidents.Bscat.BscatCausation c in incidentControl.BscatCausations ) {
					    Attach( c ); }
				  foreach( Tordaza.BowTieXP.Data.Incidents.Bfa.BfaCausation c in incidentControl.BfaCausations ) {
					    Attach( c ); }
				  foreach( Tordaza.BowTieXP.Data.Action a in incidentControl.Actions ) {
					    Attach( a ); } }  void Detach( Tordaza.BowTieXP.Data.Incidents.IncidentControl incidentControl ) {
				
				  // Removes the eight subscriptions added by Attach(IncidentControl) and unhooks
				  // the same children, so any handler added there needs a matching removal here.
				  incidentControl.ChildAdded -= (SyncActionsAdded);

				  incidentControl.ChildDeleted -= (SyncActionsDeleted);

				  incidentControl.CollectionReordered -= (SyncActionsReordered);


				  incidentControl.ChildAdded -= (OnCausationChildAdded);

				  incidentControl.ChildDeleted -= (OnCausationChildDeleted);

				  incidentControl.PropertiesChanged -= (OnEntityModified);

				  incidentControl.LinkedChildPropertiesChanged -= (OnLinkedPropertiesChanged);

				  incidentControl.FontChanged -= (OnRefreshRequested);
				  foreach( Tordaza.BowTieXP.Data.Incidents.Bscat.BscatCausation c in incidentControl.BscatCausations ) {
					    Detach( c ); }
				  foreach( Tordaza.BowTieXP.Data.Incidents.Bfa.BfaCausation c in incidentControl.BfaCausations ) {
					    Detach( c ); }
				  foreach( Tordaza.BowTieXP.Data.Action a in incidentControl.Actions ) {
					    Detach( a ); } }  void Attach( Tordaza.BowTieXP.Data.Incidents.Bscat.BscatCausation causation ) {
				
				  // BSCAT and BFA causations share one handler set, with property changes routed
				  // through OnEntityChangedUnlessSuspended rather than OnEntityChanged.
				  causation.ChildAdded += (SyncActionsAdded);

				  causation.ChildDeleted += (SyncActionsDeleted);

				  causation.CollectionReordered += (SyncActionsReordered);

				  causation.PropertiesChanged += (OnEntityChangedUnlessSuspended);

				  causation.LinkedChildPropertiesChanged += (OnLinkedPropertiesChanged);

				  causation.FontChanged += (OnRefreshRequested);
				  foreach( Tordaza.BowTieXP.Data.Action a in causation.Actions ) {
					    Attach( a ); } }  void Attach( Tordaza.BowTieXP.Data.Incidents.Bfa.BfaCausation causation ) {
				
				  // Same subscriptions as the BSCAT overload, needed as a separate overload
				  // because BfaCausation is its own type, enumerated from BfaCausations.
				  causation.ChildAdded += (SyncActionsAdded);

				  causation.ChildDeleted += (SyncActionsDeleted);

				  causation.CollectionReordered += (SyncActionsReordered);

				  causation.PropertiesChanged += (OnEntityChangedUnlessSuspended);

				  causation.LinkedChildPropertiesChanged += (OnLinkedPropertiesChanged);

				  causation.FontChanged += (OnRefreshRequested);
				  foreach( Tordaza.BowTieXP.Data.Action a in causation.Actions ) {
					    Attach( a ); } }  void Attach( Tordaza.BowTieXP.Data.Incidents.Tripod.ActiveFailure activeFailure ) {
				
				  activeFailure.ChildAdded += (SyncActionsAdded);

				  activeFailure.ChildDeleted += (SyncActionsDeleted);

				  activeFailure.CollectionReordered += (SyncActionsReordered);


				  // An active failure adds a second ChildAdded and ChildDeleted pair, the Checked
				  // handlers, which run after the action-sync handlers.
				  activeFailure.ChildAdded += (OnActionAddedChecked);

				  activeFailure.ChildDeleted += (OnActionDeletedChecked);

				  activeFailure.PropertiesChanged += (OnEntityChangedUnlessSuspended);

				  activeFailure.LinkedChildPropertiesChanged += (OnLinkedPropertiesChanged);

				  activeFailure.FontChanged += (OnRefreshRequested);
				  foreach( Tordaza.BowTieXP.Data.Action a in activeFailure.Actions ) {
					    Attach( a ); } }  void Attach( Tordaza.BowTieXP.Data.Incidents.Tripod.Precondition precondition ) {
				
				  precondition.ChildAdded += (SyncActionsAdded);

				  precondition.ChildDeleted += (SyncActionsDeleted);

				  precondition.CollectionReordered += (SyncActionsReordered);


				  // A precondition takes the Unchecked pair in the same place; a latent failure
				  // adds neither pair.
				  precondition.ChildAdded += (OnActionAddedUnchecked);

				  precondition.ChildDeleted += (OnActionDeletedUnchecked);

				  precondition.PropertiesChanged += (OnEntityChangedUnlessSuspended);

				  precondition.LinkedChildPropertiesChanged += (OnLinkedPropertiesChanged);

				  precondition.FontChanged += (OnRefreshRequested);
				  foreach( Tordaza.BowTieXP.Data.Action a in precondition.Actions ) {
					    Attach( a ); } }  void Attach( Tordaza.BowTieXP.Data.Incidents.Tripod.LatentFailure latentFailure ) {
				
				  // Latent failures get only the shared set of six subscriptions before their
				  // actions are hooked.
				  latentFailure.ChildAdded += (SyncActionsAdded);

				  latentFailure.ChildDeleted += (SyncActionsDeleted);

				  latentFailure.CollectionReordered += (SyncActionsReordered);

				  latentFailure.PropertiesChanged += (OnEntityChangedUnlessSuspended);

				  latentFailure.LinkedChildPropertiesChanged += (OnLinkedPropertiesChanged);

				  latentFailure.FontChanged += (OnRefreshRequested);
				  foreach( Tordaza.BowTieXP.Data.Action a in latentFailure.Actions ) {
					    Attach( a ); } }  void Detach( Tordaza.BowTieXP.Data.Incidents.Tripod.ActiveFailure activeFailure ) {
				
				  // Must also remove the Checked pair, matching Attach(ActiveFailure), or those
				  // handlers keep firing after the rest are gone.
				  activeFailure.ChildAdded -= (SyncActionsAdded);

				  activeFailure.ChildDeleted -= (SyncActionsDeleted);

				  activeFailure.CollectionReordered -= (SyncActionsReordered);


				  activeFailure.ChildAdded -= (OnActionAddedChecked);

				  activeFailure.ChildDeleted -= (OnActionDeletedChecked);

				  activeFailure.PropertiesChanged -= (OnEntityChangedUnlessSuspended);

				  activeFailure.LinkedChildPropertiesChanged -= (OnLinkedPropertiesChanged);

				  activeFailure.FontChanged -= (OnRefreshRequested);
				  foreach( Tordaza.BowTieXP.Data.Action a in activeFailure.Actions ) {
					    Detach( a ); } }  void Detach( Tordaza.BowTieXP.Data.Incidents.Tripod.Precondition precondition ) {
				
				  // Removes the Unchecked pair added by Attach(Precondition) along with the shared
				  // set.
				  precondition.ChildAdded -= (SyncActionsAdded);

				  precondition.ChildDeleted -= (SyncActionsDeleted);

				  precondition.CollectionReordered -= (SyncActionsReordered);


				  precondition.ChildAdded -= (OnActionAddedUnchecked);

				  precondition.ChildDeleted -= (OnActionDeletedUnchecked);

				  precondition.PropertiesChanged -= (OnEntityChangedUnlessSuspended);

				  precondition.LinkedChildPropertiesChanged -= (OnLinkedPropertiesChanged);

				  precondition.FontChanged -= (OnRefreshRequested);
				  foreach( Tordaza.BowTieXP.Data.Action a in precondition.Actions ) {
					    Detach( a ); } }  void Detach( Tordaza.BowTieXP.Data.Incidents.Tripod.LatentFailure latentFailure ) {
				
				  // Removes the same six subscriptions as Attach(LatentFailure) and then unhooks
				  // its actions.
				  latentFailure.ChildAdded -= (SyncActionsAdded);

				  latentFailure.ChildDeleted -= (SyncActionsDeleted);

				  latentFailure.CollectionReordered -= (SyncActionsReordered);

				  latentFailure.PropertiesChanged -= (OnEntityChangedUnlessSuspended);

				  latentFailure.LinkedChildPropertiesChanged -= (OnLinkedPropertiesChanged);

				  latentFailure.FontChanged -= (OnRefreshRequested);
				  foreach( Tordaza.BowTieXP.Data.Action a in latentFailure.Actions ) {
					    Detach( a ); } }  void Detach( Tordaza.BowTieXP.Data.Incidents.Bscat.BscatCausation causation ) {
				
				  // Mirror of Attach(BscatCausation), handler for handler, followed by its
				  // actions.
				  causation.ChildAdded -= (SyncActionsAdded);

				  causation.ChildDeleted -= (SyncActionsDeleted);

				  causation.CollectionReordered -= (SyncActionsReordered);

				  causation.PropertiesChanged -= (OnEntityChangedUnlessSuspended);

				  causation.LinkedChildPropertiesChanged -= (OnLinkedPropertiesChanged);

				  causation.FontChanged -= (OnRefreshRequested);
				  foreach( Tordaza.BowTieXP.Data.Action a in causation.Actions ) {
					    Detach( a ); } }  void Detach( Tordaza.BowTieXP.Data.Incidents.Bfa.BfaCausation causation ) {
				
				  // Mirror of Attach(BfaCausation), handler for handler, followed by its actions.
				  causation.ChildAdded -= (SyncActionsAdded);

				  causation.ChildDeleted -= (SyncActionsDeleted);

				  causation.CollectionReordered -= (SyncActionsReordered);

				  causation.PropertiesChanged -= (OnEntityChangedUnlessSuspended);

				  causation.LinkedChildPropertiesChanged -= (OnLinkedPropertiesChanged);

				  causation.FontChanged -= (OnRefreshRequested);
				  foreach( Tordaza.BowTieXP.Data.Action a in causation.Actions ) {
					    Detach( a ); } }  void Attach( Tordaza.BowTieXP.Data.Action action ) {
					  // Actions are leaves: only their property changes are watched, so adding or
					  // removing an action is seen through the parent's ChildAdded and
					  // ChildDeleted.
					  action.PropertiesChanged += (OnEntityUpdated);
					    }  void Detach( Tordaza.BowTieXP.Data.Action action ) {
					  // One removal per subscription, so an action attached twice needs two
					  // detaches before OnEntityUpdated stops firing for it.
					  action.PropertiesChanged -= (OnEntityUpdated);
					    }   void OnStructureChanged( object sender, System.EventArgs e ) {
			   // A structural change is reported outward as a diagram change; no redraw happens
			   // here.
			   RaiseDiagramChanged(); }  void OnDiagramDeleted( object sender, Tordaza.BowTieXP.Data.EntityDeletedEventArgs e ) {
			   // A deleted diagram is released by clearing Diagram.
			   Diagram = null; }  void OnCollectionReordered( object sender, Tordaza.BowTieXP.Data.CollectionReorderedEventArgs e ) {
			    }  void OnRefreshRequested( object sender, System.EventArgs e ) {
			   // Font changes from any hooked node land here; the diagram is redrawn before the
			   // layout menu items are updated.
			   RefreshDiagram();
			    UpdateLayoutMenuItems(); }}}
