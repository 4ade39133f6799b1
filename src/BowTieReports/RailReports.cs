/*
 * Builds two Word-document reports from a bow-tie case file. The first gathers every action in the
 * case file and assigns each one to the closest selected hazard above it. It then writes a section
 * for each bow-tie group and a heading for each hazard, listing that hazard's actions in sorted
 * order. The second counts Tripod incident diagrams per BRF code, draws the counts as a bar chart
 * image and then lists the diagrams the counts came from. Both follow the same sequence: create a
 * DocxHelper, set its properties, initialize it, write the content, save under a generated file
 * name and call FinishReport.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using Ralnono.OpenXml.Docx;
using Ralnono.Reporting;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms.DataVisualization.Charting;
namespace BowTieReports
{
	#region HazardActions
	public sealed class HazardActionReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
	{
		#region Constructor
		/// <summary>
		/// The parameterless constructor chains to the public one with an empty case file.
		/// </summary>
		private HazardActionReport() : this(BowTieReportSectionBase.CreateEmptyCaseFile()) { }
		#endregion Constructor

		#region C'tor
		/// <summary>
		/// If this is null when the report runs, it is filled with every hazard of every bow-tie
		/// group and stays filled on the instance. An empty list is kept as is, so no action
		/// matches and the report shows only the no-data message.
		/// </summary>
		public List<Hazard> SelectedHazards { get; set; }
		public HazardActionReport(BowTieCaseFile caseFile) : base(caseFile) { }
		#endregion C'tor
		#region Properties
		/// <summary>
		/// Decides whether a group section opens with a line break (the first group) or a page
		/// break (each later group).
		/// </summary>
		private bool _firstPagesOfSections = true;
		#endregion Properties

		#region BowTieReport
		public override string Title { get { return ReportStrings.RptActiontOfHazards_ActionMOfASelectionOfHazardM; } }
		public override string Category { get { return ReportStrings.RptRailHazardActions_hToToolTipAppend; } }
		public override string Description { get { return string.Empty; } }
		public override BowTieCaseFile.LicenseEnum[] RequiredLicenses { get { return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP }; } }
		public override string ReportName { get { return ReportStrings.RptHazardAction_ReportDescriptionMinSelectedHazardsInSelectedBarriersMax; } }
		public override void GenerateReport()
		{
			Report(CaseContext, CaseFileTitle);
		}
		#endregion BowTieReport

		#region IHasTreeViewFilterTopLevelCriteria
		public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
		{
			get
			{
				TreeViewFilterTopLevelCrit criteria = new TreeViewFilterTopLevelCrit();
				// The filter requires a BowTieGroupContainer in the tree view selection.
				criteria.Required = new Type[] { typeof(BowTieGroupContainer) };
				return criteria;
			}
		}
		#endregion IHasTreeViewFilterTopLevelCriteria
        #region Others
        private void Report(BowTieCaseFile caseFile, string caseFileTitle)
		{
			// This is reset on every run so that a repeated generation again starts its first
			// group without a page break.
			_firstPagesOfSections = true;
			DocxHelper docx = DocxHelperFactory.CreateDocxHelper();
			string outputFileName = BowTieReportSectionBase.GenerateOutputFileName() + docx.FileExtension;
			docx.CaseFileName = caseFileTitle;
			docx.SubTitle = caseFile.ToTerm(Title);
			docx.SetFontBaseProperties(9f);
			DocxHelperFactory.InitializeDocument(docx,false);
			docx.SetFont(docx.FontHeader1);
			docx.Write(docx.SubTitle);
			docx.NewLine();
			docx.SetFont(docx.FontSubTitle);
			docx.Write(string.Format(ReportStrings.Report_CasePrefixWithTitle, caseFileTitle));
			if (SelectedHazards == null)
			{
				SelectedHazards = new List<Hazard>();
				foreach (BowTieGroup bowTieGroup in caseFile.BowTieGroupContainer.BowTieGroups)
				{
					foreach (Hazard hazard in bowTieGroup.Hazards)
					{
					SelectedHazards.Add(hazard);
					}
				}
			}
			List<BowTieGroup> groupsWithSelectedHazards = GetBowTieGroups(SelectedHazards);
			List<Tordaza.BowTieXP.Data.Action> actions = Tordaza.BowTieXP.Data.Action.CollectActions(caseFile);
			// Each selected hazard is seeded with an empty list before any lookups. This lets the
			// indexer calls here and in ProcessHazard succeed even for hazards with no actions. A
			// hazard listed twice simply overwrites its own empty list.
			Dictionary<Hazard, List<Tordaza.BowTieXP.Data.Action>> actionsByHazard = new Dictionary<Hazard, List<Tordaza.BowTieXP.Data.Action>>();
			foreach (Hazard hz in SelectedHazards)
			{
				actionsByHazard[hz] = new List<Tordaza.BowTieXP.Data.Action>();
			}
			int actionsOfSelectedBarriersCount = 0;
			foreach (Tordaza.BowTieXP.Data.Action action in actions)
			{
				// Each action is credited to the first selected hazard found walking up its
				// parents. For example, an action under a barrier under a threat under selected
				// hazard H lands in H's list. Actions with no selected ancestor are skipped.
				Hazard hazard = NearestSelectedHazard(action);
				if (hazard == null)
					continue;
				actionsByHazard[hazard].Add(action);
				actionsOfSelectedBarriersCount++;
			}
			// Only actions credited to a selected hazard are counted. When none are, a single
			// no-data message replaces every group section.
			if (actionsOfSelectedBarriersCount > 0)
			{
				foreach (BowTieGroup bowTieGroup in caseFile.BowTieGroupContainer.BowTieGroups)
				{
					// Groups are written in case-file order. Only groups returned by
					// GetBowTieGroups for the selection are included.
					if (groupsWithSelectedHazards.Contains(bowTieGroup))
					{
						ProcessBowTieGroup(caseFile, docx, bowTieGroup, actionsByHazard);
					}
				}
			}
			else
			{
				docx.SetFont(docx.FontNormal);
				docx.NewLine();
				docx.Write(NoDataMessage);
				docx.NewLine();
			}
			docx.SaveDocument(outputFileName);
			BowTieReportSectionBase.FinishReport(outputFileName);
		}
		/// <summary>
		/// Writes the group heading and then decides between a no-data line and the group's hazard
		/// subsections.
		/// </summary>
		private void ProcessBowTieGroup(BowTieCaseFile caseFile, DocxHelper docx, BowTieGroup rail, Dictionary<Hazard, List<Tordaza.BowTieXP.Data.Action>> actionsByHazard)
		{
			if (_firstPagesOfSections)
			{ docx.NewLine(); _firstPagesOfSections = false; }
			else
			{ docx.NewPage(); }

			docx.SetFont(docx.FontHeader2);
			docx.Write(caseFile.ToTerm(ReportStrings.Term_BowTieGroup));
			docx.Write(rail.Text);
			docx.NewLine();

			bool foundActions = false;

			foreach (Hazard hazard in rail.Hazards)
			{
				// ContainsKey is needed because a group can also hold hazards that were not
				// selected and therefore have no dictionary entry.
				if (actionsByHazard.ContainsKey(hazard) && actionsByHazard[hazard].Count > 0)
				{
					foundActions = true;
					break;
				}
			}
			if (!foundActions)
			{
				docx.SetFont(docx.FontNormal);
				docx.Write(NoDataMessage);
				docx.NewLine();
			}
			else
			{
				foreach (Hazard hazard in rail.Hazards)
				{
					// Only selected hazards get a subsection. A selected hazard without actions
					// still gets its heading, followed by the no-data message written in
					// ProcessHazard.
					if (SelectedHazards.Contains(hazard))
					{ ProcessHazard(caseFile, docx, hazard, actionsByHazard); }
				}
			}
		}
		private void ProcessHazard(BowTieCaseFile caseFile, DocxHelper docx, Hazard hazard, Dictionary<Hazard, List<Tordaza.BowTieXP.Data.Action>> actionsByHazard)
		{
			docx.NewLine();
			docx.SetFont(docx.FontHeader3);
			docx.Write(caseFile.ToTerm(ReportStrings.Term_Hazard));
			docx.Write(hazard.Text);
			docx.NewLine();

			bool foundActions = actionsByHazard[hazard].Count > 0;
			if (!foundActions)
			{
				docx.SetFont(docx.FontNormal);
				docx.Write(NoDataMessage);
				docx.NewLine();
			}
			else
			{
				// The sort changes the list stored in the dictionary itself, so the sorted order
				// stays on the shared dictionary.
				actionsByHazard[hazard].Sort(new ActionComparer());
				foreach (Tordaza.BowTieXP.Data.Action action in actionsByHazard[hazard])
				{ WriteAction(caseFile, docx, action); }
			}
		}
		/// <summary>
		/// Walks up the Parent chain recursively. It returns the entity itself if it is a selected
		/// hazard, otherwise the nearest selected ancestor, or null once the chain runs out. An
		/// empty selection short-circuits to null at every level.
		/// </summary>
		private Hazard NearestSelectedHazard(Entity ent)
		{
			if (ent == null)
				return null;
			if (SelectedHazards.Count == 0)
				return null;
			Hazard te = ent as Hazard;
			if (te != null && SelectedHazards.Contains(te))
				return te;
			return NearestSelectedHazard(ent.Parent);
		}
		#endregion Others
	}
	#endregion HazardActions
	#region IncidentTripodBRFCharts
	public sealed class TripodIncidentReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
	{
		#region Constructor
		private TripodIncidentReport() : this(BowTieReportSectionBase.CreateEmptyCaseFile()) { }
		#endregion Constructor


		#region C'tor
		/// <summary>
		/// Public field that callers may fill before generating. If it is null at report time, it
		/// is filled with every diagram in the case file whose methodology is Tripod, and it is
		/// kept afterwards.
		/// </summary>
		public List<IncidentDiagram> TripodDiagrams = null;
		public TripodIncidentReport(BowTieCaseFile caseFile) : base(caseFile) { }
		#endregion C'tor


		#region BowTieReport
		public override string Title { get { return ReportStrings.RptIncidentTripodBRFCharts_BrfCodeSProfile; } }
		public override string Category { get { return ReportStrings.RptBrfCodesProfileOfSelectedIncidents_hToToolTipAppend + BowTieCaseFile.LicenseEnum.Tripod.ToString(); } }
		public override string Description { get { return string.Empty; } }
		/// <summary>
		/// The two licenses are combined with a bitwise OR into a single enum value inside the
		/// one-element array.
		/// </summary>
		public override BowTieCaseFile.LicenseEnum[] RequiredLicenses { get { return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.IncidentXP | BowTieCaseFile.LicenseEnum.Tripod }; } }
		public override string ReportName { get { return ReportStrings.RptTripodBRFNoOfIncidentsWithEachBRFCode_BRFCodeSProfile; } }
		public override void GenerateReport()
		{
			Report(CaseContext, CaseFileTitle);
		}
		#endregion BowTieReport
		#region IHasTreeViewFilterTopLevelCriteria
		public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
		{
			get
			{
				TreeViewFilterTopLevelCrit criteria = new TreeViewFilterTopLevelCrit();
				// The filter requires both an incident container and a BRF code container in the
				// selection.
				criteria.Required = new Type[] { typeof(IncidentContainer), typeof(BrfCodeContainer) };
				return criteria;
			}
		}
		#endregion IHasTreeViewFilterTopLevelCriteria
		#region Methods
		private void Report(BowTieCaseFile caseFile, string caseFileTitle)
		{
			DocxHelper docx = DocxHelperFactory.CreateDocxHelper();
			string outputFileName = BowTieReportSectionBase.GenerateOutputFileName() + docx.FileExtension;
			docx.SetFontBaseProperties(8f);
			docx.CaseFileName = caseFileTitle;
			docx.SubTitle = caseFile.ToTerm(Title);
			DocxHelperFactory.InitializeDocument(docx,true);
			if (TripodDiagrams == null)
			{
				TripodDiagrams = new List<IncidentDiagram>();
				foreach (Incident incident in caseFile.Incidents.Incidents)
				{
					foreach (IncidentDiagram incidentDiagram in incident.IncidentDiagrams)
					{
						if (incidentDiagram.MethodologyType == IncidentDiagram.MethodologyTypes.Tripod)
						TripodDiagrams.Add(incidentDiagram);
					}
				}
			}
			// Maps each BRF code to the entities counted for it across the chosen diagrams. With
			// no keys, the report writes a result line with the no-data message instead of a
			// chart.
			Dictionary<BrfCode, List<Entity>> profile = IncidentDiagram.GetTripodBrfProfileCounts(TripodDiagrams);
			bool foundData = profile.Keys.Count > 0;
			if (foundData)
			{
				InsertInformativeContents(docx, caseFile, profile, caseFile.ToTerm(Title));
			}
			else
			{
				docx.NewLine();
				WriteResultLine(ReportStrings.Report_Result, NoDataMessage, 10, docx);
			}
			// The source list takes one of three forms. A single diagram gets one italic-labelled
			// line, two or more get a bordered two-column table of incident description with
			// diagram name, and date. No diagrams at all get nothing.
			if (TripodDiagrams.Count == 1)
			{
				docx.NewLine();
				docx.SetFont(docx.FontNormalItalic);
				docx.Write(caseFile.ToTerm(ReportStrings.Report_FromIncidentDiagram));
				docx.SetFont(docx.FontNormal);
				IncidentDiagram incidentDiagram = TripodDiagrams[0];
				docx.Write(incidentDiagram.Incident.Description + ReportStrings.Report_IncidentDiagramSeparator + incidentDiagram.Name);
			}
			else if (TripodDiagrams.Count > 1)
			{
				// These relative widths, 45 and 25, are shared by the header row and every data
				// row so the columns line up.
				int[] columnWidths = new int[] { 45, 25 };
				Cell[] cells = docx.GetNewCells(columnWidths);
				cells[0].Font = docx.FontHeader2a;
				cells[0].Value = caseFile.ToTerm(ReportStrings.Report_FromIncidentDiagram);
				cells[1].Value = caseFile.ToTerm(ReportStrings.Field_Date);
				docx.WriteTableRow(cells);
				foreach (IncidentDiagram incidentDiagram in TripodDiagrams)
				{
					cells = docx.GetNewCells(columnWidths);
					Cell.SetBorders(cells, true);
					cells[0].Value = incidentDiagram.Incident.Description + ReportStrings.Report_IncidentDiagramSeparator + incidentDiagram.Name;
					cells[1].Value = incidentDiagram.Incident.FormattedDateAndTime;
					docx.WriteTableRow(cells);
				}
			}
			docx.SaveDocument(outputFileName);
			BowTieReportSectionBase.FinishReport(outputFileName);
		}
		private void InsertInformativeContents(DocxHelper docx, BowTieCaseFile caseFile, Dictionary<BrfCode, List<Entity>> counts, string tableTitle)
		{
			List<DataPoint> dataPoints = new List<DataPoint>();
			// Every BRF code in the case context gets a bar, not only the codes present in the
			// profile. A code missing from the counts is plotted at zero, with the loop index as
			// its x value and the code text as its axis label.
			BrfCode[] brfCodes = CaseContext.GetAllEntitiesForBinding(typeof(BrfCode)).Cast<BrfCode>().ToArray();
			for (int i = 0; i < brfCodes.Length; i++)
			{
				BrfCode brfCode = brfCodes[i];
				int entityCount = 0;
				List<Entity> entities;
				if (counts.TryGetValue(brfCode, out entities))
					entityCount = entities.Count;
				DataPoint dp = new DataPoint(i, entityCount);
				dp.Color = brfCode.Color;
				dp.AxisLabel = brfCode.Code;
				dataPoints.Add(dp);
			}
			// The chart is drawn at 1000 by 500, rendered to PNG and inserted with size arguments
			// 2000 by 1000. Both the chart and the image are disposed once the insert returns.
			using (Chart chart = CreateChart(new Size(1000, 500), tableTitle, dataPoints, null))
			using (Image image = ChartToImage(chart, ChartImageFormat.Png))
			{
				docx.NewLine();
				docx.InsertImage(image, 2000, 1000, (ImageFormat)null);
			}
		}
		#endregion Methods
	}
	#endregion IncidentTripodBRFCharts
}
