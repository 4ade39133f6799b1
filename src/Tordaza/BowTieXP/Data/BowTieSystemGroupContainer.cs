using System;
using System.Collections.Generic;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Container node that holds the system groups of a case file. It shows in the tree but never
    /// as a list-view row, so both list-view methods throw.
    /// </summary>
    [TypeDescription("System Group Container", "System Group Containers", "Sys. Grp. cont.")]
    public class BowTieSystemGroupContainer : ContainerEntity
    {
        private EntityList<BowTieSystemGroup> systemGroups;

        public BowTieSystemGroupContainer(BowTieCaseFile owningBowTieCaseFile)
            : base(owningBowTieCaseFile)
        {
            systemGroups = new EntityList<BowTieSystemGroup>(this, false);
        }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(BowTieSystemGroup))]
        public EntityList<BowTieSystemGroup> SystemGroups
        {
            get { return systemGroups; }
        }

        public override string Text
        {
            get { return OwningBowTieCaseFile.GetPluralTypeDescription(typeof(BowTieSystemGroup)); }
        }

        public override ImageIndex TreeViewImageIndex
        {
            get { return ImageIndex.BallGreen; }
        }

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            // A container never gets a list-view row; reaching this or CreateListViewItem means a
            // caller treated the container as a listable entity.
            throw new ApplicationException("CreateColumnHeaders Should never be called on a container.");
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            throw new ApplicationException("CreateListViewItem Should never be called on a container.");
        }

        /// <summary>
        /// The systems of every group, group by group, each system before its subsystems.
        /// </summary>
        public List<BowTieSystem> AllRecursiveSystems
        {
            get
            {
                List<BowTieSystem> all = new List<BowTieSystem>();
                // Groups are walked in list order, and each top-level system is expanded
                // depth-first. Example: group A holds S1 (with S1a) and S2, so the result is S1,
                // S1a, S2.
                foreach (BowTieSystemGroup group in SystemGroups)
                    foreach (BowTieSystem system in group.Systems)
                        AddSystem(all, system);
                return all;
            }
        }

        /// <summary>
        /// Adds the system, then its subsystems to any depth, so a parent always comes before its
        /// descendants.
        /// </summary>
        private static void AddSystem(List<BowTieSystem> all, BowTieSystem system)
        {
            all.Add(system);
            foreach (BowTieSystem sub in system.Systems)
                AddSystem(all, sub);
        }

        internal override void Serialize(BowTieXmlWriter writer)
        {
            // Element names and their order must match Deserialize: base fields, then the list.
            writer.BeginElement("BowTieSystemGroupContainer");
            base.Serialize(writer);
            writer.WriteEntityList(SystemGroups, "SystemGroups");
            writer.EndElement();
        }

        /// <summary>
        /// Must read the same elements in the same order that Serialize writes them: the element,
        /// then base fields, then the list.
        /// </summary>
        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("BowTieSystemGroupContainer");
            base.Deserialize(reader);
            reader.ReadEntityList(SystemGroups, "SystemGroups");
            reader.EndElement();
        }
    }
}
