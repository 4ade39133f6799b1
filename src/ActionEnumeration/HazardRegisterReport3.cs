/*
 * Builds a spreadsheet hazard register from a bow-tie case file, writing one outlined row per item
 * as it walks groups, hazards, threats, consequences, controls, activities and escalation factors.
 * CreateReport opens the workbook, writes a header row, then calls WriteBowTieGroup for each
 * group, which descends through the other Write methods. WriteControl and WriteEscalationFactor
 * call each other, so chains of controls nest as deep as the data goes. Every row shares the
 * column layout in m_columnWidths: a label column, a pair of columns per risk matrix filled
 * through the shared RiskMatrixPager, and two trailing columns. Each parent row is followed by
 * BeginGroup, its children, then EndGroup, so the spreadsheet outline mirrors the tree.
 */
using System;

using Tordaza.BowTieXP.Data;
using Ralnono;
using Ralnono.Reporting;

using Ralnono.XL;

using SG = SpreadsheetGear;
using SC = Ralnono.Reporting.Cell;
using System.Drawing;

namespace ActionEnumeration
{
	public class HazardRegisterReport3 : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
	{
		/// <summary>
		/// Supplies the column bounds FirstPage and PageEnd plus the matrix and assessment for each
		/// column index; every matrix loop here walks FirstPage up to PageEnd in steps of two.
		/// </summary>
		private readonly RiskMatrixPager m_pager;
		/// <summary>
		/// Passed to GetNewCells for every row, so all rows have the same cell count and indices
		/// PageEnd and PageEnd + 1 exist in each of them.
		/// </summary>
		private readonly int[] m_columnWidths;

		/// <summary>
		/// Chains to the public constructor with a case file from CreateEmptyCaseFile.
		/// </summary>
		private HazardRegisterReport3()
			: this(CreateEmptyCaseFile())
		{ }

		/// <summary>
		/// When false, WriteControl writes no activity rows; defaults to true.
		/// </summary>
		bool m_includeActivities = true;

		public HazardRegisterReport3(BowTieCaseFile caseFile)
			: base(caseFile)
		{
			Icon = ReportIcons.HazardRegister;

			m_pager = new RiskMatrixPager(this, 1);

			// One label column, two per matrix and two trailing columns; for example two matrices
			// give 7 entries. The indices set below rely on PageEnd + 1 being the last of them.
			m_columnWidths = new int[1 + m_pager.MatrixCount * 2 + 2];

			m_columnWidths[0] = 80;
			m_columnWidths[m_pager.PageEnd] = 30;
			m_columnWidths[m_pager.PageEnd + 1] = 30;

			// Each matrix column from FirstPage up to PageEnd gets width 11.
			for (int column = m_pager.FirstPage; column < m_pager.PageEnd; column++)
				m_columnWidths[column] = 11;
		}

		public override void GenerateReport()
		{
			Generate();
		}

		public override string Title
		{
			get { return ReportStrings.RptHazardRegisterComplete_Title; }
		}

		public override string Category
		{
			get { return ReportStrings.Report_Category_IADCHSECaseGuidelines; }
		}

		public override string Description
		{
			get { return ReportStrings.RptHazardRegisterComplete_Description; }
		}

		public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
		{
			// A single array entry whose value is the bitwise OR of both flags, not two separate
			// entries.
			get { return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP | BowTieCaseFile.LicenseEnum.Advanced }; }
		}

		public override string ReportName
		{
			get { return "Complete Hazard Register"; }
		}

		public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
		{
			get
			{
				// A new criteria object is built on every read, requiring BowTieGroupContainer at
				// the top level.
				TreeViewFilterTopLevelCrit criteria = new TreeViewFilterTopLevelCrit();
				criteria.Required = new Type[] { typeof(BowTieGroupContainer) };
				return criteria;
			}
		}

		public void Generate()
		{
			CreateReport(CaseContext, CaseFileTitle);
		}

		public bool IncludeActivities
		{
			get { return m_includeActivities; }
			set { m_includeActivities = value; }
		}

		private void CreateReport(BowTieCaseFile caseFile, string caseFileTitle)
		{
			// With no case file, no workbook is written and FinishReport is not called.
			if (caseFile == null)
				return;

			XLHelper xl = new Ralnono.XL.XLHelper();

			string fileName = BowTieReportSectionBase.GenerateOutputFileName() + xl.FileExtension;

			xl.FontFamily = "MS Gothic";
			xl.SetFontBaseProperties(8f);

			xl.CaseFileName = caseFileTitle;
			xl.SubTitle = Title;

			// The document is opened before width percentages and text wrapping are switched on
			// and before any row is written.
			xl.OpenDocument(true);

			xl.UseCellWidthPercentages = true;
			xl.UseCellTextWrapping = true;

			// Written first, so the header sits above every group row.
			WriteHeaderRow(caseFile, xl);

			foreach (BowTieGroup group in caseFile.BowTieGroupContainer.BowTieGroups)
			{
				WriteBowTieGroup(caseFile, xl, group);
			}

			// Runs after the last group has been written and before the save.
			xl.ClearGroupingStack();

			xl.SaveDocument(fileName);

			BowTieReportSectionBase.FinishReport(fileName);
		}

		/// <summary>
		/// Sets the header rows
		/// </summary>
		private void WriteHeaderRow(BowTieCaseFile caseFile, Ralnono.XL.XLHelper xl)
		{
			Cell[] cells = xl.GetNewCells(m_columnWidths);

			SC.SetVerticalAlign(cells, VerticalAlignment.Middle);
			SC.SetHorizontalAlign(cells, HorizontalAlignment.Center);
			SC.SetFont(cells, xl.FontHeader5);
			SC.SetColors(cells, Color.Black, Color.LightGray);

			// The label column has no heading.
			cells[0].Value = "";

			int i;
			// Each matrix column gets the risk rank label plus its matrix name, so both columns of
			// a pair get text before they are merged below.
			for (i = m_pager.FirstPage; i < m_pager.PageEnd; i++)
				cells[i].Value = ReportStrings.RptHazardRegisterComplete_RiskRank + " " + m_pager.GetMatrix(i).MatrixName;

			// The trailing columns are headed with the case file terms for Threat and Consequence,
			// while control rows fill them with effectiveness and criticality.
			cells[m_pager.PageEnd].Value = caseFile.ToTerm("Threat");
			cells[m_pager.PageEnd + 1].Value = caseFile.ToTerm("Consequence");

			SetBorders(cells);

			xl.WriteTableRow(cells);

			// Index of the header row just written, read as one above the running cell's row after
			// WriteTableRow.
			i = xl.RunningCell.Y - 1;

			// Merges each column pair j and j + 1 into one header cell; stepping by two relies on
			// pairs starting at FirstPage.
			for (int j = m_pager.FirstPage; j < m_pager.PageEnd; j += 2)
			{
				SG.IRange hdrRange = xl.GetRange(i, j, i, j + 1);

				xl.Merge(hdrRange);
			}

			// Sets the height of the first worksheet row to 35.
			SG.IRange cell = xl.Workbook.ActiveWorksheet.Cells[0, 0];
			cell.EntireRow.RowHeight = 35;
		}

		/// <summary>
		/// Creates the group cell header for a Bow-Tie Group
		/// </summary>
		private void WriteBowTieGroup(BowTieCaseFile caseFile, Ralnono.XL.XLHelper xl, BowTieGroup group)
		{
			// Groups have no indent; hazards get level 1, so one "+ " prefix.
			int level = 0;

			TypeDescription groupDescription = caseFile.GetTypeDescriptionObject(typeof(BowTieGroup));

			Cell[] cells = xl.GetNewCells(m_columnWidths);

			SC.SetFont(cells, xl.FontHeader2a);
			SC.SetColors(cells, System.Drawing.Color.Black, System.Drawing.SystemColors.Info);

			cells[0].Value = groupDescription.ActiveAbbreviatedDescription + " : " + group.Text;

			SetBorders(cells);

			xl.WriteTableRow(cells);
			xl.BeginGroup();

			foreach (Hazard hazard in group.Hazards)
			{
				WriteHazard(caseFile, xl, hazard, level + 1);
			}

			xl.EndGroup(true);
		}

		private void WriteHazard(BowTieCaseFile caseFile, Ralnono.XL.XLHelper xl, Hazard hazard, int level)
		{
			TypeDescription hazardDescription = caseFile.GetTypeDescriptionObject(typeof(Hazard));

			Cell[] cells = xl.GetNewCells(m_columnWidths);

			SC.SetFont(cells, xl.FontHeader2a);
			SC.SetColors(cells, System.Drawing.Color.Black, System.Drawing.SystemColors.Info);

			cells[0].Value = GetIndent(level) + hazardDescription.ActiveAbbreviatedDescription + " : " + hazard.Text;

			SetBorders(cells);

			// For each pair, the first column is formatted with true and the second with false,
			// each with its own matrix and this hazard's assessment for that column.
			for (int k = m_pager.FirstPage; k < m_pager.PageEnd; k += 2)
			{
				FormatRiskCell(cells[k], m_pager.GetMatrix(k), m_pager.GetAssessment(hazard, k), true);
				FormatRiskCell(cells[k + 1], m_pager.GetMatrix(k + 1), m_pager.GetAssessment(hazard, k + 1), false);
			}

			xl.WriteTableRow(cells);

			xl.BeginGroup();

			// All threats are written before all consequences, whatever their order in the
			// bow-tie.
			foreach (Threat threat in hazard.Threats)
			{
				WriteThreat(caseFile, xl, threat, level + 1);
			}

			foreach (Consequence consequence in hazard.Consequences)
			{
				WriteConsequence(caseFile, xl, consequence, level + 1);
			}

			xl.EndGroup(true);
		}

		private void WriteThreat(BowTieCaseFile caseFile, Ralnono.XL.XLHelper xl, Threat threat, int level)
		{
			TypeDescription threatDescription = caseFile.GetTypeDescriptionObject(typeof(Threat));

			Cell[] cells = xl.GetNewCells(m_columnWidths);

			SC.SetFont(cells, xl.FontTableColumnHeader);
			SC.SetColors(cells, System.Drawing.Color.DarkBlue, System.Drawing.Color.WhiteSmoke);

			cells[0].Value = GetIndent(level) + threatDescription.ActiveAbbreviatedDescription + " : " + threat.Text;

			SetBorders(cells);

			xl.WriteTableRow(cells);

			xl.BeginGroup();

			// Controls go two levels deeper than their threat: a threat at level 2 gives controls
			// at level 4, prefixed "+ + + + ".
			foreach (BowTieControl control in threat.Children)
			{
				WriteControl(caseFile, xl, control, level + 2);
			}

			xl.EndGroup(false);
		}

		private void WriteConsequence(BowTieCaseFile caseFile, Ralnono.XL.XLHelper xl, Consequence consequence, int level)
		{
			TypeDescription consequenceDescription = caseFile.GetTypeDescriptionObject(typeof(Consequence));

			Cell[] cells = xl.GetNewCells(m_columnWidths);

			SetBorders(cells);

			SC.SetFont(cells, xl.FontTableColumnHeader);
			SC.SetColors(cells, System.Drawing.Color.DarkRed, System.Drawing.Color.WhiteSmoke);

			cells[0].Value = GetIndent(level) + consequenceDescription.ActiveAbbreviatedDescription + " : " + consequence.Text;

			// Consequences get the same paired risk cells as hazards; threat rows carry none.
			for (int k = m_pager.FirstPage; k < m_pager.PageEnd; k += 2)
			{
				FormatRiskCell(cells[k], m_pager.GetMatrix(k), m_pager.GetAssessment(consequence, k), true);
				FormatRiskCell(cells[k + 1], m_pager.GetMatrix(k + 1), m_pager.GetAssessment(consequence, k + 1), false);
			}

			xl.WriteTableRow(cells);

			xl.BeginGroup();

			foreach (BowTieControl control in consequence.Children)
			{
				WriteControl(caseFile, xl, control, level + 2);
			}

			xl.EndGroup(false);
		}

		private void WriteControl(BowTieCaseFile caseFile, Ralnono.XL.XLHelper xl, BowTieControl control, int level)
		{
			TypeDescription controlDescription = caseFile.GetTypeDescriptionObject(typeof(BowTieControl));
			TypeDescription activityDescription = caseFile.GetTypeDescriptionObject(typeof(Tordaza.BowTieXP.Data.Activity));

			Cell[] cells = xl.GetNewCells(m_columnWidths);

			SC.SetFont(cells, xl.FontTableColumnData);
			SC.SetColors(cells, System.Drawing.Color.Black, System.Drawing.Color.White);

			// The trailing columns are centred vertically even when left empty.
			cells[m_pager.PageEnd].VerticalAlign = VerticalAlignment.Middle;
			cells[m_pager.PageEnd + 1].VerticalAlign = VerticalAlignment.Middle;

			// A null effectiveness leaves the cell blank with the row's white background;
			// criticality below follows the same rule.
			if (!control.Effectiveness.IsNullValue)
			{
				cells[m_pager.PageEnd].Value = control.Effectiveness.Text;
				cells[m_pager.PageEnd].BackgroundColor = control.Effectiveness.Color;
				cells[m_pager.PageEnd].ForegroundColor = control.Effectiveness.TextColor;
			}

			if (!control.Criticality.IsNullValue)
			{
				cells[m_pager.PageEnd + 1].Value = control.Criticality.Text;
				cells[m_pager.PageEnd + 1].BackgroundColor = control.Criticality.Color;
				cells[m_pager.PageEnd + 1].ForegroundColor = control.Criticality.TextColor;
			}

			cells[0].Value = GetIndent(level) + controlDescription.ActiveAbbreviatedDescription + " : " + control.Text;

			SetBorders(cells);

			xl.WriteTableRow(cells);

			// The activity group is opened only when the control has activities and
			// IncludeActivities is true.
			if (control.Activities.Count > 0 &&
				m_includeActivities)
			{
				xl.BeginGroup();

				// One cell array serves every activity row; each pass resets font, colours, label
				// and borders before writing.
				Cell[] cells2 = xl.GetNewCells(m_columnWidths);

				foreach (Tordaza.BowTieXP.Data.Activity activity in control.Activities)
				{
					SC.SetFont(cells2, xl.FontNormalItalic);
					SC.SetColors(cells2, System.Drawing.Color.DarkGreen, System.Drawing.Color.White);

					cells2[0].Value = GetIndent(level + 2) + activityDescription.ActiveAbbreviatedDescription + " : " + activity.Text;

					SetBorders(cells2);

					xl.WriteTableRow(cells2);
				}

				xl.EndGroup(true);
			}

			// This group is opened and closed even when the control has no escalation factors.
			xl.BeginGroup();

			foreach (EscalationFactor factor in control.EscalationFactors)
			{
				// WriteEscalationFactor calls WriteControl again, adding two levels each time, so
				// recursion stops only at controls without escalation factors.
				WriteEscalationFactor(caseFile, xl, factor, level + 2);
			}

			xl.EndGroup(true);
		}

		private void WriteEscalationFactor(BowTieCaseFile caseFile, Ralnono.XL.XLHelper xl, EscalationFactor factor, int level)
		{
			TypeDescription factorDescription = caseFile.GetTypeDescriptionObject(typeof(EscalationFactor));

			Cell[] cells = xl.GetNewCells(m_columnWidths);

			SC.SetFont(cells, xl.FontNormalItalic);
			SC.SetColors(cells, System.Drawing.Color.Black, System.Drawing.SystemColors.Info);

			cells[0].Value = GetIndent(level) + factorDescription.ActiveAbbreviatedDescription + " : " + factor.Text;

			SetBorders(cells);

			xl.WriteTableRow(cells);

			xl.BeginGroup();

			foreach (BowTieControl control in factor.BowTieControls)
			{
				WriteControl(caseFile, xl, control, level + 2);
			}

			xl.EndGroup(true);
		}

		/// <summary>
		/// Returns "+ " repeated count times; for example 3 gives "+ + + ", and zero or a negative
		/// count gives an empty string.
		/// </summary>
		private string GetIndent(int count)
		{
			String result = "";

			for (int i = 0; i < count; i++)
			{
				result += "+ ";
			}

			return result;
		}

		private void SetBorders(Cell[] cells)
		{
			// Starts at index 1, so the label column keeps whatever borders GetNewCells gave it.
			for (int i = 1; i < cells.Length; i++)
				cells[i].Borders = true;

			// Clears the inner edge between the two columns of each pair so they read as one cell,
			// matching the merged header.
			for (int j = m_pager.FirstPage; j < m_pager.PageEnd; j += 2)
			{
				cells[j].BorderRight = false;
				cells[j + 1].BorderLeft = false;
			}
		}
	}
}
