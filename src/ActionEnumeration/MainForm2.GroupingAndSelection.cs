/*
 * Handles the main form's grouping dialog, local hazard creation, back/forward button state, list
 * view export and the syncing of diagram views to the current selection. OnGroupByClick and
 * OnAddLocalHazardClick both need an open file and read the selection through GetSelectionState
 * before acting. UpdateDiagramSelection and IsDiagramEntity use the same walk up the Parent chain
 * to find the owning Hazard or IncidentDiagram. UpdateNavigationButtons only reads AppCore's
 * forward and back lists and sets button state from them.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;
using Tordaza.BowTieXP.Data.Incidents;

namespace ActionEnumeration
{
    public sealed partial class MainForm2 : Form
    {
        #region Menu Events

        /// <summary>
        /// The type to group by comes from the one selected container: an IncidentContainer groups
        /// Incidents, a BowTieGroupContainer groups BowTieGroups, and a BowTieGroup groups its
        /// Hazards. A multi-selection, a SelectionKind other than First, or any other entity does
        /// nothing.
        /// </summary>
        private void OnGroupByClick(object sender, EventArgs e)
        {
            if (Config.Inst.CurrentFile == null) return;

            EntitySelectionContext entityContext = null;

            SelectionKind entityType;
            GetSelectionState(out entityType, out entityContext);

            // Because of the short-circuit, IsSingleSelection is read only when the kind is First.
            if (entityType == SelectionKind.First && entityContext.IsSingleSelection)
            {
                var incidentContainer = entityContext.SelectedEntities.First().Entity as IncidentContainer;

                if (incidentContainer != null)
                {
                    // The dialog is loaded with every grouping the open file allows plus the
                    // groupings now in use, so it opens showing the current state.
                    var possibleGroupByParms = GroupByConfig.GetPossibleGroupByParms<Incident>(Config.Inst.CurrentFile);
                    var current = AppCore.Instance.GetIncidentGroupBys();
                    using (var frm = new GroupByDialog())
                    {
                        frm.LoadGroupBys(possibleGroupByParms, current);

                        if (frm.ShowDialog(this) == DialogResult.OK)
                        {
                            var newGroupings = frm.GetGroupBys<Incident>();

                            // New groupings are applied to AppCore first and then stored in the
                            // config, and only on OK, so Cancel leaves both unchanged.
                            AppCore.Instance.SetIncidentGroupBys(newGroupings, true);

                            Config.Inst.GroupByConfig.Store(newGroupings);
                        }
                    }
                }
                else
                {
                    var bowTieGroupContainer = entityContext.SelectedEntities.First().Entity as BowTieGroupContainer;

                    if (bowTieGroupContainer != null)
                    {
                        var possibleGroupByParms = GroupByConfig.GetPossibleGroupByParms<BowTieGroup>(Config.Inst.CurrentFile);
                        var current = AppCore.Instance.GetBowTieGroupGroupBys();
                        using (GroupByDialog frm = new GroupByDialog())
                        {
                            frm.LoadGroupBys(possibleGroupByParms, current);

                            if (frm.ShowDialog(this) == DialogResult.OK)
                            {
                                var newGroupings = frm.GetGroupBys<BowTieGroup>();

                                AppCore.Instance.SetBowTieGroupGroupBys(newGroupings, true);

                                Tordaza.BowTieXP.Config.Inst.GroupByConfig.Store(newGroupings);
                            }
                        }
                    }
                    else
                    {
                        var bowTieGroup = entityContext.SelectedEntities.First().Entity as BowTieGroup;

                        if (bowTieGroup != null)
                        {
                            var possibleGroupByParms = GroupByConfig.GetPossibleGroupByParms<Hazard>(Config.Inst.CurrentFile);
                            var current = AppCore.Instance.GetHazardGroupBys();
                            using (GroupByDialog frm = new GroupByDialog())
                            {
                                frm.LoadGroupBys(possibleGroupByParms, current);

                                if (frm.ShowDialog(this) == DialogResult.OK)
                                {
                                    var newGroupings = frm.GetGroupBys<Hazard>();

                                    AppCore.Instance.SetHazardGroupBys(newGroupings, true);

                                    Config.Inst.GroupByConfig.Store(newGroupings);
                                }
                            }
                        }
                    }
                }
            }
        }

        private void OnAddLocalHazardClick(object sender, EventArgs e)
        {
            // The event is tracked before the file check, so it is counted even when no file is
            // open.
            Analytics.Instance.TrackEvent(StringTable.GetResourceString(17425), StringTable.GetResourceString(32773));

            var currentFile = Config.Inst.CurrentFile;
            if (currentFile == null) return;

            SelectionKind entityType;
            GetSelectionState(out entityType, out EntitySelectionContext entityContext);

            // The selection is cast to Hazard only after CanCreateAsLocalHazards allows it.
            // ToHashSet drops duplicates, so a hazard that appears twice gets only one local copy.
            if (entityContext.CanCreateAsLocalHazards())
            {
                var hazards = entityContext.SelectedEntities.Select(x => x.Entity as Hazard).ToHashSet();

                // The singular or plural action text becomes the name of the transaction that
                // groups all the creations.
                string actionStandard = ReportListViewIds.FormMainMenuHandlers_AddHazardSl;
                if (entityContext.IsMultipleSelection) actionStandard = ReportListViewIds.FormMainMenuHandlers_AddHazardMl;

                var firstHazard = hazards.First();

                Hazard firstNewHazard = null;

                using (var frm = new CopyOptionsDialog())
                {
                    // The options are built against the first hazard's case file, and the same
                    // options are then used for every selected hazard.
                    frm.CaseFile = firstHazard.OwningBowTieCaseFile;
                    DialogResult result = frm.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        var selectedForFile = frm.BuildOptions();
                        var entityChildCollectionInfo = selectedForFile.Selected;
                        // Only the collection types picked in the dialog are passed on, so the new
                        // hazards copy only those child collections.
                        var mitigationLogTypes = entityChildCollectionInfo.Select(x => x.CollectionItemType).ToArray();
                        var isIncludeControlsAndUserData = selectedForFile.UserData;
                        var isIncludeActionsAndControlSeverityRestraints = selectedForFile.ActionData;

                        // Every hazard created before EndTransaction belongs to the one
                        // transaction, so the whole batch is a single command.
                        CommandManager.Inst.BeginTransaction(currentFile.ToTerm(actionStandard));

                        //  Create all new Hazards first
                        foreach (var parentHazard in hazards)
                        {
                            var hazardParent = parentHazard.Parent as BowTieGroup;
                            // Hazards whose parent BowTieGroup is read-only are skipped without
                            // any message.
                            if (!hazardParent.IsReadOnly)
                            {
                                var newHazard = Hazard.CreateAndAddLocalImplementationHazard(parentHazard, hazardParent, mitigationLogTypes, isIncludeControlsAndUserData, isIncludeActionsAndControlSeverityRestraints);
                                newHazard.BeginEdit();
                                // The code is the local label, a colon and the parent's code. Trim
                                // removes the trailing space when the parent code is empty.
                                // BeginEdit and EndEdit wrap the change as one edit.
                                newHazard.Code = $"{ReportListViewIds.FormMainMenuHandlers_LOCAL}: {parentHazard.Code}".Trim();
                                newHazard.EndEdit();

                                if (firstNewHazard == null) firstNewHazard = newHazard;
                            }
                        }

                        CommandManager.Inst.EndTransaction();

                        // Only a single selection moves the view to the new hazard. firstNewHazard
                        // stays null if the only parent was read-only, and then nothing is
                        // selected.
                        if (entityContext.IsSingleSelection && firstNewHazard != null)
                        {
                            AppCore.Instance.BringEntityToViewAndSelect(firstNewHazard);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each direction enables its menu item and toolbar button together. Entry [0] of each list
        /// names the tooltip target, and an empty entry falls back to the generic tooltip text.
        /// </summary>
        void UpdateNavigationButtons()
        {
            if (AppCore.Instance.ForwardList.Length > 0)
            {
                forwardMenuItem.Enabled = true;
                forwardButton.Enabled = true;

                string item = AppCore.Instance.ForwardList[0];
                if (item.Length > 0)
                    forwardButton.ToolTipText = string.Format(ReportListViewIds.FormMain_buttonTreeSelectionF_ForwardTo0Alt2, item);
                else
                    forwardButton.ToolTipText = ReportListViewIds.FormMain_buttonTreeSelectionF_ForwardAlt2;
            }
            else
            {
                forwardMenuItem.Enabled = false;
                forwardButton.Enabled = false;
                forwardButton.ToolTipText = ReportListViewIds.FormMain_buttonTreeSelectionF_ForwardAlt2;
            }

            if (AppCore.Instance.BackList.Length > 0)
            {
                backMenuItem.Enabled = true;
                backButton.Enabled = true;

                string item = AppCore.Instance.BackList[0];
                if (item.Length > 0)
                    backButton.ToolTipText = string.Format(ReportListViewIds.FormMain_buttonSelectionB_BackTo0Alt1, item);
                else
                    backButton.ToolTipText = ReportListViewIds.FormMain_buttonSelectionB_BackAlt1;
            }
            else
            {
                backMenuItem.Enabled = false;
                backButton.Enabled = false;
                backButton.ToolTipText = ReportListViewIds.FormMain_buttonSelectionB_BackAlt1;
            }
        }

        private void OnListViewExport(object sender, Tordaza.Windows.Forms.ClvEventArgs e)
        {
            // The report is built from whichever list view raised the export event and is scoped
            // to the open file.
            var frm = new ScrapBookSpreadsheetReport(Config.Inst.CurrentFile);
            frm.SourceListView = e.ClvListView;
            frm.GenerateReport();
        }

        #endregion Menu Events

        /// <summary>
        /// The early checks look only at the primary SelectedEntity. The loop then checks every
        /// selected entity for an owning Hazard or IncidentDiagram. With skipSelection true the
        /// views still switch to the found diagram, but the selection inside them is left as it
        /// was.
        /// </summary>
        private void UpdateDiagramSelection(EntitySelectionContext entityContext, bool skipSelection)
        {
            if (entityContext.IsEmptySelection) return;
            if (!IsDiagramEntity(entityContext.SelectedEntity.Entity)) return;

            Hazard hazard = null;
            IncidentDiagram incidentDiagram = null;

            foreach (var selectedEntity in entityContext.SelectedEntities)
            {
                // The loop stops only when both kinds have been found. Until then, a later
                // selection overwrites an earlier match, so with three hazards selected the last
                // one's owner is shown.
                if (hazard != null && incidentDiagram != null) break;

                //  Walk up to the owning Hazard or Incident Diagram
                Entity entity = selectedEntity.Entity;
                // The walk compares exact types and stops at a Hazard, at an IncidentDiagram, or
                // at null once the root is passed. Reaching null leaves both variables unchanged.
                while (entity != null && entity.GetType() != typeof(Hazard) && entity.GetType() != typeof(IncidentDiagram))
                {
                    entity = entity.Parent;
                }

                if (entity is Hazard) hazard = (Hazard)entity;
                // An incident diagram counts only when its methodology is licensed. Otherwise it
                // is ignored as if none had been found.
                if (entity is IncidentDiagram && ((IncidentDiagram)entity).IsMethodologyLicensed) incidentDiagram = (IncidentDiagram)entity;
            }

            // A hazard changes the bow-tie view only when the bow-tie feature flag is on.
            if (hazard != null && FeatureFlags.Options.IsBowTieEnabled)
            {
                BowTieDiagramView.Instance.CurrentHazard = hazard;
                if (!skipSelection) BowTieDiagramView.Instance.SelectEntity(entityContext);
                hazardView.ShowPanel(false);
            }

            if (incidentDiagram != null && FeatureFlags.Options.IsRuntime)
            {
                // Timeline diagrams go to the timeline control and panel. Every other methodology
                // goes to the incident diagram view. Both paths set the incident on the selection
                // panel in Mode0.
                if (incidentDiagram.MethodologyType == IncidentDiagram.MethodologyTypes.Timeline)
                {
                    TimelineDiagramControl.Instance.Diagram = incidentDiagram;
                    if (!skipSelection) TimelineDiagramControl.Instance.SelectEntity(entityContext);
                    DiagramSelectionPanel.Instance.SetIncident(incidentDiagram.Incident, IncidentPanelControl.PanelMode.Mode0);
                    timelineView.ShowPanel(false);
                }
                else
                {
                    IncidentDiagramEvents.Instance.Diagram = incidentDiagram;
                    if (!skipSelection) IncidentDiagramEvents.Instance.SelectEntity(entityContext);
                    DiagramSelectionPanel.Instance.SetIncident(incidentDiagram.Incident, IncidentPanelControl.PanelMode.Mode0);
                    diagramView.ShowPanel(false);
                }
            }
        }

        /// <summary>
        /// Returns false for null. A strict subclass of GraphableEntity counts at once; any other
        /// entity counts only if it is, or sits under, a Hazard or IncidentDiagram. For example, an
        /// entity whose parent chain reaches the root without meeting either type returns false.
        /// </summary>
        private bool IsDiagramEntity(Entity entity)
        {
            if (entity == null) return false;
            if (entity.GetType().IsSubclassOf(typeof(GraphableEntity))) return true;

            Entity owner = entity;
            while (owner != null && owner.GetType() != typeof(Hazard) && owner.GetType() != typeof(IncidentDiagram))
            {
                owner = owner.Parent;
            }

            if (owner is IncidentDiagram) return true;
            if (owner is Hazard) return true;
            return false;
        }
    }
}
