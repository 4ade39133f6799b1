/*
 * Recomputes the Enabled, Visible and Text of the main form's menu and toolbar commands from the
 * current selection. A run is deferred while updates are suspended. Otherwise it resets the items,
 * gets a SelectionKind and an EntitySelectionContext from GetSelectionState, and works through one
 * section per command group, each keyed on the kind, the selection's shape and entity flags such
 * as AllowAddChildren and IsReadOnly. Order matters because some later values are built from
 * earlier ones: the Add menu from its sub-items, Expand All from Expand, and the toolbar buttons
 * from their menu twins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.Incidents.Tripod;
using Tordaza.BowTieXP.Data.UI;
using Action = Tordaza.BowTieXP.Data.Action;


namespace ActionEnumeration
{
    public sealed partial class MainForm2 : Form
    {
        /// <summary>
        /// Most commands copy Enabled into Visible, so a command that cannot run is hidden rather
        /// than greyed out. A few are exceptions, such as newItem, cmdFormDiagAddMenu and
        /// ctxMainEntityShow, whose visibility is set from a wider condition than their Enabled
        /// value.
        /// </summary>
        private void UpdateMenuState()
        {
            // Postpone the update while menu updates are suspended
            if (_bSuspendMenuUpdate)
            {
                // The pending flag records that a refresh was skipped; until a later call gets
                // through, the menus keep whatever state they last had.
                _bMenuUpdatePending = true;
                return;
            }

            // This run performs the update, so any refresh owed from an earlier suspension is
            // settled here.
            _bMenuUpdatePending = false;
            // Many items below are only assigned inside branches for particular selection kinds or
            // licences. When a branch is skipped, the item keeps whatever ResetMenuItems left, so
            // the reset has to come first.
            ResetMenuItems();

            SelectionKind enumSelectionKind = SelectionKind.None;
            EntitySelectionContext entitySelectionContext = null;
            // The kind decides which sections below apply; the context supplies the selected
            // entities and the tests on them (single, empty, same type, read-only).
            GetSelectionState(out enumSelectionKind, out entitySelectionContext);

            // Returning here leaves every item as ResetMenuItems set it.
            if (IsSelectionEditable(enumSelectionKind, entitySelectionContext))
            {
                return;
            }

            #region "Group By"
            // Group By applies only to a single First-kind selection of one of three container
            // types. The caption fills the Group-By format with the case file's term for a
            // resource string chosen per type.
            if (enumSelectionKind == SelectionKind.First && entitySelectionContext.IsSingleSelection)
            {
                Entity eFirstSelected = entitySelectionContext.SelectedEntities.First().Entity;
                if (eFirstSelected is IncidentContainer
                    || eFirstSelected is BowTieGroupContainer
                    || eFirstSelected is BowTieGroup)
                {
                    BowTieCaseFile oCaseFile = eFirstSelected.OwningBowTieCaseFile;
                    string strGroupByFormat = ReportListViewIds.FormMain_Group0By;
                    if (eFirstSelected is IncidentContainer)
                    {
                        this.cmdFormDiagGroupBy.Text = string.Format(strGroupByFormat, oCaseFile.ToTerm(StringTable.GetResourceString(36905)));
                    }
                    else if (eFirstSelected is BowTieGroupContainer)
                    {
                        this.cmdFormDiagGroupBy.Text = string.Format(strGroupByFormat, oCaseFile.ToTerm(StringTable.GetResourceString(36932)));
                    }
                    else if (eFirstSelected is BowTieGroup)
                    {
                        this.cmdFormDiagGroupBy.Text = string.Format(strGroupByFormat, oCaseFile.ToTerm(StringTable.GetResourceString(36965)));
                    }

                    // Only reached for the three container types above, so for any other selection
                    // Group By keeps its reset state.
                    this.cmdFormDiagGroupBy.Visible = true;
                    this.cmdFormDiagGroupBy.Enabled = true;
                }
            }
            #endregion

            if (enumSelectionKind == SelectionKind.Fourteenth
                || enumSelectionKind == SelectionKind.Third
                || enumSelectionKind == SelectionKind.Fifteenth)
            {
                // The related-entities submenu is filled only for these three kinds; for other
                // kinds it is left as the reset made it.
                FillGoToRelatedMenu(entitySelectionContext);
            }

            // The item counts as usable when it carries a Tag or owns sub-items. For example, if
            // FillGoToRelatedMenu added two entries, Count is 2 and the item is enabled and shown.
            goToRelatedItem.Enabled = goToRelatedItem.Tag != null || goToRelatedItem.DropDownItems.Count > 0;
            goToRelatedItem.Visible = goToRelatedItem.Enabled;

            // The && chain tests IsSingleSelection first, so SelectedEntity is never read for an
            // empty or multiple selection. Actions and link entries are excluded even when they
            // are graphable.
            editInPlaceItem.Enabled = entitySelectionContext.IsSingleSelection
                && entitySelectionContext.SelectedEntity.Entity is GraphableEntity
                && !(entitySelectionContext.SelectedEntity.Entity is Action)
                && !entitySelectionContext.SelectedEntity.IsLink
                && (enumSelectionKind == SelectionKind.Fourteenth
                || enumSelectionKind == SelectionKind.Third
                || enumSelectionKind == SelectionKind.Fifteenth);

            editInPlaceItem.Visible = editInPlaceItem.Enabled;

            // The edit list follows the EditLinkedEntities option. Popup editing needs at least
            // one entity and the editor's approval of the whole array; only Enabled is set here.
            List<Entity> oEditList = entitySelectionContext.GetValidListForEditing(FeatureFlags.Options.EditLinkedEntities);
            editInPopUpItem.Enabled = oEditList.Count > 0 && EntityEditorForm.CanEditAll(oEditList.ToArray());
            // Called after editInPopUpItem.Enabled has been assigned.
            UpdateEditItems(enumSelectionKind, entitySelectionContext);

            List<Entity> oEditAllList = GetEditAllList(enumSelectionKind, entitySelectionContext);
            // A lone entity gives Count 1 and leaves the item disabled and hidden, so
            // UpdateEditAllItem is only called with two or more entities.
            editAllInGroupItem.Enabled = oEditAllList.Count > 1;
            editAllInGroupItem.Visible = editAllInGroupItem.Enabled;
            if (oEditAllList.Count > 1)
                UpdateEditAllItem(oEditAllList, entitySelectionContext);

            // Null for an empty selection. Many uses below put IsSingleSelection or a type test
            // earlier in an && chain, and the chain stops before the entity is touched.
            Entity eSelectedEntity = entitySelectionContext.IsEmptySelection ? null : entitySelectionContext.SelectedEntity.Entity;
            // The collection that holds the selected entry; it stays null when there is no
            // selected entity or no collection.
            IBowTieList eciParentChildEntityCollection 
                = entitySelectionContext?.SelectedEntity?.EntityCollection;

            #region "New"
            // New needs a single First- or Second-kind selection in a collection whose item type
            // is not QuestionAnswer. First kind asks the selected entity whether it accepts
            // children; Second kind asks the collection's Owner. For example, Second kind with an
            // owner whose AllowAddChildren is false gives a disabled item.
            newItem.Enabled
                = (enumSelectionKind == SelectionKind.First
                || enumSelectionKind == SelectionKind.Second)
                && eciParentChildEntityCollection != null
                && entitySelectionContext.IsSingleSelection
                && (eciParentChildEntityCollection.ItemType != typeof(QuestionAnswer))
                && (enumSelectionKind == SelectionKind.First 
                        && eSelectedEntity.AllowAddChildren
                    || enumSelectionKind == SelectionKind.Second 
                        && eciParentChildEntityCollection.Owner.AllowAddChildren);

            // Visibility depends on the kind alone, so in First and Second kinds New can appear
            // greyed out.
            newItem.Visible
                = (enumSelectionKind == SelectionKind.First
                || enumSelectionKind == SelectionKind.Second);

            UpdateNewItem(enumSelectionKind, entitySelectionContext);
            #endregion

            #region "Close Up"
            // Close Up is evaluated only under the navigator read-only licence; without it the
            // item keeps its reset state.
            if (BowTieCaseFile.IsNavigatorReadonlyLicense)
            {
                // The Action test compares exact types with GetType, so a subclass of Action
                // passes here. Elsewhere the is Action tests exclude subclasses too.
                cmdFormDiagCloseUp.Enabled = entitySelectionContext.IsSingleSelection
                    && entitySelectionContext.AreAllGraphableEntitiesSelected
                    && eSelectedEntity.GetType() != typeof(Action)
                    && (enumSelectionKind == SelectionKind.Third
                    || enumSelectionKind == SelectionKind.Fourteenth
                    || enumSelectionKind == SelectionKind.First);

                cmdFormDiagCloseUp.Visible = cmdFormDiagCloseUp.Enabled;
            }
            #endregion

            // Shared by the add-left and add-right rules below.
            bool bIsThreatConsequenceOrEscalationFactor = eSelectedEntity is Threat
                || eSelectedEntity is Consequence
                || eSelectedEntity is EscalationFactor;

            #region "Add items in the diagram"
            // Bow-tie add commands are evaluated only for a single Third-kind selection.
            if (entitySelectionContext.IsSingleSelection && enumSelectionKind == SelectionKind.Third)
            {
                cmdFormDiagAddChild.Enabled = eSelectedEntity is GraphableEntity && !(eSelectedEntity is Action) && eSelectedEntity.AllowAddChildren;
                cmdFormDiagAddChild.Visible = cmdFormDiagAddChild.Enabled;

                // Adding a threat or a consequence both require a Hazard that accepts children.
                cmdFormDiagAddThreat.Enabled = eSelectedEntity is Hazard && eSelectedEntity.AllowAddChildren;
                cmdFormDiagAddThreat.Visible = cmdFormDiagAddThreat.Enabled;

                cmdFormDiagAddConsequence.Enabled = eSelectedEntity is Hazard && eSelectedEntity.AllowAddChildren;
                cmdFormDiagAddConsequence.Visible = cmdFormDiagAddConsequence.Enabled;

                // && binds tighter than ||. The item is enabled for a BowTieControl whose Parent
                // accepts children, or for a threat, consequence or escalation factor that accepts
                // children with LeftToRight false. Add-right mirrors this with LeftToRight true,
                // so for those three types at most one of the pair shows.
                cmdFormDiagAddLeft.Enabled = eSelectedEntity is BowTieControl && eSelectedEntity.Parent.AllowAddChildren
                    || bIsThreatConsequenceOrEscalationFactor
                    && eSelectedEntity.AllowAddChildren
                    && !((GraphableEntity)eSelectedEntity).LeftToRight;
                cmdFormDiagAddLeft.Visible = cmdFormDiagAddLeft.Enabled;

                cmdFormDiagAddRight.Enabled = eSelectedEntity is BowTieControl && eSelectedEntity.Parent.AllowAddChildren
                    || bIsThreatConsequenceOrEscalationFactor
                    && eSelectedEntity.AllowAddChildren
                    && ((GraphableEntity)eSelectedEntity).LeftToRight;
                cmdFormDiagAddRight.Visible = cmdFormDiagAddRight.Enabled;

                // An escalation factor can only be added under a BowTieControl.
                cmdFormDiagAddEscalationFactor.Enabled = eSelectedEntity is BowTieControl && eSelectedEntity.AllowAddChildren;
                cmdFormDiagAddEscalationFactor.Visible = cmdFormDiagAddEscalationFactor.Enabled;
            }
            #endregion

            #region "Add items in the incident diagram"
            // Incident-diagram add commands are evaluated only for the Fourteenth kind and a
            // single selection.
            if (enumSelectionKind == SelectionKind.Fourteenth)
            {
                if (entitySelectionContext.IsSingleSelection)
                {
                    // Reference equality picks out the case where the diagram object held by
                    // IncidentDiagramEvents.Instance is itself the selection.
                    if (ReferenceEquals(eSelectedEntity, IncidentDiagramEvents.Instance.Diagram))
                    {
                        // At diagram level, active failure, precondition and underlying cause are
                        // offered only for the Tripod methodology.
                        bool bIsTripod = IncidentDiagramEvents.Instance.Diagram.MethodologyType == IncidentDiagram.MethodologyTypes.Tripod;

                        cmdFormDiagAddEvent.Enabled = IncidentDiagramEvents.Instance.HasDiagram && eSelectedEntity.AllowAddChildren;
                        cmdFormDiagAddEvent.Visible = cmdFormDiagAddEvent.Enabled;

                        cmdFormDiagAddBarrier.Enabled = IncidentDiagramEvents.Instance.HasDiagram && eSelectedEntity.AllowAddChildren;
                        cmdFormDiagAddBarrier.Visible = cmdFormDiagAddBarrier.Enabled;

                        cmdFormDiagAddActiveFailure.Enabled = eSelectedEntity.AllowAddChildren && bIsTripod;
                        cmdFormDiagAddActiveFailure.Visible = cmdFormDiagAddActiveFailure.Enabled;

                        cmdFormDiagAddPrecondition.Enabled = eSelectedEntity.AllowAddChildren && bIsTripod;
                        cmdFormDiagAddPrecondition.Visible = cmdFormDiagAddPrecondition.Enabled;

                        cmdFormDiagAddUnderlyingCause.Enabled = eSelectedEntity.AllowAddChildren && bIsTripod;
                        cmdFormDiagAddUnderlyingCause.Visible = cmdFormDiagAddUnderlyingCause.Enabled;
                    }

                    // The same child rule as in the Third and Fifteenth sections: graphable, not
                    // an Action, and accepting children.
                    cmdFormDiagAddChild.Enabled = eSelectedEntity is GraphableEntity && !(eSelectedEntity is Action) && eSelectedEntity.AllowAddChildren;
                    cmdFormDiagAddChild.Visible = cmdFormDiagAddChild.Enabled;

                    // Inserting an event before or after the selection requires a
                    // BaseIncidentEvent.
                    cmdFormDiagAddEventBefore.Enabled = eSelectedEntity is BaseIncidentEvent && eSelectedEntity.AllowAddChildren;
                    cmdFormDiagAddEventBefore.Visible = cmdFormDiagAddEventBefore.Enabled && eSelectedEntity.AllowAddChildren;

                    cmdFormDiagAddEventAfter.Enabled = eSelectedEntity is BaseIncidentEvent && eSelectedEntity.AllowAddChildren;
                    cmdFormDiagAddEventAfter.Visible = cmdFormDiagAddEventAfter.Enabled && eSelectedEntity.AllowAddChildren;

                    cmdFormDiagInsertOnEdge.Enabled = eSelectedEntity is BbmEdge;
                    cmdFormDiagInsertOnEdge.Visible = cmdFormDiagInsertOnEdge.Enabled && eSelectedEntity.AllowAddChildren;

                    // For an IncidentControl, the barrier before and after items follow
                    // AllowAddChildren. One further item is then chosen by the owning incident's
                    // methodology; if Incident is null, only the barrier items are set.
                    if (eSelectedEntity is IncidentControl)
                    {
                        IncidentControl oIncidentControl = (IncidentControl)eSelectedEntity;
                        IncidentDiagram oIncident = oIncidentControl.Incident;

                        cmdFormDiagAddBarrierBefore.Enabled = eSelectedEntity.AllowAddChildren;
                        cmdFormDiagAddBarrierBefore.Visible = cmdFormDiagAddBarrierBefore.Enabled;

                        cmdFormDiagAddBarrierAfter.Enabled = eSelectedEntity.AllowAddChildren;
                        cmdFormDiagAddBarrierAfter.Visible = cmdFormDiagAddBarrierAfter.Enabled;

                        if (oIncident != null)
                        {
                            if (oIncident.MethodologyType == IncidentDiagram.MethodologyTypes.Bscat)
                            {
                                cmdFormDiagAddBscatAnalysis.Enabled = eSelectedEntity.AllowAddChildren;
                                cmdFormDiagAddBscatAnalysis.Visible = cmdFormDiagAddBscatAnalysis.Enabled;
                            }
                            else if (oIncident.MethodologyType == IncidentDiagram.MethodologyTypes.Tripod)
                            {
                                cmdFormDiagAddActiveFailure.Enabled = eSelectedEntity.AllowAddChildren;
                                cmdFormDiagAddActiveFailure.Visible = cmdFormDiagAddActiveFailure.Enabled;

                                // Under Tripod, an underlying cause is offered from a control only
                                // when it IsMissingBarrier.
                                cmdFormDiagAddUnderlyingCause.Enabled = oIncidentControl.IsMissingBarrier && eSelectedEntity.AllowAddChildren;
                                cmdFormDiagAddUnderlyingCause.Visible = cmdFormDiagAddUnderlyingCause.Enabled;
                            }
                            else if (oIncident.MethodologyType == IncidentDiagram.MethodologyTypes.Bfa)
                            {
                                cmdFormDiagAddBfaAnalysis.Enabled = eSelectedEntity.AllowAddChildren;
                                cmdFormDiagAddBfaAnalysis.Visible = cmdFormDiagAddBfaAnalysis.Enabled;
                            }
                        }
                    }

                    // Fallback rules run after the diagram and control rules so they never
                    // overwrite a true set there. An ActiveFailure enables Add Precondition, and a
                    // Precondition enables Add Underlying Cause, when the selection's Parent
                    // accepts children.
                    if (!cmdFormDiagAddPrecondition.Enabled)
                    {
                        cmdFormDiagAddPrecondition.Enabled = eSelectedEntity is ActiveFailure && eSelectedEntity.Parent.AllowAddChildren;
                        cmdFormDiagAddPrecondition.Visible = cmdFormDiagAddPrecondition.Enabled;
                    }

                    if (!cmdFormDiagAddUnderlyingCause.Enabled)
                    {
                        cmdFormDiagAddUnderlyingCause.Enabled = eSelectedEntity is Precondition && eSelectedEntity.Parent.AllowAddChildren;
                        cmdFormDiagAddUnderlyingCause.Visible = cmdFormDiagAddUnderlyingCause.Enabled;
                    }
                }
            }
            #endregion

            #region "Add items in the timeline"
            // Timeline commands apply to a single Fifteenth-kind selection. Adding an item needs
            // content in TimelineDiagramControl.Instance and a TimelineColumn that accepts
            // children.
            if (enumSelectionKind == SelectionKind.Fifteenth && entitySelectionContext.IsSingleSelection)
            {
                cmdFormDiagAddTimelineItem.Enabled = TimelineDiagramControl.Instance.HasContent
                    && eSelectedEntity is TimelineColumn
                    && eSelectedEntity.AllowAddChildren;
                cmdFormDiagAddTimelineItem.Visible = cmdFormDiagAddTimelineItem.Enabled;

                cmdFormDiagAddChild.Enabled = eSelectedEntity is GraphableEntity && !(eSelectedEntity is Action) && eSelectedEntity.AllowAddChildren;
                cmdFormDiagAddChild.Visible = cmdFormDiagAddChild.Enabled;
            }
            #endregion

            // Must run after every add section. The Add menu is enabled when any ToolStripMenuItem
            // child is enabled; OfType skips separators and other item types. Visibility depends
            // on the kind alone.
            cmdFormDiagAddMenu.Enabled = cmdFormDiagAddMenu.DropDownItems.OfType<ToolStripMenuItem>().Any(oItem => oItem.Enabled);
            cmdFormDiagAddMenu.Visible = enumSelectionKind == SelectionKind.Third
                || enumSelectionKind == SelectionKind.Fourteenth
                || enumSelectionKind == SelectionKind.Fifteenth;

            #region "Delete"
            // Only in the Third kind, a non-link Activity anywhere in the selection blocks both
            // Delete and Cut. A linked Activity does not.
            bool bSelectionHasActivity = false;
            if (enumSelectionKind == SelectionKind.Third)
            {
                foreach (SelectedEntity oSelectedEntity in entitySelectionContext.SelectedEntities)
                {
                    if (oSelectedEntity.Entity is Activity && !oSelectedEntity.IsLink)
                    {
                        bSelectionHasActivity = true;
                        break;
                    }
                }
            }

            // Delete needs a non-empty selection with no non-deletable types, no read-only items,
            // no blocking Activity and no read-only children.
            deleteItem.Enabled = !entitySelectionContext.IsEmptySelection
                && !entitySelectionContext.ContainsNonDeletableTypes
                && !entitySelectionContext.ContainsReadonlyItems()
                && !bSelectionHasActivity
                && !entitySelectionContext.HasReadOnlyChildren();

            // Overrides the rule above: in the Fourteenth kind, a selected IncidentDiagram cannot
            // be deleted.
            if (enumSelectionKind == SelectionKind.Fourteenth
                && entitySelectionContext.IsSingleSelection
                && eSelectedEntity is IncidentDiagram)
            {
                deleteItem.Enabled = false;
            }

            // Called after deleteItem.Enabled has been decided.
            UpdateDeleteItem(enumSelectionKind, entitySelectionContext);
            #endregion

            #region "CNDD Verification"
            // Only under the navigator read-only licence. The selection must be all one type and
            // the selected entity an Action; is Action is false for null, so an empty selection is
            // excluded.
            if (BowTieCaseFile.IsNavigatorReadonlyLicense)
            {
                this.cmdFormDiagNetCNDD.Enabled = entitySelectionContext.AreOfSameType
                    && eSelectedEntity is Action;

                this.cmdFormDiagNetCNDD.Visible = this.cmdFormDiagNetCNDD.Enabled;
            }
            #endregion

            // && binds tighter than ||. This enables reordering either for a single
            // non-Second-kind selection in a reorderable collection, or for a selection whose
            // entries all come from the same collection when that collection can be reordered.
            changeOrderItem.Enabled = enumSelectionKind != SelectionKind.Second
                && entitySelectionContext.IsSingleSelection
                && entitySelectionContext.SelectedEntity.EntityCollection != null
                && Entity.CanReorder(entitySelectionContext.SelectedEntity.EntityCollection)
                || entitySelectionContext.AreAllFromSameCollection
                && Entity.CanReorder(entitySelectionContext.SelectedEntity.EntityCollection);

            UpdateChangeOrderItem(enumSelectionKind, entitySelectionContext);

            //////////////////////////////////////////////////////////////////////////////
            //! Show or Disable Expand, Collapse, Expand Next Level menu
            //////////////////////////////////////////////////////////////////////////////
            cmdFormDiagNormal_Expand.Enabled = (enumSelectionKind == SelectionKind.Third
                || enumSelectionKind == SelectionKind.Fourteenth
                || enumSelectionKind == SelectionKind.Fifth)
                && entitySelectionContext.AreAllGraphableEntitiesSelected
                && !entitySelectionContext.ContainsReadonlyItems();
            // Expand, Expand Next Level and Collapse share a rule: Third, Fourteenth or Fifth
            // kind, only graphable entities, none read-only. Next Level also requires that no
            // Actions are selected.
            cmdFormDiagNormal_Expand.Visible = cmdFormDiagNormal_Expand.Enabled;

            cmdFormDiagNormal_ExpandNextLevel.Enabled = (enumSelectionKind == SelectionKind.Third
                || enumSelectionKind == SelectionKind.Fourteenth
                || enumSelectionKind == SelectionKind.Fifth)
                && entitySelectionContext.AreAllGraphableEntitiesSelectedAndNoActions
                && !entitySelectionContext.ContainsReadonlyItems();
            cmdFormDiagNormal_ExpandNextLevel.Visible = cmdFormDiagNormal_ExpandNextLevel.Enabled;

            cmdFormDiagNormal_Collapse.Enabled = (enumSelectionKind == SelectionKind.Third
                || enumSelectionKind == SelectionKind.Fourteenth
                || enumSelectionKind == SelectionKind.Fifth)
                && entitySelectionContext.AreAllGraphableEntitiesSelected
                && !entitySelectionContext.ContainsReadonlyItems();
            cmdFormDiagNormal_Collapse.Visible = cmdFormDiagNormal_Collapse.Enabled;

            // Expand All simply mirrors Expand, so it must follow that assignment.
            cmdFormDiagNormal_ExpandAll.Enabled = cmdFormDiagNormal_Expand.Enabled;
            cmdFormDiagNormal_ExpandAll.Visible = cmdFormDiagNormal_ExpandAll.Enabled;

            #region "Selective visibility"
            // Toggling needs a Third-kind selection of graphable entities and a
            // SelectiveVisibilityFilter in Standard mode in the current filter. With no such
            // filter, Get returns null and the toggle stays off.
            bool bCanToggleVisibility = false;
            if (enumSelectionKind == SelectionKind.Third && entitySelectionContext.AreAllGraphableEntitiesSelected)
            {
                SelectiveVisibilityFilter oVisibilityFilter = FilterRegistry.Instance.CurrentFilter.Get<SelectiveVisibilityFilter>();
                if (oVisibilityFilter != null && oVisibilityFilter.Mode == SelectiveVisibilityFilter.SelectiveVisibilityMode.Standard)
                    bCanToggleVisibility = true;
            }

            cmdFormDiagToggleVisibility.Enabled = bCanToggleVisibility;
            if (cmdFormDiagToggleVisibility.Enabled)
            {
                // The cast relies on AreAllGraphableEntitiesSelected, checked above. A single
                // selection gets the Visible string in its caption when SelectiveVisibility is
                // true and the Hidden string when false; several entities get one fixed caption.
                if (entitySelectionContext.IsSingleSelection)
                    cmdFormDiagToggleVisibility.Text = string.Format(ReportListViewIds.FormMain_ToggleVisibility_MarkAs0CTLClick,
                        ((GraphableEntity)entitySelectionContext.SelectedEntity.Entity).SelectiveVisibility
                        ? ReportListViewIds.FormMain_ToggleVisibility_Visible
                        : ReportListViewIds.FormMain_ToggleVisibility_Hidden);
                else
                    cmdFormDiagToggleVisibility.Text = ReportListViewIds.FormMain_ToggleVisibility;
            }

            // The toolbar button and Reset Visibility follow the menu toggle, so these lines must
            // come after it.
            toolToggleVisibility.Enabled = cmdFormDiagToggleVisibility.Enabled;
            cmdFormDiagResetVisibility.Enabled = cmdFormDiagToggleVisibility.Enabled;
            cmdFormDiagResetVisibility.Visible = cmdFormDiagResetVisibility.Enabled;
            #endregion

            // Find needs a single selection that is not a ContainerEntity; in the First kind, the
            // entry must also sit in a link collection.
            cmdFormDiagFind.Enabled = entitySelectionContext.IsSingleSelection
                && !(eSelectedEntity is ContainerEntity)
                && (enumSelectionKind != SelectionKind.First
                || (enumSelectionKind == SelectionKind.First && Entity.IsLinkCollection(entitySelectionContext.SelectedEntity.EntityCollection)));
            cmdFormDiagFind.Visible = cmdFormDiagFind.Enabled;

            #region "Clipboard"
            // The clipboard decides whether the unique entities in the selection can be copied;
            // the toolbar button mirrors the menu item.
            cmdFormDiagEditCopy.Enabled = !entitySelectionContext.IsEmptySelection
                && EntityClipboard.Inst.CanCopy(entitySelectionContext.GetAllUniqueEntities());
            toolCopy.Enabled = cmdFormDiagEditCopy.Enabled;

            bool bEnablePasteAsLink = false;
            // Pasting targets the single selected entity with no explicit list; CanPaste also
            // reports through its out parameter whether pasting as a link applies.
            cmdFormDiagPaste.Enabled = entitySelectionContext.IsSingleSelection
                && EntityClipboard.Inst.CanPaste(eSelectedEntity, (IBowTieList)null, out bEnablePasteAsLink);
            toolPaste.Enabled = cmdFormDiagPaste.Enabled;

            // The default caption is restored on every run, so an earlier "as link" caption does
            // not stay.
            cmdFormDiagPaste.Text = ReportListViewIds.FormMain_EditPaste_Paste;
            if (bEnablePasteAsLink && cmdFormDiagPaste.Enabled)
            {
                Type oContentType = EntityClipboard.Inst.ContentType;
                if (oContentType != null)
                {
                    // The case file supplies the type wording, switching to the plural form when
                    // the clipboard holds a multi-selection.
                    string strTypeDescription = eSelectedEntity.OwningBowTieCaseFile.GetTypeDescription(EntityClipboard.Inst.ContentType);
                    if (EntityClipboard.Inst.IsMultiSelectionContent)
                        strTypeDescription = eSelectedEntity.OwningBowTieCaseFile.GetPluralTypeDescription(EntityClipboard.Inst.ContentType);

                    cmdFormDiagPaste.Text = string.Format(ReportListViewIds.FormMain_Paste0AsLink, strTypeDescription);
                }
            }

            // Both Paste Special commands need a selection of one type that the context accepts in
            // full.
            cmdFormDiagPasteSpecial.Enabled = entitySelectionContext.AreOfSameType && entitySelectionContext.CanAllPasteSpecial();
            cmdFormDiagPasteSpecial.Visible = cmdFormDiagPasteSpecial.Enabled;

            cmdFormDiagPasteSpecialRepeat.Enabled = entitySelectionContext.AreOfSameType && entitySelectionContext.CanAllPasteSpecialRepeat();
            cmdFormDiagPasteSpecialRepeat.Visible = cmdFormDiagPasteSpecialRepeat.Enabled;
            #endregion

            #region "Local implementation hazards"
            // The caption code reads eSelectedEntity, so it relies on CanCreateAsLocalHazards
            // being false when nothing is selected. The single and multiple selections get
            // different captions, each passed through the case file's terms.
            cmdFormDiagAddLocalHazards.Enabled = entitySelectionContext.CanCreateAsLocalHazards();
            cmdFormDiagAddLocalHazards.Visible = cmdFormDiagAddLocalHazards.Enabled;
            if (cmdFormDiagAddLocalHazards.Enabled)
            {
                BowTieCaseFile oCaseFile = eSelectedEntity.OwningBowTieCaseFile;
                if (entitySelectionContext.IsSingleSelection)
                {
                    cmdFormDiagAddLocalHazards.Text = oCaseFile.ToTerm(ReportListViewIds.FormMain_AddLocalImplementationHazardS);
                }
                else
                    cmdFormDiagAddLocalHazards.Text = oCaseFile.ToTerm(ReportListViewIds.FormMain_AddLocalImplementationHazardMl);
            }
            #endregion

            // Cut accepts six selection kinds, needs the clipboard's agreement on the whole
            // context, and is blocked by the same Activity scan as Delete.
            cmdFormDiagEditCut.Enabled = !entitySelectionContext.IsEmptySelection
                && (enumSelectionKind == SelectionKind.First
                || enumSelectionKind == SelectionKind.Second
                || enumSelectionKind == SelectionKind.Fifth
                || enumSelectionKind == SelectionKind.Third
                || enumSelectionKind == SelectionKind.Fourteenth
                || enumSelectionKind == SelectionKind.Fifteenth)
                && EntityClipboard.Inst.CanCut(entitySelectionContext)
                && !bSelectionHasActivity;

            // Mark For Compare excludes SoobMatrix and container entities, and its caption names
            // the selected entity's type.
            cmdFormDiagMarkForCompare.Enabled = entitySelectionContext.IsSingleSelection && !(eSelectedEntity is SoobMatrix) && !(eSelectedEntity is ContainerEntity);
            cmdFormDiagMarkForCompare.Visible = cmdFormDiagMarkForCompare.Enabled;

            if (cmdFormDiagMarkForCompare.Enabled)
            {
                cmdFormDiagMarkForCompare.Text = string.Format(ReportListViewIds.FormMain_Mark0ForCompare, entitySelectionContext.SelectedEntity.Entity.GetTypeDescription());
            }

            //////////////////////////////////////////////////////////////////////////////
            // compare with the entity marked for compare
            this.ceMenuNetCompare.Enabled = entitySelectionContext.IsSingleSelection
                && CaseDiffDialog.Instance.IsSameKindAsSelected(entitySelectionContext.SelectedEntity.Entity);

            // Compare With is offered only when the dialog reports the single selection to be of
            // the same kind as the marked entity.
            this.ceMenuNetCompare.Visible = ceMenuNetCompare.Enabled;

            if (this.ceMenuNetCompare.Enabled)
            {
                // An empty name is used when CaseDiffDialog has no selected entity.
                string strText = CaseDiffDialog.Instance.SelectedEntity != null ? CaseDiffDialog.Instance.SelectedEntity.Text : "";

                this.ceMenuNetCompare.Text = ReportListViewIds.FormMain_CompareWith + 
                    string.Format(@" {0} Document", strText);
            }

            //////////////////////////////////////////////////////////////////////////////
            // hazard mitigation
            Type[] oHazardMitigationItemsInConsequenceTypes = new Type[6]{
                typeof(DocumentLink),
                typeof(Operation),
                typeof(JobTitle),
                typeof(Question),
                typeof(FillOut),
                typeof(BowTieControl)
            };

            // Types are compared exactly with Array.IndexOf on GetType, so subclasses of the
            // listed types do not match.
            Type[] oHazardMitigationEditEntryTypes = new Type[3]{
                typeof(Question),
                typeof(FillOut),
                typeof(BowTieControl)
            };
            
            // && binds tighter than ||. For example, one selected DocumentLink passes the first
            // clause, and two selected Questions of the same type pass the second, which uses the
            // shorter list.
            this.ceMenu_HazardMitigation.Enabled = 
                    entitySelectionContext.IsSingleSelection
                    && Array.IndexOf(oHazardMitigationItemsInConsequenceTypes, eSelectedEntity.GetType()) >= 0
                    || (entitySelectionContext.AreOfSameType
                        && Array.IndexOf(oHazardMitigationEditEntryTypes, eSelectedEntity.GetType()) >= 0);

            this.ceMenu_HazardMitigation.Visible = this.ceMenu_HazardMitigation.Enabled;

            // Showing links needs a single non-SoobCategory entity whose type is linkable or has a
            // null value.
            bool bCanShowLinks = entitySelectionContext.IsSingleSelection
                && eSelectedEntity.GetType() != typeof(SoobCategory)
                && (BowTieCaseFile.IsLinkable(eSelectedEntity.GetType())
                || BowTieCaseFile.HasNullValue(eSelectedEntity.GetType()));

            // Enabled additionally needs at least one back link or property back link, while
            // Visible needs only bCanShowLinks, so an entity with no back links shows the item
            // greyed out.
            this.ctxMainEntityShow.Enabled = bCanShowLinks
                && (eSelectedEntity.BackLinkCount > 0 || eSelectedEntity.PropertyBackLinkCount > 0);

            this.ctxMainEntityShow.Visible = bCanShowLinks;

            //Get the FindWhereUsedMenu here
            this.ctxMainEntityFindWhereUsed.Enabled = 
                    entitySelectionContext.IsSingleSelection
                    && enumSelectionKind == SelectionKind.First
                    && (eSelectedEntity is ContainerEntity
                        && ((ContainerEntity)eSelectedEntity).ContainsLookupValues
                        && ((ContainerEntity)eSelectedEntity).ContainedItemType != typeof(SoobCategory)
                        || (entitySelectionContext.SelectedEntity.EntityCollection != null
                        && !Entity.IsLinkCollection(entitySelectionContext.SelectedEntity.EntityCollection)
                        && BowTieCaseFile.IsLinkable(entitySelectionContext.SelectedEntity.EntityCollection.ItemType)
                        && entitySelectionContext.SelectedEntity.EntityCollection.ItemType != typeof(Hazard)));

            // Find Where Used requires a single First-kind selection. It is offered either for a
            // container of lookup values whose items are not SoobCategory, or for an entry in a
            // non-link collection of a linkable item type other than Hazard.
            this.ctxMainEntityFindWhereUsed.Visible = this.ctxMainEntityFindWhereUsed.Enabled;

            //Get the specific menu here.
            rescanCaseFileSpecificMenu();
            // After the rescan, the report items for the selected entity are appended. The menu is
            // enabled and shown whenever it ends up with any drop-down items.
            if (entitySelectionContext.IsSingleSelection)
            {
                List<ToolStripMenuItem> oMenuItemList = DiagramHost.ReportMethods.GetListForSelectedItem(eSelectedEntity, false);
                if (oMenuItemList.Count > 0)
                {
                    ceMenu_CaseFileSpecific.DropDownItems.AddRange(oMenuItemList.ToArray());
                }
            }

            this.ceMenu_CaseFileSpecific.Enabled = this.ceMenu_CaseFileSpecific.DropDownItems.Count > 0;
            this.ceMenu_CaseFileSpecific.Visible = this.ceMenu_CaseFileSpecific.Enabled;

            bool bIsAddToDiagramEnable = false;
            // Default caption, replaced only when the empty-references case below applies.
            string strIdDiagramFilterText = ReportListViewIds.FormMain_AddToDiagramFilter;

            // The diagram filter needs the feature flag and a single First- or Second-kind
            // selection. It is offered when the entity itself passes HasCollectionType.
            if (FeatureFlags.Options.IsDiagramFilterEnabled
                && (enumSelectionKind == SelectionKind.First
                || enumSelectionKind == SelectionKind.Second)
                && entitySelectionContext.IsSingleSelection)
            {
                if (HasCollectionType(eSelectedEntity))
                {
                    bIsAddToDiagramEnable = true;
                }
                else
                {
                    // Otherwise, the container's lookup null value is tried. If that passes, the
                    // caption changes to name its type, for adding empty references.
                    ContainerEntity oContainer = eSelectedEntity as ContainerEntity;
                    Entity eContainedNull = oContainer?.ContainedItemTypeLookupNullValue;
                    if (eContainedNull != null && HasCollectionType(eContainedNull))
                    {
                        bIsAddToDiagramEnable = true;
                        strIdDiagramFilterText = string.Format(ReportListViewIds.FormMain_AddEmpty0ReferencesToDiagramFilter, eContainedNull.GetTypeDescription());
                    }
                }
            }

            // The caption is assigned even when the item is disabled, so it always reflects this
            // run.
            this.cmdEditMenu_Diagram_Filter.Enabled = bIsAddToDiagramEnable;
            this.cmdEditMenu_Diagram_Filter.Text = strIdDiagramFilterText;
            this.cmdEditMenu_Diagram_Filter.Visible = this.cmdEditMenu_Diagram_Filter.Enabled;

            // Add an Access Permissions menu item.  Only available if a BowTie server, access permissions are editable, and the selected item is an editable access entity
            cmdEditMenu_AccessPermissions.Enabled
                = (Config.Inst.IsBowTieServerFile
                && Config.Inst.CurrentFile.HasBowTieServerCheckout
                && entitySelectionContext.IsSingleSelection)
                && !eSelectedEntity.IsReadOnly
                && Array.IndexOf(BowTieServerCaseFileExchange.ValidTypesForSettingPermissions, eSelectedEntity.GetType()) >= 0;

            // The parenthesised group tests IsSingleSelection before eSelectedEntity is read. The
            // type test is an exact GetType match against the valid types list.
            cmdEditMenu_AccessPermissions.Visible = cmdEditMenu_AccessPermissions.Enabled;
        }
        
    }
}
