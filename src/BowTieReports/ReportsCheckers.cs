/*
 * Quality checks over a bow-tie case file, each returning the entities that break one rule, plus a
 * description text and tree-view filter criteria. Every GetEntities walks the file's
 * BowTieGroupContainer groups, then each group's hazards, then their threats and/or consequences.
 * Checks on controls and escalation factors go further down through a recursive helper that
 * alternates between control and escalation-factor levels. Each call fills a new EntityList in
 * depth-first traversal order, so the checks share no state and can be called in any order.
 */
using Tordaza.BowTieXP.Data;
using System;
using System.Linq;
using Tordaza.BowTieXP.Language.NonLocalized.Languages;

namespace BowTieReports
{
    /// <summary>
    /// Reports every control below a threat or consequence, at any nesting depth, whose BrfCode
    /// holds no value.
    /// </summary>
    internal sealed class ControlBrfCodeCheck : BowTieXPQualityCheck<BowTieControl>, IHasTreeViewFilterTopLevelCriteria
    {
        /// <summary>
        /// Fills the FormMain_Without1 format with the plural group tag and the plural BRF-code
        /// tag, then passes the result through file.ToTerm.
        /// </summary>
        public override String GetCheckDescription(BowTieCaseFile file)
        {
            return file.ToTerm(string.Format(CheckMessages.FormMain_Without1, Tags.BowTieGroupNamePlural, Tags.BrfCodeNamePlural));
        }

        /// <summary>
        /// Builds a new criteria object on every get, so changing the returned object never affects
        /// later reads.
        /// </summary>
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                var tvwFilterTopLevelCrit = new TreeViewFilterTopLevelCrit();
                // Lists both the group container and the BRF-code container as required, because
                // this check needs both groups and BRF codes.
                tvwFilterTopLevelCrit.Required = new[] { typeof(BowTieGroupContainer), typeof(BrfCodeContainer) };
                return tvwFilterTopLevelCrit;
            }
        }

        /// <summary>
        /// Visits threats and consequences of every hazard in every group and gives each one to the
        /// recursive helper. A file with no groups or hazards gives an empty list.
        /// </summary>
        public override EntityList<Entity> GetEntities(BowTieCaseFile file)
        {
            var entities = new EntityList<Entity>();

            foreach (BowTieGroup bowTieGroup in file.BowTieGroupContainer.BowTieGroups)
            {
                foreach (Hazard hazard in bowTieGroup.Hazards)
                {
                    foreach (Threat threat in hazard.Threats)
                    {
                        AddBarriersWithoutBrfCode(entities, threat);
                    }
                    foreach (Consequence consequence in hazard.Consequences)
                    {
                        AddBarriersWithoutBrfCode(entities, consequence);
                    }
                }
            }

            return entities;
        }

        /// <summary>
        /// Treats every child of the given entity as a control; the foreach cast throws
        /// InvalidCastException for a child of any other type. For example, a threat with control A
        /// (no code), where A has escalation factor E holding control B (no code), gives [A, B]. A
        /// is added before the helper descends into B.
        /// </summary>
        private void AddBarriersWithoutBrfCode(EntityList<Entity> entities, GraphableEntity graphableEntity)
        {
            foreach (BowTieControl child in graphableEntity.Children)
            {
                // A control is added before its escalation factors are visited, which keeps the
                // parent ahead of the controls nested under it in the result.
                if (child.BrfCode.IsNullValue)
                {
                    entities.Add(child);
                }
                // Each escalation factor is passed back to this method, so the controls attached
                // to it are checked too. The recursion stops where Children is empty.
                foreach (EscalationFactor child1 in child.Children)
                {
                    AddBarriersWithoutBrfCode(entities, child1);
                }
            }
        }
    }

    /// <summary>
    /// Reports threats whose Category holds no value; only threats directly under hazards are
    /// checked.
    /// </summary>
    internal sealed class ThreatCategoryCheck : BowTieXPQualityCheck<Threat>, IHasTreeViewFilterTopLevelCriteria
    {
        public override String GetCheckDescription(BowTieCaseFile file)
        {
            return file.ToTerm(string.Format(CheckMessages.FormMain_Without1, Tags.ThreatName, Tags.ThreatCategoryName));
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                var tvwFilterTopLevelCrit = new TreeViewFilterTopLevelCrit();
                // Requires the threat-category container as well as the group container.
                tvwFilterTopLevelCrit.Required = new[] { typeof(BowTieGroupContainer), typeof(ThreatCategoryContainer) };
                return tvwFilterTopLevelCrit;
            }
        }

        public override EntityList<Entity> GetEntities(BowTieCaseFile file)
        {
            var entities = new EntityList<Entity>();

            foreach (BowTieGroup bowTieGroup in file.BowTieGroupContainer.BowTieGroups)
            {
                foreach (Hazard hazard in bowTieGroup.Hazards)
                {
                    foreach (Threat threat in hazard.Threats)
                    {
                        // Uses IsNullValue instead of a null reference test, so the check depends
                        // on Category being a non-null wrapper.
                        if (threat.Category.IsNullValue)
                        {
                            entities.Add(threat);
                        }
                    }
                }
            }

            return entities;
        }
    }

    /// <summary>
    /// Mirrors the threat category check for the consequence side of each hazard.
    /// </summary>
    internal sealed class ConsequenceCategoryCheck : BowTieXPQualityCheck<Consequence>, IHasTreeViewFilterTopLevelCriteria
    {
        public override String GetCheckDescription(BowTieCaseFile file)
        {
            return file.ToTerm(string.Format(CheckMessages.FormMain_Without1, Tags.ConsequenceName, Tags.ConsequenceCategoryName));
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                var tvwFilterTopLevelCrit = new TreeViewFilterTopLevelCrit();
                tvwFilterTopLevelCrit.Required = new[] { typeof(BowTieGroupContainer), typeof(ConsequenceCategoryContainer) };
                return tvwFilterTopLevelCrit;
            }
        }

        public override EntityList<Entity> GetEntities(BowTieCaseFile file)
        {
            var entities = new EntityList<Entity>();

            foreach (BowTieGroup bowTieGroup in file.BowTieGroupContainer.BowTieGroups)
            {
                foreach (Hazard hazard in bowTieGroup.Hazards)
                {
                    foreach (Consequence consequence in hazard.Consequences)
                    {
                        // A consequence is listed once for each time the hazard loop reaches it.
                        if (consequence.Category.IsNullValue)
                        {
                            entities.Add(consequence);
                        }
                    }
                }
            }

            return entities;
        }
    }

    /// <summary>
    /// Reports escalation factors with no category at any depth below the threats and consequences
    /// of each hazard.
    /// </summary>
    internal sealed class EscalationFactorCategoryCheck : BowTieXPQualityCheck<EscalationFactor>, IHasTreeViewFilterTopLevelCriteria
    {
        public override String GetCheckDescription(BowTieCaseFile file)
        {
            return file.ToTerm(string.Format(CheckMessages.FormMain_Without1, Tags.EscalationFactorName, Tags.EscalationFactorCategoryName));
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                var tvwFilterTopLevelCrit = new TreeViewFilterTopLevelCrit();
                tvwFilterTopLevelCrit.Required = new[] { typeof(BowTieGroupContainer), typeof(EscalationFactorCategoryContainer) };
                return tvwFilterTopLevelCrit;
            }
        }

        public override EntityList<Entity> GetEntities(BowTieCaseFile file)
        {
            var entities = new EntityList<Entity>();

            foreach (BowTieGroup bowTieGroup in file.BowTieGroupContainer.BowTieGroups)
            {
                foreach (Hazard hazard in bowTieGroup.Hazards)
                {
                    foreach (Threat threat in hazard.Threats)
                    {
                        // Threats and consequences are only entry points here; they are never
                        // added themselves, only the escalation factors found beneath them.
                        AddEscalationFactorsWithoutCategory(entities, threat);
                    }
                    foreach (Consequence consequence in hazard.Consequences)
                    {
                        AddEscalationFactorsWithoutCategory(entities, consequence);
                    }
                }
            }

            return entities;
        }

        /// <summary>
        /// Walks the chain entity → controls → escalation factors → controls and so on. For
        /// example, threat → control C → factor E1 (no category) → control D → factor E2 (no
        /// category) gives [E1, E2].
        /// </summary>
        private void AddEscalationFactorsWithoutCategory(EntityList<Entity> entities, GraphableEntity graphableEntity)
        {
            foreach (BowTieControl bowTieControl in graphableEntity.Children)
            {
                // Skips controls whose Children is null or empty, so a control without escalation
                // factors adds nothing and ends that branch.
                if (!(bowTieControl.Children == null || bowTieControl.Children.Count <= 0))
                {
                    foreach (EscalationFactor escalationFactor in bowTieControl.Children)
                    {
                        if (escalationFactor.Category.IsNullValue)
                        {
                            entities.Add(escalationFactor);
                        }
                        // The recursive call receives an escalation factor, whose children are
                        // read as controls on the next level down.
                        AddEscalationFactorsWithoutCategory(entities, escalationFactor);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reports controls at any depth whose AcceptanceCriteriaMet is false. It walks the same tree
    /// as the BRF code check but tests a different property.
    /// </summary>
    internal sealed class ControlAcceptanceCriteriaCheck : BowTieXPQualityCheck<BowTieControl>, IHasTreeViewFilterTopLevelCriteria
    {
        public override String GetCheckDescription(BowTieCaseFile file)
        {
            return file.ToTerm(CheckMessages.CheckForControlAcceptanceCriteriaNotMet_Description);
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                var tvwFilterTopLevelCrit = new TreeViewFilterTopLevelCrit();
                // Requires only the group container, because acceptance criteria live on the
                // entities themselves and not in a separate container.
                tvwFilterTopLevelCrit.Required = new Type[] { typeof(BowTieGroupContainer) };
                return tvwFilterTopLevelCrit;
            }
        }
        /// <summary>
        /// An empty BowTieGroups collection, or hazards without threats and consequences, gives an
        /// empty list and not an error.
        /// </summary>
        public override EntityList<Entity> GetEntities(BowTieCaseFile file)
        {
            var entities = new EntityList<Entity>();
            foreach (var bowTieGroup in file.BowTieGroupContainer.BowTieGroups)
            {
                foreach (var hazard in bowTieGroup.Hazards)
                {
                    foreach (var threat in hazard.Threats)
                    {
                        AddBarriersFailingAcceptanceCriteria(entities, threat);
                    }
                    foreach (Consequence consequence in hazard.Consequences)
                    {
                        AddBarriersFailingAcceptanceCriteria(entities, consequence);
                    }
                }
            }
            return entities;
        }
        /// <summary>
        /// Checks every control directly under the given entity, then recurses through its
        /// escalation factors, so nested controls are judged by the same rule.
        /// </summary>
        private void AddBarriersFailingAcceptanceCriteria(EntityList<Entity> entities, GraphableEntity graphableEntity)
        {
            foreach (BowTieControl bowTieControl in graphableEntity.Children)
            {
                // A control is added whenever AcceptanceCriteriaMet is false; how that flag is
                // computed lies outside this method.
                if (!bowTieControl.AcceptanceCriteriaMet)
                {
                    entities.Add(bowTieControl);
                }
                // This guard protects the recursion when a control has a null or empty Children
                // collection.
                if (bowTieControl.Children != null && bowTieControl.Children.Count > 0)
                {
                    foreach (EscalationFactor escalationFactor in bowTieControl.Children)
                    {
                        AddBarriersFailingAcceptanceCriteria(entities, escalationFactor);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reports threats directly under hazards whose AcceptanceCriteriaMet is false; no deeper
    /// levels are searched.
    /// </summary>
    internal sealed class ThreatAcceptanceCriteriaCheck : BowTieXPQualityCheck<Threat>, IHasTreeViewFilterTopLevelCriteria
    {
        public override String GetCheckDescription(BowTieCaseFile file)
        {
            return file.ToTerm(CheckMessages.CheckForThreatAcceptanceCriteriaNotMet_Description);
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                var tvwFilterTopLevelCrit = new TreeViewFilterTopLevelCrit();
                tvwFilterTopLevelCrit.Required = new Type[] { typeof(BowTieGroupContainer) };
                return tvwFilterTopLevelCrit;
            }
        }
        public override EntityList<Entity> GetEntities(BowTieCaseFile file)
        {
            var entities = new EntityList<Entity>();
            foreach (var bowTieGroup in file.BowTieGroupContainer.BowTieGroups)
            {
                foreach (var hazard in bowTieGroup.Hazards)
                {
                    foreach (var threat in hazard.Threats)
                    {
                        if (!threat.AcceptanceCriteriaMet)
                        {
                            entities.Add(threat);
                        }
                    }
                }
            }
            return entities;
        }
    }

    /// <summary>
    /// Same as the threat acceptance check, applied to each hazard's consequences.
    /// </summary>
    internal sealed class ConsequenceAcceptanceCriteriaCheck : BowTieXPQualityCheck<Consequence>, IHasTreeViewFilterTopLevelCriteria
    {
        public override String GetCheckDescription(BowTieCaseFile file)
        {
            return file.ToTerm(CheckMessages.CheckForConsequenceAcceptanceCriteriaNotMet_Description);
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                var tvwFilterTopLevelCrit = new TreeViewFilterTopLevelCrit();
                tvwFilterTopLevelCrit.Required = new Type[] { typeof(BowTieGroupContainer) };
                return tvwFilterTopLevelCrit;
            }
        }
        public override EntityList<Entity> GetEntities(BowTieCaseFile file)
        {
            var entities = new EntityList<Entity>();
            foreach (var bowTieGroup in file.BowTieGroupContainer.BowTieGroups)
            {
                foreach (var hazard in bowTieGroup.Hazards)
                {
                    foreach (var consequence in hazard.Consequences)
                    {
                        if (!consequence.AcceptanceCriteriaMet)
                        {
                            entities.Add(consequence);
                        }
                    }
                }
            }
            return entities;
        }
    }

    /// <summary>
    /// Reports escalation factors at any depth whose AcceptanceCriteriaMet is false, using the same
    /// control/escalation-factor recursion as the category check.
    /// </summary>
    internal sealed class EscalationFactorAcceptanceCriteriaCheck : BowTieXPQualityCheck<EscalationFactor>, IHasTreeViewFilterTopLevelCriteria
    {
        public override String GetCheckDescription(BowTieCaseFile file)
        {
            return file.ToTerm(CheckMessages.CheckForEscalationFactorAcceptanceCriteriaNotMet_Description);
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                var tvwFilterTopLevelCrit = new TreeViewFilterTopLevelCrit();
                tvwFilterTopLevelCrit.Required = new Type[] { typeof(BowTieGroupContainer) };
                return tvwFilterTopLevelCrit;
            }
        }
        /// <summary>
        /// Both sides of each hazard are walked, so factors below threats are listed before factors
        /// below consequences of the same hazard.
        /// </summary>
        public override EntityList<Entity> GetEntities(BowTieCaseFile file)
        {
            var entities = new EntityList<Entity>();
            foreach (var bowTieGroup in file.BowTieGroupContainer.BowTieGroups)
            {
                foreach (var hazard in bowTieGroup.Hazards)
                {
                    foreach (var threat in hazard.Threats)
                    {
                        AddEscalationFactorsFailingAcceptanceCriteria(entities, threat);
                    }
                    foreach (var consequence in hazard.Consequences)
                    {
                        AddEscalationFactorsFailingAcceptanceCriteria(entities, consequence);
                    }
                }
            }
            return entities;
        }
        /// <summary>
        /// The given entity's own AcceptanceCriteriaMet is never tested here; only the escalation
        /// factors found under its controls are examined.
        /// </summary>
        private void AddEscalationFactorsFailingAcceptanceCriteria(EntityList<Entity> entities, GraphableEntity graphableEntity)
        {
            foreach (BowTieControl bowTieControl in graphableEntity.Children)
            {
                if (bowTieControl.Children != null && bowTieControl.Children.Count > 0)
                {
                    foreach (EscalationFactor escalationFactor in bowTieControl.Children)
                    {
                        if (!escalationFactor.AcceptanceCriteriaMet)
                        {
                            entities.Add(escalationFactor);
                        }
                        // Recursion happens whether or not the current factor failed, so a passing
                        // factor can still lead to failing factors further down.
                        AddEscalationFactorsFailingAcceptanceCriteria(entities, escalationFactor);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Reports threats that have no children at all under them.
    /// </summary>
    internal sealed class ThreatWithoutControlsCheck : BowTieXPQualityCheck<Threat>, IHasTreeViewFilterTopLevelCriteria
    {
        public override String GetCheckDescription(BowTieCaseFile file)
        {
            return file.ToTerm(CheckMessages.CheckForThreatWithoutControls_Description);
        }
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                var tvwFilterTopLevelCrit = new TreeViewFilterTopLevelCrit();
                tvwFilterTopLevelCrit.Required = new Type[] { typeof(BowTieGroupContainer) };
                return tvwFilterTopLevelCrit;
            }
        }
        public override EntityList<Entity> GetEntities(BowTieCaseFile file)
        {
            var entities = new EntityList<Entity>();
            foreach (var bowTieGroup in file.BowTieGroupContainer.BowTieGroups)
            {
                foreach (var hazard in bowTieGroup.Hazards)
                {
                    foreach (var threat in hazard.Threats)
                    {
                        // Counts all children, not only controls, so a threat with any child is
                        // treated as covered. This also relies on Children never being null for a
                        // threat.
                        if (threat.Children.Count == 0)
                        {
                            entities.Add(threat);
                        }
                    }
                }
            }
            return entities;
        }
    }

    /// <summary>
    /// Reports consequences that have no children at all under them.
    /// </summary>
    internal sealed class ConsequenceWithoutControlsCheck : BowTieXPQualityCheck<Consequence>, IHasTreeViewFilterTopLevelCriteria
    {
        public override String GetCheckDescription(BowTieCaseFile file)
        {
            return file.ToTerm(CheckMessages.CheckForConsequenceWithoutControls_Description);
        }
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                var tvwFilterTopLevelCrit = new TreeViewFilterTopLevelCrit();
                tvwFilterTopLevelCrit.Required = new Type[] { typeof(BowTieGroupContainer) };
                return tvwFilterTopLevelCrit;
            }
        }
        public override EntityList<Entity> GetEntities(BowTieCaseFile file)
        {
            var entities = new EntityList<Entity>();
            foreach (var bowTieGroup in file.BowTieGroupContainer.BowTieGroups)
            {
                foreach (var hazard in bowTieGroup.Hazards)
                {
                    foreach (var consequence in hazard.Consequences)
                    {
                        // Like the threat variant, any child stops the consequence from being
                        // reported, and Children is read without a null check.
                        if (consequence.Children.Count == 0)
                        {
                            entities.Add(consequence);
                        }
                    }
                }
            }
            return entities;
        }
    }
}
