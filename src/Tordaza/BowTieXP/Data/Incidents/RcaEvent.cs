/*
 * Models the events of a root cause analysis, the containers that hold their categories, and the
 * categories themselves, including how each saves and loads from a case file. An event keeps a
 * display appearance that is mapped to a description text. It also links to one category and one
 * equivalent incident diagram, and holds lists of timeline events and bow-tie controls. Its two
 * link setters tell the old object before the change and the new one after it, and move the
 * property-changed subscription between them. Each Serialize writes its elements in the order its
 * Deserialize reads them back. A category is a lookup item with a code, name, long description,
 * colors and a pattern, and it supplies its own list-view columns and rows.
 */
using Tordaza.BowTieXP.Notifications;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Tordaza.BowTieXP.Data.Incidents
{
    /// <summary>
    /// An event to be displayed in a Root Causes analysis
    /// </summary>
    [TypeDescription("RCA Event", "RCA Events", "Evt.")]
    public class RcaEvent : BaseIncidentEvent, IHasDescription
    {
        /// <summary>
        /// Starts as the case file's null-value category rather than null, so the setter's first
        /// change still has an old object to notify and unsubscribe from.
        /// </summary>
        private RcaEventCategory _Category;
        /// <summary>
        /// Like the category, starts as the case file's null-value diagram so the setter always has
        /// an old object to notify.
        /// </summary>
        private IncidentDiagram _EquivalentIncidentDiagram;
        /// <summary>
        /// Only reached through the private _SupportingTimelineEvents alias, which gives the list
        /// its serialized element name.
        /// </summary>
        private EntityList<TimelineEvent> _TimelineEvents;
        private EntityList<BowTieControl> _BowTieControls;
        /// <summary>
        /// Saved by member name and parsed back case-sensitively, so renaming a member makes older
        /// files fail to load. A new member also needs a case in CurrentAppearanceDescription, or
        /// that getter throws.
        /// </summary>
        public enum Appearances
        {
            Regular, Stop,
            RootCause,
            ContribCause, NotCause, MoreInfoNeeded
        }
        private Appearances _Appearance = Appearances.Regular;

        public RcaEvent(BowTieCaseFile b)
            : base(b)
        {
            _Category = b.RcaEventCategoryNullValue;
            _EquivalentIncidentDiagram = b.IncidentDiagramNullValue;
            _TimelineEvents = new EntityList<TimelineEvent>(this, true);

            _BowTieControls = new EntityList<BowTieControl>(this, true);
        }

        /// <summary>
        /// Each getter passes its own property name as a string to GetPropertyDescription, so
        /// renaming a property means changing the string too.
        /// </summary>
        [PropertyDescription("Regular", PropertyCategory.None)]
        public string AppearanceRegularDescription { get { return GetPropertyDescription("AppearanceRegularDescription"); } }

        [PropertyDescription("Stop", PropertyCategory.None)]
        public string AppearanceStopDescription { get { return GetPropertyDescription("AppearanceStopDescription"); } }

        [PropertyDescription("Root cause", PropertyCategory.None)]
        public string AppearanceRootCauseDescription { get { return GetPropertyDescription("AppearanceRootCauseDescription"); } }

        [PropertyDescription("Contributing cause", PropertyCategory.None)]
        public string AppearanceContribCauseDescription { get { return GetPropertyDescription("AppearanceContribCauseDescription"); } }

        [PropertyDescription("Confirmed not a cause", PropertyCategory.None)]
        public string AppearanceNotCauseDescription { get { return GetPropertyDescription("AppearanceNotCauseDescription"); } }

        [PropertyDescription("More info needed", PropertyCategory.None)]
        public string AppearanceMoreInfoNeededDescription { get { return GetPropertyDescription("AppearanceMoreInfoNeededDescription"); } }

        /// <summary>
        /// These two label texts come from the same description lookup as the appearance texts,
        /// keyed by property name.
        /// </summary>
        [PropertyDescription("and / or", PropertyCategory.None)]
        public string TopSetHorizontalLinkLabel { get { return GetPropertyDescription("TopSetHorizontalLinkLabel"); } }

        [PropertyDescription("why?", PropertyCategory.None)]
        public string TopSetVerticalLinkLabel { get { return GetPropertyDescription("TopSetVerticalLinkLabel"); } }

        /// <summary>
        /// Maps the stored appearance to the matching description property. For example, NotCause
        /// returns AppearanceNotCauseDescription, whose attribute text is "Confirmed not a cause".
        /// </summary>
        public override string CurrentAppearanceDescription
        {
            get
            {
                switch (Appearance)
                {
                    case Appearances.Regular:
                        return AppearanceRegularDescription;

                    case Appearances.Stop:
                        return AppearanceStopDescription;

                    case Appearances.RootCause:
                        return AppearanceRootCauseDescription;

                    case Appearances.ContribCause:
                        return AppearanceContribCauseDescription;

                    case Appearances.NotCause:
                        return AppearanceNotCauseDescription;

                    case Appearances.MoreInfoNeeded:
                        return AppearanceMoreInfoNeededDescription;

                    // Reached only for values that are not named members, such as an integer cast
                    // to Appearances, since every named member has a case above.
                    default:
                        throw new ApplicationException("Event appearance enum value not supported");
                }
            }
        }

        /// <summary>
        /// The RCA event category
        /// </summary>
        [PropertyDescription("Category", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public RcaEventCategory RcaEventCategory
        {
            get { return _Category; }

            set
            {
                // Runs before the equality check, so assigning the current value is still checked.
                AssertSetAllowed(GetType(), value);

                // Assigning the same category does nothing: no validation, no notifications, and
                // subscriptions stay as they are.
                if (_Category != value)
                {
                    ValidateNewPropertyValue(value);

                    // Order matters: the old category hears "before" and loses the subscription,
                    // then the new one is stored, subscribed and hears "after". Skipping the
                    // unsubscribe would leave the event listening to a category it no longer uses.
                    _Category.NotifyBeforePropertyChanged(this, "RcaEventCategory");

                    UnsubscribePropertiesChangedHandler(_Category);

                    _Category = value;

                    SubscribePropertiesChangedHandler(_Category);

                    _Category.NotifyAfterPropertyChanged(this, "RcaEventCategory");
                }
            }
        }

        /// <summary>
        /// The incident diagram equivalent to this RCA event
        /// </summary>
        [PropertyDescription("Equivalent Incident Diagram", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public IncidentDiagram EquivalentIncidentDiagram
        {
            get { return _EquivalentIncidentDiagram; }

            set
            {
                AssertSetAllowed(GetType(), value);

                // Same sequence as the category setter: notify old, unsubscribe, assign,
                // subscribe, notify new. An unchanged value skips it all.
                if (value != _EquivalentIncidentDiagram)
                {
                    ValidateNewPropertyValue(value);

                    _EquivalentIncidentDiagram.NotifyBeforePropertyChanged(this, "EquivalentIncidentDiagram");

                    UnsubscribePropertiesChangedHandler(_EquivalentIncidentDiagram);

                    _EquivalentIncidentDiagram = value;

                    SubscribePropertiesChangedHandler(_EquivalentIncidentDiagram);

                    _EquivalentIncidentDiagram.NotifyAfterPropertyChanged(this, "EquivalentIncidentDiagram");
                }
            }
        }

        [PropertyDescription("Appearance of this event", PropertyCategory.None)]
        [Searchable]
        public Appearances Appearance
        {
            get { return _Appearance; }

            set
            {
                // Unlike the link setters, this one only checks writability. It sends no change
                // notifications and stores any value, including undefined ones, which
                // CurrentAppearanceDescription then rejects.
                EnsureWritable();

                _Appearance = value;
            }
        }
        /// <summary>
        /// Read-only alias for _TimelineEvents, used only by serialization under the name
        /// SupportingTimelineEvents.
        /// </summary>
        private EntityList<TimelineEvent> _SupportingTimelineEvents { get { return _TimelineEvents; } }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(true, typeof(BowTieControl))]
        public EntityList<BowTieControl> LinkedBowTieControls { get { return _BowTieControls; } }

        /// <summary>
        /// The base entity's data goes first inside the RcaEvent element, then this class's fields,
        /// in the same order Deserialize reads them.
        /// </summary>
        internal override void Serialize(BowTieXmlWriter info)
        {
            info.BeginElement("RcaEvent");

            base.Serialize(info);

            // Stored as the member name, for example "ContribCause", not as its number.
            info.WriteValue("Appearance", Appearance.ToString());
            info.WriteLink("RcaEventCategory", RcaEventCategory);
            info.WriteLink("EquivalentIncidentDiagram", EquivalentIncidentDiagram);
            info.WriteNonEmptyList(_SupportingTimelineEvents, "SupportingTimelineEvents");
            info.WriteNonEmptyList(LinkedBowTieControls, "LinkedBowTieControls");

            info.EndElement();
        }

        internal override void Deserialize(XmlCaseReader info)
        {
            // Must read the base data and each field in exactly the order Serialize wrote them.
            info.BeginElement("RcaEvent");

            base.Deserialize(info);

            // Enum.Parse with ignoreCase false throws on a name that differs only in case or is
            // unknown. It also accepts numeric strings, which can produce undefined values.
            Appearance = (Appearances)Enum.Parse(typeof(Appearances), info.ReadStringElement("Appearance"), false);
            // Assigned through the property rather than the field, so loading runs the setter's
            // checks and notifications and subscribes to the loaded category.
            RcaEventCategory = (RcaEventCategory)info.ReadLinkedEntity("RcaEventCategory", typeof(RcaEventCategory));
            // Unlike the category, this link is not assigned here. The reader receives the
            // property name and this event instead.
            info.ReadLink("EquivalentIncidentDiagram", typeof(IncidentDiagram), "EquivalentIncidentDiagram", this);
            info.ReadEntityReferences(_SupportingTimelineEvents, "SupportingTimelineEvents");

            // The LinkedBowTieControls element might not be present in older saved files.
            if (info.fileVersion >= FileVersion.LongDescriptionAdded)
            {
                info.ReadLinkList(LinkedBowTieControls, "LinkedBowTieControls");
            }

            info.EndElement();
        }
    }

    /// <summary>
    /// A collection of RCA event categories
    /// </summary>
    [TypeDescription("RCA Event Categories", "RCA Event Category Containers", "RCA Cat. cont.")]
    public class RcaEventCategoryContainer : ContainerEntity
    {
        /// <summary>
        /// Holds the categories; the container creates its list with false where RcaEvent's lists
        /// pass true.
        /// </summary>
        private EntityList<RcaEventCategory> _EntityList;

        public RcaEventCategoryContainer(BowTieCaseFile b)
            : base(b)
        {
            _EntityList = new EntityList<RcaEventCategory>(this, false);
        }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(RcaEventCategory))]
        public EntityList<RcaEventCategory> RcaEventCategories { get { return _EntityList; } }

        internal override void Serialize(BowTieXmlWriter info)
        {
            info.BeginElement("RcaEventCategories");

            base.Serialize(info);

            info.WriteEntityList(RcaEventCategories, "Entries");

            info.EndElement();
        }

        internal override void Deserialize(XmlCaseReader info)
        {
            info.BeginElement("RcaEventCategories");

            base.Deserialize(info);

            info.ReadEntityList((IBowTieList)RcaEventCategories, "Entries");

            info.EndElement();
        }

        /// <summary>
        /// A container not attached to a case file reports writable. Otherwise its read-only state
        /// follows the case file's lookup table container.
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                if (OwningBowTieCaseFile == null)
                    return false;
                else
                    return OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
            }
        }
    }

    /// <summary>
    /// A category for RCA events
    /// </summary>
    [TypeDescription("RCA Event Category", "RCA Event Categories", "RCA Cat.")]
    public class RcaEventCategory :
        Entity,
        ILookupItem,
        IHasCode,
        IHasDescription,
        IHasLongDescription,
        IHasColors
    {
        /// <summary>
        /// Code starts as an empty string rather than null, which Text depends on because it calls
        /// Trim on Code.
        /// </summary>
        private string _Code = "";
        private string _Description = "";
        private string _LongDescription = "";
        private Color _Color = Color.White;
        private Color _TextColor = Color.Black;
        private Color _PatternColor = Color.White;
        /// <summary>
        /// -1 is not one of the named HatchStyle members. It is kept, saved and loaded as is until
        /// a pattern is assigned.
        /// </summary>
        private HatchStyle _Pattern = (HatchStyle)(-1);

        public RcaEventCategory(BowTieCaseFile b)
            : base(b)
        {
        }

        [PropertyDescription("Code", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
        public string Code
        {
            get { return _Code; }

            set
            {
                EnsureWritable();

                _Code = value;
            }
        }

        [PropertyDescription("Name", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Description
        {
            get { return _Description; }

            set
            {
                EnsureWritable();

                _Description = value;
            }
        }

        [PropertyDescription("Description", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
        public string LongDescription
        {
            get { return _LongDescription; }

            set
            {
                EnsureWritable();

                _LongDescription = value;
            }
        }

        [PropertyDescription("Color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public Color Color
        {
            get { return _Color; }
            set
            {
                EnsureWritable();

                // The comparison only skips a redundant assignment. No change notification is
                // raised either way, unlike RcaEvent's link setters.
                if (value != _Color)
                {
                    _Color = value;
                }
            }
        }

        [PropertyDescription("Text Color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public Color TextColor
        {
            get { return _TextColor; }
            set
            {
                EnsureWritable();

                if (value != _TextColor)
                {
                    _TextColor = value;
                }
            }
        }

        [PropertyDescription("Pattern color", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public Color PatternColor
        {
            get { return _PatternColor; }
            set
            {
                EnsureWritable();

                if (value != _PatternColor)
                {
                    _PatternColor = value;
                }
            }
        }

        [PropertyDescription("Pattern", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public HatchStyle Pattern
        {
            get { return _Pattern; }
            set
            {
                EnsureWritable();

                if (value != _Pattern)
                {
                    _Pattern = value;
                }
            }
        }

        /// <summary>
        /// Adds one error per empty field. For example, Code "" with Description "Pump" gives a
        /// single error on "Code". Only Length is tested, so whitespace-only values pass.
        /// </summary>
        public override ValidationError[] Validate()
        {
            var errors = new System.Collections.Generic.List<ValidationError>();
            if (Description == null || Description.Length == 0)
                errors.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
            if (Code == null || Code.Length == 0)
                errors.Add(new ValidationError(this, "Code", LocalizedStrings.Validation_CannotBeEmpty));
            return errors.ToArray();
        }

        /// <summary>
        /// Code "C1" with Description "Pump" gives "C1 Pump", while a blank Code like "  " gives
        /// just "Pump". The check trims but the output does not, so " C1" yields " C1 Pump".
        /// </summary>
        public override string Text { get { return Code.Trim().Length > 0 ? Code + " " + Description : Description; } }

        /// <summary>
        /// Two columns whose headers reuse the property descriptions. CreateListViewItem must fill
        /// cells in the same order, Code then Description.
        /// </summary>
        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            var columns = new AbstractListViewColumn[2];
            columns[0] = new AbstractListViewColumn();
            columns[0].Text = GetPropertyDescription("Code");

            columns[1] = new AbstractListViewColumn();
            columns[1].Text = GetPropertyDescription("Description");

            return columns;
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            AbstractListViewItem item = new AbstractListViewItem(Code);
            item.SubItems.Add(new AbstractListViewSubItem(Description));
            // Keeps the category on the row so a selected item leads back to its entity.
            item.Tag = this;
            return item;
        }

        internal override void Serialize(BowTieXmlWriter info)
        {
            info.BeginElement("RcaEventCategory");

            base.Serialize(info);

            // Description is written before Code, and Deserialize reads them in that same order.
            info.WriteValue("Description", Description);
            info.WriteValue("Code", Code);
            info.WriteValue("LongDescription", LongDescription);
            info.WriteValue("Color", Color);
            info.WriteValue("TextColor", TextColor);
            info.WriteValue("PatternColor", PatternColor);
            info.WriteValue("Pattern", Pattern);

            info.EndElement();
        }

        internal override void Deserialize(XmlCaseReader info)
        {
            info.BeginElement("RcaEventCategory");

            base.Deserialize(info);

            // Each value goes through its public setter, so every assignment runs EnsureWritable
            // as it would for an edit.
            Description = info.ReadStringElement("Description");
            Code = info.ReadStringElement("Code");
            LongDescription = info.ReadStringElement("LongDescription");
            Color = info.ReadColorElement("Color");
            TextColor = info.ReadColorElement("TextColor");
            PatternColor = info.ReadColorElement("PatternColor");
            Pattern = info.ReadHatchStyleElement("Pattern");

            info.EndElement();
        }
    }
}
