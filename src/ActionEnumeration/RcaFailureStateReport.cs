/*
 * Builds an Excel workbook that counts, for each bow-tie control, how many RCA events in a chosen
 * set of incident diagrams link to it, split by each event's appearance. CreateWorkbook drives the
 * whole run. It fixes the diagram selection, flattens those diagrams' RCA events into
 * selectedRcaEvents and writes a header row. It then walks each bow-tie group down through
 * hazards, threats, consequences, controls and escalation factors, writing one row per item inside
 * nested outline groups. Control rows take their counts from CountRcaAppearances, which reads
 * selectedRcaEvents, so the selection must be filled first. A second sheet lists the incidents
 * that own the selected diagrams.
 */
namespace ActionEnumeration {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Diagnostics;
    using System.Drawing;
    using Ralnono.XL;
    using Ralnono.Reporting;
    using Tordaza.BowTieXP.Data;
    using Tordaza.BowTieXP.Data.Incidents;

    public sealed class RcaFailureStateReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria {
        /// <summary>
        /// The private parameterless constructor chains to an empty case file, so an instance can
        /// exist before a real case file is supplied.
        /// </summary>
        private RcaFailureStateReport() : this(BowTieReportSectionBase.CreateEmptyCaseFile()) {
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IEnumerable<IncidentDiagram> incidentDiagrams;
        /// <summary>
        /// Eight columns: item text, total, then six appearance counts in columns 2 to 7; every row
        /// writer uses this array so cell indexes line up with the header.
        /// </summary>
        readonly int[] columnWidths = { 75, 15, 15, 15, 15, 15, 15, 15 };
        /// <summary>
        /// Both selections stay null until CreateWorkbook fills them, and CountRcaAppearances calls
        /// selectedRcaEvents.Contains, so counting before CreateWorkbook would throw
        /// NullReferenceException.
        /// </summary>
        List<IncidentDiagram> selectedDiagrams = null;
        IEnumerable<RcaEvent> selectedRcaEvents = null;
        /// <summary>
        /// Default title, replaced by the second constructor; being readonly, it can only change
        /// during construction.
        /// </summary>
        readonly string name = (ReportStrings.RptControlRCAFailureStateCounts_BowTieControlSCountPerRcaEvent);

        public RcaFailureStateReport(
                BowTieCaseFile caseFile)
            : base(caseFile) {
            Icon = ReportIcons.RcaFailureStateIcon;
        }

        public RcaFailureStateReport(
                BowTieCaseFile caseFile,
                string name)
            : this(caseFile) {
            // A null name argument is stored as an empty string.
            this.name = (name ?? "");
        }

        void RunGenerate() {
            GenerateReport();
        }

        /// <summary>
        /// Assign this before generating to limit the report to chosen diagrams. If it is left
        /// null, CreateWorkbook stores a deferred Where query over the case file here, and later
        /// runs re-evaluate that query through ToList.
        /// </summary>
        public IEnumerable<IncidentDiagram> IncidentDiagrams {
            get {return incidentDiagrams;}
            set {incidentDiagrams = value;}
        }

        /// <summary>
        /// Seeds all six appearance keys with zero, so the lookups in WriteControl always find a
        /// key even when nothing matches. An appearance outside these six would make the increment
        /// below throw KeyNotFoundException.
        /// </summary>
        Dictionary<RcaEvent.Appearances, int> CountRcaAppearances(BowTieControl control) {
            var counts = new Dictionary<RcaEvent.Appearances, int> {
                { RcaEvent.Appearances.ContribCause, 0 },
                { RcaEvent.Appearances.MoreInfoNeeded, 0 },
                { RcaEvent.Appearances.NotCause, 0 },
                { RcaEvent.Appearances.Regular, 0 },
                { RcaEvent.Appearances.RootCause, 0 },
                { RcaEvent.Appearances.Stop, 0 },
            };
            // Keeps only back-links whose parent is an RcaEvent, that are not on the clipboard and
            // whose parent is still in the case file tree.
            var rcaEvents = from link in control.BackLinks
                        where !link.IsOnClipboard && (link.Parent is RcaEvent) && link.Parent.IsPartOfCaseFileTree
                        select (RcaEvent)link.Parent;
            // Each matching link adds one, so an event that links the same control twice is
            // counted twice. For example, links from two Regular events and one RootCause event in
            // the selection give Regular 2, RootCause 1 and zero elsewhere. Events outside the
            // selected diagrams are skipped.
            foreach (var rcaEvent in rcaEvents.Where(candidate => selectedRcaEvents.Contains(candidate)))
                counts[rcaEvent.Appearance]++;
            return counts;
        }

        public override string Title {
            get {return name;}
        }

        public override string Category {
            get {return (StringTable.GetResourceString(392699));}
        }

        public override string Description {get {return ("");}}

        /// <summary>
        /// Two entries, each a flag combination of BowTieXPAndIncidentXP with either Rca or
        /// TopSetRca.
        /// </summary>
        public override BowTieCaseFile.LicenseEnum[
        ] RequiredLicenses {get {return (new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXPAndIncidentXP | BowTieCaseFile.LicenseEnum.Rca, BowTieCaseFile.LicenseEnum.BowTieXPAndIncidentXP | BowTieCaseFile.LicenseEnum.TopSetRca, });}}

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit {
            get {
                // Each read builds a new criteria object that names the bow-tie group container
                // and the incident container as required top-level types.
                var criteria = new TreeViewFilterTopLevelCrit();
                criteria.Required = new Type[] {
                    typeof(BowTieGroupContainer),
                    typeof(IncidentContainer),
                };
                return criteria;
            }
        }

        public override string ReportName {
            get {return (StringTable.GetResourceString(392746));}
        }

        // ======== Methods ========

        public override void GenerateReport() {
            // The whole report is the workbook built by CreateWorkbook.
            CreateWorkbook();
        }

        /// <summary>
        /// True only for the Rca and TopSetRca methodologies; any other methodology returns false.
        /// </summary>
        bool IsRcaMethodology(IncidentDiagram diagram) {
            if (diagram.MethodologyType == IncidentDiagram.MethodologyTypes.Rca) {
                return true;
            }
            else if (diagram.MethodologyType == IncidentDiagram.MethodologyTypes.TopSetRca) {
                return true;
            }
            else {
                return false;
            }
        }

        void CreateWorkbook() {
            var xl = new XLHelper();
            // The output name is the base class's generated name plus the helper's file extension.
            var fileName = (BowTieReportSectionBase.GenerateOutputFileName() + xl.FileExtension);
            // The font family and base size are set before OpenDocument is called.
            xl.FontFamily = (StringTable.GetResourceString(387814));
            xl.SetFontBaseProperties(8);
            xl.OpenDocument(true);
            var caseFile = (CaseContext);
            // The default selection is completed diagrams that use an RCA methodology.
            if (IncidentDiagrams == null)
                IncidentDiagrams = caseFile.Incidents.GetAllContainedOfType<IncidentDiagram>().Where(IsCompletedRcaDiagram);
            // Materialized once, so the incidents sheet and the control counts work from the same
            // list in this run.
            selectedDiagrams = IncidentDiagrams.ToList();
            // Must run before the group rows are written, because CountRcaAppearances filters
            // against this list.
            selectedRcaEvents = selectedDiagrams.SelectMany(
                diagram => diagram.RcaEvents).ToList();
            // The header is written first so it lands in the first row, which the row height in
            // WriteHeaderRow and the frozen split below both assume.
            WriteHeaderRow(caseFile, xl);
            foreach (var group in caseFile.BowTieGroupContainer.BowTieGroups)
                WriteBowTieGroup(caseFile, xl, group);
            xl.Workbook.ActiveWorksheet.WindowInfo.ScrollRow = 0;
            // Splitting and freezing after one row keeps the header visible while the counts sheet
            // scrolls.
            xl.Workbook.ActiveWorksheet.WindowInfo.SplitRows = 1;
            xl.Workbook.ActiveWorksheet.WindowInfo.FreezePanes = true;
            // Moves to a second sheet and names it from a case-file term, passed through
            // GetValidSheetName to get an acceptable sheet name.
            xl.NextSheet();
            xl.Workbook.ActiveWorksheet.Name = xl.GetValidSheetName(
                    caseFile.ToTerm(StringTable.GetResourceString(154923)));
            WriteIncidentsSheet(caseFile, xl);
            // Re-selects the counts sheet before saving, so it is the sheet shown when the file
            // opens.
            xl.Workbook.Worksheets[0].Select();
            xl.SaveDocument(fileName);
            // Saving comes before FinishReport, which receives the saved file name.
            BowTieReportSectionBase.FinishReport(fileName);
        }

        /// <summary>
        /// Writes a three-column header, then groups the selected diagrams by their parent
        /// incident. It walks incidents in case-file order and skips any with no selected diagram.
        /// The cast to Incident throws InvalidCastException if a diagram's parent is of another
        /// type.
        /// </summary>
        void WriteIncidentsSheet(BowTieCaseFile caseFile, XLHelper xl) {
            var incidentColumnWidths = new int[] { 15, 85, 20 };
            var cells = xl.GetNewCells(incidentColumnWidths);
            Cell.SetColors(cells, Color.Black, Color.Yellow);
            Cell.SetBorders(cells, true);
            Cell.SetFont(cells, xl.FontTableColumnHeader);
            Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            Cell.SetHorizontalAlign(cells, HorizontalAlignment.Center);
            cells[0].Value = (caseFile.ToTerm(StringTable.GetResourceString(392809)));
            cells[1].Value = (caseFile.ToTerm(StringTable.GetResourceString(392357)));
            cells[2].Value = (caseFile.ToTerm(StringTable.GetResourceString(186805)));
            xl.WriteTableRow(cells);
            var diagramsByIncident = new Dictionary<Incident, List<IncidentDiagram>>();
            foreach (var diagram in selectedDiagrams) {
                var incident = (Incident)diagram.Parent;
                if (!diagramsByIncident.ContainsKey(incident))
                    diagramsByIncident.Add(incident, new List<IncidentDiagram>());
                diagramsByIncident[incident].Add(diagram);
            }
            // A blank, unbordered spacer row goes between incident blocks but not before the
            // first. With incidents A (two selected diagrams), B (none) and C (one), the rows are:
            // header, A, two diagram rows, spacer, C, one diagram row.
            var isFirst = true;
            foreach (var incident in caseFile.Incidents.Incidents) {
                if (!diagramsByIncident.ContainsKey(incident))
                    continue;
                if (!isFirst) {
                    cells = xl.GetNewCells(incidentColumnWidths);
                    Cell.SetBorders(cells, false);
                    xl.WriteTableRow(cells);
                }
                else {
                    isFirst = false;
                }
                cells = xl.GetNewCells(incidentColumnWidths);
                cells[2].HorizontalAlign = HorizontalAlignment.Right;
                cells[0].Value = (incident.Code);
                cells[1].Value = (incident.Description);
                cells[2].Value = (incident.FormattedDateAndTime);
                Cell.SetFont(cells, xl.FontTableColumnHeader);
                Cell.SetColors(cells, xl.ColorHeader, Color.White);
                Cell.SetBorders(cells, true);
                xl.WriteTableRow(cells);
                var incidentDiagramsToShow = diagramsByIncident[incident];
                // Diagrams appear in the incident's own order, not the selection order, and only
                // those in the selection are written.
                foreach (var diagram in incident.IncidentDiagrams) {
                    if (!incidentDiagramsToShow.Contains(diagram))
                        continue;
                    cells = xl.GetNewCells(incidentColumnWidths);
                    Cell.SetBorders(cells, true);
                    cells[0].Value = (diagram.FriendlyMethodologyType);
                    cells[1].Value = (diagram.Name);
                    xl.WriteTableRow(cells);
                }
            }
        }

        /// <summary>
        /// Column 0 is blank, column 1 holds the total label, and columns 2 to 7 take RcaEvent
        /// property descriptions from the case file. Their order must match the order in which
        /// WriteControl fills counts into the same cells.
        /// </summary>
        void WriteHeaderRow(
            BowTieCaseFile caseFile, XLHelper xl) {
            var cells = xl.GetNewCells(columnWidths);
            Cell.SetBorders(cells, true);
            Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            Cell.SetHorizontalAlign(cells, HorizontalAlignment.Center);
            Cell.SetFont(cells, xl.FontHeader5);
            Cell.SetColors(cells, Color.Black, Color.LightGray);
            cells[0].Value = ("");
            cells[1].Value = (StringTable.GetResourceString(202343));
            var column2Header =
                caseFile.GetPropertyDescriptionObject(typeof(RcaEvent),
                StringTable.GetResourceString(
                    392860)).ActiveDescription;
            var column3Header =
                caseFile.GetPropertyDescriptionObject(typeof(RcaEvent),
                StringTable.GetResourceString(
                    392917)).ActiveDescription;
            var column4Header =
                caseFile.GetPropertyDescriptionObject(typeof(RcaEvent),
                StringTable.GetResourceString(
                    392968)).ActiveDescription;
            var column5Header =
                caseFile.GetPropertyDescriptionObject(typeof(RcaEvent),
                StringTable.GetResourceString(
                    393029)).ActiveDescription;
            var column6Header =
                caseFile.GetPropertyDescriptionObject(typeof(RcaEvent),
                StringTable.GetResourceString(
                    393096)).ActiveDescription;
            var column7Header =
                caseFile.GetPropertyDescriptionObject(typeof(RcaEvent),
                StringTable.GetResourceString(393155)).ActiveDescription;
            cells[2].Value = (column2Header);
            cells[3].Value = (column3Header);
            cells[4].Value = (column4Header);
            cells[5].Value = (column5Header);
            cells[6].Value = (column6Header);
            cells[7].Value = (column7Header);
            xl.WriteTableRow(cells);
            var lastRow = xl.RunningCell.Y - 1;
            // The header is assumed to be the first row of the sheet, which is why its height is
            // set through cell 0,0.
            xl.Workbook.ActiveWorksheet.Cells[0, 0].EntireRow.RowHeight = 35.0;
        }

        void WriteBowTieGroup(
            BowTieCaseFile caseFile, XLHelper xl,
                BowTieGroup group) {
            // Groups sit at level 0 with no indent; their hazards start at level 1.
            var level = 0;
            var groupDescription =
                caseFile.GetTypeDescriptionObject(typeof(BowTieGroup));
            var cells = xl.GetNewCells(columnWidths);
            Cell.SetFont(cells, xl.FontHeader2a);
            Cell.SetColors(cells, xl.ColorHeader, Color.LightYellow);
            FormatRowCells(cells);
            // Every row label in the tree is built the same way: the type's abbreviated
            // description, a separator resource string, then the item text.
            cells[0].Value = (groupDescription.ActiveAbbreviatedDescription +
                    StringTable.GetResourceString(35671) +
                    group.Text);
            xl.WriteTableRow(cells);
            // Each BeginGroup is paired with an EndGroup after the children, so child rows form
            // one collapsible outline level under their parent row.
            xl.BeginGroup();
            foreach (var hazard in
                    group.Hazards)
                WriteHazard(
                    caseFile,
                        xl,
                            hazard, level + 1);
            xl.EndGroup(true);
        }

        /// <summary>
        /// Writes the hazard row, then all threats and then all consequences one level deeper,
        /// inside a single outline group.
        /// </summary>
        void WriteHazard(
            BowTieCaseFile caseFile, XLHelper xl,
                Hazard hazard, int level) {
            var hazardDescription =
                caseFile.GetTypeDescriptionObject(typeof(Hazard));
            var cells = xl.GetNewCells(columnWidths);
            FormatRowCells(cells);
            Cell.SetFont(cells, xl.FontHeader2a);
            Cell.SetColors(cells, Color.FromArgb(60, 60, 60), Color.LightYellow);
            cells[0].Value = (GetIndent(level) +
                    hazardDescription.ActiveAbbreviatedDescription +
                        StringTable.GetResourceString(35671) +
                        hazard.Text);
            cells[1].Value = ("");
            xl.WriteTableRow(cells);
            xl.BeginGroup();
            foreach (var threat in
                    hazard.Threats)
                WriteThreat(
                    caseFile,
                        xl,
                            threat,
                                level + 1);
            foreach (var consequence in
                    hazard.Consequences)
                WriteConsequence(
                    caseFile,
                        xl,
                            consequence, level + 1);
            xl.EndGroup(true);
        }

        void WriteThreat(
            BowTieCaseFile caseFile, XLHelper xl,
                Threat threat, int level) {
            var threatDescription =
                caseFile.GetTypeDescriptionObject(typeof(Threat));
            var cells = xl.GetNewCells(columnWidths);
            FormatRowCells(cells);
            Cell.SetFont(cells,
                xl.FontTableColumnHeader);
            Cell.SetColors(cells, Color.DarkBlue, Color.WhiteSmoke);
            cells[0].Value = (GetIndent(level) +
                    threatDescription.ActiveAbbreviatedDescription +
                        StringTable.GetResourceString(35671) +
                        threat.Text);
            cells[1].Value = ("");
            xl.WriteTableRow(cells);
            xl.BeginGroup();
            // Controls sit two levels below their threat. A child that is not a BowTieControl
            // makes the foreach cast throw InvalidCastException.
            foreach (BowTieControl control in threat.Children)
                WriteControl(
                    caseFile,
                        xl,
                            control,
                                level + 2);
            xl.EndGroup(true);
        }

        void WriteConsequence(
            BowTieCaseFile caseFile, XLHelper xl,
                Consequence consequence, int level) {
            var consequenceDescription =
                caseFile.GetTypeDescriptionObject(typeof(Consequence));
            var cells = xl.GetNewCells(columnWidths);
            FormatRowCells(cells);
            Cell.SetFont(cells,
                xl.FontTableColumnHeader);
            Cell.SetColors(
                cells,
                Color.DarkRed,
                Color.WhiteSmoke);
            cells[0].Value = (GetIndent(level) +
                    consequenceDescription.ActiveAbbreviatedDescription +
                        StringTable.GetResourceString(35671) +
                        consequence.Text);
            cells[1].Value = ("");
            xl.WriteTableRow(cells);
            xl.BeginGroup();
            // Consequence controls are indented two levels deeper, the same as threat controls.
            foreach (BowTieControl control in consequence.Children)
                WriteControl(
                    caseFile,
                        xl,
                            control,
                                level + 2);
            xl.EndGroup(true);
        }

        /// <summary>
        /// Writes a control row with per-appearance counts, then its escalation factors, which in
        /// turn write their own controls. The recursion stops only when an escalation factor has no
        /// controls. Indent levels grow by two at each step: group 0, hazard 1, threat 2, control
        /// 4, factor 6, nested control 8.
        /// </summary>
        void WriteControl(
            BowTieCaseFile caseFile, XLHelper xl,
                BowTieControl control, int level) {
            var controlDescription =
                caseFile.GetTypeDescriptionObject(typeof(BowTieControl));
            var activityDescription =
                caseFile.GetTypeDescriptionObject(typeof(Activity));
            var cells = xl.GetNewCells(columnWidths);
            FormatRowCells(cells);
            Cell.SetFont(cells,
                xl.FontTableColumnData);
            Cell.SetColors(cells, Color.Black, Color.White);
            cells[0].Value = (GetIndent(level) +
                    controlDescription.ActiveAbbreviatedDescription +
                        StringTable.GetResourceString(35671) +
                        control.Text);
            var counts = CountRcaAppearances(
                control);
            // The total is the sum of the six counts. For example, Regular 2, Stop 0, RootCause 1,
            // ContribCause 1, NotCause 0 and MoreInfoNeeded 0 put 4 in column 1.
            var total = 0;
            var count = 0;
            count = counts[
                RcaEvent.Appearances.Regular];
            total += count;
            cells[2].Value = (count);
            count = counts[
                RcaEvent.Appearances.Stop];
            total += count;
            cells[3].Value = (count);
            count = counts[
                RcaEvent.Appearances.RootCause];
            total += count;
            cells[4].Value = (count);
            count = counts[
                RcaEvent.Appearances.ContribCause];
            total += count;
            cells[5].Value = (count);
            count = counts[
                RcaEvent.Appearances.NotCause];
            total += count;
            cells[6].Value = (count);
            count = counts[
                RcaEvent.Appearances.MoreInfoNeeded];
            total += count;
            cells[7].Value = (count);
            cells[1].Value = (total);
            xl.WriteTableRow(cells);
            xl.BeginGroup();
            foreach (var escalationFactor in
                    control.EscalationFactors)
                WriteEscalationFactor(
                    caseFile,
                        xl,
                            escalationFactor,
                                level + 2);
            xl.EndGroup(true);
        }

        /// <summary>
        /// Escalation factor rows carry text only, in italics, with their controls nested two
        /// levels deeper.
        /// </summary>
        void WriteEscalationFactor(
            BowTieCaseFile caseFile, XLHelper xl,
                EscalationFactor escalationFactor, int level) {
            var escalationFactorDescription =
                caseFile.GetTypeDescriptionObject(typeof(EscalationFactor));
            var cells = xl.GetNewCells(columnWidths);
            FormatRowCells(cells);
            Cell.SetFont(cells,
                xl.FontNormalItalic);
            Cell.SetColors(
                cells,
                Color.Black, Color.LightYellow);
            cells[0].Value = (GetIndent(level) +
                    escalationFactorDescription.ActiveAbbreviatedDescription +
                        StringTable.GetResourceString(35671) +
                        escalationFactor.Text);
            cells[1].Value = ("");
            xl.WriteTableRow(cells);
            xl.BeginGroup();
            foreach (var control in escalationFactor.BowTieControls)
                WriteControl(
                    caseFile,
                        xl,
                            control,
                                level + 2);
            xl.EndGroup(true);
        }

        /// <summary>
        /// Repeats one resource string level times; level 0 gives an empty string and level 4 gives
        /// four copies.
        /// </summary>
        string GetIndent(int level) {
            var indent = "";
            for (var i = 0; i < level; i++)
                indent += (StringTable.GetResourceString(180223));
            return indent;
        }

        /// <summary>
        /// Leaves the text column unbordered and makes every numeric column right-aligned and
        /// bordered; the array must have at least one cell.
        /// </summary>
        void FormatRowCells(Cell[] cells) {
            cells[0].Borders = false;
            for (int i = 1; i < cells.Length; i++) {
                cells[i].HorizontalAlign = HorizontalAlignment.Right;
                cells[i].Borders = true;
            }
        }

        /// <summary>
        /// The default filter for CreateWorkbook: the diagram's status must be Completed and its
        /// methodology must be Rca or TopSetRca.
        /// </summary>
        bool IsCompletedRcaDiagram(IncidentDiagram diagram) =>
        ((
            diagram.DiagramStatus == IncidentDiagram.DiagramStatuses.Completed)
            && IsRcaMethodology(diagram));
    }
}
