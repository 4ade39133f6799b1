using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.UI;

namespace ActionEnumeration
{
    /// <summary>
    /// The Diagram menu's add, delete and clear font items and Edit > Add hazard, joined to the
    /// workers the diagram's context commands and editors use.
    /// </summary>
    public sealed partial class MainForm2
    {
        /// <summary>
        /// The items that add beside the selection do what the context command of the same job
        /// does, when UpdateMenuState offers it for the selection; the threat and consequence
        /// items add to the hazard the bow tie shows.
        /// </summary>
        private void JoinDiagramMenuCommands()
        {
            foreach (var item in new[] { addBowTieControlToolStripMenuItem, termMenuItemLeft1, termMenuItemLeft2 })
                item.Click += (sender, e) => cmdFormDiagAddLeft.PerformClick();
            foreach (var item in new[] { toolStripMenuItem_AddBowTieControlToControlsOnTheRight, termMenuItemRight1, termMenuItemRight2 })
                item.Click += (sender, e) => cmdFormDiagAddRight.PerformClick();
            toolStripMenuItem_Consequences_AddThreat.Click += (sender, e) => BowTieDiagramView.Instance.ShowNewEntity(EntityEditor2.Instance.AddThreat(BowTieDiagramView.Instance.CurrentHazard, Config.Inst.UseInPlaceEditing));
            toolStripMenuItem_Consequences_AddConsequence.Click += (sender, e) => BowTieDiagramView.Instance.ShowNewEntity(EntityEditor2.Instance.AddConsequence(BowTieDiagramView.Instance.CurrentHazard, Config.Inst.UseInPlaceEditing));
            toolStripMenuItem_Consequences_AddEscalationFactor.Click += (sender, e) => cmdFormDiagAddEscalationFactor.PerformClick();
            toolStripMenuItem_UnwantedIncident_AddPrecondition.Click += (sender, e) => cmdFormDiagAddPrecondition.PerformClick();
            toolStripMenuItem_UnwantedIncident_AddActiveFailure.Click += (sender, e) => cmdFormDiagAddActiveFailure.PerformClick();
            toolStripMenuItem_UnwantedIncident_AddLatentFailure.Click += (sender, e) => cmdFormDiagAddUnderlyingCause.PerformClick();
            // The clear font items return the entities of the bow tie's hazard, of all hazards, of the
            // BSCAT incident diagram shown or of all BSCAT incident diagrams to the file's default font.
            toolStripMenuItem_Consequences_ClearHazardFont.Click += (sender, e) => SetToDefaultFont(sender, new[] { BowTieDiagramView.Instance.CurrentHazard });
            toolStripMenuItem_Consequences_ClearHazardFonts.Click += (sender, e) => SetToDefaultFont(sender, Config.Inst.CurrentFile.BowTieGroupContainer.AllRecursiveHazards);
            toolStripMenuItem_UnwantedIncident_ClearHazardFont.Click += (sender, e) => SetToDefaultFont(sender, new[] { IncidentDiagramEvents.Instance.Diagram }.Where(IsBscat));
            toolStripMenuItem_UnwantedIncident_ClearHazardFonts.Click += (sender, e) => SetToDefaultFont(sender, Config.Inst.CurrentFile.Incidents.GetAllContainedOfType<IncidentDiagram>().Where(IsBscat));
            deleteSelectedActionsToolStripMenuItem.Click += (sender, e) =>
            {
                var actions = new EntitySelectionContext();
                foreach (SelectedEntity selected in CurrentSelection().SelectedEntities.Where(s => s.Entity is Action)) actions.Add(selected.Entity, selected.EntityCollection);
                EntityEditor2.Instance.DeleteSelectedEntities(actions);
            };
            // A hazard goes into the selected group, or into the group of the selected entity.
            m_CmdAddHazard.Click += (sender, e) =>
            {
                Entity selected = SelectedEntity();
                BowTieGroup group = selected as BowTieGroup ?? selected.GetNearestParent<BowTieGroup>();
                Entity hazard = EntityEditor2.Instance.AddHazard(group, Config.Inst.UseInPlaceEditing);
                if (hazard != null) AppCore.Instance.BringEntityToViewAndSelect(hazard);
            };
        }

        private static bool IsBscat(IncidentDiagram diagram)
        {
            return diagram != null && diagram.MethodologyType == IncidentDiagram.MethodologyTypes.Bscat;
        }

        /// <summary>
        /// The owners and the entities they hold, read-only ones left out, follow the file's default
        /// font again (a null font); one undo step, named as the menu item.
        /// </summary>
        private static void SetToDefaultFont(object item, IEnumerable<Entity> owners)
        {
            CommandManager.Inst.BeginTransaction(((ToolStripItem)item).Text);
            foreach (GraphableEntity entity in owners.Where(owner => owner != null).SelectMany(owner => owner.GetAllContainedOfType<GraphableEntity>().Append(owner as GraphableEntity)).OfType<GraphableEntity>())
                if (!entity.IsReadOnly) entity.Font = null;
            CommandManager.Inst.EndTransaction();
        }
    }
}
