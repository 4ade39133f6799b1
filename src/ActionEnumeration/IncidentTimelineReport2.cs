/*
 * Produces a .docx report that shows one incident's timeline diagram as one or more images.
 * GenerateReport passes the case file to GenerateDocx. GenerateDocx writes nothing when there is
 * no case file or IncidentDiagram; otherwise it sets up the document header and hands off to
 * WriteTimelineColumns. WriteTimelineColumns splits the timeline into pages by switching each
 * column's Collapsed flag and renders the diagram once per page through InsertDiagramImage. Page
 * orientation and columns per page are static settings shared by every instance, and every column
 * is left expanded once writing ends.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Tordaza.BowTieXP.Diagram;
using Tordaza.BowTieXP.Data.Incidents;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    public sealed class IncidentTimelineReport2 : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IncidentDiagram incidentDiagram;

        private IncidentTimelineReport2()
            : this(BowTieReportSectionBase.CreateEmptyCaseFile())
        {
        }

        public IncidentTimelineReport2(BowTieCaseFile caseFile)
            : base(caseFile)
        {
            InList = true;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static bool landscape = true;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static int timeLineColumnsPerPage = 8;

        private void GenerateForFirstTimeline()
        {
            // Takes the first diagram with the Timeline methodology among the incidents; if there
            // is none, IncidentDiagram becomes null and GenerateReport writes nothing.
            IEnumerable<IncidentDiagram> current = CaseContext.Incidents.GetAllContainedOfType<IncidentDiagram>();
            Func<IncidentDiagram, bool> predicate;
            predicate = (IncidentDiagram diagram) => diagram.MethodologyType == IncidentDiagram.MethodologyTypes.Timeline;
            IncidentDiagram = Enumerable.FirstOrDefault(Enumerable.Where(current, predicate));
            GenerateReport();
        }

        public IncidentDiagram IncidentDiagram
        {
            get
            {
                return incidentDiagram;
            }
            set
            {
                incidentDiagram = value;
            }
        }

        public static bool Landscape
        {
            get {
                return landscape;
            }
            set
            {
                landscape = value;
            }
        }

        public static int TimeLineColumnsPerPage
        {
            get {
                return timeLineColumnsPerPage;
            }
            set
            {
                timeLineColumnsPerPage = value;
            }
        }

        public override string Title
        {
            get
            {
                return ReportStrings.RptIncidentTimelineBreakDown_GraphicalTimelineBreakDown;
            }
        }

        public override string Category
        {
            get {
                return StringTable.GetResourceString(392318);
            }
        }

        public override string Description
        {
            get
            {
                return "";
            }
        }

        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            get
            {
                return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.IncidentXP };
            }
        }

        public override string ReportName
        {
            get {
                return StringTable.GetResourceString(394716);
            }
        }

        public override void GenerateReport()
        {
            GenerateDocx(CaseContext, CaseFileTitle);
        }

        public Tordaza.BowTieXP.Data.TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                return new Tordaza.BowTieXP.Data.TreeViewFilterTopLevelCrit { Required = new[] { typeof(IncidentContainer) } };
            }
        }

        private void GenerateDocx(BowTieCaseFile caseFile, string caseFileTitle)
        {
            if (caseFile == null)
            {
                return;
            }
            if (IncidentDiagram == null)
            {
                return;
            }
            Ralnono.OpenXml.Docx.DocxHelper docxHelper = DocxHelperFactory.CreateDocxHelper();
            string tempFileName = BowTieReportSectionBase.GenerateOutputFileName() + docxHelper.FileExtension;
            // A Completed diagram gets CompletedStatusDescription; every other status gets the
            // working-draft text.
            string diagramName = IncidentDiagram.DiagramStatus == IncidentDiagram.DiagramStatuses.Completed ? IncidentDiagram.CompletedStatusDescription : IncidentDiagram.WorkingDraftStatusDescription;
            // The subtitle joins the incident text, the diagram name and the status text, with
            // resource strings between them.
            string subTitle = IncidentDiagram.Incident.Text + StringTable.GetResourceString(37430) + IncidentDiagram.Name + StringTable.GetResourceString(33685) + diagramName;
            docxHelper.CaseFileName = caseFileTitle;
            docxHelper.SubTitle = subTitle;
            docxHelper.SetFontBaseProperties(8f);
            DocxHelperFactory.InitializeDocument(docxHelper, Landscape);
            if (!(IncidentDiagram.TimelineColumns.Count < 0))
            {
                WriteTimelineColumns(docxHelper, caseFile, IncidentDiagram);
            }
            // The document is saved under the generated output name, and that same path is then
            // given to FinishReport.
            docxHelper.SaveDocument(tempFileName);
            BowTieReportSectionBase.FinishReport(tempFileName);
        }

        private void WriteTimelineColumns(Ralnono.OpenXml.Docx.DocxHelper docxHelper, BowTieCaseFile caseFile, IncidentDiagram diagram)
        {
            int num = TimeLineColumnsPerPage;
            // Normalises the page size to zero, meaning one image, when it is not positive or
            // would cover every column anyway. For example, 8 per page with 5 columns gives zero,
            // while 8 with 20 keeps 8.
            if (!(num > 0))
            {
                num = 0;
            }
            if (!(num < diagram.TimelineColumns.Count))
            {
                num = 0;
            }
            if (num == 0)
            {
                SetColumnsCollapsed(diagram, collapsed: false);
                InsertDiagramImage(docxHelper, Landscape, diagram);
            }
            else
            {
                // Everything is collapsed first, so only the current page's columns are expanded
                // when each image is drawn.
                SetColumnsCollapsed(diagram, collapsed: true);
                bool flag = true;
                // -1 means no page has been drawn yet, so the loop runs at least once. It stops
                // after the page whose end index reaches the last column.
                int num2 = -1;
                int num3 = 0;
                int num4 = diagram.TimelineColumns.Count - 1;
                List<TimelineColumn> list;
                list = diagram.TimelineColumns.ToList();
                List<TimelineColumn> list2 = new List<TimelineColumn>();
                List<TimelineColumn> list3 = new List<TimelineColumn>();
                while (num2 < 0 || num2 < num4)
                {
                    // The previous page's columns are collapsed again, so only one page's range is
                    // expanded at a time.
                    foreach (TimelineColumn item in list2)
                    {
                        item.Collapsed = true;
                    }
                    // The page end is clamped to the last index. With 20 columns and 8 per page,
                    // the ranges are 0-7, 8-15 and 16-19, giving three images.
                    num2 = num3 + num - 1;
                    if (num2 > num4)
                    {
                        num2 = num4;
                    }
                    int count = num2 - num3 + 1;
                    list3 = list.GetRange(num3, count);
                    foreach (TimelineColumn item2 in list3)
                    {
                        item2.Collapsed = false;
                    }
                    // A page break comes before every image except the first, so the first image
                    // sits on the page opened by document setup.
                    if (!flag)
                    {
                        docxHelper.NewPage();
                    }
                    else
                    {
                        flag = false;
                    }
                    InsertDiagramImage(docxHelper, Landscape, diagram);
                    num3 = num2 + 1;
                    list2 = list3;
                }
            }
            // Every column is re-expanded after both branches, so the report does not leave the
            // diagram partly collapsed.
            SetColumnsCollapsed(diagram, collapsed: false);
        }

        private void SetColumnsCollapsed(IncidentDiagram diagram, bool collapsed)
        {
            using (IEnumerator<TimelineColumn> enumerator = diagram.TimelineColumns.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    TimelineColumn current = enumerator.Current;
                    current.Collapsed = collapsed;
                }
            }
        }

        private static void InsertDiagramImage(Ralnono.OpenXml.Docx.DocxHelper docxHelper, bool landscape, IncidentDiagram diagram)
        {
            ImageOptions imageOptions = BowTieReportSectionBase.CreateImageOptions(landscape);
            // Each image is drawn with expand level 3 and a maximum width of one fifth of the
            // document's net width.
            imageOptions.ExpandLevel = 3;
            imageOptions.MaxWidth = docxHelper.NetDocumentWidth / 5;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                ImageGenerator.DrawImage(diagram, imageOptions, memoryStream, null);
                // Inserts the image at 96 DPI on both axes, using the rendered width and height
                // that DrawImage stored on the options.
                docxHelper.InsertImage(memoryStream, imageOptions.ImageFormat, imageOptions.RenderedWidth, imageOptions.RenderedHeight, 96f, 96f);
            }
        }
    }

}
