/*
 * Writes a Word report that, for every bow-tie group in the case file, lists each hazard's
 * consequences with their pre-control and residual risk assessments under eight risk matrix slots.
 * GenerateReport calls BuildDocument, which sets up a DocxHelper, writes a concern heading per
 * group with a page break between groups, and hands each hazard to WriteHazardSection. That method
 * loads one DataTable row per consequence and matrix slot, derives a numeric sort key from the
 * assessment code, sorts through the table's default view and writes one table row per usable
 * entry. The document is saved and passed to FinishReport only after all groups are written.
 */
using System;
using System.Drawing;
using Ralnono.OpenXml.Docx;
using Ralnono.Reporting;
using System.Data;

using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP;

namespace BowTieReports
{
    public sealed class RiskMatrixReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>
        /// Parameterless form that builds the report over the empty case file supplied by the base
        /// class.
        /// </summary>
        private RiskMatrixReport()
            : this(BowTieReportSectionBase.CreateEmptyCaseFile())
        {
        }

        public RiskMatrixReport(BowTieCaseFile caseFile)
            : base(caseFile)
        {
        }

        /// <summary>
        /// Only runs GenerateReport; it adds no steps of its own.
        /// </summary>
        private void AdHoc_2016_09_25_ChangeFileTitle()
        {
            GenerateReport();
        }

        public override string Title
        {
            get { return ReportStrings.RptMatrixOrderedConsequences_Title; }
        }

        public override string Category
        {
            get { return ReportStrings.Report_RiskAssessment; }
        }

        public override string Description
        {
            get { return ""; }
        }

        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            // The report is offered only under the BowTieXP license value.
            get { return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP }; }
        }

        public override string ReportName
        {
            get { return StringTable.GetResourceString(412359); }
        }

        public override void GenerateReport()
        {
            // CaseContext is the case file the base class holds, and CaseFileTitle becomes the
            // document's case file name.
            BuildDocument(CaseContext, CaseFileTitle);
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            // A new criteria object is built on every read, requiring a BowTieGroupContainer as
            // the top-level type.
            get
            {
                TreeViewFilterTopLevelCrit ret = new TreeViewFilterTopLevelCrit();
                ret.Required = new Type[] { typeof(BowTieGroupContainer) };
                return ret;
            }
        }

        private void BuildDocument(BowTieCaseFile caseFile, string caseFileTitle)
        {
            // The helper is configured (title, subtitle, 7-point base font) before
            // InitializeDocument, so those settings are in place when the document is set up.
            DocxHelper writer = DocxHelperFactory.CreateDocxHelper();
            string filePath = BowTieReportSectionBase.GenerateOutputFileName() + writer.FileExtension;
            writer.CaseFileName = caseFileTitle;
            writer.SubTitle = caseFile.ToTerm(ReportStrings.RptMatrixOrderedConsequences_SubTitle);
            writer.SetFontBaseProperties(7f);
            DocxHelperFactory.InitializeDocument(writer, false);

            // Stays false for the first group only, so a page break goes before every group except
            // the first and the document never opens with an empty page.
            bool useNewPage = false;
            foreach (BowTieGroup group in caseFile.BowTieGroupContainer.BowTieGroups)
            {
                if (useNewPage)
                {
                    writer.NewPage();
                }
                else
                {
                    useNewPage = true;
                }
                writer.SetFont(writer.FontHeader1);
                writer.Write(caseFile.ToTerm(ReportStrings.Concern) + ": " + group.Text);

                // Each hazard writes its own heading and table, and writes nothing at all when
                // none of its consequences has a reportable assessment.
                foreach (Hazard hazard in group.Hazards)
                {
                    WriteHazardSection(caseFile, writer, hazard);
                }
            }
            // Saving happens once, after every group, and FinishReport receives the same path that
            // was saved.
            writer.SaveDocument(filePath);
            BowTieReportSectionBase.FinishReport(filePath);
        }

        private void WriteHazardSection(BowTieCaseFile caseFile, DocxHelper writer, Hazard hazard)
        {
            // Set true once the hazard heading and column header row are written, so they appear
            // once and only above the first printed row.
            bool showHazard = false;
            // Five columns: matrix name, risk category, consequence name, pre-control code and
            // residual code; the widths add up to 100.
            int[] columnWidths = { 13,25,42,10,10};
            // Only these two cell arrays are used for the whole hazard: the header row once, and
            // the value row refilled for every printed entry.
            Cell[] headerCells = writer.GetNewCells(columnWidths);
            Cell[] valueCells = writer.GetNewCells(columnWidths);
            // all 5 get equivalent basic formatting
            for (int i = 0; i < 5; i++)
            {
                headerCells[i].Font = writer.FontTableColumnHeader;
                valueCells[i].Font = writer.FontTableColumnData;
                headerCells[i].Borders = true;
                valueCells[i].Borders = true;
            }
            // The first header cell gets no value and no border, leaving a blank corner above the
            // matrix-name column.
            headerCells[0].Borders = false;
            headerCells[3].HorizontalAlign = HorizontalAlignment.Center;
            headerCells[4].HorizontalAlign = HorizontalAlignment.Center;
            valueCells[3].HorizontalAlign = HorizontalAlignment.Center;
            valueCells[4].HorizontalAlign = HorizontalAlignment.Center;
            Cell.SetVerticalAlign(valueCells, VerticalAlignment.Middle);
            headerCells[1].Value = ReportStrings.RptMatrixOrderedConsequences_RiskCategory;
            headerCells[2].Value = caseFile.ToTerm(StringTable.GetResourceString(3420));
            headerCells[3].Value = caseFile.ToTerm(StringTable.GetResourceString(409475));
            headerCells[4].Value = caseFile.ToTerm(StringTable.GetResourceString(409572));
            // The matrix-name column uses the header font, so matrix names stand out from the
            // other data cells.
            valueCells[0].Font = writer.FontTableColumnHeader;

            // - Build a data table first
            // - move over the relevant data in rows
            // - Then sort by matrix index and assessment index from low to high
            // - Then write the report rows for table of consequences.

            // any consequences?
            if (hazard.Consequences.Count > 0)
            {

                DataTable rows;
                DataColumn Prematrixindex;
                DataColumn PreassessmentIndex;
                DataColumn Ordinal;
                RiskMatrixData rmd;


                rows = new DataTable();
                rows.Columns.Add("PreControlAssessment", typeof(string));
                DataColumn ResControlAssessment = rows.Columns.Add("ResControlAssessment", typeof(string));
                Prematrixindex = rows.Columns.Add("Prematrixindex", typeof(int));
                PreassessmentIndex = rows.Columns.Add("PreassessmentIndex", typeof(int));
                Ordinal = rows.Columns.Add("Ordinal", typeof(int));
                // Computed sort key: the matrix letter index times 4096 plus the number. For
                // example "B3" gives 1*4096+3 = 4099 and "A12" gives 12, so the letter orders
                // first and the number within it, as long as numbers stay below 4096.
                Ordinal.Expression = "(Prematrixindex * 4096) + PreassessmentIndex";
                rows.Columns.Add("Consequence", typeof(Consequence));
                rows.Columns.Add("RiskMatrixData", typeof(RiskMatrixData));

                foreach (Consequence consequence in hazard.Consequences)
                {
                    // create the row.
                    for (int i = 1; i < 9; i++)
                    {
                        DataRow row = rows.NewRow();
                        rows.Rows.Add(row);


                        row["Consequence"] = consequence;
                        // Reset so a slot outside the switch cannot inherit the previous slot's
                        // matrix.
                        rmd = null;
        
                        // get the pre-control and the res-control assessments
                        string Prescore = "";
                        string ResScore = "";

                        // Populate the pre-control and residual control assessments
                        switch (i)
                        {
                            case 1:
                                Prescore = consequence.RiskAssessment1;
                                ResScore = consequence.ResidualRiskAssessment1;
                                rmd = caseFile.RiskMatrix1;
                                break;
                            case 2:
                                Prescore = consequence.RiskAssessment2;
                                ResScore = consequence.ResidualRiskAssessment2;
                                rmd = caseFile.RiskMatrix2;
                                break;
                            case 3:
                                Prescore = consequence.RiskAssessment3;
                                ResScore = consequence.ResidualRiskAssessment3;
                                rmd = caseFile.RiskMatrix3;
                                break;
                            case 4:
                                Prescore = consequence.RiskAssessment4;
                                ResScore = consequence.ResidualRiskAssessment4;
                                rmd = caseFile.RiskMatrix4;
                                break;
                            case 5:
                                Prescore = consequence.RiskAssessment5;
                                ResScore = consequence.ResidualRiskAssessment5;
                                rmd = caseFile.RiskMatrix5;
                                break;
                            case 6:
                                Prescore = consequence.RiskAssessment6;
                                ResScore = consequence.ResidualRiskAssessment6;
                                rmd = caseFile.RiskMatrix6;
                                break;
                            case 7:
                                Prescore = consequence.RiskAssessment7;
                                ResScore = consequence.ResidualRiskAssessment7;
                                rmd = caseFile.RiskMatrix7;
                                break;
                            case 8:
                                Prescore = consequence.RiskAssessment8;
                                ResScore = consequence.ResidualRiskAssessment8;
                                rmd = caseFile.RiskMatrix8;
                                break;
                        }

                        row[ResControlAssessment.ColumnName] = ResScore;
                        row["PreControlAssessment"] = Prescore;
                        row["RiskMatrixData"] = rmd;

                        // Derive the sort keys from the assessment code
                        int matIndex = -1;
                        int preIndex = -1;
                        // A code needs a letter plus at least one digit; the residual code wins,
                        // and the pre-control code supplies the key only when there is no residual
                        // code.
                        if (ResScore.Trim().Length > 1)
                        {
                            string scoreA = ResScore.Trim();
                            // The letter is counted from 'A', so 'A' gives 0 and 'C' gives 2.
                            matIndex = (int)scoreA[0] - (int)'A';
                            // If the part after the letter is not an integer, the index columns
                            // stay null and so does the row's Ordinal.
                            if (int.TryParse(scoreA.Substring(1), out preIndex))
                            {
                                row[Prematrixindex.ColumnName] = matIndex;
                                row[PreassessmentIndex.ColumnName] = preIndex;
                            }
                        }
                        else if (Prescore.Trim().Length > 1)
                        {
                            string scoreB = Prescore.Trim();
                            matIndex = (int)scoreB[0] - (int)'A';
                            if (int.TryParse(scoreB.Substring(1), out preIndex))
                            {
                                row[Prematrixindex.ColumnName] = matIndex;
                                row[PreassessmentIndex.ColumnName] = preIndex;
                            }
                        }
                    }
                }
                rows.AcceptChanges();

                // now sort the data.
                rows.DefaultView.Sort = "Ordinal";


                // Process the data in the default view which is now sorted.
                foreach (DataRowView rowView in rows.DefaultView)
                {
                    // The value cells are reused for every row, so text and colors are cleared
                    // before the row is checked and refilled.
                    valueCells[0].Value ="";
                    valueCells[1].Value = "";
                    valueCells[2].Value = "";
                    valueCells[3].Value = "";
                    valueCells[3].BackgroundColor = Color.White;
                    valueCells[3].ForegroundColor = Color.Black;
                    valueCells[4].Value = "";
                    valueCells[4].BackgroundColor = Color.White;
                    valueCells[4].ForegroundColor = Color.Black;

                    rmd = (RiskMatrixData)(rowView["RiskMatrixData"]);
                    string matrix = rmd.MatrixName;
                    // Matrix slots with an empty name are left out of the report.
                    if (matrix.Length == 0)
                    {
                        continue;
                    }

                    string Prescore = (rowView["PreControlAssessment"].ToString()).ToUpper();
                    string ResScore = (rowView["ResControlAssessment"].ToString()).ToUpper();
                    // Entries with neither a pre-control nor a residual assessment are left out.
                    if ((Prescore == "") && (ResScore == ""))
                    {
                        continue;
                    }

                    Consequence cs = (Consequence)(rowView["Consequence"]);
                    string preRiskAssessment = ((string)(rowView["PreControlAssessment"]));
                    string resRiskAssessment = ((string)(rowView["ResControlAssessment"]));

                    System.Drawing.Color foreColor = System.Drawing.Color.Black;
                    System.Drawing.Color backColor = System.Drawing.Color.White;
                    // Description and colors for the pre-control code are looked up in the row's
                    // own matrix; the residual code gets its own pair below.
                    string preRiskAssessmentDesc = rmd.GetRiskAssessmentDescription(preRiskAssessment);
                    rmd.GetRiskAssessmentColors(preRiskAssessment, out backColor, out foreColor);
                    System.Drawing.Color foreColorOr = System.Drawing.Color.Black;
                    System.Drawing.Color backColorOr = System.Drawing.Color.White;
                    string resRiskAssessmentDesc = rmd.GetRiskAssessmentDescription(resRiskAssessment);
                    rmd.GetRiskAssessmentColors(resRiskAssessment, out backColorOr, out foreColorOr);

                    valueCells[0].Value = rmd.MatrixName;
                    // With no residual code, the pre-control description is shown instead, wrapped
                    // in angle brackets to mark it as pre-control.
                    valueCells[1].Value = ResScore != ""
                        ? resRiskAssessmentDesc : "<" + preRiskAssessmentDesc + ">";
                    valueCells[2].Value = cs.Name;
                    // The pre-control code is always shown in angle brackets, matching the
                    // bracketed fallback in the category column.
                    valueCells[3].Value = "<" + rmd.GetAssessmentDisplayCode(Prescore) + ">";
                    valueCells[3].BackgroundColor = backColor;
                    valueCells[3].ForegroundColor = foreColor;
                    valueCells[4].Value = rmd.GetAssessmentDisplayCode(ResScore);
                    valueCells[4].BackgroundColor = backColorOr;
                    valueCells[4].ForegroundColor = foreColorOr;

                    // The hazard heading is written lazily, so a hazard whose rows are all skipped
                    // leaves no heading or empty table.
                    if (!showHazard)
                    {
                        writer.NewLine();
                        writer.NewLine();
                        showHazard = true;
                        writer.SetFont(writer.FontHeader3);
                        writer.Write(caseFile.ToTerm(ReportStrings.Hazard) + ": " + hazard.Text);
                        // Column headers are written once per hazard, right below its heading.
                        writer.WriteTableRow(headerCells);
                    }
                    writer.WriteTableRow(valueCells);
                }
            }
        }
    }
}
