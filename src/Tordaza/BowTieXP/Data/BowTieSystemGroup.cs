/*
 * Models a named group of bow-tie systems and parts in a case file. Its code, name and description
 * are searched, validated, listed and saved. The text setters pass through the inherited write
 * check, so both edits and XML loading go through it. AllSystems flattens the nested system tree
 * depth-first. Serialize and Deserialize handle the same elements in the same order inside one
 * BowTieSystemGroup element. SetReadOnly notifies the owning case file only when the override
 * value changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    [TypeDescription("System group", "System groups", "Sys. grp")]
    public class BowTieSystemGroup : Entity, ICanSetReadOnly
    {
        #region Private Variables

        /// <summary>
        /// Both lists are created once in the constructor with this group as owner and are never
        /// replaced, so callers edit them in place through Parts and Systems.
        /// </summary>
        private readonly EntityList<Part> _parts;
        private readonly EntityList<BowTieSystem> _systems;

        /// <summary>
        /// Starts empty rather than null, so Text can trim Code on a new group.
        /// </summary>
        private string _Code = "";
        private string _Name = "";
        private string _Description = "";

        #endregion

        #region Constructor

        public BowTieSystemGroup(BowTieCaseFile fileContext)
            : base(fileContext)
        {
            _parts = new EntityList<Part>(this, false);
            _systems = new EntityList<BowTieSystem>(this, false);
        }

        #endregion


        #region Public Properties

        [PropertyDescription("Code", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
        public string Code
        {
            get { return _Code; }
            set { EnsureWritable();  _Code = value; }
        }

        [PropertyDescription("Name", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Name
        {
            get { return _Name; }
            set { EnsureWritable(); _Name = value; }
        }

        [PropertyDescription("Description", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Description
        {
            get { return _Description; }
            set { EnsureWritable();  _Description = value; }
        }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(Part))]
        public EntityList<Part> Parts
        {
            get { return _parts; }
        }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(BowTieSystem))]
        public EntityList<BowTieSystem> Systems
        {
            get { return _systems; }
        }

        /// <summary>
        /// Lazy pre-order walk that yields each top-level system, then all its descendants, before
        /// moving to the next top-level system. For A with children A1 (which has child A1a) and
        /// A2, followed by B, the order is A, A1, A1a, A2, B.
        /// </summary>
        internal IEnumerable<BowTieSystem> AllSystems
        {
            get
            {
                foreach (BowTieSystem baseSystem in Systems)
                {
                    foreach (BowTieSystem sys in GetAllSubSystems(baseSystem))
                        yield return sys;
                }
            }
        }

        /// <summary>
        /// Yields the parent first, then recurses into each child, so the recursion depth equals
        /// the nesting depth of the system tree.
        /// </summary>
        private static IEnumerable<BowTieSystem> GetAllSubSystems(BowTieSystem parent)
        {
            yield return parent;
            foreach (BowTieSystem sys in parent.Systems)
            {
                foreach (BowTieSystem child in GetAllSubSystems(sys))
                    yield return child;
            }
        }

        public override string Text
        {
            get
            {
                // A code of only spaces counts as empty: Code "P1" with Name "Pump" gives "P1
                // Pump", while Code " " gives just "Pump".
                if (Code.Trim().Length == 0)
                    return Name;
                else
                    return Code + " " + Name;
            }
        }

        #endregion Public Properties

        #region Public Methods

        public override ValidationError[] Validate()
        {
            List<ValidationError> errors = new List<ValidationError>();
            // Only a null or zero-length name is reported; a name made only of spaces passes this
            // check.
            if (Name == null || Name.Length == 0)
                errors.Add(new ValidationError(this, "Name", LocalizedStrings.Validation_CannotBeEmpty));
            return errors.ToArray();
        }

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            // Column order must match CreateListViewItem, which puts Code in the main text and
            // Name in the first sub-item.
            return new AbstractListViewColumn[]{new AbstractListViewColumn()
		{Text = GetPropertyDescription("Code")},
    		new AbstractListViewColumn()
		{Text = GetPropertyDescription("Name")}
    	};
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            AbstractListViewItem item = new AbstractListViewItem(Code);
            item.SubItems.Add(new AbstractListViewSubItem(Name));
            // Tag links the list row back to this group.
            item.Tag = this;
            return item;
        }

        #endregion

        #region Package methods

        internal override void Serialize(BowTieXmlWriter writer)
        {
            writer.BeginElement("BowTieSystemGroup");

            // Base entity data is written inside the group element before the group's own fields.
            // Deserialize reads in this same order, so the two must change together.
            base.Serialize(writer);

            writer.WriteValue("Code", Code);
            writer.WriteValue("Name", Name);
            writer.WriteValue("Description", Description);
            writer.WriteEntityList(Parts, "Parts");
            // The systems list is stored under the element name BowTieSystems, not Systems.
            writer.WriteEntityList(Systems, "BowTieSystems");
            writer.EndElement();
        }

        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("BowTieSystemGroup");

            base.Deserialize(reader);

            // Assigning through the properties sends each loaded value through the same write
            // check as an edit.
            Code = reader.ReadStringElement("Code");
            Name = reader.ReadStringElement("Name");
            Description = reader.ReadStringElement("Description");
            reader.ReadEntityList(Parts, "Parts");
            reader.ReadEntityList(Systems, "BowTieSystems");
            reader.EndElement();
        }

        #endregion

        #region ICanSetReadOnly Members

        public void SetReadOnly(bool? value)
        {
            // Lifted comparison on a nullable bool: null against null counts as no change, so no
            // notification is raised.
            if (value != readOnlyOverride)
            {
                readOnlyOverride = value;
                OwningBowTieCaseFile.OnReadOnlyChanged(this, new EventArgs());
            }
        }

        #endregion
    }
}
