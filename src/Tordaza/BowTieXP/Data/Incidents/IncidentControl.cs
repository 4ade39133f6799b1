/*
 * Models a barrier in an incident diagram: its text fields, its state (Appearances), its barrier
 * type, the BSCAT and BFA causations it holds and its links to equivalent bow-tie barriers. Adding
 * a causation fires a before-add handler that checks the causation kind against the methodology of
 * the enclosing IncidentDiagram, found by walking up the parent chain, and throws an
 * ApplicationException out of the add on a mismatch. Active and latent failures are not held here;
 * they are found through back links from ActiveFailure and LatentFailure entities, and the
 * analysis methods walk those links to fill registers the caller supplies. Serialize and
 * Deserialize handle the same elements in the same order, with Deserialize gating some of them on
 * the file version.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Tordaza.BowTieXP.Notifications;
using Tordaza.BowTieXP.Data.Incidents.Tripod;
using Tordaza.BowTieXP.Data.Incidents.Bscat;
using Tordaza.BowTieXP.Data.Incidents.Bfa;

namespace Tordaza.BowTieXP.Data.Incidents
{
    /// <summary>
    /// A barrier placed on an edge of an incident diagram. Its Parent is expected to be a BbmEdge
    /// or BaseIncidentEdge; position, connectivity and the owning diagram are all derived from that
    /// parent chain rather than stored here.
    /// </summary>
    [TypeDescription("Incident Barrier", "Incident Barriers", "Inc.Br.")]
    public class IncidentControl : GraphableEntity, IHasCode
    {
        #region Fields

        /// <summary>
        /// Never null after construction, because the Type setter calls methods on the current
        /// value before replacing it.
        /// </summary>
        private ControlType controlType;
        /// <summary>
        /// Never initialised explicitly, so a new barrier starts in the first enum member, Failed.
        /// </summary>
        private IncidentControl.Appearances appearance;
        /// <summary>
        /// Both causation lists have before-add handlers attached in the constructor; items added
        /// through any path, including deserialization, pass through ValidateCausations.
        /// </summary>
        private EntityList<BscatCausation> bscatCausations;
        private EntityList<BfaCausation> bfaCausations;
        /// <summary>
        /// Persisted as links (WriteNonEmptyList and ReadLinkList), not as full entities, unlike
        /// the two causation lists.
        /// </summary>
        private EntityList<BowTieControl> equivalentBowTieControls;
        /// <summary>
        /// The string fields start as empty strings so Text, Validate and the list view have a
        /// value before any setter runs.
        /// </summary>
        private string code = "";
        private string name = "";
        private string description = "";
        private string failureDescription = "";
        private string failureDetails = "";
        private string challenge = "";
        private string response = "";

        #endregion

        #region Constructors

        public IncidentControl(Data.BowTieCaseFile b)
            : base(b)
        {
            // Uses the case file's null-value barrier type as a placeholder so the Type setter
            // always has a current object to notify and unsubscribe from.
            controlType = this.OwningBowTieCaseFile.ControlTypeNullValue;

            this.bscatCausations = new EntityList<BscatCausation>(this, false);
            // The handlers run before the item joins the list, so validation must add the pending
            // item itself to see the final contents.
            this.bscatCausations.BeforeItemAdded += new EntityList<BscatCausation>.ItemAddedEventHandler(OnBeforeBscatCausationAdded);
            this.bscatCausations.BeforeItemRemoved += new EntityList<BscatCausation>.ItemRemovedEventHandler(OnBeforeBscatCausationRemoved);

            this.bfaCausations = new EntityList<BfaCausation>(this, false);
            this.bfaCausations.BeforeItemAdded += new EntityList<BfaCausation>.ItemAddedEventHandler(OnBeforeBfaCausationAdded);
            this.bfaCausations.BeforeItemRemoved += new EntityList<BfaCausation>.ItemRemovedEventHandler(OnBeforeBfaCausationRemoved);

            // Unlike the two causation lists, this one is created with true and gets no add or
            // remove handlers.
            this.equivalentBowTieControls = new EntityList<BowTieControl>(this, true);
        }

        #endregion

        #region Attributes, FPs and other properties

        //*DIALOGUMENT PROPERTY #Code:IncidentControl@m# - Code
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        [PropertyDescription("Code", PropertyCategory.None)]
        public string Code
        {
            get
            {
                return this.code;
            }
            set
            {
                // Each text setter checks writability first, so a read-only barrier throws before
                // its field changes.
                this.EnsureWritable();
                this.code = value;
            }
        }

        //*DIALOGUMENT PROPERTY #Name:IncidentControl@m# - Name
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        [PropertyDescription("Name", PropertyCategory.None)]
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.EnsureWritable();
                this.name = value;
            }
        }

        //*DIALOGUMENT PROPERTY #Description:IncidentControl@m# - Description
        [PropertyDescription("Description", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.EnsureWritable();
                this.description = value;
            }
        }

        //*DIALOGUMENT PROPERTY #FailureDescription:IncidentControl@m# - Failure Description
        [PropertyDescription("Barrier Failure Description", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string FailureDescription
        {
            get
            {
                return this.failureDescription;
            }
            set
            {
                this.EnsureWritable();
                this.failureDescription = value;
            }
        }

        //*DIALOGUMENT PROPERTY #FailureDetails:IncidentControl@m# - Failure Details
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        [PropertyDescription("Failure Details", PropertyCategory.None)]
        public string FailureDetails
        {
            get
            {
                return this.failureDetails;
            }
            set
            {
                this.EnsureWritable();
                this.failureDetails = value;
            }
        }

        //*DIALOGUMENT PROPERTY #Challenge:IncidentControl@m# - Challenge
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        [PropertyDescription("Barrier Challenge", PropertyCategory.None)]
        public string Challenge
        {
            get
            {
                return this.challenge;
            }
            set
            {
                this.EnsureWritable();
                this.challenge = value;
            }
        }

        //*DIALOGUMENT PROPERTY #Response:IncidentControl@m# - Response
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        [PropertyDescription("Barrier Response", PropertyCategory.None)]
        public string Response
        {
            get
            {
                return this.response;
            }
            set
            {
                this.EnsureWritable();
                this.response = value;
            }
        }

        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Barrier type", PropertyCategory.None)]
        public ControlType Type
        {
            get
            {
                return this.controlType;
            }
            set
            {
                // The checks run in a fixed order: permission first, then an early exit when the
                // same object is assigned, then validation of the new value.
                this.AssertSetAllowed(this.GetType(), value);
                if (ReferenceEquals(value, this.controlType))
                    return;
                this.ValidateNewPropertyValue(value);
                {
                    // The before-change notice goes to the outgoing type and the after-change
                    // notice to the incoming one, with the change-handler subscription moved
                    // between them; swapping the order would leave the barrier subscribed to the
                    // wrong type or notify the wrong object.
                    this.controlType.NotifyBeforePropertyChanged(this, "Type");
                    this.UnsubscribePropertiesChangedHandler(this.controlType);
                    this.controlType = value;
                    this.SubscribePropertiesChangedHandler(this.controlType);
                    this.controlType.NotifyAfterPropertyChanged(this, "Type");
                }
            }
        }

        //*DIALOGUMENT PROPERTY #Appearance:IncidentControl@m# - Barrier State
        [PropertyDescription("Barrier State", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public IncidentControl.Appearances Appearance
        {
            get
            {
                return this.appearance;
            }
            set
            {
                // Like the text properties, this setter checks that the barrier is writable before the value changes.
                if (value == this.appearance)
                    return;
                // Reached only when the state really changes, so assigning the current state never
                // calls EnsureWritable.
                this.EnsureWritable();
                this.appearance = value;
            }
        }

        //*DIALOGUMENT PROPERTY #AppearanceFailedDescription:IncidentControl@m# - Barrier State, Failed
        [PropertyDescription("Failed", PropertyCategory.None)]
        public string AppearanceFailedDescription
        {
            get
            {
                // Each of these read-only properties returns the text GetPropertyDescription gives
                // for its own property name; GetAppearanceDescription picks one of them by state.
                return this.GetPropertyDescription("AppearanceFailedDescription");
            }
        }

        //*DIALOGUMENT PROPERTY #AppearanceMissingDescription:IncidentControl@m# - Barrier State, Missing
        [PropertyDescription("Missing", PropertyCategory.None)]
        public string AppearanceMissingDescription
        {
            get
            {
                return this.GetPropertyDescription("AppearanceMissingDescription");
            }
        }

        //*DIALOGUMENT PROPERTY #AppearanceUnreliableDescription:IncidentControl@m# - Barrier State, Unreliable
        [PropertyDescription("Unreliable", PropertyCategory.None)]
        public string AppearanceUnreliableDescription
        {
            get
            {
                return this.GetPropertyDescription("AppearanceUnreliableDescription");
            }
        }

        //*DIALOGUMENT PROPERTY #AppearanceEffectiveDescription:IncidentControl@m# - Barrier State, Effective
        [PropertyDescription("Effective", PropertyCategory.None)]
        public string AppearanceEffectiveDescription
        {
            get
            {
                return this.GetPropertyDescription("AppearanceEffectiveDescription");
            }
        }

        //*DIALOGUMENT PROPERTY #AppearanceInadequateDescription:IncidentControl@m# - Barrier State, Inadequate
        [PropertyDescription("Inadequate", PropertyCategory.None)]
        public string AppearanceInadequateDescription
        {
            get
            {
                return this.GetPropertyDescription("AppearanceInadequateDescription");
            }
        }

        public string AppearanceDescription
        {
            get
            {
                // Throws through GetAppearanceDescription if Appearance holds a value outside the
                // enum, for example a number cast to Appearances.
                return this.GetAppearanceDescription(this.Appearance);
            }
        }

        private string GetAppearanceDescription(IncidentControl.Appearances appearance)
        {
            {
                // Every defined state has a case here; adding a member to Appearances without a
                // case and a matching description property makes this throw for that state.
                switch (appearance)
                {
                    case IncidentControl.Appearances.Effective:
                        return this.AppearanceEffectiveDescription;
                    case IncidentControl.Appearances.Failed:
                        return this.AppearanceFailedDescription;
                    case IncidentControl.Appearances.Missing:
                        return this.AppearanceMissingDescription;
                    case IncidentControl.Appearances.Unreliable:
                        return this.AppearanceUnreliableDescription;
                    case IncidentControl.Appearances.Inadequate:
                        return this.AppearanceInadequateDescription;
                    default:
                        throw new ApplicationException("Unknown barrier appearance description");
                }
            }
        }

        /// <summary>
        /// Copies the current causations and appends the one being added, because the before-add
        /// events fire while the list still lacks it. For example, with two BSCAT causations
        /// present and a third being added, the check sees three BSCAT items and the existing BFA
        /// ones.
        /// </summary>
        private static void ValidateCausations(IncidentDiagram diagram, IncidentControl control, IncidentControl.Appearances appearance, BscatCausation addedBscatCausation, BfaCausation addedBfaCausation)
        {
            List<BscatCausation> list1 = new List<BscatCausation>((IEnumerable<BscatCausation>)control.BscatCausations);
            if (addedBscatCausation != null)
                list1.Add(addedBscatCausation);
            List<BfaCausation> list2 = new List<BfaCausation>((IEnumerable<BfaCausation>)control.BfaCausations);
            if (addedBfaCausation != null)
                list2.Add(addedBfaCausation);
            IncidentControl.ValidateCausations(diagram, appearance, (IList<BscatCausation>)list1, (IList<BfaCausation>)list2);
        }
        internal static void ValidateCausations(IncidentDiagram diagram, IncidentControl.Appearances appearance, IList<BscatCausation> bscatCausations, IList<BfaCausation> bfaCausations)
        {
            // Undo, redo and cloning replay earlier states, so validation is skipped while any of
            // them is in progress.
            if (CommandManager.Inst.IsCommandManagerRedoing != false)
                return;
            if (CommandManager.Inst.IsCommandManagerUndoing != false)
                return;
            if (CommandManager.Inst.InCloningOperation != false)
                return;
            // A barrier not yet inside an IncidentDiagram, such as one just built by the factory
            // methods below, passes without any check.
            if (diagram != null)
            {
                IncidentDiagram.MethodologyTypes methodologyType = diagram.MethodologyType;
                // BSCAT causations are allowed only on a Bscat diagram and BFA causations only on
                // a Bfa diagram; any other methodology with a non-empty list throws.
                if (bscatCausations.Count > 0 && methodologyType != IncidentDiagram.MethodologyTypes.Bscat)
                    throw new ApplicationException("Validation failed: BscatCausations on a non Bscat Analysis.");
                if (bfaCausations.Count > 0 && methodologyType != IncidentDiagram.MethodologyTypes.Bfa)
                    throw new ApplicationException("Validation failed: BfaCausations on a non Bfa Analysis.");
            }
        }

        /// <summary>
        /// Returns true for any child type registered on GraphableEntity, whatever the methodology.
        /// Otherwise only Bscat accepts BscatCausation and only Bfa accepts BfaCausation; Tripod,
        /// Timeline, Rca and TopSetRca accept nothing more.
        /// </summary>
        public static bool IsChildTypeSupportedForCurrentMethodolgyAndAppearance(IncidentDiagram.MethodologyTypes methodologyType, IncidentControl.Appearances a, Type childType)
        {
            foreach (EntityChildCollectionInfo collectionInfo in Entity.GetChildCollectionInfosForType(typeof(GraphableEntity)))
            {
                if (collectionInfo.CollectionItemType == childType)
                    return true;
            }
            switch (methodologyType)
            {
                case IncidentDiagram.MethodologyTypes.Bscat:
                    if (childType == typeof(BscatCausation))
                        return true;
                    break;
                case IncidentDiagram.MethodologyTypes.Bfa:
                    if (childType == typeof(BfaCausation))
                        return true;
                    break;
                case IncidentDiagram.MethodologyTypes.Tripod:
                    break;
                case IncidentDiagram.MethodologyTypes.Timeline:
                case IncidentDiagram.MethodologyTypes.Rca:
                case IncidentDiagram.MethodologyTypes.TopSetRca:
                    break;
                default:
                    // Reached only when the type was not found among the general child collections
                    // and the methodology has no case above.
                    throw new ApplicationException("Unhandled methodology type for Child Type");
            }
            return false;
        }

        [CollectionType(typeof(BscatCausation))]
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        public EntityList<BscatCausation> BscatCausations
        {
            get
            {
                return this.bscatCausations;
            }
        }

        [CollectionType(typeof(BfaCausation))]
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        public EntityList<BfaCausation> BfaCausations
        {
            get
            {
                return this.bfaCausations;
            }
        }

        //*DIALOGUMENT PROPERTY #EquivalentBowTieControls:IncidentControl@m# - EquivalentBowTieControls
        [CollectionType(true, typeof(BowTieControl))]
        [PropertyDescription("Equivalent BowTie #ItemType@m#", PropertyCategory.None)]
        public EntityList<BowTieControl> EquivalentBowTieControls
        {
            get
            {
                return this.equivalentBowTieControls;
            }
        }

        /// <summary>
        /// Collects the distinct ActiveFailure parents of this barrier's back links, skipping links
        /// that sit on the clipboard. The Contains check keeps each failure once even when it links
        /// to this barrier more than once.
        /// </summary>
        public List<ActiveFailure> GetLinkedActiveFailures()
        {
            List<ActiveFailure> list = new List<ActiveFailure>();
            foreach (BackLink backLink in this.BackLinks)
            {
                if (backLink.IsOnClipboard == false)
                {
                    ActiveFailure key = backLink.Parent as ActiveFailure;
                    if (key != null && !list.Contains(key)) list.Add(key);
                }
            }
            return list;
        }

        /// <summary>
        /// Same walk as GetLinkedActiveFailures, but keeps only LatentFailure parents, so it finds
        /// latent failures linked straight to this barrier.
        /// </summary>
        public List<LatentFailure> GetLinkedLatentFailures()
        {
            List<LatentFailure> list = new List<LatentFailure>();
            foreach (BackLink backLink in this.BackLinks)
            {
                if (backLink.IsOnClipboard == false)
                {
                    LatentFailure key = backLink.Parent as LatentFailure;
                    if (key != null && !list.Contains(key)) list.Add(key);
                }
            }
            return list;
        }
        /// <summary>
        /// Gathers the preconditions of every linked active failure. The lists are concatenated
        /// without removing duplicates, so a precondition reached through two active failures
        /// appears twice.
        /// </summary>
        public List<Precondition> GetRecursiveLinkedPreconditions()
        {
            List<Precondition> preconditionList = new List<Precondition>();
            List<ActiveFailure> linkedActiveFailures = this.GetLinkedActiveFailures();

            foreach (ActiveFailure failure in linkedActiveFailures)
                preconditionList.AddRange(failure.GetLinkedPreconditions());

            return preconditionList;
        }

        /// <summary>
        /// Combines latent failures reached through active failure and precondition with those
        /// linked directly to this barrier. No duplicates are removed: a latent failure reached
        /// both ways appears once for each path.
        /// </summary>
        public List<LatentFailure> GetRecursiveLinkedLatentFailures()
        {
            List<LatentFailure> results = new List<LatentFailure>();
            List<Precondition> linkedPreconditions = this.GetRecursiveLinkedPreconditions();

            foreach (Precondition precondition in linkedPreconditions)
                results.AddRange(precondition.GetLinkedLatentFailures());

            results.AddRange(this.GetLinkedLatentFailures());

            return results;
        }

        [PropertyDescription("PositionX", PropertyCategory.None)]
        [Searchable]
        public override float PositionX
        {
            get
            {
                // Passes straight through to the base; the override exists to carry the search and
                // property attributes.
                return base.PositionX;
            }
            set
            {
                base.PositionX = value;
            }
        }

        /// <summary>
        /// A barrier sits on an edge and takes its vertical position from it. It returns 0 when
        /// it is on no edge: detached, or a barrier of the diagram not yet placed on a connector.
        /// </summary>
        public override float PositionY
        {
            get
            {
                // The cast is checked first, so a barrier whose parent is any other entity, or
                // none, reports 0.
                return this.Parent is BbmEdge ? ((BbmEdge)this.Parent).PositionY : 0.0f;
            }
            set
            {
                // Assigning Y always throws, so code that copies positions between entities must
                // skip PositionY for barriers.
                throw new ApplicationException("Barriers do not have a y value which can be set");
            }
        }

        private void OnBeforeBscatCausationAdded(object sender, CollectionModifiedEventArgs e)
        {
            BscatCausation causation = (BscatCausation)e.Item;
            // The barrier's current state is passed in, but the internal validation checks only
            // the causation counts against the diagram methodology.
            IncidentControl.ValidateCausations(this.Incident, this, this.Appearance, causation, (BfaCausation)null);
        }

        private void OnBeforeBscatCausationRemoved(object sender, CollectionModifiedEventArgs e)
        {
        }

        private void OnBeforeBfaCausationAdded(object sender, CollectionModifiedEventArgs e)
        {
            BfaCausation causation = (BfaCausation)e.Item;
            IncidentControl.ValidateCausations(this.Incident, this, this.Appearance, (BscatCausation)null, causation);
        }

        private void OnBeforeBfaCausationRemoved(object sender, CollectionModifiedEventArgs e)
        {
        }

        #endregion

        #region Validation and Other

        public override ValidationError[] Validate()
        {
            List<ValidationError> list = new List<ValidationError>();

            // Only the name is checked; an empty code, description or state text is accepted.
            if (this.name == null || this.name.Length == 0)
                list.Add(new ValidationError((Entity)this, "Name", LocalizedStrings.Validation_CannotBeEmpty));
            return list.ToArray<ValidationError>();
        }

        public override string Text
        {
            get
            {
                // The code is trimmed only for the test and is written untrimmed. Code "B1" and
                // name "Alarm" give "B1 Alarm"; code "  " gives just "Alarm".
                if (this.code.Trim().Length <= 0)
                    return this.name;
                return this.code + " " + this.name;
            }
        }

        public override Entity.ImageIndex TreeViewImageIndex => Entity.ImageIndex.Control;

        /// <summary>
        /// The three columns are Code, Name and Description, the same order CreateListViewItem uses
        /// for the item text and its two sub-items.
        /// </summary>
        public override AbstractListViewColumn[] CreateColumnHeaders() => new AbstractListViewColumn[3]
        {
            new AbstractListViewColumn() {Text = this.GetPropertyDescription("Code")},
            new AbstractListViewColumn() {Text = this.GetPropertyDescription("Name") },
            new AbstractListViewColumn() {Text = this.GetPropertyDescription("Description") }
        };

        public override AbstractListViewItem CreateListViewItem()
        {
            AbstractListViewItem abstractListViewItem = new AbstractListViewItem(this.Code);
            abstractListViewItem.SubItems.Add(new AbstractListViewSubItem(this.Name));
            abstractListViewItem.SubItems.Add(new AbstractListViewSubItem(this.Description));
            // The tag holds the barrier itself so a selected row leads back to this entity.
            abstractListViewItem.Tag = (object)this;
            return abstractListViewItem;
        }

        public IncidentDiagram Incident
        {
            get
            {
                // Walks up through every ancestor, not just the direct parent, because the barrier
                // sits on an edge that itself sits inside the diagram.
                for (Entity ent = this.Parent; ent != null; ent = ent.Parent)
                {
                    if (ent is IncidentDiagram)
                        return (IncidentDiagram)ent;
                }
                return null;
            }
        }

        public bool IsFullyConnected
        {
            get
            {
                // False when the parent is not a BaseIncidentEdge; otherwise the edge's own
                // connectivity decides.
                BaseIncidentEdge parent = this.Parent as BaseIncidentEdge;
                return parent != null && parent.IsFullyConnected;
            }
        }

        public override bool LeftToRight
        {
            get
            {
                // Incident barriers have no direction, so any caller reaching this property gets
                // an exception.
                throw new ArgumentException("LeftToRight should never be called on an incidentcontrol");
            }
        }
        public override IBowTieList Children
        {
            get
            {
                // A fresh empty list is returned on every read, so items added to the result are
                // not kept.
                return new EntityList<Entity>();                    // Make non-null
            }
        }
        #endregion

        #region Persistence

        internal override void Serialize(BowTieXmlWriter writer)
        {
            // The element name stays "BscatControl" for every methodology, and Deserialize opens
            // the same name; both methods must keep writing and reading elements in matching
            // order.
            writer.BeginElement("BscatControl");
            base.Serialize(writer);
            writer.WriteValue("PositionX", (double)this.PositionX);
            writer.WriteValue("Code", this.Code);
            writer.WriteValue("Name", this.Name);
            writer.WriteValue("Description", this.Description);
            writer.WriteValue("FailureDescription", this.FailureDescription);
            writer.WriteValue("FailureDetails", this.FailureDetails);
            writer.WriteValue("Challenge", this.Challenge);
            writer.WriteValue("Response", this.Response);
            writer.WriteValue("Appearance", this.Appearance.ToString());
            // Default font and colour are written as null and Color.Empty, so only values the user
            // changed are stored.
            writer.WriteValue("ExtraInfoFont", this.IsDefaultExtraInfoFont ? null : this.ExtraInfoFont);
            writer.WriteValue("ExtraInfoFontColor", this.IsDefaultExtraInfoFontColor ? Color.Empty : this.ExtraInfoFontColor);
            writer.WriteLink("BarrierType", (Entity)this.controlType);
            writer.WriteEntityList(this.BscatCausations, "BscatCausations");
            writer.WriteEntityList(this.BfaCausations, "BfaCausations");
            writer.WriteEntityList(this.Actions, "Actions");
            writer.WriteNonEmptyList(this.EquivalentBowTieControls, "EquivalentBowTieControls");
            writer.WriteNonEmptyList(this.DocumentLinks, "DocumentLinks");
            writer.EndElement();
        }

        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("BscatControl");
            base.Deserialize(reader);
            // Files from BfaCausationsAdded up to, but not including, PositionsAdded carry an
            // integer Xoffset that is read and discarded; older files have neither value and keep
            // the default PositionX.
            if (reader.fileVersion >= FileVersion.BfaCausationsAdded && reader.fileVersion < FileVersion.PositionsAdded)
                reader.ReadIntElement("Xoffset");
            if (reader.fileVersion >= FileVersion.PositionsAdded)
                this.PositionX = (float)reader.ReadDoubleElement("PositionX");
            // These assignments go through the public setters, so each one runs EnsureWritable as
            // a user edit would.
            this.Code = reader.ReadStringElement("Code");
            this.Name = reader.ReadStringElement("Name");
            this.Description = reader.ReadStringElement("Description");
            this.FailureDescription = reader.ReadStringElement("FailureDescription");
            this.FailureDetails = reader.ReadStringElement("FailureDetails");
            // Files in the ControlState version range skip that element and read no Challenge,
            // Response or state, so the barrier keeps its default state, Failed.
            if (reader.fileVersion >= FileVersion.ControlStateAdded && reader.fileVersion < FileVersion.ControlStateRemoved)
                reader.SkipElement("ControlState");
            else
            {
                this.Challenge = reader.ReadStringElement("Challenge");
                this.Response = reader.ReadStringElement("Response");
                if (reader.fileVersion < FileVersion.BfaCausationsAdded)
                {
                    // The oldest files store the state as a link id, translated to a state through
                    // appearanceLookup on the case file's incidents.
                    int content = reader.ReadLinkId("ControlState");
                    this.Appearance = reader.CaseFile.Incidents.appearanceLookup[content];
                }
                else
                {
                    string content = reader.ReadStringElement("Appearance");
                    // Newer files store the enum member name; parsing is case-sensitive and throws
                    // on a name that is not a member, so renaming a member breaks loading files
                    // that used the old name.
                    this.Appearance = (Appearances)Enum.Parse(typeof(Appearances), content, false);
                }
            }
            this.ExtraInfoFont = reader.ReadFontElement("ExtraInfoFont");
            this.ExtraInfoFontColor = reader.ReadColorElement("ExtraInfoFontColor");
            if (reader.fileVersion >= FileVersion.PositionsAdded)
            {
                // Goes through the Type setter, so the notifications and subscription change run
                // here too; older files keep the null-value type set in the constructor.
                this.Type = (ControlType)reader.ReadLinkedEntity("BarrierType", typeof(ControlType));
            }
            // Reading into the live lists fires the before-add handlers, so each loaded causation
            // is checked against the enclosing diagram's methodology when the barrier already has
            // one.
            reader.ReadEntityList((IBowTieList)this.BscatCausations, "BscatCausations");
            if (reader.fileVersion >= FileVersion.BfaCausationsAdded)
            {
                reader.ReadEntityList((IBowTieList)this.BfaCausations, "BfaCausations");
                // Files up to TripodFailuresOnControls also stored active and latent failures
                // under the barrier; those are moved onto the diagram.
                if (reader.fileVersion <= FileVersion.TripodFailuresOnControls)
                    ReadLegacyTripodFailures(reader);
            }
            reader.ReadEntityList((IBowTieList)this.Actions, "Actions");
            reader.ReadLinkList(this.EquivalentBowTieControls, "EquivalentBowTieControls");
            reader.ReadEntityReferences(this.DocumentLinks, "DocumentLinks");
            reader.EndElement();
        }

        /// <summary>
        /// Loads the stored failures into temporary lists, then links each one back to this barrier
        /// through SourceIncidentControls and adds it to the diagram being read, where
        /// GetLinkedActiveFailures and GetLinkedLatentFailures later find it. Active failures are
        /// read before latent ones, matching the stored order.
        /// </summary>
        private void ReadLegacyTripodFailures(XmlCaseReader reader)
        {
            EntityList<ActiveFailure> activeFailures = new EntityList<ActiveFailure>(this, false);
            EntityList<LatentFailure> preconditions = new EntityList<LatentFailure>(this, false);
            reader.ReadEntityList((IBowTieList)activeFailures, "ActiveFailures");
            reader.ReadEntityList((IBowTieList)preconditions, "LatentFailures");
            foreach (ActiveFailure activeFailure in activeFailures)
            {
                activeFailure.SourceIncidentControls.Add(this);
                reader.diagram.ActiveFailures.Add(activeFailure);
            }
            foreach (LatentFailure latentFailure in preconditions)
            {
                latentFailure.SourceIncidentControls.Add(this);
                reader.diagram.LatentFailures.Add(latentFailure);
            }
        }
        #endregion

        #region Control Creation

        /// <summary>
        /// Builds an unparented barrier that copies code and description from the bow-tie barrier
        /// and links to it as an equivalent. The name appends the escalation factor: a control "Gas
        /// detection" and a factor "Power loss" give "Gas detection (X: Power loss)", where X is
        /// the factor's abbreviated type description.
        /// </summary>
        public static IncidentControl CreateEscalationFactorIncidentControl(EscalationFactor ef, BowTieControl ctl)
        {
            IncidentControl incidentControl = new IncidentControl(ctl.OwningBowTieCaseFile);
            incidentControl.EquivalentBowTieControls.Add(ctl);
            incidentControl.Code = ctl.Code;
            incidentControl.Name = ctl.Name + " (" + ef.GetAbbreviatedTypeDescription() + ": " + ef.Name + ")";
            incidentControl.Description = ctl.Description;
            return incidentControl;
        }

        /// <summary>
        /// Same as the escalation-factor variant but keeps the bow-tie barrier's name unchanged.
        /// The result has no parent, so causation checks are skipped until it is placed in a
        /// diagram.
        /// </summary>
        public static IncidentControl CreateIncidentControl(BowTieControl ctl)
        {
            IncidentControl incidentControl = new IncidentControl(ctl.OwningBowTieCaseFile);
            incidentControl.EquivalentBowTieControls.Add(ctl);
            incidentControl.Code = ctl.Code;
            incidentControl.Name = ctl.Name;
            incidentControl.Description = ctl.Description;
            return incidentControl;
        }
            #endregion


        #region Analysis Support

        /// <summary>
        /// Adds to caller-owned registers that accumulate across calls, so one set of dictionaries
        /// can gather causes for many barriers. BSCAT and BFA causations feed all three levels;
        /// linked failures feed one level each: active failures level 1, their preconditions level
        /// 2, and latent failures level 3.
        /// </summary>
        public void FillCausesMetdataRegisters(Dictionary<Level1Cause, List<Entity>> level1CausesRegister, Dictionary<Level2Cause, List<Entity>> level2CausesRegister, Dictionary<Level3Cause, List<Entity>> level3CausesRegister, Dictionary<string, List<Entity>> level1CausesUnCategorizedRegister, Dictionary<string, List<Entity>> level2CausesUnCategorizedRegister, Dictionary<string, List<Entity>> level3CausesUnCategorizedRegister)
        {
            foreach (BscatCausation bscatCause in this.BscatCausations)
            {
                IncidentControl.AddToCauseRegisters((IHasThreeLevelsOfCauseLinks)bscatCause, level1CausesRegister, level2CausesRegister, level3CausesRegister, level1CausesUnCategorizedRegister, level2CausesUnCategorizedRegister, level3CausesUnCategorizedRegister);
            }
            foreach (BfaCausation bfaCause in this.BfaCausations)
            {
                IncidentControl.AddToCauseRegisters((IHasThreeLevelsOfCauseLinks)bfaCause, level1CausesRegister, level2CausesRegister, level3CausesRegister, level1CausesUnCategorizedRegister, level2CausesUnCategorizedRegister, level3CausesUnCategorizedRegister);
            }

            // Latent failures linked directly to this barrier are registered here and again below
            // when also reached through a precondition, so one failure can appear more than once
            // under a level 3 key.
            foreach (var c1 in this.GetLinkedLatentFailures())
                c1.AddToCauseRegisters(level3CausesRegister, level3CausesUnCategorizedRegister);
            foreach (var c in this.GetLinkedActiveFailures())
            {
                c.AddToCauseRegisters(level1CausesRegister, level1CausesUnCategorizedRegister);
                foreach (var precondition in c.GetLinkedPreconditions())
                {
                    precondition.AddToCauseRegisters(level2CausesRegister, level2CausesUnCategorizedRegister);
                    foreach (var latentFailure in precondition.GetLinkedLatentFailures())
                        latentFailure.AddToCauseRegisters(level3CausesRegister, level3CausesUnCategorizedRegister);
                }
            }
        }

        private static void AddToCauseRegisters(IHasThreeLevelsOfCauseLinks causeLinks, Dictionary<Level1Cause, List<Entity>> level1CausesRegister, Dictionary<Level2Cause, List<Entity>> level2CausesRegister, Dictionary<Level3Cause, List<Entity>> level3CausesRegister, Dictionary<string, List<Entity>> level1CausesUnCategorizedRegister, Dictionary<string, List<Entity>> level2CausesUnCategorizedRegister, Dictionary<string, List<Entity>> level3CausesUnCategorizedRegister)
        {
            // For each level, categorised causes win: free text is registered only when the level
            // has no categorised cause. Free text is trimmed and then keyed in lower case, so "
            // Fatigue " and "fatigue" share the key "fatigue", while blank text is skipped.
            if (!causeLinks.Level1Causes.Any<Level1Cause>())
            {
                string lower = causeLinks.FreeLevel1Text.Trim().ToLower();
                if (lower != "")
                {
                    string str = causeLinks.FreeLevel1Text.Trim();
                    string key = str.ToLower();
                    List<Entity> entityList;
                    if (level1CausesUnCategorizedRegister.ContainsKey(key))
                        entityList = level1CausesUnCategorizedRegister[key];
                    else
                        level1CausesUnCategorizedRegister[key] = entityList = new List<Entity>();
                    entityList.Add((Entity)causeLinks);
                }
            }
            else
            {
                foreach (Level1Cause level1Cause in causeLinks.Level1Causes)
                {
                    List<Entity> entityList;
                    // The entity is appended once for every categorised cause it carries, so a
                    // causation with two level 1 causes appears in two lists.
                    if (level1CausesRegister.ContainsKey(level1Cause))
                        entityList = level1CausesRegister[level1Cause];
                    else
                        level1CausesRegister[level1Cause] = entityList = new List<Entity>();
                    entityList.Add((Entity)causeLinks);
                }
            }
            if (!causeLinks.Level2Causes.Any<Level2Cause>())
            {
                if (causeLinks.FreeLevel2Text.Trim() != "")
                {
                    string str = causeLinks.FreeLevel2Text.Trim();
                    string key = str.ToLower();
                    List<Entity> entityList;
                    if (level2CausesUnCategorizedRegister.ContainsKey(key))
                        entityList = level2CausesUnCategorizedRegister[key];
                    else
                        level2CausesUnCategorizedRegister[key] = entityList = new List<Entity>();
                    entityList.Add((Entity)causeLinks);
                }
            }
            else
            {
                foreach (Level2Cause level2Cause in causeLinks.Level2Causes)
                {
                    List<Entity> entityList;
                    if (level2CausesRegister.ContainsKey(level2Cause))
                        entityList = level2CausesRegister[level2Cause];
                    else
                        level2CausesRegister[level2Cause] = entityList = new List<Entity>();
                    entityList.Add((Entity)causeLinks);
                }
            }
            if (!causeLinks.Level3Causes.Any<Level3Cause>())
            {
                if (causeLinks.FreeLevel3Text.Trim() != "")
                {
                    string str = causeLinks.FreeLevel3Text.Trim();
                    string key = str.ToLower();
                    List<Entity> entityList;
                    if (level3CausesUnCategorizedRegister.ContainsKey(key))
                        entityList = level3CausesUnCategorizedRegister[key];
                    else
                        level3CausesUnCategorizedRegister[key] = entityList = new List<Entity>();
                    entityList.Add((Entity)causeLinks);
                }
            }
            else
            {
                foreach (Level3Cause level3Cause in causeLinks.Level3Causes)
                {
                    List<Entity> entityList;
                    if (level3CausesRegister.ContainsKey(level3Cause))
                        entityList = level3CausesRegister[level3Cause];
                    else
                        level3CausesRegister[level3Cause] = entityList = new List<Entity>();
                    entityList.Add((Entity)causeLinks);
                }
            }
        }


        /// <summary>
        /// Groups barriers by state into a caller-owned dictionary; calling it for several barriers
        /// builds one list per state in use, with states no barrier has left absent.
        /// </summary>
        public void FillControlStateMetaDataRegister(Dictionary<Appearances, List<IncidentControl>> controlStateDetailCounts)
        {
            Appearances key = this.Appearance;
            List<IncidentControl> incidentControlList;
            if (controlStateDetailCounts.ContainsKey(key))
                incidentControlList = controlStateDetailCounts[key];
            else
                controlStateDetailCounts[key] = incidentControlList = new List<IncidentControl>();
            incidentControlList.Add(this);
        }
        #endregion

        #region Support

        public bool IsMissingBarrier
        {
            get
            {
                return this.Appearance == Appearances.Missing;
            }
        }

        #endregion

        #region Audit Trail
        protected override bool TryGetPropertyValueAsStringSpecialized(string propName, object value, ref string valueString)
        {
            // Converts only Appearances values; for any other value type it returns false so the
            // general conversion is used.
            if (value == null || value.GetType() != typeof(Appearances) || this == null)
                return false;
            // Rejects numbers cast to the enum that match no member, which would otherwise make
            // GetAppearanceDescription throw.
            if (!Enum.IsDefined(typeof(Appearances), value))
                return false;
            valueString = this.GetAppearanceDescription((Appearances)value);
            return true;
        }
        #endregion
        /// <summary>
        /// Newer files save states by member name, so reordering members leaves those files loading
        /// the same states, but it changes which state a new barrier starts in, since that default
        /// is the first member.
        /// </summary>
        public enum Appearances
        {
            Failed,
            Missing,
            Unreliable,
            Effective,
            Inadequate,
        }
    }
}
