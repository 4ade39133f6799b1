/*
 * Builds a flat Excel register of bowtie controls, one row per control, with its bowtie, hazard,
 * threat or consequence, escalation factor parent and control attributes, plus one hidden column
 * per user data field defined for controls. GenerateReport calls export, which keeps only the
 * controls whose hazard is selected and, optionally, that the current diagram filter leaves
 * visible. It writes a header row and then walks groups, hazards, threats and consequences in
 * order, descending into escalation factors. exportControlRow fills each row by finding cells by
 * column name among cells built from defaultColumns, so column names and lookups must stay in
 * step.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using SpreadsheetGear;
using Ralnono.Reporting;
using Ralnono.XL;
using Tordaza.BowTieXP.Data;
using Action = Tordaza.BowTieXP.Data.Action;

namespace ActionEnumeration
{
	/// <summary>
	/// Flat BowTie Control Register, with associated hazard, threats, consequences and escalation factor
	/// This report is for the Reports and Analysis menu.
	/// </summary>
	public sealed class FlatControlRegisterReport : BowTieReportSectionBase, IColumnSource, IReportExport, IHasTreeViewFilterTopLevelCriteria
	{
		/// <summary>
		/// Column order for the header and for every row; built-in columns come first and user data
		/// columns follow, both added in the constructor.
		/// </summary>
		private readonly List<CellColumn> defaultColumns = new List<CellColumn>();

		/// <summary>
		/// Built-in columns. Each ColumnName is the key that exportControlRow and its helpers use
		/// to find a cell, so a name changed here must also change at its lookup. The literal
		/// "ControlEfs" pairs with the escalation factor list cell.
		/// </summary>
		private readonly CellColumn[] allReportCols = new CellColumn[]
		{
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_BowTie, Title = StringTable.GetResourceString(183701), Width = 30, HorizontalAlign = HorizontalAlignment.Left },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_Hazard, Title = StringTable.GetResourceString(390512), Width = 80, HorizontalAlign = HorizontalAlignment.Left },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_HazardDescription, Title = StringTable.GetResourceString(404644), Width = 80, HorizontalAlign = HorizontalAlignment.Left },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_HazardCategory, Title = StringTable.GetResourceString(404711), Width = 20, HorizontalAlign = HorizontalAlignment.Left },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_TopEvent, Title = ReportStrings.RptControlRegisterFlatCustomizableCols_Parent + StringTable.GetResourceString(404772), Width = 50, HorizontalAlign = HorizontalAlignment.Left },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_ThreatCategory, Title = StringTable.GetResourceString(404831), Width = 20, HorizontalAlign = HorizontalAlignment.Left },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_ThreatType, Title = StringTable.GetResourceString(404924), Width = 20, HorizontalAlign = HorizontalAlignment.Left },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_ThreatDescription, Title = StringTable.GetResourceString(405009), Width = 80, HorizontalAlign = HorizontalAlignment.Left },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_Frequency, Title = StringTable.GetResourceString(405108), Width = 80, HorizontalAlign = HorizontalAlignment.Left },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_Parent, Title = ReportStrings.RptControlRegisterFlatCustomizableCols_Parent + StringTable.GetResourceString(387771), Width = 40, HorizontalAlign = HorizontalAlignment.Left },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_ParentCategory, Title = StringTable.GetResourceString(405171), Width = 20, HorizontalAlign = HorizontalAlignment.Left },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_ParentType, Title = StringTable.GetResourceString(405272), Width = 30, HorizontalAlign = HorizontalAlignment.Left },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_ParentDescription, Title = StringTable.GetResourceString(405365), Width = 80, HorizontalAlign = HorizontalAlignment.Left },
			new CellColumn { ColumnName = "ControlEfs", Title = ReportStrings.RptControlRegisterFlatCustomizableCols_Child + StringTable.GetResourceString(405472), Width = 80, HorizontalAlign = HorizontalAlignment.Left },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_FlatBowTieControlSRegister, Title = StringTable.GetResourceString(391620), Width = 60, HorizontalAlign = HorizontalAlignment.Left },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_ShortName, Title = StringTable.GetResourceString(405515), Width = 15, HorizontalAlign = HorizontalAlignment.Left },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_Qty, Title = StringTable.GetResourceString(405596), Width = 15, HorizontalAlign = HorizontalAlignment.Center },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_ControlDescription, Title = StringTable.GetResourceString(405647), Width = 80, HorizontalAlign = HorizontalAlignment.Left },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_ControlType, Title = StringTable.GetResourceString(185096), Width = 15, HorizontalAlign = HorizontalAlignment.Left },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_Category, Title = StringTable.GetResourceString(185420), Width = 30, HorizontalAlign = HorizontalAlignment.Center },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_Family, Title = StringTable.GetResourceString(185473), Width = 20, HorizontalAlign = HorizontalAlignment.Center },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_Verification, Title = StringTable.GetResourceString(405742), Width = 30, HorizontalAlign = HorizontalAlignment.Left },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_Effectiveness, Title = StringTable.GetResourceString(185141), Width = 20, HorizontalAlign = HorizontalAlignment.Center },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_Accountability, Title = StringTable.GetResourceString(185263), Width = 30, HorizontalAlign = HorizontalAlignment.Left },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_BowtieReturnFreq, Title = StringTable.GetResourceString(185369), Width = 30, HorizontalAlign = HorizontalAlignment.Left },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_Critical, Title = StringTable.GetResourceString(185204), Width = 30, HorizontalAlign = HorizontalAlignment.Left },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_Systems, Title = StringTable.GetResourceString(186316), Width = 40, HorizontalAlign = HorizontalAlignment.Left },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_UserSystems, Title = StringTable.GetResourceString(405803), Width = 40, HorizontalAlign = HorizontalAlignment.Left },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_ActivityName, Title = StringTable.GetResourceString(390573), Width = 60, HorizontalAlign = HorizontalAlignment.Left },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_ActivityCategory, Title = StringTable.GetResourceString(399404), Width = 40, HorizontalAlign = HorizontalAlignment.Left },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_ActivityResponsible, Title = StringTable.GetResourceString(399132), Width = 40, HorizontalAlign = HorizontalAlignment.Left },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_ActivityFrequency, Title = StringTable.GetResourceString(399473), Width = 40, HorizontalAlign = HorizontalAlignment.Left },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_Document, Title = StringTable.GetResourceString(405832), Width = 110, HorizontalAlign = HorizontalAlignment.Left },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_Link, Title = StringTable.GetResourceString(405901), Width = 50, HorizontalAlign = HorizontalAlignment.Left },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_Met, Title = StringTable.GetResourceString(398074), Width = 20, HorizontalAlign = HorizontalAlignment.Center },
			new CellColumn { ColumnName = ReportStrings.RptControlRegisterFlatCustomizableCols_Actions, Title = StringTable.GetResourceString(4264), Width = 80, HorizontalAlign = HorizontalAlignment.Left }
		};

		/// <summary>
		/// Replaced in the constructor by the user data columns; exportControlRow loops over it to
		/// fill their cells.
		/// </summary>
		private readonly CellColumn[] customReportCols = new CellColumn[0];

		/// <summary>
		/// Parameterless constructor that builds the report over an empty case file, so it gets no
		/// user data columns.
		/// </summary>
		private FlatControlRegisterReport() : this(BowTieReportSectionBase.CreateEmptyCaseFile()) { }
		/// <summary>
		/// Builds the column list from the built-in columns plus one column per user data
		/// definition that the given case file holds for BowTieControl.
		/// </summary>
		public FlatControlRegisterReport(BowTieCaseFile caseFile)
			: base(caseFile)
		{
			Icon = ReportIcons.icon_flatbowtiecontrolsregister;

			defaultColumns.Clear();
			defaultColumns.AddRange(allReportCols);

			List<CellColumn> customReportColList = new List<CellColumn>();
			foreach (BowTieCaseFile.UserDataDefinition ud in caseFile.GetUserDataDefinitions(typeof(BowTieControl)))
			{
				// User data columns are keyed by the definition's KeyName, which is also the key
				// read from the control's UserData. They are hidden by default.
				CellColumn c = new CellColumn { ColumnName = ud.KeyName, Title = ud.DisplayName, Visible = false, Width = 30 };
				customReportColList.Add(c);
			}
			customReportCols = customReportColList.ToArray();
			defaultColumns.AddRange(customReportColList);
		}


		public override string Title
		{
			get { return ReportStrings.RptControlRegisterFlatCustCols_FlatBowTieControlSRegister; }
		}

		public override string Category
		{
			get { return "FlatBowTieControlRegister"; }
		}

		/// <summary>
		/// This value is also the ColumnName of the control name column, and exportControlRow finds
		/// that cell by Description, so changing this string moves where control names land.
		/// </summary>
		public override string Description
		{
			get { return ReportStrings.RptControlRegisterFlatCustomizableCols_FlatBowTieControlSRegister; }
		}
        
		public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
		{
			// Returns a new array on each read, so callers cannot alter the report's requirement.
			get { return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP }; }
		}

		public override string ReportName
		{
			get { return "Flat Bowtie Controls Register"; }
		}

		/// <summary>
		/// Passes CaseFileTitle as the path argument, which export stores as the workbook's case
		/// file name.
		/// </summary>
		public override void GenerateReport()
		{
			export(CaseContext, CaseFileTitle);
		}

		public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
		{
			get
			{
				// Asks the tree view filter for a BowTieGroupContainer at the top level; a new
				// object is built on each read.
				TreeViewFilterTopLevelCrit crit = new TreeViewFilterTopLevelCrit();
				crit.Required = new Type[] { typeof(BowTieGroupContainer) };
				return crit;
			}
		}

		public ReadOnlyCollection<CellColumn> Columns
		{
			// Returns a read-only snapshot of the current column list, so callers cannot add or
			// remove report columns through it.
			get { return Array.AsReadOnly(defaultColumns.ToArray()); }
		}


		#region Properties

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		List<Hazard> _selectedhazards=null;
		/// <summary>
		/// Null means all hazards. export replaces null with every hazard in the case file and
		/// stores that list, so later runs on the same instance keep that list unless it is reset
		/// to null.
		/// </summary>
		public List<Hazard> SelectedHazards
		{
			get { return _selectedhazards; }
			set { _selectedhazards = value; }
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool _applyCurrentDiagramFilter = false;
		/// <summary>
		/// When true, controls hidden by the active diagram filter are left out. When false, the
		/// diagram filter is ignored.
		/// </summary>
		public bool ApplyCurrentDiagramFilter
		{
			get { return _applyCurrentDiagramFilter; }
			set { _applyCurrentDiagramFilter = value; }
		}
		#endregion

		/// <summary>
		/// Produces and saves the workbook. The register lookup is built and filtered before any
		/// row is written, because each row's quantity is the count of filtered controls sharing
		/// its register key.
		/// </summary>
		private void export(BowTieCaseFile caseFile, string fullCaseFilePath)
		{
			// A null case file produces no workbook and no call to FinishReport.
			if (caseFile == null) return;

			Ralnono.XL.XLHelper xl = new Ralnono.XL.XLHelper();
			string filename = BowTieReportSectionBase.GenerateOutputFileName() + xl.FileExtension;

			// Set Excel formatting properties
			xl.SetFontBaseProperties(10f);
			xl.CaseFileName = fullCaseFilePath;
			xl.SubTitle = Title;
			xl.MarginLeft = 500;
			xl.MarginRight = 500;

			// Opened after the formatting properties above are set; the header row and the control
			// rows are then written into this document in order.
			xl.OpenDocument(true);

			// Fills the selection with the hazards of every bowtie group, in group order.
			if (SelectedHazards == null)
			{
				SelectedHazards = new List<Hazard>();
				foreach (var bg in caseFile.BowTieGroupContainer.BowTieGroups)
					foreach (Hazard hz in bg.Hazards)
						SelectedHazards.Add(hz);
			}

			List<string> rpKeys = new List<string>();
			Dictionary<string, List<BowTieControl>> rpDict = new Dictionary<string, List<BowTieControl>>();
			// Fills rpKeys with the register keys in order and rpDict with the controls grouped
			// under each key.
			BowTieControl.GetBowTieControlRegister(caseFile, rpKeys, rpDict);

			// Second pass: filter controls by user selected hazards etc
			Dictionary<string, List<BowTieControl>> rpDictFiltered = new Dictionary<string, List<BowTieControl>>();
			foreach (string key in rpKeys)
			{
				List<BowTieControl> controls = new List<BowTieControl>();
				foreach (BowTieControl c in rpDict[key])
				{
					// A control is kept when its hazard is selected and either the diagram filter
					// option is off, no filter is active, or the current filter does not hide it.
					// With the option on but no active filter, every control of a selected hazard
					// is kept.
					if (SelectedHazards.Contains(c.Hazard) && 
						(!ApplyCurrentDiagramFilter 
						 || (ApplyCurrentDiagramFilter && (!FilterRegistry.Instance.HasActiveFilters || !FilterRegistry.Instance.CurrentFilter.IsHidden(c))))) controls.Add(c);
				}
				// Keys with no remaining controls are dropped, so exportCellRow finds no entry for
				// them and writes no row for their controls.
				if (controls.Any())
					rpDictFiltered[key] = controls;
			}


			// Write 1st column header
			exportColumnHeader(caseFile, xl);

			// Rows follow the case file layout: for each selected hazard, all threat controls come
			// first, then all consequence controls, with escalation factor controls after the
			// control they belong to.
			foreach (BowTieGroup bg in caseFile.BowTieGroupContainer.BowTieGroups)
			{
				foreach (Hazard hz in bg.Hazards)
				{
					if (SelectedHazards.Contains(hz))
					{
						foreach (Threat tt in hz.Threats)
						{
							Threat t = tt;
							exportCellRow(caseFile, xl, t.BowTieControls, rpDictFiltered);
						}
						foreach (Consequence cz in hz.Consequences)
						{
							Consequence c = cz;
							exportCellRow(caseFile, xl, c.BowTieControls, rpDictFiltered);
						}
					}
				}
			}

			// Scrolls to the top and freezes the first row so the header stays visible.
			xl.Workbook.ActiveWorksheet.WindowInfo.ScrollRow = 0;
			xl.Workbook.ActiveWorksheet.WindowInfo.SplitRows = 1;
			xl.Workbook.ActiveWorksheet.WindowInfo.FreezePanes = true;

			xl.SaveDocument(filename);

			// Hands the saved file to the shared report finishing step.
			BowTieReportSectionBase.FinishReport(filename);
		}

		/// <summary>
		/// Common method for Control, Threat and Consequeces: Internally differentiates the difference between the classes
		/// </summary>
		/// <param name="caseFile"></param>
		/// <param name="xl"></param>
		/// <param name="controls"></param>
		/// <param name="rpDict"></param>
		private void exportCellRow(BowTieCaseFile caseFile, XLHelper xl,
									EntityList<BowTieControl> controls,
									Dictionary<string, List<BowTieControl>> rpDict)
		{
			// Walks the controls of one threat, consequence or escalation factor depth first, so
			// each control's escalation factor controls follow its row.
			foreach (BowTieControl c in controls)
			{
				string key = c.GetRegisterKey();
				List<BowTieControl> samekeycontrols;
				if (rpDict.TryGetValue(key, out samekeycontrols))
				{
					// Counts the filtered controls under the same key. For example, if three
					// filtered controls share a key, each of their rows shows 3 in the quantity
					// column.
					int numreplications = samekeycontrols.Count;
					// A control whose key survived filtering but which was itself filtered out
					// gets no row.
					if (samekeycontrols.Contains(c))
					{
						exportControlRow(caseFile, xl, c, numreplications);
					}
				}

				// Export the control's escalation factors too
				foreach (EscalationFactor ef in c.EscalationFactors)
				{
					// Recurses even when the control itself produced no row, so escalation factor
					// controls are still considered on their own.
					exportCellRow(caseFile, xl, ef.BowTieControls, rpDict);
				}
			}
		}

		/// <summary>
		/// Fills one row from a control. Each value is placed by finding the cell for its column
		/// name, so the order of these steps does not affect column order.
		/// </summary>
		private void exportControlRow(BowTieCaseFile caseFile, XLHelper xl, BowTieControl c, int qtyControl)
		{
			Hazard hz = c.Hazard;
			// The hazard's parent is cast directly, so a hazard not held by a BowTieGroup throws
			// InvalidCastException here.
			BowTieGroup bg = (BowTieGroup)hz.Parent;
			Entity caused = c.ConsequenceOrThreat; // threat or consequences
			// Null when the control sits directly on a threat or consequence; the parent columns
			// then stay empty.
			EscalationFactor ef = c.Parent as EscalationFactor;

			// One cell per entry in defaultColumns, in the same order, including hidden user data
			// columns.
			Cell[] cells = xl.GetNewCells(defaultColumns);
			Cell.SetBorders(cells, true);
			Cell cell;

			#region First try

			cell = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_BowTie, true)];
			cell.Value = bg.Name;
			cell = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_Hazard, true)];
			cell.Value = hz.Text;
			cell = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_HazardDescription, true)];
			cell.Value = hz.Description;
			cell = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_HazardCategory, true)];
			// A null-valued hazard category leaves the cell empty.
			if (!hz.Category.IsNullValue) 
				cell.Value = hz.Category.Text;

			Cell cell_topevent = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_TopEvent, true)];
			Cell cell_causedorthreat = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_ThreatCategory, true)];
			Cell cell_causetype = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_ThreatType, true)];
			Cell cell_frequency = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_Frequency, true)];

			Cell cell_causedorthreatdesc = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_ThreatDescription, true)];
			// The same cells take either threat or consequence data; frequency is written only for
			// threats.
			exportControlRowCausedOrThreat(caseFile, xl,
											cell_topevent,
											cell_causedorthreat,
											cell_causetype,
											cell_frequency,
											cell_causedorthreatdesc,
											c,
											caused);

			Cell cell_parent = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_Parent, true)];
			Cell cell_parentCategory = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_ParentCategory, true)];
			Cell cell_parenttype = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_ParentType, true)];
			Cell cell_parentdesc = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_ParentDescription, true)];
			// Fills the parent columns only for controls that belong to an escalation factor.
			exportControlRowEscFactor(caseFile, xl,
											cell_parent,
											cell_parentCategory,
											cell_parenttype,
											cell_parentdesc,
											c,
											ef);
			#endregion

			#region A fourth try

			Cell cell_escs = cells[Extensions.IndexOf(cells, "ControlEfs", true)];
			StringBuilder strbldr = new StringBuilder();
			// Lists the names of this control's own escalation factors, one per line.
			foreach (EscalationFactor efx in c.EscalationFactors)
			{
				strbldr.AppendLine(efx.Name);
			}
			// Trim removes the final line break. A control with no escalation factors leaves the
			// cell untouched.
			if (strbldr.Length > 0)
				cell_escs.Value = strbldr.ToString().Trim();

			// Finds the control name column through the Description property, whose value matches
			// that column's ColumnName.
			cell = cells[Extensions.IndexOf(cells, Description, true)];
			cell.Value = c.Name;
			cell = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_ShortName, true)];
			cell.Value = c.Code;
			cell = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_Qty, true)]; 
			// A quantity of 1 leaves the cell blank, so only repeated controls show a number.
			if (qtyControl > 1)
			{
				// Only display if we have a repeated control.
				cell.Value = qtyControl;
			}
			else
			{
				cell.Value = null;
			}

			cell = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_ControlDescription, true)];
			cell.Value = c.Description;
			cell = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_ControlType, true)];

			// Each null-valued lookup field is written as an empty string rather than left unset.
			cell.Value = (c.Type.IsNullValue) ? "" : c.Type.Description;
			cell = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_Category, true)]; 
			cell.Value = (c.Category.IsNullValue) ? "" : c.Category.Description;
			cell = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_Family, true)];
			cell.Value = c.Family;
			cell = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_Verification, true)];
			cell.Value = c.Verification;
			cell = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_Effectiveness, true)];

			cell.Value = (c.Effectiveness.IsNullValue) ? "" : c.Effectiveness.Description;
			cell = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_Accountability, true)];

			cell.Value = (c.Accountable.IsNullValue) ? "" : c.Accountable.Description;
			cell = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_BowtieReturnFreq, true)];

			cell.Value = (c.BrfCode.IsNullValue) ? "" : c.BrfCode.Description;
			cell = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_Critical, true)];

			cell.Value = (c.Criticality.IsNullValue) ? "" : c.Criticality.Description;
			cell = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_Systems, true)];

			// Systems and user systems are joined into one delimited string each; an empty list
			// gives an empty string.
			cell.Value = getBowTieControlListAsString(c.Systems);
			cell = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_UserSystems, true)];
			cell.Value = getBowTieControlListAsString(c.UserSystems);
			Cell ca_responsible = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_ActivityResponsible, true)];
			Cell ca_name = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_ActivityName, true)];
			Cell ca_category = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_ActivityCategory, true)];
			Cell ca_frequency = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_ActivityFrequency, true)];
			// Activity fields go into four cells as parallel delimited lists.
			exportControlRowActivity(caseFile, xl, c.Activities,
										ca_responsible,
											ca_name,
											ca_category,
											ca_frequency);

			cell = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_Document, true)]; 
			cell.Value = getDocLinksAsString(c.DocumentLinks);
			cell = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_Link, true)]; 
			// The link column holds the text of the control's equivalent top event, or an empty
			// string.
			cell.Value = (c.EquivalentTopEvent.IsNullValue) ? "" : c.EquivalentTopEvent.Text;
			cell = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_Met, true)];
			// Shows the localized Yes only when acceptance criteria are met; otherwise the cell is
			// an empty string.
			cell.Value = (c.AcceptanceCriteriaMet) ? ReportStrings.Report_Yes : "";
			cell = cells[Extensions.IndexOf(cells, ReportStrings.RptControlRegisterFlatCustomizableCols_Actions, true)];
			cell.Value = getActionsAsString(c.Actions);
			// Fills each user data column found among the row's cells; a column name with no
			// matching cell is skipped.
			foreach (CellColumn userdefcol in customReportCols)
			{
				cell = Extensions.Find(cells, userdefcol.ColumnName, true);
				if (cell != null)
				{
					// An empty or null stored value falls back to the field's default value for
					// calculations.
					string value = c.UserData[userdefcol.ColumnName];
					if (string.IsNullOrEmpty(value))
					{
						// Fall back to the default value for calculations if no value defined
						value = c.UserData.GetDefaultValueForCalculations(userdefcol.ColumnName);
					}
					cell.Value = value;
				}
			}
			#endregion

			// Appends the finished row below the rows already written.
			xl.WriteTableRow(cells);
		}


		/// <summary>
		/// Writes the escalation factor's text, category, type and description into the parent
		/// columns; it does nothing for controls without an escalation factor.
		/// </summary>
		private void exportControlRowEscFactor(BowTieCaseFile caseFile, XLHelper xl,
												Cell parent,
												Cell parentcategory,
												Cell parenttype,
												Cell parentdesc,
												BowTieControl control,
												EscalationFactor efobject)
		{
			if (efobject == null) return;
			string strLang = caseFile.ToTerm(ReportStrings.RptControlRegisterFlatCustomizableCols_BarrierEscalationFactor);
			// Produces "<factor text> (<term> <factor parent text>)", with the term passed through
			// the case file's terminology.
			parent.Value = efobject.Text + " (" + strLang + " " + efobject.Parent.Text + ")";
			parentcategory.Value = (efobject.Category.IsNullValue) ? "" : efobject.Category.Text;

			parenttype.Value = efobject.Type.IsNullValue ? "" : efobject.Type.Text;

			parentdesc.Value = efobject.Description;
		}

		/// <summary>
		/// Fills the threat or consequence columns from the entity; the first column gets the
		/// abbreviated type description and the entity text joined by a space.
		/// </summary>
		private void exportControlRowCausedOrThreat(BowTieCaseFile caseFile, XLHelper xl,
													Cell topevent,
													Cell category,
													Cell type,
													Cell frequency,
													Cell desc,
													BowTieControl control,
													Entity ent)
		{
			topevent.Value = ent.GetAbbreviatedTypeDescription() + " " + ent.Text;
			// Consequences fill category, type and description but leave frequency empty.
			if (ent is Consequence)
			{
				Consequence cz = (Consequence)ent;
				category.Value = (cz.Category.IsNullValue) ? "" : cz.Category.Text;
				type.Value = (cz.Type.IsNullValue) ? "" : cz.Type.Text;
				desc.Value = cz.Description;
			}
			else
			{
				// Anything that is not a Consequence is cast to Threat, so any other entity type
				// throws InvalidCastException.
				Threat t = (Threat)ent;
				category.Value = (t.Category.IsNullValue) ? "" : t.Category.Text;
				type.Value = (t.Type.IsNullValue) ? "" : t.Type.Text;
				desc.Value = t.Description;
				frequency.Value = (t.Frequency.IsNullValue) ? "" : t.Frequency.Description;
			}
		}

		/// <summary>
		/// Joins the Text of each list entry with the register separator, with no separator before
		/// the first entry. An empty list returns an empty string.
		/// </summary>
		private string getBowTieControlListAsString(IBowTieList elist)
		{
			StringBuilder strbuilder = new StringBuilder();
			for (int i = 0; i < elist.Count; i++)
			{
				if (i > 0) strbuilder.Append(CSReportNames.TableDefs.ControlRegister.DelimitedValueSeparator);
				strbuilder.Append(((Entity)elist[i]).Text);
			}
			return strbuilder.ToString().Trim();
		}

		/// <summary>
		/// Builds four delimited strings, one each for activity names, categories, responsible
		/// parties and frequencies, from the same activity list.
		/// </summary>
		private void exportControlRowActivity(BowTieCaseFile caseFile, XLHelper xl,
											EntityList<Activity> activities,
											Cell responsible,
											Cell name,
											Cell category,
											Cell frequency)
		{
			StringBuilder strbuilder_name = new StringBuilder();
			StringBuilder strbuilder_cat = new StringBuilder();
			StringBuilder strbuilder_resp = new StringBuilder();
			StringBuilder strbuilder_freq = new StringBuilder();
			// Text wrapping is turned off on all four activity cells.
			name.XLWrapText = false;
			responsible.XLWrapText = false;
			category.XLWrapText = false;
			frequency.XLWrapText = false;
			for (int i = 0; i < activities.Count; i++)
			{
				Activity a = activities[i];
				// The separator goes into all four builders for every activity after the first,
				// even when a field is empty, so the Nth entries line up across the four cells.
				if (i > 0)
				{
					strbuilder_name.Append(CSReportNames.TableDefs.ControlRegister.DelimitedValueSeparator);
					strbuilder_cat.Append(CSReportNames.TableDefs.ControlRegister.DelimitedValueSeparator);
					strbuilder_resp.Append(CSReportNames.TableDefs.ControlRegister.DelimitedValueSeparator);
					strbuilder_freq.Append(CSReportNames.TableDefs.ControlRegister.DelimitedValueSeparator);
				}
				// Code and name are joined by a space and trimmed, so a missing code leaves no
				// leading space.
				strbuilder_name.Append((a.Code + " " + a.Name).Trim());
				strbuilder_cat.Append((a.Category.IsNullValue ? "" : a.Category.Description));
				strbuilder_resp.Append((a.Responsible.IsNullValue ? "" : a.Responsible.Description));
				strbuilder_freq.Append((a.Frequency.IsNullValue ? "" : a.Frequency.Description));
			}
			name.Value = strbuilder_name.ToString();
			responsible.Value = strbuilder_resp.ToString();
			category.Value = strbuilder_cat.ToString();
			frequency.Value = strbuilder_freq.ToString();
		}

		/// <summary>
		/// Joins document links as "code name", adding " [location]" when a location is set. For
		/// example, code "D1", name "Manual" and location "Shelf 2" give "D1 Manual [Shelf 2]".
		/// </summary>
		private string getDocLinksAsString(EntityList<DocumentLink> doclinks)
		{
			StringBuilder strbuilder = new StringBuilder();
			for (int i = 0; i < doclinks.Count; i++)
			{
				DocumentLink d = doclinks[i];
				if (i > 0) strbuilder.Append(CSReportNames.TableDefs.ControlRegister.DelimitedValueSeparator);
				strbuilder.Append((d.Code + " " + d.Name).Trim());
				if (!string.IsNullOrEmpty(d.Location))
				{
					strbuilder.Append(" [" + d.Location + "]");
				}
			}
			return strbuilder.ToString().Trim();
		}

		/// <summary>
		/// Joins the actions as trimmed "code name" pairs with the register separator. It is
		/// declared as object but always returns a string.
		/// </summary>
		private object getActionsAsString(EntityList<Action> elist)
		{
			StringBuilder strbuilder = new StringBuilder();
			for (int i = 0; i < elist.Count; i++)
			{
				Action a = elist[i];
				if (i > 0) strbuilder.Append(CSReportNames.TableDefs.ControlRegister.DelimitedValueSeparator);
				strbuilder.Append((a.Code + " " + a.Name).Trim());
			}
			return strbuilder.ToString().Trim();
		}

		/// <summary>
		/// Called once only to export the register column headings
		/// </summary>
		/// <param name="caseFile"></param>
		/// <param name="xl"></param>
		private void exportColumnHeader(BowTieCaseFile caseFile, XLHelper xl)
		{
			// Writes the single header row: cells centered both ways, in the table header font,
			// with black and yellow colours. Each title is passed through the case file's
			// terminology, and cell i takes the title of column i, so the cells must come back in
			// defaultColumns order.
			Cell[] cells = xl.GetNewCells(defaultColumns);
			Cell.SetBorders(cells, true);
			Cell.SetHorizontalAlign(cells, HorizontalAlignment.Center);
			Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
			Cell.SetFont(cells, xl.FontTableColumnHeader);
			Cell.SetColors(cells, Color.Black, Color.Yellow);
			for (int i = 0; i < defaultColumns.Count; i++)
			{
				cells[i].Value = caseFile.ToTerm(defaultColumns[i].Title);
			}

			xl.WriteTableRow(cells);
		}
    }
}
