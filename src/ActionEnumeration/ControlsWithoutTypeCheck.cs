/*
 * Reports bowtie controls whose Type is unset. Every threat and consequence of every hazard in
 * every bowtie group is handed to Determine. Determine flags qualifying controls and recurses
 * through each control's escalation factors so that nested controls are included. Results
 * accumulate in the list GetEntities returns.
 */
using System;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    sealed class ControlsWithoutTypeCheck : BowTieXPQualityCheck<BowTieControl>, IHasTreeViewFilterTopLevelCriteria
    {
        public override string GetCheckDescription(BowTieCaseFile file)
        {
            // Builds the sentence from the template and two numbered resource strings, then
            // converts the whole text with ToTerm.
            return file.ToTerm(string.Format(CheckMessages.FormMain_Without1, StringTable.GetResourceString(9843), StringTable.GetResourceString(381776)));
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit filter = new TreeViewFilterTopLevelCrit();
                // Pairs the scanned bowtie groups with the control type container.
                filter.Required = new Type[] { typeof(BowTieGroupContainer), typeof(ControlTypeContainer) };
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
                // A flagged control is added before the controls under its escalation factors,
                // which gives a depth-first order.
                if (bowtieControl.Type.IsNullValue)
                    qualifyingObjects.Add(bowtieControl);

                // Check the children of the Bowtie control.
                foreach (EscalationFactor escalationFactor in bowtieControl.Children)
                    Determine(qualifyingObjects, escalationFactor);
            }
        }
    }
}
