/*
 * Holds a case file's TaskFrequency entries in an entity list and writes and reads them as the
 * Entries of a TaskFrequencies element. After reading files older than Version03_0_0_comp, it runs
 * the case file's RebindEntityList over the loaded list.
 */
using Tordaza.BowTieXP.Notifications;
using System.Windows.Forms;

namespace Tordaza.BowTieXP.Data
{
	[TypeDescription("Frequency Container", "Frequency Containers", "Freq. cont.")]
	public class TaskFrequencyContainer : ContainerEntity
	{
		private EntityList<TaskFrequency> multiTaskFrequency;
		public TaskFrequencyContainer(BowTieCaseFile owner)
			: base(owner)
		{
			multiTaskFrequency = new EntityList<TaskFrequency>(this, false);
		}

		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
		[CollectionType(typeof(TaskFrequency))]
		public EntityList<TaskFrequency> TaskFrequencies
		{
			get { return multiTaskFrequency; }
		}

		/// <summary>
		/// Base entity data precedes the Entries list, matching the order Deserialize reads them
		/// in.
		/// </summary>
		internal override void Serialize(BowTieXmlWriter writer)
		{
			writer.BeginElement("TaskFrequencies");
			base.Serialize(writer);
			writer.WriteEntityList(TaskFrequencies, "Entries");
			writer.EndElement();
		}

		internal override void Deserialize(XmlCaseReader reader)
		{
			reader.BeginElement("TaskFrequencies");
			base.Deserialize(reader);
			reader.ReadEntityList(TaskFrequencies, "Entries");
			if (reader.fileVersion < FileVersion.Version03_0_0_comp) 
				OwningBowTieCaseFile.RebindEntityList(TaskFrequencies, reader);
			reader.EndElement();
		}

    /// <summary>
    /// Read-only exactly when the case file's LookupTableContainer is, and false when there is no
    /// owning case file.
    /// </summary>
    public override bool IsReadOnly
    {
      get
      {
        return OwningBowTieCaseFile == null ? false : OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
      }
    }
	}
}
