/*
 * Builds a spreadsheet report that lists, for each hazard, every threat and consequence pair that
 * has a scenario, with its calculated LOPA figures, a met or not-met flag and its open actions.
 * GenerateReport loads colours from the LOPA config, picks the scenario lists, opens an XLHelper
 * document, then walks bow-tie groups and their hazards in order and calls WriteHazardSummary for
 * each hazard that has an entry. WriteHazardSummary writes two merged title rows and a column
 * header row, then one row per scenario. Each scenario row takes its last column from
 * WriteActionPlan, and AutoSizeRowOrColumn sets row heights throughout. EvaluateThreatConsequence
 * is a separate frequency check that the report path does not call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Lopa;
using Ralnono.Reporting;
using Ralnono.XL;
using SpreadsheetGear;

namespace ActionEnumeration
{
    public sealed class LopaCaseReport : BowTieReportSectionBase
    {
        /// <summary>
        /// Optional preset scenario lists. When non-null, GenerateReport uses them as they are, and
        /// only hazards that are keys here and also sit directly in a bow-tie group get a section.
        /// </summary>
        public OrderedDictionary<Hazard, List<ClassicScenario>> ScenariosByHazard = null;

        /// <summary>
        /// These defaults are overwritten from the case's LOPA config at the start of every
        /// GenerateReport run, before any row is coloured.
        /// </summary>
        private Color criteriaMetColor = Color.Green;
        private Color criteriaNotMetColor = Color.Red;
        private Color unknownColor = Color.Gray;
        /// <summary>
        /// Widths for the six columns of each table row, in the order threat, consequence,
        /// category, frequency value, met flag and action plan; the header and data rows both index
        /// into this order.
        /// </summary>
        private int[] columnWidths = new int[6] { 20, 20, 15, 15, 13, 85 };
        private Color headerBackColor = Color.FromArgb(0xEB, 0xEB, 0xEB);


        public LopaCaseReport(BowTieCaseFile caseFile)
            : base(caseFile)
        {
            base.Icon = ReportIcons.LopaReport;
        }

        /// <summary>
        /// The parameterless constructor chains to an empty case file, so RunTest can generate a
        /// report without a loaded case.
        /// </summary>
        private LopaCaseReport()
            : this(BowTieReportSectionBase.CreateEmptyCaseFile())
        {
        }

        private void RunTest()
        {
            BowTieReportSectionBase.RunningTest = true;
            GenerateReport();
        }

        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            get
            {
                // A single requirement entry formed by OR-ing two license flags together.
                return new BowTieCaseFile.LicenseEnum[1] { (BowTieCaseFile.LicenseEnum.BowTieXP | BowTieCaseFile.LicenseEnum.Lopa) };
            }
        }

        public override string Category
        {
            get
            {
                return ReportStrings.RptBowTieMethodOverall_LOPA;
            }
        }

        public override string Description
        {
            get
            {
                return ReportStrings.RptClassicSummaryWithActions_ClassicLOPAScenariosWithRelatedOpen;
            }
        }

        public override string Title
        {
            get
            {
                return ReportStrings.RptClassicSummaryWithActions_LOPAClassicSummaryWithRelatedOpen;
            }
        }

        public event IReportRequestSelectionEventHandler ReportRequestSelection;

        /// <summary>
        /// Raised only when at least one handler is subscribed, which avoids invoking a null
        /// delegate.
        /// </summary>
        private void OnReportRequestSelection(IReportRequestSelectionEventArgs e)
        {
            if (this.ReportRequestSelection != null)
            {
                this.ReportRequestSelection(this, e);
            }
        }

        public override string ReportName
        {
            get
            {
                return "Tordaza.BowTieXP.Reports.Classic_Lopa_Summary.xls";
            }
        }

        public override void GenerateReport()
        {
            this.criteriaMetColor = CaseContext.LopaConfig.CriteriaMetColor;
            this.criteriaNotMetColor = CaseContext.LopaConfig.CriteriaNotMetColor;
            this.unknownColor = CaseContext.LopaConfig.UnKnownColor;

            // Scenario lists keyed by hazard; iteration later follows group order, not the order
            // of this dictionary.
            OrderedDictionary<Hazard, List<ClassicScenario>> odHazardCSSummary;
            if (this.ScenariosByHazard != null)
            {
                odHazardCSSummary = this.ScenariosByHazard;
            }
            else
            {
                odHazardCSSummary = new OrderedDictionary<Hazard, List<ClassicScenario>>();
                // Without a preset, every hazard found recursively gets an entry. The hazard may
                // then have an empty list, so it still gets a section with headers and no scenario
                // rows.
                foreach (Hazard hazard in CaseContext.BowTieGroupContainer.AllRecursiveHazards)
                {
                    odHazardCSSummary.Add(hazard, ClassicScenario.Get(hazard).ToList());
                }
            }
            XLHelper xLHelper = new XLHelper();
            // The output file name is the generated base name plus the spreadsheet helper's own
            // extension.
            string text = BowTieReportSectionBase.GenerateOutputFileName() + xLHelper.FileExtension;


            xLHelper.SetFontBaseProperties(8.0f);
            xLHelper.FontFamily = "Arial";
            xLHelper.CaseFileName = CaseFileTitle;
            xLHelper.SubTitle = Title;
            xLHelper.MarginLeft = 500;
            xLHelper.MarginRight = 500;
            // Font, title and margins are set before OpenDocument; text wrapping is switched on
            // only after the document is open.
            xLHelper.OpenDocument(true);
            xLHelper.UseCellTextWrapping = true;


            foreach (BowTieGroup bowTieGroup in CaseContext.BowTieGroupContainer.BowTieGroups)
            {
                foreach (Hazard item in bowTieGroup.Hazards)
                {
                    // Hazards without an entry in the dictionary are skipped entirely, with no
                    // title or header rows.
                    if (odHazardCSSummary.Keys.Contains(item))
                    {
                        WriteHazardSummary(xLHelper, CaseContext, item, odHazardCSSummary[item]);

                        // The current row is captured before Lf is called, and that captured row
                        // is then fixed to 38 points.
                        int row = xLHelper.RunningCell.Y;

                        xLHelper.Lf();

                        AutoSizeRowOrColumn(xLHelper, row, 38);
                    }
                }
            }

            xLHelper.SaveDocument(text);

            BowTieReportSectionBase.FinishReport(text);
        }

        private void WriteHazardSummary(XLHelper xh, BowTieCaseFile bowTieCaseFile, Hazard hazard, List<ClassicScenario> scenarios)
        {
            // A single cell 15 wide is used for each title row, and the row is then merged across
            // columns 0 to 5.
            int[] index1Arr = new int[1] { 15 };

            Cell[] array = xh.GetNewCells(index1Arr);

            array[0].Value = string.Format("{0}: {1}", bowTieCaseFile.ToTerm("Hazard"), hazard.Parent.Text);
            array[0].ForegroundColor = xh.ColorHeader;
            array[0].Font = xh.FontTableColumnHeader;

            // The range is taken before WriteTableRow, because writing a row advances
            // RunningCell.Y by one.
            IRange range = xh.GetRange(xh.RunningCell.Y, 0, xh.RunningCell.Y, 5);
            xh.WriteTableRow(array);
            range.Merge();

            array = xh.GetNewCells(index1Arr);

            array[0].Value = string.Format("{0}: {1}", bowTieCaseFile.ToTerm("Top Event"), hazard.Text);
            array[0].Font = xh.FontTableColumnHeader;

            range = xh.GetRange(xh.RunningCell.Y, 0, xh.RunningCell.Y, 5);
            xh.WriteTableRow(array);
            range.Merge();

            array = xh.GetNewCells(columnWidths);
            Cell.SetFont(array, xh.FontTableColumnHeader);
            Cell.SetBorders(array, true);
            Cell.SetVerticalAlign(array, VerticalAlignment.Middle);
            Cell.SetHorizontalAlign(array, HorizontalAlignment.Left);
            Cell.SetColors(array, Color.Black, headerBackColor);
            array[0].Value = bowTieCaseFile.ToTerm("Threat");
            array[1].Value = bowTieCaseFile.ToTerm("Consequence");
            array[2].Value = bowTieCaseFile.ToTerm("Lopa.CategoryAbbr");
            array[2].HorizontalAlign = HorizontalAlignment.Right;
            array[3].Value = bowTieCaseFile.ToTerm("AcceptCrit");
            array[3].HorizontalAlign = HorizontalAlignment.Right;
            array[4].Value = bowTieCaseFile.ToTerm("Lopa.Frequency");
            array[4].HorizontalAlign = HorizontalAlignment.Center;
            array[5].Value = bowTieCaseFile.ToTerm("ActionPlan");
            array[5].HorizontalAlign = HorizontalAlignment.Center;
            xh.WriteTableRow(array);

            // WriteTableRow has already advanced the cursor, so Y - 1 is the header row just
            // written; it is fixed at 38 points.
            AutoSizeRowOrColumn(xh, xh.RunningCell.Y - 1, 38);

            foreach (Threat threat in hazard.Threats)
            {
                // This is the first row of the current threat's block, used later to merge its
                // threat cells.
                int runningRow = xh.RunningCell.Y;

                foreach (Consequence consequence in hazard.Consequences)
                {
                    // Only the first scenario matching this exact threat and consequence pair is
                    // used. Pairs with no scenario produce no row, so a threat can end up with
                    // zero rows.
                    ClassicScenario classicScenario = scenarios.Where((ClassicScenario scenario) => scenario.Threat == threat && scenario.Consequence == consequence).FirstOrDefault();

                    if (classicScenario == null) continue;

                    array = xh.GetNewCells(columnWidths);
                    Cell.SetBorders(array, true);
                    Cell.SetVerticalAlign(array, VerticalAlignment.Middle);
                    Cell.SetHorizontalAlign(array, HorizontalAlignment.Left);
                    array[2].HorizontalAlign = HorizontalAlignment.Right;
                    array[3].HorizontalAlign = HorizontalAlignment.Right;
                    array[4].HorizontalAlign = HorizontalAlignment.Center;
                    array[0].Value = threat.Text;
                    array[1].Value = consequence.Text;

                    // Calculate must run before CsqCrit, UnknownCur, CsqCurFreq or MetCur are
                    // read.
                    classicScenario.Calculate();
                    array[2].Value = FormatNumber(classicScenario.CsqCrit);

                    // A known result writes the current frequency and defaults the flag to No with
                    // the not-met colour. If MetCur is true, it switches to Yes with the met
                    // colour.
                    if (!classicScenario.UnknownCur)
                    {
                        array[3].Value = classicScenario.CsqCurFreq;
                        array[4].Value = ReportStrings.Report_No;
                        array[4].BackgroundColor = criteriaNotMetColor;
                        if (classicScenario.MetCur)
                        {
                            array[4].Value = ReportStrings.Report_Yes;
                            array[4].BackgroundColor = criteriaMetColor;
                        }
                    }
                    else
                    {
                        // When the result is unknown, the config's placeholder value fills both
                        // the frequency and flag columns, which are grey-coloured with the unknown
                        // colour.
                        array[3].Value = LopaConfig.UnknownResultValue;
                        array[4].Value = LopaConfig.UnknownResultValue;
                        array[4].BackgroundColor = unknownColor;
                    }

                    array[5].Value = WriteActionPlan(xh, bowTieCaseFile, threat, consequence);

                    xh.WriteTableRow(array);

                    // Data rows are auto-fitted to their wrapped text, but never end up shorter
                    // than 30 points.
                    AutoSizeRowOrColumn(xh, xh.RunningCell.Y - 1, 30, true);
                }

                // This is the last row written for this threat. For example, rows 10, 11 and 12
                // leave Y at 13, so num is 12 and column 0 is merged over rows 10 to 12. With one
                // row or none, num is not greater than runningRow and nothing is merged.
                int num = xh.RunningCell.Y - 1;

                if (num > runningRow)
                {
                    IRange range2 = xh.GetRange(runningRow, 0, num, 0);
                    range2.Merge();
                }
            }
        }

        /// <summary>
        /// Collects incomplete actions in a fixed order: threat actions, then threat control
        /// actions, then consequence control actions, then consequence actions. Each entry ends
        /// with " - " and a newline, and Trim strips the final newline, giving for example "Inspect
        /// by X - \nRepair by Y -". The result is an empty string when every action is completed or
        /// there are none.
        /// </summary>
        private string WriteActionPlan(XLHelper xh, BowTieCaseFile bowTieCaseFile, Threat threat, Consequence consequence)
        {
            StringBuilder sb = new StringBuilder();

            foreach (Tordaza.BowTieXP.Data.Action action in threat.Actions)
            {
                if (action.Completed) continue;

                sb.AppendFormat("{0} by {1}, {2} - \n", action.Text, threat.GetAbbreviatedTypeDescription(), threat.Name);
            }

            foreach (BowTieControl bowTieControl in threat.BowTieControls)
            {
                foreach (Tordaza.BowTieXP.Data.Action action in bowTieControl.Actions)
                {
                    if (action.Completed) continue;

                    sb.AppendFormat("{0} by {1} - \n", action.Text, bowTieControl.Name);

                }
            }

            foreach (BowTieControl bowTieControl in consequence.BowTieControls)
            {
                foreach (Tordaza.BowTieXP.Data.Action item in bowTieControl.Actions)
                {
                    if (item.Completed) continue;

                    sb.AppendFormat("{0} by {1} - \n", item.Text, bowTieControl.Name);
                }
            }


            foreach (Tordaza.BowTieXP.Data.Action action in consequence.Actions)
            {
                if (action.Completed) continue;

                sb.AppendFormat("{0} by {1}, {2} - \n", action.Text, consequence.GetAbbreviatedTypeDescription(), consequence.Name);

            }

            return sb.ToString().Trim();
        }

        private void AutoSizeRowOrColumn(XLHelper xh, int row, int minHeight, bool auto = false)
        {
            // Only column 0 is addressed, but the height is applied to the entire row.
            IRange range = xh.GetRange(row, 0, row, 0);
            // With auto, the row is fitted first and then raised to minHeight. For example, a fit
            // of 22 with a minimum of 30 gives 30, while a fit of 45 stays 45. Without auto, the
            // height is set to minHeight exactly.
            if (auto)
            {
                range.EntireRow.AutoFit();
                if (range.EntireRow.RowHeight < (double)minHeight)
                {
                    range.EntireRow.RowHeight = (double)minHeight;
                }
            }
            else
            {
                range.EntireRow.RowHeight = (double)minHeight;
            }
        }

        /// <summary>
        /// Computes achieved as initial frequency times enabling factor times the combined PFD of
        /// the threat and consequence controls. Tolerable is the consequence's effective acceptance
        /// criterion, and result is true when achieved is at most tolerable. For example, 0.1 × 1 ×
        /// 0.01 = 0.001 against a tolerable 0.0001 gives false.
        /// </summary>
        public void EvaluateThreatConsequence(Threat threat, Consequence consequence, out double tolerable, out double achieved, out bool result)
        {

            // Threat-side and consequence-side controls are concatenated into one list without
            // removing duplicates, and that list is passed to CalculateOverBarrierPfds.
            List<BowTieControl> controls = new List<BowTieControl>();

            controls.AddRange(threat.BowTieControls);
            controls.AddRange(consequence.BowTieControls);

            double threatInitialFrequency = LopaUtils.ThreatInitialFrequency(threat);
            double threatEnablingFactor = LopaUtils.ThreatEnablingFactor(threat);
            double controlPfdOverBarrier = LopaUtils.CalculateOverBarrierPfds(controls);

            tolerable = LopaUtils.EffectiveConsequenceAcceptanceCriteria(consequence);
            achieved = threatInitialFrequency * threatEnablingFactor * controlPfdOverBarrier;

            result = LopaUtils.IsLessOrEqual(achieved, tolerable);
        }
    }
}
