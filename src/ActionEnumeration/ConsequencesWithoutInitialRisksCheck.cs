/*
 * Lists the consequences of every hazard, across all bow-tie groups, that have no risk assessment.
 * GetEntities walks the groups, then the hazards, then the consequences, and GetCheckDescription
 * builds the message shown for the check.
 */
using Tordaza.BowTieXP.Data;
using System;

namespace ActionEnumeration
{
    /// <summary>
    /// Lists every consequence of every hazard, across all bow-tie groups, whose
    /// HasAnyRisksAssessed (the initial assessments) is false.
    /// </summary>
    public sealed class ConsequencesWithoutInitialRisksCheck : BowTieXPQualityCheck<Consequence>, IHasTreeViewFilterTopLevelCriteria
    {
        public override string GetCheckDescription(BowTieCaseFile file)
        {
            // The format string gets two arguments: a resource label for the item, and a second
            // resource string joined to the risk-assessments text. ToTerm is applied to the
            // finished message.
            return file.ToTerm(string.Format(CheckMessages.FormMain_Without1, StringTable.GetResourceString(381938), StringTable.GetResourceString(382306) + CheckMessages.Checks_RiskAssessments));
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                // A new criteria object is built on every read, so changing the returned object
                // does not alter later reads.
                var crit = new TreeViewFilterTopLevelCrit();

                crit.Required = new System.Type[] { typeof(Tordaza.BowTieXP.Data.BowTieGroupContainer) };

                return crit;
            }
        }

        public override EntityList<Entity> GetEntities(BowTieCaseFile file)
        {
            var ret = new EntityList<Entity>();

            foreach (var child in file.BowTieGroupContainer.BowTieGroups)
            {
                foreach (var grandChild in child.Hazards)
                {
                    foreach (var grandGrandChild in grandChild.Consequences)
                    {
                        // The empty branch means a consequence is added only when
                        // HasAnyRisksAssessed is false. With no groups, hazards or consequences,
                        // the result is an empty list.
                        if (grandGrandChild.HasAnyRisksAssessed) { }
                        else ret.Add(grandGrandChild);
                    }
                }
            }

            return ret;
        }

    }
}
