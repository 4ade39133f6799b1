/*
 * Exports incident timeline data from a case file to a spreadsheet, one table row per timeline
 * event. Construction builds the header column list once through SetPropertyReferences, which also
 * fixes the per-row cell count and the range of zero-width profiling columns that getCells applies
 * to every row. GenerateReport calls writeReport, which writes the header row and then walks
 * incidents, their diagrams (optionally limited by SelectedIncidentDiagrams), their timeline
 * columns and events, writing each as a detail row before saving and finishing the file. In
 * profiling mode, extra columns carry the date offset, format, colours and pattern, and timeline
 * columns without events still get a row.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Ralnono.Reporting;
using Ralnono.XL;

namespace ActionEnumeration
{

    public sealed class IncidentTimelineReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        #region Ctor
        /// <summary>
        /// Builds the report on an empty case file, so an instance can exist without real data.
        /// </summary>
        private IncidentTimelineReport()
            : this(BowTieReportSectionBase.CreateEmptyCaseFile()) { }
        public IncidentTimelineReport(BowTieCaseFile btcf)
            : base(btcf)
        {
            Icon = ReportIcons.TimelineEventsIcon;
            SetPropertyReferences(btcf);
        }
        /// <summary>
        /// Sets InList but not Icon. The flag is assigned before SetPropertyReferences because that
        /// method reads it to decide whether to add the six profiling columns.
        /// </summary>
        public IncidentTimelineReport(BowTieCaseFile btcf, bool addExtraColumnsForCsvProfiling)
            : base(btcf)
        {
            this.InList = true;
            this.addExtraColumnsForCsvProfiling = addExtraColumnsForCsvProfiling;
            SetPropertyReferences(btcf);
        }
        #endregion
        #region Private
        /// <summary>
        /// -1 is not a defined HatchStyle member; getPattern treats it as the no-pattern value and
        /// writes an empty cell.
        /// </summary>
        private const HatchStyle NoPattern = (HatchStyle)(-1);
        private readonly bool addExtraColumnsForCsvProfiling = false;
        /// <summary>
        /// Total cells per row: the fixed column names plus one per user data key.
        /// </summary>
        private int fixedColCount = 0;
        /// <summary>
        /// termColFirst and termColLast form a half-open range of profiling columns that getCells
        /// sets to zero width.
        /// </summary>
        private int termColFirst = 0;
        private int termColLast = 0;
        /// <summary>
        /// If set to null then all incidents and diagrams are included
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private List<IncidentDiagram> selectedIncidentDiagrams = null;
        string[] fixedColumnNames = null;
        string[] userDataColumName = null;
        #endregion
        #region Polymorphics
        public override string Title { get => StringTable.GetResourceString(408302); }
        public override string Category { get => StringTable.GetResourceString(392318); }
        public override string Description { get => ReportStrings.RptBscatAllTimeLineEvents_ReportBscatIncidentSTimelineEventMOpensInXL; }
        /// <summary>
        /// Returns a new array on each get.
        /// </summary>
        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses { get => new[] { BowTieCaseFile.LicenseEnum.IncidentXP }; }
        public override string ReportName { get => StringTable.GetResourceString(408337); }
        public override void GenerateReport()
        {
            writeReport(CaseContext, CaseFileTitle);
        }
        public List<IncidentDiagram> SelectedIncidentDiagrams
        {
            get => selectedIncidentDiagrams;
            set => selectedIncidentDiagrams = value;
        }
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                // Built fresh on every get; it requires IncidentContainer as the top-level type.
                TreeViewFilterTopLevelCrit crt = new TreeViewFilterTopLevelCrit();
                crt.Required = new Type[] { typeof(IncidentContainer) };
                return crt;
            }
        }
        /// <summary>
        /// Initializes the column names of the timeline event properties
        /// </summary>
        /// <param name="cf"></param>
        private void SetPropertyReferences(BowTieCaseFile cf)
        {
            List<string> cols = new List<string>();
            cols.AddRange(new string[]{
                cf.ToTerm(StringTable.GetResourceString(408392)),
                cf.ToTerm(StringTable.GetResourceString(401923)),
                cf.ToTerm(StringTable.GetResourceString(408437)),
                cf.ToTerm(StringTable.GetResourceString(370827)),
                cf.ToTerm(StringTable.GetResourceString(370582)),
                cf.ToTerm(StringTable.GetResourceString(408506)),
                cf.ToTerm(StringTable.GetResourceString(408575)),
                cf.ToTerm(StringTable.GetResourceString(370768))
            });
            // The eight base columns come first, so the profiling range starts at index 8.
            this.termColFirst = cols.Count;
            if (addExtraColumnsForCsvProfiling)
                cols.AddRange(new string[]{
                    cf.ToTerm(StringTable.GetResourceString(408658)),
                    cf.ToTerm(StringTable.GetResourceString(370695)),
                    cf.ToTerm(StringTable.GetResourceString(370899)),
                    cf.ToTerm(StringTable.GetResourceString(370967)),
                    cf.ToTerm(StringTable.GetResourceString(371049)),
                    cf.ToTerm(StringTable.GetResourceString(371112)),
                });
            // With profiling the range is 8..14 (six columns); without it both values are 8 and
            // the range is empty.
            this.termColLast = cols.Count;
            fixedColumnNames = cols.ToArray();
            // User data keys are read only here, so the columns reflect the keys present when the
            // report was constructed.
            userDataColumName = cf.GetUserDataKeys(typeof(TimelineEvent));
            // Example: 14 fixed names with profiling plus 2 user data keys gives 16 cells per row.
            this.fixedColCount = fixedColumnNames.Length + userDataColumName.Length;
        }
        private Cell[] getCells(XLHelper xLHelper)
        {
            // Every row, header included, gets the same cell count and widths, so the columns stay
            // aligned.
            Cell[] cs = xLHelper.GetNewCells(fixedColCount);
            foreach (Cell c in cs) c.WidthPerc = 35;
            for (int i = termColFirst; i < termColLast; i++)
            {
                // Profiling columns get zero width and so take no visible space in the sheet.
                cs[i].WidthPerc = 0; cs[i].AbsoluteXLWidth = 0;
            }
            return cs;
        }
        private void writeReport(BowTieCaseFile cf, string caseFileTitle)
        {
            if (cf == null) ;
            else
            {
                XLHelper xLHelper = new XLHelper();
                // The output name comes from the base class, with the helper's extension appended.
                string xlsFileName = BowTieReportSectionBase.GenerateOutputFileName() + xLHelper.FileExtension;

                xLHelper.UseCellTextWrapping = false;             
                xLHelper.CaseFileName = caseFileTitle;
                xLHelper.SubTitle = cf.ToTerm(Title);
                xLHelper.SetFontBaseProperties(8);
                xLHelper.OpenDocument(false);
                writeHeaderRow(xLHelper, cf);

                foreach (var inc in cf.Incidents.Incidents)
                {
                    foreach (IncidentDiagram incidentDiagram in inc.IncidentDiagrams)
                    {
                        // A diagram not in the list is skipped; a null list lets all of them
                        // through.
                        if (SelectedIncidentDiagrams != null
                            && !SelectedIncidentDiagrams.Contains(incidentDiagram)) continue;
                        foreach (var timelineColumn in incidentDiagram.TimelineColumns)
                        {
                            if (timelineColumn.TimelineEvents.Count == 0)
                            {
                                // still need detail row (like storyboard) to record date/time and constraint descriptions
                                if (addExtraColumnsForCsvProfiling)
                                    writeDetailRow(xLHelper, cf, null, timelineColumn, incidentDiagram);
                            }
                            else
                                foreach (var timelineEvent in timelineColumn.TimelineEvents)
                                {
                                    writeDetailRow(xLHelper, cf, timelineEvent, timelineColumn, incidentDiagram);
                                }
                        }
                    }
                }
                xLHelper.SaveDocument(xlsFileName);
                BowTieReportSectionBase.FinishReport(xlsFileName);
            }
        }
        #endregion
        #region Private
        /// <summary>
        /// Header cells take their text in the same order that writeDetailRow fills its cells.
        /// </summary>
        private void writeHeaderRow(XLHelper xLHelper, BowTieCaseFile cf)
        {
            Cell[] cs = getCells(xLHelper);
            Cell.SetFont(cs, xLHelper.FontTableColumnHeader);
            Cell.SetColors(cs, Color.Black, Color.Yellow);
            Cell.SetBorders(cs, true);
            Cell.SetBorderColor(cs, Color.Silver);
            Cell.SetVerticalAlign(cs, VerticalAlignment.Middle);
            Cell.SetHorizontalAlign(cs, HorizontalAlignment.Center);

            for (int ics = 0; ics < fixedColumnNames.Length; ics++)
                cs[ics].Value = fixedColumnNames[ics];

            // User data names follow directly after the fixed names.
            for (int ics = 0; ics < userDataColumName.Length; ics++)
                cs[ics + fixedColumnNames.Length].Value = userDataColumName[ics];
            
            xLHelper.WriteTableRow(cs);
        }

        /// <summary>
        /// Cells are filled strictly in header order. ics advances even for cells left blank, so
        /// every later value lands under its own header.
        /// </summary>
        private void writeDetailRow(XLHelper xLHelper, BowTieCaseFile cf, TimelineEvent timelineEvent, TimelineColumn timelineColumn, IncidentDiagram incidentDiagram)
        {
            Cell[] cs = getCells(xLHelper);
            Cell.SetBorderColor(cs, Color.Silver);
            Cell.SetBorders(cs, true);
            
            int ics = 0;
            if (timelineEvent != null)
            {
                // actual timeline events
                cs[ics++].Value = timelineEvent.Name;
                cs[ics++].Value = getEntityText(timelineEvent.TimelineActor);
                cs[ics++].Value = getEntityText(timelineEvent.TimelineLocation);
            }
            else
                ics += 3;
            cs[ics++].Value = timelineColumn.Description;
            // DateTimeOffset.MinValue is treated as "no date" and leaves the cell blank.
            if (timelineColumn.DateAndTime != DateTimeOffset.MinValue)
            {
                // Only the clock time goes into this cell; the offset is written separately in
                // profiling mode.
                cs[ics].Value = timelineColumn.DateAndTime.DateTime;
                cs[ics].FormatString = timelineColumn.DateAndTimeFormat;
                cs[ics++].HorizontalAlign = HorizontalAlignment.Right;
            }
            else ics++;
            if (timelineEvent != null)
            {
                cs[ics++].Value = getEntityText(timelineEvent.TimelineCategory);
                cs[ics++].Value = getEntityText(timelineEvent.TimelineConfidenceLevel);
                cs[ics++].Value = timelineEvent.Description;
            }
            else ics+=3;

            if (addExtraColumnsForCsvProfiling)
            {
                if (timelineColumn.DateAndTime != DateTimeOffset.MinValue)
                {
                    // The offset is written in hours, e.g. +02:00 becomes 2.
                    cs[ics++].Value = timelineColumn.DateAndTime.Offset.TotalHours;
                    cs[ics++].Value = timelineColumn.DateAndTimeFormat;
                }
                else ics += 2;
                cs[ics++].Value = getColor(timelineColumn.Color);
                cs[ics++].Value = getTextColor(timelineColumn.TextColor);
                cs[ics++].Value = getColor(timelineColumn.PatternColor);
                cs[ics++].Value = getPattern(timelineColumn.Pattern);

            }
            // User data is written only for real events; for an empty timeline column these
            // trailing cells stay blank.
            if (timelineEvent != null)
            {
                // actual timeline events
                string[] uds = timelineEvent.UserData.UsedKeys;
                foreach (string udn in userDataColumName)
                {
                    // A key this event does not use leaves its cell blank, but ics still advances
                    // to keep the alignment.
                    if (Array.IndexOf(uds, udn) >= 0)
                        cs[ics].Value = timelineEvent.UserData[udn];
                    ics++;
                }
            }

            xLHelper.WriteTableRow(cs);
        }
        private string getEntityText(Entity entity)
        {
            // A null-value entity gives an empty cell instead of its text.
            if (entity.IsNullValue)
                return "";
            else
                return entity.Text;
        }
        private string getColor(Color color)
        {
            // Compares ARGB values rather than Color instances, so a white built from components
            // still counts as white. White, the default, is written as empty.
            return color.ToArgb() == Color.White.ToArgb() ? "" : Tordaza.BowTieXP.Data.HtmlColorHelper.ColorToHtmlColor(color);
        }
        private string getTextColor(Color color)
        {
            // Black, the default text colour, is written as empty; any other colour is written in
            // HTML form.
            return color.ToArgb() == Color.Black.ToArgb() ? "" : Tordaza.BowTieXP.Data.HtmlColorHelper.ColorToHtmlColor(color);
        }
        private string getPattern(HatchStyle hs)
        {
            // Any real pattern is written as its numeric enum value.
            return hs == NoPattern ? "" : ((int)hs).ToString();
        }

        #endregion
    }
}
