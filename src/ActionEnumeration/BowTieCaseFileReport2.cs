/*
 * Builds a Word-format report that holds one image per incident diagram, or one per edge for
 * barrier-based diagrams, from a case file. GenerateReport passes the context case file and title
 * to FinishLoad. FinishLoad sets up a DocxHelper with a sub-title and base font size 8,
 * initializes it, inserts the images, saves it and hands the saved file to FinishReport. Each
 * image is drawn as EMF into a memory stream and inserted at its rendered width and height, with
 * 96 passed for both resolution arguments.
 */
using System.Drawing.Imaging;
using System.IO;
using Ralnono.OpenXml.Docx;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using DSD = Tordaza.BowTieXP.Diagram;

namespace ActionEnumeration
{
    public sealed class BowTieCaseFileReport2 : BowTieReportSectionBase
    {
        #region Constructors

        /// <summary>
        /// Delegates to the public constructor with an empty case file from the base class.
        /// </summary>
        private BowTieCaseFileReport2() : this(BowTieReportSectionBase.CreateEmptyCaseFile())
        {
        }

        public BowTieCaseFileReport2(BowTieCaseFile caseFile) : base(caseFile)
        {
            // Cleared on every instance, including those built by the parameterless constructor.
            this.InList = false;
        }

        #endregion

        #region Public Properties

        public override string Title
        {
            get { return StringTable.GetResourceString(409179); }
        }

        public override string Category
        {
            get { return StringTable.GetResourceString(409179); }
        }

        public override string Description
        {
            get { return ReportStrings.RptIncidentCommonCauses_Description; }
        }

        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            // A new one-element array holds the enum's default value, so exactly one license entry
            // is returned.
            get { return new BowTieCaseFile.LicenseEnum[1]; }
        }

        public override string ReportName
        {
            get { return StringTable.GetResourceString(409188); }
        }

        public override void GenerateReport()
        {
            this.FinishLoad(this.CaseContext, this.CaseFileTitle);
        }

        private void FinishLoad(BowTieCaseFile caseFile, string caseFileTitle)
        {
            // A null case file gives no document, and FinishReport is never reached.
            if (caseFile == null)
                return;

            string subTitle = caseFile.ToTerm(string.Format(StringTable.GetResourceString(409209)));
            DocxHelper docx = DocxHelperFactory.CreateDocxHelper();
            string fileName = BowTieReportSectionBase.GenerateOutputFileName() + docx.FileExtension;
            docx.CaseFileName = caseFileTitle;
            docx.SubTitle = subTitle;
            docx.SetFontBaseProperties(8);
            DocxHelperFactory.InitializeDocument(docx, false);
            // Images go in after initialization and before saving, and FinishReport gets the same
            // file name that was just saved.
            this.InsertIncidentImages(docx, caseFile); docx.SaveDocument(fileName); BowTieReportSectionBase.FinishReport(fileName);
        }

        private void InsertIncidentImages(DocxHelper docx, BowTieCaseFile caseFile)
        {
            foreach (Incident incidentItem in caseFile.Incidents.Incidents)
            { Incident incident = incidentItem; foreach (IncidentDiagram diagram in incident.IncidentDiagrams) { if (diagram.IsBarrierBasedMethodology) { foreach (BaseIncidentEdge edge in diagram.BaseIncidentEdges) { this.InsertDiagramImage(docx, caseFile, edge); docx.NewLine(); } } else { this.InsertDiagramImage(docx, caseFile, diagram); } } }
        }

        private void InsertDiagramImage(DocxHelper docx, BowTieCaseFile caseFile, IncidentDiagram diagram)
        {
            DSD.ImageOptions imageOptions = BowTieReportSectionBase.CreateImageOptions();
            imageOptions.ImageFormat = ImageFormat.Emf;
            // Only timeline diagrams set IgnoreExpandState; other methodologies keep the value
            // from CreateImageOptions.
            if (diagram.MethodologyType == IncidentDiagram.MethodologyTypes.Timeline) imageOptions.IgnoreExpandState = true;
            using (MemoryStream imageStream = new MemoryStream())
            {
                DSD.ImageGenerator.DrawImage(diagram, imageOptions, imageStream, (DSD.IDiagramFilter)null);
                docx.InsertImage(imageStream, imageOptions.ImageFormat, imageOptions.RenderedWidth, imageOptions.RenderedHeight, 96, 96);
            }
        }

        private void InsertDiagramImage(DocxHelper docx, BowTieCaseFile caseFile, BaseIncidentEdge edge)
        {
            // An edge that lacks a from or to incident event adds no image.
            if (edge.FromIncidentEvent.IsNullValue || edge.ToIncidentEvent.IsNullValue) return;
            DSD.ImageOptions imageOptions = BowTieReportSectionBase.CreateImageOptions();
            imageOptions.ImageFormat = ImageFormat.Emf;
            using (MemoryStream imageStream = new MemoryStream())
            {
                DSD.ImageGenerator.DrawImage(edge, imageOptions, imageStream);
                docx.InsertImage(imageStream, imageOptions.ImageFormat, imageOptions.RenderedWidth, imageOptions.RenderedHeight, 96, 96);
            }
        }
        #endregion
    }
}
