/*
 * Quality check returning the actions from Data.Action.CollectActions whose Completed flag is
 * false, in the order they were collected.
 */
using System.Collections.Generic;
using Tordaza.BowTieXP.Data;
using Data = Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// Allows quick finding of all incomplete actions
    /// </summary>
    internal sealed class UncompletedActionsCheck : EntityQualityCheck<Data.Action>
    {
        public override string GetCheckDescription(BowTieCaseFile file) => file.ToTerm(CheckMessages.FindAllUncompletedActions_Description);

        public override EntityList<Entity> GetEntities(BowTieCaseFile file)
        {
            EntityList<Entity> ret = new EntityList<Entity>();

            List<Data.Action> allActions = Data.Action.CollectActions(file);

            foreach (Data.Action action in allActions)
            {
                // Completed actions are skipped, so an empty result means every collected action
                // is marked completed, or none were found.
                if (!action.Completed)
                    ret.Add(action);
            }

            return ret;
        }
    }
}
