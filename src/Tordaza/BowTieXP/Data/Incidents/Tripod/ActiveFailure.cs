using System;
using System.Collections.Generic;
using System.Linq;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data.Incidents.Tripod
{
    /// <summary>
    /// A node of a Tripod-Beta incident diagram, classified by level-1 causes (free text when it
    /// has none) and linked to the items it explains.
    /// </summary>
    [TypeDescription("Active Failure", "Active Failures", "AF")]
    public class ActiveFailure : GraphableEntity, IHasLevel1CauseLinks
    {
        private string name = "";
        private string description = "";
        private EntityList<TripodLevel1Cause> causes;
        private EntityList<IncidentControl> sourceIncidentControls;
        /// <summary>
        /// Children returns this one list, which is created without an owner. This class adds no
        /// entries to it, so the node shows no children.
        /// </summary>
        private readonly EntityList<Entity> noChildren = new EntityList<Entity>();

        public ActiveFailure(BowTieCaseFile owner)
            : base(owner)
        {
            // The lists are created once in the constructor. Deserialize fills them in place.
            causes = new EntityList<TripodLevel1Cause>(this, true);
            sourceIncidentControls = new EntityList<IncidentControl>(this, true);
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
        [CollectionType(true, typeof(TripodLevel1Cause))]
        public EntityList<TripodLevel1Cause> TripodLevel1Causes { get { return causes; } }

        /// <summary>
        /// The barriers (incident controls) whose failure this node explains.
        /// </summary>
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(true, typeof(IncidentControl))]
        public EntityList<IncidentControl> SourceIncidentControls { get { return sourceIncidentControls; } }

        public IEnumerable<Level1Cause> Level1Causes
        {
            // Each read builds a new copy, and AddToCauseRegisters reads this twice. The cast
            // throws if an item of causes is not a Level1Cause.
            get { return causes.Cast<Level1Cause>().ToList(); }
        }

        /// <summary>
        /// Without a classified cause, the node's name stands for it.
        /// </summary>
        public string FreeLevel1Text
        {
            get { return Name; }
        }

        /// <summary>
        /// The preconditions that name this active failure as their source (clipboard copies
        /// excluded), each once.
        /// </summary>
        public List<Precondition> GetLinkedPreconditions()
        {
            List<Precondition> list = new List<Precondition>();
            foreach (BackLink backLink in this.BackLinks)
            {
                // Copies on the clipboard point at this node too, so they are skipped.
                if (backLink.IsOnClipboard == false)
                {
                    // Back links whose parent is not a Precondition are ignored. The Contains
                    // check keeps each precondition once, at the cost of a linear scan per link.
                    Precondition key = backLink.Parent as Precondition;
                    if (key != null && !list.Contains(key)) list.Add(key);
                }
            }
            return list;
        }

        /// <summary>
        /// Adds this node under each of its causes; without causes, under its trimmed, lower-cased
        /// free text (blank text is left out).
        /// </summary>
        public void AddToCauseRegisters(Dictionary<Level1Cause, List<Entity>> causesRegister, Dictionary<string, List<Entity>> unCategorizedRegister)
        {
            List<Entity> entityList;
            if (!Level1Causes.Any())
            {
                // ToLower uses the current culture. For example, "  Pump Leak " and "pump leak"
                // both become "pump leak", so they share one entry.
                string key = FreeLevel1Text.Trim().ToLower();
                // A blank or space-only name is left out of both registers.
                if (key == "")
                    return;
                if (!unCategorizedRegister.TryGetValue(key, out entityList))
                    unCategorizedRegister[key] = entityList = new List<Entity>();
                entityList.Add(this);
                return;
            }
            foreach (Level1Cause cause in Level1Causes)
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
            get { return ImageIndex.SquareBlue; }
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
            w.BeginElement("ActiveFailure");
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
            w.WriteNonEmptyList(TripodLevel1Causes, "Level1Causes");
            w.WriteNonEmptyList(SourceIncidentControls, "SourceIncidentControls");
            // Actions are written in full as child entities. Causes and document links are written
            // as lists of references.
            w.WriteEntityList(Actions, "Actions");
            w.WriteNonEmptyList(DocumentLinks, "DocumentLinks");
            w.EndElement();
        }

        internal override void Deserialize(XmlCaseReader r)
        {
            r.BeginElement("ActiveFailure");
            base.Deserialize(r);
            // The casts back to float mirror the double values written in Serialize.
            PositionX = (float)r.ReadDoubleElement("PositionX");
            PositionY = (float)r.ReadDoubleElement("PositionY");
            TopologicalX = r.ReadIntElement("TopologicalX");
            TopologicalY = r.ReadIntElement("TopologicalY");
            Name = r.ReadStringElement("Name");
            Description = r.ReadStringElement("Description");
            // Causes and document links are read as references to entities held elsewhere in the
            // case file, not as new entities.
            r.ReadEntityReferences(TripodLevel1Causes, "Level1Causes");
            r.ReadLinkList(SourceIncidentControls, "SourceIncidentControls");
            // Actions are read as full entities, matching WriteEntityList in Serialize.
            r.ReadEntityList(Actions, "Actions");
            r.ReadEntityReferences(DocumentLinks, "DocumentLinks");
            r.EndElement();
        }
    }
}
