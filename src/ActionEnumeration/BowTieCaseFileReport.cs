/*
 * Builds a Word (docx) report for barrier-based incident diagrams that lists, for each threat and
 * consequence, the bow tie controls linked to incident controls. GenerateDocument first picks the
 * incident diagrams if none were set, then CollectLinkages walks every group, hazard, threat and
 * consequence (down through escalation factors) and builds one ControlLinkage per linked control,
 * keyed by its threat or consequence. A subclass fills the cause counts through
 * RegisterIncidentControl. The writer methods then print an incident overview, then per group and
 * hazard a filtered diagram image and a register table with one row per linkage. The diagram
 * numbers in that table are positions in SelectedIncidentDiagrams, so the list must not change
 * between collecting and writing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Drawing;
using System.Text;

using Ralnono.Reporting;
using Ralnono.OpenXml.Docx;

using Tordaza.BowTieXP.Data;
using ies = Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Diagram;

namespace ActionEnumeration
{
	/// <summary>
	/// Shared report for one incident methodology: subclasses give the license, the methodology and
	/// the per-incident-control cause counting. The cause type arguments are used only for the
	/// register column headers and to list candidate causes in WriteControlRow; the counts
	/// themselves are keyed on the base cause types.
	/// </summary>
	public abstract class BowTieCaseFileReport<TLevel1Cause, TLevel2Cause, TLevel3Cause>
		: BowTieReportSectionBase, Tordaza.BowTieXP.Data.IHasTreeViewFilterTopLevelCriteria, IReportLinkage
		where TLevel1Cause : Tordaza.BowTieXP.Data.Incidents.Level1Cause
		where TLevel2Cause : Tordaza.BowTieXP.Data.Incidents.Level2Cause
		where TLevel3Cause : Tordaza.BowTieXP.Data.Incidents.Level3Cause
	{
		#region "class ControlLinkage"
		/// <summary>
		/// Collects what one bow tie control contributes to a register row. CollectControlLinkages
		/// fills the incident controls, siblings, diagrams and appearance counts. The subclass
		/// fills the cause counts and notes through RegisterIncidentControl. WriteControlRow reads
		/// all of these back.
		/// </summary>
		protected sealed class ControlLinkage
		{
			public ControlLinkage(Tordaza.BowTieXP.Data.BowTieControl bowTieControl)
			{
				this.BowTieControl = bowTieControl;
			}

			/// <summary>
			/// Gets the bow tie control.
			/// </summary>
			/// <value>The bow tie control.</value>
			public Tordaza.BowTieXP.Data.BowTieControl BowTieControl { get; private set; }

			/// <summary>
			/// The incident controls linked to the bow tie control.
			/// </summary>
			public List<Tordaza.BowTieXP.Data.Incidents.IncidentControl> incidentControls = new List<Tordaza.BowTieXP.Data.Incidents.IncidentControl>();

			/// <summary>
			/// The other controls with the same register key that have no incident links.
			/// </summary>
			public List<Tordaza.BowTieXP.Data.BowTieControl> siblingControls = new List<Tordaza.BowTieXP.Data.BowTieControl>();

			/// <summary>
			/// The number of occurrences per level 1 cause.
			/// </summary>
			public Dictionary<Tordaza.BowTieXP.Data.Incidents.Level1Cause, int> level1Counts = new Dictionary<Tordaza.BowTieXP.Data.Incidents.Level1Cause, int>();

			/// <summary>
			/// The number of occurrences per level 2 cause.
			/// </summary>
			public Dictionary<Tordaza.BowTieXP.Data.Incidents.Level2Cause, int> level2Counts = new Dictionary<Tordaza.BowTieXP.Data.Incidents.Level2Cause, int>();

			/// <summary>
			/// The number of occurrences per level 3 cause.
			/// </summary>
			public Dictionary<Tordaza.BowTieXP.Data.Incidents.Level3Cause, int> level3Counts = new Dictionary<Tordaza.BowTieXP.Data.Incidents.Level3Cause, int>();

			/// <summary>
			/// Additional entries for the level 1 cause column.
			/// </summary>
			public List<string> level1Notes = new List<string>();

			/// <summary>
			/// Additional entries for the level 2 cause column.
			/// </summary>
			public List<string> level2Notes = new List<string>();

			/// <summary>
			/// Additional entries for the level 3 cause column.
			/// </summary>
			public List<string> level3Notes = new List<string>();

			/// <summary>
			/// Gets or sets the diagrams the control appears in.
			/// </summary>
			/// <value>The diagrams the control appears in.</value>
			public List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram> diagrams = new List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram>();

			/// <summary>
			/// The number of incident controls per appearance.
			/// </summary>
			public Dictionary<Tordaza.BowTieXP.Data.Incidents.IncidentControl.Appearances, int> appearanceCounts = new Dictionary<Tordaza.BowTieXP.Data.Incidents.IncidentControl.Appearances, int>();
		}
		#endregion

		/// <summary>
		/// Setting this before GenerateReport limits the report to those diagrams. If it is left
		/// null, GenerateDocument fills it on first use and keeps it for later runs.
		/// </summary>
		public List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram> SelectedIncidentDiagrams
		{
			get { return this.selectedIncidentDiagrams; }
			set { this.selectedIncidentDiagrams = value; }
		}

		/// <summary>
		/// Combined with the document generator license in RequiredLicenses.
		/// </summary>
		protected abstract Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum License { get; }
		/// <summary>
		/// Used in Category and ReportName, so each subclass gets its own entry.
		/// </summary>
		protected abstract Tordaza.BowTieXP.Data.Incidents.IncidentDiagram.MethodologyTypes Methodology { get; }
		/// <summary>
		/// Called once for every linked incident control during collection, after the diagram and
		/// appearance counts have been updated. Counts recorded here through
		/// CountLevel1Cause..CountLevel3Cause or added to the notes lists appear in the three cause
		/// columns.
		/// </summary>
		protected abstract void RegisterIncidentControl(
		 ControlLinkage linkage,
		 Tordaza.BowTieXP.Data.Incidents.IncidentControl incidentControl);

		/// <summary>
		/// Null means no selection yet. GetLinkedIncidentControls then accepts incident controls
		/// from any diagram.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram> selectedIncidentDiagrams;

		#region Construction
		/// <summary>
		/// Chains to the public constructor with an empty case file from the base class.
		/// </summary>
		private BowTieCaseFileReport()
			: this(BowTieReportSectionBase.CreateEmptyCaseFile())
		{ }

		/// <summary>
		/// Shared by WriteRegisterHeader and WriteControlRow so header and data cells line up;
		/// there are six entries, one per register column.
		/// </summary>
		readonly int[] registerColumnWidths = new int[] { 19, 6, 19, 19, 19, 15 };
		public BowTieCaseFileReport(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile)
			: base(caseFile)
		{ }
		#endregion

		/// <summary>
		/// Rebuilds the whole document; nothing is cached between runs except
		/// SelectedIncidentDiagrams.
		/// </summary>
		void Regenerate()
		{
			GenerateReport();
		}

		#region Constants
		public override string Title
		{
			get { return ReportStrings.RptBscatBowTieControls_BowTieControlMLinkedToBscatIncidentM; }
		}

		public override string Category
		{
			get { return StringTable.GetResourceString(392248) + this.Methodology.ToString(); }
		}

		public override string Description
		{
			get { return ""; }
		}

		public override Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum[] RequiredLicenses
		{
			// A single array entry whose value ORs the document generator flag with the subclass
			// license.
			get { return new Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum[] { Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum.CreateDocumentGenerator | this.License }; }
		}

		public override string ReportName
		{
			get { return this.Methodology.ToString() + StringTable.GetResourceString(392289); }
		}

		/// <summary>
		/// Built fresh on every read. It requires both the bow tie group container and the incident
		/// container types.
		/// </summary>
		public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
		{
			get 
			{ 
				TreeViewFilterTopLevelCrit tlc = new TreeViewFilterTopLevelCrit();
				tlc.Required = new Type[] { typeof(Tordaza.BowTieXP.Data.BowTieGroupContainer), typeof(Tordaza.BowTieXP.Data.Incidents.IncidentContainer) };
				return tlc;
			}
		}

		#endregion
		public override void GenerateReport()
		{
			GenerateDocument(
				this.CaseContext,
				this.CaseFileTitle);
		}

		/// <summary>
		/// Order matters: the diagram selection must exist before CollectLinkages, because
		/// GetLinkedIncidentControls filters on it, and the overview must be written from that same
		/// list so its numbering matches the register rows.
		/// </summary>
		void GenerateDocument(
			Tordaza.BowTieXP.Data.BowTieCaseFile caseFile,
			string caseFileTitle)
		{
			// With no case file nothing is written and no output file is produced.
			if (caseFile == null)
			{
				return;
			}
			string subTitle = caseFile.ToTerm(this.Title);

			DocxHelper docx = DocxHelperFactory.CreateDocxHelper();
			string fileName = BowTieReportSectionBase.GenerateOutputFileName() + docx.FileExtension;

			docx.CaseFileName = caseFileTitle;
			docx.SubTitle = subTitle;
			// Sets the base font size to 9 points; WriteControlRow uses a smaller 7-point font for
			// its rows.
			docx.SetFontBaseProperties(9f);

			DocxHelperFactory.InitializeDocument(docx, false);

			// Keys are only threats and consequences; controls under escalation factors are
			// credited to their owning threat or consequence. An entity with no linked controls
			// gets no key, and the writers use that to skip it.
			Dictionary<Tordaza.BowTieXP.Data.Entity,
				List<ControlLinkage>>
				linkagesByEntity = new Dictionary<Tordaza.BowTieXP.Data.Entity,
				List<ControlLinkage>>();
			List<string> registerKeys = new List<string>();
			Dictionary<string, List<Tordaza.BowTieXP.Data.BowTieControl>> register
			 = new Dictionary<string, List<Tordaza.BowTieXP.Data.BowTieControl>>();

			// Default selection: every diagram of every incident whose IsBarrierBasedMethodology
			// is true, in incident order.
			if (this.SelectedIncidentDiagrams == null)
			{
				this.SelectedIncidentDiagrams = new List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram>();
				foreach (Tordaza.BowTieXP.Data.Incidents.Incident incident in this.CaseContext.Incidents.Incidents)
				{
					foreach (Tordaza.BowTieXP.Data.Incidents.IncidentDiagram incidentDiagram in incident.IncidentDiagrams)
						if (incidentDiagram.IsBarrierBasedMethodology) SelectedIncidentDiagrams.Add(incidentDiagram);
				}
			}

			CollectLinkages(
				caseFile,
				linkagesByEntity,
				registerKeys,
				register);
			// The overview is written before the group sections and numbers the diagrams 1, 2, 3
			// and so on. WriteControlRow uses the same numbers.
			this.WriteIncidentOverview(
				docx,
				caseFile);

			foreach (Tordaza.BowTieXP.Data.BowTieGroup group in caseFile.BowTieGroupContainer.BowTieGroups)
			{
				WriteBowTieGroup(
					docx,
					caseFile,
					group,
					linkagesByEntity);
			}

			docx.SaveDocument(fileName);
			// Runs only after the document has been saved to disk.
			BowTieReportSectionBase.FinishReport(fileName);
		}

		/// <summary>
		/// Writes a heading and a four-column table of the selected diagrams. The column widths 5,
		/// 20, 50 and 25 add up to 100.
		/// </summary>
		void WriteIncidentOverview(
			DocxHelper docx,
			Tordaza.BowTieXP.Data.BowTieCaseFile caseFile)
		{
			docx.SetFont(docx.FontHeader1);
			docx.Write(caseFile.ToTerm(StringTable.GetResourceString(392318)));
			docx.Hr();

			docx.SetFont(docx.FontNormal);
			int[] widths = new int[] { 5, 20, 50, 25 };
			Cell[] cells = docx.GetNewCells(widths);
			Cell.SetFont(cells, docx.FontTableColumnHeader);

			cells[0].Value = StringTable.GetResourceString(202343);
			cells[0].HorizontalAlign = HorizontalAlignment.Right;
			cells[1].Value = caseFile.ToTerm(StringTable.GetResourceString(186805));
			cells[1].HorizontalAlign = HorizontalAlignment.Center;
			cells[2].Value = caseFile.ToTerm(StringTable.GetResourceString(392357));
			cells[3].Value = caseFile.ToTerm(StringTable.GetResourceString(392406));
			docx.WriteTableRow(cells);

			for (int ciDiagram = 0; ciDiagram < this.SelectedIncidentDiagrams.Count; ciDiagram++)
			{
				Tordaza.BowTieXP.Data.Incidents.IncidentDiagram incidentDiagram
					= this.SelectedIncidentDiagrams[ciDiagram];
				Tordaza.BowTieXP.Data.Incidents.Incident incident
					 = (Tordaza.BowTieXP.Data.Incidents.Incident)incidentDiagram.Parent;

				cells = docx.GetNewCells(widths);
				Cell.SetBorders(cells, true);
				cells[0].HorizontalAlign = HorizontalAlignment.Right;
				cells[0].Font = docx.FontTableColumnHeader;
				// One-based row number; a diagram at index 0 shows as 1.
				cells[0].Value = ciDiagram + 1;
				cells[1].HorizontalAlign = HorizontalAlignment.Center;

				// An incident whose DateAndTime equals DateTimeOffset.MinValue gets an empty date
				// cell.
				if (incident.DateAndTime != DateTimeOffset.MinValue)
					cells[1].Value = incident.FormattedDateAndTime;
				cells[2].Value = incident.Description;
				cells[3].Value = incidentDiagram.Name;
				docx.WriteTableRow(cells);
			}
		}

		/// <summary>
		/// Writes the group heading and its hazards only when at least one threat or consequence
		/// under the group has linkages. Groups without linkages produce no output.
		/// </summary>
		void WriteBowTieGroup(
			DocxHelper docx,
			Tordaza.BowTieXP.Data.BowTieCaseFile caseFile,
			Tordaza.BowTieXP.Data.BowTieGroup group,
			Dictionary<Tordaza.BowTieXP.Data.Entity, List<ControlLinkage>>
			 linkagesByEntity)
		{
			bool isFirst = true;
			if (this.GroupHasLinkages(group, linkagesByEntity))
			{
				if (isFirst) isFirst = false;
				else docx.NewPage();

				docx.SetFont(docx.FontHeader1);
				docx.Write(
					group.GetTypeDescription()
					 + StringTable.GetResourceString(35671)
					 + group.Text);
				docx.Hr();

				foreach (Tordaza.BowTieXP.Data.Hazard hazard in group.Hazards)
				{
					WriteHazard(
						docx,
						caseFile,
						hazard,
						linkagesByEntity);
				}
			}
		}

		/// <summary>
		/// A key entity is a threat or consequence, so its parent is a hazard and its grandparent
		/// is the group.
		/// </summary>
		bool GroupHasLinkages(
			Tordaza.BowTieXP.Data.BowTieGroup group,
			Dictionary<Tordaza.BowTieXP.Data.Entity, List<ControlLinkage>>
			 linkagesByEntity)
		{
			foreach (Tordaza.BowTieXP.Data.Entity entity in linkagesByEntity.Keys)
			{
				if (entity.Parent.Parent == group)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Hazards without linked entities are skipped. Threats are written before consequences,
		/// each in list order.
		/// </summary>
		void WriteHazard(
			DocxHelper docx,
			Tordaza.BowTieXP.Data.BowTieCaseFile caseFile,
			Tordaza.BowTieXP.Data.Hazard hazard,
			Dictionary<Tordaza.BowTieXP.Data.Entity, List<ControlLinkage>>
			 linkagesByEntity)
		{
			if (this.HazardHasLinkages(
				hazard,
				linkagesByEntity))
			{
				docx.NewLine();

				docx.SetFont(docx.FontHeader2);
				docx.Write(
					hazard.GetTypeDescription()
					 + StringTable.GetResourceString(35671)
					 + hazard.Text);

				foreach (Tordaza.BowTieXP.Data.Threat threat in hazard.Threats)
				{
					WriteEntity(
						docx,
						caseFile,
						hazard,
						threat,
						linkagesByEntity);
				}
				foreach (Tordaza.BowTieXP.Data.Consequence consequence in hazard.Consequences)
				{
					WriteEntity(
						docx,
						caseFile,
						hazard,
						consequence,
						linkagesByEntity);
				}
			}
		}

		bool HazardHasLinkages(
			Tordaza.BowTieXP.Data.Hazard hazard,
			Dictionary<Tordaza.BowTieXP.Data.Entity, List<ControlLinkage>>
			 linkagesByEntity)
		{
			foreach (Tordaza.BowTieXP.Data.Entity entity in linkagesByEntity.Keys)
			{
				if (entity.Parent == hazard)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Writes a colored title block (blue for threats, red for consequences), a line naming the
		/// hazard's top event, the filtered diagram image, the register header and one row per
		/// linked control. Does nothing for entities that are not keys.
		/// </summary>
		void WriteEntity(
			DocxHelper docx,
			Tordaza.BowTieXP.Data.BowTieCaseFile caseFile,
			Tordaza.BowTieXP.Data.Hazard hazard,
			Tordaza.BowTieXP.Data.Entity entity,
			Dictionary<Tordaza.BowTieXP.Data.Entity, List<ControlLinkage>>
			 linkagesByEntity)
		{
			if (linkagesByEntity.ContainsKey(entity))
			{
				System.Drawing.Color foreColor, backColor;
				if (entity is Tordaza.BowTieXP.Data.Threat)
				{
					foreColor = System.Drawing.Color.White;
					backColor = System.Drawing.Color.Blue;
				}
				else
				{
					foreColor = System.Drawing.Color.White;
					backColor = System.Drawing.Color.Red;
				}

				docx.SetFont(docx.FontNormal);
				docx.NewLine();
				int[] widths = new int[] { 100 };
				Cell[] cells = docx.GetNewCells(widths);
				Cell.SetFont(cells, docx.FontHeader3);
				Cell.SetColors(cells, foreColor, backColor);
				cells[0].Value =
				 entity.GetTypeDescription()
				 + StringTable.GetResourceString(35671)
				 + entity.Text;
				docx.WriteTableRow(cells);

				cells = docx.GetNewCells(widths);
				Cell.SetColors(cells, foreColor, backColor);
				cells[0].Font = docx.FontNormalItalic;
				cells[0].Value = caseFile.ToTerm(StringTable.GetResourceString(392455))
				 + hazard.TopEvent + StringTable.GetResourceString(9883);
				docx.WriteTableRow(cells);

				List<ControlLinkage>
				 entityLinkages = linkagesByEntity[entity];

				docx.NewLine();
				this.WriteEntityDiagram(
				 docx,
				 caseFile,
				 entity);

				WriteRegisterHeader(
				 docx,
				 caseFile);

				// Both branches pass the entity's own linkages, so escalation factor controls are
				// matched against the same list.
				if (entity is Tordaza.BowTieXP.Data.Threat)
				{
					WriteControls(
						docx,
						caseFile,
						entity,
						((Tordaza.BowTieXP.Data.Threat)entity).BowTieControls,
						entityLinkages);
				}
				else
				{
					WriteControls(
						docx,
						caseFile,
						entity,
						((Tordaza.BowTieXP.Data.Consequence)entity).BowTieControls,
						entityLinkages);
				}

				docx.NewLine();
			}
		}

		void WriteRegisterHeader(
			DocxHelper docx,
			Tordaza.BowTieXP.Data.BowTieCaseFile caseFile)
		{
			Cell[] cells = docx.GetNewCells(this.registerColumnWidths);
			Cell.SetBorders(cells, true);
			Cell.SetFont(cells, docx.FontTableColumnHeader);
			Cell.SetHorizontalAlign(cells, HorizontalAlignment.Center);

			cells[0].Value = caseFile.ToTerm(StringTable.GetResourceString(5628));
			cells[1].Value = caseFile.ToTerm(StringTable.GetResourceString(392502));
			cells[2].Value = caseFile.GetTypeDescription(typeof(TLevel1Cause));
			cells[3].Value = caseFile.GetTypeDescription(typeof(TLevel2Cause));
			cells[4].Value = caseFile.GetTypeDescription(typeof(TLevel3Cause));
			cells[5].Value = caseFile.ToTerm(StringTable.GetResourceString(186583));
			docx.NewLine();
			docx.WriteTableRow(cells);
		}

		/// <summary>
		/// Draws the entity's hazard with a filter stack that combines the selected diagrams with a
		/// descendant filter on this entity, in HideNonSelected mode.
		/// </summary>
		void WriteEntityDiagram(
			DocxHelper docx,
			Tordaza.BowTieXP.Data.BowTieCaseFile caseFile,
			Tordaza.BowTieXP.Data.Entity entity)
		{
			docx.NewLine();

			// Passes a copy of the selected diagrams, so the filter never holds the report's own
			// list.
			List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram>
			 diagrams = new List<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram>();
			foreach (Tordaza.BowTieXP.Data.Incidents.IncidentDiagram incidentDiagram in this.SelectedIncidentDiagrams)
			{
				diagrams.Add(incidentDiagram);
			}

			EntityList<BowTieControl> controls;
			Tordaza.BowTieXP.Data.Threat threat
				 = entity as Tordaza.BowTieXP.Data.Threat;

			if (threat != null)
			{
				controls = threat.BowTieControls;
			}
			else
			{
				// Any entity that is not a threat is cast to Consequence; that holds because the
				// callers only pass linkage keys.
				Tordaza.BowTieXP.Data.Consequence consequence
					 = (Tordaza.BowTieXP.Data.Consequence)entity;
				controls = consequence.BowTieControls;
			}

			// The registry's incident filter settings are copied into a new TraversalState, and
			// only that copy gets the diagram restriction.
			TraversalState incidentFilter
			 = new TraversalState();
			FilterRegistry.Instance.IncidentFilter.
			 CopySettingsTo(incidentFilter);

			incidentFilter.SetDiagrams(
			 diagrams, false);
			DescendantFilter descendantFilter
				 = new DescendantFilter(entity);
			FilterStack filterStack
				 = new FilterStack(DiagramFilterMode.HideNonSelected);

			filterStack.Set(
			 new IBowTieFilter[] { incidentFilter, descendantFilter });

			this.InsertHazardImage(
				docx,
				caseFile,
				(Tordaza.BowTieXP.Data.Hazard)entity.Parent,
				filterStack);
		}

		/// <summary>
		/// Renders the image into a memory stream and inserts it at 96 dpi on both axes. The stream
		/// is disposed when the using block ends, so InsertImage must read it inside the block.
		/// </summary>
		void InsertHazardImage(
			DocxHelper docx,
			Tordaza.BowTieXP.Data.BowTieCaseFile caseFile,
			Tordaza.BowTieXP.Data.Hazard hazard,
			FilterStack filters)
		{
			ImageOptions imageOptions = BowTieReportSectionBase.CreateImageOptions();
			using (MemoryStream ms = new MemoryStream())
			{
				ImageGenerator.DrawImage(hazard, imageOptions, ms, filters);
				docx.InsertImage(ms, imageOptions.ImageFormat, imageOptions.RenderedWidth, imageOptions.RenderedHeight, 96, 96);
			}
		}

		/// <summary>
		/// Walks the controls depth-first, with each control's escalation factor controls recursed
		/// right after it. A row is written only for controls that have a linkage, matched by
		/// reference. Recursion happens whether or not the parent control had a row.
		/// </summary>
		void WriteControls(
			DocxHelper docx,
			Tordaza.BowTieXP.Data.BowTieCaseFile caseFile,
			Tordaza.BowTieXP.Data.Entity owner,
			EntityList<BowTieControl> controls,
			List<ControlLinkage>
			 linkages)
		{
			foreach (BowTieControl listedControl in controls)
			{
				#region "BowTieControl"
				BowTieControl control = listedControl;
				foreach (ControlLinkage
				 linkage in linkages)
				{
					if (linkage.BowTieControl == control)
					{
						WriteControlRow(
							docx,
							caseFile,
							control,
							linkage);
						break;
					}
				}

				foreach (Tordaza.BowTieXP.Data.EscalationFactor escalationFactor in control.EscalationFactors)
				{
					WriteControls(
						docx,
						caseFile,
						escalationFactor,
						escalationFactor.BowTieControls,
						linkages);
				}
				#endregion
			}
		}

		/// <summary>
		/// Fills the six register cells in the header's column order: control name with
		/// effectiveness, diagram numbers, the three cause columns and appearances.
		/// </summary>
		void WriteControlRow(
			DocxHelper docx,
			Tordaza.BowTieXP.Data.BowTieCaseFile caseFile,
			Tordaza.BowTieXP.Data.BowTieControl control,
			ControlLinkage
			 linkage)
		{
			Cell[] cells = docx.GetNewCells(this.registerColumnWidths);
			Cell.SetBorders(cells, true);

			// These Font objects are 7-point variants of the normal font; the bold one is used for
			// the control name cell only.
			Font normalFont = new Font(
				docx.FontNormal.FontFamily,
			 7, docx.FontNormal.Style);
			Font boldFont = new Font(docx.FontNormal.FontFamily,
			 7, docx.FontNormal.Style | FontStyle.Bold);
			Cell.SetFont(cells, normalFont);

			StringBuilder sb = new StringBuilder();
			sb.Append(control.Name);
			sb.Append(StringTable.GetResourceString(5159));
			sb.Append(caseFile.ToTerm(StringTable.GetResourceString(392541) + control.Effectiveness.Description + StringTable.GetResourceString(9883)));
			cells[0].Value = sb.ToString();
			cells[0].Font = boldFont;

			sb = new StringBuilder();
			// Iterates over the selection, not linkage.diagrams, so numbers come out in overview
			// order. Example: if the linkage holds the diagrams at indices 2 and 0, the cell lists
			// 1 and then 3. Each number is followed by a separator, and trailing separator
			// characters are trimmed.
			for (int ciDiagram = 0; ciDiagram < this.SelectedIncidentDiagrams.Count; ciDiagram++)
			{
				Tordaza.BowTieXP.Data.Incidents.IncidentDiagram
				 incidentDiagram = this.SelectedIncidentDiagrams[ciDiagram];
				if (linkage.diagrams.Contains(
				 incidentDiagram))
				{
					sb.Append((ciDiagram + 1));
					sb.Append(StringTable.GetResourceString(6152));
				}
			}
			cells[1].Value = sb.ToString().Trim().TrimEnd(StringTable.GetResourceString(155166).ToCharArray());

			sb = new StringBuilder();
			// Causes are listed in the order GetAllEntitiesForLinking returns, not in the order
			// they were counted. Only causes with a count appear, each with its count before its
			// text.
			foreach (Tordaza.BowTieXP.Data.Entity cause in caseFile.GetAllEntitiesForLinking(typeof(TLevel1Cause)))
			{
				if (linkage.level1Counts.ContainsKey((Tordaza.BowTieXP.Data.Incidents.Level1Cause)cause))
				{
					sb.Append(StringTable.GetResourceString(5159));
					sb.Append(StringTable.GetResourceString(387048));
					int count = linkage.level1Counts[(Tordaza.BowTieXP.Data.Incidents.Level1Cause)cause];
					sb.Append(StringTable.GetResourceString(291003));
					sb.Append(count);
					sb.Append(StringTable.GetResourceString(146844));
					sb.Append(cause.Text);
				}
			}
			// When notes exist, one extra separator is added before them, and each note is then
			// preceded by its own separator.
			if (linkage.level1Notes.Count > 0)
				sb.Append(StringTable.GetResourceString(5159));
			foreach (string note in linkage.level1Notes)
			{
				sb.Append(StringTable.GetResourceString(5159));
				sb.Append(note);
			}
			cells[2].Value = sb.ToString().Trim();

			sb = new StringBuilder();
			foreach (Tordaza.BowTieXP.Data.Entity cause in caseFile.GetAllEntitiesForLinking(typeof(TLevel2Cause)))
			{
				if (linkage.level2Counts.ContainsKey((Tordaza.BowTieXP.Data.Incidents.Level2Cause)cause))
				{
					sb.Append(StringTable.GetResourceString(5159));
					sb.Append(StringTable.GetResourceString(387048));
					int count = linkage.level2Counts[(Tordaza.BowTieXP.Data.Incidents.Level2Cause)cause];
					sb.Append(StringTable.GetResourceString(291003));
					sb.Append(count);
					sb.Append(StringTable.GetResourceString(146844));
					sb.Append(cause.Text);
				}
			}
			if (linkage.level2Notes.Count > 0)
			{
				sb.Append(StringTable.GetResourceString(5159));
			}
			foreach (string note in linkage.level2Notes)
			{
				sb.Append(StringTable.GetResourceString(5159));
				sb.Append(note);
			}
			cells[3].Value = sb.ToString().Trim();

			sb = new StringBuilder();
			foreach (Tordaza.BowTieXP.Data.Entity cause in caseFile.GetAllEntitiesForLinking(typeof(TLevel3Cause)))
			{
				if (linkage.level3Counts.ContainsKey((Tordaza.BowTieXP.Data.Incidents.Level3Cause)cause))
				{
					sb.Append(StringTable.GetResourceString(5159));
					sb.Append(StringTable.GetResourceString(387048));
					int count = linkage.level3Counts[(Tordaza.BowTieXP.Data.Incidents.Level3Cause)cause];
					sb.Append(StringTable.GetResourceString(291003));
					sb.Append(count);
					sb.Append(StringTable.GetResourceString(146844));
					sb.Append(cause.Text);
				}
			}
			if (linkage.level3Notes.Count > 0)
				sb.Append(StringTable.GetResourceString(5159));
			foreach (string note in linkage.level3Notes)
			{
				sb.Append(StringTable.GetResourceString(5159));
				sb.Append(note);
			}
			cells[4].Value = sb.ToString().Trim();

			sb = new StringBuilder();
			// Appearances are printed in the order Enum.GetValues returns. Example: two incident
			// controls with one appearance and one with another give entries with counts 2 and 1.
			foreach (Tordaza.BowTieXP.Data.Incidents.IncidentControl.Appearances appearance in Enum.GetValues(typeof(Tordaza.BowTieXP.Data.Incidents.IncidentControl.Appearances)))
			{
				if (linkage.appearanceCounts.ContainsKey(appearance))
				{
					sb.Append(StringTable.GetResourceString(5159));
					sb.Append(StringTable.GetResourceString(387048));
					int count = linkage.appearanceCounts[appearance];
					sb.Append(StringTable.GetResourceString(291003));
					sb.Append(count);
					sb.Append(StringTable.GetResourceString(146844));
					sb.Append(caseFile.ToTerm(string.Format(StringTable.GetResourceString(392610), appearance.ToString())));
				}
			}
			cells[5].Value = sb.ToString().Trim();
			docx.WriteTableRow(cells);
		}

		/// <summary>
		/// The register groups every control in the case file under its register key.
		/// CollectControlLinkages looks up siblings in it, so the register must be built before the
		/// walk.
		/// </summary>
		void CollectLinkages(
			Tordaza.BowTieXP.Data.BowTieCaseFile caseFile,
			Dictionary<Tordaza.BowTieXP.Data.Entity, List<ControlLinkage>>
			 linkagesByEntity,
			List<string> registerKeys,
			Dictionary<string, List<Tordaza.BowTieXP.Data.BowTieControl>>
			 register)
		{
			Tordaza.BowTieXP.Data.BowTieControl.GetBowTieControlRegister(
				caseFile,
				registerKeys,
				register);

			foreach (Tordaza.BowTieXP.Data.BowTieGroup group in caseFile.BowTieGroupContainer.BowTieGroups)
			{
				foreach (Tordaza.BowTieXP.Data.Hazard hazard in group.Hazards)
				{
					foreach (Tordaza.BowTieXP.Data.Threat threat in hazard.Threats)
					{
						CollectControlLinkages(
							threat,
							threat.BowTieControls,
							linkagesByEntity,
							register);
					}
					foreach (Tordaza.BowTieXP.Data.Consequence consequence in hazard.Consequences)
					{
						CollectControlLinkages(
							consequence,
							consequence.BowTieControls,
							linkagesByEntity,
							register);
					}
				}
			}
		}

		/// <summary>
		/// Creates a linkage only for a control with at least one linked incident control in the
		/// selection. Escalation factor controls are then visited with the same entity, so they
		/// appear under the same threat or consequence.
		/// </summary>
		void CollectControlLinkages(
			Tordaza.BowTieXP.Data.Entity entity,
			Tordaza.BowTieXP.Data.IBowTieList controls,
			Dictionary<Tordaza.BowTieXP.Data.Entity, List<ControlLinkage>>
			 linkagesByEntity,
			Dictionary<string, List<Tordaza.BowTieXP.Data.BowTieControl>>
			 register)
		{
			foreach (Tordaza.BowTieXP.Data.BowTieControl listedControl in controls)
			{
				#region "BowTieControl"
				Tordaza.BowTieXP.Data.BowTieControl control = listedControl;
				List<Tordaza.BowTieXP.Data.Incidents.IncidentControl>
				 incidentControls = GetLinkedIncidentControls(control);
				if (incidentControls.Count > 0)
				{
					ControlLinkage linkage
				 	 = new ControlLinkage(control);
					linkage.incidentControls.AddRange(
					 incidentControls);
					string registerKey = control.GetRegisterKey();

					// Assumes every control's register key is in the register; a missing key makes
					// the indexer throw KeyNotFoundException. Siblings are the other controls
					// under that key that have no linked incident controls under the current
					// selection.
					foreach (Tordaza.BowTieXP.Data.BowTieControl sibling in register[registerKey])
					{
						if (sibling != control
						 && this.GetLinkedIncidentControls(sibling).Count == 0)
						{
							linkage.siblingControls.Add(sibling);
						}
					}

					if (!linkagesByEntity.ContainsKey(entity))
					{
						linkagesByEntity[entity] = new List<ControlLinkage>();
					}
					linkagesByEntity[entity].Add(linkage);

					// Example: incident controls from diagrams D1, D1 and D2 give diagrams [D1,
					// D2] without duplicates, while incidentControls keeps all three entries.
					foreach (Tordaza.BowTieXP.Data.Incidents.IncidentControl
					 incidentControl in incidentControls)
					{
						Tordaza.BowTieXP.Data.Incidents.IncidentDiagram
						 incidentDiagram = incidentControl.Incident;
						if (!linkage.diagrams.Contains(
						 incidentDiagram))
							linkage.diagrams.Add(incidentDiagram);
						if (!linkage.appearanceCounts.
						 ContainsKey(incidentControl.Appearance))
							linkage.appearanceCounts[incidentControl.Appearance] = 0;
						linkage.appearanceCounts[incidentControl.Appearance] += 1;
						RegisterIncidentControl(linkage, incidentControl);
					}
				}

				foreach (Tordaza.BowTieXP.Data.EscalationFactor escalationFactor in control.EscalationFactors)
				{
					CollectControlLinkages(
						entity,
						escalationFactor.BowTieControls,
						linkagesByEntity,
						register);
				}
				#endregion
			}
		}

		/// <summary>
		/// The first call for a cause sets its count to 1, and each further call adds one.
		/// </summary>
		protected void CountLevel1Cause(
		 ControlLinkage linkage,
		 Tordaza.BowTieXP.Data.Incidents.Level1Cause cause)
		{
			if (!linkage.level1Counts.ContainsKey(cause))
				linkage.level1Counts[cause] = 0;
			linkage.level1Counts[cause] += 1;
		}

		protected void CountLevel2Cause(
		 ControlLinkage linkage,
		 Tordaza.BowTieXP.Data.Incidents.Level2Cause cause)
		{
			if (!linkage.level2Counts.ContainsKey(cause))
				linkage.level2Counts[cause] = 0;
			linkage.level2Counts[cause] += 1;
		}

		protected void CountLevel3Cause(
		 ControlLinkage linkage,
		 Tordaza.BowTieXP.Data.Incidents.Level3Cause cause)
		{
			if (!linkage.level3Counts.ContainsKey(cause))
				linkage.level3Counts[cause] = 0;
			linkage.level3Counts[cause] += 1;
		}

		/// <summary>
		/// Finds incident controls that point at this control through back links, skipping links on
		/// the clipboard and links whose parent is not an IncidentControl. When a selection exists,
		/// only incident controls in a selected diagram count.
		/// </summary>
		List<Tordaza.BowTieXP.Data.Incidents.IncidentControl> GetLinkedIncidentControls(
			Tordaza.BowTieXP.Data.BowTieControl control)
		{
			List<Tordaza.BowTieXP.Data.Incidents.IncidentControl> result
					 = new List<Tordaza.BowTieXP.Data.Incidents.IncidentControl>();

			foreach (BackLink backLink in control.BackLinks)
			{
				if (backLink.IsOnClipboard)
				{
					continue;
				}
				if (backLink.Parent is Tordaza.BowTieXP.Data.Incidents.IncidentControl)
				{
					Tordaza.BowTieXP.Data.Incidents.IncidentControl incidentControl
					 = (Tordaza.BowTieXP.Data.Incidents.IncidentControl)backLink.Parent;

					if (this.SelectedIncidentDiagrams == null
					 || this.SelectedIncidentDiagrams.Contains(incidentControl.Incident)) 
						result.Add(incidentControl);
				}
			}
			return result;
		}
	}
}
