/*
 * Finds bowtie controls with no document links. It follows the typed lists rather than generic
 * Children collections: each threat's and consequence's BowTieControls go to Determine. Determine
 * flags controls whose DocumentLinks count is zero and recurses through each control's
 * EscalationFactors into their BowTieControls. Results gather, depth-first, in the one list
 * GetEntities returns.
 */
using System;
using System.Linq;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    sealed class ControlsWithoutDocumentLinksCheck : BowTieXPQualityCheck<BowTieControl>, IHasTreeViewFilterTopLevelCriteria
    {
        public override string GetCheckDescription(BowTieCaseFile file)
        {
            return file.ToTerm(CheckMessages.BowTieControlsWithoutAssociatedDocumentLinks);
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit filter = new TreeViewFilterTopLevelCrit();
                // Pairs the scanned bowtie groups with the document link group container.
                filter.Required = new Type[] { typeof(BowTieGroupContainer), typeof(DocumentLinkGroupContainer) };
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
                        Determine(threat.BowTieControls, qualifyingObjects);

                    foreach (Consequence consequence in hazard.Consequences)
                        Determine(consequence.BowTieControls, qualifyingObjects);               
                }
            }

            return qualifyingObjects;
        }

        /// <summary>
        /// Takes the control list first and the shared result list second. Each call handles one
        /// level of controls. Recursion ends when no control has escalation factors, or when an
        /// escalation factor has no controls.
        /// </summary>
        private void Determine(EntityList<BowTieControl> bowTieControl, EntityList<Entity> qualifyingObjects)
        {
            foreach (BowTieControl control in bowTieControl)
            {
                if (0 == control.DocumentLinks.Count)
                    qualifyingObjects.Add(control);

                // Check the children of the Bowtie control.
                foreach (EscalationFactor escalationFactor in control.EscalationFactors)
                    Determine(escalationFactor.BowTieControls, qualifyingObjects);
            }
        }
    }
}
