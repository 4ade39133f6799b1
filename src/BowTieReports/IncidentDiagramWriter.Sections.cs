using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

using Northwoods.Go;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using DocumentFormat.OpenXml.Wordprocessing;
using Ralnono.OpenXml.Docx;

namespace ActionEnumeration;

/// <summary>
/// The incident report's sections: people involved, timelines and the tree cut-up, each with the
/// variants a content control's options ask for, and writing the report into a chosen file.
/// </summary>
public sealed partial class IncidentDiagramWriter
{
	#region Writing a report file

	/// <summary>
	/// Writes the report of the incident into the file at path: a new file from the template (the
	/// built-in one when the template path is empty or missing), or the existing file filled anew,
	/// copied aside first with createBackups. With restoreCutups, tree cut-up sections that were
	/// deleted from the file are written again. Any failure comes back in error.
	/// </summary>
	public void Write(bool createNew, string templatePath, bool createBackups, string path, Incident incident,
		Image plotPlanImage, Image geoLocationImage, IncidentDiagram diagram, List<IncidentDiagram> timelines,
		bool startFile, bool restoreCutups, out Exception error)
	{
		error = null;
		try
		{
			Incident = incident;
			IncidentDiagram = diagram;
			TimelineDiagrams = timelines;
			IncidentPlotPLanLocationImage = plotPlanImage;
			IncidentGeoLocationImage = geoLocationImage;
			IsCauseLookupDisabled = restoreCutups;

			string source = createNew ? templatePath : path;
			if (createNew && !File.Exists(source)) source = BuiltInTemplate;
			if (!createNew && createBackups && File.Exists(path))
				File.Copy(path, path + ".bak", true);
			using (DocxHelper docx = DocxHelperFactory.CreateDocxHelper())
			{
				docx.CaseFileName = CaseFileTitle;
				docx.SubTitle = Title;
				if (!string.IsNullOrEmpty(source) && File.Exists(source))
					docx.OpenDocument(null, source);
				else
					docx.OpenDocument(false);
				FillDocument(docx);
				docx.SaveDocument(path);
			}
			if (startFile) FinishReport(path);
		}
		catch (Exception ex)
		{
			error = ex;
		}
	}

	/// <summary>
	/// A control whose option names a variant of its section (tag and option joined, as in
	/// "IncidentXPTimeline;InLandscape") is written by that variant's handler.
	/// </summary>
	private bool TryFillCommonControl(DocxHelper docx, SdtElement control, string tag, string[] options)
	{
		foreach (string option in options)
		{
			CauseHandler handler;
			if (CauseHandlers.TryGetValue(tag + option, out handler))
			{
				handler(docx, this, control, options);
				return true;
			}
		}
		return false;
	}

	/// <summary>A control without a variant option is written by its tag's handler.</summary>
	private void FillHandledControl(DocxHelper docx, SdtElement control, string tag, string[] options)
	{
		CauseHandler handler;
		if (CauseHandlers.TryGetValue(tag, out handler))
			handler(docx, this, control, options);
	}

	#endregion

	#region People involved

	private static void WritePeopleInvolved(DocxHelper docx, IncidentDiagramWriter writer, SdtElement control, string[] options)
	{
		WritePeopleInvolved(docx, writer, control, true);
	}

	private static void WritePeopleInvolvedHideDiagram(DocxHelper docx, IncidentDiagramWriter writer, SdtElement control, string[] options)
	{
		WritePeopleInvolved(docx, writer, control, false);
	}

	/// <summary>
	/// The actors of the incident's timelines, once each; with pictures, the plot plan and geo
	/// location pictures of the incident above them.
	/// </summary>
	private static void WritePeopleInvolved(DocxHelper docx, IncidentDiagramWriter writer, SdtElement control, bool withPictures)
	{
		docx.SdtSetWritingContext(control);
		DiagramContext context = writer.diagramContext;
		if (withPictures)
		{
			foreach (Image image in new[] { context.IncidentPlotPLanLocationImage, context.IncidentGeoLocationImage })
			{
				if (image == null) continue;
				docx.InsertImage(image, image.Width, image.Height);
				docx.NewLine();
			}
		}
		List<TimelineActor> actors = new List<TimelineActor>();
		foreach (IncidentDiagram timeline in context.TimelineDiagrams ?? new List<IncidentDiagram>())
			foreach (TimelineActor actor in timeline.TimelineActors)
				if (!actors.Contains(actor)) actors.Add(actor);
		if (actors.Count == 0) return;

		ReportTemplateBase.WriteHeading(docx, actors[0].GetPluralTypeDescription());
		int[] cellPercents = { 20, 30, 50 };
		var cells = docx.GetNewCells(cellPercents);
		cells[0].Value = actors[0].GetPropertyDescription("Code");
		cells[1].Value = actors[0].GetPropertyDescription("Description");
		cells[2].Value = actors[0].GetPropertyDescription("LongDescription");
		docx.WriteTableRow(cells);
		foreach (TimelineActor actor in actors)
		{
			cells = docx.GetNewCells(cellPercents);
			cells[0].Value = actor.Code;
			cells[1].Value = actor.Description;
			cells[2].Value = actor.LongDescription;
			docx.WriteTableRow(cells);
		}
	}

	#endregion

	#region Timeline

	private static void WriteTimeline(DocxHelper docx, IncidentDiagramWriter writer, SdtElement control, string[] options)
	{
		WriteTimelines(docx, writer, control, true, null);
	}

	private static void WriteTimelineHideDetails(DocxHelper docx, IncidentDiagramWriter writer, SdtElement control, string[] options)
	{
		WriteTimelines(docx, writer, control, true, null, false);
	}

	private static void WriteTimelineHideDiagrams(DocxHelper docx, IncidentDiagramWriter writer, SdtElement control, string[] options)
	{
		WriteTimelines(docx, writer, control, false, null);
	}

	private static void WriteTimelineInLandscape(DocxHelper docx, IncidentDiagramWriter writer, SdtElement control, string[] options)
	{
		WriteTimelines(docx, writer, control, true, true);
	}

	private static void WriteTimelineInPortrait(DocxHelper docx, IncidentDiagramWriter writer, SdtElement control, string[] options)
	{
		WriteTimelines(docx, writer, control, true, false);
	}

	/// <summary>
	/// Each timeline of the report: its name, with pictures its diagram, and with details its events
	/// column by column. With landscape set, the section starts on a new page of that orientation.
	/// </summary>
	private static void WriteTimelines(DocxHelper docx, IncidentDiagramWriter writer, SdtElement control, bool withPictures, bool? landscape, bool withDetails = true)
	{
		docx.SdtSetWritingContext(control);
		List<IncidentDiagram> timelines = writer.diagramContext.TimelineDiagrams;
		if (timelines == null || timelines.Count == 0) return;
		if (landscape.HasValue) docx.NewPage(landscape.Value);
		foreach (IncidentDiagram timeline in timelines)
		{
			ReportTemplateBase.WriteHeading(docx, timeline.Name);
			if (withPictures)
			{
				GoDocument document = new GoDocument();
				new ColumnLayout().Build(document, timeline);
				InsertPicture(docx, document);
			}
			if (!withDetails) { docx.NewLine(); continue; }
			int[] cellPercents = { 20, 20, 30, 30 };
			foreach (TimelineColumn column in timeline.TimelineColumns)
			{
				foreach (TimelineEvent timelineEvent in column.TimelineEvents)
				{
					var cells = docx.GetNewCells(cellPercents);
					cells[0].Value = column.Text;
					cells[1].Value = timelineEvent.TimelineActor.IsNullValue ? "" : timelineEvent.TimelineActor.Text;
					cells[2].Value = timelineEvent.Name;
					cells[3].Value = timelineEvent.Description;
					docx.WriteTableRow(cells);
				}
			}
			docx.NewLine();
		}
	}

	/// <summary>The shapes of the document drawn as one picture.</summary>
	private static void InsertPicture(DocxHelper docx, GoDocument document)
	{
		RectangleF bounds = document.ComputeBounds();
		if (bounds.Width < 1 || bounds.Height < 1) return;
		using (Bitmap bitmap = new Bitmap((int)Math.Ceiling(bounds.Width), (int)Math.Ceiling(bounds.Height)))
		{
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(System.Drawing.Color.White);
				g.TranslateTransform(-bounds.X, -bounds.Y);
				// The view serves only as a paint context: the diagram's shapes ask it whether it prints.
				GoView view = new GoView();
				foreach (GoObject obj in document)
					if (obj.CanView()) obj.Paint(g, view);
			}
			docx.InsertImage(bitmap, bitmap.Width, bitmap.Height);
		}
		docx.NewLine();
	}

	#endregion

	#region Tree cut-up

	private static void WriteTreeCutUp(DocxHelper docx, IncidentDiagramWriter writer, SdtElement control, string[] options)
	{
		WriteTreeCutUp(docx, writer, control, options, null);
	}

	private static void WriteTreeCutUpAllSaeCeOnly(DocxHelper docx, IncidentDiagramWriter writer, SdtElement control, string[] options)
	{
		WriteTreeCutUp(docx, writer, control, options, "AllSaeCeOnly");
	}

	private static void WriteTreeCutUpApplyNumbering(DocxHelper docx, IncidentDiagramWriter writer, SdtElement control, string[] options)
	{
		WriteTreeCutUp(docx, writer, control, options, "ApplyNumbering");
	}

	private static void WriteTreeCutUpApplySeverity(DocxHelper docx, IncidentDiagramWriter writer, SdtElement control, string[] options)
	{
		WriteTreeCutUp(docx, writer, control, options, "ApplySeverity");
	}

	private static void WriteTreeCutUpInLandscape(DocxHelper docx, IncidentDiagramWriter writer, SdtElement control, string[] options)
	{
		WriteTreeCutUp(docx, writer, control, options, "InLandscape");
	}

	private static void WriteTreeCutUpInPortrait(DocxHelper docx, IncidentDiagramWriter writer, SdtElement control, string[] options)
	{
		WriteTreeCutUp(docx, writer, control, options, "InPortrait");
	}

	private static void WriteTreeCutUpShowBarriers(DocxHelper docx, IncidentDiagramWriter writer, SdtElement control, string[] options)
	{
		WriteTreeCutUp(docx, writer, control, options, "ShowBarriers");
	}

	private static void WriteTreeCutUpShowCauses(DocxHelper docx, IncidentDiagramWriter writer, SdtElement control, string[] options)
	{
		WriteTreeCutUp(docx, writer, control, options, "ShowCauses");
	}

	private static void WriteTreeCutUpShowConsequences(DocxHelper docx, IncidentDiagramWriter writer, SdtElement control, string[] options)
	{
		WriteTreeCutUp(docx, writer, control, options, "ShowConsequences");
	}

	/// <summary>
	/// The incident diagram cut up into its edges: for each edge a picture of it and its two
	/// events, then the edge's barriers (RCA diagrams: a section per event), then the methodology's
	/// tables. The variant and the control's options steer it: InLandscape/InPortrait start a new
	/// page of that orientation; ShowBarriers, ShowCauses and ShowConsequences keep only those
	/// parts (the edge sections, the count tables, the events table); ApplyNumbering numbers the
	/// edges. The model holds no severity and no SAE/CE marks, so ApplySeverity and AllSaeCeOnly
	/// write the plain cut-up.
	/// </summary>
	private static void WriteTreeCutUp(DocxHelper docx, IncidentDiagramWriter writer, SdtElement control, string[] options, string variant)
	{
		Func<string, bool> has = name => variant == name || options.Contains(name);
		IncidentDiagram diagram = writer.diagramContext.IncidentDiagram;
		docx.SdtSetWritingContext(control);
		if (diagram == null) return;
		if (has("InLandscape")) docx.NewPage(true);
		else if (has("InPortrait")) docx.NewPage(false);

		bool all = !has("ShowBarriers") && !has("ShowCauses") && !has("ShowConsequences");
		if (all || has("ShowConsequences"))
			WriteEventsTable(docx, control, diagram);
		if (all || has("ShowBarriers"))
		{
			if (diagram.MethodologyType == IncidentDiagram.MethodologyTypes.Rca || diagram.MethodologyType == IncidentDiagram.MethodologyTypes.TopSetRca)
				WriteRcaEventSections(docx, writer, diagram, control);
			else
			{
				int number = 1;
				foreach (BbmEdge edge in diagram.BbmEdges)
				{
					docx.SdtSetWritingContext(control);
					if (has("ApplyNumbering"))
						ReportTemplateBase.WriteHeading(docx, number++ + ". " + edge.Text);
					if (all) InsertEdgePicture(docx, diagram, edge);
					WriteBbmEdgeSection(docx, control, edge);
				}
			}
		}
		if (all || has("ShowCauses"))
			WriteMethodologyContent(docx, writer, control, options);
	}

	/// <summary>The events of the diagram: name and description, one row each.</summary>
	private static void WriteEventsTable(DocxHelper docx, SdtElement control, IncidentDiagram diagram)
	{
		BaseIncidentEvent[] events = diagram.BaseIncidentEvents.ToArray();
		if (events.Length == 0) return;
		docx.SdtSetWritingContext(control);
		ReportTemplateBase.WriteHeading(docx, events[0].GetPluralTypeDescription());
		int[] cellPercents = { 40, 60 };
		foreach (BaseIncidentEvent incidentEvent in events)
		{
			var cells = docx.GetNewCells(cellPercents);
			cells[0].Value = incidentEvent.Name;
			cells[1].Value = incidentEvent.Description;
			docx.WriteTableRow(cells);
		}
		docx.NewLine();
	}

	/// <summary>A picture of one edge of the diagram with its two events.</summary>
	private static void InsertEdgePicture(DocxHelper docx, IncidentDiagram diagram, BaseIncidentEdge edge)
	{
		IncidentLayoutTool layout = new IncidentLayoutTool();
		layout.UpdateModelIncident(new GoDocument(), diagram, ShowAllFilter.Inst, edge);
		System.Xml.XmlDocument svg = layout.ToXml();
		if (svg == null) return;
		docx.InsertImageSvg(svg);
		docx.NewLine();
	}

	#endregion

	#region Section parts

	/// <summary>
	/// One row for an incident control of the edge: its name, state, barrier type, failure and
	/// the causes found for it.
	/// </summary>
	private static void WriteIncidentControl(DocxHelper docx, IncidentControl incidentControl, SdtElement control, BbmEdge edge)
	{
		docx.SdtSetWritingContext(control);
		int[] cellPercents = { 25, 15, 15, 25, 20 };
		var cells = docx.GetNewCells(cellPercents);
		cells[0].Value = incidentControl.Name;
		cells[1].Value = incidentControl.AppearanceDescription;
		cells[2].Value = incidentControl.Type.IsNullValue ? "" : incidentControl.Type.Text;
		cells[3].Value = incidentControl.FailureDescription;
		var causes = incidentControl.BscatCausations.Cast<Entity>().Concat(incidentControl.BfaCausations.Cast<Entity>());
		cells[4].Value = string.Join(Environment.NewLine, causes.Select(c => c.Text));
		docx.WriteTableRow(cells);
	}

	/// <summary>
	/// The actions and document links of the edges, each once; with withContents also those of
	/// everything the edges hold (their incident controls and causations).
	/// </summary>
	private static void CollectActionsAndLinks(List<BbmEdge> edges, bool withContents, List<Tordaza.BowTieXP.Data.Action> actions, List<DocumentLink> documentLinks)
	{
		foreach (BbmEdge edge in edges)
		{
			IEnumerable<Tordaza.BowTieXP.Data.Action> edgeActions = withContents ? edge.GetAllContainedOfType<Tordaza.BowTieXP.Data.Action>() : edge.Actions;
			foreach (var action in edgeActions)
				if (!actions.Contains(action)) actions.Add(action);
			IEnumerable<DocumentLink> edgeLinks = withContents ? edge.GetAllContainedLinksOfType<DocumentLink>() : edge.DocumentLinks;
			foreach (var link in edgeLinks)
				if (!documentLinks.Contains(link)) documentLinks.Add(link);
		}
	}

	/// <summary>
	/// The event's name as a heading and its description; with pictures, a picture of each edge
	/// leaving it.
	/// </summary>
	private static void WriteRcaEventDetails(DocxHelper docx, SdtElement control, RcaEvent rcaEvent, bool withPictures)
	{
		docx.SdtSetWritingContext(control);
		ReportTemplateBase.WriteHeading(docx, rcaEvent.Name);
		if (!string.IsNullOrEmpty(rcaEvent.Description))
		{
			docx.Write(rcaEvent.Description);
			docx.NewLine();
		}
		if (!withPictures) return;
		IncidentDiagram diagram = rcaEvent.GetNearestParent<IncidentDiagram>();
		if (diagram == null) return;
		foreach (BaseIncidentEdge edge in rcaEvent.OutgoingEdges)
			InsertEdgePicture(docx, diagram, edge);
	}

	/// <summary>A new, empty block content control; the caller places it.</summary>
	private static SdtElement CreateContentControl(SdtElement containerControl)
	{
		return new SdtBlock(new SdtProperties(), new SdtContentBlock(new Paragraph()));
	}

	/// <summary>The Tripod items of the diagram: active failures, preconditions and latent failures.</summary>
	private static void WriteTripodContent(DocxHelper docx, SdtElement control, IncidentDiagram diagram)
	{
		WriteNamesTable(docx, control, diagram.ActiveFailures.Cast<Entity>().ToArray());
		WriteNamesTable(docx, control, diagram.Preconditions.Cast<Entity>().ToArray());
		WriteNamesTable(docx, control, diagram.LatentFailures.Cast<Entity>().ToArray());
	}

	private static void WriteNamesTable(DocxHelper docx, SdtElement control, Entity[] entities)
	{
		if (entities.Length == 0) return;
		docx.SdtSetWritingContext(control);
		docx.NewLine();
		ReportTemplateBase.WriteHeading(docx, entities[0].GetPluralTypeDescription());
		int[] cellPercents = { 100 };
		foreach (Entity entity in entities)
		{
			var cells = docx.GetNewCells(cellPercents);
			cells[0].Value = entity.Text;
			docx.WriteTableRow(cells);
		}
	}

	/// <summary>The RCA diagram's events in one table.</summary>
	private static void WriteRcaContent(DocxHelper docx, SdtElement control, IncidentDiagram diagram)
	{
		WriteRcaEventTable(docx, control, diagram.RcaEvents);
	}

	#endregion

	#region Count tables

	/// <summary>The barrier type of each incident control of the diagram that has one, once per control.</summary>
	private static IEnumerable<ControlType> GetBarrierCategoryHeaders(IncidentDiagram diagram)
	{
		return diagram.GetAllContainedOfType<IncidentControl>().Where(c => !c.Type.IsNullValue).Select(c => c.Type);
	}

	/// <summary>The first-level causes of the diagram's causations, once per causation that names it.</summary>
	private static IEnumerable<Level1Cause> GetBaseCategoryHeaders(IncidentDiagram diagram)
	{
		return diagram.GetAllContainedOfType<Entity>().OfType<IHasLevel1CauseLinks>().SelectMany(c => c.Level1Causes);
	}

	/// <summary>
	/// The model keeps no temporality on incident controls or causations, so there is nothing to
	/// count and no table is written.
	/// </summary>
	private static IEnumerable<Entity> GetTemporalityCategoryHeaders(IncidentDiagram diagram)
	{
		return Enumerable.Empty<Entity>();
	}

	/// <summary>How often each category occurs among the headers, in order of first occurrence.</summary>
	private static IEnumerable<CategoryCount> CountByCategory(Entity[] headers)
	{
		return headers.GroupBy(h => h).Select(g => new CategoryCount { Name = g.Key.Text, Count = g.Count() });
	}

	#endregion
}
