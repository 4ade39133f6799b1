/*
 * Builds a Word hazard register for a BowTie case file, with one section per hazard group: a
 * heading row, a column title row and one row per selected hazard. CreateRegister drives the run.
 * If no selection was set, it falls back to every hazard, then calls BuildColumns to fill the
 * shared columns and matrixIndexes fields. WriteColumnHeaders and WriteHazardRow both read those
 * fields, so BuildColumns must run before any group is written. Each hazard row gathers the texts
 * of its contained threats, actions, consequences and controls, plus one cell per named risk
 * matrix holding the risk and residual assessment codes in that matrix's colors. Matrix column
 * titles are drawn as rotated images.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tordaza.BowTieXP.Data;
using Ralnono.OpenXml.Docx;
using Ralnono.Reporting;
using Ralnono.XL;
using System.Drawing;

namespace ActionEnumeration
{
    /// <summary>
    /// Report section whose overridden properties describe it to the base class and whose
    /// GenerateReport writes the register document.
    /// </summary>
    public sealed class HazardRegisterReport2:
        BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>
        /// Hazards chosen for the report; null or empty means every hazard in the case file, and
        /// CreateRegister then fills this field. The attribute hides the field from debugger
        /// variable windows.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        List<Hazard> selectedHazards;

        /// <summary>
        /// Chains to the public constructor with a case file from CreateEmptyCaseFile, so the base
        /// class always receives a case file.
        /// </summary>
        private HazardRegisterReport2() : this(CreateEmptyCaseFile()) { }

        /// <summary>
        /// Only forwards to GenerateReport.
        /// </summary>
        private void RunReport()
        {
            GenerateReport();
        }

        /// <summary>
        /// Column layout shared by the title row and every hazard row; null until BuildColumns
        /// runs.
        /// </summary>
        private CellColumn[] columns = null;
        /// <summary>
        /// Zero-based slots (0 to 7) of the risk matrices that have a name, in ascending order; set
        /// by BuildColumns and read when filling matrix cells.
        /// </summary>
        private int[] matrixIndexes = null;

        public HazardRegisterReport2(BowTieCaseFile caseFile)
            : base(caseFile) {}

        public override string Title
        {
            get { return ReportStrings.RptHazardRegisterNew_Register; }
        }

        public override string Category
        {
            get { return "Hazard Register"; }
        }

        public override string Description
        {
            get { return ""; }
        }

        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            // The report requires only the BowTieXP license.
            get { return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP }; }
        }

        public override string ReportName
        {
            get { return "Description of the threats, consequences, elements and controls of a specific overarching\nsystem level event"; }
        }

        public override void GenerateReport()
        {
            // CaseContext and CaseFileTitle come from the base class; the title ends up as the
            // document's CaseFileName.
            CreateRegister(CaseContext, CaseFileTitle);
        }


        private List<Hazard> _SelectedHazards { get { return selectedHazards; } set { selectedHazards = value; } }
        /// <summary>
        /// Assigning null or an empty list makes the next run include all hazards, and after that
        /// run this property returns the filled list rather than the empty one.
        /// </summary>
        public List<Hazard> SelectedHazards
        {
            get { return _SelectedHazards; }
            set { _SelectedHazards = value; }
        }


        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                // A new criteria object is built on each read, requiring a BowTieGroupContainer at
                // the top level of the tree-view filter.
                TreeViewFilterTopLevelCrit crit = new TreeViewFilterTopLevelCrit();
                crit.Required = new System.Type[] { typeof(BowTieGroupContainer) };
                return crit;
            }
        }

        private void CreateRegister(BowTieCaseFile caseFile, string caseFileName)
        {
            var doc = DocxHelperFactory.CreateDocxHelper();
            // The extension comes from the helper, so it follows the document format the factory
            // chose.
            var fileName = GenerateOutputFileName() + doc.FileExtension;

            var subTitle = caseFile.ToTerm(ReportStrings.RptHazardRegisterNew_HazardSRegister);

            // Base font size of 8 for the document body.
            doc.SetFontBaseProperties(8);

            doc.CaseFileName = caseFileName;
            doc.SubTitle = subTitle;
            DocxHelperFactory.InitializeDocument(doc, true);

            // With no selection, every hazard of every group is added in container order, and the
            // field keeps this list afterwards.
            if (_SelectedHazards == null || !(_SelectedHazards.Count > 0))
            {
                _SelectedHazards = new List<Hazard>();

                foreach (BowTieGroup group in caseFile.BowTieGroupContainer.BowTieGroups)
                {
                    foreach (Hazard hazard in group.Hazards)
                    {
                        Hazard haz = hazard;
                        _SelectedHazards.Add(haz);
                    }
                }
            }

            // Must precede the group loop, because WriteColumnHeaders and WriteHazardRow index
            // into columns and matrixIndexes.
            BuildColumns(caseFile);

            // Groups holding at least one selected hazard; groups without one are skipped below.
            List<BowTieGroup> groupsWithSelection = GetBowTieGroups(_SelectedHazards);


            bool first = true;

            // Groups are written in the container's order, not the selection's. Example: if the
            // selection lists a hazard of group B before one of group A, A is still printed first
            // when A precedes B in the container.
            foreach (var group in caseFile.BowTieGroupContainer.BowTieGroups)
            {
                if (!groupsWithSelection.Contains(group)) continue;

                // The flag puts a page break before every written group except the first, so the
                // document does not start with a blank page.
                if (first)
                {
                    first = false;
                }
                else
                {
                    doc.NewPage();
                }
                WriteGroup(caseFile, doc, group);
            }

            // The document is saved once, after all groups are written, and FinishReport receives
            // the same file name.
            doc.SaveDocument(fileName);
            FinishReport(fileName);
        }


        /// <summary>
        /// Order of the risk matrices we'll show
        /// </summary>
        int[] GetUsedMatrixIndexes(BowTieCaseFile caseFile)
        {
            // Checks the eight matrix slots in fixed order and keeps the index of each one with a
            // non-empty name. A case file with only matrices 1 and 3 named yields {0, 2}. The
            // result sets both the number of matrix columns and which assessments are read.
            List<int> indexes = new List<int>();
            if (!string.IsNullOrEmpty(caseFile.RiskMatrix1.MatrixName))
            {
                indexes.Add(0);
            }
            if (!string.IsNullOrEmpty(caseFile.RiskMatrix2.MatrixName))
            {
                indexes.Add(1);
            }
            if (!string.IsNullOrEmpty(caseFile.RiskMatrix3.MatrixName))
            {
                indexes.Add(2);
            }
            if (!string.IsNullOrEmpty(caseFile.RiskMatrix4.MatrixName))
            {
                indexes.Add(3);
            }
            if (!string.IsNullOrEmpty(caseFile.RiskMatrix5.MatrixName))
            {
                indexes.Add(4);
            }
            if (!string.IsNullOrEmpty(caseFile.RiskMatrix6.MatrixName))
            {
                indexes.Add(5);
            }
            if (!string.IsNullOrEmpty(caseFile.RiskMatrix7.MatrixName))
            {
                indexes.Add(6);
            }
            if (!string.IsNullOrEmpty(caseFile.RiskMatrix8.MatrixName))
            {
                indexes.Add(7);
            }
            return indexes.ToArray();
        }

        RiskMatrixData GetRiskMatrix(BowTieCaseFile caseFile, int index)
        {
            // Maps a zero-based index to the matching RiskMatrix property; index 0 gives
            // RiskMatrix1.
            switch (index)
            {
                case 0:
                    return caseFile.RiskMatrix1;
                case 1:
                    return caseFile.RiskMatrix2;
                case 2:
                    return caseFile.RiskMatrix3;
                case 3:
                    return caseFile.RiskMatrix4;
                case 4:
                    return caseFile.RiskMatrix5;
                case 5:
                    return caseFile.RiskMatrix6;
                case 6:
                    return caseFile.RiskMatrix7;
                case 7:
                    return caseFile.RiskMatrix8;
                default:
                    {
                        // Any index outside 0 to 7 throws; GetUsedMatrixIndexes only produces
                        // indexes inside that range.
                        throw new IndexOutOfRangeException();
                    }
            }
        }

        /// <summary>
        /// Reads the item's risk assessment for a matrix slot (the residual one when residual is
        /// true), turns it into that matrix's display code and colors, and returns them through the
        /// out parameters.
        /// </summary>
        void GetAssessment(BowTieCaseFile caseFile,
            IHasRiskAssessments item, int index, out string code,
            out System.Drawing.Color foreColor, out System.Drawing.Color backColor,
            bool residual = false)
        {
            RiskMatrixData matrix;
            string assessment;
            // GetRiskMatrix runs first, so an out-of-range index throws there before the switch
            // below is reached.
            matrix = GetRiskMatrix(caseFile, index);

            // Picks the assessment property that matches the slot; for example, index 2 with
            // residual true reads ResidualRiskAssessment3.
            switch (index)
            {
                case 0:
                    assessment = residual ? item.ResidualRiskAssessment1 : item.RiskAssessment1;
                    break;
                case 1:
                    assessment = residual ? item.ResidualRiskAssessment2 : item.RiskAssessment2;
                    break;
                case 2:
                    assessment = residual ? item.ResidualRiskAssessment3 : item.RiskAssessment3;
                    break;
                case 3:
                    assessment = residual ? item.ResidualRiskAssessment4 : item.RiskAssessment4;
                    break;
                case 4:
                    assessment = residual ? item.ResidualRiskAssessment5 : item.RiskAssessment5;
                    break;
                case 5:
                    assessment = residual ? item.ResidualRiskAssessment6 : item.RiskAssessment6;
                    break;
                case 6:
                    assessment = residual ? item.ResidualRiskAssessment7 : item.RiskAssessment7;
                    break;
                case 7:
                    assessment = residual ? item.ResidualRiskAssessment8 : item.RiskAssessment8;
                    break;
                default:
                    {
                        throw new IndexOutOfRangeException();
                    }
            }
            // Black on white stays in place when the matrix gives no display code, so unassessed
            // cells print plainly.
            backColor = Color.White;
            foreColor = Color.Black;
            code = matrix.GetAssessmentDisplayCode(assessment);
            // Colors are taken from the matrix only when a code exists.
            if (!string.IsNullOrEmpty(code))
            {
                matrix.GetRiskAssessmentColors(assessment, out backColor, out foreColor);
            }
        }


        string GetMatrixName(BowTieCaseFile caseFile, int index)
        {
            var file = caseFile;
            var matrixIndex = index;
            // The configured matrix name becomes the title of that matrix's column.
            return GetRiskMatrix(file, matrixIndex).MatrixName;
        }

        /// <summary>
        /// Builds six fixed text columns, then one narrow column per named matrix, then a comment
        /// column, and stores the result in columns.
        /// </summary>
        private void BuildColumns(BowTieCaseFile caseFile)
        {
            // which matrix will we bother showing
            matrixIndexes = GetUsedMatrixIndexes(caseFile);

            // Each matrix column gets 3 width units. The rest of 100 is split into 9 equal parts:
            // the six fixed columns take 8 parts (Element alone takes 3), and the comment column
            // takes 1.
            int riskColumnWidth = 3;
            double widthUnits = 9.0;
            double matrixCount = matrixIndexes.Length;
            
            // Example: two named matrices give (100 - 6) / 9 = 10.44, rounded to 10, so the text
            // columns total 90 and the matrix columns 6, for 96 in all. With no named matrix, 100
            // / 9 rounds to 11, for a total of 99.
            int width =
                (int)Math.Round((100.0 - (riskColumnWidth * matrixCount)) / widthUnits);
            List<CellColumn> columnList = new List<CellColumn>()
            {
                new CellColumn(){ ColumnName=StringTable.GetResourceString(394603), Title=caseFile.ToTerm("Title"), HorizontalAlign=HorizontalAlignment.Left, VerticalAlign=VerticalAlignment.Top, Width = width},
                new CellColumn(){ ColumnName=StringTable.GetResourceString(398488), Title=caseFile.ToTerm("Description"), HorizontalAlign=HorizontalAlignment.Left, VerticalAlign=VerticalAlignment.Top, Width = width},
                new CellColumn(){ ColumnName=StringTable.GetResourceString(398495), Title=caseFile.ToTerm("Top Event"), HorizontalAlign=HorizontalAlignment.Left, VerticalAlign=VerticalAlignment.Top, Width = width},
                new CellColumn(){ ColumnName=StringTable.GetResourceString(398502), Title=caseFile.ToTerm("Top Context"), HorizontalAlign=HorizontalAlignment.Left, VerticalAlign=VerticalAlignment.Top, Width = width },
                new CellColumn(){ ColumnName=StringTable.GetResourceString(349554), Title=caseFile.ToTerm("Element"), HorizontalAlign=HorizontalAlignment.Left, VerticalAlign=VerticalAlignment.Top, Width=3*width},
                new CellColumn(){ ColumnName=StringTable.GetResourceString(398509), Title=caseFile.ToTerm("Accountable Person"), HorizontalAlign=HorizontalAlignment.Left, VerticalAlign=VerticalAlignment.Top, Width = width},
            };
            // A matrix column's name is its matrix index followed by a fixed resource suffix.
            // WriteHazardRow rebuilds the same name to find the cell, and WriteColumnHeaders uses
            // the suffix to tell matrix columns apart.
            foreach (int matrixIndex in matrixIndexes)
                columnList.Add(new CellColumn()
                {
                    ColumnName = matrixIndex.ToString() + StringTable.GetResourceString(398516),
                    Title = GetMatrixName(caseFile, matrixIndex), HorizontalAlign = HorizontalAlignment.Center,
                    VerticalAlign = VerticalAlignment.Top, Width = riskColumnWidth
                });

            columnList.Add(new CellColumn()
            {
                ColumnName = StringTable.GetResourceString(398523), Title = caseFile.ToTerm("Comment"), HorizontalAlign = HorizontalAlignment.Left,
                VerticalAlign = VerticalAlignment.Top, Width = width
            });
            columns = columnList.ToArray();
        }

        /// <summary>
        /// Writes one group: a full-width heading row, the column title row, then a row for each
        /// selected hazard in the group's own order.
        /// </summary>
        private void WriteGroup(BowTieCaseFile caseFile, DocxHelper doc, BowTieGroup group)
        {
            // A single cell spanning width 100 forms the heading.
            var cells = doc.GetNewCells(new int[] { 100 });
            Cell.SetFont(cells, doc.FontHeader2);
            Cell.SetColors(cells, doc.ColorHeader, System.Drawing.Color.Transparent);
            // The term and the group text are joined with no separator added here.
            cells[0].Value = caseFile.ToTerm("Hazard Group") + group.Text;
            doc.WriteTableRow(cells);

            // Column titles repeat for every group, so each group's section starts with its own
            // title row.
            WriteColumnHeaders(caseFile, doc, group);

            foreach (Hazard hazard in group.Hazards)
            {
                // Hazards outside the selection are left out; Contains searches the list linearly.
                if (!_SelectedHazards.Contains(hazard)) continue;

                WriteHazardRow(caseFile, doc, hazard);
            }
        }

        private void WriteHazardRow(BowTieCaseFile caseFile, DocxHelper doc, Hazard hazard)
        {
            // Cells are built from the shared columns, and the steps below locate them by
            // ColumnName through Find, so these names must match those built in BuildColumns.
            var cells = doc.GetNewCells(columns);
            Cell.SetBorders(cells, true);
            Cell.SetBorderColor(cells, System.Drawing.Color.Black);

            var nameCell = cells.Find(StringTable.GetResourceString(394603), true);
            nameCell.Value = hazard.Name;
            nameCell.Font = doc.FontTableColumnHeader;

            var topEventCell = cells.Find(StringTable.GetResourceString(398495), true);
            topEventCell.Value = hazard.TopEvent;
            Cell accountableCell = cells.Find(StringTable.GetResourceString(398509), true);
            accountableCell.Value = hazard.Accountable.Text;

            for (int i = 0; i < matrixIndexes.Length; i++)
            {
                int matrixIndex = matrixIndexes[i];
                string columnName = matrixIndex.ToString() + StringTable.GetResourceString(398516);

                string code;
                Color foreColor;
                Color backColor;
                // Each matrix cell holds two runs: the risk code followed by a resource separator,
                // then the residual code, each run colored by its own assessment.
                GetAssessment(caseFile, hazard, matrixIndex, out code, out foreColor, out backColor);
                Run riskRun = new Run();
                riskRun.Font = doc.FontTableColumnHeader;
                riskRun.Text = code + StringTable.GetResourceString(5159);
                riskRun.FontBackColor = backColor;
                riskRun.FontColor = foreColor;

                GetAssessment(caseFile, hazard, matrixIndex, out code, out foreColor, out backColor, true);
                Run residualRun = new Run();
                residualRun.Text = code;
                residualRun.FontBackColor = backColor;
                residualRun.FontColor = foreColor;
                residualRun.Font = doc.FontTableColumnHeader;

                cells.Find(columnName, true).Value = new List<Run> { riskRun, residualRun };
            }           

            // Each fill method sets the Value of one cell found by name. Threats go to the column
            // titled Description, actions to Comment, consequences to Top Context and controls to
            // Element.
            FillThreats(caseFile, doc, hazard, cells);
            FillActions(caseFile, doc, hazard, cells);
            FillConsequences(caseFile, doc, hazard, cells);
            FillControls(caseFile, doc, hazard, cells);

            Cell.SetCellPadding(cells, 80, 40, 40, 80);
            doc.WriteTableRow(cells);
        }

        private void FillActions(BowTieCaseFile caseFile, DocxHelper doc, Hazard hazard, Cell[] cells)
        {
            StringBuilder text = new StringBuilder();
            // All Action objects contained in the hazard, joined into the cell of the column
            // titled Comment.
            IEnumerable<Tordaza.BowTieXP.Data.Action> actions = hazard.GetAllContainedOfType<Tordaza.BowTieXP.Data.Action>();

            Cell actionCell = cells.Find(StringTable.GetResourceString(398523), true);

            // A separator resource goes before every action but the first. AppendLine also ends
            // each action with a line break, so the text ends with one. With no actions the cell
            // gets an empty string.
            bool first = true;
            foreach (Tordaza.BowTieXP.Data.Action action in actions)
            {
                if (first) 
                    first = false;
                else
                    text.Append(StringTable.GetResourceString(17936));

                text.AppendLine(action.Text);
            }
            actionCell.Value = text.ToString();
        }

        private void FillThreats(BowTieCaseFile caseFile, DocxHelper doc, Hazard hazard, Cell[] cells)
        {
            StringBuilder text = new StringBuilder();
            // Contained threats, each prefixed by a resource string and separated by another, go
            // into the cell of the column titled Description; with no threats the cell is empty.
            IEnumerable<Threat> threats = hazard.GetAllContainedOfType<Threat>();
            Cell threatCell = cells.Find(StringTable.GetResourceString(398488), true);
            bool first = true;

            foreach (Threat threat in threats)
            {
                if (first)
                    first = false;
                else
                    text.Append(StringTable.GetResourceString(17936));

                text.Append(StringTable.GetResourceString(387048) + threat.Text);
            }
            threatCell.Value = text.ToString();
        }

        private void FillConsequences(BowTieCaseFile caseFile, DocxHelper doc, Hazard hazard, Cell[] cells)
        {
            StringBuilder text = new StringBuilder();
            // Follows the same pattern as FillThreats, for consequences written into the column
            // titled Top Context.
            IEnumerable<Consequence> consequences = hazard.GetAllContainedOfType<Consequence>();
            Cell consequenceCell = cells.Find(StringTable.GetResourceString(398502), true);
            bool first = true;

            foreach (Consequence consequence in consequences)
            {
                if (first)
                    first = false;
                else
                    text.Append(StringTable.GetResourceString(17936));

                text.Append(StringTable.GetResourceString(387048) + consequence.Text);
            }
            consequenceCell.Value = text.ToString();
        }

        private void FillControls(BowTieCaseFile caseFile, DocxHelper doc, Hazard hazard, Cell[] cells)
        {
            StringBuilder text = new StringBuilder();
            // Follows the same pattern for controls written into the column titled Element, but
            // repeated texts are skipped.
            IEnumerable<BowTieControl> controls = hazard.GetAllContainedOfType<BowTieControl>();
            Cell controlCell = cells.Find(StringTable.GetResourceString(349554), true);
            bool first = true;
            List<string> seenTexts = new List<string>();
            foreach (BowTieControl control in controls)
            {
                // Duplicates are matched case-insensitively through ToLowerInvariant, and the
                // first occurrence's original text is the one printed. Example: "Fence" followed
                // later by "FENCE" prints only "Fence".
                string key = control.Text.ToLowerInvariant();
                if (seenTexts.Contains(key)) 
                    continue;

                // Skipped duplicates leave the loop before the separator step, so they add no
                // extra separator.
                seenTexts.Add(key);
                
                if (first) 
                    first = false;
                else
                    text.Append(StringTable.GetResourceString(17936));

                text.Append(StringTable.GetResourceString(387048) + control.Text);
             }
            controlCell.Value = text.ToString();
        }

        /// <summary>
        /// Writes the column title row. Text columns get centered titles, while each matrix
        /// column's title is drawn into an image rotated a quarter turn, so long matrix names fit
        /// the narrow 3-unit columns.
        /// </summary>
        void WriteColumnHeaders(BowTieCaseFile caseFile, DocxHelper doc, BowTieGroup group)
        {
            var headerCells = doc.GetNewCells(columns);
            Cell.SetFont(headerCells, doc.FontTableColumnHeader);
            Cell.SetColors(headerCells, doc.ColorHeader, System.Drawing.Color.LightYellow);
            Cell.SetBorders(headerCells, true);
            Cell.SetBorderColor(headerCells, System.Drawing.Color.Black);
            Cell.SetBordersBottom(headerCells, 5);
            // maxSize collects the largest width and the largest height over all matrix titles, so
            // every matrix image is drawn at the same size.
            System.Drawing.SizeF maxSize = new System.Drawing.SizeF(0f, 0f);
            for (int i = 0; i < columns.Length; i++)
            {
                CellColumn column = columns[i];
                headerCells[i].Value = caseFile.ToTerm(columns[i].Title);
                if (column.ColumnName.EndsWith(StringTable.GetResourceString(398516)))
                {
                    Font font = headerCells[i].Font;
                    // The matrix title font is three times the header size. It is used both for
                    // measuring and for drawing the image.
                    headerCells[i].Font = new Font(font.FontFamily, font.Size * 3f, font.Style);
                    SizeF size = GetStringSize(headerCells[i].Value.ToString(), headerCells[i].Font);
                    if (size.Width > maxSize.Width)
                    {
                        maxSize.Width = size.Width;
                    }
                    if (size.Height > maxSize.Height)
                    {
                        maxSize.Height = size.Height;
                    }
                }
                else
                {
                    headerCells[i].HorizontalAlign = HorizontalAlignment.Center;
                    headerCells[i].VerticalAlign = VerticalAlignment.Middle;
                }
            }

            // Images are kept so they can be disposed once the row has been written.
            List<Image> images = new List<Image>();
            for (int i = 0; i < columns.Length; i++)
            {
                CellColumn column = columns[i];
                if (column.ColumnName.EndsWith(StringTable.GetResourceString(398516)))
                {
                    string title = caseFile.ToTerm(column.Title);
                    // Each image is drawn at the common maxSize with the cell's own colors, then
                    // rotated 90 degrees clockwise; the image replaces the text as the cell's
                    // value.
                    Image image = GetStringImage(maxSize, title, headerCells[i].Font, headerCells[i].ForegroundColor, headerCells[i].BackgroundColor);
                    image.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    images.Add(image);
                    headerCells[i].Value = image;
                }
            }
            doc.WriteTableRow(headerCells);
            // Disposal comes only after WriteTableRow, because the cells still refer to the images
            // until then.
            foreach (Image image in images)
            {
                image.Dispose();
            }
        }
    }
}
