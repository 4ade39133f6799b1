/*
 * Produces a docx report of classic LOPA scenarios grouped by hazard. For each hazard that has
 * scenarios it writes a heading, and for each scenario a description, a filtered bow-tie diagram
 * image, the threat's frequency figures, a table of protection layers and a residual-risk table.
 * GenerateReport drives the whole run: it collects the scenarios, temporarily hides a fixed set of
 * hazard LOPA display properties in the case file's display options, and walks hazards and
 * scenarios through ReportContentForHazard and ReportClassicScenario. It then restores the
 * properties and saves. One DocxHelper writer is passed down and filled strictly in call order, so
 * that order fixes the layout. Future-value columns are filled only for hazards that LopaUtils
 * reports as having future numbers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Ralnono.OpenXml.Docx;
using Ralnono.Reporting;

using Tordaza.BowTieXP.Data.Lopa;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Diagram;

namespace ActionEnumeration
{
    public sealed class ClassicLopaReport : BowTieReportSectionBase
    {
        /// <summary>
        /// Optional precomputed scenario lists per hazard; when left null, GenerateReport builds
        /// them from every hazard in the case file. A hazard whose list is empty produces no output
        /// at all.
        /// </summary>
        public OrderedDictionary<Hazard, List<ClassicScenario>> ScenariosByHazard;

        public ClassicLopaReport(BowTieCaseFile file) : base(file) { }

        /// <summary>
        /// Private constructor for unit test support only (no case file at the moment of construction)
        /// </summary>
        private ClassicLopaReport() : this(BowTieReportSectionBase.CreateEmptyCaseFile()) { }

        /// <summary>
        /// Unit testing...
        /// </summary>
        private void TestClassic()
        {
            // Sets the static RunningTest flag on the base class, then runs the full report path
            // against the empty case file built by the private constructor.
            BowTieReportSectionBase.RunningTest = true;
            GenerateReport();
        }
        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            // A single required entry that combines both license flags with bitwise OR, rather
            // than two separate entries.
            get { return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP | BowTieCaseFile.LicenseEnum.Lopa }; }
        }

        /// <summary>
        /// Title for the report SHORT name of report
        /// </summary>
        public override string Category
        {
            get { return ReportStrings.RptBowTieMethodOverall_LOPA; }
        }

        /// <summary>
        /// Title for the report LONG name of report
        /// </summary>
        public override string Description
        {
            get { return ReportStrings.RptClassic_LOPAClassicScenarioAnalysisPerHazardS; }
        }

        /// <summary>
        /// Title for analysis (separate from OverallReportName, in the case of 'Classic' that is not BowtieXP type of LOPA calc
        /// </summary>
        public override string Title
        {
            get { return ReportStrings.RptClassic_LOPAClassicScenarioAnalysis; }
        }

        /// <summary>
        /// Title for bow-ties from/to file
        /// </summary>
        public override string ReportName
        {
            get { return ReportStrings.Word_Scenarios; }
        }

        /// <summary>
        /// Clears both lists, then splits the hazard display properties currently selected in the
        /// case file into popBack (names found in tmp) and storage (everything else), keeping their
        /// order. Example: selected [A, LP_Threat_Enabling_Factor, B] gives popBack
        /// [LP_Threat_Enabling_Factor] and storage [A, B]. Both lists are filled in place for the
        /// caller, who needs them for the later restore.
        /// </summary>
        private void TurnOffFutureValuesForNow(BowTieCaseFile file, List<StylingPropertyInfo> popBack, List<StylingPropertyInfo> storage)
        {
            string[] tmp = new string[] {
                    "LP_Threat_Initiating_frequency",
                    "LP_Threat_Initiating_frequency_future",
                    "LP_Threat_Enabling_Factor",
                    "LP_Threat_Enabling_Factor_future",
                    "LP_Consequence_Target_Frequency",
                };
            popBack.Clear();
            storage.Clear();
            StylingPropertyInfo[] values = file.DisplayOptions.GetExtraInformationToDisplay(typeof(Hazard), true);
            foreach (StylingPropertyInfo spi in values)
            {
                if (Array.IndexOf(tmp, spi.PropertyName) >= 0) popBack.Add(spi);
                else storage.Add(spi);
            }
            // Only the entries not named in tmp stay selected for Hazard while the report is
            // written.
            file.DisplayOptions.SetExtraInformationToDisplay(typeof(Hazard), storage);
        }

        /// <summary>
        /// Replaces the hazard display selection with the given list as is. GenerateReport passes
        /// storage with popBack appended, so the restored selection holds the same entries, with
        /// the hidden ones moved to the end.
        /// </summary>
        private void TurnBackOnFutureValues(BowTieCaseFile file, List<StylingPropertyInfo> popBack)
        {
            file.DisplayOptions.SetExtraInformationToDisplay(typeof(Hazard), popBack);
        }

        /// <summary>
        /// Build and open report
        /// </summary>
        public override void GenerateReport()
        {
            // No (classic) LOPA info
            OrderedDictionary<Hazard, List<ClassicScenario>> hazardScenarios = ScenariosByHazard;
            // A caller-supplied ScenariosByHazard takes priority. Otherwise every hazard,
            // including nested ones, is listed, even those with no scenarios, which the loop below
            // skips.
            if (hazardScenarios == null)
            {
                hazardScenarios = new OrderedDictionary<Hazard, List<ClassicScenario>>();
                foreach (Hazard h in CaseContext.BowTieGroupContainer.AllRecursiveHazards)
                    hazardScenarios.Add(h, ClassicScenario.Get(h).ToList());
            }

            // NOTE!!! Right now, NO future LOPA in the classic report... lack of time...
            List<StylingPropertyInfo> futureValuesStorage = new List<StylingPropertyInfo>();
            List<StylingPropertyInfo> popBack = new List<StylingPropertyInfo>();
            // This runs before any content is written and is paired with the restore near the end,
            // because it changes the display options stored on the case file itself.
            TurnOffFutureValuesForNow(CaseContext, popBack, futureValuesStorage);


            // Create the report
            DocxHelper writer = new DocxHelper();
            // The output name is the base class's generated name plus the writer's extension, so
            // the writer type decides the file suffix.
            string filename = GenerateOutputFileName() + writer.FileExtension;
            // The subtitle is the analysis Title passed through the case file's ToTerm.
            string subTitle = CaseContext.ToTerm(Title);

            // Start the document (orientation of first page)
            writer.CaseFileName = this.CaseFileTitle;
            writer.SubTitle = subTitle;
            writer.SetFontBaseProperties(8);
            writer.OpenDocument(true);

            // Despite its name, first is false only for the first hazard that has scenarios. Once
            // set, it makes ReportHazardHeader start a new page, so every later hazard begins on
            // its own page. Skipped hazards with no scenarios don't flip it.
            bool first = false;
            foreach (Hazard h in hazardScenarios.Keys)
            {
                List<ClassicScenario> hClassic = hazardScenarios[h];
                if (hClassic.Count == 0) continue;

                // Future columns appear only when the hazard has future numbers filled in. The
                // flag is passed down as doFuture to every table of that hazard's scenarios.
                bool shouldRecalculateAfter = LopaUtils.HasAnyFutureNumbersFilledIn(h);

                ReportContentForHazard(writer, CaseContext, h, shouldRecalculateAfter, first, hClassic);
                first = true;
            }

            // Adding Back LOPA Classic's extra property custom settings
            futureValuesStorage.AddRange(popBack);
            TurnBackOnFutureValues(CaseContext, futureValuesStorage);

            writer.SaveDocument(filename);
            // FinishReport receives the same filename the document was just saved under.
            FinishReport(filename);
        }

        private void ReportContentForHazard(DocxHelper writer, BowTieCaseFile file, Hazard h, bool doFuture, bool first, List<ClassicScenario> hazardScenarios)
        {
            ReportHazardHeader(writer, file, h, first);

            // Same pattern as in GenerateReport: no page break before the hazard's first scenario,
            // which follows the heading directly, and a new page before each later one.
            bool first1 = false;
            foreach (ClassicScenario cs in hazardScenarios)
            {
                ReportClassicScenario(writer, file, h, cs, doFuture, first1);
                first1 = true;
            }

        }

        private void ReportHazardHeader(DocxHelper writer, BowTieCaseFile file, Hazard h, bool first)
        {
            if (first)
            {
                // A new page and blank line come before each hazard heading except the first.
                writer.NewPage();
                writer.NewLine();
            }
            // The int overload is called with 100 for single-cell rows. The array overloads below
            // take column widths that each sum to 100: 58+11+11+10+10, 80+10+10, 59+21+10+10.
            Cell[] cells = writer.GetNewCells(100);
            cells[0].Font = writer.FontHeader2;

            // The heading is the hazard text formatted into a localised template passed through
            // ToTerm.
            cells[0].Value = string.Format(file.ToTerm(ReportStrings.RptBowTieMethodSegmented_Objectives), h.Text);
            writer.WriteTableRow(cells);
        }

        private void ReportClassicScenario(DocxHelper writer, BowTieCaseFile file, Hazard h, ClassicScenario cs, bool doFuture, bool first)
        {
            // The threat may be null, and the description, filter, control list and threat table
            // all check for it. The consequence is dereferenced everywhere, so every scenario must
            // have one.
            Threat t = cs.Threat;
            Consequence c = cs.Consequence;

            if (first)
            {
                writer.NewPage();
            }
            // A blank line precedes every scenario, in addition to the page break for later ones.
            writer.NewLine();

            Cell[] cells = writer.GetNewCells(100);
            cells[0].Font = writer.FontHeader2;
            cells[0].Value = file.ToTerm(ReportStrings.RptBowTieMethodSegmented_Scenario);
            writer.WriteTableRow(cells);

            cells = writer.GetNewCells(100);
            cells[0].BackgroundColor = Color.LightGray;
            cells[0].Font = writer.FontTableColumnHeader;
            cells[0].Borders = true;
            cells[0].Value = file.ToTerm(ReportStrings.RptBowTieMethodSegmented_Description);
            writer.WriteTableRow(cells);

            // The threat-based template is built first. When there is no threat it is replaced by
            // a template that takes only the top event and consequence name, so the dash
            // placeholder never reaches the document.
            string test = file.ToTerm(ReportStrings.RptClassic_Scenario) + string.Format(ReportStrings.BowTieMethodSegmented_Description, t != null ? t.Name : "-", h.TopEvent, c.Name);
            if (t == null) test = file.ToTerm(ReportStrings.RptBowTieMethodSegmented_Scenario) + string.Format(ReportStrings.RptBowTieMethodSegmented_Description3, h.TopEvent, c.Name);
            cells = writer.GetNewCells(100);
            cells[0].Value = test;
            writer.WriteTableRow(cells);

            // The whole thing...
            List<BowTieControl> list = new List<BowTieControl>();
            // Threat controls come before consequence controls. This order becomes the row order
            // of the layers-of-protection table.
            if (t != null) list.AddRange(t.BowTieControls);
            list.AddRange(c.BowTieControls);

            // The filter lists exactly what stays visible in the exported bow-tie image: the
            // hazard, the scenario's threat and consequence, and their controls.
            AdHocFilter filter = new AdHocFilter();
            filter.Visibles.Add(h);
            if (t != null) filter.Visibles.Add(t);
            filter.Visibles.Add(c);
            foreach (BowTieControl bc in list) filter.Visibles.Add(bc);

            // Background colors used
            Color met = file.LopaConfig.CriteriaMetColor;
            Color notMet = file.LopaConfig.CriteriaNotMetColor;
            Color notKnown = file.LopaConfig.UnKnownColor;

            // Scenario figures are computed before anything reads them, including the temp data
            // built from cs and every value written into the tables below.
            cs.Calculate();
            // The consequence's own LOPA values are saved here, then overwritten with this
            // scenario's values so the diagram image shows scenario-specific numbers. The finally
            // block restores the saved values even if the export throws, so the case file keeps
            // its original consequence data.
            LopaUtils.ConsequenceLopaTempData consTemp = LopaUtils.ConsequenceLopaTempData.GetFrom(c); // Backup cons
            try
            {
                // Create a (Current) temp...
                LopaUtils.ConsequenceLopaTempData cons = new LopaUtils.ConsequenceLopaTempData(cs);
                cons.SetOn(c);

                // Add BowTie
                writer.NewLine();
                writer.NewLine();
                DocxImageExport.ExportDiagramImage(
                    writer,
                    file,
                    h,
                    filter,
                    true
                );
            }
            finally
            {
                consTemp.SetOn(c);  // Restore
            }

            //
            // THREAT
            //
            writer.NewPage();
            // The threat section always starts on a new page after the diagram image.
            writer.NewLine();

            if (t != null)
            {
                writer.NewLine();
                // Column widths: threat name 58, then four figure columns. Without doFuture the
                // last two columns are still drawn but stay empty in both rows.
                int[] w = new int[] { 58, 11, 11, 10, 10 };
                cells = writer.GetNewCells(w);
                Cell.SetBorders(cells, true);
                Cell.SetFont(cells, writer.FontTableColumnHeader);
                Cell.SetColors(cells, Color.Black, Color.LightGray);
                cells[0].Value = file.ToTerm(ReportStrings.RptBowTieMethodSegmented_Threat);
                cells[1].Value = file.ToTerm(ReportStrings.RptClassic_InitiatingFrequency);
                cells[1].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Right;
                cells[2].Value = file.ToTerm(ReportStrings.RptBowTieMethodOverall_EnablingFactor);
                cells[2].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Right;
                if (doFuture)
                {
                    cells[3].Value = file.ToTerm(ReportStrings.RptClassic_FutureInitFrequency);
                    cells[3].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Right;
                    cells[4].Value = file.ToTerm(ReportStrings.RptClassic_FutureEnablingFactor);
                    cells[4].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Right;
                }
                writer.WriteTableRow(cells);

                cells = writer.GetNewCells(w);
                Cell.SetBorders(cells, true);
                Cell.SetBorderColor(cells, Color.LightGray);
                // The threat's LOPA comments, if any, appear under its name in small italics via
                // WriteWithTooltipMaybe.
                string tooltip = t.LP_ThreatComments;
                string text = t.Name;
                WriteWithTooltipMaybe(writer, cells[0], text, tooltip);
                cells[1].Value = ShowNormal(cs.ThtCurInit);
                cells[1].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Right;
                cells[2].Value = ShowNormal(cs.ThtCurEnFac);
                cells[2].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Right;
                if (doFuture)
                {
                    cells[3].Value = ShowNormal(cs.ThtFutInit);
                    cells[3].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Right;
                    cells[4].Value = ShowNormal(cs.ThtFutEnFac);
                    cells[4].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Right;
                }
                writer.WriteTableRow(cells);
            }

            //
            // Layers of protection
            //
            if (list.Count > 0)
            {
                // Skipped when neither the threat nor the consequence has controls, so no
                // header-only table is written.
                ReportLayersOfProtection(writer, file, list, doFuture);
            }

            //
            // PFD of all barriers
            //
            writer.NewLine();
            // A label spanning 80 of 100, then the current total PFD of all barriers and, only
            // with doFuture, the future total. The future cell is still bordered when it is empty.
            int[] w1 = new int[] { 80, 10, 10 };
            cells = writer.GetNewCells(w1);
            Cell.SetBorderColor(cells, Color.LightGray);
            cells[0].Font = writer.FontTableColumnHeader;
            cells[0].Value = file.ToTerm(ReportStrings.RptBowTieMethodSegmented_PFDForAllBowTieControlM);
            cells[1].Value = ShowNormal(cs.BarrCurTot);
            cells[1].Borders = true;
            cells[1].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Right;
            cells[2].Borders = true;
            cells[2].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Right;
            cells[2].Value = null;
            if (doFuture)
            {
                cells[2].Value = ShowNormal(cs.BarrFutTot);
            }
            writer.WriteTableRow(cells);
            writer.NewLine();

            //
            // Consequence
            //
            cells = writer.GetNewCells(100);
            cells[0].Font = writer.FontHeader2;
            cells[0].Value = file.ToTerm(ReportStrings.RptBowTieMethodSegmented_ResidualRisk);
            writer.WriteTableRow(cells);
            cells = writer.GetNewCells(100);
            cells[0].BackgroundColor = Color.LightGray;
            cells[0].Font = writer.FontTableColumnHeader;
            cells[0].Borders = true;
            cells[0].Value = file.ToTerm(ReportStrings.RptBowTieMethodSegmented_Consequence);
            writer.WriteTableRow(cells);

            // One cells array is reused for all six residual-risk rows. Column 0 carries the
            // consequence name only in the first row and is cleared afterwards, column 1 holds the
            // row label, column 2 the current value and column 3 the future value. Alignment,
            // borders and fonts set here carry over to later rows because the same Cell objects
            // are written again.
            int[] w2 = new int[] { 59, 21, 10, 10 };
            cells = writer.GetNewCells(w2);
            Cell.SetBorderColor(cells, Color.LightGray);
            string tt = c.Name;
            string txt = c.LP_ConsequenceComments;
            // tt holds the consequence name, written as the main text, and txt holds its comments,
            // shown beneath it.
            WriteWithTooltipMaybe(writer, cells[0], tt, txt);
            cells[1].Font = writer.FontTableColumnHeader;
            cells[1].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Right;
            cells[2].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Right;
            cells[2].Borders = true;
            cells[3].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Right;
            cells[3].Borders = true;
            cells[1].Value = file.ToTerm(ReportStrings.RptClassic_ConditionalModifier);
            cells[2].Value = ShowNormal(cs.CsqCurCondmod);
            cells[3].Value = null;
            if (doFuture)
            {
                cells[3].Value = ShowNormal(cs.CsqFutCondmod);
            }
            writer.WriteTableRow(cells);
            cells[0].Value = null;
            cells[1].Value = file.ToTerm(ReportStrings.RptBowTieMethodSegmented_ConsequenceSFrequency);
            // When the current result is unknown, the configured placeholder replaces the number.
            // The future column follows the same rule using UnknownFut.
            cells[2].Value = cs.UnknownCur ? LopaConfig.UnknownResultValue : FormatNumber(cs.CsqCurFreq);
            cells[3].Value = null;
            if (doFuture)
            {
                cells[3].Value = cs.UnknownFut ? LopaConfig.UnknownResultValue : FormatNumber(cs.CsqFutFreq);
            }
            writer.WriteTableRow(cells);
            cells[0].Value = null;
            cells[1].Value = file.ToTerm(ReportStrings.RptBowTieMethodSegmented_ConsequenceSTargetFrequency);
            // The target frequency is one criterion for both states, so CsqCrit fills the current
            // and future columns alike.
            cells[2].Value = ShowNormal(cs.CsqCrit);
            cells[3].Value = null;
            if (doFuture)
            {
                cells[3].Value = ShowNormal(cs.CsqCrit);
            }
            writer.WriteTableRow(cells);
            cells[0].Value = null;
            cells[1].Value = file.ToTerm(ReportStrings.RptBowTieMethodOverall_GAP);
            cells[2].Value = null;
            // The gap cell stays blank when the result is unknown and also when the target is met.
            // A number appears only for a known, unmet target.
            if (!cs.UnknownCur)
            {
                if (!cs.MetCur) cells[2].Value = FormatNumber(cs.GapCur);
            }
            cells[3].Value = null;
            if (doFuture)
            {
                if (!cs.UnknownFut)
                {
                    if (!cs.MetFut) cells[3].Value = FormatNumber(cs.GapFut);
                }
            }
            writer.WriteTableRow(cells);

            cells[0].Value = null;
            cells[1].Value = file.ToTerm(ReportStrings.RptClassic_AdditionalRiskReductionFactor);
            cells[2].Value = null;
            // The risk reduction factor needs both a known result and a value. If either is
            // missing, the cell stays blank.
            if (!cs.UnknownCur) if (cs.ResRiskFactCur.HasValue) cells[2].Value = FormatNumber(cs.ResRiskFactCur.Value);
            cells[3].Value = null;
            if (doFuture)
            {
                if (!cs.UnknownFut) if (cs.ResRiskFactFut.HasValue) cells[3].Value = FormatNumber(cs.ResRiskFactFut.Value);
            }
            writer.WriteTableRow(cells);

            cells[0].Value = null;
            cells[1].Value = file.ToTerm(ReportStrings.RptBowTieMethodOverall_TargetMet);
            // Centre alignment and the header font apply to this final row only, since nothing is
            // written with these cells afterwards.
            cells[2].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Center;
            cells[2].Font = writer.FontTableColumnHeader;
            cells[3].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Center;
            cells[3].Font = writer.FontTableColumnHeader;

            // A known result shows yes or no on the configured met or not-met colour. An unknown
            // result shows the placeholder on the unknown colour.
            if (!cs.UnknownCur)
            {
                cells[2].Value = cs.MetCur ? ReportStrings.RptBowTieMethodOverall_YES : ReportStrings.RptBowTieMethodOverall_NO;
                cells[2].BackgroundColor = cs.MetCur ? met : notMet;
            }
            else
            {
                cells[2].Value = LopaConfig.UnknownResultValue;
                cells[2].BackgroundColor = notKnown;
            }
            cells[3].Value = null;
            // The future cell starts empty and transparent and keeps that when doFuture is false.
            cells[3].BackgroundColor = Color.Transparent;
            if (doFuture)
            {
                if (!cs.UnknownFut)
                {
                    cells[3].Value = cs.MetFut ? ReportStrings.RptBowTieMethodOverall_YES : ReportStrings.RptBowTieMethodOverall_NO;
                    cells[3].BackgroundColor = cs.MetFut ? met : notMet;
                }
                else
                {
                    cells[3].Value = LopaConfig.UnknownResultValue;
                    cells[3].BackgroundColor = notKnown;
                }
            }
            writer.WriteTableRow(cells);
        }

        /// <summary>
        /// Writes a heading row with Current and Future labels, a column-header row, then one row
        /// per control in list order. The widths 7+41+10+22 add up to 80, so the two 10-wide PFD
        /// columns sit exactly beneath the Current and Future labels of the 80+10+10 heading row.
        /// </summary>
        private void ReportLayersOfProtection(DocxHelper writer, BowTieCaseFile file, List<BowTieControl> list, bool doFuture)
        {
            writer.NewLine();
            int[] w = new int[] { 80, 10, 10 };
            Cell[] cells = writer.GetNewCells(w);
            Cell.SetFont(cells, writer.FontTableColumnHeader);
            cells[0].Value = file.ToTerm(ReportStrings.RptBowTieMethodSegmented_LayersOfProtection);
            cells[1].Value = file.ToTerm(ReportStrings.RptBowTieMethodOverall_Current);
            cells[1].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Right;
            if (doFuture)
            {
                cells[2].Value = file.ToTerm(ReportStrings.RptBowTieMethodOverall_Future);
                cells[2].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Right;
            }
            writer.WriteTableRow(cells);

            int[] w1 = new int[] { 7, 41, 10, 22, 10, 10 };
            cells = writer.GetNewCells(w1);
            Cell.SetColors(cells, Color.Black, Color.LightGray);
            Cell.SetFont(cells, writer.FontTableColumnHeader);
            Cell.SetBorders(cells, true);
            cells[0].Value = file.ToTerm(ReportStrings.RptClassic_No);
            cells[1].Value = file.ToTerm(ReportStrings.RptClassic_BowTieControl);
            cells[2].Value = file.ToTerm(ReportStrings.RptClassic_BowTieControlSSide);
            cells[3].Value = file.ToTerm(ReportStrings.RptClassic_ControlType);
            cells[4].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Right;
            cells[4].Value = file.ToTerm(ReportStrings.RptBowTieMethodOverall_PFD);
            if (doFuture)
            {
                cells[5].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Right;
                cells[5].Value = file.ToTerm(ReportStrings.RptBowTieMethodOverall_PFD);
            }
            writer.WriteTableRow(cells);
            foreach (BowTieControl bc in list)
            {
                cells = writer.GetNewCells(w1);
                Cell.SetBorderColor(cells, Color.LightGray);
                Cell.SetBorders(cells, true);

                cells[0].Value = bc.Code;
                string tooltip = bc.LP_Comments;
                WriteWithTooltipMaybe(writer, cells[1], bc.Name, tooltip);
                // The side depends on the control's parent: proactive under a threat, reactive
                // under a consequence. Any other parent leaves the cell empty.
                if (bc.Parent is Threat) cells[2].Value = ReportStrings.RptClassic_Proactive;
                if (bc.Parent is Consequence) cells[2].Value = ReportStrings.RptClassic_Reactive;
                // A type that is a null value prints as empty text rather than its description.
                cells[3].Value = bc.Type.IsNullValue ? "" : bc.Type.Description;
                cells[4].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Right;
                // Per-control PFDs come from LopaUtils. The future PFD is filled only with
                // doFuture, leaving the bordered cell empty otherwise.
                cells[4].Value = ShowNormal(LopaUtils.BarrierPfd(bc));
                cells[5].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Right;
                cells[5].Value = null;
                if (doFuture) cells[5].Value = ShowNormal(LopaUtils.BarrierFuturePfd(bc));
                writer.WriteTableRow(cells);
            }
        }

        /// <summary>
        /// Sets the cell's value to an array of runs instead of a plain string. The first run holds
        /// the text. A non-empty tooltip adds a second run that starts on a new line, in size 7
        /// italic of the writer's font family. A null or empty tooltip gives a single run.
        /// </summary>
        private void WriteWithTooltipMaybe(DocxHelper writer, Cell cell, string text, string tooltip)
        {
            Run[] runs;
            if (!string.IsNullOrEmpty(tooltip)) runs = new Run[2];
            else runs = new Run[1];

            Run r1 = new Run();
            // Font and colour are read from the cell, so settings made on it before this call
            // carry into the text run. The tooltip run reuses the same colour.
            r1.Font = cell.Font;
            r1.FontColor = cell.ForegroundColor;
            r1.Text = text;
            runs[0] = r1;
            if (!string.IsNullOrEmpty(tooltip))
            {
                Run r = new Run();
                r.Text = Environment.NewLine + tooltip;
                r.Font = new Font(writer.FontFamily, 7, FontStyle.Italic);
                r.FontColor = r1.FontColor;
                runs[1] = r;
            }
            cell.Value = runs;
        }
    }
}
