namespace ActionEnumeration {
    internal sealed partial class IncidentForm : System.Windows.Forms.Form {
        /// <summary>
        /// Builds the report chosen in pendingReportType, lets the user pick what it covers, then
        /// generates it. The selection dialog depends on the exact report type; each branch
        /// compares by type equality, so a subclass of a listed report does not match that report's
        /// branch. A type with no branch, or ThreatsAndConsequencesReport, goes straight to
        /// generation with nothing selected, because proceed starts as true. Only proceed decides
        /// whether GenerateReport runs, so a selection assigned after a cancel is never used by
        /// this method.
        /// </summary>
        private void ConfigureReport() {
            Tordaza.BowTieXP.Data.BowTieCaseFile caseFile = Tordaza.BowTieXP.Config.Inst.CurrentFile;
            bool proceed = true;
            // Every type that can appear in pendingReportType must derive from
            // BowTieReportSectionBase and have a public constructor that takes the case file as
            // its only argument. Otherwise Activator throws, or the cast fails, before any dialog
            // appears.
            BowTieReportSectionBase report =
                (BowTieReportSectionBase)System.Activator.CreateInstance(pendingReportType, new object[] { caseFile });
            // A server file is titled with its Server value. A local file is titled with its name
            // minus the extension, so a path ending in Unit7.xml gives Unit7. With no file name,
            // the untitled text is used.
            if(Tordaza.BowTieXP.Config.Inst.CurrentFile.IsBowTieServerFile) {
                report.CaseFileTitle = Tordaza.BowTieXP.Config.Inst.CurrentFile.Server;
            } else {
                report.CaseFileTitle = Tordaza.BowTieXP.Config.Inst.CurrentFileName == null ?
                        ReportListViewIds.FormReportListview_Untitled :
                        System.IO.Path.GetFileNameWithoutExtension(Tordaza.BowTieXP.Config.Inst.CurrentFileName);
            }
            // This report needs no selection, so it always proceeds.
            if(pendingReportType == typeof(ThreatsAndConsequencesReport)) {
                proceed = true;
            } else if(pendingReportType == typeof(ActionsOfPartyReport)) {
                // In the EntitySelectionDialog branches, the last argument is false where a single
                // SelectedEntity is read and true where GetEntities is read. Keep these paired
                // when adding a report.
                using(EntitySelectionDialog dialog = new EntitySelectionDialog(caseFile,
                        caseFile.ToTerm(ReportListViewIds.FormReportListview_SelectOneJobTitleS),
                        caseFile.ToTerm(ReportListViewIds.FormReportListview_ChooseTheJobTitleForThisReport),
                        typeof(Tordaza.BowTieXP.Data.JobTitle),
                        false,
                        false)) {
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    // Pressing OK with nothing picked does not generate, because a null selection
                    // keeps proceed false.
                    proceed = result == System.Windows.Forms.DialogResult.OK && dialog.SelectedEntity != null;
                    ((ActionsOfPartyReport)report).SelectedJobTitle = (Tordaza.BowTieXP.Data.JobTitle)dialog.SelectedEntity;
                }
            } else if(pendingReportType == typeof(JobTitleReport)) {
                using(EntitySelectionDialog dialog = new EntitySelectionDialog(caseFile,
                        caseFile.ToTerm(StringTable.GetResourceString(89387)),
                        caseFile.ToTerm(ReportListViewIds.FormReportListview_SelectOneOrMoreJobTitleM),
                        typeof(Tordaza.BowTieXP.Data.JobTitle),
                        false,
                        true)) {
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    // Although the job titles are read with GetEntities, proceeding still requires
                    // SelectedEntity to be non-null.
                    proceed = result == System.Windows.Forms.DialogResult.OK && dialog.SelectedEntity != null;
                    ((JobTitleReport)report).JobTitles = dialog.GetEntities<Tordaza.BowTieXP.Data.JobTitle>();
                }
            } else if(pendingReportType == typeof(BowTieCaseFileReport3)) {
                using(EntitySelectionDialog dialog = new EntitySelectionDialog(caseFile,
                        caseFile.ToTerm(StringTable.GetResourceString(33620)),
                        caseFile.ToTerm(ReportListViewIds.FormReportListview_SelectOneOrMore +
                                        StringTable.GetResourceString(89412)),
                        typeof(Tordaza.BowTieXP.Data.Question),
                        false,
                        true)) {
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    // The question list follows the same rule: OK and a non-null SelectedEntity,
                    // with the chosen questions taken from GetEntities.
                    proceed = result == System.Windows.Forms.DialogResult.OK && dialog.SelectedEntity != null;
                    ((BowTieCaseFileReport3)report).Questions = dialog.GetEntities<Tordaza.BowTieXP.Data.Question>();
                }
            } else if(pendingReportType == typeof(SingleResponsibleReport)) {
                using(EntitySelectionDialog dialog = new EntitySelectionDialog(caseFile,
                        caseFile.ToTerm(ReportListViewIds.FormReportListview_SelectOneJobTitleS),
                        caseFile.ToTerm(ReportListViewIds.FormReportListview_ChooseTheJobTitleForThisReport),
                        typeof(Tordaza.BowTieXP.Data.JobTitle),
                        false,
                        false)) {
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK && dialog.SelectedEntity != null;
                    ((SingleResponsibleReport)report).ResponsibleJobTitle = (Tordaza.BowTieXP.Data.JobTitle)dialog.SelectedEntity;
                }
            } else if(pendingReportType == typeof(ControlRegisterReport2)) {
                // The hazard-picker pattern is used by most branches. All hazards at any depth of
                // the group container are offered, grouped by BowTieGroup. Only OK counts, so an
                // empty selection still generates.
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.BowTieGroup>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((ControlRegisterReport2)report).SelectedHazards = dialog.GetEntities<Tordaza.BowTieXP.Data.Hazard>();
                }
            } else if(pendingReportType == typeof(ActivityListWithControlsReport)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.BowTieGroup>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((ActivityListWithControlsReport)report).SelectedHazards = dialog.GetEntities<Tordaza.BowTieXP.Data.Hazard>();
                }
            } else if(pendingReportType == typeof(BowTieControlsReport)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.BowTieGroup>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((BowTieControlsReport)report).SelectedHazards = dialog.GetEntities<Tordaza.BowTieXP.Data.Hazard>();
                }
            } else if(pendingReportType == typeof(ControlRegisterReport)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.BowTieGroup>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((ControlRegisterReport)report).SelectedHazards = dialog.GetEntities<Tordaza.BowTieXP.Data.Hazard>();
                }
            } else if(pendingReportType == typeof(ControlTypeReport)) {
                // Only the groups listed directly in BowTieGroups are offered as locations. When
                // there are none, the dialog is empty, and the null check keeps proceed false.
                Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity> locations =
                    new Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity>();
                foreach(Tordaza.BowTieXP.Data.BowTieGroup group in caseFile.BowTieGroupContainer.BowTieGroups) {
                    Tordaza.BowTieXP.Data.BowTieGroup location = group;
                    locations.Add(location);
                }
                using(EntitySelectionDialog dialog = new EntitySelectionDialog(caseFile, caseFile.ToTerm(ReportListViewIds.FormReportListview_SelectALocation),
                        caseFile.ToTerm(ReportListViewIds.FormReportListview_ChooseTheLocationForThisReport),
                        typeof(Tordaza.BowTieXP.Data.BowTieGroup), locations, false, false)) {
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    // OK with no location selected stops generation.
                    proceed = result == System.Windows.Forms.DialogResult.OK && dialog.SelectedEntity != null;
                    ((ControlTypeReport)report).Group = (Tordaza.BowTieXP.Data.BowTieGroup)dialog.SelectedEntity;
                }
            } else if(pendingReportType == typeof(HazardsReport)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.BowTieGroup>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((HazardsReport)report).SelectedHazards = dialog.GetEntities<Tordaza.BowTieXP.Data.Hazard>();
                }
            } else if(pendingReportType == typeof(BowTieDiagramReport)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.BowTieGroup>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((BowTieDiagramReport)report).SelectedHazards = dialog.GetEntities<Tordaza.BowTieXP.Data.Hazard>();
                }
            } else if(pendingReportType == typeof(HazardDiagramsReport)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.BowTieGroup>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((HazardDiagramsReport)report).SelectedHazards = dialog.GetEntities<Tordaza.BowTieXP.Data.Hazard>();
                }
            } else if(pendingReportType == typeof(CutOutDiagramReport)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.BowTieGroup>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    // Hazards are assigned only on OK, which leaves the report's Hazards untouched
                    // after a cancel.
                    if(proceed)
                        ((CutOutDiagramReport)report).Hazards = dialog.GetEntities<Tordaza.BowTieXP.Data.Hazard>();
                }
#if UNDECLARED_REPORTS
            // The report types of the branches under UNDECLARED_REPORTS (HazardOverviewReport, DiagramTemplateReport,
            // BscatReport, BscatOverviewReport, FillOutReport) are declared nowhere in this program, and
            // pendingReportType only holds reports found in the assembly: those branches are not built.
            } else if(pendingReportType == typeof(HazardOverviewReport)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.BowTieGroup>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((HazardOverviewReport)report).SelectedHazards = dialog.GetEntities<Tordaza.BowTieXP.Data.Hazard>();
                }
#endif
            } else if(pendingReportType == typeof(HazardWorksheetReport)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.BowTieGroup>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((HazardWorksheetReport)report).SelectedHazards = dialog.GetEntities<Tordaza.BowTieXP.Data.Hazard>();
                }
            } else if(pendingReportType == typeof(HazardReport)) {
                // Single-hazard reports require a selected hazard. OK with nothing picked does not
                // generate.
                using(EntitySelectionDialog dialog = new EntitySelectionDialog(caseFile,
                        caseFile.ToTerm(ReportListViewIds.FormReportListview_SelectOneHazard),
                        caseFile.ToTerm(ReportListViewIds.FormReportListview_ChooseTheHazardForThisReport),
                        typeof(Tordaza.BowTieXP.Data.Hazard),
                        false,
                        false)) {
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK && dialog.SelectedEntity != null;
                    ((HazardReport)report).SelectedHazard = (Tordaza.BowTieXP.Data.Hazard)dialog.SelectedEntity;
                }
            } else if(pendingReportType == typeof(EscalationFactorsByControlReport)) {
                // This dialog gets true as its first flag, and proceed needs only OK.
                // SelectedControlType can therefore reach the report as null.
                using(EntitySelectionDialog dialog = new EntitySelectionDialog(caseFile,
                        caseFile.ToTerm(ReportListViewIds.FormReportListview_SelectOneControlType),
                        caseFile.ToTerm(ReportListViewIds.FormReportListview_ChooseTheControlTypeForThisReport),
                        typeof(Tordaza.BowTieXP.Data.ControlType),
                        true,
                        false)) {
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((EscalationFactorsByControlReport)report).SelectedControlType = (Tordaza.BowTieXP.Data.ControlType)dialog.SelectedEntity;
                }
            } else if(pendingReportType == typeof(ActivitiesByResponsibleHazardReport)) {
                using(EntitySelectionDialog dialog = new EntitySelectionDialog(caseFile,
                        caseFile.ToTerm(ReportListViewIds.FormReportListview_SelectOneHazard),
                        caseFile.ToTerm(ReportListViewIds.FormReportListview_ChooseTheHazardForThisReport),
                        typeof(Tordaza.BowTieXP.Data.Hazard),
                        false,
                        false)) {
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK && dialog.SelectedEntity != null;
                    ((ActivitiesByResponsibleHazardReport)report).SelectedHazard = (Tordaza.BowTieXP.Data.Hazard)dialog.SelectedEntity;
                }
            } else if(pendingReportType == typeof(ResponsibleOverviewSpecificHazardReport)) {
                using(EntitySelectionDialog dialog = new EntitySelectionDialog(caseFile,
                        caseFile.ToTerm(ReportListViewIds.FormReportListview_SelectOneHazard),
                        caseFile.ToTerm(ReportListViewIds.FormReportListview_ChooseTheHazardForThisReport),
                        typeof(Tordaza.BowTieXP.Data.Hazard),
                        false,
                        false)) {
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK && dialog.SelectedEntity != null;
                    ((ResponsibleOverviewSpecificHazardReport)report).SelectedHazard = (Tordaza.BowTieXP.Data.Hazard)dialog.SelectedEntity;
                }
            } else if(pendingReportType == typeof(ActivitiesByResponsibleHazardAltReport)) {
                using(EntitySelectionDialog dialog = new EntitySelectionDialog(caseFile,
                        caseFile.ToTerm(ReportListViewIds.FormReportListview_SelectOneHazard),
                        caseFile.ToTerm(ReportListViewIds.FormReportListview_ChooseTheHazardForThisReport),
                        typeof(Tordaza.BowTieXP.Data.Hazard),
                        false,
                        false)) {
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK && dialog.SelectedEntity != null;
                    ((ActivitiesByResponsibleHazardAltReport)report).SelectedHazard = (Tordaza.BowTieXP.Data.Hazard)dialog.SelectedEntity;
                }
            } else if(pendingReportType == typeof(OperationCompetenciesReport)) {
                // Operation-based reports follow the same single-selection rule: OK and a non-null
                // operation.
                using(EntitySelectionDialog dialog = new EntitySelectionDialog(caseFile,
                        caseFile.ToTerm(ReportListViewIds.FormReportListview_SelectOneOperation),
                        caseFile.ToTerm(ReportListViewIds.FormReportListview_ChooseTheOperationForThisReport),
                        typeof(Tordaza.BowTieXP.Data.Operation),
                        false,
                        false)) {
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK && dialog.SelectedEntity != null;
                    ((OperationCompetenciesReport)report).Operation = (Tordaza.BowTieXP.Data.Operation)dialog.SelectedEntity;
                }
            } else if(pendingReportType == typeof(ActivitiesByResponsibleReport)) {
                using(EntitySelectionDialog dialog = new EntitySelectionDialog(caseFile,
                        caseFile.ToTerm(ReportListViewIds.FormReportListview_SelectOneOperation),
                        caseFile.ToTerm(ReportListViewIds.FormReportListview_ChooseTheOperationForThisReport),
                        typeof(Tordaza.BowTieXP.Data.Operation),
                        false,
                        false)) {
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK && dialog.SelectedEntity != null;
                    ((ActivitiesByResponsibleReport)report).SelectedOperation = (Tordaza.BowTieXP.Data.Operation)dialog.SelectedEntity;
                }
            } else if(pendingReportType == typeof(ActivitiesByResponsibleReport2)) {
                using(EntitySelectionDialog dialog = new EntitySelectionDialog(caseFile,
                        caseFile.ToTerm(ReportListViewIds.FormReportListview_SelectOneOperation),
                        caseFile.ToTerm(ReportListViewIds.FormReportListview_ChooseTheOperationForThisReport),
                        typeof(Tordaza.BowTieXP.Data.Operation),
                        false,
                        false)) {
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK && dialog.SelectedEntity != null;
                    ((ActivitiesByResponsibleReport2)report).CurrentOperation = (Tordaza.BowTieXP.Data.Operation)dialog.SelectedEntity;
                }
            } else if(pendingReportType == typeof(RiskAssessmentReport3)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.BowTieGroup>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((RiskAssessmentReport3)report).SelectedHazards = dialog.GetEntities<Tordaza.BowTieXP.Data.Hazard>();
                }
            } else if(pendingReportType == typeof(RiskAssessmentReport)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.BowTieGroup>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((RiskAssessmentReport)report).SelectedHazards = dialog.GetEntities<Tordaza.BowTieXP.Data.Hazard>();
                }
            } else if(pendingReportType == typeof(RiskAssessmentReport2)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.BowTieGroup>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((RiskAssessmentReport2)report).SelectedHazards = dialog.GetEntities<Tordaza.BowTieXP.Data.Hazard>();
                }
            } else if(pendingReportType == typeof(FlatControlRegisterReport)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray();
                    // This branch, like several others, passes the report instance to Initialize
                    // as a third argument. Keep that argument when merging these branches with the
                    // plain two-argument ones.
                    form.Setup<Tordaza.BowTieXP.Data.BowTieGroup>(file, entities, report);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((FlatControlRegisterReport)report).SelectedHazards = dialog.GetEntities<Tordaza.BowTieXP.Data.Hazard>();
                }
            } else if(pendingReportType == typeof(FlatHazardRegisterReport)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.BowTieGroup>(file, entities, report);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((FlatHazardRegisterReport)report).SelectedHazards = dialog.GetEntities<Tordaza.BowTieXP.Data.Hazard>();
                }
            } else if(pendingReportType == typeof(AggregatedConsequencesReport)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.BowTieGroup>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((AggregatedConsequencesReport)report).SelectedHazards = dialog.GetEntities<Tordaza.BowTieXP.Data.Hazard>();
                }
            } else if(pendingReportType == typeof(HazardActionReport)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.BowTieGroup>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((HazardActionReport)report).SelectedHazards = dialog.GetEntities<Tordaza.BowTieXP.Data.Hazard>();
                }
            } else if(pendingReportType == typeof(BowTieControlsExcelReport)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.BowTieGroup>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((BowTieControlsExcelReport)report).SelectedHazards = dialog.GetEntities<Tordaza.BowTieXP.Data.Hazard>();
                }
            } else if(pendingReportType == typeof(TopEventRiskAssessmentReport)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.BowTieGroup>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((TopEventRiskAssessmentReport)report).SelectedHazards = dialog.GetEntities<Tordaza.BowTieXP.Data.Hazard>();
                }
            } else if(pendingReportType == typeof(EscalationFactorsWithoutControlsReport)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.BowTieGroup>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((EscalationFactorsWithoutControlsReport)report).SelectedHazards = dialog.GetEntities<Tordaza.BowTieXP.Data.Hazard>();
                }
            } else if(pendingReportType == typeof(HazardRegisterReport4)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.BowTieGroup>(file, entities, report);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((HazardRegisterReport4)report).SelectedHazards = dialog.GetEntities<Tordaza.BowTieXP.Data.Hazard>();
                }
            } else if(pendingReportType == typeof(BowTieReportForm)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.BowTieGroup>(file, entities, report);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((BowTieReportForm)report).SelectedHazards = dialog.GetEntities<Tordaza.BowTieXP.Data.Hazard>();
                }
            } else if(pendingReportType == typeof(HazardCentricReport)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.BowTieGroup>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((HazardCentricReport)report).SelectedHazards = dialog.GetEntities<Tordaza.BowTieXP.Data.Hazard>();
                }
            } else if(pendingReportType == typeof(BowTieCaseReport)) {
                // The candidates start from all incidents in the file, with this report's
                // RequiredLicenses passed along. Each incident branch then narrows them with its
                // own DelegateCache predicate, so changing the predicate changes which diagrams
                // the user can pick.
                System.Collections.Generic.List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram> diagrams =
                    GetIncidentDiagrams(caseFile.Incidents.Incidents, report.RequiredLicenses);
                System.Collections.Generic.List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram> filtered =
                    System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(diagrams, DelegateCache.Instance.IsBarrierBased));
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = filtered.ToArray();
                    // The entities are incident diagrams, but the form is typed on Incident, which
                    // is the type used to group them in the picker.
                    form.Setup<Tordaza.BowTieXP.Data.Incidents.Incident>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((BowTieCaseReport)report).SelectedIncidentDiagrams =
                        dialog.GetEntities<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram>();
                }
            } else if(pendingReportType == typeof(IncidentDiagramReport)) {
                System.Collections.Generic.List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram> diagrams =
                    GetIncidentDiagrams(caseFile.Incidents.Incidents, report.RequiredLicenses);
                System.Collections.Generic.List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram> filtered =
                    System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(diagrams, DelegateCache.Instance.IsBarrierBasedAndCompleted));
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = filtered.ToArray();
                    // This incident branch also passes the report instance to the form.
                    form.Setup<Tordaza.BowTieXP.Data.Incidents.Incident>(file, entities, report);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((IncidentDiagramReport)report).IncidentDiagrams =
                        dialog.GetEntities<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram>();
                }
            } else if(pendingReportType == typeof(RcaFailureStateReport)) {
                System.Collections.Generic.List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram> diagrams =
                    GetIncidentDiagrams(caseFile.Incidents.Incidents, report.RequiredLicenses);
                System.Collections.Generic.List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram> filtered =
                    System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(diagrams, DelegateCache.Instance.IsCompleted));
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = filtered.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.Incidents.Incident>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((RcaFailureStateReport)report).IncidentDiagrams =
                        dialog.GetEntities<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram>();
                }
            } else if(pendingReportType == typeof(RcaCategoryCountReport)) {
                System.Collections.Generic.List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram> diagrams =
                    GetIncidentDiagrams(caseFile.Incidents.Incidents, report.RequiredLicenses);
                System.Collections.Generic.List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram> filtered =
                    System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(diagrams, DelegateCache.Instance.IsCompleted));
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = filtered.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.Incidents.Incident>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((RcaCategoryCountReport)report).IncidentDiagrams =
                        dialog.GetEntities<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram>();
                }
            } else if(pendingReportType == typeof(TripodReport2)) {
                System.Collections.Generic.List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram> diagrams =
                    GetIncidentDiagrams(caseFile.Incidents.Incidents, report.RequiredLicenses);
                System.Collections.Generic.List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram> filtered =
                    System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(diagrams, DelegateCache.Instance.IsTripodMethodology));
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = filtered.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.Incidents.Incident>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((TripodReport2)report).SelectedIncidentDiagrams =
                        dialog.GetEntities<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram>();
                }
            } else if(pendingReportType == typeof(TripodReport)) {
                System.Collections.Generic.List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram> diagrams =
                    GetIncidentDiagrams(caseFile.Incidents.Incidents, report.RequiredLicenses);
                System.Collections.Generic.List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram> filtered =
                    System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(diagrams, DelegateCache.Instance.IsTripodMethodology));
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = filtered.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.Incidents.Incident>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((TripodReport)report).TripodDiagrams =
                        dialog.GetEntities<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram>();
                }
            } else if(pendingReportType == typeof(TripodIncidentReport)) {
                System.Collections.Generic.List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram> diagrams =
                    GetIncidentDiagrams(caseFile.Incidents.Incidents, report.RequiredLicenses);
                System.Collections.Generic.List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram> filtered =
                    System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(diagrams, DelegateCache.Instance.IsTripodMethodology));
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = filtered.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.Incidents.Incident>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((TripodIncidentReport)report).TripodDiagrams =
                        dialog.GetEntities<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram>();
                }
            } else if(pendingReportType == typeof(RcaReport)) {
                System.Collections.Generic.List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram> diagrams =
                    GetIncidentDiagrams(caseFile.Incidents.Incidents, report.RequiredLicenses);
                System.Collections.Generic.List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram> filtered =
                    System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(diagrams, DelegateCache.Instance.IsRcaMethodology));
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = filtered.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.Incidents.Incident>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((RcaReport)report).RcaDiagrams =
                        dialog.GetEntities<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram>();
                }
#if UNDECLARED_REPORTS
            } else if(pendingReportType == typeof(DiagramTemplateReport)) {
                // The template dialog is a shared instance. It is prepared for this report type
                // before anything is shown, and it is not created or disposed here.
                TemplateOptionsDialog.Instance.PrepareFor<DiagramTemplateReport>();
                DiagramTemplateReport templateReport = (DiagramTemplateReport)report;
                // The diagram filter is the one active at this moment, before the user makes any
                // choice, so it is set even if the report is later cancelled.
                templateReport.DiagramFilter = FilterRegistry.Instance.CurrentFilter;
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.BowTieGroup>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    // Hazards are assigned only on OK, so a cancel does not overwrite the report's
                    // SelectedHazards.
                    if(proceed)
                        templateReport.SelectedHazards = dialog.GetEntities<Tordaza.BowTieXP.Data.Hazard>();
                }
                // The template choice is asked only after hazards were accepted. Cancelling either
                // dialog leaves proceed false and skips generation.
                if(proceed) {
                    System.Windows.Forms.DialogResult templateResult = TemplateOptionsDialog.Instance.ShowDialog(this);
                    proceed = templateResult == System.Windows.Forms.DialogResult.OK;
                }
                if(proceed) {
                    templateReport.UseBuiltinTemplate = TemplateOptionsDialog.Instance.UseBuiltinTemplate;
                    // TemplatePath is read only for a custom template. With the builtin template,
                    // TemplatePath keeps whatever value the report already had.
                    if(!templateReport.UseBuiltinTemplate)
                        templateReport.TemplatePath = TemplateOptionsDialog.Instance.TemplatePath;
                }
#endif
            } else if(pendingReportType == typeof(IncidentTimelineReport)) {
                System.Collections.Generic.List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram> diagrams =
                    GetIncidentDiagrams(caseFile.Incidents.Incidents, report.RequiredLicenses);
                System.Collections.Generic.List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram> filtered =
                    System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(diagrams, DelegateCache.Instance.IsTimelineMethodology));
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = filtered.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.Incidents.Incident>(file, entities);
                    // Timeline reports proceed on OK alone, even with an empty selection.
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((IncidentTimelineReport)report).SelectedIncidentDiagrams =
                        dialog.GetEntities<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram>();
                }
            } else if(pendingReportType == typeof(IncidentTimelineReport2)) {
                System.Collections.Generic.List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram> diagrams =
                    GetIncidentDiagrams(caseFile.Incidents.Incidents, report.RequiredLicenses);
                System.Collections.Generic.List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram> filtered =
                    System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(diagrams, DelegateCache.Instance.IsTimelineMethodology));
                using(EntitySelectionDialog dialog = new EntitySelectionDialog(caseFile,
                        caseFile.ToTerm(ReportListViewIds.Formreportlistview_SelectTheDiagramForThisReport),
                        caseFile.ToTerm(ReportListViewIds.Formreportlistview_SelectTheDiagramForThisReport),
                        typeof(Tordaza.BowTieXP.Data.Incidents.IncidentDiagram),
                        ToEntityList<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram>(filtered),
                        false,
                        false)) {
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    // OK alone is enough to continue, and no selection is required. The 'as' cast
                    // leaves IncidentDiagram null when nothing, or a non-diagram, was selected.
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    if(proceed) {
                        ((IncidentTimelineReport2)report).IncidentDiagram =
                            dialog.SelectedEntity as Tordaza.BowTieXP.Data.Incidents.IncidentDiagram;
                        using(ChoiceDialog choice = new ChoiceDialog()) {
                            // The choice dialog is seeded from the static IncidentTimelineReport2
                            // settings. Its results are written back only on OK, so they persist
                            // for every later run of this report in the process.
                            choice.Limit = IncidentTimelineReport2.TimeLineColumnsPerPage;
                            choice.SelectFirstOption = IncidentTimelineReport2.Landscape;
                            System.Windows.Forms.DialogResult choiceResult = choice.ShowDialog(this);
                            // Cancelling the layout choice stops generation, but the diagram has
                            // already been assigned to the report.
                            proceed = choiceResult == System.Windows.Forms.DialogResult.OK;
                            if(proceed) {
                                IncidentTimelineReport2.TimeLineColumnsPerPage = choice.Limit;
                                IncidentTimelineReport2.Landscape = choice.SelectFirstOption;
                            }
                        }
                    }
                }
            } else if(pendingReportType == typeof(TimelineReport)) {
                System.Collections.Generic.List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram> diagrams =
                    GetIncidentDiagrams(caseFile.Incidents.Incidents, report.RequiredLicenses);
                System.Collections.Generic.List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram> filtered =
                    System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(diagrams, DelegateCache.Instance.IsTimelineMethodology));
                using(EntitySelectionDialog dialog = new EntitySelectionDialog(caseFile,
                        caseFile.ToTerm(ReportListViewIds.Formreportlistview_SelectTheDiagramForThisReport),
                        caseFile.ToTerm(ReportListViewIds.Formreportlistview_SelectTheDiagramForThisReport),
                        typeof(Tordaza.BowTieXP.Data.Incidents.IncidentDiagram),
                        ToEntityList<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram>(filtered),
                        false,
                        false)) {
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    // OK with no selection still proceeds, and Incident is then null because of
                    // the 'as' cast.
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((TimelineReport)report).Incident =
                        dialog.SelectedEntity as Tordaza.BowTieXP.Data.Incidents.IncidentDiagram;
                }
#if UNDECLARED_REPORTS
            } else if(pendingReportType == typeof(BscatReport) ||
                    pendingReportType == typeof(BscatOverviewReport)) {
                // BscatReport and BscatOverviewReport share this branch. The report is therefore
                // reached through IReportLinkage, which both types must implement or the cast
                // throws.
                System.Collections.Generic.List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram> diagrams =
                    GetIncidentDiagrams(caseFile.Incidents.Incidents, report.RequiredLicenses);
                // Unlike the other incident branches, no predicate narrows this list. Every
                // diagram returned by GetIncidentDiagrams is offered.
                using(EntitySelectionDialog dialog = new EntitySelectionDialog(caseFile,
                        caseFile.ToTerm(ReportListViewIds.FormReportListview_SelectOneOreMoreBscatIncidentDiagramM),
                        caseFile.ToTerm(ReportListViewIds.FormReportListview_SelectTheBscatIncidentDiagramMForThisReport),
                        typeof(Tordaza.BowTieXP.Data.Incidents.IncidentDiagram),
                        ToEntityList<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram>(diagrams),
                        false,
                        true)) {
                    // OK is enough to generate, and an empty multi-selection still proceeds.
                    proceed = dialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK;
                    ((IReportLinkage)report).SelectedIncidentDiagrams =
                        dialog.GetEntities<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram>();
                }
#endif
            } else if(pendingReportType == typeof(ControlSheetReport)) {
                using(ChooseEntitiesForm dialog = new ChooseEntitiesForm()) {
                    dialog.SetCaseFile(caseFile);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    bool accepted = result == System.Windows.Forms.DialogResult.OK;
                    // controls stays null when the dialog is not accepted, and that null is what
                    // gets assigned to the report.
                    System.Collections.Generic.List<Tordaza.BowTieXP.Data.BowTieControl> controls = null;
                    if(accepted) {
                        controls = dialog.GetSelectedControls();
                        // More than ten selected controls triggers a Yes/No confirmation before
                        // continuing. For example, 11 controls prompt the user and 10 do not. Yes
                        // is the default button. Answering No stops generation, and the controls
                        // are still assigned.
                        if(controls.Count > 10) {
                            // accepted is cleared first so that only an explicit Yes lets the
                            // report continue.
                            accepted = false;
                            string warning = ReportListViewIds.FormReportListview_PleaseBeAwareThatThisReportMayContainManyGraphics;
                            System.Windows.Forms.DialogResult answer = System.Windows.Forms.MessageBox.Show(warning,
                                ReportListViewIds.FormReportListview_Reports,
                                System.Windows.Forms.MessageBoxButtons.YesNo,
                                System.Windows.Forms.MessageBoxIcon.Question,
                                System.Windows.Forms.MessageBoxDefaultButton.Button1);
                            accepted = answer == System.Windows.Forms.DialogResult.Yes;
                        }
                    }
                    proceed = accepted;
                    ((ControlSheetReport)report).Controls = controls;
                }
            } else if(pendingReportType == typeof(QuestionnaireWorkbookWriter)) {
                // The first flag is true here as well, and the same text serves as both title and
                // prompt.
                using(EntitySelectionDialog dialog = new EntitySelectionDialog(caseFile,
                        caseFile.ToTerm(ReportListViewIds.FormReportListView_SelectQuestionnaireSForThisReport),
                        caseFile.ToTerm(ReportListViewIds.FormReportListView_SelectQuestionnaireSForThisReport),
                        typeof(Tordaza.BowTieXP.Data.Questionnaire),
                        true,
                        true)) {
                    // This writer's flow needs two accepted dialogs, so proceed starts as false
                    // here. It becomes true only at the end of the options dialog's OK path.
                    // Cancelling either dialog stops generation, but Questionnaires may already
                    // have been set.
                    proceed = false;
                    QuestionnaireWorkbookWriter writer = (QuestionnaireWorkbookWriter)report;
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    if(result == System.Windows.Forms.DialogResult.OK) {
                        System.Collections.Generic.List<Tordaza.BowTieXP.Data.Questionnaire> questionnaires =
                            dialog.GetEntities<Tordaza.BowTieXP.Data.Questionnaire>();
                        writer.Questionnaires = questionnaires;
                        using(QuestionnaireForm options = new QuestionnaireForm()) {
                            // The options form receives the questionnaires only when the selection
                            // is non-null, so a null result keeps the form's own default.
                            if(questionnaires != null)
                                options.Questionnaires = questionnaires;
                            System.Windows.Forms.DialogResult optionsResult = options.ShowDialog(this);
                            if(optionsResult == System.Windows.Forms.DialogResult.OK) {
                                // ShowCriteriaField is taken from ShowQuestions and
                                // ShowBowTieContext from ShowCriteria. CaseFileDocxReport2 below
                                // uses the same mapping, so change both together.
                                writer.ShowCriteriaField = options.ShowQuestions;
                                writer.ShowBowTieContext = options.ShowCriteria;
                                if(options.ShowCriteria) {
                                    System.Collections.Generic.List<Tordaza.BowTieXP.Data.Hazard> hazards =
                                        System.Linq.Enumerable.ToList(options.SelectedHazards);
                                    // Hazards is set only when at least one hazard was picked. An
                                    // empty pick leaves the writer's existing Hazards value as it
                                    // was.
                                    if(System.Linq.Enumerable.Any(hazards))
                                        writer.Hazards = hazards;
                                }
                                proceed = true;
                            }
                        }
                    }
                }
            } else if(pendingReportType == typeof(DocxCaseFileReport)) {
                    string prompt = caseFile.ToTerm(ReportListViewIds.FormReportListview_SelectOneOrMoreObjectiveMForThisReport);
                    // The candidates are every Objective found in the file's compliance
                    // frameworks, at any depth that GetAllContainedOfType covers.
                    System.Collections.Generic.IEnumerable<Tordaza.BowTieXP.Data.Objective> objectives =
                        caseFile.ComplianceFrameworks.GetAllContainedOfType<Tordaza.BowTieXP.Data.Objective>();
                using(EntitySelectionDialog dialog = new EntitySelectionDialog(caseFile, prompt, prompt,
                        typeof(Tordaza.BowTieXP.Data.Objective),
                        ToEntityList(objectives),
                        false,
                        true)) {
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    // At least one objective must be selected. Pressing OK with an empty list does
                    // not generate.
                    proceed = result == System.Windows.Forms.DialogResult.OK &&
                              System.Linq.Enumerable.Any(dialog.Entities);
                    ((DocxCaseFileReport)report).SelectedObjectives =
                        dialog.GetEntities<Tordaza.BowTieXP.Data.Objective>();
                }
            } else if(pendingReportType == typeof(CaseFileReport)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.BowTieGroup>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((CaseFileReport)report).Hazards = dialog.GetEntities<Tordaza.BowTieXP.Data.Hazard>();
                }
            } else if(pendingReportType == typeof(RegisterSpreadsheetReport)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.BowTieGroup>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((RegisterSpreadsheetReport)report).SelectedHazards = dialog.GetEntities<Tordaza.BowTieXP.Data.Hazard>();
                }
            } else if(pendingReportType == typeof(CaseFileDocxReport2)) {
                // Audit fill-outs are offered, grouped by Questionnaire, unlike the hazard pickers
                // that group by BowTieGroup.
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    // Every fill-out in the audits, at any depth, is offered to the user.
                    entities = caseFile.Audits.AllRecursiveFillOuts;
                    form.Setup<Tordaza.BowTieXP.Data.Questionnaire>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = false;
                    if(result == System.Windows.Forms.DialogResult.OK) {
                        // The same two-dialog chain as the questionnaire writer. proceed is forced
                        // to false after the first dialog closes and becomes true only when the
                        // options dialog also returns OK. If the first dialog is not OK, proceed
                        // stays false.
                        CaseFileDocxReport2 docxReport = (CaseFileDocxReport2)report;
                        docxReport.SelectedFillOuts = dialog.GetEntities<Tordaza.BowTieXP.Data.FillOut>();
                        using(QuestionnaireForm options = new QuestionnaireForm()) {
                            if(docxReport.SelectedFillOuts != null)
                                options.FillOuts = docxReport.SelectedFillOuts;
                            System.Windows.Forms.DialogResult optionsResult = options.ShowDialog(this);
                            if(optionsResult == System.Windows.Forms.DialogResult.OK) {
                                docxReport.ShowCriteriaField = options.ShowQuestions;
                                docxReport.ShowBowTieContext = options.ShowCriteria;
                                if(options.ShowCriteria) {
                                    System.Collections.Generic.List<Tordaza.BowTieXP.Data.Hazard> hazards =
                                        System.Linq.Enumerable.ToList(options.SelectedHazards);
                                    // An empty hazard pick leaves docxReport.Hazards unchanged
                                    // rather than setting an empty list.
                                    if(System.Linq.Enumerable.Any(hazards))
                                        docxReport.Hazards = hazards;
                                }
                                proceed = true;
                            }
                        }
                    }
                }
            } else if(pendingReportType == typeof(QuestionnaireResultsReport)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.Audits.AllRecursiveFillOuts;
                    form.Setup<Tordaza.BowTieXP.Data.Questionnaire>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    if(proceed) {
                        QuestionnaireResultsReport resultsReport = (QuestionnaireResultsReport)report;
                        // Questionnaires are read with GetAllEntities and fill-outs with
                        // GetEntities. Both are assigned only on OK.
                        resultsReport.SelectedQuestionnaires = dialog.GetAllEntities<Tordaza.BowTieXP.Data.Questionnaire>();
                        resultsReport.SelectedFillOuts = dialog.GetEntities<Tordaza.BowTieXP.Data.FillOut>();
                    }
                }
            } else if(pendingReportType == typeof(QuestionnaireWorkbookReport)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.Audits.AllRecursiveFillOuts;
                    form.Setup<Tordaza.BowTieXP.Data.Questionnaire>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    if(proceed) {
                        QuestionnaireWorkbookReport workbookReport = (QuestionnaireWorkbookReport)report;
                        workbookReport.SelectedQuestionnaires = dialog.GetAllEntities<Tordaza.BowTieXP.Data.Questionnaire>();
                        workbookReport.SelectedFillOuts = dialog.GetEntities<Tordaza.BowTieXP.Data.FillOut>();
                    }
                }
#if UNDECLARED_REPORTS
            } else if(pendingReportType == typeof(FillOutReport)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.Audits.AllRecursiveFillOuts;
                    form.Setup<Tordaza.BowTieXP.Data.Questionnaire>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    // Fill-outs are assigned whatever the result, but generation still requires
                    // OK.
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((FillOutReport)report).FillOuts = dialog.GetEntities<Tordaza.BowTieXP.Data.FillOut>();
                }
#endif
            } else if(pendingReportType == typeof(QuestionnaireFollowUpReport)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.Audits.AllRecursiveFillOuts;
                    form.Setup<Tordaza.BowTieXP.Data.Questionnaire>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    if(proceed) {
                        QuestionnaireFollowUpReport followUpReport = (QuestionnaireFollowUpReport)report;
                        followUpReport.Questionnaires = dialog.GetAllEntities<Tordaza.BowTieXP.Data.Questionnaire>();
                        followUpReport.FillOuts = dialog.GetEntities<Tordaza.BowTieXP.Data.FillOut>();
                    }
                }
            } else if(pendingReportType == typeof(HazardRegisterReport)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.BowTieGroup>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((HazardRegisterReport)report).SelectedHazards = dialog.GetEntities<Tordaza.BowTieXP.Data.Hazard>();
                }
            } else if(pendingReportType == typeof(HazardActionReport2)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.BowTieGroup>(file, entities, report);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((HazardActionReport2)report).SelectedHazards = dialog.GetEntities<Tordaza.BowTieXP.Data.Hazard>();
                }
            } else if(pendingReportType == typeof(BowTieGroupFilter)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.BowTieGroup>(file, entities, report);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((BowTieGroupFilter)report).SelectedHazards = dialog.GetEntities<Tordaza.BowTieXP.Data.Hazard>();
                }
            } else if(pendingReportType == typeof(HazardJobTitleReport)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.BowTieGroup>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((HazardJobTitleReport)report).HazardList = dialog.GetEntities<Tordaza.BowTieXP.Data.Hazard>();
                }
            } else if(pendingReportType == typeof(HazardRegisterReport2)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    entities = caseFile.BowTieGroupContainer.AllRecursiveHazards.ToArray();
                    form.Setup<Tordaza.BowTieXP.Data.BowTieGroup>(file, entities);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((HazardRegisterReport2)report).SelectedHazards = dialog.GetEntities<Tordaza.BowTieXP.Data.Hazard>();
                }
            } else if(pendingReportType == typeof(ResponsibleActivitiesReport)) {
                using(ChooseGroupedEntitiesForm dialog = new ChooseGroupedEntitiesForm()) {
                    ChooseGroupedEntitiesForm form = dialog;
                    Tordaza.BowTieXP.Data.BowTieCaseFile file = caseFile;
                    Tordaza.BowTieXP.Data.Entity[] entities;
                    // Every JobTitle in the file's job-title container is offered and grouped by
                    // JobTitle. The report is also passed to the form.
                    entities = System.Linq.Enumerable.ToArray(caseFile.JobTitles.GetAllContainedOfType<Tordaza.BowTieXP.Data.JobTitle>());
                    // Passing the report here matches the other three-argument Initialize calls.
                    form.Setup<Tordaza.BowTieXP.Data.JobTitle>(file, entities, report);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((ResponsibleActivitiesReport)report).SelectedJobTitles = dialog.GetEntities<Tordaza.BowTieXP.Data.JobTitle>();
                }
            } else if(pendingReportType == typeof(ClassicLopaReport)) {
                // The case file must be loaded into the dialog before it is shown, because the
                // scenarios are read from the dialog afterwards.
                using(CaseFileDialog dialog = new CaseFileDialog()) {
                    dialog.LoadCaseFile(caseFile);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    // OK alone continues. The scenarios are read from the dialog whatever the
                    // result.
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((ClassicLopaReport)report).ScenariosByHazard = dialog.GetHazardScenarios();
                }
            } else if(pendingReportType == typeof(LopaCaseReport)) {
                using(CaseFileDialog dialog = new CaseFileDialog()) {
                    dialog.LoadCaseFile(caseFile);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((LopaCaseReport)report).ScenariosByHazard = dialog.GetHazardScenarios();
                }
            } else if(pendingReportType == typeof(LopaExcelReport)) {
                using(CaseFileDialog dialog = new CaseFileDialog()) {
                    dialog.LoadCaseFile(caseFile);
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
                    proceed = result == System.Windows.Forms.DialogResult.OK;
                    ((LopaExcelReport)report).HazardScenarios = dialog.GetHazardScenarios();
                }
            }
            // The owner is repainted after the dialogs close, whether the user went ahead or
            // cancelled.
            if(Owner != null)
                Owner.Refresh();
            if(proceed) {
                // The usage event is recorded before generation starts, so a report that then
                // fails is still counted.
                Analytics.Instance.TrackEvent(StringTable.GetResourceString(32587), report.ReportName);
                // The previous cursor is saved here so it can be restored after generation.
                System.Windows.Forms.Cursor previousCursor = System.Windows.Forms.Cursor.Current;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                // The resolver is disposed when the using block exits, both after a normal
                // generation and after the rethrow in the catch.
                using(Tordaza.BowTieXP.Reporting.LinkResolverContainer resolver =
                          new Tordaza.BowTieXP.Reporting.LinkResolverContainer(this)) {
                    try {
                        report.GenerateReport(resolver);
                    } catch(System.Exception exception) {
                        // Only ReportTemplateBase failures are caught and shown to the user. Any
                        // other report's exception is rethrown to the caller, and the cursor line
                        // after this block is then not reached.
                        if(report is ReportTemplateBase) {
                            System.Windows.Forms.MessageBox.Show(this,
                                exception.Message,
                                ReportListViewIds.Error,
                                System.Windows.Forms.MessageBoxButtons.OK,
                                System.Windows.Forms.MessageBoxIcon.Hand,
                                System.Windows.Forms.MessageBoxDefaultButton.Button1);
                        } else
                            throw;
                    }
                }
                System.Windows.Forms.Cursor.Current = previousCursor;
                // Both truncation flags are static and shared by every report, so they are cleared
                // right after the check. That way the next run starts clean, and a warning that
                // isLoading suppresses does not carry over. They are cleared even when no message
                // is shown.
                if(Ralnono.OpenXml.Docx.DocxHelper.ContentTruncatedFlag || Ralnono.XL.XLHelper.ContentTruncatedFlag) {
                    Ralnono.OpenXml.Docx.DocxHelper.ContentTruncatedFlag = false;
                    Ralnono.XL.XLHelper.ContentTruncatedFlag = false;
                    // isLoading gates the warning. Once it is true, truncations are cleared
                    // silently.
                    if(!isLoading) {
                        System.Windows.Forms.MessageBox.Show(this,
                            ReportListViewIds.FormReportListview_SomeContentInTheReportMayHaveBeenTruncated,
                            ReportListViewIds.FormConnect_Warning,
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Asterisk,
                            System.Windows.Forms.MessageBoxDefaultButton.Button1);
                        // Once the warning has been shown, isLoading stays true for this form, so
                        // later truncations clear the flags without another message box. This is
                        // what limits the truncation warning to one per form instance.
                        isLoading = true;
                    }
                }
            }
        }
    }
}
