/*
 * Owns the list of Criticality entries and saves it as a Criticalities element whose items sit
 * under Entries, after the base container data. Loading a file older than
 * V_6_0_X_FinishRefactoring adds a rebind of the filled list through the owning case file. Its
 * read-only state is taken from the case file's lookup table container.
 */
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    [TypeDescription("Criticality Container", "Criticality Containers", "Crit. cont.")]
    public class CriticalityContainer : ContainerEntity
    {

        private EntityList<Criticality> _criticalities;

        #region constructors
        public CriticalityContainer(BowTieCaseFile b)
            : base(b)
        {
            // The list is built once with this container as owner; the Criticalities property
            // hands out this same instance.
            _criticalities = new EntityList<Criticality>(this, false);
        }
        #endregion

        #region Properties

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(Criticality))]
        public EntityList<Criticality> Criticalities
        {
            get
            {
                return _criticalities;
            }
        }
        #endregion

        #region Actual XML Processing
        internal override void Serialize(BowTieXmlWriter writer)
        {
            writer.BeginElement("Criticalities");
            base.Serialize(writer);

            writer.WriteEntityList(Criticalities, "Entries");
            
            writer.EndElement();
        }

        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("Criticalities");
            
            base.Deserialize(reader);
            
            // Entries are read into the existing list before the legacy rebind, which works on
            // those loaded items.
            reader.ReadEntityList(Criticalities, "Entries");

            // Do these corrections if we are reading from v5 or earlier.
            if(reader.fileVersion < FileVersion.V_6_0_X_FinishRefactoring)
                OwningBowTieCaseFile.RebindEntityList(Criticalities, reader);

            reader.EndElement();
        }
        #endregion

        /// <summary>
        /// Writable when not yet attached to a case file; after that it mirrors
        /// LookupTableContainer.IsReadOnly.
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                if (OwningBowTieCaseFile == null)
                    return false;

                return OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
            }
        }
    }
}
