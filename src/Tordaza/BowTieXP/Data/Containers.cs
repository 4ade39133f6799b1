/*
 * Defines four container entities that act as grouping nodes in the case file tree, each supplying
 * its tree text and icon. None of them can be shown as a list row, because both list-view methods
 * throw ApplicationException. CompetencyContainer and UserSystemContainer own a child entity list
 * and save it inside their own XML element after the base data. CaseFileContainer and
 * IncidentLookupContainer write and read nothing. The competency, incident lookup and user system
 * containers take their read-only state from the case file's lookup table container rather than
 * from their own.
 */
using System;
using System.ComponentModel;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    [TypeDescription("Case File", "Case Files", "Case")]
    public class CaseFileContainer : ContainerEntity
    {
        public CaseFileContainer(BowTieCaseFile owningBowTieCaseFile)
            : base(owningBowTieCaseFile)
        {
        }

        public override string Text
        {
            get
            {
                // Uses the singular description the case file returns for CaseFileContainer.
                return OwningBowTieCaseFile.GetTypeDescription(typeof(CaseFileContainer));
            }
        }

        public override ImageIndex TreeViewImageIndex
        {
            get
            {
                return ImageIndex.TriangleRightYellow;
            }
        }

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            // Throws rather than returning an empty column set, so any code that tries to list a
            // container fails immediately.
            throw new ApplicationException("CreateColumnHeaders Should never be called on a container.");
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            throw new ApplicationException("CreateListViewItem Should never be called on a container.");
        }

        /// <summary>
        /// Writes no element at all, and Deserialize reads none, which keeps saving and loading in
        /// step. Any data added here needs a matching read in Deserialize.
        /// </summary>
        internal override void Serialize(BowTieXmlWriter writer)
        {
        }

        internal override void Deserialize(XmlCaseReader reader)
        {
        }
    }

    [TypeDescription("Competency Container", "Competency Containers", "Compcy. cont.")]
    public class CompetencyContainer : ContainerEntity
    {
        private EntityList<Competency> _competencies;

        public CompetencyContainer(BowTieCaseFile owningBowTieCaseFile)
            : base(owningBowTieCaseFile)
        {
            // The list is owned by this container and created once; the Competencies property
            // hands out this same instance.
            _competencies = new EntityList<Competency>(this, false);
        }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(Competency))]
        public EntityList<Competency> Competencies
        {
            get { return _competencies; }
        }

        public override string Text
        {
            get
            {
                // Labels the node with the plural name of the items it holds, not with its own
                // type name.
                return OwningBowTieCaseFile.GetPluralTypeDescription(typeof(Competency));
            }
        }

        public override ImageIndex TreeViewImageIndex
        {
            get
            {
                return ImageIndex.BallGreen;
            }
        }

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            throw new ApplicationException("CreateColumnHeaders Should never be called on a container.");
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            throw new ApplicationException("CreateListViewItem Should never be called on a container.");
        }

        #region Package methods

        internal override void Serialize(BowTieXmlWriter writer)
        {
            writer.BeginElement("CompetencyContainer");

            base.Serialize(writer);

            writer.WriteEntityList(Competencies, "Competencies");

            writer.EndElement();
        }

        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("CompetencyContainer");
            // The base data is read before the list, mirroring Serialize.
            base.Deserialize(reader);

            reader.ReadEntityList(Competencies, "Competencies");

            reader.EndElement();
        }

        #endregion Package methods

        /// <summary>
        /// With no owning case file the container is writable. Otherwise it follows the lookup
        /// table container, so this container locks and unlocks together with it.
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

    [TypeDescription("Incident Lookup Tables", "Incident Lookup Tables", "Inc. Lkup. tbls.")]
    public class IncidentLookupContainer : ContainerEntity, ICanSetReadOnly
    {
        public IncidentLookupContainer(BowTieCaseFile owningBowTieCaseFile)
            : base(owningBowTieCaseFile)
        {
        }

        public override string Text
        {
            get
            {
                // Unlike the other containers, this uses the instance description call for its own
                // type.
                return GetTypeDescription();
            }
        }

        public override ImageIndex TreeViewImageIndex
        {
            get
            {
                return ImageIndex.BallGreen;
            }
        }

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            throw new ApplicationException("CreateColumnHeaders Should never be called on a container.");
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            throw new ApplicationException("CreateListViewItem Should never be called on a container.");
        }

        internal override void Serialize(BowTieXmlWriter writer)
        {
        }

        internal override void Deserialize(XmlCaseReader reader)
        {
        }

        #region AbstractEntity Members

        public override bool IsReadOnly
        {
            get
            {
                if (OwningBowTieCaseFile == null)
                    return false;
                return OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
            }
        }

        #endregion

        #region ICanSetReadOnly Members

        /// <summary>
        /// Has no body, so calling it changes nothing. This container's read-only state comes only
        /// from IsReadOnly, which follows the lookup table container.
        /// </summary>
        public void SetReadOnly(bool? value)
        {
        }

        #endregion
    }

    [TypeDescription("User System Container", "User System Containers", "Usr. Sys. cont.")]
    public class UserSystemContainer : ContainerEntity
    {
        private EntityList<UserSystem> _userSystems;

        public UserSystemContainer(BowTieCaseFile owningBowTieCaseFile)
            : base(owningBowTieCaseFile)
        {
            _userSystems = new EntityList<UserSystem>(this, false);
        }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(UserSystem))]
        public EntityList<UserSystem> UserSystems
        {
            get { return _userSystems; }
        }

        public override string Text
        {
            get
            {
                return OwningBowTieCaseFile.GetPluralTypeDescription(typeof(UserSystem));
            }
        }

        public override ImageIndex TreeViewImageIndex
        {
            get
            {
                return ImageIndex.BallGreen;
            }
        }

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            throw new ApplicationException("CreateColumnHeaders Should never be called on a container.");
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            throw new ApplicationException("CreateListViewItem Should never be called on a container.");
        }

        /// <summary>
        /// Eagerly flattens the user system tree into a new array, each top-level system followed
        /// by all its descendants. For U1 with child U1a (which has child U1b), then U2, the result
        /// is U1, U1a, U1b, U2. The list is rebuilt on every read.
        /// </summary>
        internal Entity[] AllUserSystems
        {
            get
            {
                // A separate list is built so the owned UserSystems list is left unchanged.
                EntityList<UserSystem> entities = new EntityList<UserSystem>();
                foreach (UserSystem system in UserSystems) { entities.Add(system); AllUserSystemsSub(entities, system); };
                return entities.ToArray();
            }
        }

        /// <summary>
        /// Appends each child before recursing into it, which keeps parent-before-child order; the
        /// recursion depth equals the nesting depth.
        /// </summary>
        private void AllUserSystemsSub(EntityList<UserSystem> entities, UserSystem system)
        {
            foreach (UserSystem sys in system.UserSystems)
            {
                entities.Add(sys);
                AllUserSystemsSub(entities, sys);
            }
        }

        #region Package methods

        internal override void Serialize(BowTieXmlWriter writer)
        {
            writer.BeginElement("UserSystemContainer");

            base.Serialize(writer);

            // Children are written under the element name UserSystems, and Deserialize reads the
            // same name after the base data.
            writer.WriteEntityList(UserSystems, "UserSystems");

            writer.EndElement();
        }

        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("UserSystemContainer");
            base.Deserialize(reader);

            reader.ReadEntityList(UserSystems, "UserSystems");

            reader.EndElement();
        }

        #endregion Package methods

        /// <summary>
        /// Same rule as the other lookup-style containers: no case file means writable, otherwise
        /// the lookup table container decides.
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
