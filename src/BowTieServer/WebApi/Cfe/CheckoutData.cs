using System;
using System.Diagnostics.CodeAnalysis;

namespace BowTieServer.WebApi.Cfe {
	/// <summary>
	/// A class that is used to indicate a checkout of an item (a blob).
	/// </summary>
	[SuppressMessage("ReSharper", "InconsistentNaming")]
	public class CheckoutData : ICloneable {
		/// <summary>
		/// Strings start empty rather than null so the record can be read or serialised before any
		/// field is set.
		/// </summary>
		public CheckoutData() {
			UserName = "";
			// DateTime.MinValue and Guid.Empty mark a record with no checkout yet, so callers
			// should test these rather than null.
			Date = DateTime.MinValue;
			Permission = "";
			CheckoutId = Guid.Empty;
		}

		public string UserName { get; set; }

		public DateTime Date { get; set; }

		public string Permission { get; set; }

		public Guid CheckoutId { get; set; }

		public object Clone() {
			// MemberwiseClone gives a shallow copy; all fields here are strings, value types or
			// Guids, so the clone shares no mutable state.
			return MemberwiseClone();
		}
	}

	/// <summary>
	/// A class that is used to disable one or more repo operations for all clients.  Primarily used to prevent disruption of db operations for a client application 
	/// or web user long operation like backup or restore
	/// </summary>
	public class RepoBlockingRWCheckoutData : CheckoutData {
		/// <summary>
		/// Every flag starts false, so a new record blocks nothing until a flag is set.
		/// </summary>
		public RepoBlockingRWCheckoutData() {
		}

		/// <summary>
		/// Each true flag disallows one kind of repo change for all clients while the long
		/// operation runs.
		/// </summary>
		public bool IsEditingRefData { get; set; }  // disallow operations that would add new data to ref data tables
		public bool IsAddingBowTieGroups { get; set; } // disallow creation of new bow tie groups  
		public bool IsAddingIncidents { get; set; } // disallow creation of new incidents  
		public bool IsAddingAudits { get; set; } // disallow creation of new audits  
		public bool IsAddingWikiGroups { get; set; } // disallow creation of new wiki groups  
		public bool IsAddingComplianceFrameworks { get; set; } // disallow creation of new compliance frameworks  
		public bool IsAddingDocumentLinkGroups { get; set; } // disallow creation of new document link groups  
		public bool IsAddingManagementSystems { get; set; } // disallow creation of new management systems  
		public bool IsAddingBowTieSystemGroups { get; set; } // disallow creation of new bow tie system groups  
	}
}
