using System.Collections.Generic;
using System.Linq;

using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using DocumentFormat.OpenXml.Wordprocessing;
using Ralnono.Reporting;
using Ralnono.OpenXml.Docx;

namespace ActionEnumeration;

/// <summary>
/// Provides a DOCX report of one or more incidents.
/// </summary>
public sealed partial class IncidentDiagramWriter : ReportTemplateBase, Tordaza.BowTieXP.Data.IHasTreeViewFilterTopLevelCriteria
{
	/// <summary>
	/// Writes an edge.
	/// </summary>
	/// <param name="docxHelper">The word serializer helper.</param>
	/// <param name="containerControl">The parent control on which content is being written.</param>
	/// <param name="bbmEdge">The edge being written.</param>
	private static void WriteBbmEdgeSection(DocxHelper docxHelper, SdtElement containerControl, Tordaza.BowTieXP.Data.Incidents.BbmEdge bbmEdge)
	{
		docxHelper.SdtSetWritingContext(containerControl);

		docxHelper.NewLine();
		ReportTemplateBase.WriteHeading(docxHelper, StringTable.GetResourceString(400875));

		// Write all the IncidentControls
		foreach (Tordaza.BowTieXP.Data.Incidents.IncidentControl bbmIncidentControl in bbmEdge.IncidentControls)
		{
			WriteIncidentControl(docxHelper, bbmIncidentControl, containerControl, bbmEdge);
		}

		docxHelper.SetLastWrittenTableLook(false, false, false, false, true, false);
		docxHelper.NewLine();

		var actions = new List<Tordaza.BowTieXP.Data.Action>();
		var documentLinks = new List<DocumentLink>();
		CollectActionsAndLinks(new List<Tordaza.BowTieXP.Data.Incidents.BbmEdge> { bbmEdge }, true, actions, documentLinks);
		if (actions.Any())
		{
			// The first action's case file is used for the whole table. It is only read when the
			// list is non-empty.
			var bowTieCaseFile = actions[0].OwningBowTieCaseFile;
			ReportTemplateBase.WriteActionsTable(docxHelper, containerControl, bowTieCaseFile, actions.ToArray(), ReportTemplateBase.ActionTableColumns, false);
		}

		if (documentLinks.Any())
		{
			ReportTemplateBase.WriteDocumentLinksTable(docxHelper, containerControl, documentLinks.ToArray(), false);
		}
	}

	/// <summary>
	/// Writes a section for each RCA event that has outgoing edges.
	/// </summary>
	/// <param name="docxHelper">The word serializer helper.</param>
	/// <param name="diagramProcessor">The diagram processor cref="IncidentDiagramWriter" writing the content.</param>
	/// <param name="incidentDiagram">Container containing the RCA information.</param>
	/// <param name="containerControl">The parent control for the diagram.</param>
	private static void WriteRcaEventSections(DocxHelper docxHelper, IncidentDiagramWriter diagramProcessor, Tordaza.BowTieXP.Data.Incidents.IncidentDiagram incidentDiagram, SdtElement containerControl)
	{
		foreach (RcaEvent rcaEvent in incidentDiagram.RcaEvents)
		{
			// Events without outgoing edges get no section, and their tags are never passed to
			// GetOrCreateContentControl.
			if (rcaEvent.OutgoingEdges.Length == 0)
			{
				continue;
			}

			// The diagram Guid prefixes the event Guid, so the same event in another diagram gets
			// a different tag.
			var tag = incidentDiagram.Guid + StringTable.GetResourceString(54965) + rcaEvent.Guid;
			var incidentEventControlElement = GetOrCreateContentControl(diagramProcessor, tag, containerControl);
			// A null control means the tag is selected but has no existing control, so nothing is
			// written for this event.
			if (incidentEventControlElement != null)
			{
				docxHelper.SdtSetWritingContext(incidentEventControlElement);
				WriteRcaEventDetails(docxHelper, incidentEventControlElement, rcaEvent, diagramProcessor.includeEventDetails);
				WriteRcaEventActionsAndLinks(docxHelper, incidentEventControlElement, rcaEvent);
				docxHelper.NewLine();
			}
		}
	}

	/// <summary>
	/// Gets the content control for a tag, creating it when it does not exist yet.
	/// </summary>
	/// <param name="diagramProcessor">The diagram processor cref="IncidentDiagramWriter" writing the content.</param>
	/// <param name="tag">The tag associated with the control.</param>
	/// <param name="containerControl">The parent control for the diagram.</param>
	private static SdtElement GetOrCreateContentControl(IncidentDiagramWriter diagramProcessor, string tag, SdtElement containerControl)
	{
		// Every requested tag is recorded here, including when this method ends up returning null.
		diagramProcessor.pendingCauses.Add(tag);
		// Look for a SdtElement with the tag.
		SdtElement sdtElement = null;

		// An existing SdtElement may already carry the tag
		foreach (var sdtCachedElement in diagramProcessor.sdtElementsByKey.Keys)
		{
			var sdtElementTag = diagramProcessor.sdtElementsByKey[sdtCachedElement];
			if (sdtElementTag == tag)
			{
				sdtElement = sdtCachedElement;
				// The loop breaks right after removing the key, so the enumerator over Keys is
				// never advanced after the dictionary changes. Removal also means a cached control
				// is handed out at most once.
				diagramProcessor.sdtElementsByKey.Remove(sdtCachedElement);
				break;
			}
		}

		// A new control is created only when no cached control carries the tag and the tag is not
		// in selectedCauses. When the tag is selected but has no cached control, the method
		// returns null.
		if (sdtElement == null && !diagramProcessor.selectedCauses.Contains(tag))
		{
			// Create a new SdtElement
			sdtElement = CreateContentControl(containerControl);

			// The new control goes after the element last enumerated in sdtElementsByKey, or
			// directly after containerControl when that dictionary is empty.
			var lastElement = diagramProcessor.sdtElementsByKey.Any() ? diagramProcessor.sdtElementsByKey.Last().Key : containerControl;
			lastElement.InsertAfterSelf(sdtElement);
		}

		if (sdtElement != null)
		{
			// The tag is applied to reused and newly created controls alike.
			SetContentControlTag(sdtElement, tag);
		}

		return sdtElement;
	}

	/// <summary>
	/// Writes the events, actions and document links for a single RCA event.
	/// </summary>
	/// <param name="docxHelper">The word serializer helper.</param>
	 /// <param name="containerControl">The parent control on which content is being written.</param>
	 /// <param name="incidentEvent">The event being written.</param>
	private static void WriteRcaEventActionsAndLinks(DocxHelper docxHelper, SdtElement containerControl, Tordaza.BowTieXP.Data.Incidents.RcaEvent incidentEvent)
	{
		docxHelper.SdtSetWritingContext(containerControl);

		// Gather the event and the events its outgoing edges lead to
		var outgoingEvents = new List<Tordaza.BowTieXP.Data.Incidents.RcaEvent> { incidentEvent };
		// The event itself stays first in the table, followed by its edge targets. Cast throws
		// InvalidCastException if a target is not an RcaEvent.
		outgoingEvents.AddRange(incidentEvent.OutgoingEdges.Select(edge => edge.ToIncidentEvent).Cast<Tordaza.BowTieXP.Data.Incidents.RcaEvent>());
		WriteRcaEventTable(docxHelper, containerControl, outgoingEvents);

		var actions = new List<Tordaza.BowTieXP.Data.Action>();
		foreach (var iEvent in outgoingEvents)
		{
			var conditionEvent = iEvent;
			// Actions are added without deduplication, so an action shared by several events is
			// listed once per event.
			actions.AddRange(conditionEvent.Actions);
		}

		if (actions.Any())
		{
			docxHelper.NewLine();
			// The first action's case file is used for the whole table. It is only read when the
			// list is non-empty.
			var bowTieCaseFile = actions[0].OwningBowTieCaseFile;
			ReportTemplateBase.WriteActionsTable(docxHelper, containerControl, bowTieCaseFile, actions.ToArray(), ReportTemplateBase.ActionTableColumns, false);
		}

		var documentLinks = new List<DocumentLink>();
		foreach (var iEvent in outgoingEvents)
		{
			var conditionEvent = iEvent;
			foreach (var documentLink in conditionEvent.DocumentLinks)
			{
				// Document links are deduplicated with Contains, so a link shared by several
				// events appears once.
				if (!documentLinks.Contains(documentLink))
				{
					documentLinks.Add(documentLink);
				}
			}
		}

		if (documentLinks.Any())
		{
			docxHelper.NewLine();
			ReportTemplateBase.WriteDocumentLinksTable(docxHelper, containerControl, documentLinks.ToArray(), false);
		}
	}

	/// <summary>
	/// Writes a table of RCA events.
	/// </summary>
	/// <param name="docxHelper">The word serializer helper.</param>
	/// <param name="containerControl">The parent control on which content is being written.</param>
	/// <param name="events">The associated events.</param>
	private static void WriteRcaEventTable(DocxHelper docxHelper, SdtElement containerControl,
		IEnumerable<Tordaza.BowTieXP.Data.Incidents.RcaEvent> events)
	{
		docxHelper.SdtSetWritingContext(containerControl);

		// For each event, list out the name, description, appearance and category
		var events2 = events.ToArray();
		// With no events, not even the heading is written.
		if (events2.Length == 0)
		{
			return; // No events to write
		}

		// Write out the table title
		int[] cellPercents = new int[] { 30, 44, 13, 13 }; // Name, description, appearance, category

		ReportTemplateBase.WriteHeading(docxHelper, StringTable.GetResourceString(400875));
		docxHelper.NewLine();

		// Write out the column headers
		var cells = docxHelper.GetNewCells(cellPercents);
		// Header texts come from the first event's property descriptions, which requires the
		// non-empty check above.
		cells[0].Value = events2[0].GetPropertyDescription(StringTable.GetResourceString(5162));
		cells[1].Value = events2[0].GetPropertyDescription(StringTable.GetResourceString(14444));
		cells[2].Value = events2[0].GetPropertyDescription(StringTable.GetResourceString(22209));
		cells[3].Value = events2[0].GetPropertyDescription(StringTable.GetResourceString(333119));
		docxHelper.WriteTableRow(cells);

		// Write out each event
		for (var i = 0; i < events2.Length; i++)
		{
			var conditionEvent = events2[i];
			cells = docxHelper.GetNewCells(cellPercents);
			cells[0].Value = conditionEvent.Name;
			cells[1].Value = conditionEvent.Description;

			cells[2].Value = conditionEvent.CurrentAppearanceDescription;

			// The cell stays empty when the event has no category.
			cells[3].Value = string.Empty;
			if (conditionEvent.RcaEventCategory.IsNullValue == false)
			{
				cells[3].Value = conditionEvent.RcaEventCategory.Text;
			}

			docxHelper.WriteTableRow(cells);
		}
	}

	/// <summary>
	/// Writes the content that belongs to the diagram's methodology.
	/// </summary>
	/// <param name="docxHelper">The word serializer helper.</param>
	/// <param name="diagramProcessor">The diagram processor cref="IncidentDiagramWriter" writing the content.</param>
	/// <param name="containerControl">The parent control on which content is being written.</param>
	private static void WriteMethodologyContent(DocxHelper docxHelper,
	IncidentDiagramWriter diagramProcessor, SdtElement containerControl, string[] waysMechanismsMethodologies)
	{
		// This returns before the writing context is changed.
		if (diagramProcessor.IncidentDiagram == null)
		{
			return; // Nothing to do
		}

		docxHelper.SdtSetWritingContext(containerControl);
		var cmWriter = diagramProcessor.diagramContext;
		var incidentDiagram = cmWriter.IncidentDiagram;

		// Write out germane content
		switch (incidentDiagram.MethodologyType)
		{
			// Bfa and Bscat write only the category count tables. Tripod adds its own content
			// after them. Methodology types not listed write nothing.
			case Tordaza.BowTieXP.Data.Incidents.IncidentDiagram.MethodologyTypes.Bfa:
				WriteEntityTables(docxHelper, containerControl, incidentDiagram);
				break;
			case Tordaza.BowTieXP.Data.Incidents.IncidentDiagram.MethodologyTypes.Bscat:
				WriteEntityTables(docxHelper, containerControl, incidentDiagram);
				break;
			case Tordaza.BowTieXP.Data.Incidents.IncidentDiagram.MethodologyTypes.Tripod:
				WriteEntityTables(docxHelper, containerControl, incidentDiagram);
				WriteTripodContent(docxHelper, containerControl, incidentDiagram);
				break;
			case Tordaza.BowTieXP.Data.Incidents.IncidentDiagram.MethodologyTypes.Rca:
			case Tordaza.BowTieXP.Data.Incidents.IncidentDiagram.MethodologyTypes.TopSetRca:
				WriteRcaContent(docxHelper, containerControl, incidentDiagram);
				break;
		}
	}

	private static void WriteEntityTables(DocxHelper docxHelper, SdtElement containerControl, Tordaza.BowTieXP.Data.Incidents.IncidentDiagram bbmIncidentDiagram)
	{
		// Compute statistics
		var barrierCategoryHeaders = GetBarrierCategoryHeaders(bbmIncidentDiagram).Cast<Tordaza.BowTieXP.Data.Entity>().ToArray();
		var baseCategoryHeaders = GetBaseCategoryHeaders(bbmIncidentDiagram).Cast<Tordaza.BowTieXP.Data.Entity>().ToArray();
		var temporalityCategoryHeaders = GetTemporalityCategoryHeaders(bbmIncidentDiagram).Cast<Tordaza.BowTieXP.Data.Entity>().ToArray();

		var barrierIncidentControlCounts = CountByCategory(barrierCategoryHeaders).ToArray();
		var baseIncidentControlCounts = CountByCategory(baseCategoryHeaders).ToArray();
		var temporalityIncidentControlCounts = CountByCategory(temporalityCategoryHeaders).ToArray();


		// Each count table is written only when it has at least one count. Its title column comes
		// from the type description of the first header entity.
		if (barrierIncidentControlCounts.Length > 0)
		{
			var category = barrierCategoryHeaders[0].GetTypeDescription();
			WriteCountTable(docxHelper, containerControl, barrierIncidentControlCounts, bbmIncidentDiagram.OwningBowTieCaseFile, category);
		}

		if (baseIncidentControlCounts.Length > 0)
		{
			var category = baseCategoryHeaders[0].GetTypeDescription();
			WriteCountTable(docxHelper, containerControl, baseIncidentControlCounts, bbmIncidentDiagram.OwningBowTieCaseFile, category);
		}

		if (temporalityIncidentControlCounts.Length > 0)
		{
			var category = temporalityCategoryHeaders[0].GetTypeDescription();
			WriteCountTable(docxHelper, containerControl, temporalityIncidentControlCounts, bbmIncidentDiagram.OwningBowTieCaseFile, category);
		}
	}

	private static void WriteCountTable(
		DocxHelper docxHelper, SdtElement containerControl,
		IncidentDiagramWriter.CategoryCount[] incidentControlCounts,
		BowTieCaseFile owningBowTieCaseFile, string categoryName)
	{
		docxHelper.SdtSetWritingContext(containerControl);
		// Column widths are percentages of the table width and add up to 100.
		int[] cellPercents = new int[] { 80, 20 }; // Category, count

		docxHelper.NewLine();

		ReportTemplateBase.WriteHeading(docxHelper, StringTable.GetResourceString(401609));
		var cells = docxHelper.GetNewCells(cellPercents);
		cells[0].Value = categoryName; // Title of category
		cells[1].Value = ReportStrings.Report_Count;
		// The header is right-aligned so it lines up with the count cells below it.
		cells[1].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Right;
		docxHelper.WriteTableRow(cells);

		// Write out each count
		for (int index = 0; index < incidentControlCounts.Length; index++)
		{
			var incidentControlCount = incidentControlCounts[index];
			cells = docxHelper.GetNewCells(cellPercents);
			cells[0].Value = incidentControlCount.Name;
			cells[1].Value = incidentControlCount.Count.ToString();
			cells[1].HorizontalAlign = Ralnono.Reporting.HorizontalAlignment.Right;
			docxHelper.WriteTableRow(cells);
		}
	}
}
