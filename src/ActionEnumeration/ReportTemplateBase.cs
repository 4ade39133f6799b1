using System.Collections.Generic;
using System.IO;
using System.Linq;

using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Ralnono.OpenXml.Docx;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// A report written into a Word template: the template's content controls whose tags the
    /// report handles are collected, the report gathers its data, fills each control, and the
    /// document is saved and opened.
    /// </summary>
    public abstract class ReportTemplateBase : BowTieReportSectionBase
    {
        protected ReportTemplateBase(BowTieCaseFile caseFile)
            : base(caseFile)
        {
        }

        public abstract string Subtitle { get; }
        public abstract string Notes { get; }
        public abstract string Summary { get; }

        /// <summary>
        /// The name of the written document.
        /// </summary>
        public abstract string ReportCode { get; }

        protected abstract string TemplateFileName { get; }

        public override string Description { get { return Summary; } }
        public override string ReportName { get { return ReportCode; } }

        /// <summary>
        /// The tags of the content controls this report fills.
        /// </summary>
        protected string[] ContentControlTags { get; set; } = new string[0];

        /// <summary>
        /// The content controls of the document with one of ContentControlTags, in document order.
        /// </summary>
        protected List<SdtElement> ContentControls { get; } = new List<SdtElement>();

        protected WordprocessingDocument ReportDocument { get; private set; }

        protected abstract void PrepareReportData();

        protected abstract void FillContentControl(DocxHelper docx, SdtElement control, string tag, string[] options);

        protected virtual void PostProcess()
        {
        }

        public override void GenerateReport()
        {
            Execute();
        }

        /// <summary>
        /// Writes the report on the template of the report options (the built-in one unless a
        /// custom template is set and found) and opens it.
        /// </summary>
        public void Execute()
        {
            DocxHelper docx = DocxHelperFactory.CreateDocxHelper();
            string fileName = GenerateOutputFileName() + docx.FileExtension;
            docx.CaseFileName = CaseFileTitle;
            docx.SubTitle = Title;
            ReportSettings settings = Config.Inst.DefaultReportSettings;
            if (!settings.UseDefaultBuiltInTemplate && File.Exists(settings.CustomTemplatePath))
                docx.OpenDocument(null, settings.CustomTemplatePath);
            else
                docx.OpenDocument(false);
            ReportDocument = docx.WordprocessingDocument;

            ContentControls.Clear();
            foreach (SdtElement control in ReportDocument.MainDocumentPart.Document.Body.Descendants<SdtElement>().ToList())
            {
                ParseTag(control, out string tag, out string[] options, out string value);
                if (ContentControlTags.Contains(tag)) ContentControls.Add(control);
            }

            PrepareReportData();
            foreach (SdtElement control in ContentControls.ToList())
            {
                ParseTag(control, out string tag, out string[] options, out string value);
                FillContentControl(docx, control, tag, options);
            }
            PostProcess();
            docx.SetWritingContextBody();
            docx.SaveDocument(fileName);
            FinishReport(fileName);
        }

        /// <summary>
        /// A control's tag is its name followed by options, separated by ';'
        /// ("IncidentXPPeopleInvolved;cutup=abc"); value is the control's text.
        /// </summary>
        public static void ParseTag(SdtElement control, out string tag, out string[] options, out string value)
        {
            Tag tagElement = control.SdtProperties?.GetFirstChild<Tag>();
            string[] parts = (tagElement?.Val?.Value ?? "").Split(';');
            tag = parts[0].Trim();
            options = parts.Skip(1).Select(o => o.Trim()).Where(o => o.Length > 0).ToArray();
            value = control.InnerText;
        }

        protected static void SetContentControlTag(SdtElement control, string tag)
        {
            SdtProperties properties = control.SdtProperties ?? control.PrependChild(new SdtProperties());
            Tag tagElement = properties.GetFirstChild<Tag>();
            if (tagElement == null) tagElement = properties.AppendChild(new Tag());
            tagElement.Val = tag;
        }

        /// <summary>
        /// A heading in the writer's current place.
        /// </summary>
        public static void WriteHeading(DocxHelper docx, string text)
        {
            docx.SetFont(docx.FontHeader2);
            docx.Write(text);
            docx.NewLine();
            docx.SetFont(docx.FontNormal);
        }
    }
}
