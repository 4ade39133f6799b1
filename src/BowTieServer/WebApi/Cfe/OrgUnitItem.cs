using System;

namespace BowTieServer.WebApi.Cfe {
	/// <summary>
	/// A data transfer object that contains the basic information about an OrgUnit
	/// Used by the web app for navigating the Org hierachy
	/// </summary>
	public class OrgUnitItem {
		/// <summary>
		/// Parameterless constructor keeps the object creatable for serialisation; Name stays null
		/// until set.
		/// </summary>
		public OrgUnitItem() {
			
		}

		/// <summary>System-wide unique identifier.</summary>
		public Guid Id { get; set; }

		/// <summary>Org Name.</summary>
		public string Name { get; set; }

		/// <summary>Optional.  Null indicates that this OrgUnit is at the top level beneath the root Org.</summary>
		public Guid? ParentId { get; set; }

		/// <summary>
		/// Holds the sibling position within the same ParentId.
		/// </summary>
		public int Order { get; set; }
	}
}
