/*
 * Owns the list of consequence categories and saves it as a ConsequenceCategories element whose
 * items sit under Entries, after the base container data. When loading files older than
 * V_6_0_X_FinishRefactoring, it rebinds the list through the owning case file once the entries are
 * read. Its read-only state follows the case file's lookup table container.
 */
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    [TypeDescription("Consequence Category Container", "Consequence Category Container", "Cns. Cat. cont.")]
    public class ConsequenceCategoryContainer : ContainerEntity
    {

        private EntityList<ConsequenceCategory> _consequenceCategories;

        #region constructors
        public ConsequenceCategoryContainer(BowTieCaseFile b)
            : base(b)
        {
            // The list is created once here with this container as its owner; the property below
            // only returns it and never replaces it.
            _consequenceCategories = new EntityList<ConsequenceCategory>(this, false);
        }
        #endregion

        #region Properties

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(ConsequenceCategory))]
        public EntityList<ConsequenceCategory> ConsequenceCategories
        {
            get
            {
                return _consequenceCategories;
            }
        }
        #endregion

        #region Actual XML Processing
        internal override void Serialize(BowTieXmlWriter writer)
        {
            writer.BeginElement("ConsequenceCategories");
            base.Serialize(writer);

            writer.WriteEntityList(ConsequenceCategories, "Entries");
            
            writer.EndElement();
        }

        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("ConsequenceCategories");
            
            base.Deserialize(reader);
            
            // Entries are loaded into the existing list first, so the legacy rebind below works on
            // the already-filled list.
            reader.ReadEntityList(ConsequenceCategories, "Entries");
            
            // Do these corrections if we are reading from v5 or earlier.
            if(reader.fileVersion < FileVersion.V_6_0_X_FinishRefactoring)
                OwningBowTieCaseFile.RebindEntityList(ConsequenceCategories, reader);
           
            reader.EndElement();
            
        }
        #endregion

        /// <summary>
        /// With no owning case file the container is writable; otherwise it is read-only exactly
        /// when the case file's LookupTableContainer is, not by any state of its own.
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
