/*
 * Holds the case file's list of ThreatType entities and writes or reads them as an Entries list
 * inside a ThreatTypes element, after the base container's own data.
 */
using System;
using System.Windows.Forms;

using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Notifications;


namespace Tordaza.BowTieXP.Data
{
	[TypeDescription("Threat Type Container", "Threat Type Containers", "Tht. Tpe. cont.")]
	public class ThreatTypeContainer : ContainerEntity
	{
		public ThreatTypeContainer(BowTieCaseFile owner)
            : base(owner)
        {
			m_ThreatTypes = new EntityList<ThreatType>(this, false);
		}

		private EntityList<ThreatType> m_ThreatTypes;
		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
		[CollectionType(typeof(ThreatType))]
		public EntityList<ThreatType> ThreatTypes
		{
			get
			{
				return m_ThreatTypes;
			}
		}
		
		internal override void Serialize(BowTieXmlWriter writer)
		{
			writer.BeginElement("ThreatTypes");
			base.Serialize(writer);
			writer.WriteEntityList(this.ThreatTypes, "Entries");
			writer.EndElement();
		}
		internal override void Deserialize(XmlCaseReader reader)
		{
			reader.BeginElement("ThreatTypes");
			base.Deserialize(reader);
			reader.ReadEntityList(this.ThreatTypes, "Entries");
			reader.EndElement();
		}
		
		/// <summary>
		/// Edit permission follows the lookup table container: read-only when it is, and writable
		/// when there is no owning case file.
		/// </summary>
		public override bool IsReadOnly
		{
			get
			{
				if(OwningBowTieCaseFile == null)
					return false;
				
				return OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
			}
		}
	}
}
