/*
 * Groups a case file's audits under one container entity and flattens their questions,
 * questionnaires and fill-outs into arrays on request. Each audit added as a child has its
 * questionnaires validated by the ChildAdded handler wired in the constructor. Reading and writing
 * wrap the base entity data and the audit list in an AuditContainer element. A default audit can
 * be built while reading, and it is kept only when it holds content. Read-only state can be
 * overridden per container, and while read-only, children can be added only if the case file
 * allows adding audits.
 */
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{

    [TypeDescription("Audits", "Audits", "Aud. Cont.")]
    public class AuditContainer : ContainerEntity, ICanSetReadOnly
    {
        public AuditContainer(BowTieCaseFile caseFile) : base(caseFile)
        {
            audits = new EntityList<Audit>(this, false);
            // Subscribing in the constructor ties the handler to the container's whole life, so
            // audits added at any later time are checked.
            ChildAdded += OnChildAdded;
        }

        EntityList<Audit> audits;
        [PropertyDescription("#ItemType@m#", PropertyCategory.None), CollectionType(typeof(Audit))]
        public EntityList<Audit> Audits
        {
            get
            {
                return audits;
            }
        }

        /// <summary>
        /// Builds a fresh array on each read by concatenating each audit's AllQuestions in audit
        /// order; with no audits the result is an empty array.
        /// </summary>
        public Question[] AllRecursiveQuestions
        {
            get
            {
                System.Collections.Generic.List<Question> questions = new System.Collections.Generic.List<Question>();
                foreach (Audit audit in Audits)
                    questions.AddRange(audit.AllQuestions);
                return questions.ToArray();
            }
        }

        public Questionnaire[] AllRecursiveQuestionnaires
        {
            get
            {
                System.Collections.Generic.List<Questionnaire> questionnaires = new System.Collections.Generic.List<Questionnaire>();
                foreach (Audit audit in Audits)
                    questionnaires.AddRange(audit.Questionnaires);
                return questionnaires.ToArray();
            }
        }

        /// <summary>
        /// Same flattening as the questions, but each audit contributes its own
        /// AllRecursiveFillOuts rather than a direct list.
        /// </summary>
        public FillOut[] AllRecursiveFillOuts
        {
            get
            {
                System.Collections.Generic.List<FillOut> fillOuts = new System.Collections.Generic.List<FillOut>();
                foreach (Audit audit in Audits)
                    fillOuts.AddRange(audit.AllRecursiveFillOuts);
                return fillOuts.ToArray();
            }
        }

        /// <summary>
        /// The as-cast turns non-audit children into null, so they are ignored; an added audit gets
        /// its questionnaires validated at once.
        /// </summary>
        private void OnChildAdded(object sender, ChildAddedEventArgs e)
        {
            Audit audit = e.AddedEntity as Audit;
            if (audit != null)
                audit.ValidateQuestionnaires();
        }

        public override string Text
        {
            get
            {
                return GetTypeDescription();
            }
        }

        public override Entity.ImageIndex TreeViewImageIndex
        {
            get { return Entity.ImageIndex.BallGreen; }
        }

        /// <summary>
        /// Calling either list view method on a container throws ApplicationException instead of
        /// building columns or rows.
        /// </summary>
        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            throw new System.ApplicationException("CreateColumnHeaders Should never be called on a container.");
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            throw new System.ApplicationException("CreateListViewItem Should never be called on a container.");
        }

        internal override void Serialize(BowTieXmlWriter writer)
        {
            writer.BeginElement("AuditContainer");
            base.Serialize(writer);
            writer.WriteEntityList(this.Audits, "Audits");
            writer.EndElement();
        }

        /// <summary>
        /// Mirrors Serialize step for step: the element name and the order of base data, then
        /// Audits, must match what the writer produced.
        /// </summary>
        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("AuditContainer");
            base.Deserialize(reader);
            reader.ReadEntityList(Audits, "Audits");
            reader.EndElement();
        }

        /// <summary>
        /// The new audit is named from the localized default prefix plus the case file's singular
        /// audit term and filled through SerializeContainers from the reader. It is added only if
        /// it ends up with at least one question or questionnaire, so an empty default audit is
        /// dropped.
        /// </summary>
        internal void CreateDefaultAudit(XmlCaseReader reader)
        {
            Audit audit = new Audit(reader.CaseFile);

            audit.Name = LocalizedStrings.BowTieCaseFile_Default + " " + reader.CaseFile.ToTerm("#Audit@s#");

            audit.SerializeContainers(reader);

            if (audit.Questions.Count > 0 || audit.Questionnaires.Count > 0)
                Audits.Add(audit);
        }

        /// <summary>
        /// The nullable override has three distinct states, null, true and false, and the case file
        /// is notified only on a real change; for example, null to false notifies, while false to
        /// false does nothing.
        /// </summary>
        public void SetReadOnly(bool? value)
        {
            if (value != this.readOnlyOverride)
            {
                this.readOnlyOverride = value;
                OwningBowTieCaseFile.OnReadOnlyChanged(this, new System.EventArgs());
            }
        }






        /// <summary>
        /// A writable container always accepts children; a read-only one defers to the case file's
        /// AllowAddAudits flag.
        /// </summary>
        public override bool AllowAddChildren
        {
            get
            {
                if (!IsReadOnly) return true;
                return OwningBowTieCaseFile.AllowAddAudits;
            }
        }


    }

}
