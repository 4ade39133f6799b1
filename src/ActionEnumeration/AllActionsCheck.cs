/*
 * Quality check whose result is every action that Data.Action.CollectActions gathers from the case
 * file, copied as base Entity items into a new EntityList.
 */
using System.Collections.Generic;
using Tordaza.BowTieXP.Data;
using Data = Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// Allows quick finding of all actions
    /// </summary>
    internal sealed class AllActionsCheck : EntityQualityCheck<Data.Action>
    {
        public override string GetCheckDescription(BowTieCaseFile file) => file.ToTerm(CheckMessages.FindAllActions_Description);

        public override EntityList<Entity> GetEntities(BowTieCaseFile file)
        {
            EntityList<Entity> ret = new EntityList<Entity>();

            List<Data.Action> allActions = Data.Action.CollectActions(file);

            // No filter is applied, so the result holds as many items as the collected list, in
            // the same order.
            foreach (Data.Action action in allActions)
            {
                ret.Add(action);
            }

            return ret;
        }
    }
}
