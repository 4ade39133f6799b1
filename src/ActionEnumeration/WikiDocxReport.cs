/*
 * Writes the case file's wiki groups and their pages into a word-processing document.
 * GenerateReport calls CreateDocument, which sets up a docx helper with the output name and
 * titles, calls WriteWikiGroups, then saves the file and passes its name to FinishReport. Each
 * group starts a new page with its heading and description, followed by a heading and description
 * for every page it contains. Descriptions are markdown rendered by MarkDownWriter, which receives
 * a link resolver for the entity being written.
 */
using System;

namespace ActionEnumeration {
    using Tordaza.BowTieXP.Data;
    using System.Collections.Generic;
    using System.Drawing;
    using Ralnono.OpenXml.Docx;
    using Ralnono.Reporting;
    using Tordaza.BowTieXP.Reporting;
    using System.Linq;
    using System.Windows.Forms;
    using System.ComponentModel;

    /// <summary>
    /// A common cause report.
    /// </summary>
    public sealed class WikiDocxReport : BowTieReportSectionBase {

        private WikiDocxReport()
            : this(WikiDocxReport.CreateEmptyCaseFile()) {
        }

        /// <summary>
        /// A common cause report.
        /// </summary>
        public WikiDocxReport(BowTieCaseFile caseFile) : base(caseFile) {
            InList = false;
        }

        private void RunReport() {
            GenerateReport();
        }
        public override string Title {
            get {
                return ("Common Cause Failures");
            }
        }
        public override string Category {
            get {
                return ("Incidents");
            }
        }
        public override string Description {
            get {
                return ReportStrings.RptIncidentCommonCauses_Description;
            }
        }
        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses {
            get {
                return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP };
            }
        }

        public override string ReportName { get { return ("Lists all the common causes associated with the current bow-tie case so only those most important can be reviewed when dealing with a current incident"); } }

        public override void GenerateReport() {
            CreateDocument(CaseContext, CaseFileTitle);
        }

        private void CreateDocument(BowTieCaseFile caseFile, String caseFileTitle) {
            if (caseFile == null) {
                return;
            }
            String subTitle = Title + " for " + CaseFileTitle;
            DocxHelper docxHelper = DocxHelperFactory.CreateDocxHelper();
            String text = GenerateOutputFileName() + docxHelper.FileExtension;
            docxHelper.CaseFileName = caseFileTitle;
            docxHelper.SubTitle = subTitle;

            // Initialisation must happen before WriteWikiGroups writes anything into the helper.
            DocxHelperFactory.InitializeDocument(docxHelper, false);
            WriteWikiGroups(docxHelper, caseFile);

            docxHelper.SaveDocument(text);
            FinishReport(text);
        }

        private void WriteWikiGroups(DocxHelper helper, BowTieCaseFile caseFile) {
            // One resolver container is created per run and shared by every markdown description
            // written in that run.
            LinkResolverContainer linkResolverContainer = new LinkResolverContainer(new Form());
            // Inserts a page break before every group except the first, so the document does not
            // start with an empty page.
            bool isNotFirst = false;
            foreach (WikiGroup wikiGroup in caseFile.WikiGroupContainer.WikiGroups) {
                if (isNotFirst) {
                    helper.NewPage();
                } else {
                    isNotFirst = true;
                }

                Run run = new Run() { Text = wikiGroup.Name, FontColor = helper.ColorHeader, Font = helper.FontTitle };
                helper.SetFont(helper.FontTitle);
                helper.SetFontColor(helper.ColorHeader);
                helper.Write(wikiGroup.Text);
                helper.NewLine();
                // Resets the colour so the group description is not drawn in the header colour.
                helper.SetFontColor(Color.Black);

                // Null or empty descriptions are skipped, so only the heading is written.
                if (!String.IsNullOrEmpty(wikiGroup.Description)) {
                    WriteMarkDown(helper, wikiGroup.Description, linkResolverContainer, wikiGroup);
                }
                // Every WikiPage contained in the group is written after the group's own
                // description.
                IEnumerable<WikiPage> allContainedOfType = wikiGroup.GetAllContainedOfType<WikiPage>();
                foreach (WikiPage wikiPage in allContainedOfType) {
                    helper.SetFont(helper.FontHeader1);
                    helper.SetFontColor(helper.ColorHeader);
                    helper.Write(wikiPage.Text);
                    helper.NewLine();
                    // Font and colour return to normal black only when a description follows the
                    // page heading.
                    if (!String.IsNullOrEmpty(wikiPage.Description)) {
                        helper.SetFontColor(Color.Black);
                        helper.SetFont(helper.FontNormal);
                        WriteMarkDown(helper, wikiPage.Description, linkResolverContainer, wikiPage);
                    }
                }
            }
        }

        /// <summary>
        /// A link resolver is requested only when a container is given and at least one entity is
        /// passed; otherwise the markdown is written with a null resolver. A new MarkDownWriter is
        /// created for each call but writes into the shared helper.
        /// </summary>
        private void WriteMarkDown(DocxHelper helper, String markDown, LinkResolverContainer linkResolverContainer, params Entity[] entities) {
            BowTieServer.Web.Shared.Wiki.IWikiLinkResolver linkResolver = null;
            if (linkResolverContainer != null && entities.Any()) {
                linkResolver = linkResolverContainer.GetLinkResolver(entities);
            }

            MarkDownWriter markDownWriter = new MarkDownWriter(helper);
            markDownWriter.WriteMarkDown(markDown, linkResolver);
        }
    }
}
