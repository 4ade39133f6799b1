using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;
using Tordaza.BowTieXP.Diagram;
using Tordaza.BowTieXP.Reporting;
using Ralnono.Reporting;
using Ralnono.OpenXml.Docx;

namespace BowTieReports
{
    /// <summary>
    /// The base of every report: the case file it reports on, the texts and licences the report
    /// chooser lists, and the static helpers that name the output file and open it when written.
    /// </summary>
    public abstract partial class BowTieReportSectionBase
    {
        /// <summary>
        /// The report is raised with the current case file by the chooser's reflection scan.
        /// </summary>
        protected BowTieReportSectionBase(BowTieCaseFile caseFile)
        {
            CaseContext = caseFile;
            CaseFileTitle = "";
            InList = true;
        }

        /// <summary>
        /// The case file the report writes.
        /// </summary>
        public BowTieCaseFile CaseContext { get; private set; }

        /// <summary>
        /// The name the report shows for the case file: the server name, the file name or
        /// "untitled", set by whoever runs the report.
        /// </summary>
        public string CaseFileTitle { get; set; }

        public ReportIcons Icon { get; set; }

        /// <summary>
        /// False hides the report from the chooser; it is then run from its own menu command.
        /// </summary>
        public bool InList { get; set; }

        public virtual bool IsDeprecated { get { return false; } }

        public abstract string Title { get; }
        public abstract string Category { get; }
        public abstract string Description { get; }

        /// <summary>
        /// The name of the report for the output file and the usage log.
        /// </summary>
        public abstract string ReportName { get; }

        /// <summary>
        /// Each entry is one way to be allowed the report: all flags of an entry must be licensed.
        /// </summary>
        public abstract BowTieCaseFile.LicenseEnum[] RequiredLicenses { get; }

        public IEnumerable<BowTieCaseFile.LicenseEnum> MinimumLicense
        {
            get { return RequiredLicenses; }
        }

        /// <summary>
        /// Writes the report file and hands it to FinishReport.
        /// </summary>
        public abstract void GenerateReport();

        /// <summary>
        /// The chooser's entry. The resolver only lives for the length of the run; the reports
        /// that resolve links make their resolvers themselves.
        /// </summary>
        public void GenerateReport(Tordaza.BowTieXP.Reporting.LinkResolverContainer linkResolverContainer)
        {
            GenerateReport();
        }

        #region Statics

        /// <summary>
        /// The window report dialogs and messages are shown over; set by the main window.
        /// </summary>
        public static IWin32Window DialogOwner { get; set; }

        /// <summary>
        /// On, each finished report is told through StatusMessage.
        /// </summary>
        public static bool LoggingEnabled { get; set; }

        /// <summary>
        /// Set by the reports' own test runs: finished files are left where they are written.
        /// </summary>
        public static bool RunningTest { get; set; }

        public static event EventHandler<StatusMessageEventArgs> StatusMessage;

        public class StatusMessageEventArgs : EventArgs
        {
            public StatusMessageEventArgs(string message)
            {
                Message = message;
            }

            public string Message { get; private set; }
        }

        /// <summary>
        /// The case file of a report made without one.
        /// </summary>
        public static BowTieCaseFile CreateEmptyCaseFile()
        {
            return new BowTieCaseFile();
        }

        /// <summary>
        /// A new path in the program's temp folder, without extension; the caller adds the
        /// writer's FileExtension.
        /// </summary>
        public static string GenerateOutputFileName()
        {
            return TempFiles.GetTempFilenameWithoutExtension();
        }

        /// <summary>
        /// Hands a written report to the program that opens its kind of file. Where there is
        /// none, the file stays where it was written.
        /// </summary>
        public static void FinishReport(string fileName)
        {
            if (LoggingEnabled) OnStatusMessage(null, fileName);
            if (RunningTest) return;
            try
            {
                Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true });
            }
            catch (System.ComponentModel.Win32Exception)
            {
                OnStatusMessage(null, fileName);
            }
        }

        /// <summary>
        /// Tells the main window's status bar how a report is getting on.
        /// </summary>
        protected static void OnStatusMessage(object sender, string message)
        {
            EventHandler<StatusMessageEventArgs> handler = StatusMessage;
            if (handler != null) handler(sender, new StatusMessageEventArgs(message));
        }

        /// <summary>
        /// part as a percentage of total.
        /// </summary>
        protected static double PercentOf(int part, int total)
        {
            return part * 100.0 / total;
        }

        /// <summary>
        /// The overview report of a selection: one table of the selected entities, their type and
        /// text, written and opened.
        /// </summary>
        public static void CreateAndShowReport(BowTieCaseFile file, string title, IList<Entity> entities, Tordaza.BowTieXP.Reporting.LinkResolverContainer linkResolverContainer)
        {
            DocxHelper docx = DocxHelperFactory.CreateDocxHelper();
            string fileName = GenerateOutputFileName() + docx.FileExtension;
            docx.CaseFileName = title;
            docx.SubTitle = entities.Count == 0 ? title : entities[0].GetPluralTypeDescription();
            DocxHelperFactory.InitializeDocument(docx, false);
            docx.SetFont(docx.FontHeader1);
            docx.Write(docx.SubTitle);
            docx.NewLine();
            foreach (Entity entity in entities)
            {
                Cell[] cells = docx.GetNewCells(30, 70);
                Cell.SetBorders(cells, true);
                Cell.SetFont(cells, docx.FontTableColumnData);
                cells[0].Value = entity.GetTypeDescription();
                cells[1].Value = entity.ToString();
                docx.WriteTableRow(cells);
            }
            docx.NewLine();
            docx.SaveDocument(fileName);
            FinishReport(fileName);
        }

        /// <summary>
        /// Writes a text of the entities (a description, a comment, notes), kept as markdown, where
        /// the writer is writing: the body or the table cell it was pointed at. Its links resolve
        /// against the entities; its headings go down by the given number of levels.
        /// </summary>
        internal static void WriteEntityTable(DocxHelper doc, BowTieCaseFile bowtieCaseFile, List<Entity> entities, string headerText, int columns = 2, bool showregulations = true)
        {
            MarkDownWriter writer = new MarkDownWriter(doc);
            writer.HeadingOffset = columns;
            writer.WriteMarkDown(headerText, LinkResolverFactory.GetLinkResolver(entities));
        }

        /// <summary>
        /// The groups holding the given hazards, each once, in the order first met; null when no
        /// hazards were chosen, which leaves every group in.
        /// </summary>
        public static List<BowTieGroup> GetBowTieGroups(IEnumerable<Hazard> hazards)
        {
            if (hazards == null) return null;
            List<BowTieGroup> groups = new List<BowTieGroup>();
            foreach (Hazard hazard in hazards)
            {
                BowTieGroup group = hazard.Parent as BowTieGroup;
                if (group != null && !groups.Contains(group)) groups.Add(group);
            }
            return groups;
        }

        /// <summary>
        /// The questionnaires the fill-outs belong to, each once, in the order first met.
        /// </summary>
        public static List<Questionnaire> GetQuestionnairesOfFillOuts(IEnumerable<FillOut> fillOuts)
        {
            List<Questionnaire> questionnaires = new List<Questionnaire>();
            foreach (FillOut fillOut in fillOuts)
            {
                Questionnaire questionnaire = fillOut.Parent as Questionnaire;
                if (questionnaire != null && !questionnaires.Contains(questionnaire)) questionnaires.Add(questionnaire);
            }
            return questionnaires;
        }

        public static Dictionary<Questionnaire, List<FillOut>> GroupFillOutsByQuestionnaire(IEnumerable<FillOut> fillOuts)
        {
            Dictionary<Questionnaire, List<FillOut>> groups = new Dictionary<Questionnaire, List<FillOut>>();
            foreach (FillOut fillOut in fillOuts)
            {
                Questionnaire questionnaire = fillOut.Parent as Questionnaire;
                if (questionnaire == null) continue;
                List<FillOut> list;
                if (!groups.TryGetValue(questionnaire, out list))
                {
                    list = new List<FillOut>();
                    groups.Add(questionnaire, list);
                }
                list.Add(fillOut);
            }
            return groups;
        }

        /// <summary>
        /// The number of levels of a tree: 0 for no items, 1 for items without children.
        /// </summary>
        protected static int GetMaxDepth<T>(IEnumerable<T> items, Func<T, IEnumerable<T>> children)
        {
            int depth = 0;
            foreach (T item in items)
            {
                depth = Math.Max(depth, 1 + GetMaxDepth(children(item), children));
            }
            return depth;
        }

        /// <summary>
        /// The bow-tie elements from the hazard down to the entity, the entity last: its parents up
        /// to the group.
        /// </summary>
        public static Entity[] GetBackLinkEntities(Entity entity)
        {
            List<Entity> path = new List<Entity>();
            for (Entity e = entity; e != null && !(e is BowTieGroup) && !(e is BowTieCaseFile); e = e.Parent)
            {
                path.Insert(0, e);
            }
            return path.ToArray();
        }

        /// <summary>
        /// The entities joined by the separator, each as its code (number), its text, or both.
        /// </summary>
        public static string ConcatenatedTextsWithTokens(Entity[] entities, bool withNumber, bool withText, string separator)
        {
            List<string> parts = new List<string>();
            foreach (Entity entity in entities)
            {
                IHasCode coded = entity as IHasCode;
                string number = withNumber && coded != null ? coded.Code ?? "" : "";
                string text = withText ? entity.ToString() : "";
                parts.Add(number.Length > 0 && text.Length > 0 ? number + " " + text : number + text);
            }
            return string.Join(separator, parts);
        }

        /// <summary>
        /// Blank cells for a spreadsheet row of the given columns.
        /// </summary>
        protected static Cell[] GetBlankCells(BowTieCaseFile caseFile, Ralnono.XL.XLHelper helper, IEnumerable<CellColumn> columns)
        {
            return helper.GetNewCells(columns);
        }

        /// <summary>
        /// The text of a report that found nothing to list.
        /// </summary>
        protected static string NoDataMessage
        {
            get { return ReportStrings.Report_NoDataAvailable; }
        }

        /// <summary>
        /// A bordered row: the title in bold in the first column of the given width, the message
        /// beside it.
        /// </summary>
        protected static void WriteResultLine(string title, string message, int titleWidthPerc, DocxHelper docx)
        {
            Cell[] cells = docx.GetNewCells(titleWidthPerc, 100 - titleWidthPerc);
            Cell.SetBorders(cells, true);
            cells[0].Font = docx.FontTableColumnHeader;
            cells[0].Value = title;
            cells[1].Font = docx.FontTableColumnData;
            cells[1].Value = message;
            docx.WriteTableRow(cells);
        }

        /// <summary>
        /// The fill-out's answer to the question, or null.
        /// </summary>
        protected static QuestionAnswer FindAnswer(FillOut fillOut, Question question)
        {
            foreach (QuestionAnswer answer in fillOut.Answers)
            {
                if (answer.Question == question) return answer;
            }
            return null;
        }

        /// <summary>
        /// The size the text takes in the font.
        /// </summary>
        protected static SizeF GetStringSize(string text, Font font)
        {
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                return graphics.MeasureString(text, font);
            }
        }

        /// <summary>
        /// The text drawn in the font and colour on the background, in an image of the given size.
        /// </summary>
        protected static Image GetStringImage(SizeF size, string text, Font font, Color foreground, Color background)
        {
            Bitmap image = new Bitmap(Math.Max(1, (int)Math.Ceiling(size.Width)), Math.Max(1, (int)Math.Ceiling(size.Height)));
            using (Graphics graphics = Graphics.FromImage(image))
            using (Brush brush = new SolidBrush(foreground.IsEmpty ? Color.Black : foreground))
            {
                graphics.Clear(background.IsEmpty ? Color.White : background);
                graphics.DrawString(text, font, brush, 0, 0);
            }
            return image;
        }

        /// <summary>
        /// The hazard block that WriteThreats and WriteConsequences follow: the hazard as a
        /// heading, a table of its description and top event, and, when asked for, its initial
        /// and residual risk assessments.
        /// </summary>
        protected void WriteHazard(BowTieCaseFile owningBowTieCaseFile, DocxHelper docxHelper, Hazard hazard, bool includeRiskAssessments)
        {
            TypeDescription description = owningBowTieCaseFile.GetTypeDescriptionObject(typeof(Hazard));
            docxHelper.NewLine();
            docxHelper.SetFont(docxHelper.FontHeader2);
            docxHelper.Write(hazard.GetTypeDescription() + ": " + hazard.ToString());
            docxHelper.NewLine();
            foreach (KeyValuePair<string, string> row in new[]
            {
                new KeyValuePair<string, string>("Description", hazard.Description),
                new KeyValuePair<string, string>("TopEvent", hazard.TopEvent),
            })
            {
                Cell[] cells = docxHelper.GetNewCells(30, 70);
                Cell.SetBorders(cells, true);
                cells[0].Font = docxHelper.FontTableColumnHeader;
                cells[1].Font = docxHelper.FontTableColumnData;
                cells[0].Value = description.GetPropertyDescription(row.Key);
                cells[1].Value = row.Value ?? "";
                docxHelper.WriteTableRow(cells);
            }
            if (includeRiskAssessments)
            {
                docxHelper.NewLine();
                WriteRiskAssessments(docxHelper, hazard, new int[] { 30, 35, 35 });
            }
        }

        /// <summary>
        /// The escalation factors controlled by controls of the given type, one row each: the
        /// factor with its path from the hazard, and the control. The type's name heads the rows
        /// when asked. Returns the number of rows.
        /// </summary>
        protected static int ExportSingleControlTypeEscalationFactors(BowTieCaseFile caseFile, ControlType controlType, DocxHelper docx, bool writeHeading)
        {
            if (writeHeading)
            {
                docx.SetFont(docx.FontHeader2);
                docx.Write(controlType.Description);
                docx.NewLine();
            }
            int count = 0;
            foreach (BowTieGroup group in caseFile.BowTieGroupContainer.BowTieGroups)
            {
                foreach (Hazard hazard in group.Hazards)
                {
                    foreach (Threat threat in hazard.Threats)
                        foreach (BowTieControl control in threat.Children) count += ExportEscalationControlsOfType(docx, control, controlType);
                    foreach (Consequence consequence in hazard.Consequences)
                        foreach (BowTieControl control in consequence.Children) count += ExportEscalationControlsOfType(docx, control, controlType);
                }
            }
            return count;
        }

        private static int ExportEscalationControlsOfType(DocxHelper docx, BowTieControl control, ControlType controlType)
        {
            int count = 0;
            foreach (EscalationFactor escalationFactor in control.Children)
            {
                foreach (BowTieControl escalationControl in escalationFactor.Children)
                {
                    if (escalationControl.Type == controlType)
                    {
                        Cell[] cells = docx.GetNewCells(60, 40);
                        Cell.SetBorders(cells, true);
                        Cell.SetFont(cells, docx.FontTableColumnData);
                        cells[0].Value = ConcatenatedTextsWithTokens(GetBackLinkEntities(escalationFactor), false, true, " / ");
                        cells[1].Value = escalationControl.ToString();
                        docx.WriteTableRow(cells);
                        count++;
                    }
                    count += ExportEscalationControlsOfType(docx, escalationControl, controlType);
                }
            }
            return count;
        }

        /// <summary>
        /// The number of levels below a threat or consequence: its barriers, their escalation
        /// factors, those factors' controls, and so on.
        /// </summary>
        private static int ChainLength(System.Collections.IEnumerable children)
        {
            int length = 0;
            foreach (Entity child in children)
            {
                length = Math.Max(length, 1 + ChainLength(child.Children));
            }
            return length;
        }

        /// <summary>
        /// One row per barrier or escalation factor below a threat or consequence, indented 5% per
        /// level under the header rows WriteThreats and WriteConsequences write, each followed by
        /// what lies below it. With barrier properties the last two columns are left for comments.
        /// </summary>
        private static void ExportChain(DocxHelper docxHelper, BowTieCaseFile owningBowTieCaseFile, int level, System.Collections.IEnumerable children, bool includeAdditionalBowTieControls, bool includeBarrierProperties)
        {
            foreach (Entity child in children)
            {
                int[] cellWidths = new int[] { level * 5, 100 - level * 5 };
                if (includeBarrierProperties) cellWidths = new int[] { level * 5, 50 - level * 5, 25, 25 };
                Cell[] cells = docxHelper.GetNewCells(cellWidths);
                Cell.SetBorders(cells, true);
                Cell.SetFont(cells, docxHelper.FontTableColumnData);
                cells[0].Value = "";
                cells[1].Value = child.ToString();
                docxHelper.WriteTableRow(cells);
                ExportChain(docxHelper, owningBowTieCaseFile, level + 1, child.Children, includeAdditionalBowTieControls, includeBarrierProperties);
            }
        }

        /// <summary>
        /// Adds the activities of the control, and of the controls on its escalation factors, to
        /// the list, each once, and records in activityControls (activity to an ArrayList of
        /// controls) every control each activity belongs to.
        /// </summary>
        protected static void AddActivitiesOfControl(BowTieControl control, EntityList<Activity> activities, System.Collections.Hashtable activityControls)
        {
            foreach (Activity activity in control.Activities)
            {
                if (!activities.Contains(activity)) activities.Add(activity);
                System.Collections.ArrayList controls = (System.Collections.ArrayList)activityControls[activity];
                if (controls == null)
                {
                    controls = new System.Collections.ArrayList();
                    activityControls[activity] = controls;
                }
                if (!controls.Contains(control)) controls.Add(control);
            }
            foreach (Entity escalationFactor in control.Children)
            {
                foreach (Entity escalationControl in escalationFactor.Children)
                {
                    BowTieControl bowTieControl = escalationControl as BowTieControl;
                    if (bowTieControl != null) AddActivitiesOfControl(bowTieControl, activities, activityControls);
                }
            }
        }

        /// <summary>
        /// One action: its register key and name as a heading, then a two-column table of its
        /// properties (name of the property, value), the target date only when it has one.
        /// </summary>
        protected void WriteAction(BowTieCaseFile caseFile, DocxHelper docx, Tordaza.BowTieXP.Data.Action action)
        {
            TypeDescription description = caseFile.GetTypeDescriptionObject(typeof(Tordaza.BowTieXP.Data.Action));
            docx.NewLine();
            docx.SetFont(docx.FontHeader3);
            docx.Write((action.GetRegisterKey() + " " + action.Name).Trim());
            docx.NewLine();
            List<KeyValuePair<string, object>> rows = new List<KeyValuePair<string, object>>()
            {
                new KeyValuePair<string, object>("Description", action.Description),
                new KeyValuePair<string, object>("ActionParty", action.ActionParty),
                new KeyValuePair<string, object>("Priority", action.Priority),
                new KeyValuePair<string, object>("Category", action.Category),
                new KeyValuePair<string, object>("Completed", action.Completed),
            };
            if (action.HasDateTarget) rows.Insert(3, new KeyValuePair<string, object>("DateTarget", action.DateTarget.ToShortDateString()));
            foreach (KeyValuePair<string, object> row in rows)
            {
                Cell[] cells = docx.GetNewCells(30, 70);
                Cell.SetBorders(cells, true);
                cells[0].Font = docx.FontTableColumnHeader;
                cells[1].Font = docx.FontTableColumnData;
                cells[0].Value = description.GetPropertyDescription(row.Key);
                cells[1].Value = row.Value == null ? "" : row.Value.ToString();
                docx.WriteTableRow(cells);
            }
            docx.NewLine();
        }

        /// <summary>
        /// Orders entities by their text; null first.
        /// </summary>
        public class ItemComparer<T> : IComparer<T> where T : Entity
        {
            public int Compare(T x, T y)
            {
                if (x == null || y == null) return (x == null ? 0 : 1) - (y == null ? 0 : 1);
                return string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCulture);
            }
        }

        /// <summary>
        /// A frequency, factor or PFD of the LOPA reports in scientific notation, e.g. 1.0E-004;
        /// empty for zero.
        /// </summary>
        public static string FormatNumber(double value)
        {
            return Tordaza.BowTieXP.Data.Lopa.LopaUtils.DblStr(value, "0.0E-000");
        }

        /// <summary>
        /// A LOPA number as entered, without exponent; empty for zero.
        /// </summary>
        public static string ShowNormal(double value)
        {
            return Tordaza.BowTieXP.Data.Lopa.LopaUtils.DblStr(value, "G");
        }

        /// <summary>
        /// The diagram image options of the reports: portrait unless landscape is asked for.
        /// </summary>
        public static ImageOptions CreateImageOptions(bool landscape = false)
        {
            return DocxImageExport.CreateImageOptions(landscape);
        }

        /// <summary>
        /// A chart of one series of the given points under the title; a null type draws bars.
        /// </summary>
        public static Chart CreateChart(Size size, string title, List<DataPoint> points, SeriesChartType? seriesType)
        {
            Chart chart = new Chart();
            chart.Size = size;
            chart.BackColor = Color.White;
            chart.ChartAreas.Add(new ChartArea());
            if (!string.IsNullOrEmpty(title)) chart.Titles.Add(new Title(title));
            Series series = new Series();
            series.ChartType = seriesType ?? SeriesChartType.Column;
            foreach (DataPoint point in points) series.Points.Add(point);
            chart.Series.Add(series);
            return chart;
        }

        public static Image ChartToImage(Chart chart, ChartImageFormat format)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                chart.SaveImage(stream, format);
                stream.Position = 0;
                return new Bitmap(Image.FromStream(stream));
            }
        }

        #endregion
    }
}
