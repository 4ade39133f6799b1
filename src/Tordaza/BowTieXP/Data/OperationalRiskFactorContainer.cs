using System;
using System.Collections.Generic;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Tree node holding the operational risk factors. Its text follows the plural type description
    /// of OperationalRiskFactor, so a user rename of that type shows here.
    /// </summary>
    [TypeDescription("Operational Risk Factor Container", "Operational Risk Factor Containers", "ORF cont.")]
    public class OperationalRiskFactorContainer : ContainerEntity
    {
        private EntityList<OperationalRiskFactor> operationalRiskFactors;

        public OperationalRiskFactorContainer(BowTieCaseFile owningBowTieCaseFile)
            : base(owningBowTieCaseFile)
        {
            operationalRiskFactors = new EntityList<OperationalRiskFactor>(this, false);
        }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(OperationalRiskFactor))]
        public EntityList<OperationalRiskFactor> OperationalRiskFactors
        {
            get { return operationalRiskFactors; }
        }

        public override string Text
        {
            get { return OwningBowTieCaseFile.GetPluralTypeDescription(typeof(OperationalRiskFactor)); }
        }

        public override ImageIndex TreeViewImageIndex
        {
            get { return ImageIndex.BallRed; }
        }

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            // Containers never appear as list view rows. Calling either list view method always
            // throws an ApplicationException.
            throw new ApplicationException("CreateColumnHeaders Should never be called on a container.");
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            throw new ApplicationException("CreateListViewItem Should never be called on a container.");
        }

        internal override void Serialize(BowTieXmlWriter writer)
        {
            // Element names and their order must match Deserialize: base fields, then the list.
            writer.BeginElement("OperationalRiskFactorContainer");
            base.Serialize(writer);
            writer.WriteEntityList(OperationalRiskFactors, "OperationalRiskFactors");
            writer.EndElement();
        }

        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("OperationalRiskFactorContainer");
            base.Deserialize(reader);
            // Must stay in step with Serialize: base fields first, then the list.
            reader.ReadEntityList(OperationalRiskFactors, "OperationalRiskFactors");
            reader.EndElement();
        }
    }
}
