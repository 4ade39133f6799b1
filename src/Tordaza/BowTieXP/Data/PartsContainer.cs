/*
 * Holds a list of Part entities and supports reading them from older case files. Deserialize fills
 * the list from a "Parts" element whose entries sit under "Entries". Serialize always throws, so a
 * loaded container cannot be saved in this form. Read-only state follows the case file's lookup
 * table container.
 */
using System;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    [TypeDescription("Parts", "Parts", "Pts.")]
    public class PartsContainer : ContainerEntity
    {
        #region Constructor

        public PartsContainer(BowTieCaseFile b)
            : base(b)
        {
            this.parts = new EntityList<Part>(this, false);
        }

        #endregion

        #region Properties

        private EntityList<Part> parts;
        /// <summary>
        /// Provides the parts held by this container.
        /// </summary>
        [CollectionType(typeof(Part))]
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        public EntityList<Part> Parts
        {
            get { return parts; }
        }

        internal Entity[] PartEntities
        {
            get
            {
                // Copies the list into a fresh array each time, so callers can iterate without
                // holding the live list.
                Entity[] result = this.Parts.ToArray();
                return result;
            }
        }
        #endregion

        #region Methods

        internal override void Serialize(BowTieXmlWriter writer)
        {
            // Any save path that reaches a PartsContainer fails with ApplicationException.
            throw new System.ApplicationException("PartsContainer not used anymore since File version 9100");
        }

        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("Parts");
            base.Deserialize(reader);
            reader.ReadEntityList(this.Parts, "Entries");
            reader.EndElement();
        }

        #endregion

        public override bool IsReadOnly
        {
            get
            {
                // A container with no owning case file reports itself as writable.
                if (this.OwningBowTieCaseFile == null)
                    return false;
                else
                    return OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
            }
        }
    }
}
