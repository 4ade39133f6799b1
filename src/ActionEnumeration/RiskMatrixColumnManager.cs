/*
 * Shows risk assessments for up to eight named risk matrices of the overview's case file, as a
 * block of paired list-view columns. UpdateMatrixFlags must run first. It marks which matrices
 * have a non-empty name and counts them, and every other method reads those flags or that count.
 * AddColumnHeaders appends two columns per enabled matrix. SetColumnTitles and SetColumnWidth then
 * address those columns from the start index. PopulateRowItem fills each row in the same matrix
 * order, with the initial assessment first and the residual one second. Refreshing the flags after
 * the columns exist changes the count and order that the later methods rely on.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
	internal sealed class RiskMatrixColumnManager
	{
		/// <summary>
		/// Supplies the case file, which is read for matrix names, and the list view whose columns
		/// this class builds and formats.
		/// </summary>
		EntityOverviewBase overview;
		/// <summary>
		/// Set only by UpdateMatrixFlags; each enabled matrix adds two columns to the block.
		/// </summary>
		internal int	EnabledMatrixCount		= 0;
		/// <summary>
		/// Index of the first column of this block; the constructor replaces the default.
		/// </summary>
		int				columnStartIndex			= 1;

		/// <summary>
		/// One flag per matrix; flag order fixes the left-to-right column order.
		/// </summary>
		bool			matrix1Enabled			= false;
		bool			matrix2Enabled			= false;
		bool			matrix3Enabled			= false;
		bool			matrix4Enabled			= false;
		bool			matrix5Enabled			= false;
		bool			matrix6Enabled			= false;
		bool			matrix7Enabled			= false;
		bool			matrix8Enabled			= false;
		#region Accessors

		public					RiskMatrixColumnManager( EntityOverviewBase overview, int startColumn ) 																						{	this.overview = overview;columnStartIndex = startColumn;		}

		/// <summary>
		/// Exclusive end of the block. For example, a start of 1 with three enabled matrices gives
		/// 1 + 3*2 = 7, so the block covers columns 1 to 6.
		/// </summary>
		public int				ColumnEndIndex												{	get {return columnStartIndex + (EnabledMatrixCount*2);}											}
		
		#endregion

		#region Support Methods

		public void UpdateMatrixFlags()
		{
			EnabledMatrixCount = 0;
			// Resetting first means that with no case file, or fewer named matrices, no flag from
			// a previous call survives.
			matrix1Enabled = matrix2Enabled = matrix3Enabled = matrix4Enabled = matrix5Enabled = matrix6Enabled = matrix7Enabled = matrix8Enabled = false;
			// Do we have a casefile?
			if (overview.CaseFile != null)
			{
				// A matrix counts as enabled only when its name is non-empty.
				matrix1Enabled			= (overview.CaseFile.RiskMatrix1.MatrixName.Length>0);	if (matrix1Enabled) EnabledMatrixCount++;
				matrix2Enabled			= (overview.CaseFile.RiskMatrix2.MatrixName.Length>0);	if (matrix2Enabled) EnabledMatrixCount++;
				matrix3Enabled			= (overview.CaseFile.RiskMatrix3.MatrixName.Length>0);	if (matrix3Enabled) EnabledMatrixCount++;
				matrix4Enabled			= (overview.CaseFile.RiskMatrix4.MatrixName.Length>0);	if (matrix4Enabled) EnabledMatrixCount++;
				matrix5Enabled			= (overview.CaseFile.RiskMatrix5.MatrixName.Length>0);	if (matrix5Enabled) EnabledMatrixCount++;
				matrix6Enabled			= (overview.CaseFile.RiskMatrix6.MatrixName.Length>0);	if (matrix6Enabled) EnabledMatrixCount++;
				matrix7Enabled			= (overview.CaseFile.RiskMatrix7.MatrixName.Length>0);	if (matrix7Enabled) EnabledMatrixCount++;
				matrix8Enabled			= (overview.CaseFile.RiskMatrix8.MatrixName.Length>0);	if (matrix8Enabled) EnabledMatrixCount++;
			}
		}

		/// <summary>
		/// Accepts only 1 to 8; any other number throws an ApplicationException whose message comes
		/// from the string table.
		/// </summary>
		public bool IsMatrixEnabled(int matrixNumber)
		{
			if (matrixNumber == 1) return matrix1Enabled;
			else if (matrixNumber == 2) return matrix2Enabled;
			else if (matrixNumber == 3) return matrix3Enabled;
			else if (matrixNumber == 4) return matrix4Enabled;
			else if (matrixNumber == 5) return matrix5Enabled;
			else if (matrixNumber == 6) return matrix6Enabled;
			else if (matrixNumber == 7) return matrix7Enabled;
			else if (matrixNumber == 8) return matrix8Enabled;
			else throw new System.ApplicationException(StringTable.GetResourceString(189087));
		}

		public void AddColumnHeaders()
		{	//Add the number of needed columns:
			// Columns are appended at the end of the collection, so the block lines up with
			// columnStartIndex only if exactly that many columns already exist.
			for (int	col=0;col<EnabledMatrixCount;col++)
			{
				// Each column starts 10 wide with an empty title, which SetColumnWidth and
				// SetColumnTitles overwrite.
				overview.ListView.Columns.Add("", 10, System.Drawing.ContentAlignment.MiddleCenter);
				overview.ListView.Columns.Add("", 10, System.Drawing.ContentAlignment.MiddleCenter);
			}
		}

		public void SetColumnWidth(int width)
		{
			// Touches only this block's columns, from the start index up to ColumnEndIndex
			// exclusive.
			for (int index=columnStartIndex;index<ColumnEndIndex;index++)
				overview.ListView.Columns[index].Width = width;
		}

		public void SetColumnTitles()
		{
			// The column index moves only for enabled matrices, so disabled ones leave no gap.
			// With a start of 1 and only matrices 2 and 5 enabled, matrix 2 takes columns 1 and 2
			// and matrix 5 takes columns 3 and 4.
			int col = columnStartIndex;

			// Add headers for each risk matrix:
			if (matrix1Enabled)
			{
				// The first column of each pair shows the matrix name between two string-table
				// texts, and the second shows the bare name; this pair order matches the
				// initial/residual order in PopulateRowItem.
				overview.ListView.Columns[col++].Text = StringTable.GetResourceString(189112) + overview.CaseFile.RiskMatrix1.MatrixName + StringTable.GetResourceString(153062);
				overview.ListView.Columns[col++].Text = overview.CaseFile.RiskMatrix1.MatrixName;
			}
			if (matrix2Enabled)
			{
				overview.ListView.Columns[col++].Text = StringTable.GetResourceString(189112) + overview.CaseFile.RiskMatrix2.MatrixName + StringTable.GetResourceString(153062);
				overview.ListView.Columns[col++].Text = overview.CaseFile.RiskMatrix2.MatrixName;
			}
			if (matrix3Enabled)
			{
				overview.ListView.Columns[col++].Text = StringTable.GetResourceString(189112) + overview.CaseFile.RiskMatrix3.MatrixName + StringTable.GetResourceString(153062);
				overview.ListView.Columns[col++].Text = overview.CaseFile.RiskMatrix3.MatrixName;
			}
			if (matrix4Enabled)
			{
				overview.ListView.Columns[col++].Text = StringTable.GetResourceString(189112) + overview.CaseFile.RiskMatrix4.MatrixName + StringTable.GetResourceString(153062);
				overview.ListView.Columns[col++].Text = overview.CaseFile.RiskMatrix4.MatrixName;
			}
			if (matrix5Enabled)
			{
				overview.ListView.Columns[col++].Text = StringTable.GetResourceString(189112) + overview.CaseFile.RiskMatrix5.MatrixName + StringTable.GetResourceString(153062);
				overview.ListView.Columns[col++].Text = overview.CaseFile.RiskMatrix5.MatrixName;
			}
			if (matrix6Enabled)
			{
				overview.ListView.Columns[col++].Text = StringTable.GetResourceString(189112) + overview.CaseFile.RiskMatrix6.MatrixName + StringTable.GetResourceString(153062);
				overview.ListView.Columns[col++].Text = overview.CaseFile.RiskMatrix6.MatrixName;
			}
			if (matrix7Enabled)
			{
				overview.ListView.Columns[col++].Text = StringTable.GetResourceString(189112) + overview.CaseFile.RiskMatrix7.MatrixName + StringTable.GetResourceString(153062);
				overview.ListView.Columns[col++].Text = overview.CaseFile.RiskMatrix7.MatrixName;
			}
			if (matrix8Enabled)
			{
				overview.ListView.Columns[col++].Text = StringTable.GetResourceString(189112) + overview.CaseFile.RiskMatrix8.MatrixName + StringTable.GetResourceString(153062);
				overview.ListView.Columns[col++].Text = overview.CaseFile.RiskMatrix8.MatrixName;
			}
		}
		#endregion

		#region Draw Details

		/// <summary>
		/// The item must already have sub-items up to ColumnEndIndex - 1. Row colors and font are
		/// copied into the block first, so cells with empty assessments look like the rest of the
		/// row.
		/// </summary>
		public void PopulateRowItem( ClvItem item, Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, Tordaza.BowTieXP.Data.IHasRiskAssessments assessments)
		{
			// Number of columns if there are any
			for (int index=columnStartIndex;index<ColumnEndIndex;index++)
			{
				item.SubItems[index].BackColor = item.BackColor;
				item.SubItems[index].Font = item.Font;
				item.SubItems[index].ForeColor = item.ForeColor;
			}

			// Walks the same skip-disabled sequence as SetColumnTitles, so each value lands under
			// its matching title.
			int col = columnStartIndex;

			if (matrix1Enabled)
			{
				// The true flag marks the initial assessment, which gets the formatted label; the
				// residual call passes false.
				SetAssessmentSubItem(caseFile.RiskMatrix1, assessments.RiskAssessment1, item.SubItems[col++], true);
				SetAssessmentSubItem(caseFile.RiskMatrix1, assessments.ResidualRiskAssessment1, item.SubItems[col++], false);
			}
			if (matrix2Enabled)
			{
				SetAssessmentSubItem(caseFile.RiskMatrix2, assessments.RiskAssessment2, item.SubItems[col++], true);
				SetAssessmentSubItem(caseFile.RiskMatrix2, assessments.ResidualRiskAssessment2, item.SubItems[col++], false);
			}
			if (matrix3Enabled)
			{
				SetAssessmentSubItem(caseFile.RiskMatrix3, assessments.RiskAssessment3, item.SubItems[col++], true);
				SetAssessmentSubItem(caseFile.RiskMatrix3, assessments.ResidualRiskAssessment3, item.SubItems[col++], false);
			}
			if (matrix4Enabled)
			{
				SetAssessmentSubItem(caseFile.RiskMatrix4, assessments.RiskAssessment4, item.SubItems[col++], true);
				SetAssessmentSubItem(caseFile.RiskMatrix4, assessments.ResidualRiskAssessment4, item.SubItems[col++], false);
			}
			if (matrix5Enabled)
			{
				SetAssessmentSubItem(caseFile.RiskMatrix5, assessments.RiskAssessment5, item.SubItems[col++], true);
				SetAssessmentSubItem(caseFile.RiskMatrix5, assessments.ResidualRiskAssessment5, item.SubItems[col++], false);
			}
			if (matrix6Enabled)
			{
				SetAssessmentSubItem(caseFile.RiskMatrix6, assessments.RiskAssessment6, item.SubItems[col++], true);
				SetAssessmentSubItem(caseFile.RiskMatrix6, assessments.ResidualRiskAssessment6, item.SubItems[col++], false);
			}
			if (matrix7Enabled)
			{
				SetAssessmentSubItem(caseFile.RiskMatrix7, assessments.RiskAssessment7, item.SubItems[col++], true);
				SetAssessmentSubItem(caseFile.RiskMatrix7, assessments.ResidualRiskAssessment7, item.SubItems[col++], false);
			}
			if (matrix8Enabled)
			{
				SetAssessmentSubItem(caseFile.RiskMatrix8, assessments.RiskAssessment8, item.SubItems[col++], true);
				SetAssessmentSubItem(caseFile.RiskMatrix8, assessments.ResidualRiskAssessment8, item.SubItems[col++], false);
			}
		}

		/// <summary>
		/// Clears the cell to the row background with empty text before filling it. An empty
		/// assessment therefore shows as a blank cell, and its fore color stays as the caller set
		/// it.
		/// </summary>
		void SetAssessmentSubItem(Tordaza.BowTieXP.Data.RiskMatrixData matrix, string assessment, ClvSubItem subItem, bool isInitial)
		{
			subItem.BackColor = subItem.Item.BackColor;
			subItem.Text = "";

			// Provided the risk assessment is not empty
			if (assessment.Length > 0)
			{
				// Get the risk assessment color and text
				Color ResidualClr, ResidualBack;
				// The matrix returns the background color first and the text color second for this
				// assessment value.
				matrix.GetRiskAssessmentColors(assessment, out ResidualBack, out ResidualClr);

				// Set subitem colors and text
				subItem.ForeColor = ResidualClr;
				subItem.BackColor = ResidualBack;
				if (isInitial)
				{
					// An initial assessment inserts the matrix's display code into a string-table
					// format, while a residual one shows the code alone.
					subItem.Text = string.Format(StringTable.GetResourceString(189115), matrix.GetAssessmentDisplayCode(assessment));
				}
				else
				{
					subItem.Text = matrix.GetAssessmentDisplayCode(assessment);
				}
			}
		}
		#endregion	
	}
}
