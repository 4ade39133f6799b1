/*
 * Reports bowtie controls that have no systems linked. GetEntities scans every threat and
 * consequence in every hazard and bowtie group. Determine adds each control whose Systems count is
 * zero, then recurses into that control's escalation factors, skipping that step when Children is
 * null or empty. All results share the list created in GetEntities.
 */
using System;
using System.Linq;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    sealed class ControlsWithoutSystemsCheck : BowTieXPQualityCheck<BowTieControl>, IHasTreeViewFilterTopLevelCriteria
    {
        public override string GetCheckDescription(BowTieCaseFile file)
        {
            // ToTerm is applied to each resource string before it fills the template, so the
            // template text itself is not term-converted.
            return string.Format(CheckMessages.FormMain_Without1, file.ToTerm(StringTable.GetResourceString(9843)), file.ToTerm(StringTable.GetResourceString(381676)));
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit filter = new TreeViewFilterTopLevelCrit();
                // Pairs the scanned bowtie groups with the bowtie system group container.
                filter.Required = new Type[] { typeof(BowTieGroupContainer), typeof(BowTieSystemGroupContainer) };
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
            // The foreach casts each child to BowTieControl, so a child of another type throws an
            // InvalidCastException.
            foreach (BowTieControl bowtieControl in child.Children)
            {
                if (0 == bowtieControl.Systems.Count)
                    qualifyingObjects.Add(bowtieControl);

                // Check the children of the Bowtie control.
                if (null != bowtieControl.Children && bowtieControl.Children.Count > 0)
                    foreach (EscalationFactor escalationFactor in bowtieControl.Children)
                        Determine(qualifyingObjects, escalationFactor);
            }
        }
    }
}
