/*
 * Builds a DOCX breakdown of Tripod incident diagrams. For each chosen diagram it writes the trios
 * found by the Tripod analysis, and it writes any edges left outside a trio. GenerateReport walks
 * incidents and diagrams and starts a page between diagrams. GenerateDiagramReport splits each
 * diagram into trio sections and unassociated-edge sections. Both paths end in per-edge tables for
 * each incident control and its cause levels, followed by a table of the actions gathered along
 * the way. The actions collected while rows are written are passed down as a shared list, so a
 * section's action table must be written after all of its control tables.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace ActionEnumeration
{
	/// <summary>
	/// A report section that also supplies a tree-view filter criterion. The selection list drives
	/// which diagrams the output includes.
	/// </summary>
	public sealed class TripodReport2 : BowTieReportSectionBase, Tordaza.BowTieXP.Data.IHasTreeViewFilterTopLevelCriteria
	{
		/// <summary>
		/// The parameterless constructor runs against an empty case file from the base class.
		/// </summary>
		TripodReport2() :
			this(BowTieReportSectionBase.CreateEmptyCaseFile()) { }

		/// <summary>
		/// Sets InList so that the section is marked as listed.
		/// </summary>
		public TripodReport2(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile) : base(caseFile) { this.InList = true; }

		//these are in column cells
		const int cellPadding = 40;

		/// <summary>
		/// Left null, it means no diagram filter: GenerateReport then includes every Tripod
		/// diagram. Set through SelectedIncidentDiagrams.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram> selectedIncidentDiagrams;

		/// <summary>
		/// Replaces any earlier selection with a new list, fills it with Tripod-methodology
		/// diagrams from the case's incidents, then writes the report at once.
		/// </summary>
		private void LoadSelectedIncidentDiagrams()
		{
			this.SelectedIncidentDiagrams = new List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram>();
			foreach (Tordaza.BowTieXP.Data.Incidents.Incident incident1 in this.CaseContext.Incidents.Incidents)
			{
				foreach (Tordaza.BowTieXP.Data.Incidents.Incident incident2 in this.CaseContext.Incidents.Incidents)
				{
					foreach (Tordaza.BowTieXP.Data.Incidents.IncidentDiagram diagram in incident2.IncidentDiagrams)
						if (diagram.MethodologyType == Tordaza.BowTieXP.Data.Incidents.IncidentDiagram.MethodologyTypes.Tripod)
							this.SelectedIncidentDiagrams.Add(diagram);
				}
			}
			// Generation happens here because the selection has just changed.
			this.GenerateReport();
		}

		#region properties

		public override string Title { get { return ReportStrings.RptIncidentTripodTriosBreakdown_TripodBreakDown; } }

		/// <summary>
		/// The category is a resource prefix joined to the enum name of the Tripod license value.
		/// </summary>
		public override string Category { get { return StringTable.GetResourceString(392248) + Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum.Tripod.ToString(); } }

		public override string Description { get { return ReportStrings.RptIncidentTripodTriosBreakdown_TripodBreakDown; } }

		/// <summary>
		/// Returns one array element, the bitwise OR of the IncidentXP and Tripod license flags,
		/// rather than two separate entries.
		/// </summary>
		public override Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum[] RequiredLicenses
		{
			get
			{
				return new Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum[] { Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum.IncidentXP | Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum.Tripod };
			}
		}

		public override string ReportName { get { return StringTable.GetResourceString(395145); } }

		/// <summary>
		/// Forwards to the private overload with the section's current case context and title.
		/// </summary>
		public override void GenerateReport() { this.GenerateReport(this.CaseContext, this.CaseFileTitle); }

		/// <summary>
		/// A new criterion object is built on every read, requiring an IncidentContainer in the
		/// tree view.
		/// </summary>
		public Tordaza.BowTieXP.Data.TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
		{
			get
			{
				Tordaza.BowTieXP.Data.TreeViewFilterTopLevelCrit criteria = new Tordaza.BowTieXP.Data.TreeViewFilterTopLevelCrit();
				criteria.Required = new Type[] { typeof(Tordaza.BowTieXP.Data.Incidents.IncidentContainer) };
				return criteria;
			}
		}

		public List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram> SelectedIncidentDiagrams { get { return this.selectedIncidentDiagrams; } set { this.selectedIncidentDiagrams = value; } }

		#endregion properties

		/// <summary>
		/// A null case file returns before any document or output file is created. Otherwise the
		/// document is always saved and finished, even when no diagram qualifies.
		/// </summary>
		private void GenerateReport(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, string caseFileName)
		{
			if (caseFile == null) return;

			string subTitle = caseFile.ToTerm(this.Title);
			// The helper is created per run, so fonts and settings from earlier runs do not carry
			// over.
			Ralnono.OpenXml.Docx.DocxHelper docx = DocxHelperFactory.CreateDocxHelper();
			// The output path is a generated base name plus the helper's own extension.
			string filePath = BowTieReportSectionBase.GenerateOutputFileName() + docx.FileExtension;
			docx.CaseFileName = caseFileName;
			docx.SubTitle = subTitle;
			// Base font size is 9 points for the whole document.
			docx.SetFontBaseProperties(9.0f);
			DocxHelperFactory.InitializeDocument(docx, false);
			docx.NewLine();
			bool firstIncidentDiagram = true;

			foreach (Tordaza.BowTieXP.Data.Incidents.Incident incident in caseFile.Incidents.Incidents)
			{
				foreach (Tordaza.BowTieXP.Data.Incidents.IncidentDiagram incidentDiagram in incident.IncidentDiagrams)
				{
					// The selection filter applies only when a list is set. A diagram outside a
					// non-null list is skipped even if it is Tripod.
					if ((this.SelectedIncidentDiagrams != null) && (!this.SelectedIncidentDiagrams.Contains(incidentDiagram))) continue;
					// Non-Tripod diagrams are skipped in every case, including those added to the
					// selection by hand.
					if (incidentDiagram.MethodologyType != Tordaza.BowTieXP.Data.Incidents.IncidentDiagram.MethodologyTypes.Tripod) continue;

					// Pages are broken between diagrams, not before the first, so an empty
					// document gets no blank page.
					if (firstIncidentDiagram) firstIncidentDiagram = false;
					else docx.NewPage();

					this.GenerateDiagramReport(docx, caseFile, incidentDiagram);
				}
			}
			// Saving must come before FinishReport, which receives the written path.
			docx.SaveDocument(filePath);
			FinishReport(filePath);
		}

		/// <summary>
		/// Writes the incident and diagram titles as headers, then one block per trio and one per
		/// unassociated edge.
		/// </summary>
		private void GenerateDiagramReport(Ralnono.OpenXml.Docx.DocxHelper docx, Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, Tordaza.BowTieXP.Data.Incidents.IncidentDiagram incidentDiagram)
		{
			docx.SetFont(docx.FontHeader1);
			docx.Write(incidentDiagram.Incident.Text);
			docx.NewLine();

			docx.SetFont(docx.FontHeader2);
			docx.Write(incidentDiagram.Text);
			docx.NewLine();

			Tordaza.BowTieXP.Data.TripodHelper.Trio[] allTrios;
			Tordaza.BowTieXP.Data.Incidents.BbmEdge[] unassociatedActions;
			Tordaza.BowTieXP.Data.Incidents.BbmEvent[] unassociatedBbmEvents;
			// The analysis fills three outputs: the trios, the edges that belong to no trio, and
			// unattached events. Only the first two are used here.
			Tordaza.BowTieXP.Data.TripodHelper.TryAnalyzeTripodDiagram(incidentDiagram, out allTrios, out unassociatedActions, out unassociatedBbmEvents);

			bool firstIteration = true;
			// Each trio after the first starts on a new page.
			foreach (Tordaza.BowTieXP.Data.TripodHelper.Trio trio in allTrios)
			{
				if (firstIteration) firstIteration = false;
				else docx.NewPage();

				this.GenerateTrioReport(docx, caseFile, incidentDiagram, trio);
			}

			//UNASSOCIATED EDGES
			if (unassociatedActions.Length > 0)
			{
				List<Tordaza.BowTieXP.Data.Incidents.BbmEdge> remainderActions = new List<Tordaza.BowTieXP.Data.Incidents.BbmEdge>();
				remainderActions.AddRange(unassociatedActions);
				// The flag from the trio loop is kept here, so the first unassociated edge starts
				// a new page whenever a trio was written before it.
				foreach (Tordaza.BowTieXP.Data.Incidents.BbmEdge edge in remainderActions)
				{
					if (!firstIteration) { docx.NewPage(); docx.NewLine(); }
					this.GenerateUnassoFactorReport(docx, caseFile, incidentDiagram, edge);
					firstIteration = false;
				}
			}

		}


		/// <summary>
		/// Appends each action of the source that is not yet in the destination. Order of first
		/// appearance is kept, and repeats across sources are dropped, so an action shared by both
		/// ends of an edge is listed once.
		/// </summary>
		private void ExtractActions(Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Action> sourceList, List<Tordaza.BowTieXP.Data.Action> loadDestination)
		{
			foreach (Tordaza.BowTieXP.Data.Action action in sourceList)
			{
				// List.Contains uses the action's equality, so the check costs one scan of the
				// destination per action.
				if (!loadDestination.Contains(action))
				{
					loadDestination.Add(action);
				}
			}
		}

		/// <summary>
		/// Writes a summary table, a diagram extract cropped to the trio's edges, and a factor
		/// report for each hazard edge and each target edge, in that order.
		/// </summary>
		private void GenerateTrioReport(Ralnono.OpenXml.Docx.DocxHelper docx, Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, Tordaza.BowTieXP.Data.Incidents.IncidentDiagram incidentDiagram, Tordaza.BowTieXP.Data.TripodHelper.Trio trio)
		{
			docx.SetFont(docx.FontNormal);
			docx.NewLine();
			// Heading line: incident text, a resource separator, then the diagram text.
			docx.Write(incidentDiagram.Incident.Text + StringTable.GetResourceString(33685) + incidentDiagram.Text);

			//FACTORS SUMMARY
			{
				// Two-column label/value table. The first cell is set to italic by copying the
				// font with the Italic style.
				int[] columnWidths = new int[] { 10, 80 };
				Ralnono.Reporting.Cell[] cells = docx.GetNewCells(columnWidths);
				Ralnono.Reporting.Cell.SetFont(cells, docx.FontNormal);
				cells[0].Font = new System.Drawing.Font(cells[0].Font, System.Drawing.FontStyle.Italic);
				//format each of the associated "X" factors
				string hazards = Tordaza.BowTieXP.Data.Incidents.BbmEvent.GetAppearanceDescription(caseFile, Tordaza.BowTieXP.Data.Incidents.BbmEvent.Appearances.Event) + StringTable.GetResourceString(35671);
				string hazardsText = string.Empty;
				string events = Tordaza.BowTieXP.Data.Incidents.BbmEvent.GetAppearanceDescription(caseFile, Tordaza.BowTieXP.Data.Incidents.BbmEvent.Appearances.Hazard) + StringTable.GetResourceString(35671);
				string deviceObjects = Tordaza.BowTieXP.Data.Incidents.BbmEvent.GetAppearanceDescription(caseFile, Tordaza.BowTieXP.Data.Incidents.BbmEvent.Appearances.Object) + StringTable.GetResourceString(35671);
				string deviceObjectsText = string.Empty;

				// First row: the label built from the Hazard appearance, valued with the trio's
				// hazard events.
				cells[0].Value = events;
				Tordaza.BowTieXP.Data.Incidents.BbmEvent[] hazardEvents = trio.HazardEvents.ToArray();
				// Items are joined with separator 5159, and every item gets prefix 387740 only
				// when there are two or more. Example: events A and B give prefix+A+sep+prefix+B,
				// while a single A gives just A.
				for (int i = 0; i < hazardEvents.Length; i++)
				{
					if (i > 0) hazardsText += StringTable.GetResourceString(5159);
					if (hazardEvents.Length > 1) hazardsText += StringTable.GetResourceString(387740);
					hazardsText += hazardEvents[i].Text;
				}
				cells[1].Value = hazardsText;
				docx.WriteTableRow(cells);

				// Second row: the label built from the Event appearance, valued with the trio's
				// central event.
				cells[0].Value = hazards;
				cells[1].Value = trio.Event.Text;
				docx.WriteTableRow(cells);

				// Third row: the label built from the Object appearance, valued with the target
				// events joined by the same rules.
				cells[0].Value = deviceObjects;

				Tordaza.BowTieXP.Data.Incidents.BbmEvent[] targetEvents = trio.TargetEvents.ToArray();
				for (int i = 0; i < targetEvents.Length; i++)
				{
					if (i > 0) deviceObjectsText += StringTable.GetResourceString(5159);
					if (targetEvents.Length > 1) deviceObjectsText += StringTable.GetResourceString(387740);
					deviceObjectsText += targetEvents[i].Text;
				}

				cells[1].Value = deviceObjectsText;
				docx.WriteTableRow(cells);
				docx.NewLine();
			}

			// Hazard edges come first, then target edges. Together they form the filter that
			// limits the image to this trio.
			List<Tordaza.BowTieXP.Data.Incidents.BaseIncidentEdge> edges = new List<Tordaza.BowTieXP.Data.Incidents.BaseIncidentEdge>();

			foreach (Tordaza.BowTieXP.Data.Incidents.BbmEdge edge in trio.Hazards)
				edges.Add(edge);
			foreach (Tordaza.BowTieXP.Data.Incidents.BbmEdge edge in trio.Targets)
				edges.Add(edge);

			docx.NewLine();
			// Calls the diagram overload with a filter, so only the listed edges are drawn.
			InsertDiagramExtract(docx, caseFile, incidentDiagram, Tordaza.BowTieXP.Diagram.ImageGenerator.CreateEdgesFilter(edges));

			docx.NewLine();
			// The edges are reported in the same hazard-then-target order as in the filter.
			foreach (Tordaza.BowTieXP.Data.Incidents.BbmEdge factorEdge in trio.Hazards)
				this.GenerateFactorReport(docx, caseFile, incidentDiagram, factorEdge);

			foreach (Tordaza.BowTieXP.Data.Incidents.BbmEdge factorEdge in trio.Targets)
				this.GenerateFactorReport(docx, caseFile, incidentDiagram, factorEdge);
		}

		/// <summary>
		/// Used for an edge that belongs to no trio. It writes two rows naming the source and
		/// target events, an image centred on the edge, a table for each incident control, and then
		/// every action gathered from the events, controls and cause items.
		/// </summary>
		private void GenerateUnassoFactorReport(Ralnono.OpenXml.Docx.DocxHelper docx, Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, Tordaza.BowTieXP.Data.Incidents.IncidentDiagram incidentDiagram, Tordaza.BowTieXP.Data.Incidents.BaseIncidentEdge actionEdge)
		{
			int[] columnWidths = new int[] { 15, 85 };
			Ralnono.Reporting.Cell[] cells = docx.GetNewCells(columnWidths);
			// Padding is applied before fonts here. In the second row below it is applied last,
			// which gives the same result because the settings are independent.
			Ralnono.Reporting.Cell.SetCellPadding(cells, cellPadding);
			Ralnono.Reporting.Cell.SetFont(cells, docx.FontHeader2a);
			cells[0].ForegroundColor = docx.ColorHeader;

			//a1

			string event1Description0 = actionEdge.FromIncidentEvent.CurrentAppearanceDescription + StringTable.GetResourceString(83244);
			// The label is the event's appearance description plus a resource suffix,
			// right-aligned in italic.
			cells[0].Value = event1Description0;
			cells[0].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Right;
			cells[0].Font = docx.FontNormalItalic;

			List<Ralnono.Reporting.Run> runs = new List<Ralnono.Reporting.Run>();
			// The value goes in as a one-run list so it can take the header color without changing
			// the cell's own font.
			Ralnono.Reporting.Run eventDescriptionRun = new Ralnono.Reporting.Run();
			eventDescriptionRun.FontColor = docx.ColorHeader;
			eventDescriptionRun.Font = cells[1].Font;
			eventDescriptionRun.Text = actionEdge.FromIncidentEvent.Text;
			runs.Add(eventDescriptionRun);
			cells[1].Value = runs;
			docx.WriteTableRow(cells);

			//a2
			cells = docx.GetNewCells(columnWidths);
			Ralnono.Reporting.Cell.SetFont(cells, docx.FontHeader2a);
			cells[0].ForegroundColor = docx.ColorHeader;
			cells[0].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Right;
			cells[0].Font = docx.FontNormalItalic;
			Ralnono.Reporting.Cell.SetCellPadding(cells, cellPadding);
			// Second row: the target event. Its run text comes from Name rather than Text.
			string event1Description1 = actionEdge.ToIncidentEvent.CurrentAppearanceDescription + StringTable.GetResourceString(83244);
			cells[0].Value = event1Description1;

			runs = new List<Ralnono.Reporting.Run>();
			eventDescriptionRun = new Ralnono.Reporting.Run();
			eventDescriptionRun.FontColor = docx.ColorHeader;
			eventDescriptionRun.Font = cells[1].Font;
			eventDescriptionRun.Text = actionEdge.ToIncidentEvent.Name;

			runs.Add(eventDescriptionRun);
			cells[1].Value = runs;
			docx.WriteTableRow(cells);

			docx.NewLine();
			docx.NewLine();

			//DIAGRAM FRAGMENT
			this.InsertDiagramExtract(docx, caseFile, actionEdge);
			docx.NewLine();
			docx.NewLine();
			docx.NewLine();

			// The actions of both end events are deduplicated into one list. The widget reports
			// below append to the same list.
			List<Tordaza.BowTieXP.Data.Action> remainderActions = new List<Tordaza.BowTieXP.Data.Action>();
			this.ExtractActions(actionEdge.FromIncidentEvent.Actions, remainderActions);
			this.ExtractActions(actionEdge.ToIncidentEvent.Actions, remainderActions);
			if (actionEdge is Tordaza.BowTieXP.Data.Incidents.BbmEdge)
			{
				// Only BbmEdge carries incident controls. Other edge types skip straight to the
				// action table.
				foreach (Tordaza.BowTieXP.Data.Incidents.IncidentControl incidentControl in ((Tordaza.BowTieXP.Data.Incidents.BbmEdge)actionEdge).IncidentControls)
				{
					{
						// shadeColumnRows true adds a yellow row with the target event above each
						// control's rows.
						this.GenerateFactorWidgetReport(docx, caseFile, incidentDiagram, actionEdge,
							incidentControl, remainderActions, true);
					}
				}
			}
			this.DoRemainderActions(caseFile, docx, remainderActions);
		}

		/// <summary>
		/// Writes nothing when the list is empty. Otherwise it writes a heading and sorts the list
		/// in place by target date, then text. It then writes a four-column table whose widths
		/// 36+28+20+16 sum to 100.
		/// </summary>
		private void DoRemainderActions(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, Ralnono.OpenXml.Docx.DocxHelper docx, List<Tordaza.BowTieXP.Data.Action> remainderActions)
		{
			if (remainderActions.Count == 0) return;
			docx.NewLine();
			docx.SetFont(docx.FontHeader3);
			docx.Write(caseFile.ToTerm(StringTable.GetResourceString(4264)));
			docx.SetFont(docx.FontNormal);
			docx.SetFontColor(System.Drawing.Color.Black);
			// The sort changes the caller's list, which is not used again after this call.
			remainderActions.Sort(new ActionDateComparer());

			int[] columnWidths = new int[] { 36, 28, 20, 16 };
			DoActionTableHeaders(caseFile, docx, columnWidths);
			foreach (Tordaza.BowTieXP.Data.Action action in remainderActions)
			{
				Ralnono.Reporting.Cell[] actionCells = docx.GetNewCells(columnWidths);
				Ralnono.Reporting.Cell.SetFont(actionCells, docx.FontTableColumnData);
				Ralnono.Reporting.Cell.SetCellPadding(actionCells, cellPadding);
				Ralnono.Reporting.Cell.SetBorders(actionCells, true);
				actionCells[0].Value = action.Text;
				// Detail column: the parent's abbreviated type name, separator 3451, then the
				// parent text.
				actionCells[1].Value = caseFile.GetAbbreviatedTypeDescription(action.Parent.GetType()) + StringTable.GetResourceString(3451) + action.Parent.Text;
				// A null-valued party and a missing date target both give empty cells rather than
				// placeholder text.
				string actionParty = action.ActionParty.IsNullValue ? "" : action.ActionParty.Description;
				actionCells[2].Value = actionParty;
				string dateTarget = action.HasDateTarget ? action.DateTarget.ToShortDateString() : "";
				actionCells[3].Value = dateTarget;
				actionCells[3].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Center;
				docx.WriteTableRow(actionCells);
			}
			docx.NewLine();
		}

		/// <summary>
		/// A header row for the action table, white on maroon, centred. Its column widths must
		/// match the data rows.
		/// </summary>
		private void DoActionTableHeaders(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, Ralnono.OpenXml.Docx.DocxHelper docx, int[] columnWidths)
		{
			Ralnono.Reporting.Cell[] actionCells = docx.GetNewCells(columnWidths);
			Ralnono.Reporting.Cell.SetCellPadding(actionCells, cellPadding);
			Ralnono.Reporting.Cell.SetBorders(actionCells, true);
			Ralnono.Reporting.Cell.SetColors(actionCells, System.Drawing.Color.White, System.Drawing.Color.Maroon);
			Ralnono.Reporting.Cell.SetFont(actionCells, docx.FontTableColumnHeader);
			Ralnono.Reporting.Cell.SetHorizontalAlign(actionCells, Ralnono.Reporting.HorizontalAlignment.Center);
			Ralnono.Reporting.Cell.SetVerticalAlign(actionCells, Ralnono.Reporting.VerticalAlignment.Middle);
			actionCells[0].Value = caseFile.ToTerm(StringTable.GetResourceString(183084));
			// This heading is a literal term, not a resource lookup, but still passes through the
			// case file's term mapping.
			actionCells[1].Value = caseFile.ToTerm("Detail");
			actionCells[2].Value = caseFile.ToTerm(StringTable.GetResourceString(183148));
			actionCells[3].Value = caseFile.ToTerm(StringTable.GetResourceString(183105));
			docx.WriteTableRow(actionCells);
		}

		//insert diagram extracts
		//focus on a single edge in terms of fanning out left and right
		private void InsertDiagramExtract(Ralnono.OpenXml.Docx.DocxHelper docx, Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, Tordaza.BowTieXP.Data.Incidents.BaseIncidentEdge edge)
		{
			// The image is rendered into a memory stream and inserted at 96 DPI with the rendered
			// pixel size from the options.
			Tordaza.BowTieXP.Diagram.ImageOptions options = CreateImageOptions();

			{
				using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
				{
					Tordaza.BowTieXP.Diagram.ImageGenerator.DrawImage(edge, options, ms);
					docx.InsertImage(ms, options.ImageFormat, options.RenderedWidth, options.RenderedHeight, 96.0f, 96.0f);
				}
			}
		}

		/// <summary>
		/// Draws the whole incident diagram when filter is null. Otherwise only the parts the
		/// filter passes are drawn.
		/// </summary>
		private void InsertDiagramExtract(Ralnono.OpenXml.Docx.DocxHelper docx, Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, Tordaza.BowTieXP.Data.Incidents.IncidentDiagram incidentDiagram, Tordaza.BowTieXP.Diagram.IDiagramFilter filter = null)
		{
			Tordaza.BowTieXP.Diagram.ImageOptions options = CreateImageOptions();

			{
				using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
				{
					Tordaza.BowTieXP.Diagram.ImageGenerator.DrawImage(incidentDiagram, options, ms, filter);
					docx.InsertImage(ms, options.ImageFormat, options.RenderedWidth, options.RenderedHeight, 96.0f, 96.0f);
				}
			}
		}

		/// <summary>
		/// Writes a control's block: a header row, an optional shaded target-event row, and a main
		/// row with the control text, type, challenge and response. Then come up to three sections
		/// of cause-level rows. The control's actions and those of each cause item are added to
		/// remainderActions for the caller to print.
		/// </summary>
		private void GenerateFactorWidgetReport(Ralnono.OpenXml.Docx.DocxHelper docx, Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, Tordaza.BowTieXP.Data.Incidents.IncidentDiagram incidentDiagram, Tordaza.BowTieXP.Data.Incidents.BaseIncidentEdge factorEdge,
			Tordaza.BowTieXP.Data.Incidents.IncidentControl aIncidentControl, List<Tordaza.BowTieXP.Data.Action> remainderActions, bool shadeColumnRows)
		{
			System.Drawing.Color superLightYellow = System.Drawing.Color.FromArgb(255, 255, 155);
			System.Drawing.Color darkGray2 = System.Drawing.Color.FromArgb(220, 220, 220);
			System.Drawing.Color lightestGray = System.Drawing.Color.FromArgb(245, 245, 245);
			// Widths 19+17+28+36 = 100. A header row is written for each control, not once per
			// edge.
			int[] columnWidths = new int[] { 19, 17, 28, 36 };
			DoFactorTableHeaders(caseFile, docx, columnWidths);

			//extract actions into REMAINDER //CONTROL
			this.ExtractActions(aIncidentControl.Actions, remainderActions);
			if (shadeColumnRows)
			{
				Ralnono.Reporting.Cell[] incidentEventCells = docx.GetNewCells(new int[] { 100 });
				Ralnono.Reporting.Cell.SetFont(incidentEventCells, docx.FontTableColumnHeader);
				Ralnono.Reporting.Cell.SetColors(incidentEventCells, System.Drawing.Color.Black, superLightYellow);
				Ralnono.Reporting.Cell.SetBorders(incidentEventCells, true);
				Ralnono.Reporting.Cell.SetCellPadding(incidentEventCells, cellPadding);
				incidentEventCells[0].Value = factorEdge.ToIncidentEvent.Text;
				docx.WriteTableRow(incidentEventCells);
			}
			Ralnono.Reporting.Cell[] cells = docx.GetNewCells(columnWidths);
			Ralnono.Reporting.Cell.SetCellPadding(cells, cellPadding);
			Ralnono.Reporting.Cell.SetBorders(cells, true);

			List<Tordaza.BowTieXP.Data.Incidents.IHasLevel1CauseLinks> level1CauseItems = new List<Tordaza.BowTieXP.Data.Incidents.IHasLevel1CauseLinks>();
			List<Tordaza.BowTieXP.Data.Incidents.IHasLevel2CauseLinks> level2CauseItems = new List<Tordaza.BowTieXP.Data.Incidents.IHasLevel2CauseLinks>();
			List<Tordaza.BowTieXP.Data.Incidents.IHasLevel3CauseLinks> level3CauseItems = new List<Tordaza.BowTieXP.Data.Incidents.IHasLevel3CauseLinks>();
			// The buckets and their display types depend on the methodology of the control's
			// diagram. An unknown methodology throws here, before the main row is written.
			LoadWidgetBuckets(aIncidentControl, level1CauseItems, level2CauseItems, level3CauseItems, out Type level1CauseType, out Type level2CauseType, out Type level3CauseType);

			// When any cause items exist, bottom borders of the main row are removed so the level
			// rows below appear joined to it.
			if ((level1CauseItems.Count + level2CauseItems.Count + level3CauseItems.Count) > 0)
			{
				foreach (Ralnono.Reporting.Cell cell in cells) cell.BorderBottom = false;
			}

			// linkType is the deepest level with content, and effectiveLinkType is the last
			// non-empty item at that level. Together they decide which row closes the first
			// column.
			GetSingularTypes(level1CauseItems, level2CauseItems, level3CauseItems, out var effectiveLinkType, out var linkType);
			cells[0].Value = aIncidentControl.Text;

			// The type cell is the appearance description plus separator 17936, followed for Bscat
			// by the inadequate-property names. It is trimmed so a trailing separator does not
			// show.
			string widgetType = aIncidentControl.AppearanceDescription + StringTable.GetResourceString(17936);
			if (incidentDiagram.MethodologyType == Tordaza.BowTieXP.Data.Incidents.IncidentDiagram.MethodologyTypes.Bscat)
				widgetType += GetBscatPropertyDescriptions(caseFile, aIncidentControl);

			cells[1].Value = widgetType.Trim();
			cells[2].Value = aIncidentControl.Challenge;
			// Failure description, details and response are joined with two separators and trimmed
			// as one string.
			string response = (aIncidentControl.FailureDescription + StringTable.GetResourceString(5159) + aIncidentControl.FailureDetails + StringTable.GetResourceString(17936) + aIncidentControl.Response).Trim();
			cells[3].Value = response;
			docx.WriteTableRow(cells);


			//A) COMPONENTS
			bool firstIteration = false;
			// Level 1 rows use the lightest gray in columns 1 to 3. Column 0 stays blank so the
			// control name appears to span the rows.
			foreach (Tordaza.BowTieXP.Data.Incidents.IHasLevel1CauseLinks level1CauseItem in level1CauseItems)
			{
				if (level1CauseItem is Tordaza.BowTieXP.Data.GraphableEntity) this.ExtractActions(((Tordaza.BowTieXP.Data.GraphableEntity)level1CauseItem).Actions, remainderActions);
				string description = level1CauseItem.FreeLevel1Text;
				int linksCount = level1CauseItem.Level1Causes.Count();
				// An item with blank free text and no links gives no row, but its actions were
				// already collected above.
				if (description.Trim() == "" && linksCount == 0) continue;
				cells = docx.GetNewCells(columnWidths);
				Ralnono.Reporting.Cell.SetCellPadding(cells, cellPadding);
				Ralnono.Reporting.Cell.SetBorders(cells, true);
				cells[0].BorderTop = false;
				// Column 0 keeps its bottom border only on the row holding the selected item at
				// the deepest level, closing the spanned block there. Every other row leaves it
				// open.
				if (!(((linkType == typeof(Tordaza.BowTieXP.Data.Incidents.Level1Cause)) && ((object)level1CauseItem == effectiveLinkType)))) cells[0].BorderBottom = false;
				for (int i = 1; i < columnWidths.Length; i++) cells[i].BackgroundColor = lightestGray;
				// The plural type name is printed only on the first written row of the section.
				// The flag is reset before each section.
				if (!firstIteration)
				{
					cells[1].Value = caseFile.GetPluralTypeDescription(level1CauseType);
					firstIteration = true;
				}

				cells[3].Value = description;
				string links = "";
				// Each link is prefix 387048 + text + separator 5159, and the whole string is
				// trimmed once so the last separator's trailing space goes.
				foreach (Tordaza.BowTieXP.Data.Incidents.Level1Cause l1 in level1CauseItem.Level1Causes) links += StringTable.GetResourceString(387048) + l1.Text + StringTable.GetResourceString(5159);
				cells[2].Value = links.Trim();
				docx.WriteTableRow(cells);
			}

			//B) SYSTEMS
			firstIteration = false;
			// Level 2 rows follow the same rules as level 1 with a darker gray fill.
			foreach (Tordaza.BowTieXP.Data.Incidents.IHasLevel2CauseLinks level2CauseItem in level2CauseItems)
			{
				if (level2CauseItem is Tordaza.BowTieXP.Data.GraphableEntity) this.ExtractActions(((Tordaza.BowTieXP.Data.GraphableEntity)level2CauseItem).Actions, remainderActions);
				string description = level2CauseItem.FreeLevel2Text;
				int linksCount = level2CauseItem.Level2Causes.Count();
				if (description.Trim() == "" && linksCount == 0) continue;
				cells = docx.GetNewCells(columnWidths);
				Ralnono.Reporting.Cell.SetCellPadding(cells, cellPadding);
				Ralnono.Reporting.Cell.SetBorders(cells, true);
				cells[0].BorderTop = false;
				if (!(((linkType == typeof(Tordaza.BowTieXP.Data.Incidents.Level2Cause)) && ((object)level2CauseItem == effectiveLinkType)))) cells[0].BorderBottom = false;
				for (int i = 1; i < columnWidths.Length; i++) cells[i].BackgroundColor = darkGray2;
				if (!firstIteration)
				{
					cells[1].Value = caseFile.GetPluralTypeDescription(level2CauseType);
					firstIteration = true;
				}

				cells[3].Value = description;
				string links = "";
				foreach (Tordaza.BowTieXP.Data.Incidents.Level2Cause l2 in level2CauseItem.Level2Causes) links += StringTable.GetResourceString(387048) + l2.Text + StringTable.GetResourceString(5159);
				cells[2].Value = links.Trim();
				docx.WriteTableRow(cells);
			}

			//C) FACTORS
			firstIteration = false;
			// Level 3 rows use a white fill. For Tripod latent failures the BRF code is worked
			// into the description first.
			foreach (Tordaza.BowTieXP.Data.Incidents.IHasLevel3CauseLinks level3CauseItem in level3CauseItems)
			{
				if (level3CauseItem is Tordaza.BowTieXP.Data.GraphableEntity) this.ExtractActions(((Tordaza.BowTieXP.Data.GraphableEntity)level3CauseItem).Actions, remainderActions);
				string description = level3CauseItem.FreeLevel3Text;
				if (level3CauseType == typeof(Tordaza.BowTieXP.Data.Incidents.Tripod.LatentFailure))
				{
					Tordaza.BowTieXP.Data.BrfCode brfCode = null;
					if (level3CauseItem as Tordaza.BowTieXP.Data.Incidents.Tripod.LatentFailure != null)
						brfCode = ((Tordaza.BowTieXP.Data.Incidents.Tripod.LatentFailure)level3CauseItem).BrfCode;
					else if (level3CauseItem as Tordaza.BowTieXP.Data.Incidents.Tripod.LatentFailure != null)
						brfCode = ((Tordaza.BowTieXP.Data.Incidents.Tripod.LatentFailure)level3CauseItem).BrfCode;
					// A null-valued code leaves the description unchanged.
					if (!brfCode.IsNullValue)
					{
						string codeDescription;
						{
							codeDescription = brfCode.Description;
							// Falls back to the code when the description is empty.
							if (brfCode.Description == "") codeDescription = brfCode.Code;
						}
						if (codeDescription != "")
						{
							// With free text "x" and code text "C", this gives "C" + separator
							// 35671 + "x". With no free text it gives just "C".
							if (description == "") description = codeDescription; else description = codeDescription + StringTable.GetResourceString(35671) + description;
						}
					}
				}
				int linksCount = level3CauseItem.Level3Causes.Count();
				// The emptiness test runs after the code is merged, so a latent failure with only
				// a BRF code still gets a row.
				if (description.Trim() == "" && linksCount == 0) continue;
				cells = docx.GetNewCells(columnWidths);
				Ralnono.Reporting.Cell.SetCellPadding(cells, cellPadding);
				Ralnono.Reporting.Cell.SetBorders(cells, true);
				cells[0].BorderTop = false;
				if (!(((linkType == typeof(Tordaza.BowTieXP.Data.Incidents.Level3Cause)) && ((object)level3CauseItem == effectiveLinkType)))) cells[0].BorderBottom = false;
				for (int i = 1; i < columnWidths.Length; i++) cells[i].BackgroundColor = System.Drawing.Color.White;
				if (!firstIteration)
				{
					cells[1].Value = caseFile.GetPluralTypeDescription(level3CauseType);
					firstIteration = true;
				}

				cells[3].Value = description;
				string links = "";
				foreach (Tordaza.BowTieXP.Data.Incidents.Level3Cause l3 in level3CauseItem.Level3Causes) links += StringTable.GetResourceString(387048) + l3.Text + StringTable.GetResourceString(5159);
				cells[2].Value = links.Trim();
				docx.WriteTableRow(cells);
			}
			docx.NewLine();
		}

		/// <summary>
		/// Combines the flags over all of the control's Bscat causations: a property is listed if
		/// any causation marks it inadequate. Each listed name is followed by separator 5159, and
		/// the result is trimmed. It is empty when none are set.
		/// </summary>
		private string GetBscatPropertyDescriptions(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, Tordaza.BowTieXP.Data.Incidents.IncidentControl incidentControl)
		{
			bool compliance = false;
			bool system = false;
			bool standard = false;
			foreach (Tordaza.BowTieXP.Data.Incidents.Bscat.BscatCausation causation in incidentControl.BscatCausations)
			{
				// Each test stops checking once its flag is set, since one true causation is
				// enough.
				if (!compliance && causation.ComplianceInadequate) compliance = true;
				if (!system && causation.SystemInadequate) system = true;
				if (!standard && causation.StandardInadequate) standard = true;
			}

			System.Text.StringBuilder result = new System.Text.StringBuilder("");
			if (compliance) result.Append(caseFile.GetPropertyDescription(typeof(Tordaza.BowTieXP.Data.Incidents.Bscat.BscatCausation), StringTable.GetResourceString(335794)) + StringTable.GetResourceString(5159));
			if (system) result.Append(caseFile.GetPropertyDescription(typeof(Tordaza.BowTieXP.Data.Incidents.Bscat.BscatCausation), StringTable.GetResourceString(335724)) + StringTable.GetResourceString(5159));
			if (standard) result.Append(caseFile.GetPropertyDescription(typeof(Tordaza.BowTieXP.Data.Incidents.Bscat.BscatCausation), StringTable.GetResourceString(335757)) + StringTable.GetResourceString(5159));
			return result.ToString().Trim();
		}

		//determine which members of the bucket collections to expose
		private void GetSingularTypes(List<Tordaza.BowTieXP.Data.Incidents.IHasLevel1CauseLinks> level1CauseItems, List<Tordaza.BowTieXP.Data.Incidents.IHasLevel2CauseLinks> level2CauseItems, List<Tordaza.BowTieXP.Data.Incidents.IHasLevel3CauseLinks> level3CauseItems,
			out Tordaza.BowTieXP.Data.Entity effectiveLinkType, out Type linkType)
		{
			// Stays null when no item at the chosen level has text or links, so no row then gets
			// the closing border.
			effectiveLinkType = null;
			linkType = typeof(Tordaza.BowTieXP.Data.Incidents.Level1Cause);

			//keep drilling down while there is data for this level
			foreach (Tordaza.BowTieXP.Data.Incidents.IHasLevel3CauseLinks level3CauseItem in level3CauseItems)
			{
				if (level3CauseItem.Level3Causes.Count() > 0 || level3CauseItem.FreeLevel3Text.Trim() != "")
				{
					// The first level-3 item with links or non-blank free text settles the level,
					// so the level-2 scan below is skipped.
					linkType = typeof(Tordaza.BowTieXP.Data.Incidents.Level3Cause);
					break;
				}
			}

			if (linkType == typeof(Tordaza.BowTieXP.Data.Incidents.Level1Cause))
				foreach (Tordaza.BowTieXP.Data.Incidents.IHasLevel2CauseLinks level2CauseItem in level2CauseItems)
				{
					Tordaza.BowTieXP.Data.Incidents.IHasLevel2CauseLinks level2 = level2CauseItem;
					if (level2.Level2Causes.Count() > 0 || level2.FreeLevel2Text.Trim() != "")
					{
						linkType = typeof(Tordaza.BowTieXP.Data.Incidents.Level2Cause);
						break;
					}
				}

			//now select one actual instance of that bucket
			string freeLevel;
			int level2CauseCount = 0;
			// The loop does not break, so the last qualifying item wins. Example: level-3 items [A
			// blank, B with text, C blank] give B.
			if (linkType == typeof(Tordaza.BowTieXP.Data.Incidents.Level1Cause))
			{
				foreach (Tordaza.BowTieXP.Data.Incidents.IHasLevel1CauseLinks level1CauseItem in level1CauseItems)
				{
					freeLevel = level1CauseItem.FreeLevel1Text;
					level2CauseCount = level1CauseItem.Level1Causes.Count();
					// Each qualifying item must be an Entity, or the cast throws
					// InvalidCastException.
					if (freeLevel.Trim() != "" || level2CauseCount > 0) effectiveLinkType = (Tordaza.BowTieXP.Data.Entity)level1CauseItem;
				}
			}
			else if (linkType == typeof(Tordaza.BowTieXP.Data.Incidents.Level2Cause))
			{
				foreach (Tordaza.BowTieXP.Data.Incidents.IHasLevel2CauseLinks level2CauseItem in level2CauseItems)
				{
					freeLevel = level2CauseItem.FreeLevel2Text;
					level2CauseCount = level2CauseItem.Level2Causes.Count();
					if (freeLevel.Trim() != "" || level2CauseCount > 0) effectiveLinkType = (Tordaza.BowTieXP.Data.Entity)level2CauseItem;
				}
			}
			else if (linkType == typeof(Tordaza.BowTieXP.Data.Incidents.Level3Cause))
			{
				foreach (Tordaza.BowTieXP.Data.Incidents.IHasLevel3CauseLinks level3CauseItem in level3CauseItems)
				{
					freeLevel = level3CauseItem.FreeLevel3Text;
					level2CauseCount = level3CauseItem.Level3Causes.Count();
					if (freeLevel.Trim() != "" || level2CauseCount > 0) effectiveLinkType = (Tordaza.BowTieXP.Data.Entity)level3CauseItem;
				}
			}
		}


		/// <summary>
		/// Header row for the control table, white on steel blue, centred. Four columns to match
		/// the widths passed in.
		/// </summary>
		private void DoFactorTableHeaders(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, Ralnono.OpenXml.Docx.DocxHelper docx, int[] columnWidths)
		{
			Ralnono.Reporting.Cell[] cells = docx.GetNewCells(columnWidths);
			Ralnono.Reporting.Cell.SetCellPadding(cells, cellPadding);
			Ralnono.Reporting.Cell.SetBorders(cells, true);
			Ralnono.Reporting.Cell.SetColors(cells, System.Drawing.Color.White, System.Drawing.Color.SteelBlue);
			Ralnono.Reporting.Cell.SetFont(cells, docx.FontTableColumnHeader);
			Ralnono.Reporting.Cell.SetHorizontalAlign(cells, Ralnono.Reporting.HorizontalAlignment.Center);
			Ralnono.Reporting.Cell.SetVerticalAlign(cells, Ralnono.Reporting.VerticalAlignment.Middle);
			cells[0].Value = caseFile.ToTerm(StringTable.GetResourceString(395208));
			cells[1].Value = caseFile.ToTerm(ReportStrings.RptBSCATAllControls_PerformanceRCCategories);
			// The causes heading is a resource prefix joined directly to the report string.
			cells[2].Value = caseFile.ToTerm(StringTable.GetResourceString(395251) + ReportStrings.RptBSCATAllControls_Causes);
			cells[3].Value = caseFile.ToTerm(ReportStrings.RptBSCATAllControls_CommentsAboutPerformance);
			docx.WriteTableRow(cells);
		}

		//fill the level buckets according to the methodology of the incident diagram
		private void LoadWidgetBuckets(Tordaza.BowTieXP.Data.Incidents.IncidentControl incidentControl, List<Tordaza.BowTieXP.Data.Incidents.IHasLevel1CauseLinks> level1CauseItems, List<Tordaza.BowTieXP.Data.Incidents.IHasLevel2CauseLinks> level2CauseItems, List<Tordaza.BowTieXP.Data.Incidents.IHasLevel3CauseLinks> level3CauseItems,
			out Type level1CauseType, out Type level2CauseType, out Type level3CauseType)
		{
			level1CauseType = null;
			level2CauseType = null;
			level3CauseType = null;
			// The property named Incident is read as the diagram whose methodology picks the
			// branch.
			Tordaza.BowTieXP.Data.Incidents.IncidentDiagram incidentDiagram = incidentControl.Incident;
			switch (incidentDiagram.MethodologyType)
			{
				case Tordaza.BowTieXP.Data.Incidents.IncidentDiagram.MethodologyTypes.Bscat:
					level1CauseType = typeof(Tordaza.BowTieXP.Data.Incidents.Bscat.BscatLevel1Cause);
					level2CauseType = typeof(Tordaza.BowTieXP.Data.Incidents.Bscat.BscatLevel2Cause);
					level3CauseType = typeof(Tordaza.BowTieXP.Data.Incidents.Bscat.BscatLevel3Cause);
					foreach (Tordaza.BowTieXP.Data.Incidents.Bscat.BscatCausation causation in incidentControl.BscatCausations)
					{
						level1CauseItems.Add(causation);
						level2CauseItems.Add(causation);
						level3CauseItems.Add(causation);
					}
					break;
				case Tordaza.BowTieXP.Data.Incidents.IncidentDiagram.MethodologyTypes.Bfa:
					level1CauseType = typeof(Tordaza.BowTieXP.Data.Incidents.Bfa.BfaLevel1Cause);
					level2CauseType = typeof(Tordaza.BowTieXP.Data.Incidents.Bfa.BfaLevel2Cause);
					level3CauseType = typeof(Tordaza.BowTieXP.Data.Incidents.Bfa.BfaLevel3Cause);
					foreach (Tordaza.BowTieXP.Data.Incidents.Bfa.BfaCausation causation in incidentControl.BfaCausations)
					{
						level1CauseItems.Add(causation);
						level2CauseItems.Add(causation);
						level3CauseItems.Add(causation);
					}
					break;
				case Tordaza.BowTieXP.Data.Incidents.IncidentDiagram.MethodologyTypes.Tripod:
					level1CauseType = typeof(Tordaza.BowTieXP.Data.Incidents.Tripod.ActiveFailure);
					level2CauseType = typeof(Tordaza.BowTieXP.Data.Incidents.Tripod.Precondition);
					level3CauseType = typeof(Tordaza.BowTieXP.Data.Incidents.Tripod.LatentFailure);
					// Tripod fills the buckets from links. Latent failures linked to the control
					// directly come first; then each linked active failure, its preconditions, and
					// their latent failures are appended as the walk reaches them.
					foreach (Tordaza.BowTieXP.Data.Incidents.Tripod.LatentFailure latentFailure in incidentControl.GetLinkedLatentFailures())
						level3CauseItems.Add(latentFailure);
					foreach (Tordaza.BowTieXP.Data.Incidents.Tripod.ActiveFailure activeFailure in incidentControl.GetLinkedActiveFailures())
					{
						level1CauseItems.Add(activeFailure);
						foreach (Tordaza.BowTieXP.Data.Incidents.Tripod.Precondition precondition in activeFailure.GetLinkedPreconditions())
						{
							level2CauseItems.Add(precondition);
							foreach (Tordaza.BowTieXP.Data.Incidents.Tripod.LatentFailure latentFailure in precondition.GetLinkedLatentFailures())
								level3CauseItems.Add(latentFailure);
						}
					}
					break;
				default:
					// Any other methodology throws an ApplicationException with a resource
					// message, stopping the whole report run.
					throw new ApplicationException(StringTable.GetResourceString(187279));
			}
		}

		//an edge will have one widget and 1..3 levels of link types
		private void GenerateFactorReport(Ralnono.OpenXml.Docx.DocxHelper docx, Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, Tordaza.BowTieXP.Data.Incidents.IncidentDiagram incidentDiagram, Tordaza.BowTieXP.Data.Incidents.BaseIncidentEdge factorEdge)
		{
			List<Tordaza.BowTieXP.Data.Action> combinedActions = new List<Tordaza.BowTieXP.Data.Action>();
			this.ExtractActions(factorEdge.FromIncidentEvent.Actions, combinedActions);
			this.ExtractActions(factorEdge.ToIncidentEvent.Actions, combinedActions);

			// Always false here, so no yellow target-event row is written for trio edges.
			bool shadeColumnRows = false;
			if (factorEdge is Tordaza.BowTieXP.Data.Incidents.BbmEdge)
			{
				Tordaza.BowTieXP.Data.Incidents.BbmEdge edge = ((Tordaza.BowTieXP.Data.Incidents.BbmEdge)factorEdge);
				foreach (Tordaza.BowTieXP.Data.Incidents.IncidentControl incidentControl in edge.IncidentControls)
				{
					{
					this.GenerateFactorWidgetReport(docx, caseFile, incidentDiagram, factorEdge,
							incidentControl, combinedActions, shadeColumnRows);
					}
				}
			}
			// Runs after every control's block, because those calls keep adding actions to the
			// shared list.
			this.DoRemainderActions(caseFile, docx, combinedActions);
		}

		/// <summary>
		/// Orders actions by target date, then by text, then by hash code, so actions that tie on
		/// date and text still sort consistently when their hashes differ.
		/// </summary>
		private sealed class ActionDateComparer : IComparer<Tordaza.BowTieXP.Data.Action>
		{
			public int Compare(Tordaza.BowTieXP.Data.Action x, Tordaza.BowTieXP.Data.Action y)
			{
				// A null action sorts before a non-null one, and two nulls are equal.
				if (x == null && y == null) return 0;
				else if (x != null && y == null) return 1;
				else if (x == null && y != null) return -1;

				int result = x.DateTarget.CompareTo(y.DateTarget);
				if (result == 0) result = x.Text.CompareTo(y.Text);
				// Hash codes only break remaining ties. Equal hashes still return 0.
				if (result == 0) result = x.GetHashCode().CompareTo(y.GetHashCode());
				return result;
			}
		}
	}
}
