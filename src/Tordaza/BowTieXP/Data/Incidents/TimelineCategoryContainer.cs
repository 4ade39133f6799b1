/*
 * Holds the case file's timeline categories as an owned list, stored as an "Entries" list inside a
 * "TimelineCategories" element, and takes its read-only state from the case file's lookup table
 * container.
 */
using System.ComponentModel;

using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data.Incidents
{
    [TypeDescription( "Timeline Categories", "Timeline Category Containers", "SbCat. cont.")]
    public class TimelineCategoryContainer : ContainerEntity
    {
        EntityList<TimelineCategory> timelineCategories = null;

        public TimelineCategoryContainer(BowTieCaseFile b)
            : base(b)
        {
            timelineCategories = new EntityList<TimelineCategory>(this, false);
        }

        #region Properties

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(TimelineCategory))]
        public EntityList<TimelineCategory> TimelineCategories
        {
            get
            {
                return this.timelineCategories;
            }
        }

        #endregion

        /// <summary>
        /// Element name and order must match Deserialize: base data first, then the Entries list.
        /// </summary>
        internal override void Serialize(BowTieXmlWriter writer)
        {
            writer.BeginElement("TimelineCategories");

            base.Serialize(writer);

            writer.WriteEntityList(this.timelineCategories, "Entries");

            writer.EndElement();
        }

        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("TimelineCategories");

            base.Deserialize(reader);

            reader.ReadEntityList(this.timelineCategories, "Entries");

            reader.EndElement();
        }

        /// <summary>
        /// With no owning case file the container is writable; otherwise it is read-only exactly
        /// when the lookup table container is.
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                if (this.OwningBowTieCaseFile == null)
                    return false;

                return this.OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
            }
        }
    }
}
