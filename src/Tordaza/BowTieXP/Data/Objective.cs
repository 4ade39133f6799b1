/*
 * Models an objective that can nest sub-objectives and link to a maturity level, document links
 * and wiki pages. Text setters pass through EnsureWritable before storing. The MaturityLevel
 * setter keeps change notification and handler subscription in step with the old and new level.
 * Other entities find the objective through its backlinks, and the objective reports those that
 * are activities or bow-tie controls. Serialize and Deserialize walk the same elements in the same
 * order, so the saved XML round-trips.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    [TypeDescription("Objective", "Objectives", "Objt.")]
    public class Objective : Entity, IHasDescription, IHasCode, IHasLongDescription
    {
        private EntityList<Objective> _Objectives;
        private EntityList<DocumentLink> _DocumentLinks;
        private EntityList<WikiPage> _WikiPages;
        private string _Description = "";
        private string _Code = "";
        private string _LongDescription = "";
        /// <summary>
        /// Starts as null, but the constructor replaces it with the case file's maturity null-value
        /// object. The MaturityLevel setter and IsBoundToFramework dereference it without a null
        /// check.
        /// </summary>
        private MaturityLevel _MaturityLevel = null;

        public Objective(BowTieCaseFile b) : base(b)
        {
            _MaturityLevel = b.MaturityNullValue;

            // Child objectives are owned here and saved as full entities, while document links and
            // wiki pages are saved and read back as references.
            _Objectives = new EntityList<Objective>(this, false);
            _DocumentLinks = new EntityList<DocumentLink>(this, true);
            _WikiPages = new EntityList<WikiPage>(this, true);
        }

        [PropertyDescription("Name", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Description
        {
            get { return _Description; }
            set
            {
                this.EnsureWritable();
                this._Description = value;
            }
        }


        [PropertyDescription("Code", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
        public string Code
        {
            get { return _Code; }
            set
            {
                this.EnsureWritable();
                this._Code = value;
            }
        }


        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        [PropertyDescription("Description", PropertyCategory.None)]
        public string LongDescription
        {
            get { return _LongDescription; }
            set
            {
                this.EnsureWritable();
                this._LongDescription = value;
            }
        }


        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Maturity Level", PropertyCategory.None)]
        public MaturityLevel MaturityLevel
        {
            get { return _MaturityLevel; }
            set
            {
                this.AssertSetAllowed(this.GetType(), value);
                // Assigning the current instance is a no-op, so no notifications fire and no
                // handler is moved.
                if (value != _MaturityLevel)
                {
                    this.ValidateNewPropertyValue(value);
                    // The old level announces the change before the field moves, and the new level
                    // announces it afterwards. The properties-changed handler moves from the old
                    // level to the new one in between, so listeners on each side see a consistent
                    // pair.
                    _MaturityLevel.NotifyBeforePropertyChanged(this, "MaturityLevel");
                    this.UnsubscribePropertiesChangedHandler(_MaturityLevel);
                    _MaturityLevel = value;
                    this.SubscribePropertiesChangedHandler(_MaturityLevel);
                    _MaturityLevel.NotifyAfterPropertyChanged(this, "MaturityLevel");
                }
            }
        }

        public ComplianceFramework Framework
        {
            get { return GetNearestParent<ComplianceFramework>(); }
        }

        public bool IsBoundToFramework
        {
            get
            {
                // An objective counts as bound when its own level is anything other than the null
                // value, or when any contained objective is bound. Because each contained
                // objective evaluates the same property, one set level deep in the tree makes its
                // ancestors bound too. For example, parent and child with null levels plus a
                // grandchild with a set level give true for the parent.
                if (this.MaturityLevel.IsNullValue == false) return true;

                var containedObjectives = this.GetAllContainedOfType<Objective>(); // all containted...
                if (containedObjectives.Any(x => x.IsBoundToFramework)) return true;                // ...have at least one boundtoframework

                return false;
            }
        }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(Objective))]
        public EntityList<Objective> Objectives
        {
            get { return _Objectives; }
        }


        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(true, typeof(DocumentLink))]
        public EntityList<DocumentLink> DocumentLinks
        {
            get { return _DocumentLinks; }
        }


        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(true, typeof(WikiPage))]
        public EntityList<WikiPage> WikiPages
        {
            get { return _WikiPages; }
        }

        /// <summary>
        /// Lazy iterator: nothing is scanned until the caller enumerates. With recursive set, it
        /// walks each direct child objective, which passes the flag on and so covers the whole
        /// subtree. Results are not de-duplicated, so an activity linked to both a parent and a
        /// child objective appears twice.
        /// </summary>
        public IEnumerable<Entity> GetBacklinkedBowTieControlsAndActivities(bool recursive)
        {
            foreach (BackLink bl in this.BackLinks)
            {
                // do not show links that are on the clipboard
                if (bl.IsOnClipboard) continue;

                // do not show links to entities not (or no longer) in the case file
                if (bl.Parent.IsPartOfCaseFileTree == false) continue;

                // Only backlinks whose owner is an activity or a bow-tie control are reported.
                // Other link owners are ignored.
                if ((bl.Parent is Activity) ||
                    (bl.Parent is BowTieControl))
                {
                    yield return bl.Parent;
                }
            }

            // Also, return backlinks on child objectives
            if (recursive)
            {
                foreach (Objective obj in this.Objectives)
                {
                    foreach (Entity entity in obj.GetBacklinkedBowTieControlsAndActivities(recursive))
                    {
                        yield return entity;
                    }
                }
            }

            yield break;
        }

        public override ValidationError[] Validate()
        {
            List<ValidationError> errors = new List<ValidationError>();

            // Only null or zero-length names fail; a name of spaces passes.
            if (_Description == null || _Description.Length == 0)
            {
                errors.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
            }

            return errors.ToArray();
        }

        public override string Text
        {
            get
            {
                // The code is prefixed only when it has non-blank content. Code "A1" with name
                // "Safety" gives "A1 Safety", while code "  " gives just "Safety".
                if (_Code.Trim().Length > 0)
                {
                    return _Code + " " + _Description;
                }
                else
                {
                    return _Description;
                }
            }
        }

        public override ImageIndex TreeViewImageIndex
        {
            get
            {
                return ImageIndex.SquareYellow;
            }
        }

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            // The column order matches CreateListViewItem, which puts the code in the main text
            // and the name in the first sub-item.
            AbstractListViewColumn[] columns = new AbstractListViewColumn[] {
                new AbstractListViewColumn() { Text=this.GetPropertyDescription("Code") },
                new AbstractListViewColumn() { Text=this.GetPropertyDescription("Description") }
                };

            return columns;
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            AbstractListViewItem item = new AbstractListViewItem(this.Code);

            item.SubItems.Add(new AbstractListViewSubItem(this.Description));

            // The item carries the objective itself so a selected row maps back to its entity.
            item.Tag = this;

            return item;
        }

        #region Load n Save
        internal override void Serialize(BowTieXmlWriter arg_TagSaver)
        {
            arg_TagSaver.BeginElement("Objective");

            // Base data is written between the opening element and the objective's own values.
            // Deserialize reads it at the same point.
            base.Serialize(arg_TagSaver);

            arg_TagSaver.WriteValue("Code", this.Code);
            arg_TagSaver.WriteValue("Description", this.Description);
            arg_TagSaver.WriteValue("LongDescription", this.LongDescription);

            arg_TagSaver.WriteLink("MaturityLevel", this.MaturityLevel);

            arg_TagSaver.WriteEntityList(this.Objectives, "Objectives");
            // These lists are omitted when empty, unlike Objectives, which is always written.
            arg_TagSaver.WriteNonEmptyList(this.DocumentLinks, "DocumentLinks");
            arg_TagSaver.WriteNonEmptyList(this.WikiPages, "WikiPages");

            arg_TagSaver.EndElement();
        }

        internal override void Deserialize(XmlCaseReader l)
        {
            l.BeginElement("Objective");

            base.Deserialize(l);

            // Values are loaded through the public setters, so the writability check and the
            // maturity-level notifications also run during load.
            this.Code = l.ReadStringElement("Code");
            this.Description = l.ReadStringElement("Description");
            this.LongDescription = l.ReadStringElement("LongDescription");

            this.MaturityLevel = (MaturityLevel)l.ReadLinkedEntity("MaturityLevel", typeof(MaturityLevel));

            // The read order mirrors Serialize exactly. Reordering one without the other breaks
            // loading of saved files.
            l.ReadEntityList(this.Objectives, "Objectives");
            l.ReadEntityReferences(this.DocumentLinks, "DocumentLinks");
            l.ReadEntityReferences(this.WikiPages, "WikiPages");

            l.EndElement();
        }
        #endregion
    }
}
