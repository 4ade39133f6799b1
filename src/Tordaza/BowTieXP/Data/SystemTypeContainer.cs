using System;
using System.Windows.Forms;

using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Notifications;


namespace Tordaza.BowTieXP.Data
{
	/// <summary>
	/// Holds the case file's system types and writes them as "Entries" inside a SystemTypes
	/// element.
	/// </summary>
	[TypeDescription("System Type Container", "System Type Containers", "Sys. Tpe. cont.")]
	public class SystemTypeContainer : ContainerEntity
	{
		public SystemTypeContainer(BowTieCaseFile owner)
            : base(owner)
        {
			m_SystemTypes = new EntityList<SystemType>(this, false);
		}

		private EntityList<SystemType> m_SystemTypes;
		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
		[CollectionType(typeof(SystemType))]
		public EntityList<SystemType> SystemTypes
		{
			get
			{
				return m_SystemTypes;
			}
		}
		
		internal override void Serialize(BowTieXmlWriter writer)
		{
			writer.BeginElement("SystemTypes");
			base.Serialize(writer);
			writer.WriteEntityList(this.SystemTypes, "Entries");
			writer.EndElement();
		}
		internal override void Deserialize(XmlCaseReader reader)
		{
			reader.BeginElement("SystemTypes");
			base.Deserialize(reader);
			reader.ReadEntityList(this.SystemTypes, "Entries");
			reader.EndElement();
		}
		
		public override bool IsReadOnly
		{
			get
			{
				// Without an owning case file the container is editable; otherwise it follows the
				// lookup table container's read-only state.
				if(OwningBowTieCaseFile == null)
					return false;
				
				return OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
			}
		}
	}
}
