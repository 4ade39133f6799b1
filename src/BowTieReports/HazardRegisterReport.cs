/*
 * Builds an Excel register of the controls on chosen hazards. The layout is a yellow header row,
 * then for each hazard an orange title row followed by one white row per control on each of its
 * threats and consequences. GenerateReport calls CreateReport, which walks bow tie groups in case
 * file order and passes each selected hazard down through WriteHazard, WriteEntity, WriteControls
 * and WriteControl. WriteControl goes on into the control's escalation factors and back into
 * WriteControls, so nested controls are written directly after their parent's rows. Every writer
 * shares one XLHelper, whose running cell moves down as rows are written, and the columnWidths
 * array shapes every row.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using Tordaza.BowTieXP.Data;
using Ralnono.XL;
using Ralnono.Reporting;
using SpreadsheetGear;

namespace BowTieReports {
    public sealed class HazardRegisterReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria {
        /// <summary>
        /// Null or empty means every hazard; CreateReport then replaces it with the full list, and
        /// that list stays set for later runs of the same instance.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        List<Hazard> selectedHazards = null;

        /// <summary>
        /// Chains to the public constructor with an empty case file, so the instance always has a
        /// case file behind it.
        /// </summary>
        private HazardRegisterReport() : this(BowTieReportSectionBase.CreateEmptyCaseFile()) { }
        /// <summary>
        /// Six widths, one per column: code, title, threat or consequence text, control code,
        /// control name, and linked item. Every row builder fills cells 0 to 5 of an array shaped
        /// by these widths.
        /// </summary>
        private readonly int[] columnWidths = new[] { 10, 50, 50, 10, 50, 80 };

        public HazardRegisterReport(BowTieCaseFile caseFile) : base(caseFile) {
            this.Icon = ReportIcons.ControlRegister;
        }

        private void InitializeView() {
            GenerateReport(); // Generate automatically
        }

        #region IGovsReport Members

        public override string Title => ReportStrings.RptControlRegisterWithActivitiesSystemsAndDocs_RegisterWithActivityMDocumentLinkMAndBowTieSystemM;
        public override string Category => "CntlRg";
        public override string Description => ReportStrings.RptControlRegister_Description;
        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses => new[] { BowTieCaseFile.LicenseEnum.BowTieXP };
        public override string ReportName => "CntrlRgstr.xlsx";

        /// <summary>
        /// Uses the case context held by the base class; if it is null, CreateReport returns before
        /// any file is created or finished.
        /// </summary>
        public override void GenerateReport() { // Generate automatically
            CreateReport(this.CaseContext, CaseFileTitle);
        }

        public List<Hazard> SelectedHazards {
            get { return selectedHazards; }
            set { selectedHazards = value; }
        }

        /// <summary>
        /// A new criteria object is built on every read, so a caller that changes the one it gets
        /// does not affect later reads.
        /// </summary>
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit {
            get {
                var r = new TreeViewFilterTopLevelCrit();
                r.Required = new[] { typeof(BowTieGroupContainer), typeof(ManagementSystemContainer), typeof(DocumentLinkGroupContainer) };
                r.AnyOf = new[] { typeof(UserSystemContainer), typeof(BowTieSystemGroupContainer) };
                return r;
            }
        }

        private void WriteHeaderRow(BowTieCaseFile caseFile, XLHelper xlHelper) {
            // Create the header row
            var rsCells = xlHelper.GetNewCells(columnWidths);
            Cell.SetFont(rsCells, xlHelper.FontTableColumnHeader);
            Cell.SetColors(rsCells, Color.Black, Color.Yellow);
            Cell.SetBorders(rsCells, true);
            Cell.SetHorizontalAlign(rsCells, HorizontalAlignment.Center);

            // code, Title, Threat, Event, Consequence, Activity/BowTie System/Document
            rsCells[0].Value = caseFile.ToTerm("ControlsRegisterWithActivities.Code");
            rsCells[1].Value = caseFile.ToTerm("ControlsRegisterWithActivities.Title");
            rsCells[2].Value = caseFile.ToTerm("ControlsRegisterWithActivities.Threat");
            rsCells[3].Value = caseFile.ToTerm("HazardEvent");
            rsCells[4].Value = caseFile.ToTerm("ControlsRegisterWithActivities.Consequence");
            rsCells[5].Value = caseFile.ToTerm(ReportStrings.RptControlRegisterWithActivitiesSystemsAndDocs_BowTieControlSElementsActivityMBowTieSystemMAndDocumentLink);
            Cell.SetVerticalAlign(rsCells, VerticalAlignment.Bottom);

            // Setup the borders and write row
            Cell.SetBorders(rsCells, true);
            xlHelper.WriteTableRow(rsCells);
        }

        private void CreateReport(BowTieCaseFile caseFile, String caseFileName) {
            // With no case file, nothing is written, saved or passed to FinishReport.
            if (caseFile == null) return;

            XLHelper xlHelper = new XLHelper();

            // Generate a file name for the document
            string path = BowTieReportSectionBase.GenerateOutputFileName() + xlHelper.FileExtension;

            // Setup fonts
            xlHelper.SetFontBaseProperties(8f);

            xlHelper.CaseFileName = caseFileName;
            xlHelper.SubTitle = Title;

            // Open a new document 
            xlHelper.OpenDocument(true);

            // These are set after OpenDocument and before any row is written, so they apply to the
            // header and every data row.
            xlHelper.UseCellWidthPercentages = true;
            xlHelper.UseCellTextWrapping = true;

            List<BowTieGroup> hazardsWithControlsSelected;

            // If the user did not select any, then assume that they want all the hazards
            if (SelectedHazards == null || SelectedHazards.Count == 0) {
                // Rebuilds the selection from every hazard of every bow tie group. For example,
                // two groups with three and two hazards give a list of five.
                SelectedHazards = new List<Hazard>();
                foreach (var bg in caseFile.BowTieGroupContainer.BowTieGroups)
                    foreach (var h in bg.Hazards)
                        SelectedHazards.Add(h);
            }
            // The groups are worked out once, before the loop below, which only tests membership
            // in this result.
            hazardsWithControlsSelected = GetBowTieGroups(SelectedHazards);

            // Only create report for selected BowTieGroups
            if (SelectedHazards.Count > 0) {
                WriteHeaderRow(caseFile, xlHelper);

                // Write the selected hazards of every BowTieGroup
                foreach (BowTieGroup bowTieGroup in caseFile.BowTieGroupContainer.BowTieGroups) {
                    // Are there selected hazards in this BowTieGroup?
                    if (hazardsWithControlsSelected.Contains(bowTieGroup)) {
                        WriteBowTieGroup(caseFile, xlHelper, bowTieGroup);
                    }
                }
            }

            // Freezes the first row of the active sheet so it stays visible while scrolling, and
            // resets the view to the top before saving.
            xlHelper.Workbook.ActiveWorksheet.WindowInfo.ScrollRow = 0;
            xlHelper.Workbook.ActiveWorksheet.WindowInfo.SplitRows = 1;
            xlHelper.Workbook.ActiveWorksheet.WindowInfo.FreezePanes = true;
            xlHelper.MoveToTop();
            xlHelper.ClearGroupingStack();
            xlHelper.SaveDocument(path);
            BowTieReportSectionBase.FinishReport(path);
        }

        private void WriteBowTieGroup(BowTieCaseFile caseFile, XLHelper xlHelper, BowTieGroup bowTieGroup) {
            // List.Contains is a linear search, so this scan costs hazards in the group times
            // selected hazards.
            foreach (Hazard hazard in bowTieGroup.Hazards)
                if (SelectedHazards.Contains(hazard))
                    WriteHazard(caseFile, xlHelper, hazard);
        }

        private void WriteHazard(BowTieCaseFile caseFile, XLHelper xlHelper, Hazard hazard) {
            var rsCells = xlHelper.GetNewCells(columnWidths);
            Cell.SetBorders(rsCells, true);
            Cell.SetFont(rsCells, xlHelper.FontTableColumnHeader);
            Cell.SetColors(rsCells, Color.Black, Color.Orange);
            Cell.SetHorizontalAlign(rsCells, HorizontalAlignment.Center);
            Cell.SetVerticalAlign(rsCells, VerticalAlignment.Middle);
            // Only column 1 gets text; the other cells keep the orange fill and borders.
            rsCells[1].Value = hazard.Code + ". " + hazard.Name + " - " + hazard.TopEvent;
            xlHelper.WriteTableRow(rsCells);

            // Y - 1 points at the hazard row just written, provided WriteTableRow moves the
            // running cell down by one row. Columns 1 to 4 of that row are merged so the title
            // spans them.
            IRange range = xlHelper.GetRange(xlHelper.RunningCell.Y - 1, 1, xlHelper.RunningCell.Y - 1, 4);
            xlHelper.Merge(range);

            // Write the preventions
            foreach (Threat t in hazard.Threats)
                WriteEntity(caseFile, xlHelper, hazard, t);
            // Write the mitigations
            foreach (Consequence con in hazard.Consequences)
                WriteEntity(caseFile, xlHelper, hazard, con);
        }

        private void WriteEntity(BowTieCaseFile caseFile, XLHelper xlHelper, Hazard hazard, Entity entity) {
            // Go through all the barriers/mitigations
            IBowTieList list = null;
            // WriteHazard passes only threats and consequences, and each supplies its own control
            // list.
            if (entity is Threat)
                list = ((Threat)entity).BowTieControls;
            else if (entity is Consequence)
                list = ((Consequence)entity).BowTieControls;
            WriteControls(caseFile, xlHelper, hazard, entity, list);
        }

        private void WriteControls(BowTieCaseFile caseFile, XLHelper xlHelper, Hazard hazard, Entity entity, IBowTieList list) {
            foreach (BowTieControl control in list)
                WriteControl(caseFile, xlHelper, hazard, entity, control);
        }

        private void WriteEscalationFactor(BowTieCaseFile caseFile, XLHelper xlHelper, Hazard hazard, Entity entity, EscalationFactor escalationFactor) {
            // Controls under an escalation factor keep the hazard and the threat or consequence of
            // the outer control, so column 2 still shows that text.
            IBowTieList lst = escalationFactor.BowTieControls;
            WriteControls(caseFile, xlHelper, hazard, entity, lst);
        }

        private void WriteControl(BowTieCaseFile caseFile, XLHelper xlHelper, Hazard hazard, Entity entity, BowTieControl control) {
            // One cell array is reused for all of this control's rows. Columns 0 to 4 are filled
            // once and repeat on every row, while column 5 changes per linked item.
            var rsCells = xlHelper.GetNewCells(columnWidths);
            Cell.SetBorders(rsCells, true);
            Cell.SetFont(rsCells, xlHelper.FontTableColumnData);
            Cell.SetColors(rsCells, Color.Black, Color.White);
            Cell.SetHorizontalAlign(rsCells, HorizontalAlignment.Left);
            Cell.SetVerticalAlign(rsCells, VerticalAlignment.Top);
            // Hazard Code && Hazard Text
            rsCells[0].Value = hazard.Code;
            rsCells[1].Value = hazard.Name + " - " + hazard.TopEvent;
            // Threat/Consequence Text
            rsCells[2].Value = entity.Text;
            // BowTieControl Code && Text
            rsCells[3].Value = control.Code;
            rsCells[4].Value = control.Name;

            // Linked items are gathered in a fixed order: activities, systems, user systems when
            // licensed, then document links.
            var entities = new List<Entity>();
            foreach (Activity a in control.Activities)
                entities.Add(a);
            foreach (var bt in control.Systems)
                entities.Add(bt);
            // User systems only if this is licensed
            if (caseFile.IsLicensedType(typeof(UserSystem)))
                foreach (var us in control.UserSystems)
                    entities.Add(us);
            foreach (DocumentLink dl in control.DocumentLinks)
                entities.Add(dl);

            // Is there an activity/bowtie system/document for this control?
            if (entities.Count > 0) {
                foreach (var en in entities) {
                    // Entity description (Activity, Bow Tie System or Document) && Entity Text
                    rsCells[5].Value = en.GetAbbreviatedTypeDescription() + ". " + en.Text;
                    xlHelper.WriteTableRow(rsCells);
                }
            } else
                    xlHelper.WriteTableRow(rsCells);

            // Write the escalation factors for the control
            IBowTieList elist = control.EscalationFactors;
            // Runs after the control's own rows, so escalation-factor controls appear beneath it.
            // The recursion goes as deep as the escalation factors are nested.
            WriteEscalationFactors(caseFile, xlHelper, hazard, entity, elist);
        }

        private void WriteEscalationFactors(BowTieCaseFile caseFile, XLHelper xlHelper, Hazard hazard, Entity entity, IBowTieList escalationFactors)
        {
            // Each factor's controls are written in list order through WriteEscalationFactor.
            foreach (EscalationFactor escalationFactor in escalationFactors) {
                WriteEscalationFactor(caseFile, xlHelper, hazard, entity, escalationFactor);
            }
        }
        #endregion
    }
}
