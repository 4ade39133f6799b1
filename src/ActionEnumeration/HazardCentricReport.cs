/*
 * Builds a Word document that covers each hazard of each bow-tie group in a case file, or only
 * those in SelectedHazards when that list is set. GenerateReport passes the case context to
 * GenerateReportInternal. That method creates the document, walks groups and hazards, calls
 * ExportHazardDetailOpenXml for each hazard, then saves and finishes the file. For each hazard,
 * controls under its threats and then its consequences are written by two ExportReportPartOpenXml
 * overloads that call each other down through escalation factors. The _group field carries the
 * last group written from one hazard call to the next, and each run resets it.
 */
using System.Diagnostics;
using System;
using System.Collections.Generic;
using System.Drawing;
using Ralnono.Reporting;
using Ralnono.OpenXml.Docx;

using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Reporting;

namespace ActionEnumeration
{ 
	public sealed class HazardCentricReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
	{
		/// <summary>
		/// Holds the group whose main heading was written last, so that heading is written only
		/// when the group changes between consecutive hazards.
		/// </summary>
		private BowTieGroup _group = null;
		/// <summary>
		/// Hidden from debugger variable views; it is still read and written through
		/// SelectedHazards.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private List<Hazard> _selectedHazards = null;

		/// <summary>
		/// Chains to the public constructor with an empty case file, so the base class always
		/// receives a case file.
		/// </summary>
		private HazardCentricReport() : this(BowTieReportSectionBase.CreateEmptyCaseFile())
		{
		}

		public HazardCentricReport(BowTieCaseFile po_oBowTieCaseFile) : base(po_oBowTieCaseFile)
		{
			this.InList = true;
		}

		#region Abstract properties

		public override string Title
		{
			get { return ReportStrings.RptHazardCentricSheet_ControlsByHazardSSummarySheets; }
		}

		public override string Category
		{
			get { return StringTable.GetResourceString(9843); }
		}
		
		public override string Description
		{
			get { return ReportStrings.RptHazardCentricSheet_AListOfAllHazardMAlsoProvidingBowTieControlMAndActivity; }
		}

		public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
		{
			get
			{
				return new BowTieCaseFile.LicenseEnum[1]
				{
					BowTieCaseFile.LicenseEnum.BowTieXP
				};
			}
		}

		public override string ReportName
		{
			get { return StringTable.GetResourceString(408675); }
		}

		#endregion
		
		public override void GenerateReport()
		{
			this.GenerateReportInternal(this.CaseContext, this.CaseFileTitle);
		}

		#region IHasTreeViewFilterTopLevelCriteria Members

		/// <summary>
		/// Builds a new criteria object on each read, requiring the BowTieGroupContainer type.
		/// </summary>
		public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
		{
			get
			{
				TreeViewFilterTopLevelCrit rvTopLevelCriteria = new TreeViewFilterTopLevelCrit();
				
				rvTopLevelCriteria.Required = new Type[1] {typeof(Tordaza.BowTieXP.Data.BowTieGroupContainer)};

				return rvTopLevelCriteria;
			}
		}

		#endregion

		/// <summary>
		/// When null, every hazard is exported; otherwise only hazards the list contains, as judged
		/// by List.Contains.
		/// </summary>
		public List<Hazard> SelectedHazards
		{
			get
			{
				return _selectedHazards;
			}
			set
			{
				_selectedHazards = value;
			}
		}

		private void GenerateReportInternal(BowTieCaseFile oBowTieCaseFile, string psDescription)
		{
			Ralnono.OpenXml.Docx.DocxHelper oDocX;
			string sFileName;

			// Returns without creating any document when there is no case file.
			if (oBowTieCaseFile == null) return;

			// Reset so the first exported hazard always gets its group heading, even when the
			// report is generated more than once.
			_group = null;
						
			oDocX = DocxHelperFactory.CreateDocxHelper();
			sFileName = BowTieReportSectionBase.GenerateOutputFileName() + oDocX.FileExtension;

			oDocX.CaseFileName = psDescription;
			oDocX.SetFontBaseProperties(8f);

			DocxHelperFactory.InitializeDocument(oDocX, true);

			// The first exported hazard starts on the current page and each later one starts on a
			// new page. Skipped hazards do not affect this.
			bool doPageBreak = true;
			foreach (var group in oBowTieCaseFile.BowTieGroupContainer.BowTieGroups)
			{
				foreach (var hazard in group.Hazards)
				{
					if (SelectedHazards != null && !SelectedHazards.Contains(hazard)) continue;

					if (doPageBreak)
						doPageBreak = false;
					else
						oDocX.NewPage();

					this.ExportHazardDetailOpenXml(oDocX, oBowTieCaseFile, hazard);
				}
			}

			// Saving happens after the loop, so an empty selection still produces a document
			// containing only what InitializeDocument wrote.
			oDocX.SaveDocument(sFileName);
			BowTieReportSectionBase.FinishReport(sFileName);
		}
		
		private void ExportHazardDetailOpenXml(Ralnono.OpenXml.Docx.DocxHelper pDocX, BowTieCaseFile oBowTieCaseFile, Hazard oHazard)
		{
			// When the owning case file has a non-empty Server value, the sign-off row below shows
			// only the build-complete item.
			bool bUntracked = !string.IsNullOrEmpty(oHazard.OwningBowTieCaseFile.Server);
			// Assumes the hazard's parent is a BowTieGroup; any other parent makes this cast
			// throw.
			BowTieGroup oGroup = (BowTieGroup)oHazard.Parent;

			// For example, hazards H1 and H2 in group A followed by H3 in group B produce two main
			// group headings. The smaller group-name heading below is written for each hazard.
			if (_group != oGroup)
			{
				_group = oGroup;
				
				pDocX.SetFont(pDocX.FontHeader2);
				pDocX.SetFontColor(Color.Black);
				pDocX.Write(oBowTieCaseFile.ToTerm("Hazard Centric @2") + " - " + oGroup.Name);
				pDocX.NewLine();
				pDocX.NewLine();
			}

			#region Write the Hazard Group heading

			pDocX.SetFont(pDocX.FontHeader3);
			pDocX.SetFontColor(Color.DarkBlue);
			pDocX.Write(oGroup.Name);
			pDocX.NewLine();
			pDocX.SetFont(pDocX.FontNormal);

			#endregion

			int[] aiHazardSize = new int[1] {100};
			Cell[] poCell = pDocX.GetNewCells(aiHazardSize);

			#region Write the Hazard Description

			poCell[0].Borders = true;
			poCell[0].Font = pDocX.FontHeader2;
			poCell[0].Value = (oHazard.Code + " - " + oHazard.Name).Trim();
			poCell[0].BackgroundColor = Color.DarkBlue;
			poCell[0].ForegroundColor = Color.White;

			pDocX.WriteTableRow(poCell);

			poCell[0].Borders = true;
			poCell[0].Font = pDocX.FontNormal;
			poCell[0].Value = poCell[0].BackgroundColor = Color.LightGray;
			poCell[0].ForegroundColor = Color.Black;

			string lsBuildcomplete = ReportStrings.Report_No;
			if (oHazard.SignOffBuildComplete)
				lsBuildcomplete = ReportStrings.Report_Yes;

			// Items are joined with ";" into one cell, e.g. "Build complete - Yes;Date -
			// 01/02/2020". The date item is skipped while SignOffDate is still DateTime.MinValue.
			string lsSignOff = oHazard.GetPropertyDescription("SignOffBuildComplete") + " - " + lsBuildcomplete;

			if (!bUntracked)
			{
				if (oHazard.SignOffDate != DateTime.MinValue)
					lsSignOff += ";" + oHazard.GetPropertyDescription("SignOffDate") + " - " + oHazard.SignOffDate.ToShortDateString();

				if (!oHazard.SignOffAuthorized.IsNullValue)
				{
					lsSignOff += ";";
					lsSignOff += oHazard.GetPropertyDescription("SignOffAuthorized") + " - ";
					lsSignOff += oHazard.SignOffAuthorized.Description;
				}

				if (oHazard.SignOffComment != "")
				{
					lsSignOff += ";";
					lsSignOff += oHazard.SignOffComment;
				}
			}

			poCell[0].Value = lsSignOff;
			pDocX.WriteTableRow(poCell);

			poCell[0].Borders = true;
			poCell[0].Font = pDocX.FontNormal;
			poCell[0].Value = " ";
			poCell[0].BackgroundColor = Color.White;
			poCell[0].ForegroundColor = Color.Black;

			// A bordered single-space row separates the hazard header from the controls table.
			pDocX.WriteTableRow(poCell);

			#endregion
			
			#region Write the Thread/Consequence table headings

			// Column widths for code, criticality, name/description and activities; they add up to
			// 100, like the 100 used for the single-cell rows.
			int[] widthsPerc = new int[4] {8, 8, 45, 39};
			this.ExportTableHeadingsOpenXml(pDocX, oBowTieCaseFile, widthsPerc);

			#endregion

			// The returned control decides which rows get bottom borders in
			// ExportReportPartOpenXml.
			BowTieControl oFirstBowTieControl = this.GetTopLevelBowTieControl(oHazard);
			foreach (Threat oThreat in oHazard.Threats) this.ExportReportPartOpenXml(pDocX, oBowTieCaseFile, oHazard, oThreat, oFirstBowTieControl, oThreat.BowTieControls, widthsPerc);
			foreach (Consequence oConseq in oHazard.Consequences) this.ExportReportPartOpenXml(pDocX, oBowTieCaseFile, oHazard, oConseq, oFirstBowTieControl, oConseq.BowTieControls, widthsPerc);
			
			#region Write the Threat/Consequence table footings

			// The footer rows use fresh cells, so styling set on the header cells does not carry
			// over.
			aiHazardSize = new int[1] {100};
			poCell = pDocX.GetNewCells(aiHazardSize);

			poCell[0].Borders = true;
			poCell[0].BackgroundColor = Color.DarkBlue;
			poCell[0].ForegroundColor = Color.White;
			poCell[0].Value = oHazard.GetPropertyDescription("Name") + " - " + (oHazard.Code + " - " + oHazard.Name + " - ").Trim();
			poCell[0].Font = pDocX.FontHeader2a;

			pDocX.WriteTableRow(poCell);

			aiHazardSize = new int[1] {100};
			poCell = pDocX.GetNewCells(aiHazardSize);
			Cell.SetCellPadding(poCell, 80, 80);
			poCell[0].Borders = true;
			poCell[0].Value = oHazard.Description;

			pDocX.WriteTableRow(poCell);

			#endregion
		}
		
		/// <summary>
		/// Writes one row per control in the list; the single-control overload calls back here for
		/// each escalation factor's controls.
		/// </summary>
		private void ExportReportPartOpenXml(Ralnono.OpenXml.Docx.DocxHelper pDocX, BowTieCaseFile oBowTieCaseFile, Hazard oHazard, Entity oEntity, BowTieControl oBowTieControlTopLevel, IBowTieList oBowTieControls, int[] aiCellSize)
		{
			foreach (BowTieControl oBowTieControl in oBowTieControls)
				this.ExportReportPartOpenXml(pDocX, oBowTieCaseFile, oHazard, oEntity, oBowTieControlTopLevel, oBowTieControl, aiCellSize);
		}
		
		private void ExportReportPartOpenXml(Ralnono.OpenXml.Docx.DocxHelper pDocX, BowTieCaseFile oBowTieCaseFile, Hazard oHazard, Entity oEntity, BowTieControl oBowTieControlTopLevel, BowTieControl oBowTieControl, int[] aiCellSize)
		{
			// True when the control has activities or a non-empty description.
			bool bControlLastLevel = oBowTieControl.Activities.Count > 0 || oBowTieControl.Description != "";
			bool bIsFirstControl = oBowTieControlTopLevel == oBowTieControl;
			Cell[] poCell = pDocX.GetNewCells(aiCellSize);
			Cell.SetBorders(poCell, true);
			// Bottom borders are on only for the row of the control chosen by
			// GetTopLevelBowTieControl.
			Cell.SetBordersBottom(poCell, oBowTieControl == oBowTieControlTopLevel);
			Cell.SetFont(poCell, pDocX.FontTableColumnHeader);

			poCell[0].Value = oBowTieControl.Code;

			poCell[1].Font = pDocX.FontTableColumnData;
			if (!oBowTieControl.Criticality.IsNullValue)
			{
				poCell[1].Value = oBowTieControl.Criticality.Description;
				poCell[1].BackgroundColor = oBowTieControl.Criticality.Color;
				poCell[1].ForegroundColor = oBowTieControl.Criticality.TextColor;
			}

			List<Run> rtbBowTieControl = new List<Run>();
			rtbBowTieControl.Add(new Run() {Font = pDocX.FontTableColumnHeader, Text = oBowTieControl.Name});
			int start = -1;
			if (oBowTieControl.Description != "")
			{
				if (pDocX == null)
				{
					rtbBowTieControl.Add(new Run() {Font = pDocX.FontNormal, Text = oBowTieControl.Description});
				}
				else
				{
					// Marks column index 2 so the description is written as markdown into that
					// cell once the row exists.
					start = 2;
				}
			}

			poCell[2].Value = rtbBowTieControl;

			if (!bControlLastLevel && oBowTieControl == oBowTieControlTopLevel)
				Cell.SetBordersBottom(poCell, true);

			poCell[3].Font = pDocX.FontNormal;

			bool bIsFirst = true;
			// Activities are joined in order, e.g. activities "Inspect" and "Test" give "-
			// Inspect; - Test".
			foreach (Activity oActivity in oBowTieControl.Activities)
			{
				if (bIsFirst) bIsFirst = false;
				else poCell[3].Value = poCell[3].Value + "; ";
				poCell[3].Value = poCell[3].Value + "- " + oActivity.Text;
			}

			pDocX.WriteTableRow(poCell);
		
			// Must follow WriteTableRow, because the markdown writer targets the cells of the last
			// written row.
			if (start >= 0) this.StandardiseOpenXmlForRTFFormattedNotes(pDocX, oBowTieControl.Description, new Entity[] { oBowTieControl }, start);

			// Escalation-factor controls are written directly below their parent control, depth
			// first, with the same hazard, entity and column widths.
			foreach (EscalationFactor oEscFact in oBowTieControl.EscalationFactors) this.ExportReportPartOpenXml(pDocX, oBowTieCaseFile, oHazard, oEntity, oBowTieControlTopLevel, oEscFact.BowTieControls, aiCellSize);
		}
		
		/// <summary>
		/// Sends writing output into one cell of the last written row, renders the text as
		/// markdown, then sends output back to the document body. Does nothing for a null document
		/// or empty text.
		/// </summary>
		private void StandardiseOpenXmlForRTFFormattedNotes(Ralnono.OpenXml.Docx.DocxHelper pDocX, string pRTF, ICollection<Entity> poEntityCollection, int piTableCell)
		{
			if (pDocX == null) return;
			if (string.IsNullOrEmpty(pRTF)) return;
			BowTieServer.Web.Shared.Wiki.IWikiLinkResolver loLinkResolver = LinkResolverFactory.GetLinkResolver(poEntityCollection);
				
			pDocX.SetWritingContextCell(pDocX.LastRowWrittenCells[piTableCell]);

			MarkDownWriter loWriter = new MarkDownWriter(pDocX);
			loWriter.WriteMarkDown(pRTF, loLinkResolver);

			pDocX.SetWritingContextBody();
		}

		/// <summary>
		/// Returns null when the hazard has no controls.
		/// </summary>
		private BowTieControl GetTopLevelBowTieControl(Hazard oHazard)
		{
			BowTieControl oFirstBowTieControl = null;
			
			foreach (Threat oThreat in oHazard.Threats)
				this.GetTopLevelBowTieControl(oThreat.BowTieControls, ref oFirstBowTieControl);

			foreach (Consequence oConseq in oHazard.Consequences)
				this.GetTopLevelBowTieControl(oConseq.BowTieControls, ref oFirstBowTieControl);
			
			return oFirstBowTieControl;
		}
		
		/// <summary>
		/// Reassigns the ref on each control visited, so the final value is the last control in
		/// depth-first order. Threat controls come before consequence controls, and each control's
		/// escalation-factor controls follow it.
		/// </summary>
		private void GetTopLevelBowTieControl(IBowTieList poBowTieControls, ref BowTieControl oFirstBowTieControl)
		{
			foreach (BowTieControl pBowTieControl in poBowTieControls)
			{
				oFirstBowTieControl = pBowTieControl;

				#region Iterate through each Escalation Factor

				foreach (EscalationFactor oEscFactEsc in pBowTieControl.EscalationFactors)
					this.GetTopLevelBowTieControl(oEscFactEsc.BowTieControls, ref oFirstBowTieControl);

				#endregion
			}
		}

		private void ExportTableHeadingsOpenXml(Ralnono.OpenXml.Docx.DocxHelper pDocX, BowTieCaseFile oBowTieCaseFile, int[] widthsPerc)
		{
			// One header row with the same four widths as the control rows, so the columns line
			// up.
			Cell[] poCell = pDocX.GetNewCells(widthsPerc);
			Cell.SetBorders(poCell, true);
			Cell.SetColors(poCell, Color.DarkBlue, Color.LightGray);
			Cell.SetFont(poCell, pDocX.FontHeader2a);

			#region Write the header row

			poCell[0].Value = oBowTieCaseFile.ToTerm("@5 Code");
			poCell[1].Value = oBowTieCaseFile.ToTerm("@22 Criticality");
			poCell[2].Value = oBowTieCaseFile.ToTerm("@16 @5 Name and Description");
			poCell[3].Value = oBowTieCaseFile.ToTerm("@18 Activity");

			pDocX.WriteTableRow(poCell);

			#endregion
		}
	}
}
