/*
 * Collects the bowtie controls that have no activities. GetEntities visits every threat and
 * consequence of every hazard in every bowtie group and passes each one to Determine. Determine
 * adds each control below it whose Activities count is zero, then recurses into that control's
 * escalation factors so that nested controls are checked too. Every result goes into the single
 * list created in GetEntities.
 */
using System;
using System.Linq;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    sealed class ControlsWithoutActivitiesCheck : BowTieXPQualityCheck<BowTieControl>, IHasTreeViewFilterTopLevelCriteria
    {
        public override string GetCheckDescription(BowTieCaseFile file)
        {
            return file.ToTerm(CheckMessages.CheckForControlsWithoutActivities_Description);
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit filter = new TreeViewFilterTopLevelCrit();
                // Pairs the scanned bowtie groups with the management system container.
                filter.Required = new Type[] { typeof(BowTieGroupContainer), typeof(ManagementSystemContainer) };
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
            foreach (BowTieControl bowtieControl in child.Children)
            {
                // A control is added before its escalation factors are searched. The guard that
                // follows skips recursion when Children is null or empty, so a null collection is
                // never enumerated.
                if (0 == bowtieControl.Activities.Count)
                    qualifyingObjects.Add(bowtieControl);

                // Check the children of the Bowtie control.
                if (null != bowtieControl.Children && bowtieControl.Children.Count > 0)
                    foreach (EscalationFactor escalationFactor in bowtieControl.Children)
                        Determine(qualifyingObjects, escalationFactor);
            }
        }
    }
}
