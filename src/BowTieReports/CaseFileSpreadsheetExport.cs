/*
 * Builds a spreadsheet report that lists, per questionnaire, the fill-outs whose org unit falls
 * outside the org units reachable from that questionnaire's questions. ExportCaseFile settles the
 * questionnaire and fill-out selection, writes a header row, then walks every audit's
 * questionnaires and hands each selected one to WriteQuestionnaire. WriteQuestionnaire follows
 * questions to hazards (GetHazards, GetHazardsForQuestion, GetControlsForActivity), hazards to
 * bow-tie groups, and groups to org units. It writes a questionnaire row plus one row per
 * out-of-context fill-out only when at least one such fill-out exists. The two selection lists are
 * instance state that the export fills in when they are null.
 */
using Ralnono;
using Ralnono.Reporting;
using Ralnono.XL;
using Tordaza.BowTieXP.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace BowTieReports
{
    /// <summary>
    /// Report section that writes the out-of-org-unit fill-out listing through XLHelper, and is
    /// limited to case files containing an AuditContainer via TvwFilterTopLevelCrit.
    /// </summary>
    public sealed class CaseFileSpreadsheetExport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>
        /// Questionnaires to report on; null before an export means every questionnaire of every
        /// audit in the case file.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<Questionnaire> selectedQuestionnaires;

        /// <summary>
        /// Fill-outs to consider; null means every fill-out, and WriteQuestionnaire then takes all
        /// fill-outs of each questionnaire.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<FillOut> selectedFillOuts;

        /// <summary>
        /// Parameterless constructor that chains to the public one with an empty case file.
        /// </summary>
        private CaseFileSpreadsheetExport()
            : this(BowTieReportSectionBase.CreateEmptyCaseFile())
        {
        }

        /// <summary>
        /// Column widths for the four columns; every row is built from these, so cells are indexed
        /// 0 to 3 (context, org units, groups, hazards).
        /// </summary>
        private int[] columnWidths = new int[4] { 35, 25, 25, 65 };

        /// <summary>
        /// Binds the section to a case file and gives it the audit report icon.
        /// </summary>
        public CaseFileSpreadsheetExport(BowTieCaseFile caseFile)
            : base(caseFile)
        {
            base.Icon = ReportIcons.AuditReport;
        }

        /// <summary>
        /// Runs the export by delegating to GenerateReport.
        /// </summary>
        void RunExport()
        {
            GenerateReport();
        }

        public override string Title
        {
            get
            {
                // Also used as the spreadsheet subtitle in ExportCaseFile.
                return ReportStrings.RptQuestionnaireFilloutsOutOfOrgUnitContext_FillOutMThatApply;
            }
        }

        public override string Category
        {
            get
            {
                return StringTable.GetResourceString(390764);
            }
        }

        public override string Description
        {
            get
            {
                return "";
            }
        }

        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            get
            {
                // One entry whose value ORs together three license flags.
                return new BowTieCaseFile.LicenseEnum[1] { BowTieCaseFile.LicenseEnum.BowTieXP | BowTieCaseFile.LicenseEnum.IncidentXP | BowTieCaseFile.LicenseEnum.Audit };
            }
        }

        public override string ReportName
        {
            get
            {
                return StringTable.GetResourceString(390801);
            }
        }

        /// <summary>
        /// Setting this before GenerateReport narrows the export; an export that finds it null
        /// replaces it with the full list, so a later export on the same instance reuses that list
        /// rather than rereading the case file.
        /// </summary>
        public List<Questionnaire> SelectedQuestionnaires
        {
            get
            {
                return selectedQuestionnaires;
            }
            set
            {
                selectedQuestionnaires = value;
            }
        }

        /// <summary>
        /// Read by WriteQuestionnaire for every fill-out; may be left null when
        /// SelectedQuestionnaires is set, which includes all fill-outs.
        /// </summary>
        public List<FillOut> SelectedFillOuts
        {
            get
            {
                return selectedFillOuts;
            }
            set
            {
                selectedFillOuts = value;
            }
        }

        /// <summary>
        /// Exports the current case file under its title.
        /// </summary>
        public override void GenerateReport()
        {
            ExportCaseFile(CaseContext, CaseFileTitle);
        }

        /// <summary>
        /// Builds a new criteria object on every read, requiring AuditContainer at the top level of
        /// the tree view filter.
        /// </summary>
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit {
            get {
                TreeViewFilterTopLevelCrit required = new TreeViewFilterTopLevelCrit();
                required.Required = new Type[1] { typeof(AuditContainer) };
                return required;
            }
        }

        void ExportCaseFile(BowTieCaseFile caseFile, string caseFileName)
        {
            // The document must be opened with its fonts and wrapping configured before any row is
            // written, and it is saved only after the last row.
            XLHelper helper = new XLHelper();
            // The output path is the generated base name plus the helper's own extension, so it
            // matches the saved format.
            string text = BowTieReportSectionBase.GenerateOutputFileName() + helper.FileExtension;
            helper.CaseFileName = caseFileName;
            helper.SubTitle = Title;
            helper.SetFontBaseProperties(9f);
            helper.UseCellTextWrapping = true;
            helper.OpenDocument(true);
            // With nothing selected, the selection becomes everything: all questionnaires of all
            // audits and all of their fill-outs.
            if (SelectedQuestionnaires == null && SelectedFillOuts == null)
            {
                SelectedFillOuts = new List<FillOut>();
                SelectedQuestionnaires = new List<Questionnaire>();
                using (IEnumerator<Audit> enumerator = caseFile.Audits.Audits.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        Audit current = enumerator.Current;
                        SelectedQuestionnaires.AddRange(current.Questionnaires);
                        using (IEnumerator<Questionnaire> enumerator2 = current.Questionnaires.GetEnumerator())
                        {
                            while (enumerator2.MoveNext())
                            {
                                Questionnaire current2 = enumerator2.Current;
                                using (IEnumerator<FillOut> enumerator3 = current2.FillOuts.GetEnumerator())
                                {
                                    while (enumerator3.MoveNext())
                                    {
                                        FillOut current3 = enumerator3.Current;
                                        SelectedFillOuts.Add(current3);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (SelectedQuestionnaires == null && SelectedFillOuts != null)
            {
                // With only fill-outs selected, the questionnaires are derived from them, so a
                // questionnaire appears only if one of its selected fill-outs belongs to it.
                SelectedQuestionnaires = BowTieReportSectionBase.GetQuestionnairesOfFillOuts(SelectedFillOuts);
            }
            // The header row goes first, once, before any questionnaire rows.
            WriteHeaderRow(caseFile, helper);
            // Rows follow the audits' and questionnaires' order in the case file, not the order of
            // SelectedQuestionnaires; questionnaires selected but absent from these audits are
            // never written.
            using (IEnumerator<Audit> enumerator4 = caseFile.Audits.Audits.GetEnumerator())
            {
                while (enumerator4.MoveNext())
                {
                    Audit current4 = enumerator4.Current;
                    using (IEnumerator<Questionnaire> enumerator6 = current4.Questionnaires.GetEnumerator())
                    {
                        while (enumerator6.MoveNext())
                        {
                            Questionnaire current5 = enumerator6.Current;
                            if (SelectedQuestionnaires.Contains(current5))
                            {
                                WriteQuestionnaire(caseFile, helper, current5);
                            }
                        }
                    }
                }
            }
            // Saves the workbook, then hands the path to FinishReport.
            helper.SaveDocument(text);
            BowTieReportSectionBase.FinishReport(text);
        }

        /// <summary>
        /// Writes one questionnaire's block, or nothing. Example: questions link to controls of
        /// hazard H under group G with org units A and B; fill-outs for A, for C and one with no
        /// org unit give a yellow questionnaire row, then one row for the C fill-out, while A and
        /// the unassigned one are skipped.
        /// </summary>
        void WriteQuestionnaire(BowTieCaseFile caseFile, XLHelper helper, Questionnaire questionnaire)
        {
            HashSet<Hazard> hazards;
            HashSet<BowTieGroup> groups;
            bool flag;
            HashSet<OrgUnit> orgUnits = new HashSet<OrgUnit>();
            List<FillOut> list = new List<FillOut>();
            using (IEnumerator<FillOut> enumerator = questionnaire.FillOuts.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    FillOut current = enumerator.Current;
                    // Only fill-outs in the selection are considered, even though the
                    // questionnaire may have more. With only questionnaires given, all are.
                    if (SelectedFillOuts == null || SelectedFillOuts.Contains(current))
                    {
                        list.Add(current);
                    }
                }
            }
            // Chain from questions to hazards to their groups to those groups' org units; the
            // allowed org units are the union across all groups.
            hazards = GetHazards(questionnaire);
            groups = GetBowTieGroups(hazards);
            orgUnits = GetOrgUnits(groups);
            // A fill-out is out of context only if it has an org unit and that unit is not
            // allowed; fill-outs without an org unit never trigger a block. If the questionnaire
            // reaches no hazards, the allowed set is empty and every assigned fill-out counts.
            flag = list.Any((FillOut candidate) => !candidate.OrgUnit.IsNullValue && !orgUnits.Contains(candidate.OrgUnit));
            if (flag)
            {
                Cell[] array = helper.GetNewCells(columnWidths);
                Cell.SetBorders(array, on: true);
                Cell.SetColors(array, helper.ColorHeader, System.Drawing.Color.LightYellow);
                Cell.SetFont(array, helper.FontNormalBold);
                // First cell is the translated label followed by code, a separator string and
                // description, trimmed so an empty code or description leaves no leading or
                // trailing space.
                array[0].Value = caseFile.ToTerm(StringTable.GetResourceString(390888)) + (questionnaire.Code + StringTable.GetResourceString(3451) + questionnaire.Description).Trim();
                array[1].Value = string.Join(StringTable.GetResourceString(5159), from c in orgUnits.OrderBy((OrgUnit orgUnit) => orgUnit.Description)
                                                                             select c.Description);
                // Groups are sorted by Description but shown by Name, so the visible list need not
                // look alphabetical.
                array[2].Value = string.Join(StringTable.GetResourceString(5159), from c in groups.OrderBy((BowTieGroup bowTieGroup) => bowTieGroup.Description)
                                                                             select c.Name);
                // Each hazard is shown with its parent's text between two resource strings; with
                // no parent, the null-conditional gives an empty text instead of throwing.
                array[3].Value = string.Join(StringTable.GetResourceString(5159), from c in hazards.OrderBy((Hazard hazard) => hazard.Text)
                                                                             select c.Text + StringTable.GetResourceString(9878) + c.Parent?.Text + StringTable.GetResourceString(9883));
                helper.WriteTableRow(array);
                foreach (FillOut item in list)
                {
                    FillOut fillOut = item;
                    // Same test as the flag above, so the rows written are exactly the fill-outs
                    // that made the block appear.
                    if (fillOut.OrgUnit.IsNullValue || orgUnits.Contains(fillOut.OrgUnit))
                    {
                        continue;
                    }
                    WriteFillOutRow(caseFile, helper, questionnaire, fillOut, hazards, groups, orgUnits);
                }
            }
        }


        /// <summary>
        /// Writes a plain white row with the fill-out text in the first column and its org unit in
        /// the second; the group and hazard columns stay empty.
        /// </summary>
        void WriteFillOutRow(BowTieCaseFile caseFile, XLHelper helper, Questionnaire questionnaire, FillOut fillOut, HashSet<Hazard> hazards, HashSet<BowTieGroup> groups, HashSet<OrgUnit> allowedOrgUnits)
        {
            Cell[] array = helper.GetNewCells(columnWidths);
            Cell.SetBorders(array, on: true);
            Cell.SetFont(array, helper.FontNormal);
            Cell.SetColors(array, System.Drawing.Color.Black, System.Drawing.Color.White);
            array[0].Value = fillOut.Text.Trim();
            // The org unit is shown in dark red to mark it as outside the allowed set.
            array[1].ForegroundColor = System.Drawing.Color.DarkRed;
            array[1].Value = fillOut.OrgUnit.Description;
            helper.WriteTableRow(array);
        }

        /// <summary>
        /// Writes the centered yellow column headings, each passed through the case file's
        /// terminology mapping.
        /// </summary>
        void WriteHeaderRow(BowTieCaseFile caseFile, XLHelper helper)
        {
            Cell[] array = helper.GetNewCells(columnWidths);
            Cell.SetBorders(array, on: true);
            Cell.SetHorizontalAlign(array, Ralnono.Reporting.HorizontalAlignment.Center);
            Cell.SetVerticalAlign(array, Ralnono.Reporting.VerticalAlignment.Middle);
            Cell.SetColors(array, helper.ColorHeader, System.Drawing.Color.Yellow);
            array[0].Value = caseFile.ToTerm(StringTable.GetResourceString(390927));
            array[1].Value = caseFile.ToTerm(StringTable.GetResourceString(2915));
            array[2].Value = caseFile.ToTerm(StringTable.GetResourceString(154422));
            array[3].Value = caseFile.ToTerm(StringTable.GetResourceString(259198));
            helper.WriteTableRow(array);
        }


        /// <summary>
        /// Union of the org units of all given groups; duplicates shared between groups are kept
        /// once by the set.
        /// </summary>
        HashSet<OrgUnit> GetOrgUnits(IEnumerable<BowTieGroup> groups)
        {
            HashSet<OrgUnit> ret = new HashSet<OrgUnit>();
            using (IEnumerator<BowTieGroup> enumerator = groups.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    BowTieGroup c = enumerator.Current;
                    using (IEnumerator<OrgUnit> enumerator2 = c.OrgUnits.GetEnumerator())
                    {
                        while (enumerator2.MoveNext())
                        {
                            OrgUnit e = enumerator2.Current;
                            ret.Add(e);
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Collects each hazard's parent; the cast requires that parent to be a BowTieGroup and
        /// throws InvalidCastException for any other type.
        /// </summary>
        HashSet<BowTieGroup> GetBowTieGroups(IEnumerable<Hazard> hazards)
        {
            HashSet<BowTieGroup> ret = new HashSet<BowTieGroup>();
            using (IEnumerator<Hazard> enumerator = hazards.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    Hazard c = enumerator.Current;
                    ret.Add((BowTieGroup)c.Parent);
                }
            }
            return ret;
        }

        /// <summary>
        /// Union of the hazards reached from every question of the questionnaire; a questionnaire
        /// with no questions yields an empty set.
        /// </summary>
        HashSet<Hazard> GetHazards(Questionnaire questionnaire)
        {
            HashSet<Hazard> ret = new HashSet<Hazard>();
            using (IEnumerator<Question> enumerator = questionnaire.Questions.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    Question question = enumerator.Current;
                    using (HashSet<Hazard>.Enumerator enumerator2 = GetHazardsForQuestion(question).GetEnumerator())
                    {
                        while (enumerator2.MoveNext())
                        {
                            Hazard e = enumerator2.Current;
                            ret.Add(e);
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Finds hazards a question is linked to, either directly through a control or indirectly
        /// through an activity whose controls carry hazards.
        /// </summary>
        HashSet<Hazard> GetHazardsForQuestion(Question question)
        {
            // Back links sitting on the clipboard are ignored, and only those whose parent is a
            // control or an activity are kept.
            IEnumerable<Entity> enumerable = from backLink in question.BackLinks
                                             where !backLink.IsOnClipboard && (backLink.Parent is BowTieControl || backLink.Parent is Activity)
                                             select backLink.Parent;
            HashSet<Hazard> hashSet = new HashSet<Hazard>();
            foreach (Entity item in enumerable)
            {
                Entity entity = item;
                BowTieControl bowTieControl = entity as BowTieControl;
                if (bowTieControl != null)
                {
                    hashSet.Add(bowTieControl.Hazard);
                }
                else
                {
                    // Parents that are neither type cannot occur after the filter above, but the
                    // check keeps the pattern match total.
                    if (!(entity is Activity activity))
                    {
                        continue;
                    }
                    using (HashSet<BowTieControl>.Enumerator enumerator2 = GetControlsForActivity(activity).GetEnumerator())
                    {
                        while (enumerator2.MoveNext())
                        {
                            BowTieControl control = enumerator2.Current;
                            hashSet.Add(control.Hazard);
                        }
                    }
                }
            }
            return hashSet;
        }
        /// <summary>
        /// Controls that link back to the activity, again skipping clipboard links; the set removes
        /// repeats.
        /// </summary>
        HashSet<BowTieControl> GetControlsForActivity(Activity activity)
        {
            IEnumerable<BowTieControl> enumerable = from backLink in activity.BackLinks
                                                    where !backLink.IsOnClipboard && backLink.Parent is BowTieControl
                                                    select (BowTieControl)backLink.Parent;
            HashSet<BowTieControl> hashSet = new HashSet<BowTieControl>();
            using (IEnumerator<BowTieControl> enumerator = enumerable.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    BowTieControl c = enumerator.Current;
                    hashSet.Add(c);
                }
            }
            return hashSet;
        }

        /// <summary>
        /// Org units of the nearest BowTieGroup above the control, or an empty set when the control
        /// has no such ancestor.
        /// </summary>
        HashSet<OrgUnit> GetOrgUnitsForControl(BowTieControl control)
        {
            HashSet<OrgUnit> hashSet = new HashSet<OrgUnit>();
            BowTieGroup nearestParent = control.GetNearestParent<BowTieGroup>();
            if (nearestParent != null)
            {
                using (IEnumerator<OrgUnit> enumerator = nearestParent.OrgUnits.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        OrgUnit e = enumerator.Current;
                        hashSet.Add(e);
                    }
                }
            }
            return hashSet;
        }
    }
}
