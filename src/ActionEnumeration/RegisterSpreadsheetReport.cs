/*
 * Builds a spreadsheet with one row for each control on each threat or consequence of the chosen
 * hazards, including controls nested under escalation factors at any depth. GenerateReport calls
 * CreateSpreadsheet, which sets up the spreadsheet helper and works out the hazard set. It then
 * writes a header row and walks groups, hazards, threats and then consequences, and finally
 * controls, appending one row per control. Header and data rows both size their cells from
 * columnWidths, so their fourteen columns line up. The finished file is saved and its name is
 * handed to FinishReport.
 */
using System;

namespace ActionEnumeration {
    using Tordaza.BowTieXP.Data;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Text;
    using Ralnono.Reporting;
    using System.Diagnostics;

    /// <summary>
    /// A registration report where each row represents a control on a threat or consequence of a hazard.
    /// </summary>
    public sealed class RegisterSpreadsheetReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria {

        /// <summary>
        /// Null means every hazard of the case file; CreateSpreadsheet then fills this list, so a
        /// later run of the same instance exports only the hazards collected by the first run.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never),]
        private List<Hazard> selectedHazards = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never),]
        private ExtraInformationLevel showExtraInformation;

        /// <summary>
        /// Chains to the public constructor with an empty case file, so the instance can exist
        /// without one being passed in.
        /// </summary>
        private RegisterSpreadsheetReport()
            : this(RegisterSpreadsheetReport.CreateEmptyCaseFile()) {
        }

        /// <summary>
        /// One width per column, from group name (index 0) to activities (index 13). Adding a
        /// column needs a new entry here and matching cell assignments in both WriteHeaderRow and
        /// WriteControlRow.
        /// </summary>
        private readonly Int32[] columnWidths = new Int32[] { 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20 };

        /// <summary>
        /// A registration report where each row represents a control on a threat or consequence of a hazard.
        /// </summary>
        public RegisterSpreadsheetReport(BowTieCaseFile caseFile) : base(caseFile) {
            Icon = ReportIcons.SpreadsheetReport;
        }

        private void RunReport() {
            GenerateReport();
        }

        public override string Title {
            get {

                return ReportStrings.RptRegisterDataExport_BowTieRegisterReportForDataExport;
            }
        }
        public override string Category { get { return ReportStrings.Report_Category_Lists; } }
        public override string Description {
            get {

                return ReportStrings.RptRegisterDataExport_BowTieRegisterReportForDataExport;
            }
        }
        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses {
            get {
                return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP | BowTieCaseFile.LicenseEnum.Advanced };
            }
        }
        public override string ReportName { get { return ("A registration report in excel for all data export emphasising where it is on the Bow-tie and the links between controls and triggers, hazards and consequences"); } }

        public List<Hazard> SelectedHazards { get => selectedHazards; set => selectedHazards = value; }
        public override void GenerateReport() {
            CreateSpreadsheet(CaseContext, CaseFileTitle);
        }

        /// <summary>
        /// Each read builds a new criteria object that requires BowTieGroupContainer as the
        /// top-level type.
        /// </summary>
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit {
            get {
                TreeViewFilterTopLevelCrit result = new TreeViewFilterTopLevelCrit();
                result.Required = new Type[] { typeof(BowTieGroupContainer) };
                return result;
            }
        }

        public ExtraInformationLevel ShowExtraInformation { get => showExtraInformation; set => showExtraInformation = value; }

        /// <summary>
        /// A null case file returns early, so no file is written and FinishReport is not called.
        /// </summary>
        private void CreateSpreadsheet(BowTieCaseFile caseFile, String caseFileTitle) {
            if (caseFile == null) {
                return;
            }

            Ralnono.XL.XLHelper helper = new Ralnono.XL.XLHelper();
            String text = GenerateOutputFileName() + helper.FileExtension;

            helper.SetFontBaseProperties(8.0f);
            helper.CaseFileName = caseFileTitle;
            helper.SubTitle = Title;
            helper.MarginLeft = 500;
            helper.MarginRight = 500;

            // The document must be open before WriteHeaderRow or any data row writes to the
            // helper.
            helper.OpenDocument(true);
            List<BowTieGroup> controlsGroup;
            // With no selection, every group is exported and every hazard is recorded as selected,
            // so the Contains test below passes for all of them.
            if (SelectedHazards == null) {
                SelectedHazards = new List<Hazard>();
                controlsGroup = new List<BowTieGroup>();

                foreach (BowTieGroup current2 in caseFile.BowTieGroupContainer.BowTieGroups) {
                    controlsGroup.Add(current2);
                    var bowTieList2 = current2.Hazards;
                    foreach (Hazard current3 in bowTieList2) {
                        SelectedHazards.Add(current3);
                    }
                }
            } else {
                // With a selection, only the groups returned by GetBowTieGroups for those hazards
                // are walked.
                controlsGroup = GetBowTieGroups(SelectedHazards);
            }

            // Rows are appended in call order, so the header must come before the first hazard
            // row.
            WriteHeaderRow(caseFile, helper, columnWidths);

            foreach (BowTieGroup group in controlsGroup) {
                BowTieGroup current = group;
                var bowTieList = current.Hazards;
                // Rows follow each group's own hazard order rather than the order of
                // SelectedHazards. A selected hazard that is not found in the walked groups gets
                // no rows.
                foreach (Hazard hazard in bowTieList) {
                    List<Hazard> data2 = new List<Hazard>();
                    if (SelectedHazards.Contains(hazard))
                        data2.Add(hazard);
                    foreach (Hazard data3 in data2) {
                        WriteHazardRows(caseFile, helper, columnWidths, data3);
                    }
                }
            }

            // The file is saved under the generated name before FinishReport receives that same
            // name.
            helper.SaveDocument(text);
            FinishReport(text);
        }

        /// <summary>
        /// All threat-side rows of a hazard are written before any of its consequence-side rows.
        /// </summary>
        private void WriteHazardRows(BowTieCaseFile caseFile, Ralnono.XL.XLHelper helper, Int32[] columnWidths, Hazard hazard) {
            List<Threat> list = new List<Threat>();
            foreach (Threat item in hazard.Threats) {
                list.Add(item);
            }

            foreach (Threat threat in list) {
                WriteControlRows(caseFile, helper, hazard, threat);
            }

            List<Consequence> list2 = new List<Consequence>();
            foreach (Consequence current in hazard.Consequences) {
                Consequence consequence = current;
                list2.Add(consequence);
            }

            foreach (Consequence consequence in list2) {
                WriteControlRows(caseFile, helper, hazard, consequence);
            }
        }

        /// <summary>
        /// Only Threat and Consequence carry the control list used here; any other entity type
        /// throws ApplicationException before a row is written.
        /// </summary>
        private void WriteControlRows(BowTieCaseFile caseFile, Ralnono.XL.XLHelper helper, Hazard hazard, Entity threatOrConsequence) {
            var list = new List<BowTieControl>();
            IBowTieList bowtieList;
            if (threatOrConsequence is Threat) {
                bowtieList = ((Threat)threatOrConsequence).BowTieControls;
            } else if (threatOrConsequence is Consequence) {
                bowtieList = ((Consequence)threatOrConsequence).BowTieControls;
            } else {
                throw new ApplicationException("eek!");
            }
            CollectControls(bowtieList, list);

            foreach (var item in list) {
                WriteControlRow(caseFile, helper, hazard, threatOrConsequence, item);
            }
        }

        /// <summary>
        /// Collects controls depth-first in pre-order: each control comes first, followed by the
        /// controls under each of its escalation factors, recursively. For example, control A with
        /// escalation factor E holding B and C yields A, B, C.
        /// </summary>
        private void CollectControls(IBowTieList bowTieList, List<BowTieControl> controls) {
            foreach (BowTieControl current7 in bowTieList) {
                controls.Add(current7);
                foreach (EscalationFactor current8 in current7.EscalationFactors) {
                    IBowTieList bowTieControls = current8.BowTieControls;
                    CollectControls(bowTieControls, controls);
                }
            }
        }

        /// <summary>
        /// Climbs from a nested control to the top-level control it guards. A control whose parent
        /// is a threat or consequence is returned as is. Otherwise the parent is expected to be an
        /// escalation factor whose own parent is a control, and the climb repeats. For example, B
        /// under E under A returns A.
        /// </summary>
        private BowTieControl GetPrimaryControl(BowTieControl control) {
            if (control.Parent is Consequence) {
                return control;
            } else if (control.Parent is Threat) {
                return control;
            } else {
                Entity parent = control.Parent;
                EscalationFactor escalationFactor = parent as EscalationFactor;
                BowTieControl bowTieControl = escalationFactor.Parent as BowTieControl;
                return GetPrimaryControl(bowTieControl);
            }

        }
        /// <summary>
        /// The hazard's parent is cast to BowTieGroup, so a hazard under any other parent throws
        /// InvalidCastException.
        /// </summary>
        private void WriteControlRow(BowTieCaseFile caseFile, Ralnono.XL.XLHelper helper, Hazard hazard, Entity threatOrConsequence, BowTieControl control) {

            BowTieGroup data = (BowTieGroup)hazard.Parent;
            Cell[] data2 = helper.GetNewCells(columnWidths);
            Cell.SetBorders(data2, true);
            Cell.SetVerticalAlign(data2, VerticalAlignment.Middle);
            Cell.SetFont(data2, helper.FontTableColumnData);

            data2[0].Value = data.Name;
            data2[1].Value = hazard.Code;
            data2[2].Value = hazard.Name;
            data2[3].Value = hazard.TopEvent;
            // Holds the text of bool.ToString, "True" for the threat side and "False" for the
            // consequence side.
            data2[4].Value = threatOrConsequence is Threat ? true.ToString() : false.ToString();
            // The non-Threat branch can cast to Consequence because WriteControlRows has already
            // rejected every other type.
            data2[5].Value = threatOrConsequence is Threat ? ((Threat)threatOrConsequence).Name : ((Consequence)threatOrConsequence).Name;
            data2[6].Value = GetPrimaryControl(control).Name;

            {
                // Top-level controls have no escalation factor, so this column stays empty for
                // them.
                EscalationFactor escalationFactor = control.Parent as EscalationFactor;

                data2[7].Value = "";
                if (escalationFactor != null)
                    data2[7].Value = escalationFactor.Name;
                data2[8].Value = control.Name;
                data2[9].Value = "";
                // A null-valued property leaves its cell empty instead of writing a description;
                // the same applies to the three cells that follow.
                if (!control.Type.IsNullValue)
                    data2[9].Value = control.Type.Description;
                data2[10].Value = "";
                if (!control.Effectiveness.IsNullValue)
                    data2[10].Value = control.Effectiveness.Description;
                data2[11].Value = "";
                if (!control.Accountable.IsNullValue)
                    data2[11].Value = control.Accountable.Description;
                data2[12].Value = "";
                if (!control.Criticality.IsNullValue)
                    data2[12].Value = control.Criticality.Description;
                data2[13].Value = GetActivitiesText(control);

                helper.WriteTableRow(data2);
            }
        }

        /// <summary>
        /// Joins activity texts with ". " between them. For example, "Inspect" and "Log" give
        /// "Inspect. Log". With no activities the result is empty, and Trim removes outer
        /// whitespace.
        /// </summary>
        private String GetActivitiesText(BowTieControl control) {
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < control.Activities.Count; i++) {
                if (i > 0) {
                    stringBuilder.Append(". ");
                }
                stringBuilder.Append(control.Activities[i].Text);
            }
            return stringBuilder.ToString().Trim();
        }

        /// <summary>
        /// Header cells are centred, black on yellow, and each label goes through caseFile.ToTerm.
        /// The label order must match the cell indexes used in WriteControlRow.
        /// </summary>
        private void WriteHeaderRow(BowTieCaseFile caseFile, Ralnono.XL.XLHelper helper, Int32[] columnWidths) {
            Cell[] data = helper.GetNewCells(columnWidths);
            Cell.SetBorders(data, true);
            Cell.SetHorizontalAlign(data, HorizontalAlignment.Center);
            Cell.SetVerticalAlign(data, VerticalAlignment.Middle);
            Cell.SetFont(data, helper.FontTableColumnHeader);
            Cell.SetColors(data, Color.Black, Color.Yellow);
            data[0].Value = caseFile.ToTerm(StringTable.GetResourceString(183701));
            data[1].Value = caseFile.ToTerm(StringTable.GetResourceString(387078));
            data[2].Value = caseFile.ToTerm(StringTable.GetResourceString(183680));
            data[3].Value = caseFile.ToTerm(StringTable.GetResourceString(238901));
            data[4].Value = caseFile.ToTerm(ReportStrings.RptRegisterDataExport_IsOnThreatSSide);
            data[5].Value = caseFile.ToTerm(StringTable.GetResourceString(409035));
            data[6].Value = caseFile.ToTerm(ReportStrings.RptRegisterDataExport_PrimaryBowTieControlS);
            data[7].Value = caseFile.ToTerm(StringTable.GetResourceString(20966));
            data[8].Value = caseFile.ToTerm(StringTable.GetResourceString(5628));
            data[9].Value = caseFile.ToTerm(StringTable.GetResourceString(185096));
            data[10].Value = caseFile.ToTerm(StringTable.GetResourceString(185141));
            data[11].Value = caseFile.ToTerm(StringTable.GetResourceString(185263));
            data[12].Value = caseFile.ToTerm(StringTable.GetResourceString(185204));
            data[13].Value = caseFile.ToTerm(StringTable.GetResourceString(184316));
            helper.WriteTableRow(data);
        }

        /// <summary>
        /// Stored only through ShowExtraInformation.
        /// </summary>
        public enum ExtraInformationLevel {
            None = 0,
            Summary = 1,
            Standard = 2,
            Detailed = 3
        }
    }
}
