/*
 * Holds incident type entries in one EntityList owned by this container and stores them as an
 * Entries list inside an IncidentTypes element. Its read-only state follows the lookup table
 * container.
 */
using System;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data.Incidents {
	[TypeDescription("Incident Types", "Incident Type Containers", "Inc. Type Cont.")]
	public class IncidentTypeContainer : ContainerEntity {
		private EntityList<IncidentType> incidentTypes;
		public IncidentTypeContainer(BowTieCaseFile caseFile)
			: base(caseFile) {
			incidentTypes = new EntityList<IncidentType>(this, false);
		}

		[CollectionType(typeof(IncidentType))]
		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
		public EntityList<IncidentType> IncidentTypes { get { return incidentTypes;} }
		#region CopyPropertiesFrom
		internal override void Serialize(BowTieXmlWriter op)
		{
			op.BeginElement("IncidentTypes");
			base.Serialize(op);
			op.WriteEntityList(this.IncidentTypes, "Entries");
			op.EndElement();
		}
		internal override void Deserialize(XmlCaseReader op)
		{
			op.BeginElement("IncidentTypes");
			base.Deserialize(op);
			op.ReadEntityList((IBowTieList)this.IncidentTypes, "Entries");
			op.EndElement();
		}

		#endregion	
		/// <summary>
		/// Reports writable when there is no owning case file. Otherwise it mirrors
		/// LookupTableContainer.IsReadOnly, so it reads as read-only whenever the lookup tables do.
		/// </summary>
		public override bool IsReadOnly { 
			get {
				if (base.OwningBowTieCaseFile == null)
					return false;
				return base.OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
			}
		}

	}
}
