/*
 * Exports a SOOB matrix and the rows of a list view into a spreadsheet report. The caller sets the
 * four properties, then calls GenerateReport, which passes the stored fields to
 * CreateSpreadSheetAtomReport. That method can first write a details sheet with the matrix's code,
 * name, description, operations and a colour legend. It then always writes a values sheet: one
 * header row, then one row per filtered list item, built recursively by WriteCell and
 * GetCellArrayForAtomItem, with child rows grouped as outlines. Finally it saves the file, warns
 * if cell comments were clipped and hands the file name to FinishReport.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using SpreadsheetGear;
using Ralnono;
using Ralnono.Reporting;
using Ralnono.XL;
using Tordaza.Windows.Forms;
using Tordaza.BowTieXP.Data;
namespace ActionEnumeration
{
	public sealed class SoobMatrixReport:BowTieReportSectionBase,IHasTreeViewFilterTopLevelCriteria
	{
		/// <summary>
		/// GenerateReport reads these four fields, and only the public properties set them, so they
		/// must be assigned first; the matrix and list view are used without null checks.
		/// </summary>
		private SoobMatrix m_SoobMatrix;
		private Tordaza.Windows.Forms.ClvListView m_ClvListView;
		private bool m_IncludeMatrixPage;
		private int m_ColumnIndexOfEntityToExclude;
		
		#region Obsolete, to satisfy VS Designer
		//This is not acceptable in the live versions, but we have to put
		//it here to make the formdesigner happy.
		private SoobMatrixReport():this(BowTieReportSectionBase.CreateEmptyCaseFile())
		{
		}
		#endregion

		/// <summary>
		/// Public Constructor
		/// </summary>
		/// <param name="pOwningCaseFile"></param>
		public SoobMatrixReport(BowTieCaseFile pOwningCaseFile) : base(pOwningCaseFile)
		{
			// InList is false, so this section is configured not to appear in the base class's
			// report list.
			this.Icon = ReportIcons.Reportxl;
			this.InList = false;
		}

		public override string Title
		{
			get
			{
				return ReportStrings.RptSoobMatrix_Title;
			}
		}
		public override  string Category
		{
			get
			{
				return ReportStrings.Report_Category_Soob;
			}
		}
		public override  string Description
		{
			get
			{
				// A verbatim empty string, so the report has no description text.
				return @"";
			}
		}
		public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
		{
			get
			{
				// One array element whose three license flags are combined with bitwise OR, rather
				// than three separate entries.
				return new BowTieCaseFile.LicenseEnum[] 
				{
					BowTieCaseFile.LicenseEnum.BowTieXP| BowTieCaseFile.LicenseEnum.Advanced | BowTieCaseFile.LicenseEnum.IncidentXP 
				};
			}
		}

		public override  string ReportName
		{
			get
			{
				return"QRA Processor";
			}
		}


		public override void GenerateReport()
		{
			CreateSpreadSheetAtomReport(m_SoobMatrix, m_ClvListView, m_IncludeMatrixPage, m_ColumnIndexOfEntityToExclude);
		}

		

		/// <summary>
		/// This provides the criteria for filtering the tree view to include 
		/// </summary>
		public Tordaza.BowTieXP.Data.TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
		{
			get
			{
				// A new criteria object is built on every get, so callers can change it without
				// affecting later reads.
				TreeViewFilterTopLevelCrit l_TreeViewFilterTopLevelCrit = new TreeViewFilterTopLevelCrit();
				// The tree view filter requires both the SOOB matrix container and the
				// operations-and-risks container types.
				l_TreeViewFilterTopLevelCrit.Required = new Type[]{typeof(SoobMatrixContainer), typeof(OperationsAndRisksContainer)};
				return l_TreeViewFilterTopLevelCrit;
			}
		}

		#region "Properties"

		public SoobMatrix SoobMatrix
		{
			get
			{
				return m_SoobMatrix;
			}
			set
			{
				m_SoobMatrix = value;
			}
		}

		public Tordaza.Windows.Forms.ClvListView OperationsList
		{
			get
			{
				return m_ClvListView;
			}
			set
			{
				m_ClvListView = value;
			}
		}

		public bool IncludeDetails
		{
			get
			{
				return m_IncludeMatrixPage;
			}
			set
			{
				m_IncludeMatrixPage = value;
			}
		}

		/// <summary>
		/// The stored value is passed to GetCellArrayForAtomItem as the total used to work out
		/// export progress percentages.
		/// </summary>
		public int TotalRows
		{
			get
			{
				return m_ColumnIndexOfEntityToExclude;
			}
			set
			{
				m_ColumnIndexOfEntityToExclude = value;
			}
		}
		
		#endregion

		#region "Private Methods"

		private void CreateSpreadSheetAtomReport(SoobMatrix pSoobMatrix, Tordaza.Windows.Forms.ClvListView pClvListView, bool pIncludeMatrixPage, int pColumnIndexOfEntityToExclude)
		{
			string l_FileName;
			pSoobMatrix.OwningBowTieCaseFile.GetTypeDescriptionObject(typeof(SoobMatrix));
			pSoobMatrix.OwningBowTieCaseFile.GetTypeDescriptionObject(typeof(Operation));

			XLHelper x = new XLHelper();

			//Add the MatrixPage
			x.OpenDocument(true);
			// The output name takes its extension from the helper, so the name matches the format
			// the helper writes.
			l_FileName = BowTieReportSectionBase.GenerateOutputFileName() + x.FileExtension;
			if (pIncludeMatrixPage)
			{
				// Every details row uses the same three column widths; only the first two cells of
				// each row are filled.
				int[] l_IntArrayWidths = new int[] {20,60,60};
	
				Cell[] l_CellA = x.GetNewCells(l_IntArrayWidths);
				Cell[] l_CellB = x.GetNewCells(l_IntArrayWidths);
				Cell[] l_CellC = x.GetNewCells(l_IntArrayWidths);
				Cell[] l_CellD = x.GetNewCells(l_IntArrayWidths);
				Cell[] l_CellE = x.GetNewCells(l_IntArrayWidths);
	
				//A.....
				l_CellA[0].Font = x.FontHeader2;
				l_CellA[0].Value = pSoobMatrix.OwningBowTieCaseFile.ToTerm(ReportStrings.RptSoobMatrix_SoobMatrixDetails);

				//B.....
				l_CellB[0].Font = x.FontHeader5;
				l_CellB[0].Value = pSoobMatrix.GetPropertyDescription("Code") + ": ";
				l_CellB[1].Value = pSoobMatrix.Code;

				//C.....
				l_CellC[0].Font = x.FontHeader5;
				l_CellC[0].Value = pSoobMatrix.GetPropertyDescription("Name") + ": ";
				l_CellC[1].Value = pSoobMatrix.Name;

				//D.....
				l_CellD[0].Font = x.FontHeader5;
				l_CellD[0].Value = pSoobMatrix.GetPropertyDescription("Description") + ": ";
				l_CellD[1].Value = pSoobMatrix.Description;

				//E.....
				l_CellE[0].Font = x.FontHeader5;
				l_CellE[0].Value = pSoobMatrix.OwningBowTieCaseFile.ToTerm(ReportStrings.RptSoobMatrix_SelectedOperation);
				// Operation texts are joined with a resource separator after each one, so the
				// string ends with a trailing separator.
				string l_Operations = "";
				foreach(Operation l_Operation in pSoobMatrix.OperationsX)
				{
					l_Operations = l_Operations + l_Operation.Text + StringTable.GetResourceString(6152);
				}
				// Whitespace is trimmed before the trailing commas are removed; a separator ending
				// in comma then space would otherwise keep its comma.
				l_CellE[1].Value = l_Operations.Trim().TrimEnd(new char[] {','});
	
				x.WriteTableRow(l_CellA);
				x.NewLine();
				x.WriteTableRow(l_CellB);
				x.WriteTableRow(l_CellC);
				x.WriteTableRow(l_CellD);
				x.WriteTableRow(l_CellE);
				x.NewLine();

				// The title row's cells are reused, so the legend heading keeps the FontHeader2
				// font set earlier.
				l_CellA[0].Value = ReportStrings.RptSoobMatrix_ColorLegend;
				x.WriteTableRow(l_CellA);
				x.NewLine();
	
				// One cell array is reused for every legend row, and each pass overwrites cells 0
				// and 1 before writing.
				Cell[] l_Cells = x.GetNewCells(l_IntArrayWidths);
	
				foreach(SoobCategory l_SoobCategory in pSoobMatrix.OwningBowTieCaseFile.SoobCategories.SoobCategories)
				{
					// Null-value categories are skipped, so the legend lists only real categories.
					if (!l_SoobCategory.IsNullValue)
					{
						l_Cells[0].Font = x.FontTableColumnHeader;
						l_Cells[0].ForegroundColor = l_SoobCategory.TextColor;
						l_Cells[0].BackgroundColor = l_SoobCategory.Color;
						l_Cells[0].Value = l_SoobCategory.Code;
						l_Cells[0].Borders = true;
						l_Cells[0].SetContentAlignment(ContentAlignment.MiddleCenter);
	
						l_Cells[1].Value= l_SoobCategory.Description;
						l_Cells[1].SetContentAlignment(ContentAlignment.MiddleLeft);

						x.WriteTableRow(l_Cells);
					}
				}
	
				// Columns 1 and 2 hold the long values and descriptions, so they get wrapping
				// before autofit.
				x.Workbook.ActiveWorksheet.Cells[0,1].EntireColumn.Style.WrapText = true;
				x.Workbook.ActiveWorksheet.Cells[0,1].EntireColumn.AutoFit();
				x.Workbook.ActiveWorksheet.Cells[0,2].EntireColumn.Style.WrapText = true;
				x.Workbook.ActiveWorksheet.Cells[0,2].EntireColumn.AutoFit();
				x.RunningCellAsRange.EntireColumn.AutoFit();
				x.Workbook.ActiveSheet.Name =ReportStrings.RptSoobMatrix_Details;
			}
            x.UseCellTextWrapping = false;
			// The matrix values are gathered once into a dictionary, and every cell lookup below
			// reads from it.
			Dictionary<Entity, List<SoobValue>> l_Dict = pSoobMatrix.GetAllSoobValuesAsDictionary();
			x.NextSheet();
			x.Workbook.ActiveSheet.Name = ReportStrings.RptSoobMatrix_XLSheetName_Values;
			x.UseCellWidthPercentages = false;
			x.UseCellTextWrapping = false;

			ArrayList l_ArrayListColumnHeadersFiltered = new ArrayList();
			int[] l_IntWidthArray;
			// The empty list is filled with the filtered column headers, which then decide the
			// columns of every data row.
			Cell[] l_CellValues = GetCellArrayForColumnHeaders(pClvListView, out l_IntWidthArray, l_ArrayListColumnHeadersFiltered);

			//Bold the first set of headers....
			foreach(Cell l_Cell in l_CellValues)
			{
					// Each header font is rebuilt as a bold copy of its existing font, keeping
					// family and size.
					l_Cell.Font = new System.Drawing.Font(l_Cell.Font,FontStyle.Bold);
					l_Cell.VerticalAlign = VerticalAlignment.Bottom;
			}

			x.WriteTableRow(l_CellValues);

			IRange l_RowRange = x.Workbook.ActiveWorksheet.Cells[0,0].EntireRow;
			l_RowRange.AutoFit();
			// The header row is autofitted, then raised to a minimum height of 85.
			if (l_RowRange.RowHeight < 85)
			{
				l_RowRange.RowHeight = 85;
			}

			// This counter is passed by reference through every recursive row write, so progress
			// counts matrix values across the whole export.
			int l_RowCount = 0;
			foreach (ClvItem l_ClvItem in pClvListView.Items)
			{
				// Top-level items start at level -1, so neither they nor their direct children
				// (level 0) are indented.
				WriteCell(x, pSoobMatrix, l_Dict, l_ClvItem, pClvListView, l_IntWidthArray, -1, pColumnIndexOfEntityToExclude, ref l_RowCount, l_ArrayListColumnHeadersFiltered);
			}

			ArrayList l_ColsFiltered = GetArrayListOfFilteredColumns(pClvListView);						

			IRange l_ColumnRange = x.Workbook.ActiveWorksheet.Cells[0,0].EntireColumn;
			l_ColumnRange.AutoFit();
			// The first column gets a minimum width of 85; the loop below autofits the others,
			// starting at column 1.
			if (l_ColumnRange.ColumnWidth < 85) l_ColumnRange.ColumnWidth = 85;

			for(int l_Col = 1;l_Col<l_ColsFiltered.Count;l_Col++)
			{
				x.Workbook.ActiveWorksheet.Cells[0,l_Col].EntireColumn.AutoFit();
			}

			x.SaveDocument(l_FileName);

			// The helper sets this flag when a comment exceeded the maximum cell comment length
			// during export.
			if (x.CommentsClippedDuringExport)
			{
				string l_MessageText = ReportStrings.RptSoobMatrix_NoteSomeCellCommentsInTheResultingSpreadSheetHadToBeClippedToTheMaximumCellCommentLength;
				System.Windows.Forms.MessageBox.Show(l_MessageText,ReportStrings.RptSoobMatrix_ExportLimitationsEncountered,
					MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
			}

			OnStatusMessage(this, ReportStrings.RptSoobMatrix_Ready);
			FinishReport(l_FileName);

		}

        /// <summary>
        /// Writes one list item and, depth first, all of its descendants, then groups the
        /// descendant rows under the item when the helper is exactly an XLHelper.
        /// </summary>
        private void WriteCell(XLHelper pXLHelper, SoobMatrix pSoobMatrix, Dictionary<Entity, List<SoobValue>> pSoobValueDictionary, ClvItem pClvItem, ClvListView pClvListView, int[] pIntWidthArray, int pLevel, int pColumnIndexOfEntityToExclude, ref int pCellCountForExportStatusUpdate, ArrayList pColumnHeaders)
		{
            //Only write the line if the line is filtered
            if (!(pClvItem.IsFiltered))
            {
                // An item that is not filtered is skipped along with its whole subtree, since the
                // recursion below never runs.
                return;
            }

            int lRowStart = 0;
            int lRowEnd;
            XLHelper lOutlinerHelper = null;

            Cell[] l_CellValues = GetCellArrayForAtomItem(pClvItem, pSoobMatrix, pSoobValueDictionary, pClvListView, pIntWidthArray, pColumnIndexOfEntityToExclude, ref pCellCountForExportStatusUpdate, pColumnHeaders);
            
            // Exact type comparison, so a subclass of XLHelper gets no row grouping.
            if (pXLHelper.GetType().Equals(typeof(XLHelper)))
            {
                lOutlinerHelper = pXLHelper;
            }

            // Indent grows with depth: pLevel 2 gives 8 spaces before the first cell's text.
            if (pLevel > 0)
            {
                string lValue = l_CellValues[0].GetValueAsString();
                for (int l_Indent = 0; l_Indent < pLevel; l_Indent++)
                {
                    lValue = "    " + lValue;
                }
                l_CellValues[0].Value = lValue;
            }

            Cell.SetVerticalAlign(l_CellValues, VerticalAlignment.Middle);
            // The first cell is rewritten with its string form, so the indented label is written
            // as text.
            l_CellValues[0].Value = l_CellValues[0].GetValueAsString();
            pXLHelper.WriteTableRow(l_CellValues);

            if (lOutlinerHelper != null)
            {
                // Taken after the parent row is written, so it marks where the children start.
                lRowStart = lOutlinerHelper.RunningCell.Y;
            }

            foreach (ClvItem l_ClvItem in pClvItem.Items)
            {
                WriteCell(pXLHelper, pSoobMatrix, pSoobValueDictionary, l_ClvItem, pClvListView, pIntWidthArray, pLevel + 1, pColumnIndexOfEntityToExclude, ref pCellCountForExportStatusUpdate, pColumnHeaders);
            }
            
            if (lOutlinerHelper != null)
            {
                if (pClvItem.Items.Count > 0)
                {
                    // One less than the position after the children, so the range covers just the
                    // child rows.
                    lRowEnd = lOutlinerHelper.RunningCell.Y - 1;
                    // If no child was written because none was filtered, the end falls before the
                    // start and no group is made.
                    if (!(lRowEnd < lRowStart))
                    {
                        IRange lRange = lOutlinerHelper.Workbook.ActiveWorksheet.Cells[lRowStart, 0, lRowEnd, 0];
                        lRange.EntireRow.Group();
                        // The outline's shown or hidden state follows whether the item is expanded
                        // in the list view.
                        lOutlinerHelper.Workbook.ActiveWorksheet.Cells[lRowEnd, 0].EntireRow.ShowDetail = pClvItem.Expanded;
                    }
                }
            }

        }
		/// <summary>
		/// Builds one cell per filtered column header for a list item, copying text, colours,
		/// borders and alignment, attaching the matching matrix value's description as a comment
		/// and raising progress messages.
		/// </summary>
		private Cell[] GetCellArrayForAtomItem(ClvItem pClvItem, SoobMatrix pSoobMatrix, Dictionary<Entity, List<SoobValue>> pSoobValueDictionary, Tordaza.Windows.Forms.ClvListView pClvListView, int[] pIntWidthArray, int pColumnIndexOfEntityToExclude, ref int pCellCountForExportStatusUpdate, ArrayList pColumnHeaders)
        {
            // With no filtered columns an empty row is returned and nothing further is read.
            if (pColumnHeaders.Count == 0) return new Cell[0];

            Cell[] l_Cells = Cell.GetNewCells(pColumnHeaders.Count);

            for (int l_Index = 0; l_Index < pColumnHeaders.Count; l_Index++)
            {
                ClvColumnHeader lColumnHeader = (ClvColumnHeader)pColumnHeaders[l_Index];

                int l_ColumnIndex = pClvListView.Columns.IndexOf(lColumnHeader);
                //Effectively excludes the filter bar, as its index will be greater than the number of subitems (-1 is the default index for no item)
                if (!(l_ColumnIndex < pClvItem.SubItems.Count))
                {
                    // A header whose position is at or past the item's subitem count maps to -1
                    // and is skipped, leaving that cell at its default.
                    l_ColumnIndex = -1;
                }                

                if (l_ColumnIndex < 0)
                {
                    //Invalid column header, we should not normally get here
                    continue;
                }

                //first deal with the colours....
                l_Cells[l_Index].Font = pClvItem.Font;

                // An empty or transparent subitem colour falls back to the whole item's background
                // colour.
                if (pClvItem.SubItems[l_ColumnIndex].BackColor == System.Drawing.Color.Empty || pClvItem.SubItems[l_ColumnIndex].BackColor == System.Drawing.Color.Transparent)
                {
                    l_Cells[l_Index].BackgroundColor = pClvItem.BackColor;
                }
                else
                {
                    l_Cells[l_Index].BackgroundColor = pClvItem.SubItems[l_ColumnIndex].BackColor;
                }

                l_Cells[l_Index].ForegroundColor = pClvItem.SubItems[l_ColumnIndex].ForeColor;
                if (pClvListView.GridLines != Tordaza.Windows.Forms.GridLines.None)
                {
                    l_Cells[l_Index].Borders = true;
                    l_Cells[l_Index].BorderColor = pClvListView.GridLineColor;
                    l_Cells[l_Index].BorderWidth = 1;
                }

                SoobValue lSoobValue = null;

                // Both tags must be strict subclasses of Entity; a tag of exactly type Entity
                // gives no lookup.
                if (lColumnHeader != null && lColumnHeader.Tag != null && lColumnHeader.Tag.GetType().IsSubclassOf(typeof(Entity)) && pClvItem != null && pClvItem.Tag != null && pClvItem.Tag.GetType().IsSubclassOf(typeof(Entity)))
                {
                    // The column's entity is the X and the row's entity the Y in the matrix
                    // lookup.
                    lSoobValue = pSoobMatrix.FindSoobValueByXY((Entity)lColumnHeader.Tag, (Entity)pClvItem.Tag, pSoobValueDictionary);
                }

                if (lSoobValue != null)
                {
                    string lDescription = (lSoobValue.Description);

                    l_Cells[l_Index].Comments = lDescription;

                    pCellCountForExportStatusUpdate += 1;

                    // Progress is reported only after the first value and only while the count is
                    // within a positive total.
                    if (pCellCountForExportStatusUpdate > 1 && pColumnIndexOfEntityToExclude > 0 && pCellCountForExportStatusUpdate <= pColumnIndexOfEntityToExclude)
                    {
                        double l_UpdatePercentage = PercentOf(Convert.ToInt32(pCellCountForExportStatusUpdate), pColumnIndexOfEntityToExclude);
                        // No message is shown until PercentOf returns more than 1.
                        if (l_UpdatePercentage > 1)
                        {
                            string l_UpdateMessage = (string.Format(ReportStrings.RptSoobMatrix_ExportingMatrixPercentDone, l_UpdatePercentage));
                            OnStatusMessage(this, l_UpdateMessage);
                        }
                    }
                }

                // Widths are indexed by header position, matching the filtered header list, not
                // the list view's column index.
                l_Cells[l_Index].WidthPerc = pIntWidthArray[l_Index];
                l_Cells[l_Index].Value = pClvItem.SubItems[l_ColumnIndex].Text;
                l_Cells[l_Index].SetContentAlignment(lColumnHeader.ContentAlign);
                l_Cells[l_Index].Header = false;

            }
            return l_Cells;
		}
		#endregion

	}
}
