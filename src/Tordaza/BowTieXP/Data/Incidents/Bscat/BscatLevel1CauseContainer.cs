using System.Collections.Generic;
using System.Linq;
using Tordaza.BowTieXP.Data.Incidents.Sir;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data.Incidents.Bscat {
	/// <summary>Container entity for Level 1 causes, which exist in the lookup table.
	/// </summary>
	[TypeDescription("BSCAT Immediate Causes", "BSCAT Immediate Cause Containers", "BSCAT I.C. cont.")]
	public class BscatLevel1CauseContainer : ContainerEntity {
		#region Private Fields
		/// <summary>
		/// Holds only the top-level causes. Nested causes hang off each cause's own
		/// BscatLevel1Causes list.
		/// </summary>
		private EntityList<BscatLevel1Cause> causes;
		#endregion
		#region Constructor
		public BscatLevel1CauseContainer(BowTieCaseFile p) : base(p) {
			this.causes = new EntityList<BscatLevel1Cause>(this, false);
		}
		#endregion
		#region Public Properties
		[CollectionType(typeof(BscatLevel1Cause))]
		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
		public EntityList<BscatLevel1Cause> BscatLevel1Causes {
			get { return this.causes; }
		}
		#endregion
		#region Public Convenience Properties
		public System.Collections.Generic.ICollection<Level1Cause> Level1Causes {
			// A copy, so adding to or removing from it leaves the container unchanged.
			get { return this.causes.Cast<Level1Cause>().ToList(); }
		}

		internal Entity[] AllEntries {
			// Flattens the tree depth-first, with each cause followed by all of its descendants.
			// For example, A with children A1 and A2, where A2 has child A2a, gives A, A1, A2,
			// A2a.
			get {
				EntityList<BscatLevel1Cause> list = new EntityList<BscatLevel1Cause>();
				foreach (BscatLevel1Cause cause in BscatLevel1Causes)
				{
					list.Add(cause);
					AddToArray(list, cause);
				}
				Entity[] array = list.ToArray();
				return array;
			}
		}

		private void AddToArray(EntityList<BscatLevel1Cause> array , BscatLevel1Cause cause)
		{
			foreach (BscatLevel1Cause child in cause.BscatLevel1Causes)
			{
				array.Add(child);
				AddToArray(array, child);
			}
		}
		#endregion
		#region Summary Writing
		internal override void Serialize(BowTieXmlWriter w) {
			w.BeginElement("Level1Causes");
			base.Serialize(w);
			w.WriteEntityList(BscatLevel1Causes, "Entries");
			w.EndElement();
		}
		#endregion
		#region Legacy File Loading
		internal override void Deserialize(XmlCaseReader r) {
			r.BeginElement("Level1Causes");
			base.Deserialize(r);
			r.ReadEntityList(BscatLevel1Causes, "Entries");
			r.EndElement();
		}
		#endregion

		public override bool IsReadOnly {
			get {
				// With no owning case file the container is editable. Otherwise it follows the
				// read-only state of the lookup table container.
				if (OwningBowTieCaseFile == null) return false;
				else return OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
			}

		}
	}
}
