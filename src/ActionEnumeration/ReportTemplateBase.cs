using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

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
    public abstract partial class ReportTemplateBase : BowTieReportSectionBase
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
        public override string ReportName { get { return reportName ?? ReportCode; } }

        private string reportName;

        /// <summary>
        /// Takes the report name from the report code as it stands now, after the report's data
        /// (its incident, say) has been chosen.
        /// </summary>
        protected void UpdateReportName()
        {
            reportName = ReportCode;
        }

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
        /// Writes the report on its own template (TemplateFileName) when that file is found, else on
        /// the template of the report options (the built-in one unless a custom template is set and
        /// found), and opens it.
        /// </summary>
        public void Execute()
        {
            DocxHelper docx = DocxHelperFactory.CreateDocxHelper();
            string fileName = GenerateOutputFileName() + docx.FileExtension;
            docx.CaseFileName = CaseFileTitle;
            docx.SubTitle = Title;
            ReportSettings settings = Config.Inst.DefaultReportSettings;
            string template = TemplateFileName;
            if (File.Exists(template))
                docx.OpenDocument(null, template);
            else if (!settings.UseDefaultBuiltInTemplate && File.Exists(settings.CustomTemplatePath))
                docx.OpenDocument(null, settings.CustomTemplatePath);
            else
                docx.OpenDocument(false);
            FillDocument(docx);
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

        private const string StoredValuesNamespace = "urn:report-stored-values";

        /// <summary>
        /// The values stored in the document under the key by WriteStoredValues (from an earlier
        /// run on the same document); none when there are none.
        /// </summary>
        public static List<string> ReadStoredValues(WordprocessingDocument document, string key)
        {
            List<string> values = new List<string>();
            if (document == null) return values;
            foreach (CustomXmlPart part in document.MainDocumentPart.CustomXmlParts)
            {
                XmlElement root = ReadStoredValuesRoot(part, key);
                if (root == null) continue;
                foreach (XmlElement element in root.ChildNodes.OfType<XmlElement>())
                    values.Add(element.InnerText);
            }
            return values;
        }

        /// <summary>
        /// Stores the values in the document under the key, as a custom XML part; with replace,
        /// values stored before under the key go.
        /// </summary>
        public static void WriteStoredValues(WordprocessingDocument document, string key, IEnumerable<string> values, bool replace)
        {
            MainDocumentPart main = document.MainDocumentPart;
            if (replace)
            {
                foreach (CustomXmlPart part in main.CustomXmlParts.ToList())
                    if (ReadStoredValuesRoot(part, key) != null) main.DeletePart(part);
            }
            XmlDocument xml = new XmlDocument();
            XmlElement root = xml.CreateElement("storedValues", StoredValuesNamespace);
            root.SetAttribute("key", key);
            xml.AppendChild(root);
            foreach (string value in values)
            {
                XmlElement element = xml.CreateElement("value", StoredValuesNamespace);
                element.InnerText = value;
                root.AppendChild(element);
            }
            CustomXmlPart newPart = main.AddCustomXmlPart(CustomXmlPartType.CustomXml);
            using (Stream stream = newPart.GetStream(FileMode.Create))
                xml.Save(stream);
        }

        private static XmlElement ReadStoredValuesRoot(CustomXmlPart part, string key)
        {
            XmlDocument xml = new XmlDocument();
            try
            {
                using (Stream stream = part.GetStream())
                    xml.Load(stream);
            }
            catch (XmlException) { return null; }
            XmlElement root = xml.DocumentElement;
            if (root == null || root.NamespaceURI != StoredValuesNamespace || root.GetAttribute("key") != key) return null;
            return root;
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
