/*
 * Holds the effectiveness items of a case file. It saves them as an Effectivenesses element: the
 * base container data followed by an Entries list, which Deserialize reads back in the same order.
 * For files older than Version_2012_07_20_ExtraFieldsAndTextFormatting, the list just read is
 * passed to the owning case file's RebindEntityList. The read-only state follows the case file's
 * lookup table container.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Northwoods.Go;
using Tordaza.BowTieXP.Diagram;

using Tordaza.BowTieXP.Controls;
using Tordaza.BowTieXP.Notifications;


namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Effectiveness container
    /// </summary>
    [TypeDescription("Effectiveness Container", "Effectiveness Containers", "Eff. cont.")]
    public class EffectivenessContainer : ContainerEntity
    {
        private EntityList<Effectiveness> effectivenesses;

        public EffectivenessContainer(BowTieCaseFile b) : base(b)
        {
            // Created once here. The property only returns this instance, so callers change the
            // entries in place rather than replacing the list.
            effectivenesses = new EntityList<Effectiveness>(this, false);
        }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(Effectiveness))]
        public EntityList<Effectiveness> Effectivenesses
        {
            get { return effectivenesses; }
        }

        internal override void Serialize(BowTieXmlWriter writer)
        {
            writer.BeginElement("Effectivenesses");

            base.Serialize(writer);
            writer.WriteEntityList(Effectivenesses, "Entries");

            writer.EndElement();
        }

        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("Effectivenesses");

            base.Deserialize(reader);
            reader.ReadEntityList(Effectivenesses, "Entries");
            // Runs after ReadEntityList so that the entries already read are rebound. Files from
            // that version on skip this step.
            if (reader.fileVersion < FileVersion.Version_2012_07_20_ExtraFieldsAndTextFormatting)
                OwningBowTieCaseFile.RebindEntityList(Effectivenesses, reader);

            reader.EndElement();
        }

        public override bool IsReadOnly
        {
            get
            {
                // A container not attached to a case file reports itself as writable. An attached
                // one takes the lookup table container's answer.
                if (OwningBowTieCaseFile == null)
                    return false;
                return OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
            }
        }
    }

}
