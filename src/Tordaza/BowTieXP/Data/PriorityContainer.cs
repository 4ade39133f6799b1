/*
 * Owns the case file's priority list, read and written as a "Priorities" element with an "Entries"
 * list after the base entity data. The container counts as read-only whenever the case file's
 * lookup table container is, and as writable when it has no owning case file.
 */
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data {
	[TypeDescription ("Priority Container", "Priority Containers", "Pri. cont.")]
	public class PriorityContainer : ContainerEntity
	{
		EntityList<Priority> priorities;

		public PriorityContainer (BowTieCaseFile b)
			: base (b) {
			// Built once here and exposed through Priorities without a setter, so callers always
			// work on this same list.
			this.priorities = new EntityList<Priority> (this, false);
		}
 
		[CollectionType (typeof (Priority))]
		[PropertyDescription ("#ItemType@m#", PropertyCategory.None)]
		public EntityList<Priority> Priorities {
			get { return priorities; }
		}


		internal override void Serialize (BowTieXmlWriter w) {
			w.BeginElement ("Priorities");
			base.Serialize(w);
			w.WriteEntityList (this.Priorities, "Entries");
			w.EndElement ();
		}

		internal override void Deserialize (XmlCaseReader r) {
			r.BeginElement ("Priorities");
			base.Deserialize(r);
			// Entries are read after the base data, matching the order in which Serialize writes
			// them.
			r.ReadEntityList (this.Priorities, "Entries");
			// Lists from files before v10_0_5 are linked with RebindEntityList once read.
			if (r.fileVersion < FileVersion.v10_0_5)
				OwningBowTieCaseFile.RebindEntityList (this.Priorities, r);
			r.EndElement ();
		}

		public override bool IsReadOnly {
			get {
				if (this.OwningBowTieCaseFile == null) return false;
				else return OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
			}
		}
	}
}
