using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace Tordaza.Windows.Forms
{
    /// <summary>
    /// An entry of a ComboTreeBox; Tag carries the caller's object.
    /// </summary>
    public class ComboTreeNode
    {
        public ComboTreeNode(string text)
        {
            Text = text;
            // Child collections get no box, so edits below the top level notify no control.
            Nodes = new ComboTreeNodeCollection(null);
        }

        public string Text { get; set; }

        public object Tag { get; set; }

        public ComboTreeNodeCollection Nodes { get; }

        public override string ToString() => Text;
    }

    public class ComboTreeNodeCollection : Collection<ComboTreeNode>
    {
        readonly ComboTreeBox box;

        internal ComboTreeNodeCollection(ComboTreeBox box)
        {
            this.box = box;
        }

        /// <summary>
        /// Only clearing, removing and replacing notify the box, and always after the base change,
        /// so ContainsNode sees the new contents. Adding nodes notifies nothing.
        /// </summary>
        protected override void ClearItems()
        {
            base.ClearItems();
            box?.OnNodesRemoved();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            box?.OnNodesRemoved();
        }

        protected override void SetItem(int index, ComboTreeNode item)
        {
            // A replaced entry may have been the selected node, so this counts as a removal.
            base.SetItem(index, item);
            box?.OnNodesRemoved();
        }
    }

    /// <summary>
    /// A combo box whose list drops down as a tree. It shows the selected node's text; picking a
    /// node in the tree selects it and closes the list.
    /// </summary>
    public class ComboTreeBox : Control
    {
        ComboTreeNode selectedNode;
        ToolStripDropDown dropDown;
        TreeView treeView;
        int updateCount;

        public ComboTreeBox()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            Nodes = new ComboTreeNodeCollection(this);
            BackColor = SystemColors.Window;
            Size = new Size(121, 21);
        }

        public event EventHandler SelectedNodeChanged;

        /// <summary>
        /// The top-level nodes.
        /// </summary>
        public ComboTreeNodeCollection Nodes { get; }

        /// <summary>
        /// Every node of the tree, each parent before its children.
        /// </summary>
        public IEnumerable<ComboTreeNode> AllNodes
        {
            get
            {
                // Children are pushed last-first so the first child pops first. For A(A1, A2), B
                // the order is A, A1, A2, B.
                Stack<ComboTreeNode> stack = new Stack<ComboTreeNode>();
                for (int i = Nodes.Count - 1; i >= 0; i--)
                    stack.Push(Nodes[i]);
                while (stack.Count > 0)
                {
                    ComboTreeNode node = stack.Pop();
                    yield return node;
                    for (int i = node.Nodes.Count - 1; i >= 0; i--)
                        stack.Push(node.Nodes[i]);
                }
            }
        }

        /// <summary>
        /// Null when nothing is selected. Removing the selected node from the tree clears it.
        /// </summary>
        public ComboTreeNode SelectedNode
        {
            get { return selectedNode; }
            set
            {
                // Nodes are compared by reference. Assigning the current node raises no event.
                if (selectedNode == value)
                    return;
                selectedNode = value;
                Invalidate();
                SelectedNodeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public int DropDownWidth { get; set; } = 121;

        public int DropDownHeight { get; set; } = 150;

        public bool DroppedDown
        {
            get { return dropDown != null && dropDown.Visible; }
            set
            {
                // This check means Close is reached only once the drop-down exists and is showing.
                if (value == DroppedDown)
                    return;
                if (value)
                    ShowDropDown();
                else
                    dropDown.Close();
            }
        }

        /// <summary>
        /// Holds back repainting while many nodes are added.
        /// </summary>
        public void BeginUpdate()
        {
            updateCount++;
        }

        public void EndUpdate()
        {
            // Extra EndUpdate calls leave the count at zero. Only the call that brings it to zero
            // repaints.
            if (updateCount > 0 && --updateCount == 0)
                Invalidate();
        }

        internal void OnNodesRemoved()
        {
            // Clearing the selection repaints through the SelectedNode setter.
            if (selectedNode != null && !ContainsNode(selectedNode))
                SelectedNode = null;
            else if (updateCount == 0)
                Invalidate();
        }

        bool ContainsNode(ComboTreeNode node)
        {
            foreach (ComboTreeNode n in AllNodes)
                if (n == node)
                    return true;
            return false;
        }

        void ShowDropDown()
        {
            // The tree and its drop-down are built on the first opening and reused afterwards.
            if (treeView == null)
            {
                treeView = new TreeView { BorderStyle = BorderStyle.None, HideSelection = false, FullRowSelect = true };
                treeView.NodeMouseClick += (s, e) =>
                {
                    // A click on the expand sign only opens or closes the branch.
                    if (e.Button == MouseButtons.Left && treeView.HitTest(e.Location).Location != TreeViewHitTestLocations.PlusMinus)
                        Pick(e.Node);
                };
                treeView.KeyDown += (s, e) =>
                {
                    if (e.KeyCode == Keys.Enter && treeView.SelectedNode != null)
                        Pick(treeView.SelectedNode);
                    else if (e.KeyCode == Keys.Escape)
                        dropDown.Close();
                };
                ToolStripControlHost host = new ToolStripControlHost(treeView) { Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = false };
                dropDown = new ToolStripDropDown { Padding = Padding.Empty, AutoSize = false };
                dropDown.Items.Add(host);
                // Repaints so the button no longer shows as pushed.
                dropDown.Closed += (s, e) => Invalidate();
            }
            treeView.Font = Font;
            treeView.BeginUpdate();
            // The tree is rebuilt on every opening, so changes to Nodes made since the last
            // opening appear.
            treeView.Nodes.Clear();
            TreeNode selected = null;
            AddTreeNodes(treeView.Nodes, Nodes, ref selected);
            treeView.EndUpdate();
            // The selection is set after EndUpdate. EnsureVisible then expands its parents and
            // scrolls it into view.
            treeView.SelectedNode = selected;
            selected?.EnsureVisible();
            // The list is never narrower than the control. A 200-wide box with DropDownWidth 121
            // opens 200 wide.
            Size size = new Size(Math.Max(Width, DropDownWidth), DropDownHeight);
            // The host and drop-down don't size themselves, so both get the size explicitly.
            dropDown.Items[0].Size = size;
            dropDown.Size = size;
            dropDown.Show(this, new Point(0, Height));
            treeView.Focus();
        }

        void AddTreeNodes(TreeNodeCollection target, ComboTreeNodeCollection source, ref TreeNode selected)
        {
            foreach (ComboTreeNode node in source)
            {
                TreeNode treeNode = new TreeNode(node.Text) { Tag = node };
                target.Add(treeNode);
                // If a node appears twice in the tree, the last copy in tree order is the one
                // selected.
                if (node == selectedNode)
                    selected = treeNode;
                AddTreeNodes(treeNode.Nodes, node.Nodes, ref selected);
            }
        }

        void Pick(TreeNode treeNode)
        {
            // Closes first, so SelectedNodeChanged handlers already see DroppedDown as false.
            dropDown.Close();
            SelectedNode = (ComboTreeNode)treeNode.Tag;
            Focus();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                Focus();
                DroppedDown = !DroppedDown;
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            Keys key = keyData & Keys.KeyCode;
            // Up and Down must count as input keys, or form navigation would take them before
            // OnKeyDown.
            return key == Keys.Up || key == Keys.Down || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.F4 || (e.Alt && e.KeyCode == Keys.Down))
                DroppedDown = true;
            else if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
            {
                // Up and Down step through the nodes in tree order, as in a closed combo box.
                List<ComboTreeNode> all = new List<ComboTreeNode>(AllNodes);
                // With nothing selected IndexOf gives -1, so Down selects the first node and Up
                // (-2) does nothing.
                int index = all.IndexOf(selectedNode) + (e.KeyCode == Keys.Down ? 1 : -1);
                if (index >= 0 && index < all.Count)
                    SelectedNode = all[index];
            }
        }

        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }

        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }

        protected override void OnEnabledChanged(EventArgs e) { base.OnEnabledChanged(e); Invalidate(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            // While BeginUpdate is in effect, no drawing happens.
            if (updateCount > 0)
                return;
            Graphics g = e.Graphics;
            Rectangle r = ClientRectangle;
            g.FillRectangle(Enabled ? SystemBrushes.Window : SystemBrushes.Control, r);
            ControlPaint.DrawBorder3D(g, r, Border3DStyle.Sunken);
            int buttonWidth = SystemInformation.VerticalScrollBarWidth;
            // Inset 2 pixels to stay inside the sunken 3D border.
            Rectangle button = new Rectangle(r.Right - buttonWidth - 2, r.Top + 2, buttonWidth, r.Height - 4);
            ControlPaint.DrawComboButton(g, button, Enabled ? (DroppedDown ? ButtonState.Pushed : ButtonState.Normal) : ButtonState.Inactive);
            Rectangle text = new Rectangle(r.Left + 3, r.Top + 2, button.Left - r.Left - 4, r.Height - 4);
            // The highlight shows only while focused, enabled and closed.
            bool highlight = Focused && !DroppedDown && Enabled;
            if (highlight)
                g.FillRectangle(SystemBrushes.Highlight, text);
            if (selectedNode != null)
                TextRenderer.DrawText(g, selectedNode.Text, Font, text, highlight ? SystemColors.HighlightText : (Enabled ? ForeColor : SystemColors.GrayText),
                    TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
        }
    }
}
