using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;
using System.Linq;
using Tordaza.BowTieXP.Data;
using Ralnono.OpenXml.Docx;
using Tordaza.BowTieXP.Data.Incidents;
using Ralnono.Reporting;

namespace ActionEnumeration
{
   // A report on RCA information
   // Not all incidents will be included
   // Only RCA and TopSet Rca can be included


   public sealed class RcaReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
   {
      #region IBowTieReport Members

      /// <summary>
      /// Falls back to the default case file so the report can be built without one being passed
      /// in.
      /// </summary>
      private RcaReport() : this(CreateEmptyCaseFile())
      {
      }

      public RcaReport(BowTieCaseFile bowTieCaseFile) : base(bowTieCaseFile)
      {
      }

      private void RunTest()
      {
         GenerateReport();
      }

      // The RCA diagrams on which this report is to focus
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      private List<IncidentDiagram> rcaDiagrams;
      public List<IncidentDiagram> RcaDiagrams
      {
         get { return rcaDiagrams; }
         set { rcaDiagrams = value; }
      }

      // This property returns a readonly string that contains information useful
      // when displaying this report in the UI
      public override string Title
      {
         get { return ReportStrings.RptIncidentRcaCategoryChart_RcaEventCategorySProfile; }
      }

      // This property returns a readonly string that contains information useful
      // when providing a detailed description about this particular report
      public override string Category
      {
         get { return "Provides a categorized register of RCA events that relate to one or more incidents in the Register."; }
         }

      // This property will return the name of an ActiveReports XML file that contains
      // the base layout of this report
      public override string Description
      {
         get { return ""; }
      }

      // This property returns an array of LicenseFlags that will determine whether
      // or not the user has a license to generate this particular report
      public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
      {
         // Two alternative flag sets, each pairing IncidentXP with one RCA methodology (Rca or
         // TopSetRca).
         get { return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.IncidentXP | BowTieCaseFile.LicenseEnum.Rca, BowTieCaseFile.LicenseEnum.IncidentXP | BowTieCaseFile.LicenseEnum.TopSetRca }; }
      }

      // This property returns the licensing references for this report (arbitrary string)
      public override string ReportName
      {
         get { return "RPT033 -RCA Report"; }
      }

      // This routine provides for the automatic layout of the report based on the
      // type entity it is to focus on (i.e. the CaseFileItem instance)
      public override void GenerateReport()
      {
         CreateRcaDocument(CaseContext, CaseFileTitle);
      }

      // Display all incidents and rca events
      public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
      {
         get
         {
            TreeViewFilterTopLevelCrit filter = new TreeViewFilterTopLevelCrit();

            // Both incident and RCA event category containers are required in the tree filter,
            // since the chart needs the categories and the listing needs the incidents.
            filter.Required = new Type[] { typeof(IncidentContainer), typeof(RcaEventCategoryContainer) };

            return filter;
         }
      }
      #endregion

      private void CreateRcaDocument(BowTieCaseFile caseFile, string caseFileTitle)
      {
         DocxHelper helper = DocxHelperFactory.CreateDocxHelper();
         string fileName = BowTieReportSectionBase.GenerateOutputFileName() + helper.FileExtension;

         helper.SetFontBaseProperties(8);
         helper.CaseFileName = caseFileTitle;
         helper.SubTitle = caseFile.ToTerm(Title);
         DocxHelperFactory.InitializeDocument(helper, true);

         // Null means no diagrams were chosen, so every Rca and TopSetRca diagram of every
         // incident is collected. An empty list is not null, is kept as it is, and leads to the
         // no-data message with no incidents listed.
         if(RcaDiagrams == null)
         {
            RcaDiagrams = new List<IncidentDiagram>();

            foreach(Incident incident in caseFile.Incidents.Incidents)
            {
               foreach(IncidentDiagram diagram in incident.IncidentDiagrams)
               {
                  if(diagram.MethodologyType == IncidentDiagram.MethodologyTypes.Rca || diagram.MethodologyType == IncidentDiagram.MethodologyTypes.TopSetRca)
                     RcaDiagrams.Add(diagram);
               }
            }
         }

         var diagramRcaEventsDictionary = GroupRcaEventsByCategory(RcaDiagrams);

         // A category only becomes a key when at least one event carries it, so no keys means no
         // RCA events in any chosen diagram.
         bool containsRcaEvents = diagramRcaEventsDictionary.Keys.Any();

         if(containsRcaEvents == true)
         {
            InsertCategoryChart(helper, caseFile, diagramRcaEventsDictionary, caseFile.ToTerm(Title));
         }
         else
         {
            helper.NewLine();
            WriteResultLine(ReportStrings.Report_Result, NoDataMessage, 10, helper);
         }

         // One diagram is written as a single line and several as a table. With none, no incident
         // list is written.
         if(RcaDiagrams.Count == 1)
         {
            helper.NewLine();
            helper.SetFont(helper.FontNormalItalic);
            helper.Write(caseFile.ToTerm("Analysis of Incident - '"));
            helper.SetFont(helper.FontNormal);

            IncidentDiagram diagram = RcaDiagrams[0];

            helper.Write(diagram.Incident.Description + " - " + diagram.Name);
         }
         else if(RcaDiagrams.Count > 1)
         {
            // Two columns, the first one contains the diagram name and incident description and the second the incident date
            int[] columnWidths = new int[] { 45, 25 };
            Cell[] cellRow = helper.GetNewCells(columnWidths);

            cellRow[0].Font = helper.FontHeader2a;
            cellRow[0].Value = caseFile.ToTerm("Analysis of Incidents");

            cellRow[1].Value = caseFile.ToTerm("Created on");

            helper.WriteTableRow(cellRow);

            foreach(var diagram in RcaDiagrams)
            {
               cellRow = helper.GetNewCells(columnWidths);
               Cell.SetBorders(cellRow, true);

               cellRow[0].Value = diagram.Incident.Description + " - " + diagram.Name;
               cellRow[1].Value = diagram.Incident.FormattedDateAndTime;
               helper.WriteTableRow(cellRow);
            }
         }

         helper.SaveDocument(fileName);
         BowTieReportSectionBase.FinishReport(fileName);
      }

      private static Dictionary<RcaEventCategory, List<Entity>> GroupRcaEventsByCategory(IEnumerable<IncidentDiagram> diagrams)
      {
         var groupedRcaEvents =
            from diagram in diagrams
            from rcaEvent in diagram.RcaEvents
            group rcaEvent by rcaEvent.RcaEventCategory;

         // Grouping already merges events of the same category, so each category is a key once.
         // The lists hold events in diagram order.
         var eventsByCategory = groupedRcaEvents.ToDictionary(group => group.Key, group => group.Cast<Entity>().ToList());
         return eventsByCategory;
      }

      private void InsertCategoryChart(DocxHelper helper, BowTieCaseFile caseFile, Dictionary<RcaEventCategory, List<Entity>> eventsByCategory, string chartTitle)
      {
         List<DataPoint> dataPoints = new List<DataPoint>();

         // Every category in the case file gets a bar, including ones with no events. Events whose
         // category is not in this list are not charted.
         var rcaEventCategories = CaseContext.GetAllEntitiesForBinding(typeof (RcaEventCategory)).Cast<RcaEventCategory>().ToArray();

         for(int i = 0; i < rcaEventCategories.Length; i++)
         {
            var category = rcaEventCategories[i];

            int incidentRcaCount = 0;
            List<Entity> rcaEvents;

            // A category absent from the grouping keeps a count of 0, so it still shows a labelled
            // bar of zero height.
            if(eventsByCategory.TryGetValue(category, out rcaEvents)) incidentRcaCount = rcaEvents.Count;

            // The x value is the position in the category array, so bars follow that order, e.g.
            // the third category sits at x = 2.
            DataPoint dataPoint = new DataPoint(i, incidentRcaCount);
            dataPoint.Color = category.Color;
            dataPoint.AxisLabel = category.Code;

            dataPoints.Add(dataPoint);
         }

         // The 1000x500 chart is inserted at 2000x1000 below, keeping the same 2:1 ratio.
         using(Chart chart = BowTieReportSectionBase.CreateChart(new Size(1000, 500), chartTitle, dataPoints, null /* type series */))
         {
            using(Image image = BowTieReportSectionBase.ChartToImage(chart, ChartImageFormat.Png))
            {
               helper.NewLine();
               helper.InsertImage(image, 2000, 1000, null);
            }
         }
      }
   }
}
