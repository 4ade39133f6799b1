using System.Collections.Generic;
using System.IO;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Diagram;

namespace BowTieReports
{
    /// <summary>
    /// this class is used to generate a document with the bow tie diagram of each (selected) hazard
    /// </summary>
    public sealed class HazardDiagramsReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        #region Constructors 
        private HazardDiagramsReport() : this(BowTieReportSectionBase.CreateEmptyCaseFile()) { }

        /// <summary>
        /// standard constructor with case file param, need the case file to
        /// get all the element within a case file
        /// </summary>
        /// <param name="caseFile"></param>
        public HazardDiagramsReport(BowTieCaseFile caseFile) : base(caseFile) { }
        #endregion

        #region Constructor Handlers 
        private void OnGenerate()
        {
            GenerateReport();
        }
        #endregion

        #region properties
        /// <summary>
        /// gets the title of the report
        /// </summary>
        public override string Title
        {
            get { return ReportStrings.RptHazardDiagrams_BowTieDiagrams; }
        }

        /// <summary>
        /// gets the summary description of what it does
        /// </summary>
        public override string Category
        {
            get { return StringTable.GetResourceString(259198); }
        }

        public override string Description
        {
            get { return ""; }
        }

        /// <summary>
        /// gets the licensing requirement for this report
        /// </summary>
        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            get
            {
                return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP };
            }
        }

        /// <summary>
        /// gets the thing that will be written at the bottom of the first page of the report
        /// </summary>
        public override string ReportName
        {
            get
            {
                return StringTable.GetResourceString(397443);
            }
        }

        public List<Tordaza.BowTieXP.Data.Hazard> SelectedHazards { get; set; }

        #endregion

        #region Overridden/new methods
        public override void GenerateReport()
        {
            GenerateDocument(CaseContext, CaseFileTitle);
        }
        #endregion

        #region Revisions
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                // A new filter is built on every read, and it requires a group container.
                TreeViewFilterTopLevelCrit tvhf = new TreeViewFilterTopLevelCrit();
                tvhf.Required = new System.Type[] { typeof(BowTieGroupContainer) };
                return tvhf;
            }
        }
        #endregion
        #region Internal methods 
        private void GenerateDocument(BowTieCaseFile cf, string caseFileName)
        {
            GenerateHazardDiagrams(cf, caseFileName);
        }

        private void GenerateHazardDiagrams(BowTieCaseFile cf, string caseFileName)
        {
            // get the diagram type
            Tordaza.BowTieXP.Data.TypeDescription td = cf.GetTypeDescriptionObject(typeof(Hazard));

            string ReportTypeDescription = ReportStrings.RptHazardDiagrams_BowTieDiagrams;

            // A blank or whitespace-only case file name is replaced by the untitled text.
            if (caseFileName.Trim().Length == 0)
                caseFileName = ReportStrings.Report_Untitled;

            // generate a hazards table
            Ralnono.OpenXml.Docx.DocxHelper docx = DocxHelperFactory.CreateDocxHelper();
            // The document extension is appended so the temporary file is opened as a Word file.
            string tempFilename = BowTieReportSectionBase.GenerateOutputFileName() + docx.FileExtension;

            docx.SetFontBaseProperties(8.0f);
            docx.CaseFileName = caseFileName;
            docx.SubTitle = ReportTypeDescription;

            // get the title and description from the headers
            DocxHelperFactory.InitializeDocument(docx, true);

            bool blFirstPage = true;

            // now add the diagrams - DIAGRAMS START ON A NEW PAGE
            foreach (BowTieGroup g in cf.BowTieGroupContainer.BowTieGroups)
            {
                foreach (Hazard h in g.Hazards)
                {
                    // A null SelectedHazards means every hazard is written. Otherwise only hazards
                    // found in the list by Contains are written, and an empty list writes none.
                    if ((SelectedHazards != null) && (!SelectedHazards.Contains(h))) continue;

                    // A page break goes only before the second and later hazards, so the first
                    // hazard follows the header without a blank page. If no hazard is written, the
                    // document still holds the header and is still saved and shown.
                    if (blFirstPage) blFirstPage = false;
                    else
                        docx.NewPage();

                    docx.SetFont(docx.FontNormalItalic);
                    docx.Write(cf.ToTerm(g.Name));
                    docx.NewLine();

                    docx.SetFont(docx.FontHeader2);
                    docx.Write(cf.ToTerm(h.Code + StringTable.GetResourceString(3451) + h.Name));
                    docx.NewLine();

                    InsertHazardDiagram(docx, cf, h);
                }
            }

            // save the word doc
            docx.SaveDocument(tempFilename);
            
            // and show it
            BowTieReportSectionBase.FinishReport(tempFilename);
        }


        private void InsertHazardDiagram(Ralnono.OpenXml.Docx.DocxHelper docx, BowTieCaseFile cf, Tordaza.BowTieXP.Data.Hazard haz)
        {

            // The image box is a fixed fraction of the net page width, and its height is derived
            // from that width: with maxW = 1000, maxH = 1000 / 1.414 * 0.9 ≈ 636.5.
            float maxW = docx.NetDocumentWidth * 0.20189784f;
            float maxH = maxW / 1.414f * 0.9f;
            ImageOptions opts = BowTieReportSectionBase.CreateImageOptions(false);
            opts.MaxWidth = maxW;
            opts.MaxHeight = maxH;

            using (MemoryStream stream = new MemoryStream())
            {
                Tordaza.BowTieXP.Diagram.ImageGenerator.DrawImage(haz, opts, stream, null);
                // RenderedWidth and RenderedHeight are read only after DrawImage has run with
                // these options. The stream is disposed when the using block ends, so InsertImage
                // must finish reading it first.
                docx.InsertImage(stream, opts.ImageFormat, opts.RenderedWidth, opts.RenderedHeight,  96, 96);
            }
        }
        #endregion
    }
}
