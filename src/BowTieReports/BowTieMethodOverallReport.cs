/*
 * Builds a spreadsheet workbook with one sheet per hazard, laid out as a layer-of-protection
 * table: threats with their preventive barriers lead to the top event, and the top event leads
 * through recovery barriers to consequences. GenerateReport asks a subscriber which hazards to
 * include, opens an XLHelper document, and calls WriteHazardSheet once per hazard before saving.
 * WriteHazardSheet writes a section title and header, then a summary row, then hands the same Cell
 * arrays to WriteThreatRows or WriteConsequenceRows. Those methods fill in values, write rows and
 * clear values, so a summary value shows up only on the first row that is written. When any future
 * LOPA numbers exist, every column from index 5 onward moves right by one, and each row is paired
 * with a second "future" row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tordaza.BowTieXP.Data ;
using Tordaza.BowTieXP.Data.Lopa ;
using Ralnono.XL ;
using Ralnono.Reporting ;
using SpreadsheetGear;

namespace BowTieReports {
	/// <summary>
	/// The workbook state lives in the XLHelper passed between methods, and the sheet name list is
	/// the only state kept from one hazard to the next. Column positions are fixed indexes shifted
	/// by n2, so a new column needs matching changes in both headers, SetAlignments and the row
	/// writers.
	/// </summary>
	public sealed class BowTieMethodOverallReport : BowTieReportSectionBase
	{
		/// <summary>
		/// The parameterless constructor chains to the public one with a case file from
		/// CreateEmptyCaseFile.
		/// </summary>
		private BowTieMethodOverallReport() :this(CreateEmptyCaseFile())
		{
		}

		/// <summary>
		/// Sheet names already given in the current run, used by WriteHazardSheet to tell apart
		/// hazards whose names map to the same valid sheet name; GenerateReport empties it at the
		/// start of each run.
		/// </summary>
		List<String> usedSheetNames = new List<String>() ;
		/// <summary>
		/// Light grey background for the column-header rows of both tables.
		/// </summary>
		private System.Drawing.Color headerBackColor = System.Drawing.Color.FromArgb(230, 230, 230)  ;
		/// <summary>
		/// Pale background that marks the cells of future rows so they stand apart from current
		/// values.
		/// </summary>
		private System.Drawing.Color futureBackColor = System.Drawing.Color.FromArgb(255,242,204)  ;

		/// <summary>
		/// Sets only the report icon; all workbook work waits until GenerateReport.
		/// </summary>
		public BowTieMethodOverallReport(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile) : base(caseFile) 
		{
			this.Icon = ReportIcons.LopaReport ;
		}

		/// <summary>
		/// Runs the whole report by delegating to GenerateReport.
		/// </summary>
		private void RunExport()
		{
			this.GenerateReport();
		}


		/// <summary>
		/// A single-element array whose one value combines both license flags with a bitwise OR.
		/// </summary>
		public override Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum[] RequiredLicenses
		{
			get
			{
				return new Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum[] 
				{
					Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum.BowTieXP | Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum.Lopa
				}  ;
			}
		}

		public override string Category
		{
			get
			{
				return ReportStrings.RptBowTieMethodOverall_LOPA ;
			}
		}

		/// <summary>
		/// Joins three text pieces into the description, the last being a warning string.
		/// </summary>
		public override string Description
		{
			get
			{
				return ReportStrings.RptBowTieMethodOverall_BowTieMethodOverallReportOpensInXL + 
					StringTable.GetResourceString(17936)+
					ReportStrings.RptBowTieMethodOverall_WarningPleaseNoteThatThisReportMightTake ;
			}
		}

		public override string Title
		{
			get
			{
				return ReportStrings.RptBowTieMethodOverall_BowTieMethodOverall ;
			}
		}


		public override string ReportName
		{
			get
			{
				return StringTable.GetResourceString(442711) ;
			}
		}


		/// <summary>
		/// Raised by GenerateReport so the host can supply a hazard selection or cancel the run.
		/// </summary>
		public event Tordaza.BowTieXP.Data.IReportRequestSelectionEventHandler SelectionRequested ;

		/// <summary>
		/// Raises the event only when a handler is attached; otherwise the request keeps the values
		/// it was built with.
		/// </summary>
		private void OnSelectionRequested(Tordaza.BowTieXP.Data.IReportRequestSelectionEventArgs e)
		{
			if(this.SelectionRequested != null)
			{
				this.SelectionRequested(this, e) ;
			}
		}

		/// <summary>
		/// The order of steps matters. The request is raised before any file is touched, so
		/// cancelling leaves no output. The workbook is opened before any sheet is written, and it
		/// is saved only after every hazard has its sheet.
		/// </summary>
		public override void GenerateReport()
		{
			
			// Clearing here means names from an earlier run do not push this run's sheets into the
			// numbered-name loop in WriteHazardSheet.
			usedSheetNames.Clear() ;
			Tordaza.BowTieXP.Data.BowTieCaseFile caseFile = this.CaseContext ;
			
			Tordaza.BowTieXP.Data.BowTieCaseFile fileData =  caseFile ;
			// Asks for Hazard objects; the selection is cast to Hazard below, so handlers must
			// return only hazards.
			Tordaza.BowTieXP.Data.IReportRequestSelectionEventArgs request = new Tordaza.BowTieXP.Data.IReportRequestSelectionEventArgs() ;  
			request.TypeToSelect = typeof(Tordaza.BowTieXP.Data.Hazard) ;
			
			OnSelectionRequested(request) ;
			
			// Cancelling ends the run with no workbook created and FinishReport never called.
			if(request.Cancel)
				return ;

			List<Tordaza.BowTieXP.Data.Hazard> lstHazards = new List<Tordaza.BowTieXP.Data.Hazard>();

			// A non-null selection is used as given, even when it is empty. That case produces a
			// saved workbook with no hazard sheets written.
			if(request.Selection != null)
			{
				lstHazards = request.Selection.Cast<Tordaza.BowTieXP.Data.Hazard>().ToList();
			}
			else
			{
				// With no selection, every hazard is taken, including those in nested groups, in
				// the order the container yields them.
				lstHazards = fileData.BowTieGroupContainer.AllRecursiveHazards.ToList();
			}

			XLHelper oXLHHelper = new XLHelper();
			// The file name is built before the document is opened, and the helper supplies the
			// extension.
			String lcLOutputFileName = GenerateOutputFileName() + oXLHHelper.FileExtension;

			oXLHHelper.FontFamily = StringTable.GetResourceString(91739) ;
			oXLHHelper.SetFontBaseProperties(10F);
			oXLHHelper.CaseFileName = this.CaseFileTitle;
			oXLHHelper.SubTitle = this.Title ;

			oXLHHelper.MarginLeft = 500;
			oXLHHelper.MarginRight = 500;

			// The document opens with a first sheet already active, which the first hazard fills
			// without calling NextSheet.
			IWorkbook oWB = oXLHHelper.OpenDocument(true) ;
			oXLHHelper.UseCellTextWrapping = false ;

			// The flag starts false so that only hazards after the first call NextSheet. For three
			// hazards the calls pass false, true, true, which gives three sheets.
			Boolean blnIsFirstSheet = false;
			foreach(Tordaza.BowTieXP.Data.Hazard laCurrentHazard in lstHazards)
			{
				// Every hazard gets its own sheet, even one with no threats or consequences,
				// because the empty cases still write summary rows.
				this.WriteHazardSheet(oXLHHelper, fileData, laCurrentHazard, blnIsFirstSheet);
				blnIsFirstSheet = true;
			}


			oXLHHelper.SaveDocument(lcLOutputFileName);
			FinishReport(lcLOutputFileName);
		}

		/// <summary>
		/// Fills the active sheet, or a new one when addSheet is true, in four phases: threat title
		/// and header, then threat rows, then two blank lines, then consequence title and header,
		/// then consequence rows. The two Cell arrays are reused across threats and consequences.
		/// Values left in them by one call show up in the next row unless they are cleared.
		/// </summary>
		private void WriteHazardSheet(Ralnono.XL.XLHelper xl, Tordaza.BowTieXP.Data.BowTieCaseFile fileData, Tordaza.BowTieXP.Data.Hazard hazard, Boolean addSheet)
		{
			// NextSheet has to come before the rename, because the name is given to whichever
			// sheet is active.
			if (addSheet)
				xl.NextSheet();


			string lcHazName = xl.GetValidSheetName(hazard.Text) ;

			Int32 n = 1;
			// On a clash the name is rebuilt from resource text, a counter and the hazard text.
			// The counter goes up on each try, so the second and third hazards with the same text
			// get counter 1 and counter 2. It is checked again until no used name matches.
			while (usedSheetNames.Contains(lcHazName))
			{
                lcHazName = xl.GetValidSheetName(StringTable.GetResourceString(291003) + n++.ToString() + StringTable.GetResourceString(9883) + hazard.Text);
			}

			// Recording the name before the rename keeps later hazards on this run from reusing
			// it.
			usedSheetNames.Add(lcHazName);
			xl.Workbook.ActiveWorksheet.Name = lcHazName;
			
			// There are fourteen base column widths. With future data a width of 10 is inserted at
			// index 5, giving fifteen columns. That new column holds the Current/Future label, and
			// everything after it moves right by one.
			List<int> lstHorSizes = new List<int>();
			lstHorSizes.AddRange(new List<int>() {35, 23, 15, 30, 20, 8, 15, 23, 25, 25, 26, 22, 8, 12}); 
			// n2 is 1 only when future numbers exist. For example, PFD sits in index 5 without
			// them and in index 6 with them.
			Boolean blnIsFutureLopaPopulated = LopaUtils.HasAnyFutureNumbersFilledIn(hazard);
			int n2 = blnIsFutureLopaPopulated? 1 : 0;
			if(blnIsFutureLopaPopulated)
				lstHorSizes.Insert(5, 10);

			int[] arrColumnsWidth = lstHorSizes.ToArray();


			//Phase 1
			//Write the header
			this.WriteSectionTitle(xl, fileData, arrColumnsWidth, ReportStrings.RptBowTieMethodOverall_ThreatMToHazardPTopEvent);
			// The header uses the same hasFuture flag as the widths, so header indexes and data
			// indexes stay aligned.
			this.WriteThreatHeader(xl, fileData, arrColumnsWidth, blnIsFutureLopaPopulated);

			//Phase 2
			//Body
			//+++ 2.1 Write in summary line for Hazard to Top Event
			Cell[] lrCurrentLopaCells = xl.GetNewCells(arrColumnsWidth);
			// Both arrays are made from the same widths. The future array is filled and written
			// only when blnIsFutureLopaPopulated is true.
			Cell.SetColors(lrCurrentLopaCells, System.Drawing.Color.Black, System.Drawing.Color.Transparent);
			Cell[] lrFutureLopaCells = xl.GetNewCells(arrColumnsWidth);
			Cell.SetColors(lrFutureLopaCells, System.Drawing.Color.Black, System.Drawing.Color.Transparent);
			
			// The hazard summary goes in columns 8+n2 to 13+n2 of the first row. This array is
			// passed to WriteThreatRows, so these values come out on the first threat's first row
			// and are cleared after it.
			lrCurrentLopaCells[8+ n2].Value = hazard.TopEvent;
			//Column 10
			Boolean blnHazardAcceptanceCriteria = hazard.LP_HazardAcceptanceCriteria > 0 ;
			// A criterion of zero or less counts as not set. In that case the target column stays
			// empty and no gap or Target Met value is written.
			Double lcHazardAcceptanceCriteria =  hazard.LP_HazardAcceptanceCriteria;
			if (blnHazardAcceptanceCriteria)
				lrCurrentLopaCells[10 + n2].Value = lcHazardAcceptanceCriteria;
			
			//Column 11
			Double ldHazardFrequency = hazard.LP_CurHazardFrequency;
			lrCurrentLopaCells[11 + n2].Value = FormatNumber(ldHazardFrequency);
			//Column 12: the gap is written only if the target criteria is not met
			Boolean blnHazardCriteriaMet = LopaUtils.IsLessOrEqual(ldHazardFrequency, lcHazardAcceptanceCriteria);
			// This is reset explicitly because the cell could otherwise carry an earlier value.
			lrCurrentLopaCells[12 + n2].Value = null;
			// The gap needs three things: the criterion is not met, a criterion is set, and the
			// frequency is non-zero. For example, a frequency of 0 with a criterion of 1E-5 gets
			// no gap.
			if ((! blnHazardCriteriaMet) && blnHazardAcceptanceCriteria && ldHazardFrequency != 0)
			{
				Double ldHazardGap = LopaUtils.Gap(lcHazardAcceptanceCriteria, ldHazardFrequency);
				lrCurrentLopaCells[12 + n2].Value = ldHazardGap;
			}
			
			//Column 13 is written only if a target criteria is set
			if (blnHazardAcceptanceCriteria)
			{
				// The result starts as the config's unknown value and color, which stay when the
				// frequency is zero. Otherwise it is YES/criteria-met, and that turns to
				// NO/not-met when the comparison fails.
				string lcHazardTargetMetValue = Tordaza.BowTieXP.Data.Lopa.LopaConfig.UnknownResultValue;
				System.Drawing.Color ldHazardResultColor = fileData.LopaConfig.UnKnownColor;
				if(ldHazardFrequency != 0)
				{
					lcHazardTargetMetValue = ReportStrings.RptBowTieMethodOverall_YES;
					ldHazardResultColor = fileData.LopaConfig.CriteriaMetColor;
					if(! blnHazardCriteriaMet)
					{
						lcHazardTargetMetValue = ReportStrings.RptBowTieMethodOverall_NO;
						ldHazardResultColor = fileData.LopaConfig.CriteriaNotMetColor;
					}
				}
				lrCurrentLopaCells[13 + n2].Value = lcHazardTargetMetValue;
				lrCurrentLopaCells[13 + n2].ForegroundColor = ldHazardResultColor;
			}

			//Future
			Double ldHazardFutureFrequency = 0;
			// Future frequency stays 0 without future data; the consequence summary reads it only
			// when the flag is set.
			if(blnIsFutureLopaPopulated)
			{
				//Highlight the future cells
				for (int i = 5; i < lrFutureLopaCells.Length; i++)
					lrFutureLopaCells[i].BackgroundColor = futureBackColor;

				// The future row compares against the same hazard criterion as the current row;
				// only the frequency differs.
				ldHazardFutureFrequency =  hazard.LP_FutHazardFrequency;
				lrFutureLopaCells[11 + n2].Value = FormatNumber(ldHazardFutureFrequency);
				// Like the current row, the Target Met cell is written only when a criterion is
				// set, and a zero future frequency gives the unknown result.
				Boolean blnHazardFutureCriteriaMet = LopaUtils.IsLessOrEqual(ldHazardFutureFrequency, lcHazardAcceptanceCriteria);
				lrFutureLopaCells[12 + n2].Value = null;
				if (blnHazardAcceptanceCriteria && (! blnHazardFutureCriteriaMet) && ldHazardFutureFrequency != 0)
				{
					Double ldHazardGap = LopaUtils.Gap(lcHazardAcceptanceCriteria, ldHazardFutureFrequency);
					lrFutureLopaCells[12 + n2].Value = ldHazardGap;
				}

				if (blnHazardAcceptanceCriteria)
				{
					string lcHazardTargetMetValue = Tordaza.BowTieXP.Data.Lopa.LopaConfig.UnknownResultValue;
					System.Drawing.Color ldHazardResultColor = fileData.LopaConfig.UnKnownColor;
					if(ldHazardFutureFrequency != 0)
					{
						lcHazardTargetMetValue = ReportStrings.RptBowTieMethodOverall_YES;
						ldHazardResultColor = fileData.LopaConfig.CriteriaMetColor;
						if(! blnHazardFutureCriteriaMet)
						{
							lcHazardTargetMetValue = ReportStrings.RptBowTieMethodOverall_NO;
							ldHazardResultColor = fileData.LopaConfig.CriteriaNotMetColor;
						}
					}
					lrFutureLopaCells[13 + n2].Value = lcHazardTargetMetValue;
					lrFutureLopaCells[13 + n2].ForegroundColor = ldHazardResultColor;
				}
			}

			//+++ 2.2 Write in detail lines for all the threats/BowTieControl
			int lnThreatCount = hazard.Threats.Where(threat => !threat.LP_ExcludeFromLopaCalc).Count();
			// Threats marked as excluded from the LOPA calculation are not counted. A hazard whose
			// threats are all excluded takes this branch and writes only the summary row(s).
			if(lnThreatCount == 0)
			{
				this.SetAlignments(lrCurrentLopaCells, blnIsFutureLopaPopulated);
				this.SetAlignments(lrFutureLopaCells, blnIsFutureLopaPopulated);

				// The bottom border goes on the last row written, which is the future row when one
				// exists. It covers columns 0 to 5+n2.
				Cell[] lrCellToUse = blnIsFutureLopaPopulated ? lrFutureLopaCells : lrCurrentLopaCells;
				for (int i = 0; i < 6 + n2; i++)
				{
					lrCellToUse[i].BorderBottom = true;
					lrCellToUse[i].BorderColor = System.Drawing.Color.Black;
				}
				
				if(blnIsFutureLopaPopulated)
				{
					//Highlight the future cells
					for (int i = 5; i < lrFutureLopaCells.Length; i++)
						lrFutureLopaCells[i].BackgroundColor = futureBackColor;

					// In the empty case WriteThreatRows never runs, so the Current/Future labels
					// in column 5 are set here.
					lrCurrentLopaCells[5].Value = ReportStrings.RptBowTieMethodOverall_Current;
					lrFutureLopaCells[5].Value = ReportStrings.RptBowTieMethodOverall_Future;

				}

				xl.WriteTableRow(lrCurrentLopaCells);
				if(blnIsFutureLopaPopulated)
					xl.WriteTableRow(lrFutureLopaCells);
			}
			else
			{
				// Excluded threats are skipped. Each included threat writes one row pair per
				// barrier into the same shared arrays.
				foreach (Tordaza.BowTieXP.Data.Threat laCurrentThreat in hazard.Threats)
				{
					Tordaza.BowTieXP.Data.Threat laCurrentThreat2 = laCurrentThreat;
					if (laCurrentThreat2.LP_ExcludeFromLopaCalc)
						continue;
					this.WriteThreatRows(xl, fileData, hazard, laCurrentThreat2, lrCurrentLopaCells, 
						lrFutureLopaCells, blnIsFutureLopaPopulated);
				}
			}

			// Two line feeds put a gap between the threat table and the consequence table.
			xl.Lf();
			xl.Lf();

			//Phase 3
			//Write the header table
			this.WriteSectionTitle(xl, fileData, arrColumnsWidth, ReportStrings.RptBowTieMethodOverall_HazardPTopEventToConsequenceM);
			// This header labels column 2 with an empty string and column 7+n2 not at all, because
			// those columns have no value on the consequence side.
			this.WriteConsequenceHeader(xl, fileData, arrColumnsWidth, blnIsFutureLopaPopulated);

			//Phase 4
			//Body
			//+++ 4.1 Write in summary line for Hazard+T to Consequences
			lrCurrentLopaCells = xl.GetNewCells(arrColumnsWidth);
			Cell.SetColors(lrCurrentLopaCells, System.Drawing.Color.Black, System.Drawing.Color.Transparent);
			// The consequence summary row carries the top event and the current hazard frequency
			// worked out above. The future row carries the future frequency only when there is
			// future data.
			lrCurrentLopaCells[0].Value = hazard.TopEvent;
			lrCurrentLopaCells[1].Value = FormatNumber(ldHazardFrequency);

			lrFutureLopaCells = xl.GetNewCells(arrColumnsWidth);
			Cell.SetColors(lrFutureLopaCells, System.Drawing.Color.Black, System.Drawing.Color.Transparent);
			// Fresh arrays are made here, so nothing styled or valued in the threat phase carries
			// into this table.
			if(blnIsFutureLopaPopulated)
			{
				lrFutureLopaCells[1].Value = FormatNumber(ldHazardFutureFrequency);
				lrFutureLopaCells[1].BackgroundColor = futureBackColor;

			}

			// A hazard with no consequences still writes the summary row, with a bottom border on
			// columns 3 to the end of the last row written.
			if (hazard.Consequences.Count == 0)
			{
				this.SetAlignments(lrCurrentLopaCells, blnIsFutureLopaPopulated);
				this.SetAlignments(lrFutureLopaCells, blnIsFutureLopaPopulated);

				Cell[] lrCellToUse = blnIsFutureLopaPopulated ? lrFutureLopaCells : lrCurrentLopaCells;
				// The border starts at column 3, leaving the top-event and frequency cells
				// unbordered.
				for (int i = 3; i < lrCellToUse.Length; i++)
				{
					lrCellToUse[i].BorderBottom = true;
					lrCellToUse[i].BorderColor = System.Drawing.Color.Black;
				}

				if(blnIsFutureLopaPopulated)
				{
					//Highlight the future cells
					for (int i = 5; i < lrFutureLopaCells.Length; i++)
						lrFutureLopaCells[i].BackgroundColor = futureBackColor;


					lrCurrentLopaCells[5].Value = ReportStrings.RptBowTieMethodOverall_Current;
					lrFutureLopaCells[5].Value = ReportStrings.RptBowTieMethodOverall_Future;
				}
					
				xl.WriteTableRow(lrCurrentLopaCells);
				if(blnIsFutureLopaPopulated)
					xl.WriteTableRow(lrFutureLopaCells);
			}
			else
			{
				// Every consequence, without regard to any exclusion flag, gets its rows written
				// from the shared arrays.
				foreach (Tordaza.BowTieXP.Data.Consequence consequence in hazard.Consequences)
				{
					this.WriteConsequenceRows(xl, fileData, hazard, consequence, lrCurrentLopaCells,
						lrFutureLopaCells, blnIsFutureLopaPopulated);
					
					//Now we clear the headers cell column in preparation for the BowTieControl cells
					//Current Hazard...
					lrCurrentLopaCells[0].Value = null;
					// Columns 0 and 1 are cleared after the first consequence, so the top event
					// and hazard frequency appear only on the first row of the table.
					lrCurrentLopaCells[0].BackgroundColor = System.Drawing.Color.Transparent;
					lrCurrentLopaCells[1].Value = null;
					lrCurrentLopaCells[1].BackgroundColor = System.Drawing.Color.Transparent;
					//Future Hazard
					lrFutureLopaCells[0].Value = null;
					lrFutureLopaCells[0].BackgroundColor = System.Drawing.Color.Transparent;
					lrFutureLopaCells[1].Value = null;
					lrFutureLopaCells[1].BackgroundColor = System.Drawing.Color.Transparent;
				}
			}
		}

		/// <summary>
		/// Writes a one-row, borderless yellow title with the term-converted text in the first
		/// cell.
		/// </summary>
		private void WriteSectionTitle(XLHelper xl, BowTieCaseFile fileData, int[] columnWidths, String title)
		{
			Cell[] lCells = xl.GetNewCells(columnWidths);
			Cell.SetBorders(lCells, false);
			Cell.SetColors(lCells, System.Drawing.Color.Black, System.Drawing.Color.Yellow);
			
			Cell.SetFont(lCells, xl.FontTableColumnHeader) ;
			string lcText = fileData.ToTerm(title);
			lCells[0].Value = lcText;

			xl.WriteTableRow(lCells) ;
		}

		/// <summary>
		/// Writes the grey header row for the threat table. Index 5 is left empty when there is
		/// future data, because that column holds the Current/Future labels. Index 9+n2 has no
		/// header.
		/// </summary>
		private void WriteThreatHeader(XLHelper xl, BowTieCaseFile fileData, int[] columnWidths, Boolean hasFuture)
		{
			
			Cell[] lCells = xl.GetNewCells(columnWidths);
			Cell.SetBorders(lCells, false);
			Cell.SetColors(lCells, System.Drawing.Color.Black, this.headerBackColor);
			
			Cell.SetFont(lCells, xl.FontTableColumnHeader);

			// The same shift rule as in WriteHazardSheet: every index from 5 upward moves by one
			// when future data exists.
			int n2 = hasFuture? 1 : 0;


			lCells[0].Value = fileData.ToTerm(StringTable.GetResourceString(20736));
			lCells[1].Value = fileData.ToTerm(ReportStrings.RptBowTieMethodOverall_InitialFrequency);
			lCells[2].Value = fileData.ToTerm(ReportStrings.RptBowTieMethodOverall_EnablingFactor);
			lCells[3].Value = fileData.ToTerm(ReportStrings.RptBowTieMethodOverall_ProactiveBowTieControlSIPL);
			lCells[4].Value = fileData.ToTerm(StringTable.GetResourceString(185096));
			lCells[5+n2].Value = fileData.ToTerm(ReportStrings.RptBowTieMethodOverall_PFD);
			lCells[6+n2].Value = fileData.ToTerm(ReportStrings.RptBowTieMethodOverall_PFDForAllIPLs);
			lCells[7+n2].Value = fileData.ToTerm(ReportStrings.RptBowTieMethodOverall_TopEventFrequency);
			lCells[8+n2].Value = fileData.ToTerm(ReportStrings.RptBowTieMethodOverall_HazardPTopEvent);
			lCells[10+n2].Value = fileData.ToTerm(ReportStrings.RptBowTieMethodOverall_TotalHazardPTopEventTargetFrequency);
			lCells[11+n2].Value = fileData.ToTerm(ReportStrings.RptBowTieMethodOverall_TotalHazardPTopEventFrequency);
			lCells[12+n2].Value = fileData.ToTerm(ReportStrings.RptBowTieMethodOverall_GAP);
			lCells[13+n2].Value = fileData.ToTerm(ReportStrings.RptBowTieMethodOverall_TargetMet);

			
			this.SetAlignments(lCells, hasFuture);

			xl.WriteTableRow(lCells);
		}

		/// <summary>
		/// Right-aligns the numeric columns and centers Target Met, shifting by n2 the same way the
		/// data does. Columns 0, 3, 4, 8+n2 and 9+n2 keep their default alignment, and in future
		/// mode so does the label column 5.
		/// </summary>
		private void SetAlignments(Cell[] currentCells, Boolean hasFuture)
		{
			
			int n2 = hasFuture? 1 : 0;


			//Initial Frequency
			currentCells[1].HorizontalAlign = HorizontalAlignment.Right;
			
			//Enabling Factor
			currentCells[2].HorizontalAlign = HorizontalAlignment.Right;
			
			//PFD
			currentCells[5+n2].HorizontalAlign = HorizontalAlignment.Right;
			
			//Total PFD for All IPLs
			currentCells[6+n2].HorizontalAlign = HorizontalAlignment.Right;
			
			//Top Event Frequency
			currentCells[7+n2].HorizontalAlign = HorizontalAlignment.Right;
			
			//Total Hazard(s) Top Event Target Frequency
			currentCells[10+n2].HorizontalAlign = HorizontalAlignment.Right;
			
			//Total Hazard(s) Top Event Frequency
			currentCells[11+n2].HorizontalAlign = HorizontalAlignment.Right;
			
			//Gap
			currentCells[12+n2].HorizontalAlign = HorizontalAlignment.Right;

			// Centered so the YES, NO or unknown text in the Target Met column lines up under its
			// header.
			currentCells[13+n2].HorizontalAlign = HorizontalAlignment.Center;
		}


		/// <summary>
		/// Like the threat header, but columns 0 and 1 label the top event and its frequency, and
		/// columns 8+n2 to 13+n2 label consequence values.
		/// </summary>
		private void WriteConsequenceHeader(XLHelper xl, BowTieCaseFile fileData, int[] columnWidths, Boolean hasFuture)
		{
			Cell[] lCells = xl.GetNewCells(columnWidths);
			Cell.SetBorders(lCells, false);
			Cell.SetColors(lCells, System.Drawing.Color.Black, this.headerBackColor);

			Cell.SetFont(lCells, xl.FontTableColumnHeader);
			
			int n2 = hasFuture? 1 : 0;
		

			lCells[0].Value = fileData.ToTerm(StringTable.GetResourceString(238901));
			lCells[1].Value = fileData.ToTerm(ReportStrings.RptBowTieMethodOverall_TotalHazardPTopEventFrequency);
			// Left empty because consequence rows put nothing in column 2.
			lCells[2].Value = "";
			lCells[3].Value = fileData.ToTerm(ReportStrings.RptBowTieMethodOverall_ReactiveBowTieControlSIPL);
			lCells[4].Value = fileData.ToTerm(StringTable.GetResourceString(185096));
			lCells[5+n2].Value = fileData.ToTerm(ReportStrings.RptBowTieMethodOverall_PFD);
			lCells[6+n2].Value = fileData.ToTerm(ReportStrings.RptBowTieMethodOverall_PFDForAllIPLs);
			
			// Index 7+n2 is left without a header here because consequence rows put nothing in
			// that column.
			lCells[8+n2].Value = fileData.ToTerm(StringTable.GetResourceString(3420));
			lCells[9+n2].Value = fileData.ToTerm(ReportStrings.RptBowTieMethodOverall_ConditionalModifier);
			lCells[10+n2].Value = fileData.ToTerm(ReportStrings.RptBowTieMethodOverall_ConsequenceSTargetFrequency);
			lCells[11+n2].Value = fileData.ToTerm(ReportStrings.RptBowTieMethodOverall_ConsequenceSFrequency);
			lCells[12+n2].Value = fileData.ToTerm(ReportStrings.RptBowTieMethodOverall_GAP);
			lCells[13+n2].Value = fileData.ToTerm(ReportStrings.RptBowTieMethodOverall_TargetMet);
			
			this.SetAlignments(lCells, hasFuture);
			
			xl.WriteTableRow(lCells);
		}

		/// <summary>
		/// Writes one row pair per barrier of the threat. Threat-level values appear only on the
		/// first pair, and each later pair clears every value before the barrier columns are filled
		/// in. When this is the first threat written, the hazard summary already in columns 8+n2 to
		/// 13+n2 comes out on that first row. That summary is then cleared so later threats do not
		/// repeat it.
		/// </summary>
		private void WriteThreatRows(XLHelper xl, BowTieCaseFile fileData, Hazard hazard, Threat threat, Cell[] currentCells, Cell[] futureCells, Boolean hasFuture)
		{
			int n2 = hasFuture? 1 : 0;
			// Borders are reset because the previous threat's last row left bottom borders on
			// these shared cells.
			Cell.SetBorders(currentCells, false);
			this.SetAlignments(currentCells, hasFuture);
			
			currentCells[0].Value= threat.Name;
			currentCells[1].Value = FormatNumber(LopaUtils.ThreatInitialFrequency(threat));
			currentCells[2].Value = FormatNumber(LopaUtils.ThreatEnablingFactor(threat));
			// The PFD over all barriers comes from the threat's own barrier list. The frequency is
			// taken as stored on the threat, not worked out here.
			currentCells[6+n2].Value = FormatNumber(LopaUtils.CalculateOverBarrierPfds(threat.BowTieControls));
			currentCells[7+n2].Value = FormatNumber(threat.LP_CurThreatFrequency);
			
			Cell.SetBorders(currentCells, false);
			this.SetAlignments(currentCells, hasFuture);

			//Write the future LOPA data
			if(hasFuture)
			{
				Cell.SetBorders(futureCells, false);
				this.SetAlignments(futureCells, hasFuture);

				// Only the first future row of a threat keeps these highlights. For barriers after
				// the first, every future background is cleared and only indexes 5 and 6 are
				// marked again.
				futureCells[1].BackgroundColor = futureBackColor;
				futureCells[1].Value = FormatNumber(LopaUtils.ThreatFutureInitialFrequency(threat));
				futureCells[2].Value = FormatNumber(LopaUtils.ThreatFutureEnablingFactor(threat));
				futureCells[6+n2].Value = FormatNumber(LopaUtils.CalculateOverBarrierFuturePfds(threat.BowTieControls));
				futureCells[6+n2].BackgroundColor = futureBackColor;
				futureCells[7+n2].Value = FormatNumber(threat.LP_FutThreatFrequency);
				futureCells[7+n2].BackgroundColor = futureBackColor;
			}

			// A threat with no barriers writes one row pair with empty barrier columns and a
			// bottom border under the last row. It then clears the summary columns itself and
			// returns early, because the per-barrier clearing below never runs.
			if (threat.BowTieControls.Count == 0)
			{
				currentCells[3].Value = null;
				currentCells[4].Value = null;
				currentCells[5+n2].Value = null;
				if(hasFuture)
				{
					futureCells[5+n2].Value = null;
					// In future mode the border goes on the future row, which is written second,
					// so the line falls under the whole pair.
					Cell.SetBordersBottom(futureCells, true);
					//Write the header line to differentiate between the current -vs- future
					currentCells[5].Value = ReportStrings.RptBowTieMethodOverall_Current;
					futureCells[5].Value = ReportStrings.RptBowTieMethodOverall_Future;
				}
				else
					Cell.SetBordersBottom(currentCells, true);

				xl.WriteTableRow(currentCells);
				if(hasFuture)
					xl.WriteTableRow(futureCells);
				// This clears columns 8+n2 to 13+n2, which is where the hazard summary sits. Later
				// threats then start with those columns empty.
				for (int j = 8 + n2; j <= 13 + n2; j++)
				{
					currentCells[j].Value = null;
					futureCells[j].Value = null;
					futureCells[j].BackgroundColor = System.Drawing.Color.Transparent;
				}
				return;
			}

			// The loop index drives two rules: the last barrier gets the bottom border, and every
			// barrier after the first wipes the threat-level values first.
			for (int i = 0; i < threat.BowTieControls.Count ; i++)
			{
				BowTieControl bowTieControl = threat.BowTieControls[i];
				// The border goes on the future row when there is one, because that is the last
				// row written for the barrier.
				Cell[] arrayToUse = hasFuture? futureCells : currentCells;
				
				// With three barriers, only i = 2 sets the border, on columns 0 to 7+n2. The
				// summary columns to the right stay unbordered.
				if(i == threat.BowTieControls.Count - 1)
				{
					for (int j = 0; j < 8 + n2; j++)
					{
						arrayToUse[j].BorderBottom = true;
						arrayToUse[j].BorderColor = System.Drawing.Color.Black;
					}
				}

				// Barrier rows after the first clear every value, including the threat name and
				// frequencies. A barrier row then shows only barrier data and the Current/Future
				// labels.
				if(i > 0)
				{
					foreach (Cell cell in currentCells)
						cell.Value = null;
					if(hasFuture)
					{
						foreach (Cell cell in futureCells)
						{
							cell.Value = null;
							cell.BackgroundColor = System.Drawing.Color.Transparent;
						}
						//Highlight the future cells
						futureCells[5].BackgroundColor = futureBackColor;
						// Index 6 is the future barrier PFD column (5+n2 with n2 = 1), so it stays
						// highlighted on every barrier row.
						futureCells[6].BackgroundColor = futureBackColor;
					}
				}

				if(hasFuture)
				{
					//Write the header line to differentiate between the current -vs- future
					currentCells[5].Value = ReportStrings.RptBowTieMethodOverall_Current;
					futureCells[5].Value = ReportStrings.RptBowTieMethodOverall_Future;
					// The labels are written again on every barrier row, because the clearing
					// above wipes them.
					futureCells[5+n2].Value = FormatNumber(LopaUtils.BarrierFuturePfd(bowTieControl));
				}

				currentCells[3].Value = bowTieControl.Name;
				// A barrier with no type gets an empty cell instead of a description.
				currentCells[4].Value = bowTieControl.Type.IsNullValue ? "" : bowTieControl.Type.Description;
				currentCells[5+n2].Value = FormatNumber(LopaUtils.BarrierPfd(bowTieControl));
				xl.WriteTableRow(currentCells);
				if(hasFuture)
					xl.WriteTableRow(futureCells);
					
				// The hazard summary columns are cleared after the first write, so the summary
				// shows only once even though the arrays are reused for later barriers and
				// threats.
				currentCells[8+n2].Value = null;
				currentCells[9+n2].Value = null;
				currentCells[10+n2].Value = null;
				currentCells[11+n2].Value = null;
				currentCells[12+n2].Value = null;
				currentCells[13+n2].Value = null;

				// The summary columns are also cleared in the future row, and their highlight
				// removed, so later rows leave them blank and unshaded.
				if(hasFuture)
				{
					futureCells[8+n2].Value = null;
					futureCells[8+n2].BackgroundColor = System.Drawing.Color.Transparent;
					futureCells[9+n2].Value = null;
					futureCells[9+n2].BackgroundColor = System.Drawing.Color.Transparent;
					futureCells[10+n2].Value = null;
					futureCells[10+n2].BackgroundColor = System.Drawing.Color.Transparent;
					futureCells[11+n2].Value = null;
					futureCells[11+n2].BackgroundColor = System.Drawing.Color.Transparent;
					futureCells[12+n2].Value = null;
					futureCells[12+n2].BackgroundColor = System.Drawing.Color.Transparent;
					futureCells[13+n2].Value = null;
					futureCells[13+n2].BackgroundColor = System.Drawing.Color.Transparent;
				}
			}
		}

		/// <summary>
		/// Writes one row pair per barrier of the consequence. The first pair carries the
		/// consequence name, the modifier, the target, the frequency, the gap and Target Met. Later
		/// pairs clear everything and show only barrier data. When this is the first consequence
		/// written, columns 0 and 1 still hold the top-event summary from WriteHazardSheet, so it
		/// comes out on that first row.
		/// </summary>
		private void WriteConsequenceRows(XLHelper xl, BowTieCaseFile fileData, Hazard hazard, Consequence consequence, 
			Cell[] currentCells, Cell[] futureCells, Boolean hasFuture)
		{
			int n2 = hasFuture? 1 : 0;
			
			Cell.SetBorders(currentCells, false);
			this.SetAlignments(currentCells, hasFuture);

			// The PFD over all the consequence's barriers; each barrier's own PFD goes in column
			// 5+n2 of its row.
			currentCells[6+n2].Value = FormatNumber(LopaUtils.CalculateOverBarrierPfds(consequence.BowTieControls));
			currentCells[8+n2].Value = consequence.Name;
			currentCells[9+n2].Value = LopaUtils.ConsequenceConditionalModifier(consequence);
			//Effective Consequence Acceptance Criteria
			Double ldEffConseqAcceptanceCriteria = LopaUtils.EffectiveConsequenceAcceptanceCriteria(consequence);
			currentCells[10+n2].Value = FormatNumber(ldEffConseqAcceptanceCriteria);
			//Current Consequence Freq
			Double ldCurConseqFreq = consequence.LP_CurConsequenceFrequency;
			currentCells[11+n2].Value = FormatNumber(ldCurConseqFreq);
			// The target here is the effective consequence criterion, compared without any
			// greater-than-zero check. A gap is written whenever the frequency is non-zero and the
			// comparison fails.
			Boolean blnConseqCriteriaMet = LopaUtils.IsLessOrEqual(ldCurConseqFreq, ldEffConseqAcceptanceCriteria);
			currentCells[12+n2].Value = null;
			if (!blnConseqCriteriaMet && ldCurConseqFreq != 0)
			{
				Double ldConseqGap = LopaUtils.Gap(ldEffConseqAcceptanceCriteria, ldCurConseqFreq);
				currentCells[12+n2].Value = ldConseqGap;
			}

			// Target Met is always written for consequences. Unknown is shown for a zero
			// frequency, otherwise YES or NO.
			string lcTargetMetValue = Tordaza.BowTieXP.Data.Lopa.LopaConfig.UnknownResultValue;
			System.Drawing.Color ldManuallyEnteredColor = fileData.LopaConfig.UnKnownColor;
			if(ldCurConseqFreq != 0)
			{
				lcTargetMetValue = ReportStrings.RptBowTieMethodOverall_YES;
				ldManuallyEnteredColor = fileData.LopaConfig.CriteriaMetColor;
				if(! blnConseqCriteriaMet)
				{
					lcTargetMetValue = ReportStrings.RptBowTieMethodOverall_NO;
					ldManuallyEnteredColor = fileData.LopaConfig.CriteriaNotMetColor;
				}
			}
			currentCells[13+n2].Value = lcTargetMetValue;
			currentCells[13+n2].ForegroundColor = ldManuallyEnteredColor;

			// The future row uses the same effective criterion as the current row, with its own
			// frequency and conditional modifier. It reaches the same YES, NO or unknown result by
			// the same steps.
			if(hasFuture)
			{
				Cell.SetBorders(futureCells, false);
				this.SetAlignments(futureCells, hasFuture);

				//Highlight the future cells
				for (int i = 5; i < futureCells.Length; i++)
					futureCells[i].BackgroundColor = futureBackColor;

				//Future Data - Write in the future LOPA data
				futureCells[6+n2].Value = FormatNumber(LopaUtils.CalculateOverBarrierFuturePfds(consequence.BowTieControls));
				// The future row writes no consequence name or target; those show only on the
				// current row.
				futureCells[9+n2].Value = LopaUtils.FutureConsequenceConditionalModifier(consequence);
				//Future Consequence Freq
				Double ldFutConseqFreq = consequence.LP_FutConsequenceFrequency;
				futureCells[11+n2].Value = FormatNumber(ldFutConseqFreq);
				Boolean blnFutureConseqCriteriaMet = LopaUtils.IsLessOrEqual(ldFutConseqFreq, ldEffConseqAcceptanceCriteria);
				futureCells[12+n2].Value = null;
				if ((!blnFutureConseqCriteriaMet) && ldFutConseqFreq != 0)
				{
					Double ldConseqGap = LopaUtils.Gap(ldEffConseqAcceptanceCriteria, ldFutConseqFreq);
					futureCells[12+n2].Value = ldConseqGap;
				}
				string lcFutureTargetMetValue = Tordaza.BowTieXP.Data.Lopa.LopaConfig.UnknownResultValue;
				System.Drawing.Color ldFutureManuallyEnteredColor = fileData.LopaConfig.UnKnownColor;
				if(ldFutConseqFreq != 0)
				{
					lcFutureTargetMetValue = ReportStrings.RptBowTieMethodOverall_YES;
					ldFutureManuallyEnteredColor = fileData.LopaConfig.CriteriaMetColor;
					if(!blnFutureConseqCriteriaMet)
					{
						lcFutureTargetMetValue = ReportStrings.RptBowTieMethodOverall_NO;
						ldFutureManuallyEnteredColor = fileData.LopaConfig.CriteriaNotMetColor;
					}
				}
				futureCells[13+n2].Value = lcFutureTargetMetValue;
				futureCells[13+n2].ForegroundColor = ldFutureManuallyEnteredColor;

				//Write the header line to differentiate between the current -vs- future
				currentCells[5].Value = ReportStrings.RptBowTieMethodOverall_Current;
				futureCells[5].Value = ReportStrings.RptBowTieMethodOverall_Future;
			}

			// With no barriers, the single row pair has empty barrier columns and a bottom border
			// on columns 3 onward. The method returns at once.
			if (consequence.BowTieControls.Count == 0)
			{
				currentCells[3].Value = null;
				currentCells[4].Value = null;
				currentCells[5+n2].Value = null;
				if(hasFuture)
					futureCells[5+n2].Value = null;
				//Underline the last row
				Cell[] arrayToUse = hasFuture? futureCells : currentCells;
				
				// Starting the border at column 3 keeps the top-event and frequency columns open,
				// so consecutive consequences read as one block under the summary.
				for (int j = 3; j < arrayToUse.Length; j++)
				{
					arrayToUse[j].BorderBottom = true;
					arrayToUse[j].BorderColor = System.Drawing.Color.Black;
				}
				
				xl.WriteTableRow(currentCells);
				if(hasFuture)
					xl.WriteTableRow(futureCells);
				return;
			}
			
			// One row pair is written per barrier, in list order.
			for (int i = 0; i < consequence.BowTieControls.Count ; i++)
			{
				// Borders are reset on every row, so only the row chosen as last below carries the
				// bottom border.
				Cell.SetBorders(currentCells, false);
				Cell.SetBorders(futureCells, false);

				BowTieControl bowTieControl = consequence.BowTieControls[i];

				// From the second barrier onward, every value and future highlight is cleared, so
				// consequence-level data appears only on the first pair.
				if(i > 0)
				{
					foreach (Cell cell in currentCells)
						cell.Value = null;
					if(hasFuture)
					{
						foreach (Cell cell in futureCells)
						{
							cell.Value = null;
							cell.BackgroundColor = System.Drawing.Color.Transparent;
						}
					}
				}

				// For the last barrier, the row written last gets a bottom border from column 3 to
				// the end, which closes that consequence's block.
				if(i == consequence.BowTieControls.Count - 1)
				{
					Cell[] arrayToUse = hasFuture? futureCells : currentCells;
					for (int j = 3; j < arrayToUse.Length; j++)
					{
						arrayToUse[j].BorderBottom = true;
						arrayToUse[j].BorderColor = System.Drawing.Color.Black;
					}
				}
				//Current Data
				if(hasFuture)
				{
					//Write the header line to differentiate between the current -vs- future
					currentCells[5].Value = ReportStrings.RptBowTieMethodOverall_Current;
					futureCells[5].Value = ReportStrings.RptBowTieMethodOverall_Future;
					futureCells[5].BackgroundColor = futureBackColor;
					//Write in the Cumulative PFD
					futureCells[5+n2].Value = FormatNumber(LopaUtils.BarrierFuturePfd(bowTieControl));
					futureCells[5+n2].BackgroundColor = futureBackColor;
				}

				// These are the current barrier's name, type and PFD. The future PFD for the same
				// barrier was already put in the future row above.
				currentCells[3].Value = bowTieControl.Name;
				currentCells[4].Value = bowTieControl.Type.IsNullValue ? "" : bowTieControl.Type.Description;
				currentCells[5+n2].Value = FormatNumber(LopaUtils.BarrierPfd(bowTieControl));
				
				// The current row goes out first and the future row right after, so each barrier
				// reads as a Current/Future pair.
				xl.WriteTableRow(currentCells);
				if(hasFuture)
					xl.WriteTableRow(futureCells);
			}
		}
	}
}
