/*
 * Writes the hazard summary section: a property table, a risk assessment table, revision details
 * with notes, and then the hazard diagram on a page of its own. WriteSection runs the four
 * generators in that fixed order on one DocxHelper. Each generator depends on the helper's current
 * font and writing position and sets them as it goes. Within each table a single Cell array is
 * reused: values are overwritten and a row is written after each change. The revision table
 * briefly moves writing into a table cell to render markdown notes, then returns to the body. The
 * diagram step saves and restores an image scaling flag around the insert.
 */
using System.Windows.Forms;
using Ralnono.OpenXml.Docx;
using Ralnono.Reporting;
using Tordaza.BowTieXP.Data;
using System.Drawing;
using System.Text;
using System;
using Tordaza.BowTieXP.Diagram;
using System.IO;
using Tordaza.BowTieXP.Reporting;

namespace ActionEnumeration
{
    internal sealed class HazardSummarySection : ReportSection
    {
        public HazardSummarySection()
        {
            this.Text = ReportStrings.IntroSection_Introduction;
        }

        public override void WriteSection(DocxHelper doc, BowTieCaseFile file, Hazard hazard)
        {
            doc.NewPageConditionally(false);

            GenerateHazardInfo(doc, file, hazard);
            GenerateRiskAssessmentTable(doc, file, hazard);
            GenerateRevisionTable(doc, file, hazard);
            GenerateDiagram(doc, file, hazard);
        }

        private void GenerateHazardInfo(DocxHelper doc, BowTieCaseFile file, Hazard hazard)
        {
            // The cells are reused for every row below, so the bold label font and the borders set
            // once apply to each row.
            Cell[] cells = doc.GetNewCells(new int[] { 30, 70 });
            cells[0].Font = doc.FontNormalBold;
            Cell.SetBorders(cells, true);

            cells[0].Value = hazard.GetPropertyDescription(nameof(hazard.Code));
            cells[1].Value = hazard.Code;
            doc.WriteTableRow(cells);

            cells[0].Value = hazard.GetPropertyDescription(nameof(hazard.Name));
            cells[1].Value = hazard.Name;
            doc.WriteTableRow(cells);

            // The parent group's name and description rows appear only when the hazard's parent is
            // a BowTieGroup; otherwise both rows are skipped.
            BowTieGroup group = hazard.Parent as BowTieGroup;
            if (group != null)
            {
                //Comment out to hide the Name of Parent Group
                cells[0].Value = file.ToTerm(ReportStrings.Hazard_Parent);
                cells[1].Value = group.Name;
                doc.WriteTableRow(cells);

                //Comment out to hide the Description of Parent group.
                cells[0].Value = file.ToTerm(ReportStrings.Description);
                cells[1].Value = group.Description;
                doc.WriteTableRow(cells);
            }

            cells[0].Value = hazard.GetPropertyDescription(nameof(hazard.TopEvent));
            cells[1].Value = hazard.TopEvent;
            doc.WriteTableRow(cells);

            cells[0].Value = hazard.GetPropertyDescription(nameof(hazard.Category));
            // A null-valued lookup prints an empty cell instead of its description; the same holds
            // for BuildPhase and Accountable.
            cells[1].Value = hazard.Category.IsNullValue ? "" : hazard.Category.Description;
            doc.WriteTableRow(cells);

            cells[0].Value = hazard.GetPropertyDescription(nameof(hazard.BuildPhase));
            cells[1].Value = hazard.BuildPhase.IsNullValue ? "" : hazard.BuildPhase.Description;
            doc.WriteTableRow(cells);

            cells[0].Value = hazard.GetPropertyDescription(nameof(hazard.Accountable));
            cells[1].Value = hazard.Accountable.IsNullValue ? "" : hazard.Accountable.Description;
            doc.WriteTableRow(cells);

            //Operations
            cells[0].Value = file.ToTerm(ReportStrings.TabHeading_Operations);
            var sb = new StringBuilder();
            // Joins operation descriptions with ", ". For example, three operations A, B and C
            // give "A, B, C". With no operations the row is still written, with an empty value.
            for (int x = 0; x < hazard.Operations.Count; x++)
            {
                if (x > 0 && x < hazard.Operations.Count) sb.Append(", ");
                Operation o = hazard.Operations[x];
                sb.Append(o.Description);
            }
            cells[1].Value = sb.ToString();
            doc.WriteTableRow(cells);
            doc.NewLine();
        }

        private void GenerateRiskAssessmentTable(DocxHelper doc, BowTieCaseFile file, Hazard hazard)
        {
            doc.NewLine();
            doc.SetFont(doc.FontHeader2);
            doc.Write(ReportStrings.RiskAssessment);
            doc.SetFont(doc.FontNormal);

            // The header row leaves the first column's value unset, so the matrix name column has
            // a blank header.
            int[] widths = new[] { 30, 35, 35 };
            Cell[] cells = doc.GetNewCells(widths);
            Cell.SetBorders(cells, true);
            Cell.SetFont(cells, doc.FontNormalBold);

            //Graphic header titles and blank space for Matrix name column
            cells[1].Value = hazard.InitialRiskAssessmentDescription;
            cells[2].Value = hazard.ResidualRiskAssessmentDescription;
            doc.WriteTableRow(cells);

            //Each matrix in turn
            cells = doc.GetNewCells(widths);
            cells[0].Font = doc.FontNormalBold;
            Cell.SetBorders(cells, true);

            //Report for each matrix
            GenerateRiskAssessment(doc, file, hazard, cells, file.RiskMatrix1, hazard.RiskAssessment1, hazard.ResidualRiskAssessment1);
            GenerateRiskAssessment(doc, file, hazard, cells, file.RiskMatrix2, hazard.RiskAssessment2, hazard.ResidualRiskAssessment2);
            GenerateRiskAssessment(doc, file, hazard, cells, file.RiskMatrix3, hazard.RiskAssessment3, hazard.ResidualRiskAssessment3);
            GenerateRiskAssessment(doc, file, hazard, cells, file.RiskMatrix4, hazard.RiskAssessment4, hazard.ResidualRiskAssessment4);
            GenerateRiskAssessment(doc, file, hazard, cells, file.RiskMatrix5, hazard.RiskAssessment5, hazard.ResidualRiskAssessment5);
            GenerateRiskAssessment(doc, file, hazard, cells, file.RiskMatrix6, hazard.RiskAssessment6, hazard.ResidualRiskAssessment6);
            GenerateRiskAssessment(doc, file, hazard, cells, file.RiskMatrix7, hazard.RiskAssessment7, hazard.ResidualRiskAssessment7);
            GenerateRiskAssessment(doc, file, hazard, cells, file.RiskMatrix8, hazard.RiskAssessment8, hazard.ResidualRiskAssessment8);

            doc.NewLine();
        }

        private void GenerateRiskAssessment(DocxHelper doc, BowTieCaseFile file, Hazard hazard, Cell[] cells, RiskMatrixData matrixData, string initialRiskAssessmentString, string residualRiskAssessmentString)
        {
            // An unnamed matrix slot produces no row.
            if (string.IsNullOrEmpty(matrixData.MatrixName))
            {
                return;
            }

            Color backgroundColor, foregroundColor;

            //Initial Risk
            matrixData.GetRiskAssessmentColors(initialRiskAssessmentString, out backgroundColor, out foregroundColor);

            string initialdescription = matrixData.GetRiskAssessmentDescription(initialRiskAssessmentString);
            if (!string.IsNullOrEmpty(initialdescription))
            {
                // The initial text gets the formatted prefix, code, spacer and closing only when a
                // description exists. Otherwise the cell is empty, but its colours are still
                // applied.
                initialdescription = ReportStrings.RiskCodeFormattedText + matrixData.GetAssessmentDisplayCode(initialRiskAssessmentString) + ReportStrings.RiskCodeSpacer + initialdescription + ReportStrings.RiskCodeClosing;
            }

            //Residual Risk
            Color backgroundColorNew, foregroundColorNew;
            matrixData.GetRiskAssessmentColors(residualRiskAssessmentString, out backgroundColorNew, out foregroundColorNew);
            // Unlike the initial text, the residual text is always built and has no prefix or
            // closing. Without a description it is still the display code plus the spacer.
            string residualdescription = matrixData.GetAssessmentDisplayCode(residualRiskAssessmentString) + ReportStrings.RiskCodeSpacer + matrixData.GetRiskAssessmentDescription(residualRiskAssessmentString);

            //Column 1: Matrix Name
            cells[0].Value = matrixData.MatrixName;

            //Column 2: Initial Risk
            cells[1].Value = initialdescription;
            cells[1].BackgroundColor = backgroundColor;
            cells[1].ForegroundColor = foregroundColor;

            //Column 3: Residual Risk
            cells[2].Value = residualdescription;
            cells[2].BackgroundColor = backgroundColorNew;
            cells[2].ForegroundColor = foregroundColorNew;

            doc.WriteTableRow(cells);
        }

        private void GenerateRevisionTable(DocxHelper doc, BowTieCaseFile file, Hazard hazard)
        {
            doc.NewLine();
            doc.SetFont(doc.FontHeader2);
            doc.Write(ReportStrings.IntroSection_RevisionInformation);
            doc.SetFont(doc.FontNormal);

            int[] widths = new[] { 30, 70 };
            var cells = doc.GetNewCells(widths);
            Cell.SetBorders(cells, true);

            cells[0].Font = doc.FontNormalBold;
            cells[0].Value = hazard.GetPropertyDescription(nameof(hazard.InfoBoxAuthor));
            cells[1].Value = hazard.InfoBoxAuthor;
            doc.WriteTableRow(cells);

            cells[0].Value = hazard.GetPropertyDescription(nameof(hazard.InfoBoxRevNumber));
            cells[1].Value = hazard.InfoBoxRevNumber;
            doc.WriteTableRow(cells);

            cells[0].Value = hazard.GetPropertyDescription(nameof(hazard.InfoBoxRevDate));
            // DateTime.MinValue counts as no date and prints empty; any other date uses the short
            // date format.
            cells[1].Value = hazard.InfoBoxRevDate == DateTime.MinValue ? "" : hazard.InfoBoxRevDate.ToShortDateString();
            doc.WriteTableRow(cells);

            cells[0].Value = hazard.GetPropertyDescription(nameof(hazard.InfoBoxRefNumber));
            cells[1].Value = hazard.InfoBoxRefNumber;
            doc.WriteTableRow(cells);

            cells[0].Value = hazard.GetPropertyDescription(nameof(hazard.InfoBoxNotes));
            // The notes row is written with an empty value; the notes themselves are written into
            // that row's value cell below.
            cells[1].Value = null;
            doc.WriteTableRow(cells);
            if (!string.IsNullOrEmpty(hazard.InfoBoxNotes))
            {
                var writer = new MarkDownWriter(doc);
                writer.HeadingOffset = 2;

                // The resolver container is disposed once the notes are written. The `as` cast
                // passes null when the dialog owner is not a Form.
                using (var linkResolver = new LinkResolverContainer(BowTieReportSectionBase.DialogOwner as Form))
                {
                    // Links inside the notes are resolved against the hazard's parent entity.
                    var linkReference = linkResolver.GetLinkResolver(new System.Collections.Generic.List<Entity>() { hazard.Parent });

                    // Move the current place we write the notes to just after the notes and label in the table, output the notes.
                    doc.SetWritingContextCell(GetLastRowCells(doc)[1]);
                    doc.SetFont(doc.FontNormal);
                    writer.WriteMarkDown(hazard.InfoBoxNotes, linkReference);
                }
            }

            // This always runs, notes or not, so that later writes go back to the document body
            // rather than into the table cell.
            doc.SetWritingContextBody();
            doc.NewLine();
        }

        private void GenerateDiagram(DocxHelper doc, BowTieCaseFile file, Hazard hazard)
        {
            // The diagram always starts on a fresh page after the tables.
            doc.NewPage(true);
            doc.SetFont(doc.FontHeader2);
            doc.Write(ReportStrings.Diagram + ": " + hazard.GetTypeDescription() + ": " + hazard.Text);

            doc.NewLine();
            doc.SetFont(doc.FontNormal);
            this.AddDiagram(doc, file, hazard, true);
            doc.NewLine();
        }

        private void AddDiagram(DocxHelper doc, BowTieCaseFile file, Hazard hazard, bool showBorder)
        {
            ImageOptions image = CreateImageOptions(showBorder);
            // The current flag is saved, forced to true for this one insert, and put back
            // afterwards so other images keep the caller's setting.
            bool oldUseLegacyImageScaling = doc.UseLegacyImageScalingFudgeFactor;
            doc.UseLegacyImageScalingFudgeFactor = true;

            using (var ms = new MemoryStream())
            {
                // The image is rendered into an in-memory stream, then inserted at the width and
                // height recorded in the image options.
                ImageGenerator.DrawImage(hazard, image, ms, null);
                doc.InsertImage(ms, image.ImageFormat, image.RenderedWidth, image.RenderedHeight, 96f, 96f);
            }

            doc.UseLegacyImageScalingFudgeFactor = oldUseLegacyImageScaling;
        }
    }
}
