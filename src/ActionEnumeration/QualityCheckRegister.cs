using System;
using System.Collections.Generic;
using System.Linq;
using Tordaza.BowTieXP.Data;
using Action = Tordaza.BowTieXP.Data.Action;

namespace ActionEnumeration
{
    /// <summary>
    /// Checks for actions without action party.
    /// </summary>
    internal sealed class ActionsWithoutParty : EntityQualityCheck<Action>, IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>
        /// Gets the check description.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns>Description of this check for human consumption.</returns>
        public override string GetCheckDescription(BowTieCaseFile file)
        {
            // The whole formatted sentence is passed to ToTerm, format text included.
            return file.ToTerm(string.Format(CheckMessages.FormMain_Without1, StringTable.GetResourceString(4264), StringTable.GetResourceString(381579)));
        }

        /// <summary>
        /// Gets the entities that fail this check.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns>List of entities that fail.</returns>
        public override EntityList<Entity> GetEntities(BowTieCaseFile file)
        {
            // A new list is always returned. It is empty, never null, when nothing fails.
            EntityList<Entity> ret = new EntityList<Entity>();
            List<Action> actions = Action.CollectActions(file);
            foreach (Action action in actions)
            {
                // An action fails when its action party holds no value.
                if (action.ActionParty.IsNullValue)
                    ret.Add(action);
            }
            return ret;
        }

        /// <summary>
        /// Implements the interface.
        /// </summary>
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                // A new criteria object is built on every get, so changes a caller makes to it do
                // not carry over to later reads.
                TreeViewFilterTopLevelCrit tlc = new TreeViewFilterTopLevelCrit();
                tlc.Required = new Type[] { typeof(JobTitleContainer) };
                return tlc;
            }
        }
    }

    /// <summary>
    /// Checks for activities without responsible party.
    /// </summary>
    internal sealed class ActivitiesWithoutResponsibleParty : BowTieXPQualityCheck<Activity>, IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>
        /// Gets the check description.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns>Description of this check for human consumption.</returns>
        public override string GetCheckDescription(BowTieCaseFile file)
        {
            return file.ToTerm(CheckMessages.CheckForActivitiesWithoutResponsibleParty_Description);
        }

        /// <summary>
        /// Gets the entities that fail this check.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns>List of entities that fail.</returns>
        public override EntityList<Entity> GetEntities(BowTieCaseFile file)
        {
            EntityList<Entity> ret = new EntityList<Entity>();
            // The cast throws InvalidCastException if any returned entity is not an Activity.
            foreach (Entity entity in file.GetAllEntitiesForLinking(typeof(Activity)))
            {
                Activity activity = ((Activity)entity);
                // An activity fails when its responsible party holds no value.
                if (activity.Responsible.IsNullValue)
                    ret.Add(activity);
            }
            return ret;
        }

        /// <summary>
        /// Implements the interface.
        /// </summary>
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit tlc = new TreeViewFilterTopLevelCrit();
                tlc.Required = new Type[] {typeof(ManagementSystemContainer), typeof(JobTitleContainer)};
                return tlc;
            }
        }
    }

    /// <summary>
    /// Checks for hazards without accountable parties.
    /// </summary>
    internal sealed class HazardsWithoutAccountableParty : BowTieXPQualityCheck<Hazard>, IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>
        /// Gets the check description.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns> Description of this check for human consumption.</returns>
        public override string GetCheckDescription(BowTieCaseFile file)
        {
            return file.ToTerm(CheckMessages.CheckForHazardsWithoutAccountableParty_Description);
        }

        /// <summary>
        /// Gets the entities that fail this check.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns> List of entities that fail.</returns>
        public override EntityList<Entity> GetEntities(BowTieCaseFile file)
        {
            EntityList<Entity> ret = new EntityList<Entity>();
            // Only hazards held in bow-tie groups are checked.
            foreach (BowTieGroup group in file.BowTieGroupContainer.BowTieGroups)
            {
                foreach (Hazard hazard in group.Hazards)
                {
                    // A hazard fails when its accountable party holds no value.
                    if (hazard.Accountable.IsNullValue)
                        ret.Add(hazard);
                }
            }
            return ret;
        }

        /// <summary>
        /// Implements the interface.
        /// </summary>
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit tlc = new TreeViewFilterTopLevelCrit();
                tlc.Required = new Type[] {typeof(BowTieGroupContainer), typeof(JobTitleContainer)};
                return tlc;
            }
        }
    }

    /// <summary>
    /// Checks for activities without associated document links.
    /// </summary>
    internal sealed class ActivitiesWithoutDocumentLinks : BowTieXPQualityCheck<Activity>, IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>
        /// Gets the check description.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns> Description of this check for human consumption.</returns>
        public override string GetCheckDescription(BowTieCaseFile file)
        {
            return file.ToTerm(CheckMessages.ActivitiesWithoutAssociatedDocumentLinks);
        }
        /// <summary>
        /// Gets the entities that fail this check.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns> List of entities that fail.</returns>
        public override EntityList<Entity> GetEntities(BowTieCaseFile file)
        {
            EntityList<Entity> ret = new EntityList<Entity>();
            // Only activities reachable from a management system are visited, with nested ones
            // reached by recursion below.
            foreach (ManagementSystem ms in file.ManagementSystemContainer.ManagementSystems)
                ActivitiesWithoutAssociatedDocumentLinks(ms.Activities, ret);
            return ret;
        }

        private void ActivitiesWithoutAssociatedDocumentLinks(EntityList<Activity> activities, EntityList<Entity> ret)
        {
            foreach (Activity activity in activities)
            {
                // Any single document link is enough to pass; only an empty collection fails.
                if (activity.DocumentLinks.Count == 0)
                    ret.Add(activity);
                // Nested activities are checked whatever their parent's result, so a parent and
                // its child can both be listed.
                ActivitiesWithoutAssociatedDocumentLinks(activity.Activities, ret);
            }
        }

        /// <summary>
        /// Implements the interface.
        /// </summary>
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit tlc = new TreeViewFilterTopLevelCrit();
                tlc.Required = new Type[] { typeof(ManagementSystemContainer), typeof(DocumentLinkGroupContainer) };
                return tlc;
            }
        }
    }

    /// <summary>
    /// Checks for activities without associated BowTieControls.
    /// </summary>
    internal sealed class ActivitiesWithoutBowTieControls : BowTieXPQualityCheck<Activity>, IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>
        /// Gets the check description.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns> Description of this check for human consumption.</returns>
        public override string GetCheckDescription(BowTieCaseFile file)
        {
            return file.ToTerm(CheckMessages.ActivitiesWithoutAssociatedBowTieControls);
        }

        /// <summary>
        /// Gets the entities that fail this check.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns> List of entities that fail.</returns>
        public override EntityList<Entity> GetEntities(BowTieCaseFile file)
        {
            EntityList<Entity> ret = new EntityList<Entity>();
            // Only activities under management systems are visited; nested ones are reached by
            // recursion below.
            foreach (ManagementSystem ms in file.ManagementSystemContainer.ManagementSystems)
                ActivitiesWithoutAssociatedBowTieControls(ms.Activities, ret);
            return ret;
        }

        private static void ActivitiesWithoutAssociatedBowTieControls(EntityList<Activity> activities, EntityList<Entity> ret)
        {
            foreach (Activity activity in activities)
            {
                // The parent's runtime type must equal BowTieControl exactly, so a link whose
                // parent is a type derived from it does not count. The question check below uses
                // "is", which does accept derived types.
                if (!activity.BackLinks.Any(linkset=>linkset.Parent.GetType() == typeof(BowTieControl)))
                    ret.Add(activity);
                // Nested activities are checked whatever their parent's result, so a parent and
                // its child can both be listed.
                ActivitiesWithoutAssociatedBowTieControls(activity.Activities, ret);
            }
        }

        /// <summary>
        /// Implements interface.
        /// </summary>
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit tlc = new TreeViewFilterTopLevelCrit();
                tlc.Required = new Type[] { typeof(BowTieGroupContainer), typeof(ManagementSystemContainer) };
                return tlc;
            }
        }
    }

    /// <summary>
    /// Checks for questions without questionnaire.
    /// </summary>
    public sealed class QuestionsNotInQuestionnaires : EntityQualityCheck<Question>, IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>
        /// Supported product license.
        /// </summary>
        public override BowTieCaseFile.LicenseEnum License { get { return BowTieCaseFile.LicenseEnum.BowTieXP | BowTieCaseFile.LicenseEnum.Audit; } }

        /// <summary>
        /// Gets the check description.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns> Description of this check for human consumption.</returns>
        public override string GetCheckDescription(BowTieCaseFile file)
        {
            return file.ToTerm(CheckMessages.QualityChecks_QuestionMNotPartOfAQuestionnaireS);
        }

        /// <summary>
        /// Gets the entities that fail this check.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns> List of entities that fail.</returns>
        public override EntityList<Entity> GetEntities(BowTieCaseFile file)
        {
            EntityList<Entity> ret = new EntityList<Entity>();
            foreach (Audit audit in file.Audits.Audits)
            {
                // Only the top-level questions of each audit are passed in; the recursion reaches
                // the sub-questions.
                foreach (Question question in audit.Questions)
                    QuestionsNotPartOfAQuestionnaire(file, question, ret);
            }
            return ret;
        }

        void QuestionsNotPartOfAQuestionnaire(BowTieCaseFile file, Question question, EntityList<Entity> ret)
        {
            bool isfound = false;
            // Every questionnaire of every audit is searched once per question, so the cost grows
            // with questions times questionnaires.
            foreach (Audit audit in file.Audits.Audits)
            {
                foreach (Questionnaire questionnaire in audit.Questionnaires)
                {
                    // A question counts as placed if any questionnaire in any audit holds it, not
                    // only a questionnaire in its own audit.
                    if (questionnaire.Questions.Contains(question))
                    {
                        isfound = true;
                        // This leaves only the inner loop. The remaining audits are still visited,
                        // but isfound stays true.
                        break;
                    }
                }
            }
            if (!isfound)
                ret.Add(question);

            // Sub-questions are judged on their own, so a parent held by a questionnaire does not
            // cover its children. A failing parent and its failing children are each listed.
            foreach (Question subQuestion in question.Questions)
                QuestionsNotPartOfAQuestionnaire(file, subQuestion, ret);
        }

        /// <summary>
        /// Implements the interface.
        /// </summary>
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit tlc = new TreeViewFilterTopLevelCrit();
                tlc.Required = new Type[] { typeof(AuditContainer) };
                return tlc;
            }
        }
    }

    /// <summary>
    /// Checks for questions that not linked to either a BowTieControl or an Activity, 
    /// though they may be part of a Questionnaire.
    /// </summary>
    public sealed class QuestionsNotLinkedToControlsOrActivities : EntityQualityCheck<Question>, IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>
        /// Supported product license.
        /// </summary>
        public override BowTieCaseFile.LicenseEnum License { get { return BowTieCaseFile.LicenseEnum.BowTieXP | BowTieCaseFile.LicenseEnum.Audit; } }

        /// <summary>
        /// Gets the check description.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns> Description of this check for human consumption.</returns>
        public override string GetCheckDescription(BowTieCaseFile file)
        {
            return file.ToTerm(CheckMessages.QualityChecks_QuestionMNotLinkedToAnyBowTieControlMOrActivityM);
        }

        /// <summary>
        /// Gets the entities that fail this check.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns> List of entities that fail.</returns>
        public override EntityList<Entity> GetEntities(BowTieCaseFile file)
        {
            EntityList<Entity> ret = new EntityList<Entity>();
            foreach (Audit audit in file.Audits.Audits)
            {
                foreach (Question question in audit.Questions)
                    QuestionsNotLinkedToBowTieControlOrActivity(question, ret);
            }
            return ret;
        }

        void QuestionsNotLinkedToBowTieControlOrActivity(Question question, EntityList<Entity> ret)
        {
            bool isFound = false;
            foreach (BackLink backLink in question.BackLinks)
            {
                // Back links held on the clipboard are skipped, as are links from parents outside
                // the case file tree. A question linked only from a cut or detached item is
                // therefore still reported.
                if (backLink.IsOnClipboard)
                    continue;
                if (!backLink.Parent.IsPartOfCaseFileTree)
                    continue;

                // "is" also accepts types derived from Activity or BowTieControl; any one
                // qualifying link is enough.
                if (backLink.Parent is Activity || backLink.Parent is BowTieControl)
                {
                    isFound = true;
                    break;
                }
            }
            if (!isFound)
                ret.Add(question);

            // Sub-questions are judged on their own, so a link on the parent does not cover them.
            foreach (Question subQuestion in question.Questions)
                QuestionsNotLinkedToBowTieControlOrActivity(subQuestion, ret);
        }

        /// <summary>
        /// Implements the interface.
        /// </summary>
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit tlc = new TreeViewFilterTopLevelCrit();
                tlc.Required = new Type[] { typeof(AuditContainer) };
                tlc.AnyOf = new Type[] { typeof(BowTieGroupContainer), typeof(ManagementSystemContainer) };
                return tlc;
            }
        }

    }

    /// <summary>
    /// Checks for BowTieControls without questions.
    /// </summary>
    internal sealed class BowTieControlsWithoutQuestions : IQualityCheck, IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>
        /// Whether this is a validation check.
        /// </summary>
        public bool IsValidationQualityCheck
        {
            get
            {
                // Always false, so this check never counts as a validation check.
                return false;
            }
        }

        /// <summary>
        /// Gets the check description.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns> Description of this check for human consumption.</returns>
        public string GetCheckDescription(BowTieCaseFile file)
        {
            // Each inserted term goes through ToTerm separately and the format text does not. The
            // action check instead passes the whole formatted sentence to ToTerm.
            return string.Format(CheckMessages.FormMain_Without1, file.ToTerm(StringTable.GetResourceString(9843)), file.ToTerm(StringTable.GetResourceString(381626)));
        }

        /// <summary>
        /// Entity type.
        /// </summary>
        public Type EntityType
        {
            get
            {
                return typeof(BowTieControl);
            }
        }

        /// <summary>
        /// Supported product license.
        /// </summary>
        public BowTieCaseFile.LicenseEnum License { get { return BowTieCaseFile.LicenseEnum.BowTieXP | BowTieCaseFile.LicenseEnum.Audit; } }

        /// <summary>
        /// Gets the entities that fail this check.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns> List of entities that fail.</returns>
        public EntityList<Entity> GetEntities(BowTieCaseFile file)
        {
            EntityList<Entity> ret = new EntityList<Entity>();
            foreach (BowTieGroup bowTieGroup in file.BowTieGroupContainer.BowTieGroups)
            {
                BowTieGroup group = bowTieGroup;
                foreach (Hazard hazard in group.Hazards)
                {
                    foreach (Threat threat in hazard.Threats)
                        AddControlsWithoutQuestions(ret, threat);
                    foreach (Consequence consequence in hazard.Consequences)
                        AddControlsWithoutQuestions(ret, consequence);
                }
            }
            return ret;
        }

        private void AddControlsWithoutQuestions(EntityList<Entity> entities, GraphableEntity parent)
        {
            // The foreach casts each child to BowTieControl; a child of any other type throws
            // InvalidCastException.
            foreach (BowTieControl bowtieControl in parent.Children)
            {
                // Only questions attached directly to the control count; questions on nested
                // controls do not cover it.
                if (bowtieControl.Questions.Count == 0)
                    entities.Add(bowtieControl);
                // Recursion happens only when the control has children; a childless control ends
                // the walk.
                if ((bowtieControl.Children != null) && (bowtieControl.Children.Count > 0))
                {
                    // Recursing with the escalation factor as the parent checks the controls
                    // beneath it. Controls at any depth below threats and consequences are
                    // therefore listed.
                    foreach (EscalationFactor child in bowtieControl.Children)
                        AddControlsWithoutQuestions(entities, child);
                }
            }
        }

        /// <summary>
        /// Implements interface.
        /// </summary>
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit tlc = new TreeViewFilterTopLevelCrit();
                tlc.Required = new Type[] { typeof(BowTieGroupContainer), typeof(BowTieSystemGroupContainer) };
                return tlc;
            }
        }
    }

    /// <summary>
    /// Checks for Objectives without any associated BowTieControls and Activities.
    /// </summary>
    public sealed class ObjectivesWithoutControlsOrActivities : EntityQualityCheck<Objective>, IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>
        /// Supported product license.
        /// </summary>
        public override BowTieCaseFile.LicenseEnum License { get { return BowTieCaseFile.LicenseEnum.Audit; } }

        /// <summary>
        /// Gets the check description.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns> Description of this check for human consumption.</returns>
        public override string GetCheckDescription(BowTieCaseFile file)
        {
            return file.ToTerm(CheckMessages.Checks_ObjectiveMWithoutAnyAssociatedBowTieControlMAndActivity);
        }

        /// <summary>
        /// Gets the entities that fail this check.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns> List of entities that fail.</returns>
        public override EntityList<Entity> GetEntities(BowTieCaseFile file)
        {
            EntityList<Entity> ret = new EntityList<Entity>();
            // Every framework's objectives are walked, including objectives nested at any depth.
            ObjectivesWithoutAnyAssociatedBowTieControlAndActivity(file.ComplianceFrameworks, ret);
            return ret;
        }

        private void ObjectivesWithoutAnyAssociatedBowTieControlAndActivity(ComplianceFrameworkContainer complianceFrameworkContainer, EntityList<Entity> ret)
        {
            foreach (ComplianceFramework framework in complianceFrameworkContainer.Frameworks)
                ObjectivesWithoutAnyAssociatedBowTieControlAndActivity(framework.Objectives, ret);
        }

        private void ObjectivesWithoutAnyAssociatedBowTieControlAndActivity(EntityList<Objective> objectives, EntityList<Entity> ret)
        {
            foreach (Objective objective in objectives)
            {
                // An objective fails only when the sequence is empty; Any stops at the first
                // element found.
                if (!objective.GetBacklinkedBowTieControlsAndActivities(true).Any())
                    ret.Add(objective);
                // Child objectives are checked independently of their parent's result.
                ObjectivesWithoutAnyAssociatedBowTieControlAndActivity(objective.Objectives, ret);
            }
        }

        /// <summary>
        /// Implements the interface.
        /// </summary>
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit tlc = new TreeViewFilterTopLevelCrit();
                tlc.Required = new Type[] { typeof(ComplianceFrameworkContainer) };
                tlc.AnyOf = new Type[] { typeof(BowTieGroupContainer), typeof(ManagementSystemContainer) };
                return tlc;
            }
        }
    }
}
