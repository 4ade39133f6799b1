/*
 * Creates an empty Word document sized to the configured default paper size. It saves the document
 * under a generated name and passes it to FinishReport.
 */
using System.Windows.Forms;

using Ralnono.OpenXml.Docx;

using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
  public sealed class DocxReport
  {
    public void Generate()
    {
      var docxHelper = new DocxHelper();
      var text = BowTieReportSectionBase.GenerateOutputFileName() + docxHelper.FileExtension;
      var defaultReportSettings = Config.Inst.DefaultReportSettings;
      var paperSize = defaultReportSettings.PaperSize;
      // Paper sizes not listed here leave the helper's page size unchanged.
      if (paperSize == PaperSizeValue.A4)
      {
        docxHelper.SetBasicPageSize(DocxHelper.PageSizeA4PortraitDxa);
      } else if (paperSize == PaperSizeValue.Letter)
      {
        docxHelper.SetBasicPageSize(DocxHelper.PageSizeLTPortraitDxa);
      } else if (paperSize == PaperSizeValue.Legal)
      {
        docxHelper.SetBasicPageSize(DocxHelper.PageSizeLGPortraitDxa);
      } else if (paperSize == PaperSizeValue.A3)
      {
        docxHelper.SetBasicPageSize(DocxHelper.PageSizeA3PortraitDxa);
      } else if (paperSize == PaperSizeValue.A2)
      {
        docxHelper.SetBasicPageSize(DocxHelper.PageSizeA2PortraitDxa);
      }

      // The page size is set before the document is opened and saved.
      docxHelper.OpenDocument(false);
      docxHelper.SaveDocument(text);
      BowTieReportSectionBase.FinishReport(text);
    }
  }
}
