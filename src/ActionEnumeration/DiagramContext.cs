using System.Collections.Generic;
using System.Drawing;
using DocumentFormat.OpenXml.Wordprocessing;
using Ralnono.OpenXml.Docx;
using Tordaza.BowTieXP.Data.Incidents;

namespace ActionEnumeration
{
	/// <summary>
	/// Writes the content of one tagged content control of the incident report.
	/// </summary>
	internal delegate void CauseHandler(DocxHelper docxHelper, IncidentDiagramWriter diagramProcessor, SdtElement containerControl, string[] options);

	/// <summary>
	/// What one incident report covers: the incident, its incident diagram, its timelines and the
	/// pictures of its locations.
	/// </summary>
	internal sealed class DiagramContext
	{
		public Incident Incident { get; set; }
		public IncidentDiagram IncidentDiagram { get; set; }
		public List<IncidentDiagram> TimelineDiagrams { get; set; }
		public Image IncidentPlotPLanLocationImage { get; set; }
		public Image IncidentGeoLocationImage { get; set; }
		public bool InsertEmf { get; set; }
	}
}
