/*
 * Builds a spreadsheet register of the bow tie controls in a case file, with one summary row per
 * distinct control and nested rows for each place it is used and for its activities.
 * GenerateReport walks bow tie groups, their hazards (filtered by SelectedHazards), and each
 * hazard's threats and consequences. AddControls and AddControl collect every control, including
 * those under escalation factors, into a key list and a key-to-controls table. FillHeader writes
 * the column titles first, then FillContents sorts the keys and writes grouped rows through
 * WriteRow and FillActivityRow. Every row is built from columnWidth, so all rows share the same 18
 * columns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Data = Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
	/// <summary>
	/// Reports the register of controls with their activities
	/// </summary>
	public sealed class ControlRegisterReport : BowTieReportSectionBase, Data.IHasTreeViewFilterTopLevelCriteria
	{
		/// <summary>
		/// Null means no hazard filter, so every hazard in every group is reported.
		/// </summary>
		private List<Data.Hazard> mSelectedHazards;
		private ControlRegisterReport():this(BowTieReportSectionBase.CreateEmptyCaseFile()) { }

		/// <summary>
		/// One width per column, 18 in all, matching cell indices 0 to 17 used by every row writer.
		/// They are read as percentages because GenerateReport sets UseCellWidthPercentages.
		/// </summary>
		readonly int[] columnWidth = new int[] {100, 25, 25, 25, 25,  25,25, 25,  25, 25,  25,100,25,35,  25,25, 25, 25};
		public ControlRegisterReport(Data.BowTieCaseFile CaseFile):base(CaseFile)
		{
			this.Icon = ReportIcons.BowTie_Icon_16;
		}

		private void RegenerateReport()
		{
			GenerateReport();
		}

		public override string Title
		{
			get
			{
				return ReportStrings.RptControlRegisterWithActivities_BowTieControlMRegisterWithActivityM;
			}
		}

		public override string Category
		{
			get
			{
				return @"Shows the Register of Bow Tie Controls included in the Bow Tie";
			}
		}

		public override string Description
		{
			get
			{
				return ReportStrings.RptControlRegister_Description;
			}
		}

		public override Data.BowTieCaseFile.LicenseEnum[] RequiredLicenses
		{
			get
			{
				return new Data.BowTieCaseFile.LicenseEnum[] { Data.BowTieCaseFile.LicenseEnum.BowTieXP };
			}
		}

		public override string ReportName
		{
			get
			{
				return "Beta, feedback is appreciated";
			}
		}

		/// <summary>
		/// Builds a new filter on each get, requiring the bow tie group container and management
		/// system container types.
		/// </summary>
		public Data.TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit {
			get {
				Data.TreeViewFilterTopLevelCrit tvwFilter = new Data.TreeViewFilterTopLevelCrit();
				tvwFilter.Required = new Type[] {
					typeof(Data.BowTieGroupContainer),
					typeof(Data.ManagementSystemContainer)
				};
				return tvwFilter;
			}
		}

		public override void GenerateReport()
		{
		  GenerateReport(CaseContext, this.CaseFileTitle);
		}

		public List<Data.Hazard> SelectedHazards {
			get { return this.mSelectedHazards; }
			set { this.mSelectedHazards = value; }
		}

		private void GenerateReport(Data.BowTieCaseFile CaseFile, string XlTitle)
		{
			// A null case file writes no file and calls nothing else.
			if (CaseFile == null) return;
			Ralnono.XL.XLHelper xlr = new Ralnono.XL.XLHelper();

			// The output name comes from the base class, with the spreadsheet helper's own
			// extension appended. The same name is used for SaveDocument and FinishReport.
			string xlfile = BowTieReportSectionBase.GenerateOutputFileName() + xlr.FileExtension;
			xlr.FontFamily = "Arial";
			xlr.SetFontBaseProperties(8);
			xlr.CaseFileName = XlTitle;
			xlr.SubTitle = this.Title;

			SpreadsheetGear.IWorkbook wk = xlr.OpenDocument(true);

			xlr.UseCellWidthPercentages = true;
			xlr.UseCellTextWrapping = true;

			//control, key
			ArrayList ctrlKeyOrder = new ArrayList();
			//key, controls
			Hashtable ctrlKeyOrderCtrl = new Hashtable();    //string, bowtie controls

			// Written before the contents so the header is the first table row.
			this.FillHeader(CaseFile, xlr);

			foreach (Data.BowTieGroup cBowTieGroup in CaseFile.BowTieGroupContainer.BowTieGroups) {
				Data.BowTieGroup grp = cBowTieGroup;
				foreach (Data.Hazard haz in grp.Hazards) {
				 if ((this.SelectedHazards != null) && (!this.SelectedHazards.Contains(haz))) {
				  continue;
				 }
				 foreach (Data.Threat t in haz.Threats) {
						AddControls(t.BowTieControls, ctrlKeyOrder, ctrlKeyOrderCtrl);
					}
					foreach (Data.Consequence t in haz.Consequences) {
						AddControls(t.BowTieControls, ctrlKeyOrder, ctrlKeyOrderCtrl);
					}
				}
			}

			this.FillContents(CaseFile, xlr, ctrlKeyOrder, ctrlKeyOrderCtrl);

			// Returns to the top and clears any open grouping before saving.
			xlr.MoveToTop();
			xlr.ClearGroupingStack();
			xlr.SaveDocument(xlfile);
			BowTieReportSectionBase.FinishReport(xlfile);
		}

		/// <summary>
		/// BowTie Control lists or EscalationFactor lists have BowTieControls
		/// </summary>
		private void AddControls(Data.IBowTieList els, ArrayList ctrlKeyOrder, Hashtable ctrlKeyOrderCtrl)
		{
			// Depth first: each control is added before the controls of its escalation factors.
			// Those controls may have escalation factors of their own, which recurse again.
			foreach(Data.BowTieControl ge in els) {
			 AddControl(ge, ctrlKeyOrder, ctrlKeyOrderCtrl);
			 foreach (Data.EscalationFactor ef in ge.EscalationFactors) {
			  AddControls(ef.BowTieControls, ctrlKeyOrder, ctrlKeyOrderCtrl);
			 }
			}
		}

		/// <summary>
		/// BowTie Control lists have BowTieControls
		/// </summary>
		private void AddControl(Data.BowTieControl ge, ArrayList ctrlKeyOrder, Hashtable ctrlKeyOrderCtrl)
		{
			//note: using register key to not separate identical controls used in different threats and consequences
			string key = ge.GetRegisterKey();
			ArrayList lst;
			// Controls with the same register key share one list. For example, one control key
			// used on two threats gives a list of 2 and a count of 2 in the summary row.
			if (ctrlKeyOrder.Contains(key)) {
				lst = (ArrayList)ctrlKeyOrderCtrl[key];
			} else {
				lst = new ArrayList();
				int i = ctrlKeyOrder.Add(key);
				ctrlKeyOrderCtrl.Add(key, lst);
			}
			lst.Add(ge);
		}
		
		private void FillContents(Data.BowTieCaseFile CaseFile, Ralnono.XL.XLHelper xlr, ArrayList ctrlKeyOrder, Hashtable ctrlKeyOrderCtrl)
		{
			// Keys are sorted with the default comparer, so summary rows appear in register-key
			// order rather than discovery order.
			ctrlKeyOrder.Sort();

			// One cell array is reused for every summary row. Each loop pass overwrites columns 0
			// and 1.
			Ralnono.Reporting.Cell[] cells = xlr.GetNewCells(columnWidth);
			cells[1].Font = xlr.FontTableColumnHeader;
			cells[0].Font = xlr.FontTableColumnHeader;
			Ralnono.Reporting.Cell.SetBorders(cells, true);
			Ralnono.Reporting.Cell.SetColors(cells, Color.DarkBlue, SystemColors.Info);
			//control cntr
			foreach (string key in ctrlKeyOrder) {
				ArrayList ctrls = (ArrayList)ctrlKeyOrderCtrl[key];
				// ArrayList.Sort throws if the controls cannot be compared with the default
				// comparer.
				ctrls.Sort();

				int cnt = ctrls.Count;

				// A key's list is created only when a control is added, so index 0 always exists.
				// Its text, after sorting, names the whole group.
				cells[0].Value = ((Data.Entity)ctrls[0]).Text;
				cells[1].Value = "";
				// The count is shown only for controls used more than once and is formatted as
				// text. Single-use controls get an empty cell.
				if (cnt > 1) {
					cells[1].XLNumberFormat = "@";
					cells[1].Value = cnt;
				}

				// The outer group opens before the summary row and closes after all its usage
				// rows, so each usage collapses under its control.
				xlr.BeginGroup();
				xlr.WriteTableRow(cells);

				List<ControlSortKey> regs = new List<ControlSortKey>();
				foreach (Data.BowTieControl c in ctrls) {
				 Data.Entity[] ets = GetBackLinkEntities(c);
				 // The texts of the control's back-linked entities are joined into one
				 // description. It becomes both the usage row's first cell and its sort key.
				 string ctrlDesc = BowTieReportSectionBase.ConcatenatedTextsWithTokens(ets, true, false, BowTieResources.BowTieManagementRiskControlMultiple);
				 ControlSortKey comb = new ControlSortKey(c, ctrlDesc);
					regs.Add(comb);										
				}
				
				// Usage rows are ordered by that description string through
				// ControlSortKey.CompareTo.
				regs.Sort();
				foreach (ControlSortKey rc in regs) {
					xlr.BeginGroup();
					this.WriteRow(CaseFile, xlr, rc.Control, rc.SortKey);
					xlr.EndGroup(true);
				}
				xlr.EndGroup(true);
			}
		}

		private void FillHeader(Data.BowTieCaseFile caseFile, Ralnono.XL.XLHelper xlr)
		{
			// Type descriptions supply the case file's own names for the control, group and
			// hazard, used as column titles.
			Data.TypeDescription mdDescr = caseFile.GetTypeDescriptionObject(typeof(Data.BowTieControl));
			Data.TypeDescription hgDescr = caseFile.GetTypeDescriptionObject(typeof(Data.BowTieGroup));
			Data.TypeDescription hzDescr = caseFile.GetTypeDescriptionObject(typeof(Data.Hazard));
			Data.TypeDescription tDescr = caseFile.GetTypeDescriptionObject(typeof(Data.Threat));
			Data.TypeDescription cDescr = caseFile.GetTypeDescriptionObject(typeof(Data.Consequence));
			Ralnono.Reporting.Cell[] cells = xlr.GetNewCells(columnWidth);
			Ralnono.Reporting.Cell.SetFont(cells, xlr.FontHeader5);
			Ralnono.Reporting.Cell.SetColors(cells, Color.Black, Color.LightGray);
			Ralnono.Reporting.Cell.SetBorders(cells, true);
			cells[0].Value = mdDescr.ActiveDescription;
			cells[1].Value = ReportStrings.RptControlRegister_NrOfTimesOccurring;
			cells[2].Value = mdDescr.GetPropertyDescription("Code");
			cells[3].Value = mdDescr.GetPropertyDescription("Name");
			

			cells[4].Value = mdDescr.GetPropertyDescription("DetailedType");
			cells[5].Value = mdDescr.GetPropertyDescription("Category");
			cells[6].Value = mdDescr.GetPropertyDescription("Effectiveness");
			cells[7].Value = mdDescr.GetPropertyDescription("Criticality");
			cells[8].Value = mdDescr.GetPropertyDescription("Accountable");
			cells[9].Value = mdDescr.GetPropertyDescription("BrfCode");				
			cells[10].Value = mdDescr.GetPropertyDescription("AcceptanceCriteriaMet");	
			cells[11].Value = mdDescr.GetPropertyDescription("Description");
			cells[12].Value = caseFile.ToTerm("Activities");
			cells[13].Value = caseFile.ToTerm("Risk");			
			cells[14].Value = caseFile.ToTerm("BrfS");
			cells[15].Value = caseFile.ToTerm(ReportStrings.RptControlRegister_ParentThreatOrConsequence); 
			cells[16].Value = hgDescr.ActiveDescription;
			cells[17].Value = hzDescr.ActiveDescription;			
			Ralnono.Reporting.Cell.SetVerticalAlign(cells, Ralnono.Reporting.VerticalAlignment.Bottom);
			Ralnono.Reporting.Cell.SetBorders(cells, true);
			xlr.WriteTableRow(cells);
		}

		private void WriteRow(Data.BowTieCaseFile CaseFile, Ralnono.XL.XLHelper xlr, Tordaza.BowTieXP.Data.BowTieControl mgmt, string controlDesc)
		{
			Ralnono.Reporting.Cell[] cells = xlr.GetNewCells(columnWidth);
			Ralnono.Reporting.Cell.SetBorders(cells, true);
			Ralnono.Reporting.Cell.SetColors(cells, Color.Black, Color.White);
			// The usage row shows the back-link description with a "= " prefix in the control
			// column. Column 1 stays empty because the count lives on the summary row.
			cells[0].Value = "= "+controlDesc;

			//nr of times occuring:
			cells[1].Value = "";
			cells[2].Value = mgmt.Code;
			cells[3].Value = mgmt.Name;
			// Each lookup value is written only when it is set. Otherwise the cell is left as
			// created.
			if (!mgmt.Type.IsNullValue) {
				cells[4].Value = mgmt.Type.Description;
			}
			if (!mgmt.Category.IsNullValue) {
				cells[5].Value = mgmt.Category.Description;
			}	
			if (!mgmt.Effectiveness.IsNullValue) {
				cells[6].Value = mgmt.Effectiveness.Description;
			}	
			if (!mgmt.Criticality.IsNullValue) {
				cells[7].Value = mgmt.Criticality.Text;
			}			
			if (!mgmt.Accountable.IsNullValue) {
				cells[8].Value = mgmt.Accountable.Text;
			}
			if (!mgmt.BrfCode.IsNullValue) {
				cells[9].Value = mgmt.BrfCode.Description;
			}
			if (mgmt.AcceptanceCriteriaMet)
				cells[10].Value = ReportStrings.Report_Yes;
			else cells[10].Value = ReportStrings.Report_No;

			if (mgmt.Description != "")
				cells[11].Value = mgmt.Description;
			else cells[11].Value = "";

			// The parent column reads as the abbreviated type, a colon, then the entity text.
			Data.Entity et = mgmt.ConsequenceOrThreat;
			if (et != null) {
				cells[15].Value = et.GetAbbreviatedTypeDescription() + ": "+et.Text;
			}

			Data.Hazard haz = mgmt.Hazard;
			if (haz != null) {
			 if (haz.Parent != null) {
			  // The cast throws if a hazard's parent is not a BowTieGroup.
			  Data.BowTieGroup grp = (Data.BowTieGroup)haz.Parent;
				cells[16].Value = grp.Text;
			 }
			 cells[17].Value = haz.Text;
			}
			xlr.WriteTableRow(cells);

			// An activity group is opened only when there are activities, matching the guarded
			// EndGroup below, so no empty group is created.
			if (mgmt.Activities.Count > 0)
				xlr.BeginGroup();

			foreach (Data.Activity ra in mgmt.Activities)
				FillActivityRow(CaseFile, xlr, ra);

			if (mgmt.Activities.Count > 0)
				xlr.EndGroup(true);
		}

		/// <summary>
		/// Writes one activity row in dark green. Only columns 12 to 14 (code, text, responsible)
		/// are bordered, which lines them up under the activity headers.
		/// </summary>
		private void FillActivityRow(Data.BowTieCaseFile caseFile, Ralnono.XL.XLHelper xlr, Data.Activity ra)
		{
			Ralnono.Reporting.Cell[] cells = xlr.GetNewCells(columnWidth);
			Ralnono.Reporting.Cell.SetBorders(cells, false);
			Ralnono.Reporting.Cell.SetColors(cells, Color.DarkGreen, Color.White);
			cells[12].Borders = true;
			cells[13].Borders = true;
			cells[14].Borders = true;
			cells[12].Value = ra.Code;
			cells[13].Value = ra.Text;
			cells[14].Value = "";
			if (!ra.Responsible.IsNullValue)
				cells[14].Value = ra.Responsible.Text;
			xlr.WriteTableRow(cells);
		}

		/// <summary>
		/// Pairs a control with its back-link description so usage rows can be sorted by that text.
		/// The comparison uses string CompareTo on the description alone.
		/// </summary>
		private sealed class ControlSortKey : IComparable<ControlSortKey>{
			readonly Data.BowTieControl myBTControl = null;
			readonly string myCtrlDesc = "";
			public ControlSortKey(Data.BowTieControl bowTieControl, string controlDesc)
			{
				this.myBTControl = bowTieControl;
				this.myCtrlDesc = controlDesc;
			}
			public int CompareTo(ControlSortKey other)
			{
				return this.SortKey.CompareTo(other.SortKey);
			}

			public Data.BowTieControl Control {
				get {
					return this.myBTControl;
				}
			}

			public string SortKey {
				get {
					return this.myCtrlDesc;
				}
			}
		}



	}
}
