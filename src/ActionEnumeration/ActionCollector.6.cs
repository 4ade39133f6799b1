namespace ActionEnumeration
{
	using System.Collections.Generic;
	using Tordaza.BowTieXP.Data.Incidents;
	using Tordaza.BowTieXP.Data;

	internal sealed partial class ActionCollector
	{
		/// <summary>
		/// The incident controls that link to the given control, in back-link order.
		/// </summary>
		private static IEnumerable<IncidentControl> GetParentIncidents(BowTieControl source)
		{
			ParentIncidentEnumerable enumerable = new ParentIncidentEnumerable(-2);
			enumerable.BowTieSource = source;
			return enumerable;
		}

		private sealed partial class ParentIncidentEnumerable
		{
			private int state;
			private IncidentControl current;
			private int initialThreadId;
			private BowTieControl bowTieSource;

			public BowTieControl BowTieSource;

			private BackLink[] backLinks;
			private BackLink currentLink;
			private IncidentControl parentIncident;
			private int linkIndex;
		}
	}
}
