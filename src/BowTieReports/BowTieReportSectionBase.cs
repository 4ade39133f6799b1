/*
 * Renders parts of a hazard's bow-tie report as tables through a DocxHelper: a consequence block,
 * a threat block, rows comparing initial and residual risk per risk matrix, and colour formatting
 * for a single risk cell. WriteConsequences and WriteThreats follow the same sequence: a heading,
 * an italic placeholder and early return when the list is empty, a column-title row, one header
 * row per indentation level up to the deepest chain, then each item's coloured row followed by
 * ExportChain for its children. Fonts are switched through SetFont on the shared DocxHelper, so
 * the empty-list paths restore FontNormal before returning. WriteRiskAssessments writes a title
 * row and hands each of the eight risk matrices to OutputLevel, which skips matrices that are
 * unnamed or have no assessment.
 */
using System;
using System.Windows.Forms;

using Tordaza.BowTieXP.Data;
using Ralnono.Reporting;
using Ralnono.OpenXml.Docx;

namespace BowTieReports
{
    public abstract partial class BowTieReportSectionBase
    {
        /// <summary>
        /// includeBarrierProperties switches the table from one full-width column to a 50/25/25
        /// split, adding columns for added controls and comments. includeAdditionalBowTieControls
        /// only lengthens the level header text. Children are written by ExportChain, starting at
        /// depth 1.
        /// </summary>
        protected void WriteConsequences(BowTieCaseFile owningBowTieCaseFile, DocxHelper docxHelper, Hazard hazard, bool includeAdditionalBowTieControls, bool includeBarrierProperties)
        {
            // precede by a blank line to separate from the last block...
            docxHelper.NewLine();
            docxHelper.NewLine();

            // blocks a best displayed as tables...
            docxHelper.SetFont(docxHelper.FontHeader2);
            // The heading is written before the empty check, so a hazard without consequences
            // still gets a titled block with a placeholder under it.
            docxHelper.Write(owningBowTieCaseFile.ToTerm(Loader.Messages.Report_ConsequenceBlockM));

            // need sufficient columns to hold and display the longest chain of consequences below this one...
            int maxConsequenceChainLength = 0;
            // The indentation header rows below are sized by the largest ChainLength result among
            // all consequences' children. With no consequences this stays 0, and the level loop
            // writes nothing.
            foreach (Consequence consequence in hazard.Consequences)
            {
                int chainLength = ChainLength(consequence.Children);
                if (chainLength > maxConsequenceChainLength) maxConsequenceChainLength = chainLength;
            }

            // cellWidths1 is reused for every consequence row and blank row, so they line up with
            // the column-title row; both layouts sum to 100.
            int[] cellWidths1 = new int[] { 100 };
            if (includeBarrierProperties) cellWidths1 = new int[] { 50, 25, 25 };

            // The cells are created before the empty check but are only used when at least one
            // consequence exists.
            Cell[] cells1 = docxHelper.GetNewCells(cellWidths1);
            if (hazard.Consequences.Count == 0)
            {
                docxHelper.NewLine();
                docxHelper.SetFont(docxHelper.FontNormalItalic);
                // The placeholder is the localised no-consequence text wrapped in the angle
                // markers, in italic. The font goes back to FontNormal so later writes are
                // unaffected.
                docxHelper.Write(Loader.Messages.AngleLeftM + owningBowTieCaseFile.ToTerm(ReportStrings.Report_NoConsequenceM) + Loader.Messages.AngleRightM);
                docxHelper.SetFont(docxHelper.FontNormal);
                docxHelper.NewLine();
                return;
            }

            Cell.SetBorders(cells1, true);
            cells1[0].Value = owningBowTieCaseFile.ToTerm(Loader.Messages.Consequence);
            if (includeBarrierProperties)
            {
                cells1[1].Value = owningBowTieCaseFile.ToTerm(ReportStrings.Report_AdditionalBowTieControlMAddHere);
                cells1[2].Value = owningBowTieCaseFile.ToTerm(ReportStrings.Report_DescriptionComments);
            }
            Cell.SetFont(cells1, docxHelper.FontTableColumnHeader);
            docxHelper.WriteTableRow(cells1);


            // firstIndent flips on every pass, so odd levels (1, 3, 5…) get a barrier header and
            // even levels get an escalation-control header.
            bool firstIndent = true;
            // now write a header row for each level of indentation...
            for (int i = 1; i < maxConsequenceChainLength + 1; i++)
            {
                // Level i indents by i*5 taken from the name column. For i = 2 the widths are {10,
                // 90}, or {10, 40, 25, 25} with barrier properties, keeping the total at 100.
                int[] cellWidths = new int[] { i * 5, 100 - i * 5 };
                if (includeBarrierProperties) cellWidths = new int[] { i * 5, 50 - i * 5, 25, 25 };

                Cell[] cells;
                if (firstIndent)
                {
                    cells = docxHelper.GetNewCells(cellWidths);
                    Cell.SetFont(cells, docxHelper.FontTableColumnHeader);
                    Cell.SetBorders(cells, true);
                    cells[0].Value = Loader.Messages.Colon;
                    string columnHeader = owningBowTieCaseFile.ToTerm(Loader.Messages.BowTiePreventionBarriers);
                    // Only level 3 swaps in the pathway-safeguards term; levels 1, 5, 7 and so on
                    // keep the prevention-barriers term.
                    if (i == 3) columnHeader = owningBowTieCaseFile.ToTerm(Loader.Messages.BowTiePathwaySafeguards);

                    if (includeAdditionalBowTieControls)
                    {
                        // With additional controls, the header gains the barrier term and the
                        // barrier-comments term, joined by the ForwardSlash and Comma messages.
                        columnHeader += Loader.Messages.ForwardSlash + owningBowTieCaseFile.ToTerm(Loader.Messages.Barrier);
                        columnHeader += Loader.Messages.Comma + owningBowTieCaseFile.ToTerm(Loader.Messages.Report_BarrierComments);
                    }

                    cells[1].Value = columnHeader;
                    firstIndent = false;
                }
                else
                {
                    cells = docxHelper.GetNewCells(cellWidths);
                    Cell.SetFont(cells, docxHelper.FontTableColumnHeader);
                    Cell.SetBorders(cells, true);
                    cells[0].Value = Loader.Messages.Cent;
                    // Even levels in the consequence table reuse the threat escalation controls
                    // term as their header.
                    cells[1].Value = owningBowTieCaseFile.ToTerm(Loader.Messages.Report_ThreatEscalationControls);
                    firstIndent = true;
                }
                docxHelper.WriteTableRow(cells);
            }

            // finally, all the consequences...
            foreach (Consequence consequence in hazard.Consequences)
            {
                Cell[] cells = docxHelper.GetNewCells(cellWidths1);
                int lastCell = cells.Length - 1; // the last cell will hold the description, if any...

                Cell.SetColors(cells, System.Drawing.Color.Black, System.Drawing.Color.FromArgb(0xF4, 0xB0, 0x83)); // orange
                Cell.SetBorders(cells, true);
                // In the single-column layout lastCell is 0, so the name assigned next overwrites
                // the description. The description only shows when barrier properties add the
                // extra columns.
                cells[lastCell].Value = consequence.Description;
                cells[0].Value = Loader.Messages.Space + consequence.Name;
                docxHelper.WriteTableRow(cells);
                // ExportChain starts at depth 1, matching the first indentation header row. It
                // runs before the blank rows so the chain sits directly under its consequence.
                ExportChain(docxHelper, owningBowTieCaseFile, 1, consequence.Children, includeAdditionalBowTieControls, includeBarrierProperties);
                if (includeBarrierProperties)
                {
                    // add blank rows under the columns for extra comments...
                    for (int blankColumn = 0; blankColumn < 10 * 6; blankColumn += 10)
                    {
                        cells = docxHelper.GetNewCells(cellWidths1);
                        Cell.SetBorders(cells, true);
                        Cell.SetFont(cells, docxHelper.FontTableColumnData);
                        Cell.SetColors(cells, System.Drawing.Color.Black, System.Drawing.Color.White);
                        docxHelper.WriteTableRow(cells);
                    }
                }
            }
        }

        /// <summary>
        /// Same layout as WriteConsequences, but with one leading newline, blue item rows that use
        /// the data font, and the empty check done before any cells are created.
        /// </summary>
        protected void WriteThreats(BowTieCaseFile owningBowTieCaseFile, DocxHelper docxHelper, Hazard hazard, bool includeAdditionalBowTieControls, bool includeBarrierProperties)
        {
            // precede by a blank line to separate from the last block...
            docxHelper.NewLine();
            // block are a best displayed as tables...
            docxHelper.SetFont(docxHelper.FontHeader2);
            docxHelper.Write(owningBowTieCaseFile.ToTerm(Loader.Messages.Report_LeftThreatBlockM));

            // With no threats it returns after the heading with an italic placeholder, so
            // ChainLength is never called in that case.
            if (hazard.Threats.Count == 0)
            {
                docxHelper.NewLine();
                docxHelper.SetFont(docxHelper.FontNormalItalic);
                docxHelper.Write(Loader.Messages.AngleLeftM + owningBowTieCaseFile.ToTerm(ReportStrings.Report_NoThreatM) + Loader.Messages.AngleRightM);
                docxHelper.SetFont(docxHelper.FontNormal);
                docxHelper.NewLine();
                return;
            }

            // need sufficient columns to hold and display the longest chain of threats below this one...
            int maxThreatChainLength = 0;
            // As with consequences, the deepest ChainLength result over all threats' children
            // fixes how many level header rows follow.
            foreach (Threat threat in hazard.Threats)
            {
                int chainLength = ChainLength(threat.Children);
                if (chainLength > maxThreatChainLength) maxThreatChainLength = chainLength;
            }

            int[] cellWidths1 = new int[] { 100 };
            if (includeBarrierProperties) cellWidths1 = new int[] { 50, 25, 25 };

            Cell[] cells1 = docxHelper.GetNewCells(cellWidths1);

            cells1[0].Value = owningBowTieCaseFile.ToTerm(Loader.Messages.Threat);
            if (includeBarrierProperties)
            {
                cells1[1].Value = owningBowTieCaseFile.ToTerm(ReportStrings.Report_AdditionalBowTieControlMAddHere);
                cells1[2].Value = owningBowTieCaseFile.ToTerm(ReportStrings.Report_DescriptionComments);
            }
            Cell.SetBorders(cells1, true);
            Cell.SetFont(cells1, docxHelper.FontTableColumnHeader);
            docxHelper.WriteTableRow(cells1);

            bool firstIndent = true;
            // now write a header row for each level of indentation...
            for (int i = 1; i < maxThreatChainLength + 1; i++)
            {
                // For i = 1 the widths are {5, 95}, or {5, 45, 25, 25} with barrier properties;
                // each deeper level moves 5 more from the name column into the indent.
                int[] cellWidths = new int[] { i * 5, 100 - i * 5 };
                if (includeBarrierProperties) cellWidths = new int[] { i * 5, 50 - i * 5, 25, 25 };

                Cell[] cells;
                if (firstIndent)
                {
                    cells = docxHelper.GetNewCells(cellWidths);
                    Cell.SetFont(cells, docxHelper.FontTableColumnHeader);
                    Cell.SetBorders(cells, true);
                    cells[0].Value = Loader.Messages.Colon;

                    string columnHeader = owningBowTieCaseFile.ToTerm(Loader.Messages.BowTiePreventionBarriers);
                    // As in the consequence table, only level 3 uses the pathway-safeguards term.
                    if (i == 3) columnHeader = owningBowTieCaseFile.ToTerm(Loader.Messages.BowTiePathwaySafeguards);

                    if (includeAdditionalBowTieControls)
                    {
                        columnHeader += Loader.Messages.ForwardSlash + owningBowTieCaseFile.ToTerm(Loader.Messages.Barrier);
                        columnHeader += Loader.Messages.Comma + owningBowTieCaseFile.ToTerm(Loader.Messages.Report_BarrierComments);
                    }

                    cells[1].Value = columnHeader;
                    firstIndent = false;
                }
                else
                {
                    cells = docxHelper.GetNewCells(cellWidths);
                    Cell.SetFont(cells, docxHelper.FontTableColumnHeader);
                    Cell.SetBorders(cells, true);
                    cells[0].Value = Loader.Messages.Cent;
                    // Even levels carry the escalation-controls header, alternating with the
                    // barrier headers above.
                    cells[1].Value = owningBowTieCaseFile.ToTerm(Loader.Messages.Report_ThreatEscalationControls);
                    firstIndent = true;
                }
                docxHelper.WriteTableRow(cells);
            }

            // finally, all the threats...
            foreach (Threat threat in hazard.Threats)
            {
                Cell[] cells = docxHelper.GetNewCells(cellWidths1);
                int lastCell = cells.Length - 1; // the last cell will hold the description, if any...

                Cell.SetBorders(cells, true);
                Cell.SetFont(cells, docxHelper.FontTableColumnData);
                Cell.SetColors(cells, System.Drawing.Color.Black, System.Drawing.Color.FromArgb(0x9C, 0xC2, 0xE5)); // blue
                // With a single column, the threat name written next replaces this description in
                // cell 0.
                cells[lastCell].Value = threat.Description;
                cells[0].Value = Loader.Messages.Space + threat.Name;
                docxHelper.WriteTableRow(cells);
                // Depth 1 lines up the threat's chain with the first level header row.
                ExportChain(docxHelper, owningBowTieCaseFile, 1, threat.Children, includeAdditionalBowTieControls, includeBarrierProperties);

                if (includeBarrierProperties)
                {
                    // add blank rows under the columns for extra comments...
                    for (int blankColumn = 0; blankColumn < 10 * 6; blankColumn += 10)
                    {
                        cells = docxHelper.GetNewCells(cellWidths1);
                        Cell.SetBorders(cells, true);
                        Cell.SetFont(cells, docxHelper.FontTableColumnData);
                        Cell.SetColors(cells, System.Drawing.Color.Black, System.Drawing.Color.White);
                        docxHelper.WriteTableRow(cells);
                    }
                }
            }
        }

        /// <summary>
        /// The cells built from cellWidths must include indexes 0 to 2: an unbordered label column,
        /// then initial and residual columns. The same widths are passed on to every OutputLevel
        /// row.
        /// </summary>
        internal void WriteRiskAssessments(DocxHelper docxHelper, Hazard hazard, int[] cellWidths)
        {
            // initial and residual risk...
            string irad = hazard.ResidualRiskAssessmentDescription;
            // Despite the names, rrad holds the initial description and irad the residual one.
            // rrad goes to column 1 and irad to column 2, matching OutputLevel's
            // initial-then-residual order.
            string rrad = hazard.InitialRiskAssessmentDescription;

            Cell[] cells = docxHelper.GetNewCells(cellWidths);
            Cell.SetBorders(cells, true);
            // Cell 0 loses its borders, leaving an empty unframed corner above the matrix-name
            // column.
            cells[0].Borders = false;
            cells[1].Font = docxHelper.FontTableColumnHeader;
            cells[1].Value = rrad;
            cells[2].Value = irad;
            cells[2].Font = docxHelper.FontTableColumnHeader;
            docxHelper.WriteTableRow(cells);

            // There is one call per matrix slot, 1 to 8, each pairing the hazard's initial and
            // residual assessment for that matrix. OutputLevel decides whether a row appears at
            // all.
            OutputLevel(docxHelper, cellWidths, hazard.OwningBowTieCaseFile.RiskMatrix1, hazard.RiskAssessment1, hazard.ResidualRiskAssessment1); 
            OutputLevel(docxHelper, cellWidths, hazard.OwningBowTieCaseFile.RiskMatrix2, hazard.RiskAssessment2, hazard.ResidualRiskAssessment2);
            OutputLevel(docxHelper, cellWidths, hazard.OwningBowTieCaseFile.RiskMatrix3, hazard.RiskAssessment3, hazard.ResidualRiskAssessment3);
            OutputLevel(docxHelper, cellWidths, hazard.OwningBowTieCaseFile.RiskMatrix4, hazard.RiskAssessment4, hazard.ResidualRiskAssessment4);
            OutputLevel(docxHelper, cellWidths, hazard.OwningBowTieCaseFile.RiskMatrix5, hazard.RiskAssessment5, hazard.ResidualRiskAssessment5);
            OutputLevel(docxHelper, cellWidths, hazard.OwningBowTieCaseFile.RiskMatrix6, hazard.RiskAssessment6, hazard.ResidualRiskAssessment6);
            OutputLevel(docxHelper, cellWidths, hazard.OwningBowTieCaseFile.RiskMatrix7, hazard.RiskAssessment7, hazard.ResidualRiskAssessment7);
            OutputLevel(docxHelper, cellWidths, hazard.OwningBowTieCaseFile.RiskMatrix8, hazard.RiskAssessment8, hazard.ResidualRiskAssessment8);
        }

        private void OutputLevel(DocxHelper docxHelper, int[] cellWidths, RiskMatrixData matrixData, string initialAssessment, string residualAssessment)
        {
            // A matrix with an empty name is treated as unused, and a matrix with neither
            // assessment set writes nothing. A row is written when either side has a value.
            if (matrixData.MatrixName == "") return;
            if (initialAssessment == "" && residualAssessment == "") return;

            Cell[] cells = docxHelper.GetNewCells(cellWidths);
            Cell.SetBorders(cells, true);
            cells[0].Font = docxHelper.FontTableColumnHeader;
            cells[0].Value = matrixData.MatrixName;

            // remove any leading or trailing blanks...
            string code = (matrixData.GetAssessmentDisplayCode(initialAssessment) + Loader.Messages.Colon + matrixData.GetRiskAssessmentDescription(initialAssessment)).Trim();
            // Only the initial text gets the leading space and angle markers; the residual text
            // below is written without them.
            if (code != "") code = Loader.Messages.Space + Loader.Messages.AngleLeftM + code + Loader.Messages.AngleRightM; // the description may be blank

            System.Drawing.Color foregroundColor = System.Drawing.Color.Black;
            System.Drawing.Color backgroundColor = System.Drawing.Color.White;
            // The out parameters come back as background then foreground. For an empty assessment
            // the cell stays black on white.
            if (initialAssessment != "") matrixData.GetRiskAssessmentColors(initialAssessment, out backgroundColor, out foregroundColor);

            cells[1].Value = code;
            cells[1].ForegroundColor = foregroundColor;
            cells[1].BackgroundColor = backgroundColor;

            // The residual side repeats the same steps. The colours are reset first so the initial
            // assessment's colours do not carry over when the residual is empty.
            code = (matrixData.GetAssessmentDisplayCode(residualAssessment) + Loader.Messages.Colon + matrixData.GetRiskAssessmentDescription(residualAssessment)).Trim();
            foregroundColor = System.Drawing.Color.Black;
            backgroundColor = System.Drawing.Color.White;
            if (residualAssessment != "") matrixData.GetRiskAssessmentColors(residualAssessment, out backgroundColor, out foregroundColor);
            cells[2].Value = code;
            cells[2].ForegroundColor = foregroundColor;
            cells[2].BackgroundColor = backgroundColor;

            docxHelper.WriteTableRow(cells);
        }

        /// <summary>
        /// The cell is reset first so a reused cell carries no value, colour or font style from
        /// earlier use: blank, centred both ways, black on white, regular style.
        /// </summary>
        protected void FormatRiskCell(Cell cell, RiskMatrixData matrixData, string riskAssessment, bool includeLocalisedDisplayCode)
        {
            cell.Value = "";
            cell.HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Center;
            cell.VerticalAlign = Ralnono.Reporting.VerticalAlignment.Middle;
            cell.ForegroundColor = System.Drawing.Color.Black;
            cell.BackgroundColor = System.Drawing.Color.White;
            // A Font built from the cell's current font keeps its family and size but forces
            // FontStyle.Regular.
            cell.Font = new System.Drawing.Font(cell.Font, System.Drawing.FontStyle.Regular);


            // An empty assessment leaves the blank white cell produced by the reset.
            if (riskAssessment != "") 
            {
                System.Drawing.Color foregroundColor;
                System.Drawing.Color backgroundColor;
                // The out parameters are filled as background first, then foreground, from the
                // matrix's colouring for this assessment.
                matrixData.GetRiskAssessmentColors(riskAssessment, out backgroundColor, out foregroundColor);


                string code = matrixData.GetAssessmentDisplayCode(riskAssessment);
                // With includeLocalisedDisplayCode, the code is placed into the
                // AngleLeftMAngleRightM format string as argument {0}. An empty code stays empty
                // rather than being wrapped.
                if (code != "" && includeLocalisedDisplayCode) code = string.Format(Loader.Messages.AngleLeftMAngleRightM, code);
                cell.Value = code;

                cell.ForegroundColor = foregroundColor;
                cell.BackgroundColor = backgroundColor;
            }
        }
    }
}
