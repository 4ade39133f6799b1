using System;
using System.Collections.Generic;
using System.Linq;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// Settings > Globals: the acceptance criteria of the file's threats, consequences, escalation
    /// factors or barriers, in the dialog their editors open for a selection.
    /// </summary>
    public sealed partial class MainForm2
    {
        private void JoinEditorsCommands()
        {
            menuItemGlobalOptions_Threats.Click += (sender, e) => ShowAcceptanceCriteria(typeof(Threat));
            menuItemGlobalOptions_Consequences.Click += (sender, e) => ShowAcceptanceCriteria(typeof(Consequence));
            menuItemGlobalOptions_EscalationFactors.Click += (sender, e) => ShowAcceptanceCriteria(typeof(EscalationFactor));
            menuItemGlobalOptions_BowTieControls.Click += (sender, e) => ShowAcceptanceCriteria(typeof(BowTieControl));
        }

        /// <summary>Every entity of the type in the open file, when it has any.</summary>
        private void ShowAcceptanceCriteria(Type type)
        {
            if (Config.Inst.CurrentFile == null) return;
            List<Entity> entities = Config.Inst.CurrentFile.GetAllEntitiesForLinking(type).ToList();
            if (entities.Count == 0) return;
            using (var dialog = new AcceptanceCriteriaDialog { Entities = entities })
                dialog.ShowDialog(this);
        }
    }
}
