/*
 * Builds a spreadsheet that lists every system in the case file's system group container as an
 * outlined hierarchy, each with its parts and subsystems, and adds code, type and status columns.
 * GenerateReport calls WriteWorkbook, which writes a header row and a legend line, then calls
 * WriteRow for each system. WriteRow writes one row, then recurses through WritePartRow for the
 * system's parts and through itself for its subsystems, so every child lands in an outline group
 * under its parent. Each row is a run of indent cells followed by the three cells defined in
 * _tableColDefns, and the description goes in the cell whose index equals the nesting depth.
 */
using Ralnono.Reporting;
using Ralnono.XL;
using Tordaza.BowTieXP.Data;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ActionEnumeration
{
    #region ReportBaseClass

    public sealed class BowTieSpreadsheetReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>
        /// Passes whatever CreateEmptyCaseFile returns to the public constructor, so the icon is
        /// set on this path too.
        /// </summary>
        private BowTieSpreadsheetReport()
            : this(CreateEmptyCaseFile())
        {
        }

        /// <summary>
        /// Each row looks up its data cells by these ColumnName values, using the same resource ids
        /// in WriteRow and WritePartRow. The header row shows the term for ColumnName, not Title.
        /// </summary>
        readonly CellColumn[] _tableColDefns = {
                new CellColumn {ColumnName = StringTable.GetResourceString(93651), Title = StringTable.GetResourceString(395659), Width = 20, HorizontalAlign=HorizontalAlignment.Left},
                new CellColumn {ColumnName = StringTable.GetResourceString(21987), Title = StringTable.GetResourceString(21987), Width = 20, HorizontalAlign=HorizontalAlignment.Left},
                new CellColumn {ColumnName = StringTable.GetResourceString(325184), Title = StringTable.GetResourceString(395702), Width = 40, HorizontalAlign=HorizontalAlignment.Left}
        };

        public BowTieSpreadsheetReport(BowTieCaseFile caseFile)
            : base(caseFile)
        {
            Icon = ReportIcons.ECosSystemII;
        }

        public override string Title => ReportStrings.RptSystemsLinkedToControlsHierarchicalList_BowTieSystemMLinked;

        public override string Category { get => StringTable.GetResourceString(186316); }

        public override string Description => ReportStrings.RptSystemsLinkedToControlsHierarchicalList_BowTieSystemMLinked;

        /// <summary>
        /// A single array entry that combines both flags with a bitwise OR.
        /// </summary>
        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses => new[] { BowTieCaseFile.LicenseEnum.BowTieXP | BowTieCaseFile.LicenseEnum.Advanced };

        public override string ReportName
        {
            get { return StringTable.GetResourceString(395580); }
        }

        public override void GenerateReport()
        {
            WriteWorkbook(CaseContext, CaseFileTitle);
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                // A new filter is built on each read and requires both container types.
                var filter = new TreeViewFilterTopLevelCrit();
                filter.Required = new[] { typeof(BowTieGroupContainer), typeof(BowTieSystemGroupContainer) };
                return filter;
            }
        }

        /// <summary>
        /// Display the report
        /// </summary>
        public void WriteWorkbook(BowTieCaseFile bowTiecaseFile, string subTitle)
        {
            // A null subtitle becomes empty, while a null case file ends the method before any
            // file is named or opened.
            if (subTitle == null) subTitle = "";
            //##################################################################
            if (bowTiecaseFile == null) return;
            //##################################################################
            var xlHelper = new XLHelper();
            //##################################################################
            var outputFilename = GenerateOutputFileName() + xlHelper.FileExtension;

            //##################################################################
            var capSub = bowTiecaseFile.ToTerm(ReportStrings.RptSystemsLinkedToControlsHierarchicalList_BowTieSystemMLinked);
            // These settings are applied before OpenDocument opens the document.
            xlHelper.CaseFileName = subTitle;
            xlHelper.SubTitle = capSub;
            xlHelper.SetFontBaseProperties(8);
            xlHelper.UseCellTextWrapping = false;
            xlHelper.OpenDocument(true);

            //##################################################################
            //render the legend
            var unlinkedTerm = bowTiecaseFile.ToTerm(ReportStrings.RptActivitiesLinkedToControlsHierarchicalList_RedNotLinkedToAnyBowTieControl);

            // The indent cells take indices 0 to maxIndent-1, and each row's description sits at
            // its own depth index. Parts sit one level below their system, so the count is one
            // more than the depth that GetMaxDepth returns.
            var maxIndent = GetMaxDepth<BowTieSystem>(bowTiecaseFile.SystemGroupContainer.GetAllContainedOfType<BowTieSystem>(), x => x.Systems);
            maxIndent++;

            WriteTableHeaderRow(bowTiecaseFile, xlHelper, maxIndent);
            // The legend line is written after the header row, so it appears beneath the column
            // titles.
            xlHelper.Write(capSub + StringTable.GetResourceString(3451) + unlinkedTerm);
            xlHelper.NewLine();
            //##################################################################

            xlHelper.UseCellWidthPercentages = false;
            //what columns do we write for each row ?
            foreach (var t in bowTiecaseFile.SystemGroupContainer.GetAllContainedOfType<BowTieSystem>())
            {
                // Every system starts at indent 0, and WriteRow handles all deeper levels itself.
                WriteRow(xlHelper, bowTiecaseFile, t, 0, maxIndent);
            }

            // Drops any outline grouping still open before the sheet is finished.
            xlHelper.ClearGroupingStack();

            // The check keeps the index from becoming -1. The last indent column is widened so
            // that descriptions have room.
            if (maxIndent > 0)
                xlHelper.Workbook.ActiveWorksheet.Cells[0, maxIndent - 1].ColumnWidth = 80;
            //Go to first cell
            xlHelper.Workbook.ActiveWorksheet.Cells[0, 0].Select();
            // The output file is named before the document is saved, and FinishReport then gets
            // that same path.
            xlHelper.SaveDocument(outputFilename);

            FinishReport(outputFilename);
        }
        #endregion

        #region WriteCaseFileLogoAndLegend
        /// <summary>
        /// Writes the table header row.
        /// </summary>
        void WriteTableHeaderRow(BowTieCaseFile bowTiecaseFile, XLHelper xlHelper, int nPosFirstDataCol)
        {
            // One narrow cell is created for each indent level, so the data columns begin at index
            // nPosFirstDataCol.
            var arCell = xlHelper.GetNewCells(nPosFirstDataCol);
            foreach (var c in arCell)
            {
                c.AbsoluteXLWidth = 3;
            }

            var arDataCols = xlHelper.GetNewCells(_tableColDefns);
            foreach (var c in arDataCols)
            {
                // Each header shows the case file's term for the column name, with the width taken
                // from the column definition.
                c.Value = bowTiecaseFile.ToTerm(c.ColumnName);
                c.AbsoluteXLWidth = c.WidthPerc;
                c.Borders = true;
            }

            var arFinal = arCell.Concat(arDataCols).ToArray();
            // The header font is applied to the indent cells and the data cells alike.
            Cell.SetFont(arFinal, xlHelper.FontTableColumnHeader);
            xlHelper.WriteTableRow(arFinal);
        }

        /// <summary>
        /// Writes the row.
        /// </summary>
        /// <param name="xlHelper">The xl r.</param>
        /// <param name="system">The system.</param>
        void WriteRow(XLHelper xlHelper, BowTieCaseFile bowTiecaseFile, BowTieSystem system, int indent, int nPosFirstDataCol)
        {
            // A system counts as linked when at least one back link has a BowTieControl as its
            // parent and is not on the clipboard. The first such link ends the search.
            var hasBackLinksToControls = false;
            foreach (var t in system.BackLinks)
            {
                if (t.Parent.GetType() == typeof(BowTieControl) && !t.IsOnClipboard)
                {
                    hasBackLinksToControls = true;
                    break;
                }
            }

            var arNodePart = xlHelper.GetNewCells(nPosFirstDataCol);
            var arDataCols = xlHelper.GetNewCells(_tableColDefns);
            Cell.SetBorders(arDataCols, true);

            // For example, with nPosFirstDataCol = 4 and indent = 2, arFinal has 7 cells. The
            // description goes in cell 2, and cells 4 to 6 hold code, type and status.
            var arFinal = arNodePart.Concat(arDataCols).ToArray();
            if (indent > 0)
            {
                arFinal[indent].Font = xlHelper.FontNormal;
            }
            else
            {
                // Only systems at depth 0 get the header font.
                arFinal[indent].Font = xlHelper.FontTableColumnHeader;
            }
            arFinal[indent].Value = system.Description;
            var ourLinkColour = Color.DarkBlue;
            // Dark blue marks a system linked to a control, and maroon marks one with no such
            // link.
            if (!hasBackLinksToControls)
                ourLinkColour = Color.Maroon;

            arFinal[indent].ForegroundColor = ourLinkColour;
            Cell.SetBorders(arFinal, true);
            for (var ci = nPosFirstDataCol; ci < nPosFirstDataCol + arDataCols.Length; ci++)
            {
                arFinal[ci].Borders = true;
            }
            arFinal.Find(StringTable.GetResourceString(93651), true).Value = system.Code;
            arFinal.Find(StringTable.GetResourceString(21987), true).Value = system.GetTypeDescription();
            Cell statusCell = arFinal.Find(StringTable.GetResourceString(325184), true);
            var statusInfo = system.OnlineStatusInfo;
            // The status cell takes its background, text colour and long text from the system's
            // OnlineStatusInfo.
            statusCell.BackgroundColor = statusInfo.Color;
            statusCell.ForegroundColor = statusInfo.TextColor;
            statusCell.Value = statusInfo.LongText;

            // A blank line is written only before systems that sit directly in the system group
            // container.
            if (system.Parent == bowTiecaseFile.SystemGroupContainer)
                xlHelper.NewLine();
            xlHelper.WriteTableRow(arFinal);


            // The system's parts are written first and then its subsystems, all one level deeper
            // and inside one group. EndGroup closes that group after the recursion returns.
            xlHelper.BeginGroup();
            WriteRows(xlHelper, bowTiecaseFile, system.Parts, indent + 1, nPosFirstDataCol);
            foreach (var s in system.Systems)
            {
                WriteRow(xlHelper, bowTiecaseFile, s, indent + 1, nPosFirstDataCol);
            }
            xlHelper.EndGroup(true);
        }

        /// <summary>
        /// Writes each part in the order the enumeration gives.
        /// </summary>
        void WriteRows(XLHelper xlHelper, BowTieCaseFile bowTiecaseFile, IEnumerable<Part> parts, int indent, int nPosFirstDataCol)
        {
            foreach (var part in parts)
            {
                WritePartRow(xlHelper, bowTiecaseFile, part, indent, nPosFirstDataCol);
            }
        }

        void WritePartRow(XLHelper xlHelper, BowTieCaseFile bowTiecaseFile, Part part, int indent, int nPosFirstDataCol)
        {
            var arCellPart = xlHelper.GetNewCells(nPosFirstDataCol);
            var arCellData = xlHelper.GetNewCells(_tableColDefns);
            Cell.SetBorders(arCellData, true);

            var arFinal = arCellPart.Concat(arCellData).ToArray();
            // Part descriptions keep the default font and colour, and are set without the linked
            // or unlinked colouring that systems get.
            arFinal[indent].Value = part.Description;
            arFinal.Find(StringTable.GetResourceString(93651), true).Value = part.Code;
            arFinal.Find(StringTable.GetResourceString(21987), true).Value = part.GetTypeDescription();
            Cell statusCell = arFinal.Find(StringTable.GetResourceString(325184), true);

            // Online parts show black text, and any other status uses its own colour. Unlike
            // systems, the status cell gets no background colour.
            var statusColor = part.Status == OnlineStatus.Online ? Color.Black : part.Status.Color();
            statusCell.ForegroundColor = statusColor;

            statusCell.Value = part.Status.Text();

            xlHelper.WriteTableRow(arFinal);
        }
        #endregion
    }
}
