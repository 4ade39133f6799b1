/*
 * Builds a Word-style report that groups the case file's controls by their BRF code and shows how
 * many controls each code has. The entry point first fills the hazard filter, then makes one group
 * per BRF code and assigns each control under the selected hazards to exactly one group. The
 * assigned count decides what comes next. If it is above zero, the report gets a column chart and
 * then a pie chart. If it is zero, it gets a no-data message instead. A table of every assigned
 * control always follows, in group order. The document is then saved and handed to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Ralnono.OpenXml.Docx;
using Cell = Ralnono.Reporting.Cell;
using Chart = System.Windows.Forms.DataVisualization.Charting.Chart;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    public sealed class BrfCodeChartsReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria {
        /// <summary>
        /// The parameterless constructor runs the report against an empty case file from the base
        /// class.
        /// </summary>
        private BrfCodeChartsReport() : this(CreateEmptyCaseFile()) { }
        /// <summary>
        /// Limits the report to these hazards. If it is still null when the report runs, it is
        /// filled with every hazard in the case file and kept for later runs.
        /// </summary>
        public List<Hazard> Hazards = null;
        public BrfCodeChartsReport(BowTieCaseFile caseFile) : base(caseFile) { }
        //==================================================================================================
        private void GenerateWithDefaults()
        {
            // Does the same as the public entry point. It exists as a separate method so the
            // report can be run without any setup.
            GenerateReport();
        }
        //==================================================================================================
        public override string Title
        {
            get
            {
                return ReportStrings.RptBRFCharts_Title;
            }
        }
        //==================================================================================================
        public override string Category
        {
            get
            {
                return ReportStrings.Report_Category_Other;
            }
        }
        //==================================================================================================
        public override string Description
        {
            get
            {
                return "";
            }
        }
        //==================================================================================================
        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            get
            {
                return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP };
            }
        }
        //==================================================================================================
        public override string ReportName
        {
            get
            {
                return StringTable.GetResourceString(411025);
            }
        }
        //==================================================================================================
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit tag = new TreeViewFilterTopLevelCrit();
                // The report's tree-view filter requires both the bow-tie group container and the
                // BRF code container.
                tag.Required = new Type[2] { typeof(BowTieGroupContainer), typeof(BrfCodeContainer) };
                return tag;
            }
        }
        //==================================================================================================
        public override void GenerateReport()
        {
            // Uses the case file and title held by the base class.
            GenerateReport(CaseContext, CaseFileTitle);
        }
        //==================================================================================================
        void GenerateReport(BowTieCaseFile caseFile, string caseFileTitle)
        {
            // Runs before any control is assigned, because the assignment step reads this list and
            // skips hazards that are not in it.
            if (Hazards == null) Hazards = caseFile.BowTieGroupContainer.GetAllContainedOfType<Hazard>().ToList();

            TypeDescription controlDescription = caseFile.GetTypeDescriptionObject(typeof(BowTieControl));

            DocxHelper doc = DocxHelperFactory.CreateDocxHelper();

            // The output name is the base-class file name plus the extension of the document
            // format.
            string fileName = GenerateOutputFileName() + doc.FileExtension;
            doc.CaseFileName = caseFileTitle;
            doc.SubTitle = caseFile.ToTerm(ReportStrings.RptBRFCharts_BrfCodeCharts);
            DocxHelperFactory.InitializeDocument(doc, true);
            List<BrfCodeGroup> groups = new List<BrfCodeGroup>();
            // One group per BRF code entity, in binding enumeration order. This order sets the bar
            // order, the pie slice order and the table order.
            foreach (BrfCode brfCode in caseFile.GetAllEntitiesForBinding(typeof(BrfCode))) groups.Add(new BrfCodeGroup(brfCode));
            // Fills the groups' control lists and returns the total number of controls assigned,
            // which is later used as the pie-chart denominator.
            int controlCount = AssignControlsToBrfCodes(caseFile, groups);

            string heading = caseFile.ToTerm(ReportStrings.RptBRFCharts_AllControlsGroupedByBrfCode);

            //HEADINGS
            doc.SetFont(doc.FontSubTitle);
            doc.Write(string.Format(ReportStrings.Report_CasePrefixWithTitle, caseFileTitle));
            doc.NewLine();

            doc.SetFont(doc.FontHeader1);
            doc.Write(heading + StringTable.GetResourceString(33685) + ReportStrings.RptBRFCharts_CountChart);
            doc.NewLine();

            // With no controls, the message replaces both charts. The table header below is still
            // written, with no rows under it.
            if (controlCount <= 0) {
                //==========================
                //Output message instead
                doc.NewLine();
                WriteResultLine(ReportStrings.Report_Result, NoDataMessage, 10, doc);
            } else {
                //==========================
                //INSERT BAR CHART
                List<DataPoint> barPoints = new List<DataPoint>();
                for (int i = 0; i < groups.Count; i++) {
                    BrfCodeGroup x = groups[i];
                    // The X value is the group's index and the Y value is its control count. Codes
                    // with zero controls still get an empty bar position and a label.
                    System.Windows.Forms.DataVisualization.Charting.DataPoint barPoint = new System.Windows.Forms.DataVisualization.Charting.DataPoint(i, x.Controls.Count);
                    barPoint.Color = x.BrfCode.Color;
                    barPoint.AxisLabel = x.BrfCode.Code;
                    barPoints.Add(barPoint);
                }

                // The chart is rendered at 1000 by 500 and inserted at 1600 by 800, so the 2:1
                // aspect ratio is kept. Both the chart and the image are disposed once they have
                // been inserted.
                using (Chart barChart = CreateChart(new Size(1000, 500), "", barPoints, SeriesChartType.Column)) {
                    using (Image barImage = ChartToImage(barChart, ChartImageFormat.Png)) {
                        doc.NewLine();
                        doc.InsertImage(barImage, 1600, 800, null);
                    }

                }

                //===================================
                //INSERT PIE CHART
                doc.NewPage();
                doc.SetFont(doc.FontHeader1);
                doc.Write(heading + StringTable.GetResourceString(33685) + ReportStrings.RptBRFCharts_PieChart);
                doc.NewLine();

                List<DataPoint> piePoints = new List<DataPoint>();
                for (int i = 0; i < groups.Count; i++) {
                    BrfCodeGroup x = groups[i];
                    // Multiplying by 1.0 forces floating-point division. controlCount is known to
                    // be positive in this branch, so the division cannot be by zero.
                    var proportion = x.Controls.Count * 1.0 / controlCount;
                    // For example, with 250 controls a code with 1 control gives 0.004 and is left
                    // out. With 200 controls, 1 control gives exactly 0.005 and is kept.
                    if (proportion >= 0.005) { //Ignore slices that are too small
                        // A pie series uses only the Y value, so every slice gets an X value of 0.
                        System.Windows.Forms.DataVisualization.Charting.DataPoint piePoint = new System.Windows.Forms.DataVisualization.Charting.DataPoint(0, x.Controls.Count);
                        piePoint.Color = x.BrfCode.Color;
                        piePoint.Label = x.BrfCode.Code;
                        piePoints.Add(piePoint);
                    }
                }
                using (Chart pieChart = CreateChart(new Size(600, 600), "", piePoints, SeriesChartType.Pie)) {
                    using (Image pieImage = ChartToImage(pieChart, ChartImageFormat.Png)) {
                        doc.NewLine();
                        doc.InsertImage(pieImage, 1000, 1000, null);
                    }
                }
            }


            doc.NewLine();


            doc.NewPage();
            doc.SetFont(doc.FontHeader1);
            doc.Write(heading + StringTable.GetResourceString(33685) + caseFile.ToTerm(ReportStrings.RptBRFCharts_ControlTable));
            doc.NewLine();
            doc.NewLine();

            int[] columnWidths = new int[] { 5, 49, 20, 10, 15 };

            Cell[] headerCells = doc.GetNewCells(columnWidths);

            // The table uses the normal font's family and style at 8 points. The header uses the
            // same font in bold.
            Font tableFont = new System.Drawing.Font(doc.FontNormal.FontFamily, 8.0f, doc.FontNormal.Style);
            Font tableHeaderFont = new System.Drawing.Font(tableFont, tableFont.Style | System.Drawing.FontStyle.Bold);
            Cell.SetFont(headerCells, tableHeaderFont);

            // Each header text is the case file's display name for a control property, looked up
            // through the type description.
            headerCells[0].Value = controlDescription.GetPropertyDescription(StringTable.GetResourceString(329366));
            headerCells[1].Value = controlDescription.GetPropertyDescription(StringTable.GetResourceString(5162));
            headerCells[2].Value = controlDescription.GetPropertyDescription(StringTable.GetResourceString(21987));
            headerCells[3].Value = controlDescription.GetPropertyDescription(StringTable.GetResourceString(322612));
            headerCells[4].Value = controlDescription.GetPropertyDescription(StringTable.GetResourceString(185671));

            doc.WriteTableRow(headerCells);
            // Marks the row just written as the table header row.
            doc?.SetAsHeaderRow(true);

            // Rows are listed group by group. Within a group, controls appear in the order the
            // assignment step found them.
            for (int i = 0; i < groups.Count; i++) {
                BrfCodeGroup x = groups[i];

                IEnumerable<BowTieControl> controls = x.Controls;
                foreach (BowTieControl control in controls) {
                    Cell[] rowCells = doc.GetNewCells(columnWidths);
                    Cell.SetFont(rowCells, tableFont);
                    // For this column and the three below, a null-valued property shows the same
                    // placeholder resource string instead of a description.
                    if (!control.BrfCode.IsNullValue)
                        rowCells[0].Value = control.BrfCode.Code;
                    else
                        rowCells[0].Value = StringTable.GetResourceString(2201);
                    rowCells[1].Value = control.Text;

                    if (!control.Type.IsNullValue)
                        rowCells[2].Value = control.Type.Description;
                    else
                        rowCells[2].Value = StringTable.GetResourceString(2201);

                    if (!control.Effectiveness.IsNullValue)
                        rowCells[3].Value = control.Effectiveness.Description;
                    else
                        rowCells[3].Value = StringTable.GetResourceString(2201);

                    if (!control.Accountable.IsNullValue)
                        rowCells[4].Value = control.Accountable.Description;
                    else
                        rowCells[4].Value = StringTable.GetResourceString(2201);

                    doc.WriteTableRow(rowCells);
                }
            }

            // The file is saved first and then passed to the base class to complete the report.
            doc.SaveDocument(fileName);

            FinishReport(fileName);
        }
        //==================================================================================================
        private int AssignControlsToBrfCodes(BowTieCaseFile caseFile, List<BrfCodeGroup> groups)
        {
            // Counts each control as it is assigned, so the total matches the number of table
            // rows.
            int count = 0;
            foreach (BowTieGroup bowTieGroup in caseFile.BowTieGroupContainer.BowTieGroups)
                foreach (Hazard hazard in bowTieGroup.Hazards) {
                    // Hazards outside the filter list contribute no controls and are not counted.
                    if (!Hazards.Contains(hazard)) continue;
                    foreach (BowTieControl control in hazard.GetAllContainedOfType<BowTieControl>()) {
                        // A fresh matcher per control carries that control into the predicate
                        // passed to Single.
                        BrfCodeControlMatcher x = new BrfCodeControlMatcher();
                        x.Control = control;
                        count++;
                        // Single throws if no group, or more than one group, has a BRF code equal
                        // to this control's code. Each control's code must therefore match exactly
                        // one group.
                        groups.Single(x.MatchesBrfCode).Controls.Add(x.Control);
                    }
                }
            return count;
        }
        //==================================================================================================
        private sealed class BrfCodeGroup {
            /// <summary>
            /// Filled only by the assignment step. Its Count drives the chart values.
            /// </summary>
            public List<BowTieControl> Controls = new List<BowTieControl>();
            private readonly BrfCode brfCode;
            public BrfCodeGroup(BrfCode brfCode) {
                this.brfCode = brfCode;
            }
            public BrfCode BrfCode {
                get {
                    return brfCode;
                }
            }
        }
        //==================================================================================================
        private sealed class BrfCodeControlMatcher {
            public BowTieControl Control;
            /// <summary>
            /// Compares the group's code with the control's code using the type's equality
            /// operator.
            /// </summary>
            internal bool MatchesBrfCode(BrfCodeGroup group) => group.BrfCode == Control.BrfCode;
        }
    }
}
