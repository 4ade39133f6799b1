/*
 * Models one operation in a bow-tie case file: its code, description, linked category, type and
 * responsible job title, child operations and referenced risk factors. The three link setters swap
 * change-notification subscriptions from the old linked entity to the new one. Static queries scan
 * every hazard in every bow-tie group of the owning case file. They find hazards linked to an
 * operation, or to the operation and its ancestors. They also find threats and consequences linked
 * to it through hazards that are not themselves linked. Serialize writes elements in a fixed
 * order, and Deserialize reads them back with file-version gates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    [TypeDescription("Operation", "Operations", "Op.")]
    public class Operation : Entity, IHasCode
    {
        /// <summary>
        /// The constructor fills these three links with the case file's null-value entities, so
        /// getters, list-view items and the setters' notifications start from an object rather than
        /// null.
        /// </summary>
        private OperationCategory category;
        private OperationType type;
        private JobTitle responsible;
        /// <summary>
        /// Child operations form a tree; the static helpers walk down through Operations and walk
        /// up through Parent.
        /// </summary>
        private EntityList<Operation> operations;
        private EntityList<OperationalRiskFactor> operationalriskfactors;
        /// <summary>
        /// Starts as an empty string; Text relies on comparing it with "" to decide whether a code
        /// prefix is shown.
        /// </summary>
        private string code = "";
        private string description = "";
        /// <summary>
        /// Stays 0 unless set, or read from a file at or after the SoobColumnWidth version.
        /// </summary>
        int soobColumnWidth = 0;

        public Operation(BowTieCaseFile owningBowTieCaseFile)
            : base(owningBowTieCaseFile)
        {
            this.operationalriskfactors = new EntityList<OperationalRiskFactor>(this, true);
            category = owningBowTieCaseFile.OperationCategoryNullValue;
            responsible = owningBowTieCaseFile.JobTitleNullValue;
            type = owningBowTieCaseFile.OperationTypeNullValue;
            this.operations = new EntityList<Operation>(this, false);
        }

        #region Properties

        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        [PropertyDescription("Code", PropertyCategory.None)]
        public string Code
        {
            get { return code; }
            set
            {
                // Plain fields only call EnsureWritable and raise no change notification, unlike
                // the three link properties.
                EnsureWritable();
                code = value;
            }
        }


        [PropertyDescription("Description", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Description
        {
            get { return description; }
            set
            {
                EnsureWritable();
                description = value;
            }
        }

        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Category", PropertyCategory.None)]
        public OperationCategory Category
        {
            get { return category; }
            set
            {
                // Order matters: an equal value returns before any notification; the before-change
                // notice goes to the old category and the after-change notice to the new one; the
                // handler is removed from the old entity before the field is overwritten,
                // otherwise the old entity would stay subscribed.
                AssertSetAllowed(this.GetType(), value);
                if (value == category)
                    return;
                ValidateNewPropertyValue(value);
                category.NotifyBeforePropertyChanged(this, "Category");
                UnsubscribePropertiesChangedHandler(category);
                category = value;
                SubscribePropertiesChangedHandler(category);
                category.NotifyAfterPropertyChanged(this, "Category");
            }
        }


        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Type", PropertyCategory.None)]
        public OperationType Type
        {
            get { return type; }
            set
            {
                // Same sequence as Category: same value is a no-op, old entity notified and
                // unsubscribed, new entity subscribed and notified.
                AssertSetAllowed(this.GetType(), value);
                if (value == type)
                    return;
                ValidateNewPropertyValue(value);
                type.NotifyBeforePropertyChanged(this, "Type");
                UnsubscribePropertiesChangedHandler(type);
                type = value;
                SubscribePropertiesChangedHandler(type);
                type.NotifyAfterPropertyChanged(this, "Type");
            }
        }

        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Column Width In Soob Matrices", PropertyCategory.None)]
        public int SoobColumnWidth
        {
            get { return soobColumnWidth; }
            set
            {
                EnsureWritable();
                soobColumnWidth = value;
            }
        }

        [PropertyDescription("Responsible", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public JobTitle Responsible
        {
            get { return responsible; }
            set
            {
                // Same sequence as Category and Type, applied to the responsible job title.
                AssertSetAllowed(this.GetType(), value);
                if (value == responsible)
                    return;
                ValidateNewPropertyValue(value);
                responsible.NotifyBeforePropertyChanged(this, "Responsible");
                UnsubscribePropertiesChangedHandler(responsible);
                responsible = value;
                SubscribePropertiesChangedHandler(responsible);
                responsible.NotifyAfterPropertyChanged(this, "Responsible");
            }
        }

        /// <summary>
        /// Read-only property; callers change the child tree by editing the returned list itself.
        /// </summary>
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(Operation))]
        public EntityList<Operation> Operations
        {
            get { return operations; }
        }

        [CollectionType(true, typeof(OperationalRiskFactor))]
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        public EntityList<OperationalRiskFactor> OperationalRiskFactors
        {
            get { return operationalriskfactors; }
        }
        #endregion


        // validate operation
        public override ValidationError[] Validate()
        {
            // Only the description is checked, so an operation with an empty code still validates;
            // null or "" yields exactly one error on Description.
            List<ValidationError> errors = new List<ValidationError>();
            if (this.description == null || this.description.Length == 0)
                errors.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
            return errors.ToArray();
        }

        public override string Text
        {
            get
            {
                // Code "OP1" with description "Drilling" gives "OP1 Drilling"; an empty code gives
                // just "Drilling".
                string text = Code == "" ? description : Code + " " + description;
                return text;
            }
        }

        public override Entity.ImageIndex TreeViewImageIndex
        {
            get
            {
                return Entity.ImageIndex.BallPurple;
            }
        }

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            // Five headers whose order must match the sub-items added in CreateListViewItem.
            AbstractListViewColumn[] columnHeaders = new AbstractListViewColumn[5];

            columnHeaders[0] = new AbstractListViewColumn();
            columnHeaders[0].Text = GetPropertyDescription("Code");

            columnHeaders[1] = new AbstractListViewColumn();
            columnHeaders[1].Text = GetPropertyDescription("Description");

            columnHeaders[2] = new AbstractListViewColumn();
            columnHeaders[2].Text = GetPropertyDescription("Type");

            columnHeaders[3] = new AbstractListViewColumn();
            columnHeaders[3].Text = GetPropertyDescription("Category");

            columnHeaders[4] = new AbstractListViewColumn();
            columnHeaders[4].Text = GetPropertyDescription("Responsible");

            return columnHeaders;
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            // Code becomes the item text and the other four follow as sub-items in header order;
            // linked entities show their Code, which works before any link is set because the
            // constructor supplies null-value entities.
            AbstractListViewItem listViewItem = new AbstractListViewItem(Code);
            listViewItem.SubItems.Add(new AbstractListViewSubItem(Description));
            listViewItem.SubItems.Add(new AbstractListViewSubItem(Type.Code));
            listViewItem.SubItems.Add(new AbstractListViewSubItem(Category.Code));
            listViewItem.SubItems.Add(new AbstractListViewSubItem(Responsible.Code));
            // Tag carries the operation so a selected row can be mapped back to its entity.
            listViewItem.Tag = this;

            return listViewItem;
        }

        /// <summary>
        /// Direct links only: a hazard is returned when its own Operations list contains op, in
        /// group order and then hazard order; links held by threats or consequences are not
        /// considered here.
        /// </summary>
        public static Hazard[] GetHazardsFromOperation(Operation op)
        {
            List<Hazard> lst = new List<Hazard>();

            foreach (BowTieGroup bg in op.OwningBowTieCaseFile.BowTieGroupContainer.BowTieGroups)
            {
                foreach (Hazard h in bg.Hazards)
                {
                    if (h.Operations.Contains(op))
                    {
                        lst.Add(h);
                    }
                }
            }

            return lst.ToArray();
        }   



        public static Hazard[] GetHazardsFromOperationHierachical(Operation op)
        {
            EntityList<Operation> operations = new EntityList<Operation>();
            operations.Add(op);
            // Climbs while the parent is an Operation, so an operation C under B under A yields
            // [C, B, A]; the first non-operation parent ends the walk.
            for (Entity e = op.Parent; e != null && e is Operation; e = e.Parent)
            {
                operations.Add((Operation)e);
            }

            // Result is every hazard linked directly to op or to any of its ancestor operations,
            // without duplicates.
            return GetHazardsFromOperations(operations);
        }

        /// <summary>
        /// Union of the direct hazards of each operation, deduplicated and kept in first-seen
        /// order; an empty list gives an empty array.
        /// </summary>
        public static Hazard[] GetHazardsFromOperations(EntityList<Operation> operations)
        {
            List<Hazard> lst = new List<Hazard>();

            foreach (Operation op in operations)
            {
                Hazard[] hazards = GetHazardsFromOperation(op);
                foreach (Hazard hazard in hazards)
                {
                    if (!lst.Contains(hazard))
                        lst.Add(hazard);
                }
            }

            return lst.ToArray();
        }

        /// <summary>
        /// Like GetHazardsFromOperations, but each operation also contributes the hazards of its
        /// ancestors.
        /// </summary>
        public static Hazard[] GetHazardsFromOperationsHierachical(EntityList<Operation> operations)
        {
            List<Hazard> lst = new List<Hazard>();

            foreach (Operation op in operations)
            {
                Hazard[] hazards = GetHazardsFromOperationHierachical(op);
                foreach (Hazard hazard in hazards) 
                {
                    if (!lst.Contains(hazard))
                    {
                        lst.Add(hazard);
                    }
                }
            }
            return lst.ToArray();
        }


        /// <summary>
        /// A threat or consequence counts as loosely linked when it lists op but its hazard does
        /// not; the three output lists are cleared first, so any earlier contents are lost.
        /// </summary>
        public static void GetLooselyLinkedThreatsAndConsequencesFromOperation(Operation op, EntityList<Threat> outThreats, EntityList<Consequence> outConsequences, EntityList<Hazard> outInvolvedHazards)
        {
            outThreats.Clear();
            outConsequences.Clear();
            outInvolvedHazards.Clear();

            foreach (BowTieGroup bg in op.OwningBowTieCaseFile.BowTieGroupContainer.BowTieGroups)
            {
                foreach (Hazard hazard in bg.Hazards)
                {
                    // A hazard linked directly to op is skipped entirely, even when some of its
                    // threats or consequences also list op.
                    if (hazard.Operations.Contains(op))
                        continue;

                    foreach (Threat th in hazard.Threats)
                    {
                        if (th.Operations.Contains(op))
                        {
                            if (!outThreats.Contains(th)) 
                            {
                                outThreats.Add(th);
                                // A hazard is recorded as involved only when it supplies a newly
                                // added threat or consequence.
                                if (!outInvolvedHazards.Contains(hazard))
                                    outInvolvedHazards.Add(hazard);
                            }
                        }
                    }

                    foreach (Consequence cons in hazard.Consequences)
                    {
                        if (cons.Operations.Contains(op))
                        {
                            if (!outConsequences.Contains(cons)) 
                            {
                                outConsequences.Add(cons);
                                if (! outInvolvedHazards.Contains(hazard))
                                    outInvolvedHazards.Add(hazard);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Gathers op and its operation ancestors, as in GetHazardsFromOperationHierachical, then
        /// applies the multi-operation filter to that list.
        /// </summary>
        public static void GetLooselyLinkedThreatsAndConsequencesFromOperationHierachical(Operation op, EntityList<Threat> outThreats, EntityList<Consequence> outConsequences, EntityList<Hazard> outInvolvedHazards)
        {
            EntityList<Operation> operations = new EntityList<Operation>();
            operations.Add(op);
            for (Entity e = op.Parent; e != null && e is Operation; e = e.Parent)
            {
                operations.Add((Operation)e);
            }

            GetLooselyLinkedThreatsAndConsequencesFromOperations(operations, outThreats, outConsequences, outInvolvedHazards);
        }

        /// <summary>
        /// The per-operation call only excludes hazards linked to that same operation, so a second
        /// filter drops results under any hazard linked directly to any operation in the list. For
        /// example, with [A, B], hazard H linked to A and threat T under H linked to B, the call
        /// for B returns T, but H is in ancestorHazards, so T is discarded.
        /// </summary>
        public static void GetLooselyLinkedThreatsAndConsequencesFromOperations(EntityList<Operation> operations, EntityList<Threat> outThreats, EntityList<Consequence> outConsequences, EntityList<Hazard> outInvolvedHazards)
        {
            outThreats.Clear();
            outConsequences.Clear();
            outInvolvedHazards.Clear();

            // Holds the direct hazards of the listed operations only, not of their ancestors,
            // despite the variable name.
            Hazard[] ancestorHazards = GetHazardsFromOperations(operations);

            foreach (Operation op in operations)
            {
                EntityList<Threat> oThreats = new EntityList<Threat>();
                EntityList<Consequence> oConsequences = new EntityList<Consequence>();
                EntityList<Hazard> oHazards = new EntityList<Hazard>();

                // Uses fresh lists because the single-operation call clears its outputs and would
                // otherwise wipe the accumulated results.
                GetLooselyLinkedThreatsAndConsequencesFromOperation(op, oThreats, oConsequences, oHazards);

                foreach (Threat th in oThreats)
                    if (!outThreats.Contains(th) && Array.IndexOf(ancestorHazards, th.Parent) < 0 )
                        outThreats.Add(th);

                foreach (Consequence cn in oConsequences)
                    if (!outConsequences.Contains(cn) && Array.IndexOf(ancestorHazards, cn.Parent) < 0)
                        outConsequences.Add(cn);

                foreach (Hazard hzd in oHazards)
                {
                    Hazard h = hzd;
                    if (!outInvolvedHazards.Contains(h) && Array.IndexOf(ancestorHazards, h) < 0)
                        outInvolvedHazards.Add(h);
                }

            }

        }

        /// <summary>
        /// Hierarchical version: both the per-operation lookup and the exclusion set take in each
        /// operation's ancestors, so anything under a hazard linked to an ancestor is removed.
        /// </summary>
        public static void GetLooselyLinkedThreatsAndConsequencesFromOperationsHierachical(EntityList<Operation> operations, EntityList<Threat> outThreats, EntityList<Consequence> outConsequences, EntityList<Hazard> outInvolvedHazards)
        {
            outThreats.Clear();
            outConsequences.Clear();
            outInvolvedHazards.Clear();

            Hazard[] ancestorHazards = GetHazardsFromOperationsHierachical(operations);

            foreach (Operation op in operations)
            {
                EntityList<Threat> oThreats = new EntityList<Threat>();
                EntityList<Consequence> oConsequences = new EntityList<Consequence>();
                EntityList<Hazard> oHazards = new EntityList<Hazard>();
                // This call also applies its own ancestor-based exclusion before the outer filter
                // runs.
                GetLooselyLinkedThreatsAndConsequencesFromOperationHierachical(op, oThreats, oConsequences, oHazards);

                foreach (Threat th in oThreats)
                    if (!outThreats.Contains(th) && Array.IndexOf(ancestorHazards, th.Parent) < 0)
                        outThreats.Add(th);

                foreach (Consequence cn in oConsequences)
                    if (!outConsequences.Contains(cn) && Array.IndexOf(ancestorHazards, cn.Parent) < 0)
                        outConsequences.Add(cn);

                foreach (Hazard hzd in oHazards)
                {
                    Hazard h = hzd;
                    if (!outInvolvedHazards.Contains(h) && Array.IndexOf(ancestorHazards, h) < 0)
                        outInvolvedHazards.Add(h);
                }
            }

        }

        /// <summary>
        /// Returns op first, then a depth-first walk of its descendants; A with children B (child
        /// D) and C gives [A, B, D, C].
        /// </summary>
        public static Operation[] GetDescendantsAndOperationFromOperation(Operation op)
        {
            List<Operation> lst = new List<Operation>();
            lst.Add(op);
            GetOperationOperationDescendantsAndOperationFromOperation(op.Operations, lst);

            return lst.ToArray();
        }

        private static void GetOperationOperationDescendantsAndOperationFromOperation(EntityList<Operation> operations, List<Operation> lst)
        {
            foreach (Operation op in operations)
            {
                // Contains keeps an operation reachable twice from appearing twice; recursion
                // still descends into it either way.
                if (!lst.Contains(op))
                    lst.Add(op);
                GetOperationOperationDescendantsAndOperationFromOperation(op.Operations, lst);
            }
        }

        /// <summary>
        /// A leaf is an operation with no child operations, and it counts only when it is part of
        /// the case file tree; an operation with children is never returned itself.
        /// </summary>
        public static Operation[] GetOperationLeafsFromOperation(Operation op)
        {
            List<Operation> lst = new List<Operation>();

            if (op.Operations.Count == 0)
            {
                if (op.IsPartOfCaseFileTree)
                    lst.Add(op);
            }
            else
            {
                GetOperationLeafsFromOperations(op.Operations, lst);
            }

            return lst.ToArray();
        }

        private static void GetOperationLeafsFromOperations(EntityList<Operation> Operations, List<Operation> lst)
        {
            foreach (Operation op in Operations)
            {
                if (op.Operations.Count == 0)
                {
                    if (op.IsPartOfCaseFileTree)
                        lst.Add(op);
                }
                else
                {
                    GetOperationLeafsFromOperations(op.Operations, lst);
                }
            }
        }

        /// <summary>
        /// Walks the input from last to first, so inputs [X, Y] with leaves x1 and y1 give [y1,
        /// x1]; leaves shared between inputs are kept once. Each element is cast to Operation, so
        /// any other element type throws.
        /// </summary>
        public static Operation[] GetOperationLeafsFromOperations(IList Operations)
        {
            List<Operation> lst = new List<Operation>();

            for (int i = Operations.Count - 1; i >= 0; i--)
            {
                Operation op = (Operation)Operations[i];
                Operation[] _lst = GetOperationLeafsFromOperation(op);
                foreach (Operation o in _lst)
                    if (!lst.Contains(o))
                        lst.Add(o);
            }

            return lst.ToArray();
        }

        /// <summary>
        /// Builds the path root first by inserting each ancestor at the front: C under B under A
        /// gives [A, B, C], ending at the first parent that is not an Operation.
        /// </summary>
        public static Operation[] GetOperationPathToOperationContainer(Operation op)
        {
            List<Operation> lst = new List<Operation>();

            lst.Add(op);

            Operation parent = op.Parent as Operation;
            while (parent != null)
            {
                lst.Insert(0, parent);
                parent = parent.Parent as Operation;
            }


            return lst.ToArray();
        }
          
        /// <summary>
        /// Find all the job titles involved in the operation. This is the responsible
        /// plus the responsible of all the operational threats and/or operational consequences
        /// on the xlinked hazards.
        /// </summary>
        public EntityList<JobTitle> GetOperationalInvolvedJobTitles()
        {            
            // The operation's own responsible is added first, so it always heads the returned
            // list.
            EntityList<JobTitle> operationalInvolvedJobTitleContext = new EntityList<JobTitle>();

            // Despite its name this list collects threats; hazards only contribute the threats and
            // consequences they contain.
            var involvedHazardsContext = new System.Collections.Generic.List<Threat>();
            var involvedDownOperationalConsequencesContext = new System.Collections.Generic.List<Consequence>();
            

            // Add responsible of the operation
            JobTitle responsibleOfOperation = this.Responsible;                    // add my own responsible
            if (!operationalInvolvedJobTitleContext.Contains(responsibleOfOperation))
            {
                operationalInvolvedJobTitleContext.Add(responsibleOfOperation);
            }
            
            // Back links are the references pointing at this operation; their parents decide which
            // threats and consequences are searched.
            foreach (BackLink bl in this.BackLinks)
            {
                if (bl.IsOnClipboard)
                {
                    continue;
                }
                if (!bl.Parent.IsPartOfCaseFileTree)       // never take the backlink if the hazard isn't 
                {                                          // on top level
                    continue;
                }
                
                // Exact type comparison, so only parents whose runtime type is precisely Hazard,
                // Threat or Consequence are handled. A linked hazard brings in all of its threats
                // and consequences, including those that do not list this operation.
                if (bl.Parent.GetType() == typeof(Hazard))
                {
                    Hazard hazard = (Hazard)bl.Parent;
                    // Add operational threats on this hazard
                    foreach (Threat threat in hazard.Threats)
                    {
                        if (!involvedHazardsContext.Contains(threat))
                            involvedHazardsContext.Add(threat);
                    }
                    // Add operational consequences on this hazard
                    foreach (Consequence consequence in hazard.Consequences)
                    {
                        if (!involvedDownOperationalConsequencesContext.Contains(consequence))
                            involvedDownOperationalConsequencesContext.Add(consequence);
                    }
                }
                else if (bl.Parent.GetType() == typeof(Threat))
                {
                    Threat threat = (Threat)bl.Parent;
                    if (!involvedHazardsContext.Contains(threat))
                        involvedHazardsContext.Add(threat);
                }
                else if (bl.Parent.GetType() == typeof(Consequence))
                {
                    Consequence consequence = (Consequence)bl.Parent;
                    if (!involvedDownOperationalConsequencesContext.Contains(consequence))
                        involvedDownOperationalConsequencesContext.Add(consequence);
                }
            }
            // horizontal crawling for each threat or consequence
            // in involvedHazardsContext
            
            foreach (Threat th in involvedHazardsContext)
            {
                // Each threat supplies its own involved job titles, which are merged without
                // duplicates; threats' titles come before consequences' titles.
                EntityList<JobTitle> involvedJobTitles = th.GetOperationalInvolvedJobTitles();
                foreach (JobTitle jt in involvedJobTitles)
                {
                    if (!operationalInvolvedJobTitleContext.Contains(jt))
                    {
                        operationalInvolvedJobTitleContext.Add(jt);
                    }
                }
            }
            foreach (Consequence con in involvedDownOperationalConsequencesContext)
            {
                EntityList<JobTitle> conInvolvedList = con.GetOperationalInvolvedJobTitles();
                foreach (JobTitle jt in conInvolvedList)
                {
                    if (!operationalInvolvedJobTitleContext.Contains(jt))
                    {
                        operationalInvolvedJobTitleContext.Add(jt);
                    }
                }
            }
            return operationalInvolvedJobTitleContext;
        }

        #region Save and load

        internal override void Serialize(BowTieXmlWriter mainnode)
        {
            // Writes base data first and then fields in a fixed order; Deserialize reads the same
            // sequence, so the two must change together.
            mainnode.BeginElement("Operation");
            base.Serialize(mainnode);

            mainnode.WriteValue("Description", Description);

            // The risk-factor references are stored under the element name "Equipment", which
            // Deserialize also reads.
            mainnode.WriteNonEmptyList(OperationalRiskFactors, "Equipment");

            mainnode.WriteLink("Category", Category);
            mainnode.WriteValue("SoobColumnWidth", SoobColumnWidth);
            mainnode.WriteLink("Responsible", Responsible);
            mainnode.WriteLink("Type", Type);
            mainnode.WriteValue("Code", Code);            
            mainnode.WriteEntityList(operations, "Operations");

            mainnode.EndElement();
        }

        /// <summary>
        /// Each step reads an element only when the file version says it exists. Values go through
        /// the property setters, so EnsureWritable and the link setters' notifications also run
        /// during load.
        /// </summary>
        internal override void Deserialize(XmlCaseReader mainnode)
        {
            mainnode.BeginElement("Operation");
            base.Deserialize(mainnode);

            this.Description = mainnode.ReadStringElement("Description");

            // Older files carry an OperationProperties block, which LoadProperties turns into user
            // data on this operation.
            if (mainnode.fileVersion < FileVersion.OperationPropertiesRemoved)
                LoadProperties(mainnode);

            mainnode.ReadEntityReferences(OperationalRiskFactors, "Equipment");

            // Files in this version range store activity references; they are read into a
            // throwaway list only to move the reader past them.
            if (mainnode.fileVersion >= FileVersion.OperationActivities && mainnode.fileVersion < FileVersion.OperationCode)
            {
                EntityList<Activity> operationalactivities = new EntityList<Activity>();
                mainnode.ReadEntityReferences(operationalactivities, "Activities");
            }

            if (mainnode.fileVersion >= FileVersion.OperationCategory)
                 Category = (OperationCategory)mainnode.ReadLinkedEntity("Category", typeof(OperationCategory));


            if (mainnode.fileVersion >= FileVersion.SoobColumnWidth)
                SoobColumnWidth = mainnode.ReadIntElement("SoobColumnWidth");

            if (mainnode.fileVersion >= FileVersion.OperationResponsible)
                Responsible = (JobTitle)mainnode.ReadLinkedEntity("Responsible", typeof(JobTitle));

            // Type uses the same version gate as Responsible.
            if (mainnode.fileVersion >= FileVersion.OperationResponsible)
                Type = (OperationType)mainnode.ReadLinkedEntity("Type", typeof(OperationType));

            // The IsOperationStep flag is read and discarded so the following elements line up.
            if (mainnode.fileVersion >= FileVersion.OperationStep && mainnode.fileVersion < FileVersion.OperationStepRemoved)
            {
                mainnode.ReadBoolElement("IsOperationStep");
            }


            // Code and child operations appear only from the OperationCode version on; older files
            // leave Code as "" and the child list empty.
            if (mainnode.fileVersion >= FileVersion.OperationCode)
            {
                Code = mainnode.ReadStringElement("Code");
                mainnode.ReadEntityList(operations, "Operations");
            }

            mainnode.EndElement();
        }


        /// <summary>
        /// Reads nothing when the next element is not OperationProperties. Otherwise the Count
        /// attribute gives the number of properties, each with a description used as the group name
        /// and an optional value list with its own Count.
        /// </summary>
        private void LoadProperties(XmlCaseReader mainnode) 
		{
			mainnode.MoveToContentElement();
            if (mainnode.Reader.Name == "OperationProperties") 
			{
				int count = XmlConvert.ToInt32(mainnode.Reader.GetAttribute("Count"));
				// Moves the reader back from the attribute to the element before BeginElement
				// consumes it.
				mainnode.Reader.MoveToElement();

				mainnode.BeginElement("OperationProperties");
				if (count > 0) 
				{
					for (int i = 0; i < count; i++) 
					{
						List<string> values = new List<string>();

						mainnode.BeginElement("OperationProperty");
						mainnode.ReadOptionalInt("ID");
						if (mainnode.fileVersion >= FileVersion.PropertyUserData)
							UserData.Deserialize(mainnode);
						string prop_group = mainnode.ReadStringElement("Description");
						mainnode.MoveToContentElement();
						if (mainnode.Reader.Name == "OperationPropertyValues") 
						{
							int count1 = XmlConvert.ToInt32(mainnode.Reader.GetAttribute("Count"));
							mainnode.Reader.MoveToElement();

							mainnode.BeginElement("OperationPropertyValues");
							if (count1 > 0) 
							{
								for (int i1 = 0; i1 < count1; i1++) 
								{
									mainnode.BeginElement("OperationPropertyValue");
									mainnode.ReadOptionalInt("ID");
									if (mainnode.fileVersion >= FileVersion.PropertyUserData)
										UserData.Deserialize(mainnode);
									string description = mainnode.ReadStringElement("Description");
									values.Add(description);
									mainnode.EndElement();
								}
								mainnode.EndElement();
							}
						}
						// Properties with no values produce no user-data key.
						if (values.Count > 0)
							SetToUserData(prop_group, values);
						mainnode.EndElement();
					}
					mainnode.EndElement();
				}
			}
		}


        /// <summary>
        /// Joins the values with ", " and no trailing separator, so ["Day", "Night"] becomes "Day,
        /// Night". The key is registered for all operations on the case file if missing, then set
        /// on this operation; a repeated group name overwrites the earlier value.
        /// </summary>
        private void SetToUserData(string prop_name, List<string> values)
        {
            string valstr = "";

            for (int i = 0; i < values.Count; i++) 
				valstr += values[i] + (i < values.Count - 1 ? ", " : "");
 
			// The key registration and value assignment sit inside one BeginEdit/EndEdit pair.
			this.BeginEdit();
			string[] operationUserDataKeys = OwningBowTieCaseFile.GetUserDataKeys(typeof(Operation));
			if (Array.IndexOf<string>(operationUserDataKeys, prop_name) < 0)
				OwningBowTieCaseFile.AddUserDataKey(typeof(Operation), prop_name, "", false, "");
			this.UserData[prop_name] = valstr;
			this.EndEdit();
        }

        #endregion
    }
}
