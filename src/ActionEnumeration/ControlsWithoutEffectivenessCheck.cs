/*
 * Reports bowtie controls whose Effectiveness value is unset. It checks the controls on every
 * threat and consequence and, through recursion in Determine, those nested under escalation
 * factors. The description is built from a shared template filled with two resource strings, and
 * term conversion is applied to the whole formatted text.
 */
using System;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    sealed class ControlsWithoutEffectivenessCheck : BowTieXPQualityCheck<BowTieControl>, IHasTreeViewFilterTopLevelCriteria
    {
        public override string GetCheckDescription(BowTieCaseFile file)
        {
            // FormMain_Without1 takes two arguments, and the two numbered resource strings fill
            // them. ToTerm then adapts the finished sentence to the file's terminology.
            return file.ToTerm(string.Format(CheckMessages.FormMain_Without1, StringTable.GetResourceString(9843), StringTable.GetResourceString(381711)));
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit filter = new TreeViewFilterTopLevelCrit();
                filter.Required = new Type[] { typeof(BowTieGroupContainer), typeof(EffectivenessContainer) };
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
                // A control whose effectiveness is set is not added, but its escalation factors
                // are still searched for nested controls.
                if (bowtieControl.Effectiveness.IsNullValue)
                    qualifyingObjects.Add(bowtieControl);

                // Check the children of the Bowtie control.
                foreach (EscalationFactor escalationFactor in bowtieControl.Children)
                    Determine(qualifyingObjects, escalationFactor);
            }
        }
    }
}
