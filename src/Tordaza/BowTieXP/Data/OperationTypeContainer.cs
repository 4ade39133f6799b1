/*
 * Owns the case file's list of operation types and wraps it in an "OperationTypes" element with
 * its items under "Entries". The list is created once in the constructor and exposed without a
 * setter. Writability follows the case file's lookup table container.
 */
using System;

using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data {
	[TypeDescription ("Operation Type Container", "Operation Type Contaiers", "Op. Tpe. cont.")]
	public class OperationTypeContainer : ContainerEntity
	{
		EntityList<OperationType> operationTypes;

		public OperationTypeContainer (BowTieCaseFile b)
			: base (b) {
			// The list is created with this container as its first argument and never replaced
			// afterwards.
			this.operationTypes = new EntityList<OperationType> (this, false);
		}

		
		[PropertyDescription ("#ItemType@m#", PropertyCategory.None)]
		[CollectionType (typeof (OperationType))]
		public EntityList<OperationType> OperationTypes {
			get { return operationTypes; }
		}


		internal override void Serialize (BowTieXmlWriter w) {
			w.BeginElement ("OperationTypes");
			base.Serialize(w);
			w.WriteEntityList (this.OperationTypes, "Entries");
			w.EndElement ();
		}

		internal override void Deserialize (XmlCaseReader r) {
			r.BeginElement ("OperationTypes");
			base.Deserialize(r);
			r.ReadEntityList (this.OperationTypes, "Entries");
			// Files before v10_0_5 need the list linked through RebindEntityList after
			// reading.
			if (r.fileVersion < FileVersion.v10_0_5)
				OwningBowTieCaseFile.RebindEntityList (this.OperationTypes, r);
			r.EndElement ();
		}

		public override bool IsReadOnly {
			get {
				// With no owning case file the container is writable; otherwise it is read-only
				// exactly when the lookup table container is.
				if (this.OwningBowTieCaseFile == null) return false;
				else return OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
			}
		}
	}
}
