using System.Collections.Generic;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;

namespace ActionEnumeration
{
    /// <summary>
    /// What the views share: the back and forward navigation lists, showing an entity in its view,
    /// the group-bys of the case-file tree and the entity context menu.
    /// </summary>
    internal sealed class AppCore
    {
        private static readonly AppCore instance = new AppCore();
        public static AppCore Instance { get { return instance; } }

        private readonly List<Entity> back = new List<Entity>();
        private readonly List<Entity> forward = new List<Entity>();
        private Entity current;
        private IGroupByParms<Incident>[] incidentGroupBys;
        private IGroupByParms<BowTieGroup>[] bowTieGroupGroupBys;
        private IGroupByParms<Hazard>[] hazardGroupBys;

        private AppCore() { }

        /// <summary>The menu the views show for an entity.</summary>
        public ContextMenuStrip EntityContextMenuStrip { get; set; }

        /// <summary>The names of the entities shown before the current one, nearest first.</summary>
        public string[] BackList { get { return Names(back); } }

        /// <summary>The names of the entities left by going back, nearest first.</summary>
        public string[] ForwardList { get { return Names(forward); } }

        private static string[] Names(List<Entity> list)
        {
            var names = new string[list.Count];
            for (int i = 0; i < list.Count; i++) names[i] = list[list.Count - 1 - i].ToString() ?? "";
            return names;
        }

        /// <summary>Shows the entity in the case-file tree; the one shown before goes on the back list.</summary>
        public void ShowEntity(Entity entity)
        {
            if (entity == null || ReferenceEquals(entity, current)) return;
            if (current != null) back.Add(current);
            forward.Clear();
            current = entity;
            CaseFileTreePanel.Instance.GoToInDocumentFocusInEntityList(entity, false);
        }

        /// <summary>Shows the entity and selects it, with the focus on its view.</summary>
        public void BringEntityToViewAndSelect(Entity entity)
        {
            ShowEntity(entity);
            CaseFileTreePanel.Instance.GoToInDocumentFocusInEntityList(entity, true);
        }

        /// <summary>Shows the entity shown before the current one.</summary>
        public void GoBack()
        {
            if (back.Count == 0) return;
            if (current != null) forward.Add(current);
            current = back[back.Count - 1];
            back.RemoveAt(back.Count - 1);
            CaseFileTreePanel.Instance.GoToInDocumentFocusInEntityList(current, false);
        }

        /// <summary>Shows the entity left by going back.</summary>
        public void GoForward()
        {
            if (forward.Count == 0) return;
            if (current != null) back.Add(current);
            current = forward[forward.Count - 1];
            forward.RemoveAt(forward.Count - 1);
            CaseFileTreePanel.Instance.GoToInDocumentFocusInEntityList(current, false);
        }

        public IGroupByParms<Incident>[] GetIncidentGroupBys()
        {
            return incidentGroupBys ?? (incidentGroupBys = Stored<Incident>());
        }

        public IGroupByParms<BowTieGroup>[] GetBowTieGroupGroupBys()
        {
            return bowTieGroupGroupBys ?? (bowTieGroupGroupBys = Stored<BowTieGroup>());
        }

        public IGroupByParms<Hazard>[] GetHazardGroupBys()
        {
            return hazardGroupBys ?? (hazardGroupBys = Stored<Hazard>());
        }

        public void SetIncidentGroupBys(IGroupByParms<Incident>[] groupBys, bool refresh)
        {
            incidentGroupBys = groupBys;
            if (refresh) RefreshTree();
        }

        public void SetBowTieGroupGroupBys(IGroupByParms<BowTieGroup>[] groupBys, bool refresh)
        {
            bowTieGroupGroupBys = groupBys;
            if (refresh) RefreshTree();
        }

        public void SetHazardGroupBys(IGroupByParms<Hazard>[] groupBys, bool refresh)
        {
            hazardGroupBys = groupBys;
            if (refresh) RefreshTree();
        }

        private static IGroupByParms<T>[] Stored<T>() where T : Entity
        {
            if (Config.Inst.CurrentFile == null) return new IGroupByParms<T>[0];
            return Config.Inst.GroupByConfig.Retrieve(GroupByConfig.GetPossibleGroupByParms<T>(Config.Inst.CurrentFile));
        }

        /// <summary>The case-file tree is rebuilt with the new grouping.</summary>
        private static void RefreshTree()
        {
            // The tree is built when its case file is set; the same file set again is ignored.
            CaseFileTreePanel.Instance.CaseFile = null;
            CaseFileTreePanel.Instance.CaseFile = Config.Inst.CurrentFile;
        }
    }
}
