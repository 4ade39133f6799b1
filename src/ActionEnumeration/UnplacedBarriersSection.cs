/*
 * Writes the hazard's unplaced-barriers text as a report section under a level-2 heading. The
 * section is skipped entirely when that text is null or empty.
 */
using Tordaza.BowTieXP.Data;
using Ralnono.OpenXml.Docx;


namespace ActionEnumeration
{
    sealed class UnplacedBarriersSection : ReportSection
    {
        public UnplacedBarriersSection()
        {
            Text = Resources._05bda2d09c3e49afae26d43bddfb0c30;
        }

        public override void WriteSection(DocxHelper docx, BowTieCaseFile caseFile, Hazard hazard)
        {
            if (string.IsNullOrEmpty(hazard.UnplacedBarriers))
                return;
            // The page break and the heading come only after the empty check, so a skipped section
            // leaves no trace.
            docx.NewPageConditionally();
            docx.SetFont(docx.FontHeader2);
            docx.Write(caseFile.ToTerm(Resources._5c6de66a1f0f41c7a2dbbfc74c1602be));
            docx.NewLine();
            docx.SetFont(docx.FontNormal);
            docx.Write(hazard.UnplacedBarriers);
            docx.NewLine();
        }
    }
}
