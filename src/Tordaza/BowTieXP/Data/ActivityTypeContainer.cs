using System;
using System.Windows.Forms;

using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Notifications;


namespace Tordaza.BowTieXP.Data
{
	/// <summary>
	/// Holds the case file's activity types and writes them as "Entries" inside an ActivityTypes
	/// element.
	/// </summary>
	[TypeDescription("Activity Type Container", "Activity Type Containers", "Act. Tpe. cont.")]
	public class ActivityTypeContainer : ContainerEntity
	{
		public ActivityTypeContainer(BowTieCaseFile owner)
            : base(owner)
        {
			m_ActivityTypes = new EntityList<ActivityType>(this, false);
		}

		private EntityList<ActivityType> m_ActivityTypes;
		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
		[CollectionType(typeof(ActivityType))]
		public EntityList<ActivityType> ActivityTypes
		{
			get
			{
				return m_ActivityTypes;
			}
		}
		
		internal override void Serialize(BowTieXmlWriter writer)
		{
			writer.BeginElement("ActivityTypes");
			base.Serialize(writer);
			writer.WriteEntityList(this.ActivityTypes, "Entries");
			writer.EndElement();
		}
		internal override void Deserialize(XmlCaseReader reader)
		{
			reader.BeginElement("ActivityTypes");
			base.Deserialize(reader);
			reader.ReadEntityList(this.ActivityTypes, "Entries");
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
