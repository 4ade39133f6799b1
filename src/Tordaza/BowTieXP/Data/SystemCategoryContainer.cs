using System;
using System.Windows.Forms;

using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Notifications;


namespace Tordaza.BowTieXP.Data
{
	/// <summary>
	/// Holds the case file's system categories and writes them as "Entries" inside a SystemCategories
	/// element.
	/// </summary>
	[TypeDescription("System Category Container", "System Category Containers", "Sys. Cat. cont.")]
	public class SystemCategoryContainer : ContainerEntity
	{
		public SystemCategoryContainer(BowTieCaseFile owner)
            : base(owner)
        {
			m_SystemCategories = new EntityList<SystemCategory>(this, false);
		}

		private EntityList<SystemCategory> m_SystemCategories;
		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
		[CollectionType(typeof(SystemCategory))]
		public EntityList<SystemCategory> SystemCategories
		{
			get
			{
				return m_SystemCategories;
			}
		}
		
		internal override void Serialize(BowTieXmlWriter writer)
		{
			writer.BeginElement("SystemCategories");
			base.Serialize(writer);
			writer.WriteEntityList(this.SystemCategories, "Entries");
			writer.EndElement();
		}
		internal override void Deserialize(XmlCaseReader reader)
		{
			reader.BeginElement("SystemCategories");
			base.Deserialize(reader);
			reader.ReadEntityList(this.SystemCategories, "Entries");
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
