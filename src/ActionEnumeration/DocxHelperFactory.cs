using Ralnono.OpenXml.Docx;

using Tordaza.BowTieXP;

namespace ActionEnumeration
{
    /// <summary>
    /// Makes the Word writer of a report on the paper size of the report options, and opens its
    /// document once the report has set its fonts and titles.
    /// </summary>
    public static class DocxHelperFactory
    {
        public static DocxHelper CreateDocxHelper()
        {
            DocxHelper docxHelper = new DocxHelper();
            // For any other paper size, the writer's own default page size is kept.
            switch (Config.Inst.DefaultReportSettings.PaperSize)
            {
                case PaperSizeValue.A4: docxHelper.SetBasicPageSize(DocxHelper.PageSizeA4PortraitDxa); break;
                case PaperSizeValue.Letter: docxHelper.SetBasicPageSize(DocxHelper.PageSizeLTPortraitDxa); break;
                case PaperSizeValue.Legal: docxHelper.SetBasicPageSize(DocxHelper.PageSizeLGPortraitDxa); break;
                case PaperSizeValue.A3: docxHelper.SetBasicPageSize(DocxHelper.PageSizeA3PortraitDxa); break;
                case PaperSizeValue.A2: docxHelper.SetBasicPageSize(DocxHelper.PageSizeA2PortraitDxa); break;
            }
            return docxHelper;
        }

        public static void InitializeDocument(DocxHelper docxHelper, bool landscape = false)
        {
            docxHelper.OpenDocument(landscape);
        }
    }
}
