/*
 * Builds a spreadsheet that counts, for each threat and consequence of a bow-tie group's hazards,
 * how many of the controls it contains belong to each control type. GenerateReport sets the shared
 * gray color and then calls WriteGroupReport with the case file, the title and Group.
 * WriteGroupReport writes a header row of control type descriptions, then one block per hazard
 * through GenerateReportItem and GenerateReportItemLine. Every row comes from GetCellArray, so all
 * rows share one layout: a wide label column followed by one narrow column per control type. The
 * finished workbook is saved under a generated file name and passed to FinishReport.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Data;

using Tordaza.BowTieXP.Data;

using Ralnono.Reporting;
using Ralnono.XL;

namespace ActionEnumeration
{
	/// <summary>
	/// Control type count report
	/// </summary>
	public sealed class ControlTypeReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
	{
        /// <summary>
        /// Group whose hazards become the report rows. WriteGroupReport reads this field directly
        /// for the header label and the hazard loop, so it must be set before GenerateReport runs.
        /// </summary>
        public BowTieGroup Group;
        /// <summary>
        /// Background color for hazard rows. It is assigned in GenerateReport just before
        /// WriteGroupReport runs, and GenerateReportItem reads it.
        /// </summary>
        private Color _lightGray;

        #region Constructor
        /// <summary>
        /// Chains to the public constructor with an empty case file, so the icon is still set.
        /// </summary>
        private ControlTypeReport()
            : this(BowTieReportSectionBase.CreateEmptyCaseFile())
        {
        }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="document"></param>
		public ControlTypeReport(BowTieCaseFile document)
			:base(document)
		{
            this.Icon = ReportIcons.XpIcon16;
		}
        #endregion

        private void SelectTreeView()
        {
            // Takes the first group of the container, so at least one group must exist before the
            // report is generated.
            this.Group = this.CaseContext.BowTieGroupContainer.BowTieGroups[0];
            this.GenerateReport();
        }

        public override string Title { get { return ReportStrings.RptControlTypeCount_Title; } }
        public override string Category { get { return StringTable.GetResourceString(411564); } }
        public override string Description { get { return ""; } }

        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            get
            {
                return new BowTieCaseFile.LicenseEnum[] { 
                        BowTieCaseFile.LicenseEnum.BowTieXP };
            }
        }

        public override string ReportName
        {
            get { return "1_BowTieXP_Reports"; }
        }

        /// <summary>
        /// Builds the report for the current document and group.
        /// </summary>
        public override void GenerateReport()
        {
            _lightGray = Color.FromArgb(230, 230, 230);

            this.WriteGroupReport(this.CaseContext, this.CaseFileTitle, this.Group);
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit rval = new TreeViewFilterTopLevelCrit();
                // The tree view filter requires both a group container and a control type
                // container.
                rval.Required = new Type[]{typeof(BowTieGroupContainer), typeof(ControlTypeContainer) };
                return rval;
            }
        }

		/// <summary>
		/// Writes the control type count table and opens it.
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="caseFileTitle"></param>
		/// <param name="group"></param>
        public void WriteGroupReport(BowTieCaseFile doc, string caseFileTitle, BowTieGroup group)
		{
            // A null group produces no output; nothing is opened or saved.
            if (group == null)
            {
                return;
            }
			XLHelper xl = new XLHelper();
			xl.SetFontBaseProperties(10);
			xl.UseCellTextWrapping = true;
			xl.UseCellWidthPercentages = false;
			xl.CaseFileName = caseFileTitle;
			string filename = BowTieReportSectionBase.GenerateOutputFileName() + xl.FileExtension;

            TypeDescription controlTd = doc.GetTypeDescriptionObject(typeof(BowTieControl));
            TypeDescription groupTd = doc.GetTypeDescriptionObject(typeof(BowTieGroup));
            String title = doc.ToTerm(string.Format(ReportStrings.RptControlTypeCount_SubTitle, group.Name));

            xl.SubTitle = title;

			SpreadsheetGear.IWorkbook workbook = xl.OpenDocument();
            // The order of this array fixes the column order: control type i goes in column i + 1,
            // both in the header and in every count row.
            ControlType[] controlTypes = doc.GetAllEntitiesForBinding(typeof(ControlType)).Cast<ControlType>().ToArray();
			// Header row: column 0 shows the group label and the remaining columns show the
			// control type descriptions.
			Cell[] cells = GetCellArray(xl, controlTypes.Length);

			Cell.SetFont(cells, xl.FontTableColumnHeader);
			Cell.SetColors(cells, Color.Black, Color.LightYellow);

			cells[0].Value = this.Group.Text;
			for (int i = 0; i < controlTypes.Length; i++)
				cells[i + 1].Value = controlTypes[i].Description;

			xl.WriteTableRow(cells);

			// Set row height to 35 for header row (row 0).
			xl.GetRange(0, 0, 0, 0).EntireRow.RowHeight = 35;

            // Each hazard adds a title row, followed by labelled threat and consequence sections.
            foreach (Hazard hazard in this.Group.Hazards)
            {
                GenerateReportItem(doc, xl, controlTypes, hazard);
            }

			xl.Workbook.ActiveWorksheet.WindowInfo.ScrollRow = 0;
			// Splitting after one row and freezing the panes keeps the header row visible while
			// scrolling.
			xl.Workbook.ActiveWorksheet.WindowInfo.SplitRows = 1;

			xl.Workbook.ActiveWorksheet.WindowInfo.FreezePanes = true;

            xl.SaveDocument(filename);
			FinishReport(filename);
		}
        /// <summary>
        /// Returns controlTypeCount + 1 centered, bordered cells. For example, 3 control types give
        /// 4 cells: column 0 is widened to 75 and left-aligned for labels, and columns 1 to 3 have
        /// width 20.
        /// </summary>
        private Cell[] GetCellArray(XLHelper xl, int controlTypeCount)
        {
            Cell[] cells = xl.GetNewCells(controlTypeCount + 1);
            foreach (Cell cell in cells)
                cell.AbsoluteXLWidth = 20;

            Cell.SetHorizontalAlign(cells, HorizontalAlignment.Center);
            Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
            Cell.SetBorders(cells, true);

            cells[0].AbsoluteXLWidth = 75;
            cells[0].HorizontalAlign = HorizontalAlignment.Left;

            return cells;
        }

        private void GenerateReportItem(BowTieCaseFile doc, XLHelper xl, ControlType[] controlTypes, Hazard hazard)
        {
            Cell[] cells = GetCellArray(xl, controlTypes.Length);
            cells[0].Font = xl.FontTableColumnHeader;
            cells[0].Value = hazard.Text;
            // The gray fill marks the hazard row across the count columns, and the label cell is
            // then made transparent.
            Cell.SetColors(cells, Color.Black, _lightGray);
            cells[0].BackgroundColor = Color.Transparent;
            xl.WriteTableRow(cells);

            // One cell array serves both section label rows; only its value changes between
            // writes, so both rows keep the italic dark blue style.
            cells = GetCellArray(xl, controlTypes.Length);
            cells[0].Font = xl.FontNormalItalic;
            cells[0].ForegroundColor = Color.DarkBlue;
            // A section label row is written only when the hazard has threats (or consequences),
            // so an empty section leaves no row.
            if (hazard.Threats.Any())
            {
                cells[0].Value = doc.ToTerm(StringTable.GetResourceString(381876));
                xl.WriteTableRow(cells);
                foreach (Threat threat in hazard.Threats)
                    GenerateReportItemLine(doc, xl, controlTypes, threat);
            }
            if (hazard.Consequences.Any())
            {
                cells[0].Value = doc.ToTerm(StringTable.GetResourceString(381938));
                xl.WriteTableRow(cells);
                foreach (Consequence technique in hazard.Consequences)
                    GenerateReportItemLine(doc, xl, controlTypes, technique);
            }
        }

        private void GenerateReportItemLine(BowTieCaseFile doc, XLHelper xl, ControlType[] controlTypes, Entity bowTieElement)
        {
            Cell[] cells = GetCellArray(xl, controlTypes.Length);
            cells[0].Value = bowTieElement.Text;

            // Collects the type of every control contained in the element, keeping duplicates, so
            // that repeated types can be counted.
            ControlType[] elementTypes = bowTieElement.GetAllContainedOfType<BowTieControl>().Select(control => control.Type).ToArray();

            for (int i = 0; i < controlTypes.Length; i++)
            {
                ControlType targetType = controlTypes[i];
                // Matches types by reference identity, not by value. If an element's controls have
                // types A, A and C and the columns are A, B, C, the row shows 2, blank, 1, because
                // a zero count leaves the cell empty.
                int typeCount = elementTypes.Where(controlType => object.ReferenceEquals(controlType, targetType)).Count();
                if (typeCount != 0)
                    cells[i + 1].Value = typeCount;
            }
            xl.WriteTableRow(cells);
        }
	}
}
