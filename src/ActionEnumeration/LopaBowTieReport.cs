/*
 * Builds a docx report that walks each chosen hazard through a LOPA breakdown: a header, an
 * overview diagram with a per-threat frequency table, the hazard's residual risk, one scenario
 * page per included threat, and one scenario per consequence with its own residual risk.
 * GenerateReport first raises SelectionRequested so a listener can pick hazards or cancel; without
 * a selection every hazard in the case file is used. WriteHazardSection fixes the section order
 * and computes showFuture once per hazard, which decides whether every table below fills its
 * future column. Tables are written row by row by reusing one Cell array, so each row clears or
 * overwrites what the previous row left behind. Threats with LP_ExcludeFromLopaCalc set are left
 * out of counts, tables, pages and diagrams through the ThreatFilters predicates.
 */
using System;
using System.Linq;

namespace ActionEnumeration
{
#pragma warning disable 184,219,402,612,618
/// <summary>
/// Report section that writes one docx per run. It reads the case through CaseContext and
/// CaseFileTitle and keeps no state of its own besides the selection event's handler list.
/// </summary>
public sealed class LopaBowTieReport : BowTieReportSectionBase
{
    /// <summary>
    /// Backing delegate for SelectionRequested. It is null while no handler is attached and changes
    /// only through the compare-and-swap loops in the event accessors. The attribute hides it from
    /// debugger variable views.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private global::Tordaza.BowTieXP.Data.IReportRequestSelectionEventHandler selectionRequested;

    public LopaBowTieReport(global::Tordaza.BowTieXP.Data.BowTieCaseFile caseFile) : base(caseFile)
    {}

    /// <summary>
    /// Private parameterless constructor that runs the case-file constructor over the empty case
    /// file from BowTieReportSectionBase.CreateEmptyCaseFile.
    /// </summary>
    LopaBowTieReport() : this(BowTieReportSectionBase.CreateEmptyCaseFile())
    {}

    public override global::Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum[] RequiredLicenses
    {
        get
        {
            // The array holds a single element, the two license values combined with a bitwise OR,
            // not two separate entries.
            return new global::Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum[] {global::Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum.BowTieXP | global::Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum.Lopa};
        }
    }

    /// <summary>
    /// GenerateReport also uses this value, translated through CaseContext.ToTerm, as the document
    /// subtitle.
    /// </summary>
    public override string Title
    {
        get
        {
            return ReportStrings.RptBowTieMethodSegmented_LOPAScenarioOverviewAndSegmentsBowTie;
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
            // Concatenates the title, resource string 17936 and the warning text in that order
            // with no extra spacing. The same resource id prefixes comment text in
            // SetNameWithComments.
            return ReportStrings.RptBowTieMethodSegmented_LOPAScenarioOverviewAndSegmentsBowTie + StringTable.GetResourceString(17936) + ReportStrings.RptBowTieMethodOverall_WarningPleaseNoteThatThisReportMightTake;
        }
    }

    public override string ReportName
    {
        get
        {
            return StringTable.GetResourceString(442766);
        }
    }

    /// <summary>
    /// Add and remove run without locks. Each reads the current delegate list, builds a combined or
    /// reduced list, and swaps it in with Interlocked.CompareExchange only if the field still holds
    /// the list that was read. If another thread changed it in between, CompareExchange returns
    /// that newer list and the loop retries against it, so a concurrent subscription is not lost.
    /// </summary>
    public event global::Tordaza.BowTieXP.Data.IReportRequestSelectionEventHandler SelectionRequested
    {
            add
            {
                global::Tordaza.BowTieXP.Data.IReportRequestSelectionEventHandler current = selectionRequested;
                global::Tordaza.BowTieXP.Data.IReportRequestSelectionEventHandler previous;
                do
                {
                    previous = current;
                    global::Tordaza.BowTieXP.Data.IReportRequestSelectionEventHandler combined = (global::Tordaza.BowTieXP.Data.IReportRequestSelectionEventHandler)global::System.Delegate.Combine(previous, value);
                    current = global::System.Threading.Interlocked.CompareExchange(ref selectionRequested, combined, previous);
                }
                while (!ReferenceEquals(current, previous))
                ;
            }
            remove
            {
                global::Tordaza.BowTieXP.Data.IReportRequestSelectionEventHandler current = selectionRequested;
                global::Tordaza.BowTieXP.Data.IReportRequestSelectionEventHandler previous;
                do
                {
                    previous = current;
                    // Delegate.Remove drops the last matching occurrence of value. Removing a
                    // handler that was never added leaves the list as it was, and removing the
                    // only handler yields null.
                    global::Tordaza.BowTieXP.Data.IReportRequestSelectionEventHandler remaining = (global::Tordaza.BowTieXP.Data.IReportRequestSelectionEventHandler)global::System.Delegate.Remove(previous, value);
                    current = global::System.Threading.Interlocked.CompareExchange(ref selectionRequested, remaining, previous);
                }
                while (!ReferenceEquals(current, previous))
                ;
            }
    }

    /// <summary>
    /// Invokes every attached handler with this report as sender. With no handler attached, the
    /// args keep exactly the state GenerateReport gave them.
    /// </summary>
    private void OnSelectionRequested(global::Tordaza.BowTieXP.Data.IReportRequestSelectionEventArgs args)
    {
        if (selectionRequested != null)
        {
            selectionRequested(this, args);
        }
    }

    /// <summary>
    /// Runs the whole report. It asks listeners for a hazard selection, writes one section per
    /// hazard into a new document, saves it under a generated name, and hands that name to
    /// FinishReport. Saving comes only after every section is written, so an exception inside a
    /// section stops the method before anything is saved.
    /// </summary>
    public override void GenerateReport()
    {
        global::Tordaza.BowTieXP.Data.IReportRequestSelectionEventArgs args = new global::Tordaza.BowTieXP.Data.IReportRequestSelectionEventArgs();
        // TypeToSelect tells a listener that hazards are wanted. The listener may fill Selection,
        // set Cancel, or do neither.
        args.TypeToSelect = typeof(global::Tordaza.BowTieXP.Data.Hazard);
        OnSelectionRequested(args);
        // A cancelled selection ends the run before any document is opened.
        if (args.Cancel)
        {
            return;
        }
        // This empty list is replaced in both branches below.
        global::System.Collections.Generic.List<global::Tordaza.BowTieXP.Data.Hazard> hazards = new global::System.Collections.Generic.List<global::Tordaza.BowTieXP.Data.Hazard>();
        // Selection items are converted with Cast<Hazard>, so an item that is not a Hazard makes
        // ToList throw InvalidCastException. Without a selection, every hazard from
        // CaseContext.BowTieGroupContainer.AllRecursiveHazards is used. An empty list still
        // produces a saved document, just with no hazard sections.
        if (args.Selection != null)
        {
            hazards = global::System.Linq.Enumerable.ToList(global::System.Linq.Enumerable.Cast<global::Tordaza.BowTieXP.Data.Hazard>(args.Selection));
        }
        else
        {
            hazards = global::System.Linq.Enumerable.ToList(CaseContext.BowTieGroupContainer.AllRecursiveHazards);
        }
        global::Ralnono.OpenXml.Docx.DocxHelper docx = new global::Ralnono.OpenXml.Docx.DocxHelper();
        // The helper's FileExtension is appended to the base name produced by
        // GenerateOutputFileName.
        string fileName = BowTieReportSectionBase.GenerateOutputFileName() + docx.FileExtension;
        string subTitle = CaseContext.ToTerm(Title);
        // Case file name, subtitle and the 8-point base font are all set before OpenDocument is
        // called.
        docx.CaseFileName = CaseFileTitle;
        docx.SubTitle = subTitle;
        docx.SetFontBaseProperties(8f);
        docx.OpenDocument(false);
        // False for the first hazard and true from then on, so every section but the first starts
        // on a new page. With hazards A, B and C, page breaks come before B and C only.
        bool newPage = false;
        // Explicit enumeration with disposal in finally behaves like a foreach over the list.
        global::System.Collections.Generic.IEnumerator<global::Tordaza.BowTieXP.Data.Hazard> enumerator = hazards.GetEnumerator();
        try
        {
            global::Tordaza.BowTieXP.Data.Hazard hazard;
            while (enumerator.MoveNext())
            {
                hazard = enumerator.Current;
                WriteHazardSection(docx, CaseContext, hazard, newPage);
                newPage = true;
            }
        }
        finally
        {
            global::System.IDisposable disposable = enumerator as global::System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        // FinishReport receives the same file name that was just saved.
        docx.SaveDocument(fileName);
        BowTieReportSectionBase.FinishReport(fileName);
    }

    /// <summary>
    /// Writes one hazard's full section in this order: optional page break, header, yellow banner,
    /// then the scenario overview, diagram and threat frequency table (only when some threat is
    /// included), then residual risk, one page per included threat, and finally the consequences.
    /// The showFuture flag passed everywhere keeps future columns either all filled or all blank
    /// for this hazard.
    /// </summary>
    private void WriteHazardSection(global::Ralnono.OpenXml.Docx.DocxHelper docx, global::Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, global::Tordaza.BowTieXP.Data.Hazard hazard, bool newPage)
    {
        if (newPage)
        {
            docx.NewPage();
        }
        WriteHazardHeader(docx, caseFile, hazard);
        // True when LopaUtils.HasAnyFutureNumbersFilledIn reports any future number for this
        // hazard. It is the only switch for future columns in this section.
        bool showFuture = global::Tordaza.BowTieXP.Data.Lopa.LopaUtils.HasAnyFutureNumbersFilledIn(hazard);
        global::Ralnono.Reporting.Cell[] cells = null;
        // A single cell of width 100 spans the table. Every multi-column row in this report also
        // uses widths that add up to 100.
        cells = docx.GetNewCells(new int[]{100});
        cells[0].BackgroundColor = global::System.Drawing.Color.Yellow;
        cells[0].Font = docx.FontTableColumnHeader;
        cells[0].Value = caseFile.ToTerm(ReportStrings.RptBowTieMethodSegmented_HazardPTopEventFrequency);
        docx.WriteTableRow(cells);
        // Counts threats whose LP_ExcludeFromLopaCalc is false; three threats with one excluded
        // give 2. The predicate delegate is created on first use and cached in a static
        // ThreatFilters field, so later hazards reuse it.
        int includedThreatCount = hazard.Threats.Where(ThreatFilters.IncludedThreatFilter ?? (ThreatFilters.IncludedThreatFilter = new global::System.Func<global::Tordaza.BowTieXP.Data.Threat, bool>(ThreatFilters.Instance.IsIncludedInLopa))).Count<global::Tordaza.BowTieXP.Data.Threat>();
        bool consequenceNewPage;
        // With no included threat, the overview heading, diagram and frequency table are skipped,
        // but residual risk and consequences are still written.
        if (includedThreatCount > 0)
        {
            docx.NewLine();
            cells = docx.GetNewCells(new int[]{100});
            cells[0].Font = docx.FontHeader2;
            cells[0].Value = caseFile.ToTerm(ReportStrings.RptBowTieMethodSegmented_OverviewScenario);
            docx.WriteTableRow(cells);
            cells = docx.GetNewCells(new int[]{100});
            cells[0].BackgroundColor = global::System.Drawing.Color.LightGray;
            cells[0].Font = docx.FontTableColumnHeader;
            cells[0].Borders = true;
            cells[0].Value = caseFile.ToTerm(ReportStrings.RptBowTieMethodSegmented_Description);
            docx.WriteTableRow(cells);
            // The plural wording is the default and is swapped for the singular one only when
            // exactly one threat is included. Both versions append hazard.TopEvent directly after
            // the translated text.
            string description = caseFile.ToTerm(ReportStrings.RptBowTieMethodSegmented_MultipleThreatMLeadingToHazardPTopEvent) + hazard.TopEvent;
            if (includedThreatCount == 1)
            {
                description = caseFile.ToTerm(ReportStrings.RptBowTieMethodSegmented_SingleThreatMLeadingToHazardPTopEvent) + hazard.TopEvent;
            }
            cells = docx.GetNewCells(new int[]{100});
            cells[0].Font = docx.FontNormal;
            cells[0].Value = description;
            docx.WriteTableRow(cells);
            docx.NewLine();
            WriteHazardOverviewDiagram(docx, caseFile, hazard);
            // A page break separates the overview diagram from the threat frequency table.
            docx.NewPage();
            docx.NewLine();
            WriteThreatFrequencyTable(docx, caseFile, hazard, showFuture);
        }
        // Residual risk is written for every hazard, even one without included threats.
        WriteResidualRisk(docx, caseFile, hazard, showFuture);
        // Uses the same inclusion test as the count above, so the number of threat scenario pages
        // equals includedThreatCount.
        global::Tordaza.BowTieXP.Data.Threat[] threats = hazard.Threats.Where(ThreatFilters.IncludedThreatPredicate ?? (ThreatFilters.IncludedThreatPredicate = new global::System.Func<global::Tordaza.BowTieXP.Data.Threat, bool>(ThreatFilters.Instance.IsIncludedInLopaPredicate))).ToArray<global::Tordaza.BowTieXP.Data.Threat>();
        foreach (global::Tordaza.BowTieXP.Data.Threat threat in threats)
        {
            WriteThreatScenario(docx, caseFile, hazard, threat, showFuture);
        }
        // The consequences banner and its new page appear only when there is at least one
        // consequence. With none, nothing of the consequence part is written.
        if (hazard.Consequences.Count > 0)
        {
            docx.NewPage();
            docx.NewLine();
            cells = docx.GetNewCells(new int[]{100});
            cells[0].BackgroundColor = global::System.Drawing.Color.Yellow;
            cells[0].Font = docx.FontTableColumnHeader;
            cells[0].Value = caseFile.ToTerm(ReportStrings.RptBowTieMethodSegmented_ConsequenceSFrequencies);
            docx.WriteTableRow(cells);
        }
        // The first consequence follows the banner on the same page. Each later one gets a page
        // break inside WriteConsequenceScenario.
        consequenceNewPage = false;
        global::System.Collections.Generic.IEnumerator<global::Tordaza.BowTieXP.Data.Consequence> enumerator = hazard.Consequences.GetEnumerator();
        try
        {
            global::Tordaza.BowTieXP.Data.Consequence consequence;
            while (enumerator.MoveNext())
            {
                consequence = enumerator.Current;
                WriteConsequenceScenario(docx, caseFile, hazard, consequence, showFuture, consequenceNewPage);
                if (!consequenceNewPage)
                {
                    consequenceNewPage = true;
                }
            }
        }
        finally
        {
            global::System.IDisposable disposable = enumerator as global::System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    /// <summary>
    /// Formats resource string 442825, translated through ToTerm, with hazard.Text as argument {0}.
    /// It then switches the font back to FontNormal for the content that follows.
    /// </summary>
    private void WriteHazardHeader(global::Ralnono.OpenXml.Docx.DocxHelper docx, global::Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, global::Tordaza.BowTieXP.Data.Hazard hazard)
    {
        docx.NewLine();
        docx.SetFont(docx.FontHeader2);
        docx.Write(string.Format(caseFile.ToTerm(StringTable.GetResourceString(442825)), hazard.Text));
        docx.NewLine();
        docx.SetFont(docx.FontNormal);
    }

    /// <summary>
    /// Writes two header rows and one row per included threat, holding its current frequency and,
    /// only when showFuture is true, its future frequency. Columns 1 and 2 are right-aligned on
    /// every row because each row starts from fresh cells.
    /// </summary>
    private void WriteThreatFrequencyTable(global::Ralnono.OpenXml.Docx.DocxHelper docx, global::Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, global::Tordaza.BowTieXP.Data.Hazard hazard, bool showFuture)
    {
        // Widths 60/20/20 are for name, current and future. The first header row leaves column 0
        // empty and only labels the two value columns.
        int[] columnWidths = new int[]{60, 20, 20};
        global::Ralnono.Reporting.Cell[] cells = docx.GetNewCells(columnWidths);
        cells[1].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
        cells[2].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
        global::Ralnono.Reporting.Cell.SetFont(cells, docx.FontTableColumnHeader);
        cells[1].Value = ReportStrings.RptBowTieMethodOverall_Current;
        if (showFuture)
        {
            cells[2].Value = ReportStrings.RptBowTieMethodOverall_Future;
        }
        docx.WriteTableRow(cells);
        cells = docx.GetNewCells(columnWidths);
        global::Ralnono.Reporting.Cell.SetColors(cells, global::System.Drawing.Color.Black, global::System.Drawing.Color.LightGray);
        global::Ralnono.Reporting.Cell.SetBorders(cells, true);
        cells[1].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
        cells[2].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
        global::Ralnono.Reporting.Cell.SetFont(cells, docx.FontTableColumnHeader);
        cells[0].Value = caseFile.ToTerm(StringTable.GetResourceString(381876));
        // Both value columns carry the same top event frequency label; the row above tells them
        // apart as current and future.
        cells[1].Value = ReportStrings.RptBowTieMethodOverall_TopEventFrequency;
        if (showFuture)
        {
            cells[2].Value = ReportStrings.RptBowTieMethodOverall_TopEventFrequency;
        }
        docx.WriteTableRow(cells);
        global::Tordaza.BowTieXP.Data.Threat[] threats = hazard.Threats.Where(ThreatFilters.IncludedThreatsForTable ?? (ThreatFilters.IncludedThreatsForTable = new global::System.Func<global::Tordaza.BowTieXP.Data.Threat, bool>(ThreatFilters.Instance.IsIncludedInLopaTable))).ToArray<global::Tordaza.BowTieXP.Data.Threat>();
        foreach (global::Tordaza.BowTieXP.Data.Threat threat in threats)
        {
            cells = docx.GetNewCells(columnWidths);
            global::Ralnono.Reporting.Cell.SetBorderColor(cells, global::System.Drawing.Color.LightGray);
            global::Ralnono.Reporting.Cell.SetBorders(cells, true);
            cells[1].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
            cells[2].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
            cells[0].Value = threat.Name;
            cells[1].Value = FormatNumber(threat.LP_CurThreatFrequency);
            // Cleared explicitly so the future cell stays blank unless showFuture fills it.
            cells[2].Value = null;
            if (showFuture)
            {
                cells[2].Value = FormatNumber(threat.LP_FutThreatFrequency);
            }
            docx.WriteTableRow(cells);
        }
    }

    /// <summary>
    /// Writes the hazard's residual-risk block: a heading, a grey label row, then a four-column
    /// table with rows for total frequency, target frequency, gap, and whether the target is met,
    /// each with a current and a future column. A zero LP_HazardAcceptanceCriteria means no
    /// criteria, so target and gap stay empty and target-met is not evaluated.
    /// </summary>
    private void WriteResidualRisk(global::Ralnono.OpenXml.Docx.DocxHelper docx, global::Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, global::Tordaza.BowTieXP.Data.Hazard hazard, bool showFuture)
    {
        // An acceptance criteria of exactly zero counts as not set.
        bool hasCriteria = hazard.LP_HazardAcceptanceCriteria != 0d;
        double currentFrequency = hazard.LP_CurHazardFrequency;
        double futureFrequency = hazard.LP_FutHazardFrequency;
        double criteria = hazard.LP_HazardAcceptanceCriteria;
        // Both gaps come from LopaUtils.Gap with the same criteria. They are computed every time
        // but shown only under the conditions below.
        double currentGap = global::Tordaza.BowTieXP.Data.Lopa.LopaUtils.Gap(criteria, currentFrequency);
        double futureGap = global::Tordaza.BowTieXP.Data.Lopa.LopaUtils.Gap(criteria, futureFrequency);
        global::System.Drawing.Color metColor = caseFile.LopaConfig.CriteriaMetColor;
        global::System.Drawing.Color notMetColor = caseFile.LopaConfig.CriteriaNotMetColor;
        global::System.Drawing.Color unknownColor = caseFile.LopaConfig.UnKnownColor;
        docx.NewLine();
        global::Ralnono.Reporting.Cell[] cells = docx.GetNewCells(new int[]{100});
        cells[0].Font = docx.FontHeader2;
        cells[0].Value = ReportStrings.RptBowTieMethodSegmented_ResidualRisk;
        docx.WriteTableRow(cells);
        cells = docx.GetNewCells(new int[]{100});
        cells[0].Borders = true;
        global::Ralnono.Reporting.Cell.SetFont(cells, docx.FontTableColumnHeader);
        global::Ralnono.Reporting.Cell.SetColors(cells, global::System.Drawing.Color.Black, global::System.Drawing.Color.LightGray);
        cells[0].Value = caseFile.ToTerm(StringTable.GetResourceString(238901));
        docx.WriteTableRow(cells);
        // Widths 38/22/20/20. Column 0 holds the top event on the first row only, column 1 holds
        // the row label, and columns 2 and 3 hold the current and future values, which alone get
        // light grey borders.
        int[] columnWidths = new int[]{38, 22, 20, 20};
        cells = docx.GetNewCells(columnWidths);
        cells[1].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
        cells[2].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
        cells[3].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
        cells[2].BorderColor = global::System.Drawing.Color.LightGray;
        cells[3].BorderColor = global::System.Drawing.Color.LightGray;
        cells[2].Borders = true;
        cells[3].Borders = true;
        cells[1].Font = docx.FontTableColumnHeader;
        cells[0].Value = hazard.TopEvent;
        cells[1].Value = caseFile.ToTerm(ReportStrings.RptBowTieMethodSegmented_TotalHazardPTopEventFrequency);
        cells[2].Value = FormatNumber(currentFrequency);
        cells[3].Value = null;
        if (showFuture)
        {
            cells[3].Value = FormatNumber(futureFrequency);
        }
        docx.WriteTableRow(cells);
        // The same cells array is written again for each following row, so column 0 is cleared and
        // columns 1 to 3 are reassigned or nulled row by row.
        cells[0].Value = null;
        cells[1].Value = caseFile.ToTerm(ReportStrings.RptBowTieMethodSegmented_TotalHazardPTopEventTargetFrequency);
        // Without criteria both target cells become empty strings. The future one stays null
        // unless showFuture is true.
        cells[2].Value = hasCriteria ? BowTieReportSectionBase.FormatNumber(criteria) : "";
        cells[3].Value = null;
        if (showFuture)
        {
            cells[3].Value = hasCriteria ? BowTieReportSectionBase.FormatNumber(criteria) : "";
        }
        docx.WriteTableRow(cells);
        cells[0].Value = null;
        cells[1].Value = caseFile.ToTerm(ReportStrings.RptBowTieMethodOverall_GAP);
        cells[2].Value = null;
        // The gap cell stays null when the current frequency is zero. It becomes an empty string
        // when criteria are missing or the gap is zero, and shows the formatted gap otherwise. For
        // example, a frequency of 0 leaves it null whatever the gap is.
        if (currentFrequency != 0d)
        {
            cells[2].Value = hasCriteria && currentGap != 0d ? BowTieReportSectionBase.FormatNumber(currentGap) : "";
        }
        cells[3].Value = null;
        if (showFuture)
        {
            if (futureFrequency != 0d)
            {
                cells[3].Value = hasCriteria && futureGap != 0d ? BowTieReportSectionBase.FormatNumber(futureGap) : "";
            }
        }
        docx.WriteTableRow(cells);
        cells[0].Value = null;
        cells[1].Value = caseFile.ToTerm(ReportStrings.RptBowTieMethodOverall_TargetMet);
        cells[2].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Center;
        cells[2].Font = docx.FontTableColumnHeader;
        cells[3].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Center;
        cells[3].Font = docx.FontTableColumnHeader;
        // Without criteria, column 2 is not reassigned and keeps the gap row's blank value (null
        // or empty string). With criteria, a zero frequency gives UnknownResultValue on the
        // unknown colour. Otherwise LopaUtils.IsLessOrEqual(frequency, criteria) picks YES with
        // the met colour or NO with the not-met colour.
        if (hasCriteria)
        {
            if (currentFrequency == 0d)
            {
                cells[2].Value = global::Tordaza.BowTieXP.Data.Lopa.LopaConfig.UnknownResultValue;
                cells[2].BackgroundColor = unknownColor;
            }
            else
            {
                bool met = global::Tordaza.BowTieXP.Data.Lopa.LopaUtils.IsLessOrEqual(currentFrequency, criteria);
                cells[2].Value = met ? ReportStrings.RptBowTieMethodOverall_YES : ReportStrings.RptBowTieMethodOverall_NO;
                cells[2].BackgroundColor = met ? metColor : notMetColor;
            }
        }
        // The future cell is reset to null and transparent before the check, so it stays blank
        // unless both showFuture and hasCriteria hold. The non-short-circuit & gives the same
        // result as && for these two bools.
        cells[3].Value = null;
        cells[3].BackgroundColor = global::System.Drawing.Color.Transparent;
        if (showFuture & hasCriteria)
        {
            if (futureFrequency == 0d)
            {
                cells[3].Value = global::Tordaza.BowTieXP.Data.Lopa.LopaConfig.UnknownResultValue;
                cells[3].BackgroundColor = unknownColor;
            }
            else
            {
                bool futureMet = global::Tordaza.BowTieXP.Data.Lopa.LopaUtils.IsLessOrEqual(futureFrequency, criteria);
                cells[3].Value = futureMet ? ReportStrings.RptBowTieMethodOverall_YES : ReportStrings.RptBowTieMethodOverall_NO;
                cells[3].BackgroundColor = futureMet ? metColor : notMetColor;
            }
        }
        docx.WriteTableRow(cells);
    }

    /// <summary>
    /// Adds the hazard and each included threat to an AdHocFilter's Visibles, then exports the
    /// diagram through DocxImageExport with that filter. Consequences and controls are not among
    /// the added items. Blank lines surround the image.
    /// </summary>
    private static void WriteHazardOverviewDiagram(global::Ralnono.OpenXml.Docx.DocxHelper docx, global::Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, global::Tordaza.BowTieXP.Data.Hazard hazard)
    {
        docx.NewLine();
        global::Tordaza.BowTieXP.Diagram.AdHocFilter filter = new global::Tordaza.BowTieXP.Diagram.AdHocFilter();
        filter.Visibles.Add(hazard);
        global::Tordaza.BowTieXP.Data.Threat[] threats = hazard.Threats.Where(ThreatFilters.ThreatVisibilityFilter ?? (ThreatFilters.ThreatVisibilityFilter = new global::System.Func<global::Tordaza.BowTieXP.Data.Threat, bool>(ThreatFilters.Instance.IsIncludedInLopaVisible))).ToArray<global::Tordaza.BowTieXP.Data.Threat>();
        foreach (global::Tordaza.BowTieXP.Data.Threat threat in threats)
        {
            filter.Visibles.Add(threat);
        }
        DocxImageExport.ExportDiagramImage(docx, caseFile, hazard, filter, false);
        docx.NewLine();
    }

    /// <summary>
    /// Consequence overload, called at the end of WriteConsequenceScenario. Unlike the hazard
    /// version it has no no-criteria case: the target from
    /// LopaUtils.EffectiveConsequenceAcceptanceCriteria is always formatted. A conditional modifier
    /// row comes first, giving five rows in all.
    /// </summary>
    private void WriteResidualRisk(global::Ralnono.OpenXml.Docx.DocxHelper docx, global::Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, global::Tordaza.BowTieXP.Data.Consequence consequence, bool showFuture)
    {
        double currentFrequency = consequence.LP_CurConsequenceFrequency;
        double futureFrequency = consequence.LP_FutConsequenceFrequency;
        double criteria = global::Tordaza.BowTieXP.Data.Lopa.LopaUtils.EffectiveConsequenceAcceptanceCriteria(consequence);
        // Current and future conditional modifiers come from LopaUtils. A value of zero or below
        // shows as an empty cell instead of a number.
        double modifier = global::Tordaza.BowTieXP.Data.Lopa.LopaUtils.ConsequenceConditionalModifier(consequence);
        double futureModifier = global::Tordaza.BowTieXP.Data.Lopa.LopaUtils.FutureConsequenceConditionalModifier(consequence);
        double currentGap = global::Tordaza.BowTieXP.Data.Lopa.LopaUtils.Gap(criteria, currentFrequency);
        double futureGap = global::Tordaza.BowTieXP.Data.Lopa.LopaUtils.Gap(criteria, futureFrequency);
        global::System.Drawing.Color metColor = caseFile.LopaConfig.CriteriaMetColor;
        global::System.Drawing.Color notMetColor = caseFile.LopaConfig.CriteriaNotMetColor;
        global::System.Drawing.Color unknownColor = caseFile.LopaConfig.UnKnownColor;
        docx.NewLine();
        global::Ralnono.Reporting.Cell[] cells = docx.GetNewCells(new int[]{100});
        cells[0].Font = docx.FontHeader2;
        cells[0].Value = ReportStrings.RptBowTieMethodSegmented_ResidualRisk;
        docx.WriteTableRow(cells);
        cells = docx.GetNewCells(new int[]{100});
        cells[0].Borders = true;
        global::Ralnono.Reporting.Cell.SetFont(cells, docx.FontTableColumnHeader);
        global::Ralnono.Reporting.Cell.SetColors(cells, global::System.Drawing.Color.Black, global::System.Drawing.Color.LightGray);
        cells[0].Value = caseFile.ToTerm(StringTable.GetResourceString(3420));
        docx.WriteTableRow(cells);
        int[] columnWidths = new int[]{38, 22, 20, 20};
        cells = docx.GetNewCells(columnWidths);
        cells[1].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
        cells[2].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
        cells[3].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
        cells[2].BorderColor = global::System.Drawing.Color.LightGray;
        cells[3].BorderColor = global::System.Drawing.Color.LightGray;
        cells[2].Borders = true;
        cells[3].Borders = true;
        // Column 0 gets the consequence name plus LP_ConsequenceComments as runs. It is cleared on
        // the next row, so the name appears only once.
        SetNameWithComments(docx, cells[0], consequence.Name, consequence.LP_ConsequenceComments);
        cells[1].Font = docx.FontTableColumnHeader;
        cells[1].Value = caseFile.ToTerm(ReportStrings.RptBowTieMethodOverall_ConditionalModifier);
        cells[2].Value = modifier <= 0d ? null : BowTieReportSectionBase.FormatNumber(modifier);
        cells[3].Value = null;
        if (showFuture)
        {
            cells[3].Value = futureModifier <= 0d ? null : BowTieReportSectionBase.FormatNumber(futureModifier);
        }
        docx.WriteTableRow(cells);
        cells[0].Value = null;
        cells[1].Value = caseFile.ToTerm(ReportStrings.RptBowTieMethodSegmented_ConsequenceSFrequency);
        cells[2].Value = FormatNumber(currentFrequency);
        cells[3].Value = null;
        if (showFuture)
        {
            cells[3].Value = FormatNumber(futureFrequency);
        }
        docx.WriteTableRow(cells);
        cells[0].Value = null;
        cells[1].Value = caseFile.ToTerm(ReportStrings.RptBowTieMethodSegmented_ConsequenceSTargetFrequency);
        cells[2].Value = FormatNumber(criteria);
        cells[3].Value = null;
        if (showFuture)
        {
            cells[3].Value = FormatNumber(criteria);
        }
        docx.WriteTableRow(cells);
        cells[0].Value = null;
        cells[1].Value = caseFile.ToTerm(ReportStrings.RptBowTieMethodOverall_GAP);
        cells[2].Value = null;
        // Gap cells follow the hazard rule without the criteria test: null for a zero frequency,
        // empty for a zero gap, otherwise the formatted gap.
        if (currentFrequency != 0d)
        {
            cells[2].Value = currentGap != 0d ? BowTieReportSectionBase.FormatNumber(currentGap) : "";
        }
        cells[3].Value = null;
        if (showFuture && (futureFrequency != 0d))
        {
            cells[3].Value = futureGap != 0d ? BowTieReportSectionBase.FormatNumber(futureGap) : "";
        }
        docx.WriteTableRow(cells);
        cells[0].Value = null;
        cells[1].Value = caseFile.ToTerm(ReportStrings.RptBowTieMethodOverall_TargetMet);
        cells[2].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Center;
        cells[2].Font = docx.FontTableColumnHeader;
        cells[3].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Center;
        cells[3].Font = docx.FontTableColumnHeader;
        // Target met defaults to UnknownResultValue on the unknown colour. It is replaced by YES
        // or NO from LopaUtils.IsLessOrEqual only when the current frequency is nonzero.
        cells[2].Value = global::Tordaza.BowTieXP.Data.Lopa.LopaConfig.UnknownResultValue;
        cells[2].BackgroundColor = unknownColor;
        if (currentFrequency != 0d)
        {
            bool met = global::Tordaza.BowTieXP.Data.Lopa.LopaUtils.IsLessOrEqual(currentFrequency, criteria);
            cells[2].Value = met ? ReportStrings.RptBowTieMethodOverall_YES : ReportStrings.RptBowTieMethodOverall_NO;
            cells[2].BackgroundColor = met ? metColor : notMetColor;
        }
        // The future cell stays blank and transparent unless showFuture is true. In that case it
        // follows the same unknown-then-evaluate rule as the current cell.
        cells[3].Value = null;
        cells[3].BackgroundColor = global::System.Drawing.Color.Transparent;
        if (showFuture)
        {
            cells[3].Value = global::Tordaza.BowTieXP.Data.Lopa.LopaConfig.UnknownResultValue;
            cells[3].BackgroundColor = unknownColor;
            if (futureFrequency != 0d)
            {
                bool futureMet = global::Tordaza.BowTieXP.Data.Lopa.LopaUtils.IsLessOrEqual(futureFrequency, criteria);
                cells[3].Value = futureMet ? ReportStrings.RptBowTieMethodOverall_YES : ReportStrings.RptBowTieMethodOverall_NO;
                cells[3].BackgroundColor = futureMet ? metColor : notMetColor;
            }
        }
        docx.WriteTableRow(cells);
    }

    /// <summary>
    /// Writes one page for a single threat. It contains a heading, a description, a diagram of the
    /// hazard, the threat and the threat's controls, a frequency row, the layers of protection
    /// table when controls exist, the combined PFD, and the resulting top event frequency.
    /// </summary>
    private void WriteThreatScenario(global::Ralnono.OpenXml.Docx.DocxHelper docx, global::Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, global::Tordaza.BowTieXP.Data.Hazard hazard, global::Tordaza.BowTieXP.Data.Threat threat, bool showFuture)
    {
        // Each threat scenario always starts on a new page, whereas the caller decides the page
        // break for consequences.
        docx.NewPage();
        docx.NewLine();
        global::Ralnono.Reporting.Cell[] cells = docx.GetNewCells(new int[]{100});
        cells[0].Font = docx.FontHeader2;
        cells[0].Value = caseFile.ToTerm(ReportStrings.RptBowTieMethodSegmented_Scenario);
        docx.WriteTableRow(cells);
        cells = docx.GetNewCells(new int[]{100});
        cells[0].BackgroundColor = global::System.Drawing.Color.LightGray;
        cells[0].Font = docx.FontTableColumnHeader;
        cells[0].Borders = true;
        cells[0].Value = caseFile.ToTerm(ReportStrings.RptBowTieMethodSegmented_Description);
        docx.WriteTableRow(cells);
        // The description is translated resource 442856 followed by resource 442927, formatted
        // with the threat name as {0} and the top event as {1}. The consequence version passes the
        // same format string the top event and the consequence name instead.
        string description = caseFile.ToTerm(StringTable.GetResourceString(442856)) + string.Format(StringTable.GetResourceString(442927), threat.Name, hazard.TopEvent);
        cells = docx.GetNewCells(new int[]{100});
        cells[0].Value = description;
        docx.WriteTableRow(cells);
        docx.NewLine();
        global::Tordaza.BowTieXP.Diagram.AdHocFilter filter = new global::Tordaza.BowTieXP.Diagram.AdHocFilter();
        filter.Visibles.Add(hazard);
        filter.Visibles.Add(threat);
        // Explicit enumeration with null-checked disposal adds every control of the threat to the
        // diagram filter.
        global::System.Collections.Generic.IEnumerator<global::Tordaza.BowTieXP.Data.BowTieControl> enumerator = threat.BowTieControls.GetEnumerator();
        try
        {
            global::Tordaza.BowTieXP.Data.BowTieControl control;
            while (enumerator.MoveNext())
            {
                control = enumerator.Current;
                filter.Visibles.Add(control);
            }
        }
        finally
        {
            if (enumerator != null)
            {
                enumerator.Dispose();
            }
        }
        DocxImageExport.ExportDiagramImage(docx, caseFile, hazard, filter, false);
        docx.NewLine();
        docx.NewLine();
        docx.NewLine();
        // Five columns, 60/10/10/10/10: name, initial frequency, enabling factor, and their future
        // counterparts. The future headers stay empty when showFuture is false.
        int[] frequencyWidths = new int[]{60, 10, 10, 10, 10};
        cells = docx.GetNewCells(frequencyWidths);
        global::Ralnono.Reporting.Cell.SetBorders(cells, true);
        global::Ralnono.Reporting.Cell.SetFont(cells, docx.FontTableColumnHeader);
        global::Ralnono.Reporting.Cell.SetColors(cells, global::System.Drawing.Color.Black, global::System.Drawing.Color.LightGray);
        cells[0].Value = caseFile.ToTerm(StringTable.GetResourceString(20736));
        cells[1].Value = caseFile.ToTerm(ReportStrings.RptBowTieMethodSegmented_InitFreq);
        cells[1].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
        cells[2].Value = caseFile.ToTerm(ReportStrings.RptBowTieMethodOverall_EnablingFactor);
        cells[2].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
        if (showFuture)
        {
            cells[3].Value = caseFile.ToTerm(ReportStrings.RptBowTieMethodSegmented_FutInitFreq);
            cells[3].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
            cells[4].Value = caseFile.ToTerm(ReportStrings.RptBowTieMethodSegmented_FutEnablingFactor);
            cells[4].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
        }
        docx.WriteTableRow(cells);
        cells = docx.GetNewCells(frequencyWidths);
        global::Ralnono.Reporting.Cell.SetBorders(cells, true);
        global::Ralnono.Reporting.Cell.SetBorderColor(cells, global::System.Drawing.Color.LightGray);
        SetNameWithComments(docx, cells[0], threat.Name, threat.LP_ThreatComments);
        // Initial frequency and enabling factor are read through LopaUtils, and the same calls
        // feed the top event frequency product further down.
        cells[1].Value = FormatNumber(global::Tordaza.BowTieXP.Data.Lopa.LopaUtils.ThreatInitialFrequency(threat));
        cells[1].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
        cells[2].Value = FormatNumber(global::Tordaza.BowTieXP.Data.Lopa.LopaUtils.ThreatEnablingFactor(threat));
        cells[2].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
        if (showFuture)
        {
            cells[3].Value = FormatNumber(global::Tordaza.BowTieXP.Data.Lopa.LopaUtils.ThreatFutureInitialFrequency(threat));
            cells[3].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
            cells[4].Value = FormatNumber(global::Tordaza.BowTieXP.Data.Lopa.LopaUtils.ThreatFutureEnablingFactor(threat));
            cells[4].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
        }
        docx.WriteTableRow(cells);
        int[] barrierWidths = new int[]{40, 20, 20, 20};
        // The layers table is skipped for a threat without controls. The PFD row below is still
        // written, using CalculateOverBarrierPfds on the empty list.
        if (threat.BowTieControls.Count > 0)
        {
            WriteLayersOfProtection(docx, caseFile, threat.BowTieControls, barrierWidths, showFuture);
        }
        docx.NewLine();
        cells = docx.GetNewCells(barrierWidths);
        global::Ralnono.Reporting.Cell.SetBorderColor(cells, global::System.Drawing.Color.LightGray);
        cells[0].Font = docx.FontTableColumnHeader;
        cells[0].Value = caseFile.ToTerm(ReportStrings.RptBowTieMethodSegmented_PFDForAllBowTieControlM);
        cells[1].Value = null;
        // Combined PFD over all of the threat's controls. The future value is always computed but
        // shown only with showFuture.
        double pfd = global::Tordaza.BowTieXP.Data.Lopa.LopaUtils.CalculateOverBarrierPfds(threat.BowTieControls);
        cells[2].Value = FormatNumber(pfd);
        cells[2].Borders = true;
        cells[2].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
        double futurePfd = global::Tordaza.BowTieXP.Data.Lopa.LopaUtils.CalculateOverBarrierFuturePfds(threat.BowTieControls);
        cells[3].Borders = true;
        cells[3].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
        cells[3].Value = null;
        if (showFuture)
        {
            cells[3].Value = FormatNumber(futurePfd);
        }
        docx.WriteTableRow(cells);
        docx.NewLine();
        // This row reuses the PFD row's cells, keeping their borders, alignment and the header
        // font in column 0. Its value is initial frequency times enabling factor times combined
        // PFD, so 0.1 × 1 × 0.01 gives 0.001. The future product uses the three future inputs.
        cells[0].Value = caseFile.ToTerm(ReportStrings.RptBowTieMethodSegmented_TopEventFrequency);
        cells[1].Value = null;
        cells[2].Value = FormatNumber(global::Tordaza.BowTieXP.Data.Lopa.LopaUtils.ThreatInitialFrequency(threat) * global::Tordaza.BowTieXP.Data.Lopa.LopaUtils.ThreatEnablingFactor(threat) * pfd);
        cells[3].Value = null;
        if (showFuture)
        {
            cells[3].Value = FormatNumber(global::Tordaza.BowTieXP.Data.Lopa.LopaUtils.ThreatFutureInitialFrequency(threat) * global::Tordaza.BowTieXP.Data.Lopa.LopaUtils.ThreatFutureEnablingFactor(threat) * futurePfd);
        }
        docx.WriteTableRow(cells);
    }

    /// <summary>
    /// Writes the layers of protection table: a label row in 60/20/20 widths, a grey header in the
    /// caller's widths, and one row per control. Each control row holds the name with comments, the
    /// type description, the PFD and, with showFuture, the future PFD. Both callers pass
    /// 40/20/20/20, so the grey header and control rows have four columns while the label row above
    /// has three.
    /// </summary>
    private void WriteLayersOfProtection(global::Ralnono.OpenXml.Docx.DocxHelper docx, global::Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, global::Tordaza.BowTieXP.Data.IBowTieList controls, int[] columnWidths, bool showFuture)
    {
        docx.NewLine();
        global::Ralnono.Reporting.Cell[] cells = docx.GetNewCells(new int[]{60, 20, 20});
        global::Ralnono.Reporting.Cell.SetFont(cells, docx.FontTableColumnHeader);
        cells[0].Value = caseFile.ToTerm(ReportStrings.RptBowTieMethodSegmented_LayersOfProtection);
        cells[1].Value = caseFile.ToTerm(ReportStrings.RptBowTieMethodOverall_Current);
        cells[1].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
        if (showFuture)
        {
            cells[2].Value = caseFile.ToTerm(ReportStrings.RptBowTieMethodOverall_Future);
            cells[2].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
        }
        docx.WriteTableRow(cells);
        cells = docx.GetNewCells(columnWidths);
        global::Ralnono.Reporting.Cell.SetColors(cells, global::System.Drawing.Color.Black, global::System.Drawing.Color.LightGray);
        global::Ralnono.Reporting.Cell.SetFont(cells, docx.FontTableColumnHeader);
        global::Ralnono.Reporting.Cell.SetBorders(cells, true);
        cells[0].Value = caseFile.ToTerm(StringTable.GetResourceString(5628));
        cells[1].Value = caseFile.ToTerm(StringTable.GetResourceString(185096));
        cells[2].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
        cells[2].Value = caseFile.ToTerm(ReportStrings.RptBowTieMethodOverall_PFD);
        if (showFuture)
        {
            cells[3].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
            cells[3].Value = caseFile.ToTerm(ReportStrings.RptBowTieMethodOverall_PFD);
        }
        docx.WriteTableRow(cells);
        // Rows are written in the list's own order, one per control, each from fresh cells.
        foreach (global::Tordaza.BowTieXP.Data.BowTieControl control in controls)
        {
            cells = docx.GetNewCells(columnWidths);
            global::Ralnono.Reporting.Cell.SetBorderColor(cells, global::System.Drawing.Color.LightGray);
            global::Ralnono.Reporting.Cell.SetBorders(cells, true);
            SetNameWithComments(docx, cells[0], control.Name, control.LP_Comments);
            // A control whose Type is a null value gets an empty type cell instead of its
            // Description.
            cells[1].Value = control.Type.IsNullValue ? "" : control.Type.Description;
            cells[2].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
            cells[2].Value = FormatNumber(global::Tordaza.BowTieXP.Data.Lopa.LopaUtils.BarrierPfd(control));
            cells[3].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
            cells[3].Value = null;
            if (showFuture)
            {
                cells[3].Value = FormatNumber(global::Tordaza.BowTieXP.Data.Lopa.LopaUtils.BarrierFuturePfd(control));
            }
            docx.WriteTableRow(cells);
        }
    }

    /// <summary>
    /// Writes one consequence scenario: optional page break, heading, description, a diagram of the
    /// hazard, the consequence and its controls, and the hazard's total current and future
    /// frequency. Then come the layers of protection when controls exist, the combined PFD, and the
    /// consequence residual risk through the WriteResidualRisk overload. Unlike WriteThreatScenario
    /// it has no top event frequency product row.
    /// </summary>
    private void WriteConsequenceScenario(global::Ralnono.OpenXml.Docx.DocxHelper docx, global::Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, global::Tordaza.BowTieXP.Data.Hazard hazard, global::Tordaza.BowTieXP.Data.Consequence consequence, bool showFuture, bool newPage)
    {
        if (newPage)
            docx.NewPage();
        docx.NewLine();
        global::Ralnono.Reporting.Cell[] cells = docx.GetNewCells(new int[]{100});
        cells[0].Font = docx.FontHeader2;
        cells[0].Value = caseFile.ToTerm(ReportStrings.RptBowTieMethodSegmented_Scenario);
        docx.WriteTableRow(cells);
        cells = docx.GetNewCells(new int[]{100});
        cells[0].BackgroundColor = global::System.Drawing.Color.LightGray;
        cells[0].Font = docx.FontTableColumnHeader;
        cells[0].Borders = true;
        cells[0].Value = caseFile.ToTerm(ReportStrings.RptBowTieMethodSegmented_Description);
        docx.WriteTableRow(cells);
        string description = caseFile.ToTerm(StringTable.GetResourceString(442958)) + string.Format(StringTable.GetResourceString(442927), hazard.TopEvent, consequence.Name);
        cells = docx.GetNewCells(new int[]{100});
        cells[0].Value = description;
        docx.WriteTableRow(cells);
        docx.NewLine();
        global::Tordaza.BowTieXP.Diagram.AdHocFilter filter = new global::Tordaza.BowTieXP.Diagram.AdHocFilter();
        filter.Visibles.Add(hazard);
        filter.Visibles.Add(consequence);
        using (global::System.Collections.Generic.IEnumerator<global::Tordaza.BowTieXP.Data.BowTieControl> enumerator = consequence.BowTieControls.GetEnumerator())
        {
            while (enumerator.MoveNext()) {
                global::Tordaza.BowTieXP.Data.BowTieControl control = enumerator.Current; 
                filter.Visibles.Add(control);
            }
        }
        DocxImageExport.ExportDiagramImage(docx, caseFile, hazard, filter, false);
        docx.NewLine();
        docx.NewLine();
        // A three-column label row sits over a two-column grey header (60/40), then a three-column
        // value row. The header's second cell is 40 wide, the same as the two 20-wide value
        // columns together, and is centred over them.
        int[] headerWidths = new int[]{60, 20, 20};
        cells = docx.GetNewCells(headerWidths);
        cells[1].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
        cells[2].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
        global::Ralnono.Reporting.Cell.SetFont(cells, docx.FontTableColumnHeader);
        cells[1].Value = ReportStrings.RptBowTieMethodOverall_Current;
        if (showFuture)
        {
            cells[2].Value = ReportStrings.RptBowTieMethodOverall_Future;
        }
        docx.WriteTableRow(cells);
        int[] hazardWidths = new int[]{60, 40};
        cells = docx.GetNewCells(hazardWidths);
        global::Ralnono.Reporting.Cell.SetBorders(cells, true);
        global::Ralnono.Reporting.Cell.SetFont(cells, docx.FontTableColumnHeader);
        global::Ralnono.Reporting.Cell.SetColors(cells, global::System.Drawing.Color.Black, global::System.Drawing.Color.LightGray);
        cells[0].Value = caseFile.ToTerm(StringTable.GetResourceString(238901));
        cells[1].Value = caseFile.ToTerm(ReportStrings.RptBowTieMethodOverall_TotalHazardPTopEventFrequency);
        cells[1].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Center;
        docx.WriteTableRow(cells);
        cells = docx.GetNewCells(headerWidths);
        global::Ralnono.Reporting.Cell.SetBorders(cells, true);
        global::Ralnono.Reporting.Cell.SetBorderColor(cells, global::System.Drawing.Color.LightGray);
        cells[0].Value = hazard.TopEvent;
        cells[1].Value = FormatNumber(hazard.LP_CurHazardFrequency);
        cells[1].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
        cells[2].Value = null;
        // The future hazard frequency is shown only with showFuture. The cell is nulled first, so
        // it stays blank otherwise.
        if (showFuture)
            cells[2].Value = FormatNumber(hazard.LP_FutHazardFrequency);
        cells[2].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
        docx.WriteTableRow(cells);
        int[] barrierWidths = new int[]{40, 20, 20, 20};
        if (consequence.BowTieControls.Count > 0)
        {
            WriteLayersOfProtection(docx, caseFile, consequence.BowTieControls, barrierWidths, showFuture);
        }
        docx.NewLine();
        cells = docx.GetNewCells(barrierWidths);
        global::Ralnono.Reporting.Cell.SetBorderColor(cells, global::System.Drawing.Color.LightGray);
        cells[0].Font = docx.FontTableColumnHeader;
        cells[0].Value = caseFile.ToTerm(ReportStrings.RptBowTieMethodSegmented_PFDForAllBowTieControlM);
        cells[1].Value = null;
        double pfd = global::Tordaza.BowTieXP.Data.Lopa.LopaUtils.CalculateOverBarrierPfds(consequence.BowTieControls);
        cells[2].Value = FormatNumber(pfd);
        cells[2].Borders = true;
        cells[2].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
        double futurePfd = global::Tordaza.BowTieXP.Data.Lopa.LopaUtils.CalculateOverBarrierFuturePfds(consequence.BowTieControls);
        cells[3].Borders = true;
        cells[3].HorizontalAlign = global::Ralnono.Reporting.HorizontalAlignment.Right;
        cells[3].Value = null;
        if (showFuture)
        {
            cells[3].Value = FormatNumber(futurePfd);
        }
        docx.WriteTableRow(cells);
        // Residual risk for the consequence comes after its PFD row, on the same page.
        WriteResidualRisk(docx, caseFile, consequence, showFuture);
    }

    /// <summary>
    /// Sets cell.Value to an array of runs instead of a string: one run with the name, plus a
    /// second run when comments is neither null nor empty. The first run copies the cell's Font and
    /// ForegroundColor at call time, so any cell styling meant for the name must be set before this
    /// call.
    /// </summary>
    private void SetNameWithComments(global::Ralnono.OpenXml.Docx.DocxHelper docx, global::Ralnono.Reporting.Cell cell, string name, string comments)
    {
        global::Ralnono.Reporting.Run[] runs;
        if (!string.IsNullOrEmpty(comments))
            runs = new global::Ralnono.Reporting.Run[2];
        else
            runs = new global::Ralnono.Reporting.Run[1];
        runs[0] = new global::Ralnono.Reporting.Run()
        {
            Font = cell.Font, FontColor = cell.ForegroundColor, Text = name
        };
        if (!string.IsNullOrEmpty(comments))
        {
            global::Ralnono.Reporting.Run commentRun = new global::Ralnono.Reporting.Run();
            // The comment run is resource string 17936 followed by the comments, in 7-point italic
            // from docx.FontFamily and in the same colour as the name.
            commentRun.Text = StringTable.GetResourceString(17936) + comments;
            commentRun.Font = new System.Drawing.Font(docx.FontFamily, 7f, System.Drawing.FontStyle.Italic);
            commentRun.FontColor = runs[0].FontColor;
            runs[1] = commentRun;
        }
        cell.Value = runs;
    }

    /// <summary>
    /// Holds four threat predicates and a shared Instance. Each call site fills its static Func
    /// field from Instance on first use and reuses it afterwards. All four methods return true
    /// exactly when LP_ExcludeFromLopaCalc is false, which keeps the threat count, frequency table,
    /// scenario pages and overview diagram in agreement. Changing one of them alone would make
    /// those parts disagree.
    /// </summary>
    [global::System.Serializable]
    private sealed class ThreatFilters
    {
        internal static global::System.Func<global::Tordaza.BowTieXP.Data.Threat, bool> IncludedThreatFilter;
        internal static global::System.Func<global::Tordaza.BowTieXP.Data.Threat, bool> IncludedThreatPredicate;
        internal static global::System.Func<global::Tordaza.BowTieXP.Data.Threat, bool> IncludedThreatsForTable;
        internal static global::System.Func<global::Tordaza.BowTieXP.Data.Threat, bool> ThreatVisibilityFilter;
        /// <summary>
        /// Single instance whose methods back the cached delegates; the class has no instance
        /// state.
        /// </summary>
        public static readonly LopaBowTieReport.ThreatFilters Instance = new LopaBowTieReport.ThreatFilters();

        public ThreatFilters()
        {}

        /// <summary>
        /// Backs includedThreatCount in WriteHazardSection.
        /// </summary>
        internal bool IsIncludedInLopa(global::Tordaza.BowTieXP.Data.Threat threat)
        {
            return !threat.LP_ExcludeFromLopaCalc;
        }

        /// <summary>
        /// Picks the threats that get their own scenario pages.
        /// </summary>
        internal bool IsIncludedInLopaPredicate(global::Tordaza.BowTieXP.Data.Threat threat)
        {
            return !threat.LP_ExcludeFromLopaCalc;
        }

        /// <summary>
        /// Picks the rows of WriteThreatFrequencyTable.
        /// </summary>
        internal bool IsIncludedInLopaTable(global::Tordaza.BowTieXP.Data.Threat threat)
        {
            return !threat.LP_ExcludeFromLopaCalc;
        }

        /// <summary>
        /// Picks the threats shown in the hazard overview diagram.
        /// </summary>
        internal bool IsIncludedInLopaVisible(global::Tordaza.BowTieXP.Data.Threat threat)
        {
            return !threat.LP_ExcludeFromLopaCalc;
        }
    }
}
#pragma warning restore 184,219,402,612,618
}
