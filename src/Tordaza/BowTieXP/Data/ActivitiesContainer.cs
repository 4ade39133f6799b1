/*
 * Holds a case file's management-system tree: a container entity owns a list of management
 * systems, and each management system owns a list of activities that can nest further activities.
 * Both types serialize by writing the base entity's data first, then their own values and child
 * lists, and deserialization reads them back in that same order. When reading files older than the
 * first text file version, the container reads a legacy activity container instead and wraps its
 * activities in one newly created default management system. Both types share the same read-only
 * override handling, which notifies the owning case file when the value changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Northwoods.Go;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    [TypeDescription("Management System Container", "Management System Containers", "Mgmt. Sys. cont.")]
    public class ManagementSystemContainer : ContainerEntity, ICanSetReadOnly
    {
        /// <summary>
        /// Assigned only in the constructor and exposed through a getter alone, so callers add and
        /// remove items on this one list rather than replacing it.
        /// </summary>
        private EntityList<ManagementSystem> _managementSystems;
        public ManagementSystemContainer(BowTieCaseFile b) : base(b)
        {
            _managementSystems = new EntityList<ManagementSystem>(this, false);
        }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(ManagementSystem))]
        public EntityList<ManagementSystem> ManagementSystems
        {
            get
            {
                return _managementSystems;
            }
        }

        public IEnumerable<Activity> AllRecursiveActivities
        {
            // Flattens every management system's activity tree depth-first, with each parent
            // before its nested activities; it is evaluated lazily on every enumeration.
            get { return ManagementSystems.SelectMany(es => es.RecursiveActivities); }
        }

        public override string Text
        {
            // The container shows the plural type description for ManagementSystem, so its label
            // follows the case file's terminology.
            get { return OwningBowTieCaseFile.GetPluralTypeDescription(typeof(ManagementSystem)); }
        }

        public override Entity.ImageIndex TreeViewImageIndex
        {
            get { return Entity.ImageIndex.BallPurple; }
        }

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            // Throwing here makes any attempt to show a container as a list-view row fail at once.
            throw new ApplicationException("CreateColumnHeaders Should never be called on a container.");
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            throw new ApplicationException("CreateListViewItem Should never be called on a container.");
        }

        internal override void  Serialize(BowTieXmlWriter wtr)
        {
            wtr.BeginElement("ManagementSystemContainer");

            // Base entity data is written before the list, and Deserialize reads it back in the
            // same order.
            base.Serialize(wtr);
            wtr.WriteEntityList(this.ManagementSystems, "ManagementSystems");

            wtr.EndElement();
        }

        internal override void  Deserialize(XmlCaseReader rdr)
        {
            // Newer files store the container element itself, while older files use the legacy
            // element handled in the else branch.
            if (rdr.fileVersion >= FileVersion.FirstTextFileVersion)
            {
                rdr.BeginElement("ManagementSystemContainer");
                base.Deserialize(rdr);
                rdr.ReadEntityList(this.ManagementSystems, "ManagementSystems");
                rdr.EndElement();
            }
            else  // Older files have an "ActivityContainer" holding the 'Activity' objects.
            // They are wrapped in a default ManagementSystem which will encompass all the Activity objects.
            {
                rdr.BeginElement("ActivityContainer");
                base.Deserialize(rdr);
                // The default system's name is the localized default prefix, a space, and the case
                // file's term for the #ManagementSystem@s# token.
                ManagementSystem ms = new ManagementSystem(rdr.caseFile) { Name = LocalizedStrings.BowTieCaseFile_Default + " " + rdr.caseFile.ToTerm("#ManagementSystem@s#") };
                // The legacy Activities element is read straight into the new system's list, and
                // only then is that system added to the container.
                rdr.ReadEntityList(ms.Activities, "Activities");
                ManagementSystems.Add(ms);
                rdr.EndElement();
            }
        }

        public void SetReadOnly(bool? value)
        {
            // Repeated calls with the same value, including null, store nothing and raise no
            // ReadOnlyChanged notification.
            if (value == readOnlyOverride) return;
            readOnlyOverride = value;
            OwningBowTieCaseFile.OnReadOnlyChanged(this, new EventArgs());
        }

        /// <summary>
        /// Returns whether children may be added to the current instance.
        /// </summary>
        public override bool AllowAddChildren
        {
            get
            {
                // A writable container always accepts children; a read-only one defers to the case
                // file's AllowAddManagementSystems flag, so it may still accept new systems.
                if (IsReadOnly == false) return true;

                return OwningBowTieCaseFile.AllowAddManagementSystems;
            }
        }


    }

    [TypeDescription("Management System", "Management Systems", "Mgmt. Sys.")]
    public class ManagementSystem : Entity, ICanSetReadOnly, IHasCode
    {
        private readonly EntityList<Activity> _activities;

        /// <summary>
        /// These start as empty strings, so Text and Validate see a non-null value unless a setter
        /// later assigns null.
        /// </summary>
        private string _code = "";
        private string _name = "";
        private string _description = "";

        public ManagementSystem(BowTieCaseFile b) : base(b)
        {
            _activities = new EntityList<Activity>(this, false);
        }

        #region 'Exposed' Entity Properties
        [PropertyDescription("Code", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
        public string Code
        {
            get
            {
                return _code;
            }
            set
            {
                // Each setter calls EnsureWritable before storing, and Deserialize assigns through
                // these setters, so loading goes through the same check.
                EnsureWritable();

                _code = value;
            }
        }

        [PropertyDescription("Name", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                EnsureWritable();

                _name = value;
            }
        }

        [PropertyDescription("Description", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                EnsureWritable();

                _description = value;
            }
        }

        [CollectionType(typeof(Activity))]
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        public EntityList<Activity> Activities
        {
            get
            {
                return _activities;
            }
        }

        internal IEnumerable<Activity> RecursiveActivities
        {
            get { return Activities.SelectMany(es => RecurseThroughPossEventVulnActivities(es)); }
        }

        /// <summary>
        /// Yields the activity itself and then, recursively, each nested activity; for example, A
        /// with children B (which holds C) and D yields A, B, C, D.
        /// </summary>
        private static IEnumerable<Activity> RecurseThroughPossEventVulnActivities(Activity a)
        {
            yield return a;

            foreach (Activity b in a.Activities)
            {
                foreach (Activity c in RecurseThroughPossEventVulnActivities(b))
                {
                    yield return c;
                }
            }
        }


        #endregion

        #region 'Exposed' Entity Methods

        /// <summary>
        /// Build and return the text that may be displayed in (for example) a treeview control.
        /// </summary>
        public override string Text
        {
            get
            {
                // A code that is blank after trimming is left out: Code "MS1" with Name "Safety"
                // gives "MS1 Safety", while Code "  " gives just "Safety".
                if (Code.Trim().Length == 0) return Name;
                else return Code + " " + Name;
            }
        }

        public override ValidationError[] Validate()
        {
            // Check that _name is not null and that it is not the empty string. 
            List<ValidationError> errors = new List<ValidationError>();
            // Only the name is checked, and a whitespace-only name passes because just its length
            // is tested.
            if (Name == null || Name.Length == 0)
                errors.Add(new ValidationError(this, "Name", LocalizedStrings.Validation_CannotBeEmpty));
            return errors.ToArray();
        }

        /// <summary>
        /// Returns the 'ColumnHeaders' for this instance.
        /// </summary>
        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            // The column order, Code then Name, matches the item and sub-item order built in
            // CreateListViewItem.
            return new AbstractListViewColumn[] { new AbstractListViewColumn() { Text = GetPropertyDescription("Code") }, 
            new AbstractListViewColumn() { Text = GetPropertyDescription("Name") } };
        }
        /// <summary>
        /// Returns an 'AbstractListViewItem' for this instance.
        /// </summary>
        public override AbstractListViewItem CreateListViewItem()
        {
            AbstractListViewItem itm = new AbstractListViewItem(Code);
            itm.SubItems.Add(new AbstractListViewSubItem(Name));
            // The Tag links the list row back to this entity.
            itm.Tag = this;
            return itm;
        }
        #endregion

        internal override void Serialize(BowTieXmlWriter wtr)
        {
            wtr.BeginElement("ManagementSystem");

            // Code, Name, Description and Activities are written in the order Deserialize reads
            // them.
            base.Serialize(wtr);
            wtr.WriteValue("Code", Code);
            wtr.WriteValue("Name", Name);
            wtr.WriteValue("Description", Description);
            wtr.WriteEntityList(this.Activities, "Activities");

            wtr.EndElement();
        }

        internal override void Deserialize(XmlCaseReader rdr)
        {
            rdr.BeginElement("ManagementSystem");

            base.Deserialize(rdr);

            Code = rdr.ReadStringElement("Code");
            Name = rdr.ReadStringElement("Name");
            Description = rdr.ReadStringElement("Description");

            rdr.ReadEntityList(Activities, "Activities");

            rdr.EndElement();
        }

        public void SetReadOnly(bool? value)
        {
            if (value == readOnlyOverride) return;
            readOnlyOverride = value;
            OwningBowTieCaseFile.OnReadOnlyChanged(this, new EventArgs());
        }
    }
}
