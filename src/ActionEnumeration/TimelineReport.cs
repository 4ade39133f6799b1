/*
 * Builds an xlsx workbook showing the timeline of one incident diagram. GenerateReport calls
 * CreateTimelineWorkbook, which needs the Incident property set beforehand, sets up an XLHelper
 * and passes it to WriteTimeline. WriteTimeline has TimelineGrid lay out the diagram, then writes
 * a header row of column descriptions, a row of column dates, and one row per actor listing its
 * events under each column. It then freezes the two top rows and the label column, and the caller
 * saves the file and calls FinishReport.
 */
using System;
using System.Text;
using Tordaza.BowTieXP.Data;
using Ralnono.XL;
using Ralnono.Reporting;
using Tordaza.BowTieXP.Data.Incidents;

using SpreadsheetGear;

namespace ActionEnumeration
{
   /// <summary>
   /// A report on timeline information, presented in a spreadsheet format
   /// </summary>
   public sealed class TimelineReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
   {
      #region IBowTieReport Members

      private TimelineReport() : this(CreateEmptyCaseFile())
      {
      }

      public TimelineReport(BowTieCaseFile bowTieCaseFile) : base(bowTieCaseFile)
      {
         Icon = ReportIcons.TimelineIcon;
      }

      private void RunTest()
      {
         // Assumes the case file holds at least two incidents and that the second one has a
         // diagram.
         Incident = CaseContext.Incidents.Incidents[1].IncidentDiagrams[0];
         GenerateReport();
      }

      // This property returns a readonly string that contains information useful
      // when displaying this report in the UI
      public override string Title
      {
         get { return ReportStrings.RptIncidentTimeLine_IncidentSTimelineEventMGrid; }
      }

      // This property returns a readonly string that contains information useful
      // when providing a detailed description about this particular report
      public override string Category
      {
         get
         {
            return "Generates a timeline event report based on an incident diagram.";
         }
      }

      // This property will return the name of an ActiveReports XML file that contains
      // the base layout of this report
      public override string Description
      {
         get { return ReportStrings.RptIncidentTimeLine_IncidentSTimelineEventMGrid; }
      }

      // This property returns an array of LicenseFlags that will determine whether
      // or not the user has a license to generate this particular report
      public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
      {
         get { return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.IncidentXP }; }
      }

      // This property returns the licensing references for this report (arbitrary string)
      public override string ReportName
      {
         get { return "RPT035 -Timeline Events as a spreadsheet"; }
      }

      // This routine provides for the automatic layout of the report based on the
      // type entity it is to focus on (i.e. the CaseFileItem instance)
      public override void GenerateReport()
      {
         CreateTimelineWorkbook(CaseContext, CaseFileTitle);
      }

      public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
      {
         get
         {
            TreeViewFilterTopLevelCrit filter = new TreeViewFilterTopLevelCrit();

            // Only IncidentContainer is required here, unlike reports that also need RCA
            // categories.
            filter.Required = new Type[] { typeof(IncidentContainer) };

            return filter;
         }
      }

      #endregion

      private void CreateTimelineWorkbook(BowTieCaseFile caseFile, string caseFileTitle)
      {
         // With no case file or no Incident, this returns without creating any output file, so
         // callers must assign Incident before GenerateReport.
         if(caseFile == null)
            return;

         if(Incident == null)
            return;

         // The extension is added explicitly here rather than taken from the helper.
         string fileName = BowTieReportSectionBase.GenerateOutputFileName() + "." + "xlsx";


         // The diagram's own text, passed through ToTerm, becomes the sheet subtitle.
         string subTitle = caseFile.ToTerm(Incident.Text);

         XLHelper helper = new XLHelper();


         helper.CaseFileName = caseFileTitle;
         helper.SubTitle = subTitle;

         helper.SetFontBaseProperties(8);

         helper.OpenDocument(false);

         // Widths are absolute rather than percentages: WriteTimeline gives the label column 30
         // and each timeline column 20, and wrapping lets cells with several events show all their
         // text.
         helper.UseCellWidthPercentages = false;
         helper.UseCellTextWrapping = true;

         WriteTimeline(helper, caseFile, Incident);

         helper.SaveDocument(fileName);
         BowTieReportSectionBase.FinishReport(fileName);
      }

      //////////////////////////////////////////////////
      // Implementation

      public IncidentDiagram Incident
      {
         get { return incident; }
         set { incident = value; }
      }

      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      private IncidentDiagram incident;

      private void WriteTimeline(XLHelper helper, BowTieCaseFile caseFile, IncidentDiagram diagram)
      {
         if(diagram == null)
            return;
         // A diagram with no timeline columns writes nothing, but the caller still saves and
         // finishes the file.
         if(diagram.TimelineColumns.Count == 0)
            return;

         TimelineGrid timelineGrid = TimelineGrid.Create(diagram);

         // Each spreadsheet row gets RowCount + 1 cells: cell 0 holds the label and grid column i
         // goes to cell i + 1.
         Cell[] headerCells = helper.GetNewCells(timelineGrid.RowCount + 1);
         Cell[] dateCells = helper.GetNewCells(timelineGrid.RowCount + 1);

         Cell.SetVerticalAlign(headerCells, VerticalAlignment.Middle);
         Cell.SetVerticalAlign(dateCells, VerticalAlignment.Middle);
         Cell.SetHorizontalAlign(headerCells, HorizontalAlignment.Center);
         Cell.SetHorizontalAlign(dateCells, HorizontalAlignment.Center);

         // 1st row
         // 2nd row
         headerCells[0].AbsoluteXLWidth = 30;
         // Cell 0 of the header and date rows stays empty because it sits above the actor-name
         // column.
         dateCells[0].AbsoluteXLWidth = 30;
         for(int i = 0; i < timelineGrid.columns.Length; i++)
         {
            int index = i + 1;
            headerCells[index].AbsoluteXLWidth = 20;
            TimelineColumn timelineColumn = timelineGrid.columns[i];

            headerCells[index].Value = timelineColumn.Description;
            headerCells[index].BorderLeft = true;
            headerCells[index].BorderRight = true;
            headerCells[index].Font = timelineColumn.Font;
            headerCells[index].ForegroundColor = timelineColumn.TextColor;
            headerCells[index].BackgroundColor = timelineColumn.PatternColor;

            dateCells[index].Font = timelineColumn.Font;
            dateCells[index].BorderBottom = true;
            dateCells[index].BorderLeft = true;
            dateCells[index].BorderRight = true;
            dateCells[index].ForegroundColor = timelineColumn.TextColor;
            dateCells[index].BackgroundColor = timelineColumn.PatternColor;

            // DateTimeOffset.MinValue marks a column with no date, and its date cell is left
            // blank.
            if(timelineColumn.DateAndTime != DateTimeOffset.MinValue)
            {
               dateCells[index].Value = timelineColumn.DateAndTime;
               // The default "hh:mm:ss" applies unless the column has its own format, which
               // replaces it wrapped in single quotes, e.g. a format of dd-MM becomes 'dd-MM'.
               dateCells[index].FormatString = "hh:mm:ss";

               if(timelineColumn.DateAndTimeFormat != "")
               {
                  dateCells[index].FormatString = "'" + timelineColumn.DateAndTimeFormat + "'";
               }
            }

         }
         helper.WriteTableRow(headerCells);
         helper.WriteTableRow(dateCells);

         // remaining rows are actors
         for(int row = 0; row < timelineGrid.ColumnCount; row++)
         {
            // The loop runs ColumnCount times and writes one row per entry of timelineGrid.actors,
            // reading the actor at that index.
            Cell[] rowCells = helper.GetNewCells(timelineGrid.RowCount + 1);

            Cell.SetVerticalAlign(rowCells, VerticalAlignment.Middle);
            Cell.SetHorizontalAlign(rowCells, HorizontalAlignment.Center);
            Cell.SetBorders(rowCells, true);

            TimelineActor actor = timelineGrid.actors[row];
            rowCells[0].Font = actor.Font;
            rowCells[0].ForegroundColor = actor.TextColor;
            rowCells[0].BackgroundColor = actor.PatternColor;
            // SetBorders turned on every border, and the label cell then has its left border
            // turned off again.
            rowCells[0].BorderLeft = false;
            rowCells[0].Value = actor.Text;

            for(int column = 0; column < timelineGrid.RowCount; column++)
            {
               // The grid indexer takes the column first and the row second.
               TimelineGrid.GridCell gridCell = timelineGrid[column, row];
               if(gridCell.Events.Count > 0)
               {
                  StringBuilder text = new StringBuilder();
                  foreach(TimelineEvent timelineEvent in gridCell.Events)
                  {
                     // Several events in one cell are joined by tabs, so events "A" and "B" give
                     // "A\tB". Such cells are aligned top-left, and empty cells keep the centered
                     // alignment.
                     if(text.Length > 0)
                        text.Append("\t");
                     text.Append(timelineEvent.Text);
                  }
                  rowCells[column + 1].VerticalAlign = VerticalAlignment.Top;
                  rowCells[column + 1].HorizontalAlign = HorizontalAlignment.Left;
                  rowCells[column + 1].Value = text.ToString();
               }
            }

            helper.WriteTableRow(rowCells);
         }

         // Scrolling is reset to the top-left, and the panes freeze the first two rows
         // (descriptions and dates) and the first column (actor names) so they stay visible while
         // scrolling.
         helper.Workbook.ActiveWorksheet.WindowInfo.ScrollRow = 0;
         helper.Workbook.ActiveWorksheet.WindowInfo.SplitRows = 2;
         helper.Workbook.ActiveWorksheet.WindowInfo.ScrollColumn = 0;
         helper.Workbook.ActiveWorksheet.WindowInfo.SplitColumns = 1;
         helper.Workbook.ActiveWorksheet.WindowInfo.FreezePanes = true;
      }
   }
}
