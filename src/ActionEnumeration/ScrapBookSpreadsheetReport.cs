using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Web;

using Ralnono;
using Ralnono.Reporting;
using Ralnono.XL;

using Tordaza.Windows.Forms;
using Tordaza.BowTieXP.Data;


namespace ActionEnumeration
{
	public sealed class ScrapBookSpreadsheetReport : BowTieReportSectionBase
	{
		/// <summary>
		/// Uses the case file that is active when the report is created.
		/// </summary>
		private ScrapBookSpreadsheetReport()
			: this(BowTieReportSectionBase.CreateEmptyCaseFile())
		{
		}

		#region
		/// <summary>
		/// Contains a template filename that is also returned as the title of the report
		/// </summary>
		private readonly string templateFileName = "";
		#endregion

		#region
		private Tordaza.Windows.Forms.ClvListView sourceListView = null;
		#endregion

		/// <summary>
		/// Constructor with specific detail 
		/// </summary>
		/// <param name="caseFile">Target caseFile</param>
		public ScrapBookSpreadsheetReport(BowTieCaseFile caseFile) : base(caseFile)
		{
			this.InList = false;
			this.Icon = ReportIcons.ScrapBookIcon;
        }

		/// <summary>
		/// Constructor initialising Title
		/// </summary>
		/// <param name="caseFile">Target CaseFile</param>
		/// <param name="xslTemplateFilename">Template filename, also used as the title</param>
		public ScrapBookSpreadsheetReport(BowTieCaseFile caseFile, string xslTemplateFilename ) : this(caseFile)
		{
			// A null template name is stored as an empty string, so ReportTitle never returns
			// null.
			this.templateFileName = xslTemplateFilename == null ? "" : xslTemplateFilename;
		}  //constructor -------------

		#region Abstract methods and properties from BowTieDocumentTemplate
		private void RunReport()
		{
			this.GenerateReport();
		}

		/// <summary>
		/// Gets an identifying string for a specific PrintDocument class, eg "Event and CAF Form". This string 
		/// is then displayed and can be used by users when the print manager is consulted to learn about available
		/// documents
		/// </summary>
		public override string Title
		{
			get { return this.templateFileName; }
		} //Title

		/// <summary>
		/// Specifies the category of a specific <i>BowTieDocumentTemplate</i>
		/// </summary>
		public override string Category 
		{ 
			get { return ""; }
		}

		/// <summary>
		/// Gets the string describing the File Name of the report
		/// </summary>
		public override string Description
		{
			get { return ""; }
		}

		/// <summary>
		/// Gets the licenses under which the service is available, Free or Pro.  Returning just the <i>LicenseEnum.Pro</i> 
		/// would mark the service as only available to Pro users
		/// </summary>
		public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
		{
			get { return new BowTieCaseFile.LicenseEnum[1]; }
		} //AvailableInLicensedVersions

		public override string ReportName
		{
			get { return StringTable.GetResourceString(411152); }
		}

		/// <summary>
		/// Gets or sets the ClvListView used by this FormDocument
		/// </summary>
		public Tordaza.Windows.Forms.ClvListView SourceListView 
		{
			get { return this.sourceListView; }
			set { this.sourceListView = value; }
		}

		public override void GenerateReport()
		{
			this.ExportListView();
		} //print() ------------
		#endregion

		public bool AddEntityScrapBookColumns
		{
			get { return this.addEntityScrapBookColumns; }
			set { this.addEntityScrapBookColumns = value; }
		}
		
		/// <summary>
		/// Hidden from the debugger's variable windows.
		/// </summary>
		[DebuggerBrowsable( DebuggerBrowsableState.Never )]
		private bool addEntityScrapBookColumns = false;

		#region PrintFormDataGrid
        /// <summary>
        /// Exports the rows of the ClvListView to a spreadsheet and opens it
        /// </summary>
        private void ExportListView()
        {
			//Set the column widths etc for the printed ClvListView.  Assume that multiline is false for
			//all of the columns
			if (this.sourceListView == null)
			{
				// Without a source list view there is nothing to export, so no file is created or
				// opened.
				return;
			} 

			//Create XLExport class
			Ralnono.XL.XLHelper xh = new Ralnono.XL.XLHelper();

            //Get the file name
			string fileName = BowTieReportSectionBase.GenerateOutputFileName() + xh.FileExtension;

			//Turn off cell text wrapping
			xh.UseCellTextWrapping = false;

			//Factor by which to expand columns
			xh.NudgeCellWidthFactor = 1.5;

			//Open the document
			xh.OpenDocument(true);

			//Create the table structure
			int[] visibleColumns = new int[0];
			System.Collections.ArrayList LookupTables = new System.Collections.ArrayList(); 
			// CreateHeaderCells fills visibleColumns. The same index array and lookup list are
			// passed to every row, so row cells line up with the header cells.
			Ralnono.Reporting.Cell[] headerCells = this.CreateHeaderCells(this.sourceListView, out visibleColumns, LookupTables, this.AddEntityScrapBookColumns);

			//Write the headers
            if (visibleColumns.Length != 0)
            {
				// The header row is skipped when no column is visible, but item rows are still
				// written.
				xh.WriteTableRow(headerCells);
            }

			//Write the rows
			foreach (ClvItem item in this.sourceListView.Items)
			{
				// Top-level items start at indent 0 and are grouped the same way as their
				// children.
				this.WriteItemRows(xh, item, this.sourceListView, visibleColumns, 0, LookupTables, true, this.AddEntityScrapBookColumns);
            }

			//All done, so save and open the file
			xh.SaveDocument(fileName);
			// The spreadsheet is saved under a temporary name and then opened.
			BowTieReportSectionBase.FinishReport(fileName);
        }

		/// <summary>
		/// Recursive helper function to write rows to the XLExport Worksheet
		/// </summary>
		/// <param name="xh">Target XLExport</param>
		/// <param name="item">Current target ClvListView item</param>
		/// <param name="clv">Target ClvListView</param>
		/// <param name="columnIndices">Indices of the visible columns</param>
		/// <param name="indent">Current indent value</param>
		/// <param name="lookups">Lookup table</param>
		/// <param name="ExpandItems">Whether to group the child rows</param>
		/// <param name="AddCaseFileLevelCells">Whether to prefix the columns with Case File Level columns</param>
		private void WriteItemRows(XLHelper xh, ClvItem item, ClvListView clv, int[] columnIndices, int indent, ArrayList lookups, bool ExpandItems, bool AddCaseFileLevelCells)
        {
			// Only items whose IsFiltered is true are written. Returning here also skips every
			// child of the item, whatever their own flag.
			if (!item.IsFiltered)
			{
				return; 
			}

			//Create a new row
			Ralnono.Reporting.Cell[] rowCells = this.CreateItemCells(item, clv, columnIndices, lookups, AddCaseFileLevelCells);

			//Handle indents
			if (indent > 0)
			{
				// Each nesting level adds resource string 1088 once to the front of the first
				// cell. For example, a grandchild row (indent 2) gets it twice before its value.
				string val = rowCells[0].GetValueAsString();
				for (int i = 0; i < indent; i++)
				{
					val = StringTable.GetResourceString(1088) + val;
				}
				rowCells[0].Value = val;
			}

			//Write cell value
			rowCells[0].Value = rowCells[0].GetValueAsString();
			// The item's row is written before its group begins, so only the child rows written
			// after it fall inside that group.
			xh.WriteTableRow(rowCells);

			//Grouping
			if (ExpandItems) xh.BeginGroup();

			//Recurse through child nodes
			foreach (ClvItem childItem in item.Items)
			{
				// Children always pass true for grouping, so every level opens a group, even an
				// item with no children. The group closes expanded or collapsed to match
				// item.Expanded.
				this.WriteItemRows(xh, childItem, clv, columnIndices, indent + 1, lookups, true, AddCaseFileLevelCells);
			}

			//End the Group
			if (ExpandItems) xh.EndGroup(item.Expanded);
		}
		#endregion
	}
}
