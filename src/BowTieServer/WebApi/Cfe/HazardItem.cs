/*
 * Selectable item for a hazard, tagged with the Hazard checkout item type.
 */
namespace BowTieServer.WebApi.Cfe {
	public class HazardItem : SelectableItem {
		public HazardItem() {
			CheckoutItemType = CheckoutItem.Types.Hazard;
			// Text fields start as empty strings, not null.
			Code = "";
			TopEvent = "";
			IntendedPurpose = "";
		}
		
		public string Code
			{ get; set; }

		public string TopEvent
			{ get; set; }

		public string IntendedPurpose
			{ get; set; }		
	}
}
