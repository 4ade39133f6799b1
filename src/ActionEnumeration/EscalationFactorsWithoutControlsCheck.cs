/*
 * Finds escalation factors that have no children, reached through the controls on every threat and
 * every consequence of every hazard. GetEntities starts the search at each threat or consequence
 * that has children. CheckAllChildren then moves down alternating levels, control then escalation
 * factor, adding childless factors to the shared result list it is given.
 */
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    internal sealed class EscalationFactorsWithoutControlsCheck : BowTieXPQualityCheck<EscalationFactor>, IHasTreeViewFilterTopLevelCriteria
    {
        public override string GetCheckDescription(BowTieCaseFile file)
        {
            return file.ToTerm(CheckMessages.CheckForEscalationFactorWithoutControls_Description);
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                var crit = new TreeViewFilterTopLevelCrit();

                crit.Required = new System.Type[] { typeof(Tordaza.BowTieXP.Data.BowTieGroupContainer) };

                return crit;
            }
        }

        public override EntityList<Entity> GetEntities(BowTieCaseFile file)
        {
            var ret = new EntityList<Entity>();

            foreach (var group in file.BowTieGroupContainer.BowTieGroups)
            {
                foreach (var child in group.Hazards)
                {
                    foreach (var grandChild in child.Threats)
                    {
                        // Threats and consequences without children are skipped, so
                        // CheckAllChildren is only entered for ones that have controls to inspect.
                        if (grandChild.Children.Count > 0) CheckAllChildren(ret, grandChild);
                    }

                    foreach (var grandChild in child.Consequences)
                    {
                        if (grandChild.Children.Count > 0) CheckAllChildren(ret, grandChild);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// The foreach casts each child of forThis to BowTieControl and each child of a control to
        /// EscalationFactor, so a child of any other type throws InvalidCastException. Example:
        /// control A holds factor F1 with no children and factor F2 with control B, which holds
        /// factor F3 with no children; F1 and F3 are added, and F2 is not.
        /// </summary>
        private void CheckAllChildren(EntityList<Entity> ret, GraphableEntity forThis)
        {
            foreach (BowTieControl control in forThis.Children)
            {
                // A control whose Children is null or empty adds nothing and is not descended
                // into.
                if (control.Children != null && control.Children.Count > 0)
                {
                    foreach (EscalationFactor level in control.Children)
                    {
                        // A factor with children is not reported itself; the recursion treats
                        // those children as controls.
                        if (level.Children.Count == 0) ret.Add(level);
                        else CheckAllChildren(ret, level);
                    }
                }
            }
        }
    }
}
