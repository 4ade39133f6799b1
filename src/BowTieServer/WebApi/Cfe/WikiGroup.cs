/*
 * Five selectable item types that add no members of their own. Each constructor only sets
 * CheckoutItemType to its matching CheckoutItem.Types value, so that value is all that sets these
 * apart from a plain SelectableItem.
 */
namespace BowTieServer.WebApi.Cfe {
	public class WikiGroupItem : SelectableItem {
		public WikiGroupItem() {
			CheckoutItemType = CheckoutItem.Types.WikiGroup;
		}
	}

	public class ComplianceFrameworkItem : SelectableItem {
		public ComplianceFrameworkItem() {
			CheckoutItemType = CheckoutItem.Types.ComplianceFramework;
		}
	}

	public class DocumentLinkGroupItem : SelectableItem {
		public DocumentLinkGroupItem() {
			CheckoutItemType = CheckoutItem.Types.DocumentLinkGroup;
		}
	}

	public class ManagementSystemItem : SelectableItem {
		public ManagementSystemItem() {
			CheckoutItemType = CheckoutItem.Types.ManagementSystem;
		}
	}

	public class BowTieSystemGroupItem : SelectableItem {
		public BowTieSystemGroupItem() {
			CheckoutItemType = CheckoutItem.Types.BowTieSystemGroup;
		}
	}
}
