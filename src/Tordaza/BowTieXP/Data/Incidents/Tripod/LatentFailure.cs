using System;
using System.Collections.Generic;
using System.Linq;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data.Incidents.Tripod
{
    /// <summary>
    /// A node of a Tripod-Beta incident diagram, classified by level-3 causes (free text when it
    /// has none) and linked to the items it explains.
    /// </summary>
    [TypeDescription("Latent Failure", "Latent Failures", "LF")]
    public class LatentFailure : GraphableEntity, IHasLevel3CauseLinks
    {
        private string name = "";
        private string description = "";
        private EntityList<TripodLevel3Cause> causes;
        private EntityList<IncidentControl> sourceIncidentControls;
        private EntityList<Precondition> sourcePreconditions;
        private BrfCode brfCode;
        /// <summary>
        /// Children returns this one list, which is created without an owner. This class adds no
        /// entries to it, so the node shows no children.
        /// </summary>
        private readonly EntityList<Entity> noChildren = new EntityList<Entity>();

        public LatentFailure(BowTieCaseFile owner)
            : base(owner)
        {
            // The lists are created once in the constructor. Deserialize fills them in place.
            causes = new EntityList<TripodLevel3Cause>(this, true);
            sourceIncidentControls = new EntityList<IncidentControl>(this, true);
            sourcePreconditions = new EntityList<Precondition>(this, true);
            // The code starts as the owner's null-value code rather than null. That lets the
            // BrfCode setter call methods on the old code without a null check.
            brfCode = owner.BrfCodeNullValue;
        }

        [PropertyDescription("Name", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Name
        {
            get { return name; }
            set { EnsureWritable(); name = value; }
        }

        [PropertyDescription("Description", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Description
        {
            get { return description; }
            set { EnsureWritable(); description = value; }
        }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(true, typeof(TripodLevel3Cause))]
        public EntityList<TripodLevel3Cause> TripodLevel3Causes { get { return causes; } }

        /// <summary>
        /// The barriers (incident controls) whose failure this node explains.
        /// </summary>
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(true, typeof(IncidentControl))]
        public EntityList<IncidentControl> SourceIncidentControls { get { return sourceIncidentControls; } }

        /// <summary>
        /// The preconditions this latent failure explains.
        /// </summary>
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(true, typeof(Precondition))]
        public EntityList<Precondition> SourcePreconditions { get { return sourcePreconditions; } }

        /// <summary>
        /// The basic risk factor the latent failure falls under.
        /// </summary>
        [PropertyDescription("BRF", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public BrfCode BrfCode
        {
            get { return brfCode; }
            set
            {
                // The check runs even when the value is unchanged, so a disallowed value fails
                // even when it is the current one.
                AssertSetAllowed(GetType(), value);
                // Assigning the current code again sends no notifications.
                if (value != brfCode)
                {
                    // Validation runs before any notification, so a rejected value leaves the old
                    // code and its subscription in place.
                    ValidateNewPropertyValue(value);
                    // The before notice goes through the old code and the after notice through the
                    // new one, because the field is swapped between them.
                    brfCode.NotifyBeforePropertyChanged(this, "BrfCode");
                    // The handler moves from the old code to the new one. After this, only the
                    // current code reports its changes to this node.
                    UnsubscribePropertiesChangedHandler(brfCode);
                    brfCode = value;
                    SubscribePropertiesChangedHandler(brfCode);
                    brfCode.NotifyAfterPropertyChanged(this, "BrfCode");
                }
            }
        }

        public IEnumerable<Level3Cause> Level3Causes
        {
            // Each read builds a new copy, and AddToCauseRegisters reads this twice. The cast
            // throws if an item of causes is not a Level3Cause.
            get { return causes.Cast<Level3Cause>().ToList(); }
        }

        /// <summary>
        /// Without a classified cause, the node's name stands for it.
        /// </summary>
        public string FreeLevel3Text
        {
            get { return Name; }
        }

        /// <summary>
        /// Adds this node under each of its causes; without causes, under its trimmed, lower-cased
        /// free text (blank text is left out).
        /// </summary>
        public void AddToCauseRegisters(Dictionary<Level3Cause, List<Entity>> causesRegister, Dictionary<string, List<Entity>> unCategorizedRegister)
        {
            List<Entity> entityList;
            if (!Level3Causes.Any())
            {
                // ToLower uses the current culture. For example, "  Poor Design " and "poor
                // design" both become "poor design", so they share one entry.
                string key = FreeLevel3Text.Trim().ToLower();
                // A blank or space-only name is left out of both registers.
                if (key == "")
                    return;
                if (!unCategorizedRegister.TryGetValue(key, out entityList))
                    unCategorizedRegister[key] = entityList = new List<Entity>();
                entityList.Add(this);
                return;
            }
            foreach (Level3Cause cause in Level3Causes)
            {
                // A node with several causes is listed under each of them. A cause that appears
                // twice in the list adds the node twice.
                if (!causesRegister.TryGetValue(cause, out entityList))
                    causesRegister[cause] = entityList = new List<Entity>();
                entityList.Add(this);
            }
        }

        public override string Text
        {
            get { return Name; }
        }

        public override ImageIndex TreeViewImageIndex
        {
            get { return ImageIndex.SquareGreen; }
        }

        public override bool LeftToRight
        {
            get { return false; }
        }

        public override IBowTieList Children
        {
            get { return noChildren; }
        }

        public override ValidationError[] Validate()
        {
            List<ValidationError> list = new List<ValidationError>();
            // Only null or empty names fail; a name of only spaces passes.
            if (name == null || name.Length == 0)
                list.Add(new ValidationError(this, "Name", LocalizedStrings.Validation_CannotBeEmpty));
            return list.ToArray();
        }

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            return new AbstractListViewColumn[]{
                new AbstractListViewColumn() { Text = GetPropertyDescription("Name") },
                new AbstractListViewColumn() { Text = GetPropertyDescription("Description") }};
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            AbstractListViewItem listViewItem = new AbstractListViewItem(Name);
            listViewItem.SubItems.Add(new AbstractListViewSubItem(Description));
            listViewItem.Tag = this;
            return listViewItem;
        }

        /// <summary>
        /// Element order here must match Deserialize. Links to other nodes and barriers of the
        /// diagram are read as pending links, since they may come later in the file.
        /// </summary>
        internal override void Serialize(BowTieXmlWriter w)
        {
            w.BeginElement("LatentFailure");
            base.Serialize(w);
            // Positions are floats written as doubles. Deserialize reads them back as doubles and
            // casts them to float.
            w.WriteValue("PositionX", (double)PositionX);
            w.WriteValue("PositionY", (double)PositionY);
            w.WriteValue("TopologicalX", TopologicalX);
            w.WriteValue("TopologicalY", TopologicalY);
            w.WriteValue("Name", Name);
            w.WriteValue("Description", Description);
            // Lists written with WriteNonEmptyList may have no element in the file. Actions always
            // get an element, via WriteEntityList.
            w.WriteNonEmptyList(TripodLevel3Causes, "Level3Causes");
            w.WriteNonEmptyList(SourceIncidentControls, "SourceIncidentControls");
            // SourcePreconditions sits between SourceIncidentControls and BrfCode. Deserialize
            // must read it in that same position.
            w.WriteNonEmptyList(SourcePreconditions, "SourcePreconditions");
            // The code is always written as a link, including the null-value code.
            w.WriteLink("BrfCode", BrfCode);
            w.WriteEntityList(Actions, "Actions");
            w.WriteNonEmptyList(DocumentLinks, "DocumentLinks");
            w.EndElement();
        }

        internal override void Deserialize(XmlCaseReader r)
        {
            r.BeginElement("LatentFailure");
            base.Deserialize(r);
            PositionX = (float)r.ReadDoubleElement("PositionX");
            PositionY = (float)r.ReadDoubleElement("PositionY");
            TopologicalX = r.ReadIntElement("TopologicalX");
            TopologicalY = r.ReadIntElement("TopologicalY");
            Name = r.ReadStringElement("Name");
            Description = r.ReadStringElement("Description");
            // Causes and document links are read as references to entities held elsewhere in the
            // case file, not as new entities.
            r.ReadEntityReferences(TripodLevel3Causes, "Level3Causes");
            r.ReadLinkList(SourceIncidentControls, "SourceIncidentControls");
            r.ReadLinkList(SourcePreconditions, "SourcePreconditions");
            // Loading goes through the BrfCode setter, so it runs the same checks, notifications
            // and handler subscription as an edit.
            BrfCode = (BrfCode)r.ReadLinkedEntity("BrfCode", typeof(BrfCode));
            // Actions are read as full entities, matching WriteEntityList in Serialize.
            r.ReadEntityList(Actions, "Actions");
            r.ReadEntityReferences(DocumentLinks, "DocumentLinks");
            r.EndElement();
        }
    }
}
