/*
 * Selectable item tagged with the IncidentDiagram checkout item type, with MethodType starting as
 * an empty string rather than null.
 */
namespace BowTieServer.WebApi.Cfe {
	public class IncidentDiagramItem : SelectableItem {
		public IncidentDiagramItem() {
			CheckoutItemType = CheckoutItem.Types.IncidentDiagram;
			MethodType = "";
		}

		public string MethodType
			{ get; set; }
	}

}
