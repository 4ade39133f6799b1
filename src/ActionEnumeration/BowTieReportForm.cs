/*
 * Exports the case file's bow ties to a spreadsheet, one section per bow tie group, with a page
 * break between groups and between hazards. GenerateReport opens an XLHelper document.
 * getXPWHazardGroups then copies groups, hazards, threats, consequences, controls and escalation
 * factors into a private node tree, filtered by SelectedHazards. The _output methods walk that
 * tree top down, each writing rows at the helper's running row. Every row shares one column
 * layout: five fixed columns from localColumnWidths, then one column per organisation unit of the
 * group showing the control's performance for that unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralnono.Reporting;
using Ralnono.XL;
using SpreadsheetGear;
using Tordaza.BowTieXP.Data;
using Color = System.Drawing.Color;

namespace ActionEnumeration
{
    /// <summary>
    /// The report is configured through SelectedHazards and DetailedLayout before GenerateReport
    /// runs; the remaining fields are fixed layout settings shared by all row writers.
    /// </summary>
    public sealed class BowTieReportForm : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria, IBowTieReport
    {
        /// <summary>
        /// Minimum row height for every control and escalation-control row after it is written, so
        /// short rows never end up below this size.
        /// </summary>
        private const int ROW_HEIGHT_ESCALATION = 45;

        /// <summary>
        /// Light grey fill for column-heading rows and for the two risk comment cells.
        /// </summary>
        private readonly Color color_light = Color.FromArgb(220, 220, 220);
        /// <summary>
        /// Relative widths of the five fixed columns: control text, escalation control text,
        /// control type, effectiveness and accountable. Org-unit columns are appended after them
        /// with width 16 each; the spacer row between groups uses this list alone.
        /// </summary>
        private readonly List<int> localColumnWidths = new List<int>() { 20, 20, 15, 9, 25 };
        /// <summary>
        /// A count of fixed columns, not a sum of widths: it is the index of the first org-unit
        /// column and, minus one, the index of the category cell in threat and consequence headers.
        /// </summary>
        private readonly int sumColumnWidths = 5;

        #region Constructors
        /// <summary>
        /// Chains to the public constructor with an empty case file so the type can be created
        /// without one.
        /// </summary>
        private BowTieReportForm()
            : this(BowTieReportSectionBase.CreateEmptyCaseFile())
        {
        }

        public BowTieReportForm(BowTieCaseFile caseFile)
            : base(caseFile)
        {
            this.Icon = ReportIcons.table_export;
        }

        /// <summary>
        /// Null means every bow tie group and hazard is reported; a list restricts both the groups
        /// (via GetBowTieGroups) and, inside each group, the hazards written.
        /// </summary>
        List<Hazard> selectedHazards;
        public List<Hazard> SelectedHazards
        {
            get { return selectedHazards; }
            set { selectedHazards = value; }
        }

        #endregion

        #region Base class methods

        /// <summary>
        /// Title and Description read the same resource string; Title also becomes the spreadsheet
        /// subtitle.
        /// </summary>
        public override string Title { get { return Properties.Resources.Str540; } }
        public override string Category { get { return Properties.Resources.Str9843; } }
        public override string Description { get { return Properties.Resources.Str540; } }

        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            get { return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP }; }
        }

        public override string ReportName { get { return StringTable.GetResourceString(398353); } }

        public override void GenerateReport()
        {
            // Runs the export on the current case context and passes the case file title, which
            // ends up as the helper's CaseFileName.
            GenerateReport(CaseContext, CaseFileTitle);
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                // A new criteria object is built on every read, listing the three container types
                // required at the top level.
                TreeViewFilterTopLevelCrit tvwFilterTopLevelCrit = new TreeViewFilterTopLevelCrit();
                tvwFilterTopLevelCrit.Required = new Type[] { typeof(BowTieGroupContainer), typeof(EffectivenessContainer), typeof(OrgUnitContainer) };
                return tvwFilterTopLevelCrit;
            }
        }

        /// <summary>
        /// True by default. False drops the group title, hazard headings and risks, and the
        /// per-threat and per-consequence headers, descriptions and risk rows, leaving one org
        /// header per group followed by the control rows.
        /// </summary>
        bool detailedLayout = true;
        public bool DetailedLayout { get { return detailedLayout; } set { detailedLayout = value; } }

        private void GenerateReport(BowTieCaseFile caseFile, string caseFileName)
        {
            // A null case file produces no output file at all.
            if (caseFile == null) return;

            XLHelper xl = new XLHelper();
            string outputFileName = BowTieReportSectionBase.GenerateOutputFileName() + xl.FileExtension;
            xl.SetFontBaseProperties(8f);

            xl.CaseFileName = caseFileName;
            xl.SubTitle = Title;
            xl.MarginLeft = 500;
            xl.MarginRight = 500;
            IWorkbook workbook = xl.OpenDocument(true);

            xl.UseCellWidthPercentages = true;
            xl.UseCellTextWrapping = true;

            IList<BowTieGroup> bowTieGroups = caseFile.BowTieGroupContainer.BowTieGroups;
            // With a selection, the group list comes from the selected hazards instead of the
            // whole group container; getXPWHazardGroups filters hazards again inside each group.
            if (SelectedHazards != null) bowTieGroups = BowTieReportSectionBase.GetBowTieGroups(SelectedHazards);

            // build hazard group tree
            List<BowTieGroupNode> xPWHazardGroups = getXPWHazardGroups(bowTieGroups);

            // The flag starts false so the first group is written straight away; each later group
            // gets a blank merged spacer row and a horizontal page break first. Example: three
            // groups give two spacer rows and two page breaks.
            bool first = false;
            foreach (BowTieGroupNode xPWHazardGroup in xPWHazardGroups)
            {
                if (!first) first = true;
                else
                {
                    addForm(xl, localColumnWidths.ToArray());
                    xl.InsertHPageBreak();
                }

                _outputXPWHazardGroup(caseFile, xl, xPWHazardGroup);
            }

            // The file is saved only after all groups are written, and FinishReport receives the
            // same file name.
            xl.SaveDocument(outputFileName);
            BowTieReportSectionBase.FinishReport(outputFileName);
        }

        /// <summary>
        /// Copies the model into a private tree so the writers only iterate lists. A group node is
        /// added even when the selection filter leaves it no hazards, in which case only its
        /// heading row is written. Threats and consequences both become ThreatNode2 entries in
        /// separate lists.
        /// </summary>
        private List<BowTieGroupNode> getXPWHazardGroups(IList<BowTieGroup> bowTieGroups)
        {
            List<BowTieGroupNode> hazardGroups = new List<BowTieGroupNode>();

            foreach (BowTieGroup bowTieGroup in bowTieGroups)
            {
                BowTieGroup tmp = bowTieGroup;
                BowTieGroupNode xpwHazardGroup = new BowTieGroupNode();
                xpwHazardGroup.BowTieGroup = tmp;
                hazardGroups.Add(xpwHazardGroup);

                foreach( Hazard hazard in tmp.Hazards)
                {
                    // Hazards not in the selected list are skipped, but their group node is kept.
                    if (SelectedHazards != null && !SelectedHazards.Contains(hazard))
                        continue;

                    HazardNode2 xpwHazard = new HazardNode2();
                    xpwHazard.Hazard = hazard;
                    xpwHazardGroup.HazardNodes.Add(xpwHazard);

                    foreach (Threat threat in hazard.Threats)
                    {
                        ThreatNode2 xpwX = new ThreatNode2();
                        xpwX.ThreatOrConsequence = threat;
                        xpwHazard.ThreatNodes.Add(xpwX);

                        foreach (BowTieControl bowTieControl in threat.BowTieControls)
                        {
                            ControlNode xBowTieControl = new ControlNode();
                            xBowTieControl.BowTieControl = bowTieControl;
                            xpwX.ControlNodes.Add(xBowTieControl);

                            addEsc(bowTieControl.EscalationFactors, xBowTieControl.EscalationNodes);
                        }
                    }

                    foreach (Consequence consequence in hazard.Consequences)
                    {
                        Consequence tCX = consequence;
                        ThreatNode2 xpwX = new ThreatNode2();
                        xpwX.ThreatOrConsequence = tCX;
                        xpwHazard.ConsequenceNodes.Add(xpwX);

                        foreach (BowTieControl bowTieControl in tCX.BowTieControls)
                        {
                            ControlNode xBowTieControl = new ControlNode();
                            xBowTieControl.BowTieControl = bowTieControl;
                            xpwX.ControlNodes.Add(xBowTieControl);

                            addEsc(bowTieControl.EscalationFactors, xBowTieControl.EscalationNodes);
                        }
                    }
                }
            }

            return hazardGroups;
        }

        /// <summary>
        /// Flattens nested escalation factors into one list in depth-first order: each factor is
        /// added, then the escalation factors of each control on that factor are appended after it.
        /// Example: factor E1, whose control has factor E2, followed by factor E3, gives [E1, E2,
        /// E3].
        /// </summary>
        private void addEsc(EntityList<EscalationFactor> escalationFactors, List<EscalationNode> runningXPWEscs)
        {
            foreach (EscalationFactor escalationFactor in escalationFactors)
            {
                EscalationFactor esc = escalationFactor;

                var escTree = new EscalationNode();
                escTree.Esc = esc;
                runningXPWEscs.Add(escTree);

                foreach (BowTieControl bowTieControl in esc.BowTieControls)
                {
                    addEsc(bowTieControl.EscalationFactors, runningXPWEscs);
                }
            }
        }

        /// <summary>
        /// Writes one group: its heading, then each hazard, with a spacer row and page break
        /// between hazards. The widths list built here is passed to every row writer of the group
        /// so all its rows share the same columns.
        /// </summary>
        private void _outputXPWHazardGroup(BowTieCaseFile caseFile, XLHelper xl, BowTieGroupNode xpwHazardGroup)
        {
            // Get orgs for header
            List<OrgUnit> orgsForGroup = xpwHazardGroup.BowTieGroup.OrgUnits.ToList();

            // The group's org units are re-collected in the order the case file lists them, so org
            // columns follow case-file order rather than the group's own order; units the case
            // file does not return are dropped.
            List<OrgUnit> orgsForGroup2 = new List<OrgUnit>();
            foreach (OrgUnit org in caseFile.GetAllEntitiesForBinding(typeof(OrgUnit)).Cast<OrgUnit>())
            {
                if (orgsForGroup.Contains(org)) orgsForGroup2.Add(org);
            }

            // write full group header
            List<int> widths = new List<int>();
            widths.AddRange(localColumnWidths);
            // Each org unit adds one column of width 16. Example: two units give widths 20, 20,
            // 15, 9, 25, 16, 16, seven columns in all.
            foreach (OrgUnit org in orgsForGroup2)
            {
                widths.Add(16);
            }

            if (DetailedLayout == true)
            {
                Cell[] headerCells = xl.GetNewCells(widths);
                Cell.SetBorders(headerCells, true);
                Cell.SetVerticalAlign(headerCells, VerticalAlignment.Middle);
                Cell.SetFont(headerCells, xl.FontHeader1);
                // The title sits in column 0 and the merged range spans every column, org columns
                // included, so it runs across the full table width.
                headerCells[0].Value = xpwHazardGroup.BowTieGroup.GetTypeDescription() + ": " + xpwHazardGroup.BowTieGroup.Text;

                // The range is taken from the running row before WriteTableRow, so it points at
                // the row about to be written.
                IRange r = GetRangeRunningRow(xl, xl.RunningCell.Y, widths);
                xl.WriteTableRow(headerCells);
                xl.Merge(r);
                r.RowHeight = 25;
            }
            else
            {
                // Without detailed layout the org header is written once per group here, because
                // the per-threat and per-consequence copies are skipped.
                addOrgHeader(caseFile, xl, orgsForGroup2, widths);
            }

            bool first = false;
            foreach (HazardNode2 xpwHazard in xpwHazardGroup.HazardNodes)
            {
                if (!first) first = true;
                else
                {
                    addForm(xl, widths);
                    xl.InsertHPageBreak();
                }

                _outputXPWHazard(caseFile, xl, xpwHazard, orgsForGroup2, widths);
            }
        }

        private void _outputXPWHazard(BowTieCaseFile caseFile, XLHelper xl, HazardNode2 xpwHazard, List<OrgUnit> orgsForGroup, IList<int> widths)
        {
            if (DetailedLayout == true)
            {

                Cell[] headerCells = xl.GetNewCells(widths);
                Cell.SetBorders(headerCells, true);
                Cell.SetVerticalAlign(headerCells, VerticalAlignment.Middle);
                Cell.SetFont(headerCells, xl.FontHeader2);

                // Merging starts at column 1, so column 0 keeps the label and the value spans all
                // remaining columns.
                IRange r = GetRangeRunningRow(xl, xl.RunningCell.Y, 1, widths);

                headerCells[0].Value = xpwHazard.Hazard.GetTypeDescription();
                headerCells[1].Value = (xpwHazard.Hazard.Code + @": " + xpwHazard.Hazard.Name).Trim();
                headerCells[1].Font = xl.FontHeader2a;

                xl.WriteTableRow(headerCells);
                xl.Merge(r);
                r.RowHeight = 18;

                // The same cell array is reused for the top event row; only cells 0 and 1 get new
                // values, and a fresh range is taken for the new running row.
                r = GetRangeRunningRow(xl, xl.RunningCell.Y, 1, widths);

                headerCells[0].Value = xpwHazard.Hazard.GetPropertyDescription(BowTieCaseFile.TOP_EVENT);
                headerCells[1].Value = xpwHazard.Hazard.TopEvent;
                headerCells[1].Font = xl.FontHeader2a;

                xl.WriteTableRow(headerCells);
                xl.Merge(r);
                r.RowHeight = 18;

                // Hazard risk rows follow the two heading rows and come before any threat or
                // consequence section.
                _outputXPWHazardRisks(caseFile, xl, xpwHazard.Hazard, widths);
            }

            // All threats are written before any consequence, both through the same writer.
            foreach (ThreatNode2 x in xpwHazard.ThreatNodes)
            {
                _outputXPWThreatOrConsequence(caseFile, xl, x, orgsForGroup, widths);
            }

            foreach (ThreatNode2 c in xpwHazard.ConsequenceNodes)
            {
                _outputXPWThreatOrConsequence(caseFile, xl, c, orgsForGroup, widths);
            }

        }

        /// <summary>
        /// In detailed layout each threat or consequence starts with a spacer row, its coloured
        /// header, an optional description row, consequence risks when it is a Consequence, and a
        /// column header row. Then each control follows with its flattened escalation rows under
        /// it.
        /// </summary>
        private void _outputXPWThreatOrConsequence(BowTieCaseFile caseFile, XLHelper xl, ThreatNode2 xpwX, List<OrgUnit> orgsForGroup, IList<int> widths)
        {
            if (DetailedLayout == true)
            {
                addForm(xl, widths);
                _outpXPWThreatOrConsequenceHeader(caseFile, xl, xpwX.ThreatOrConsequence, orgsForGroup, widths);
                _outputXPWThreatOrConsequenceRisks(caseFile, xl, xpwX.ThreatOrConsequence, orgsForGroup, widths);

                if (xpwX.ThreatOrConsequence is Consequence) _outputXPWConsequenceRisks(caseFile, xl, (xpwX.ThreatOrConsequence as Consequence), widths);

                addOrgHeader(caseFile, xl, orgsForGroup, widths);
            }

            // Despite its name this is a column index: the control type column (2) is centred in
            // every control and escalation row.
            int bowTieControlStartRow = 2;
            foreach (ControlNode xpwBowTieControl in xpwX.ControlNodes)
            {
                // Fresh cells per control row so formatting from earlier rows does not carry over;
                // each escalation row also gets its own array.
                Cell[] cells = xl.GetNewCells(widths);

                Cell.SetFont(cells, xl.FontTableColumnData);
                Cell.SetBorders(cells, true);
                Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
                Cell.SetColors(cells, Color.Black, Color.White);

                cells[bowTieControlStartRow].HorizontalAlign = HorizontalAlignment.Center;

                // true marks a primary line: the control text goes in column 0, merged with column
                // 1.
                _outputBowTieControl(caseFile, xl, xpwBowTieControl.BowTieControl, cells, true, orgsForGroup, widths);

                foreach (EscalationNode escRow in xpwBowTieControl.EscalationNodes)
                {
                    Cell[] cells2 = xl.GetNewCells(widths);

                    Cell.SetFont(cells2, xl.FontTableColumnData);
                    Cell.SetBorders(cells2, true);
                    Cell.SetVerticalAlign(cells2, VerticalAlignment.Middle);
                    Cell.SetColors(cells2, Color.Black, Color.White);

                    cells2[bowTieControlStartRow].HorizontalAlign = HorizontalAlignment.Center;

                    _outputEscalationFactor(caseFile, xl, escRow, cells2, orgsForGroup, widths);
                }
            }
        }

        private void _outpXPWThreatOrConsequenceHeader(BowTieCaseFile caseFile, XLHelper xl, Entity tCEntity, List<OrgUnit> orgsForGroup, IList<int> widths)
        {
            // Threats are white on blue and consequences white on red; the category text goes in
            // the last fixed column.
            Color fColor = Color.White;
            Color bColor = Color.Blue;
            string categoryText = "";

            if (tCEntity is Consequence)
            {
                fColor = Color.White;
                bColor = Color.Red;
                categoryText = ((Consequence)tCEntity).Category.Text;
            }
            else
            {
                categoryText = ((Threat)tCEntity).Category.Text;
            }

            Cell[] cells = xl.GetNewCells(widths);
            // The merged range covers columns 0 to 3 (sumColumnWidths - 2), leaving column 4 for
            // the category; org columns are neither merged nor coloured.
            IRange r = xl.GetRange(xl.RunningCell.Y, 0, xl.RunningCell.Y, sumColumnWidths - 2);

            Cell.SetFont(cells, xl.FontHeader2a);
            for (int i = 0; i < sumColumnWidths; i++)
            {
                cells[i].ForegroundColor = fColor;
                cells[i].BackgroundColor = bColor;
            }
            Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            Cell.SetBorders(cells, true);

            cells[0].Value = tCEntity.Text;
            // Borders between the merged text and the category cell are removed on both sides so
            // the header reads as one bar.
            cells[0].BorderRight = false;
            cells[sumColumnWidths - 1].HorizontalAlign = HorizontalAlignment.Center;
            cells[sumColumnWidths - 1].Value = categoryText;
            cells[sumColumnWidths - 1].BorderLeft = false;
            xl.WriteTableRow(cells);
            xl.Merge(r);
            r.RowHeight = 18;
        }

        /// <summary>
        /// Writes a full-width description row for a threat or consequence, bordered in the same
        /// blue or red as its header, with a fixed height of 64 and top alignment for long text.
        /// </summary>
        private void _outputXPWThreatOrConsequenceRisks(BowTieCaseFile caseFile, XLHelper xl, Entity tCEntity, List<OrgUnit> orgsForGroup, IList<int> widths)
        {
            string desc = "";
            Color bColor = Color.Empty;
            if (tCEntity is Consequence)
            {
                desc = ((Consequence)tCEntity).Description;
                bColor = Color.Red;
            }
            else
            {
                desc = ((Threat)tCEntity).Description;
                bColor = Color.Blue;
            }

            // An empty description writes no row at all.
            if (desc == "") return;

            Color fColor = Color.Black;
            Color bColor2 = Color.White;

            Cell[] cells = xl.GetNewCells(widths);
            IRange r = xl.GetRange(xl.RunningCell.Y, 0, xl.RunningCell.Y, widths.Count - 1);

            Cell.SetFont(cells, xl.FontTableColumnData);
            Cell.SetColors(cells, fColor, bColor2);
            Cell.SetVerticalAlign(cells, VerticalAlignment.Top);
            Cell.SetBorders(cells, true);
            Cell.SetBorderColor(cells, bColor);

            cells[0].Value = desc;

            xl.WriteTableRow(cells);
            xl.Merge(r);
            r.RowHeight = 64;
        }

        /// <summary>
        /// Column heading row for the control rows: headings in column 0 (spanning the merged
        /// columns 0 and 1), 2, 3 and 4 sit above the columns _outputBowTieControl fills, then one
        /// heading per org unit.
        /// </summary>
        private void addOrgHeader(BowTieCaseFile caseFile, XLHelper xl, List<OrgUnit> orgsForGroup, IList<int> widths)
        {
            Cell[] cells = xl.GetNewCells(widths);

            Cell.SetBorders(cells, true);
            Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            Cell.SetHorizontalAlign(cells, HorizontalAlignment.Center);
            Cell.SetFont(cells, xl.FontTableColumnHeader);
            Cell.SetColors(cells, Color.Black, color_light);

            // Only columns 0 and 1 are merged, so cells[1] stays empty under the merge.
            IRange r = xl.GetRange(xl.RunningCell.Y, 0, xl.RunningCell.Y, 1);

            cells[0].Value = caseFile.ToTerm(Properties.Resources.Str51);
            cells[2].Value = caseFile.ToTerm(Properties.Resources.Str309);
            cells[3].Value = caseFile.ToTerm(Properties.Resources.Str52);
            cells[4].Value = caseFile.ToTerm(Properties.Resources.Str389);

            // Org headings start at column 5, in the order of orgsForGroup, the same list the
            // extra widths were built from.
            int orgStartRow = sumColumnWidths;
            for (int i = 0; i < orgsForGroup.Count; i++)
            {
                cells[orgStartRow + i].Value = orgsForGroup[i].Description;
            }

            xl.WriteTableRow(cells);
            xl.Merge(r);
        }

        /// <summary>
        /// Writes an empty, borderless row merged across all columns; used as a spacer before each
        /// page break and before each detailed threat or consequence section.
        /// </summary>
        private void addForm(XLHelper xl, IList<int> widths)
        {
            Cell[] cells = xl.GetNewCells(widths);
            Cell.SetBorders(cells, false);
            Cell.SetColors(cells, Color.Black, Color.White);

            IRange r = GetRangeRunningRow(xl, xl.RunningCell.Y, widths);

            xl.WriteTableRow(cells);
            xl.Merge(r);
        }

        /// <summary>
        /// Nothing is written unless the consequence has at least one assessment; otherwise a
        /// comment header row is followed by a row for each of the eight risk matrices that passes
        /// the checks in _outputXPWRisk.
        /// </summary>
        private void _outputXPWConsequenceRisks(BowTieCaseFile caseFile, XLHelper xl, Consequence cX, IList<int> widths)
        {
            if (!cX.HasAnyRisksAssessed) return;

            _outputRiskCommentHeader(caseFile, xl, cX.InitialRiskAssessmentDescription, cX.ResidualRiskAssessmentDescription, widths);

            _outputXPWRisk(xl, widths, caseFile.RiskMatrix1, cX.RiskAssessment1, cX.ResidualRiskAssessment1);
            _outputXPWRisk(xl, widths, caseFile.RiskMatrix2, cX.RiskAssessment2, cX.ResidualRiskAssessment2);
            _outputXPWRisk(xl, widths, caseFile.RiskMatrix3, cX.RiskAssessment3, cX.ResidualRiskAssessment3);
            _outputXPWRisk(xl, widths, caseFile.RiskMatrix4, cX.RiskAssessment4, cX.ResidualRiskAssessment4);
            _outputXPWRisk(xl, widths, caseFile.RiskMatrix5, cX.RiskAssessment5, cX.ResidualRiskAssessment5);
            _outputXPWRisk(xl, widths, caseFile.RiskMatrix6, cX.RiskAssessment6, cX.ResidualRiskAssessment6);
            _outputXPWRisk(xl, widths, caseFile.RiskMatrix7, cX.RiskAssessment7, cX.ResidualRiskAssessment7);
            _outputXPWRisk(xl, widths, caseFile.RiskMatrix8, cX.RiskAssessment8, cX.ResidualRiskAssessment8);
        }

        /// <summary>
        /// Same layout as the consequence risks, driven by the hazard's eight assessment pairs.
        /// </summary>
        private void _outputXPWHazardRisks(BowTieCaseFile caseFile, XLHelper xl, Hazard hz, IList<int> widths)
        {
            if (!hz.HasAnyRisksAssessed) return;

            _outputRiskCommentHeader(caseFile, xl, hz.InitialRiskAssessmentDescription, hz.ResidualRiskAssessmentDescription, widths);

            _outputXPWRisk(xl, widths, caseFile.RiskMatrix1, hz.RiskAssessment1, hz.ResidualRiskAssessment1);
            _outputXPWRisk(xl, widths, caseFile.RiskMatrix2, hz.RiskAssessment2, hz.ResidualRiskAssessment2);
            _outputXPWRisk(xl, widths, caseFile.RiskMatrix3, hz.RiskAssessment3, hz.ResidualRiskAssessment3);
            _outputXPWRisk(xl, widths, caseFile.RiskMatrix4, hz.RiskAssessment4, hz.ResidualRiskAssessment4);
            _outputXPWRisk(xl, widths, caseFile.RiskMatrix5, hz.RiskAssessment5, hz.ResidualRiskAssessment5);
            _outputXPWRisk(xl, widths, caseFile.RiskMatrix6, hz.RiskAssessment6, hz.ResidualRiskAssessment6);
            _outputXPWRisk(xl, widths, caseFile.RiskMatrix7, hz.RiskAssessment7, hz.ResidualRiskAssessment7);
            _outputXPWRisk(xl, widths, caseFile.RiskMatrix8, hz.RiskAssessment8, hz.ResidualRiskAssessment8);
        }

        /// <summary>
        /// One row per matrix: initial risk in column 0 and residual risk in column 1, both passed
        /// to FormatRiskCell with a flag telling which one it is, and the matrix name in column 2
        /// merged to the last column.
        /// </summary>
        private void _outputXPWRisk(XLHelper xl, IList<int> widths, RiskMatrixData riskMatrix, string initialRiskAssessment, string residualRiskAssessment)
        {
            // A matrix with an empty name is skipped, as is one where both assessments are empty;
            // a row is written when either one is set.
            if (riskMatrix.MatrixName == "") return;

            if (initialRiskAssessment == "" && residualRiskAssessment == "") return;

            Cell[] cells = xl.GetNewCells(widths);

            Cell.SetFont(cells, xl.FontTableColumnHeader);
            Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            Cell.SetColors(cells, Color.Black, Color.White);

            cells[0].Borders = true;
            FormatRiskCell(cells[0], riskMatrix, initialRiskAssessment, true);

            cells[1].Borders = true;
            FormatRiskCell(cells[1], riskMatrix, residualRiskAssessment, false);

            cells[2].Value = riskMatrix.MatrixName;

            Cell.SetFont(cells, xl.FontTableColumnHeader);

            // Range taken before writing, from column 2 to the last column.
            IRange r = GetRangeRunningRow(xl, xl.RunningCell.Y, 2, widths);

            xl.WriteTableRow(cells);
            xl.Merge(r);

        }

        /// <summary>
        /// Writes the initial and residual assessment descriptions above columns 0 and 1, the same
        /// columns _outputXPWRisk uses for the risk values; no cells are merged in this row.
        /// </summary>
        private void _outputRiskCommentHeader(BowTieCaseFile caseFile, XLHelper xl, string initialComment, string residualComment, IList<int> widths)
        {
            Cell[] cells = xl.GetNewCells(widths);

            Cell.SetFont(cells, xl.FontTableColumnHeader);
            Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            Cell.SetColors(cells, Color.Black, Color.White);

            cells[0].BackgroundColor = color_light;
            cells[0].Borders = true;
            cells[0].HorizontalAlign = HorizontalAlignment.Center;
            cells[0].Value = initialComment;

            cells[1].BackgroundColor = color_light;
            cells[1].Borders = true;
            cells[1].HorizontalAlign = HorizontalAlignment.Center;
            cells[1].Value = residualComment;

            xl.WriteTableRow(cells);

        }

        /// <summary>
        /// Writes the rows for one escalation factor. The caller passes fresh cells; column 0 gets
        /// the factor text in orange and the fixed columns 1 to 4 are cleared.
        /// </summary>
        private void _outputEscalationFactor(BowTieCaseFile caseFile, XLHelper xl, EscalationNode xpwESC, Cell[] cells, List<OrgUnit> orgsForGroup, IList<int> widths)
        {
            int esclinePY = xl.RunningCell.Y;

            cells[0].ForegroundColor = Color.Orange;
            cells[0].Font = xl.FontTableColumnHeader;
            cells[0].Value = xpwESC.Esc.Text;

            cells[1].Value = "";
            cells[2].Value = "";
            cells[3].Value = "";
            cells[4].Value = "";

            // Each control of the factor becomes a secondary line sharing this cells array, so
            // column 0 repeats the factor text on every row and is then merged. Example: starting
            // at row 20 with three controls, rows 20 to 22 are written, RunningCell.Y ends at 23
            // and column 0 is merged over rows 20 to 22.
            if (xpwESC.Esc.BowTieControls.Count > 0)
            {
                foreach (BowTieControl bowTieControl in xpwESC.Esc.BowTieControls)
                {
                    _outputBowTieControl(caseFile, xl, bowTieControl, cells, false, orgsForGroup, widths);
                }

                IRange r2 = xl.GetRange(esclinePY, 0, xl.RunningCell.Y - 1, 0);
                xl.Merge(r2);
            }
            else
            {
                // A factor without controls still gets one row, with only its text in column 0 and
                // empty fixed columns.
                xl.WriteTableRow(cells);
                IRange r2 = xl.GetRange(esclinePY, 0, esclinePY, 0);
                xl.Merge(r2);
            }
        }

        /// <summary>
        /// Fills and writes one control row. A primary line puts the control text in merged columns
        /// 0 and 1; a secondary line, used under an escalation factor, leaves column 0 to the
        /// caller and puts the control text in column 1. Columns 2 to 4 take type, effectiveness
        /// and accountable.
        /// </summary>
        private void _outputBowTieControl(BowTieCaseFile caseFile, XLHelper xl, BowTieControl bowTieControl, Cell[] cells, bool isPrimaryLine, List<OrgUnit> orgsForGroup, IList<int> widths)
        {
            IRange r3 = null;

            // Both ranges are taken from the running row before WriteTableRow writes it.
            IRange r4 = GetRangeRunningRow(xl, xl.RunningCell.Y, widths);

            if (isPrimaryLine == true)
            {
                r3 = xl.GetRange(xl.RunningCell.Y, 0, xl.RunningCell.Y, 1);

                string tempCol1 = bowTieControl.Text;
                // The description is appended after a semicolon only when it is not empty, so text
                // "A" with description "B" gives "A; B".
                if (bowTieControl.Description != "") tempCol1 = tempCol1 + "; " + bowTieControl.Description;

                cells[0].Value = tempCol1;
                cells[1].Value = "";
            }
            else
            {
                string tempCol2 = bowTieControl.Text;
                if (bowTieControl.Description != "") tempCol2 = tempCol2 + "; " + bowTieControl.Description;

                cells[1].Value = tempCol2;
            }

            cells[2].Value = bowTieControl.Type.Text;
            cells[3].HorizontalAlign = HorizontalAlignment.Center;
            cells[3].Value = bowTieControl.Effectiveness.Description;
            cells[4].Value = bowTieControl.Accountable.Description;

            int orgStartRow = sumColumnWidths;
            for (int i = 0; i < orgsForGroup.Count; i++)
            {
                cells[orgStartRow + i].HorizontalAlign = HorizontalAlignment.Center;

                // The first performance whose OrgUnit matches is used. If none matches, the cell
                // is blanked and reset to black on white, which also clears values left by an
                // earlier row written with the same cells array.
                Performance performance = bowTieControl.Performances.Where(x => x.OrgUnit == orgsForGroup[i]).FirstOrDefault();

                if (performance != null) // can be null
                {
                    Effectiveness eff = performance.Effectiveness;
                    cells[orgStartRow + i].Value = eff.Description;
                    cells[orgStartRow + i].BackgroundColor = eff.Color;
                    cells[orgStartRow + i].ForegroundColor = eff.TextColor;

                }
                else
                {
                    cells[orgStartRow + i].Value = "";
                    cells[orgStartRow + i].BackgroundColor = Color.White;
                    cells[orgStartRow + i].ForegroundColor = Color.Black;
                }

            }

            xl.WriteTableRow(cells);

            if (isPrimaryLine == true)
            {
                xl.Merge(r3);

                // r5 is the first two cells of the written row; when their height exceeds 31 the
                // merged text is top aligned instead of middle.
                IRange r5 = r4[0, 0, 0, 1];
                double height = r5.Height;
                if (height > 31) r5.VerticalAlignment = VAlign.Top;
            }
            else
            {
                // Secondary lines are auto-fitted to their content; primary lines are not.
                r4.EntireRow.AutoFit();
            }

            // Applies to both kinds of line: any row under 45 is raised to 45, so AutoFit can only
            // leave a row taller than that minimum.
            if (r4.RowHeight < ROW_HEIGHT_ESCALATION) r4.RowHeight = ROW_HEIGHT_ESCALATION;
        }
        #endregion

        /// <summary>
        /// Range of one row from a start column to the last column of widths; this form starts at
        /// column 0.
        /// </summary>
        private IRange GetRangeRunningRow(XLHelper xl, int rowNum, IList<int> widths)
        {
            return GetRangeRunningRow(xl, rowNum, 0, widths);
        }
        private IRange GetRangeRunningRow(XLHelper xl, int rowNum, int startCol, IList<int> widths)
        {
            return xl.GetRange(rowNum, startCol, rowNum, widths.Count - 1);
        }

        /// <summary>
        /// Tree nodes built by getXPWHazardGroups: group, hazard, threat or consequence, control,
        /// and flattened escalation factor.
        /// </summary>
        private sealed class BowTieGroupNode
        {
            public List<HazardNode2> HazardNodes = new List<HazardNode2>();

            public BowTieGroup BowTieGroup { get; set; }
        }

        private sealed class HazardNode2
        {
            public List<ThreatNode2> ThreatNodes = new List<ThreatNode2>();
            /// <summary>
            /// Consequences use the same node type as threats; the two lists keep their own write
            /// order.
            /// </summary>
            public List<ThreatNode2> ConsequenceNodes = new List<ThreatNode2>();

            public Hazard Hazard { get; set; }
        }

        private sealed class ThreatNode2
        {
            public List<ControlNode> ControlNodes = new List<ControlNode>();

            /// <summary>
            /// Holds either a Threat or a Consequence; the writers tell them apart with is checks.
            /// </summary>
            public Entity ThreatOrConsequence { get; set; }
        }

        private sealed class ControlNode
        {
            public List<EscalationNode> EscalationNodes = new List<EscalationNode>();

            public BowTieControl BowTieControl { get; set; }
        }

        private sealed class EscalationNode
        {
            /// <summary>
            /// Only the factor is stored; its controls are read again when its rows are written.
            /// </summary>
            public EscalationFactor Esc { get; set; }
        }

    }
}
