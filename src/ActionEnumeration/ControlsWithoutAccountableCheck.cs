/*
 * Lists the bowtie controls whose Accountable value is unset. GetEntities walks every bowtie
 * group, hazard, threat and consequence and hands each threat or consequence to Determine.
 * Determine tests the controls below it and recurses through their escalation factors into deeper
 * controls. All hits go into the one list that GetEntities creates and returns.
 */
using System;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    sealed class ControlsWithoutAccountableCheck : BowTieXPQualityCheck<BowTieControl>, IHasTreeViewFilterTopLevelCriteria
    {
        public override string GetCheckDescription(BowTieCaseFile file)
        {
            return file.ToTerm(CheckMessages.CheckForControlsWithoutAccountable_Description);
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                // Names the two container types the check relates to: the bowtie groups it scans
                // and the job title container.
                TreeViewFilterTopLevelCrit filter = new TreeViewFilterTopLevelCrit();
                filter.Required = new Type[] { typeof(BowTieGroupContainer), typeof(JobTitleContainer) };
                return filter;
            }
        }

        public override EntityList<Entity> GetEntities(BowTieCaseFile file)
        {
            EntityList<Entity> qualifyingObjects = new EntityList<Entity>();
            foreach (BowTieGroup group in file.BowTieGroupContainer.BowTieGroups)
            {
                foreach (Hazard hazard in group.Hazards)
                {
                    foreach (Threat threat in hazard.Threats)
                        Determine(qualifyingObjects, threat);

                    foreach (Consequence consequence in hazard.Consequences)
                        Determine(qualifyingObjects, consequence);
                }
            }

            return qualifyingObjects;
        }

        private void Determine(EntityList<Entity> qualifyingObjects, GraphableEntity child)
        {
            // The foreach casts each child to BowTieControl, so a child of any other type throws.
            // A flagged control is added before the controls under its escalation factors, so
            // results come out depth-first.
            foreach (BowTieControl bowtieControl in child.Children)
            {
                if (bowtieControl.Accountable.IsNullValue)
                    qualifyingObjects.Add(bowtieControl);

                // Check the children of the Bowtie control.
                foreach (EscalationFactor escalationFactor in bowtieControl.Children)
                    Determine(qualifyingObjects, escalationFactor);
            }
        }
    }
}
