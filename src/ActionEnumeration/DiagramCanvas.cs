using System.Collections.Generic;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// The entities related to one entity, by group (one node per group key, its entities below): the start
    /// group is opened and the entity itself selected. Double-clicking an entity asks to go to its definition.
    /// </summary>
    public sealed class DiagramCanvas : UserControl
    {
        private readonly TreeView tree;

        public DiagramCanvas()
        {
            tree = new TreeView();
            tree.Dock = DockStyle.Fill;
            tree.HideSelection = false;
            tree.NodeMouseDoubleClick += Tree_NodeMouseDoubleClick;
            Controls.Add(tree);
        }

        public event RequestGoToDefinitionEventHandler GoToDefinitionRequested;

        /// <summary>
        /// The bow tie the shown relations belong to; null when they are not limited to one.
        /// </summary>
        public Entity CurrentWorkBowTie { get; set; }

        public void ShowDialog(OrderedDictionary<object, List<Entity>> groups, Entity entity, int startGroup)
        {
            tree.BeginUpdate();
            tree.Nodes.Clear();
            TreeNode selected = null;
            int index = 0;
            if (groups != null)
            {
                foreach (KeyValuePair<object, List<Entity>> group in groups)
                {
                    TreeNode groupNode = tree.Nodes.Add(group.Key == null ? string.Empty : group.Key.ToString());
                    if (group.Value != null)
                    {
                        foreach (Entity member in group.Value)
                        {
                            TreeNode node = groupNode.Nodes.Add(member.Text);
                            node.Tag = member;
                            if (index == startGroup && ReferenceEquals(member, entity)) selected = node;
                        }
                    }
                    if (index == startGroup) groupNode.Expand();
                    index++;
                }
            }
            tree.EndUpdate();
            if (selected != null) tree.SelectedNode = selected;
        }

        private void Tree_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            Entity entity = e.Node.Tag as Entity;
            if (entity == null) return;
            RequestGoToDefinitionEventHandler handler = GoToDefinitionRequested;
            if (handler != null) handler(this, new RequestGoToDefinitionEventArgs(entity));
        }
    }
}
