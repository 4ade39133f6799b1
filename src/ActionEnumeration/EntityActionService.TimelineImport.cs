using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data.Incidents;

namespace ActionEnumeration
{
    internal static partial class EntityActionService
    {
        /// <summary>
        /// Reads timeline events from the first sheet of a workbook the user picks: from row 2 on,
        /// one event a row with its date and time, actor, name and description in columns A to D.
        /// Each time gets its column (an existing one with that time is reused) and each unknown
        /// actor a new actor; it is one undo step. Rows without a readable time are skipped and
        /// named in messages, which are shown at the end.
        /// </summary>
        public static void ImportTimelineEventsFromExcel(IncidentDiagram diagram, List<string> messages)
        {
            if (diagram == null || diagram.IsReadOnly) return;
            string path;
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "Excel (*.xlsx)|*.xlsx" })
            {
                if (dialog.ShowDialog() != DialogResult.OK) return;
                path = dialog.FileName;
            }
            var caseFile = diagram.OwningBowTieCaseFile;
            CommandManager.Inst.BeginTransaction(DiagramStrings.TimelineDiagramControl_ImportTimelineEventSListFromExcel);
            try
            {
                using (XLWorkbook workbook = new XLWorkbook(path))
                {
                    foreach (IXLRow row in workbook.Worksheet(1).RowsUsed().Skip(1))
                    {
                        IXLCell timeCell = row.Cell(1);
                        DateTime time;
                        if (timeCell.DataType == XLDataType.DateTime) time = timeCell.GetDateTime();
                        else if (!DateTime.TryParse(timeCell.GetFormattedString(), out time))
                        {
                            messages.Add(string.Format("Row {0}: no date and time", row.RowNumber()));
                            continue;
                        }
                        DateTimeOffset when = new DateTimeOffset(time.Ticks, TimeSpan.Zero);
                        TimelineColumn column = diagram.TimelineColumns.FirstOrDefault(c => c.DateAndTime == when);
                        if (column == null)
                        {
                            column = new TimelineColumn(caseFile) { DateAndTime = when };
                            int index = diagram.TimelineColumns.Count(c => c.DateAndTime < when);
                            diagram.TimelineColumns.Insert(index, column);
                        }
                        string actorName = row.Cell(2).GetFormattedString().Trim();
                        TimelineActor actor = diagram.TimelineActors.FirstOrDefault(a => string.Equals(a.Description, actorName, StringComparison.CurrentCultureIgnoreCase));
                        if (actor == null)
                        {
                            actor = new TimelineActor(caseFile) { Description = actorName };
                            diagram.TimelineActors.Add(actor);
                        }
                        TimelineEvent timelineEvent = new TimelineEvent(caseFile)
                        {
                            Name = row.Cell(3).GetFormattedString(),
                            Description = row.Cell(4).GetFormattedString(),
                        };
                        column.TimelineEvents.Add(timelineEvent);
                        timelineEvent.TimelineActor = actor;
                    }
                }
            }
            catch (Exception ex)
            {
                messages.Add(ex.Message);
            }
            finally
            {
                CommandManager.Inst.EndTransaction();
            }
            if (messages.Count > 0) MessageBox.Show(string.Join(Environment.NewLine, messages));
        }
    }
}
