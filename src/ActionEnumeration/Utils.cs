/*
 * Keeps a tree of scene nodes that carry a position, a size and drawing hooks, and keeps each
 * node's ParentNode in step with the collection that holds it. SceneNode creates its own
 * NodeCollection in its constructor, with itself as the owner. The collection sets or clears
 * ParentNode on every add, insert, replace, removal and clear, and it refuses a node whose parent
 * is a different owner. Depth follows ParentNode links up to the root, and HitTest walks down
 * Nodes depth-first to find a node whose rectangle holds a point.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

#endregion

namespace ActionEnumeration {
    /// <summary>
    /// Holds one tree node's layout (Position, Size), its display data and two hooks. PaintAction
    /// and CalculateSize are only stored here, for callers to invoke.
    /// </summary>
    internal sealed class SceneNode {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly NodeCollection nodes;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private SceneNode parentNode;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string text;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private object tag;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private IDrawableShape icon;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Action<SceneNode,System.Drawing.Graphics,System.Drawing.Rectangle> paintAction;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Action<SceneNode> calculateSize;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Drawing.SizeF size = System.Drawing.SizeF.Empty;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Drawing.PointF position = System.Drawing.PointF.Empty;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool visible = true;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool selected = false;
        /// <summary>
        /// The child collection gets this node as its owner, so every node added to it takes this
        /// node as its ParentNode.
        /// </summary>
        public SceneNode() {
            nodes = new NodeCollection(this);
        }

        public NodeCollection Nodes {
            get => nodes;
        }
        public SceneNode ParentNode {
            get => parentNode;
            // The setter is internal so that NodeCollection, not outside callers, keeps the parent
            // link matched to membership.
            internal set => parentNode = value;
        }

        public SizeF Size {
            get => size;
            set => size = value;
        }

        public PointF Position {
            get => position;
            set => position = value;
        }

        public string Text {
            get => text;
            set => text = value;
        }

        public object Tag {
            get => tag;
            set => tag = value;
        }

        public IDrawableShape Icon {
            get => icon;
            set => icon = value;
        }

        public Action<SceneNode, Graphics, Rectangle> PaintAction {
            get => paintAction;
            set => paintAction = value;
        }

        public Action<SceneNode> CalculateSize {
            get => calculateSize;
            set => calculateSize = value;
        }
        public bool Visible {
            get => visible;
            set => visible = value;
        }
        public bool Selected {
            get => selected;
            set => selected = value;
        }

        /// <summary>
        /// Counts the links up to the root by recursion: a root gives 0, a child of a root gives 1
        /// and a grandchild gives 2.
        /// </summary>
        public int Depth {
            get {
                if (ParentNode == null) return 0;
                return 1 + ParentNode.Depth;
            }
        }

        /// <summary>
        /// Searches in pre-order. A node that contains the point is returned before any of its
        /// children is tried, so a parent whose rectangle covers a child always wins over it.
        /// Otherwise the children are tried in collection order and the first hit is returned. A
        /// null root gives null.
        /// </summary>
        public static SceneNode HitTest(SceneNode root, Point point) {
            if (root == null) return null;
            if (ContainsPoint(root, point)) return root;
            foreach (SceneNode child in root.Nodes) {
                SceneNode hit = HitTest(child, point);
                if (hit != null) return hit;
            }
            return null;
        }
        /// <summary>
        /// Edges count as inside. A node at (10,10) of size 20x5 contains (30,15) but not (31,15).
        /// A node with an empty size contains only its position point.
        /// </summary>
        private static bool ContainsPoint(SceneNode node, Point point) {
            if (point.X < node.Position.X) return false;
            if (point.X > node.Position.X + node.Size.Width) return false;
            if (point.Y < node.Position.Y) return false;
            if (point.Y > node.Position.Y + node.Size.Height) return false;

            return true;
        }

    }
    /// <summary>
    /// Wraps a list so that each member's ParentNode equals Parent. Reads pass straight to the
    /// inner list, while the mutators also update the parent link.
    /// </summary>
    internal sealed class NodeCollection : System.Collections.Generic.IList<SceneNode>, System.Collections.Generic.ICollection<SceneNode>, System.Collections.Generic.IEnumerable<SceneNode>, System.Collections.IEnumerable
	{
		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly SceneNode parent;
		private System.Collections.Generic.List<SceneNode> items = new System.Collections.Generic.List<SceneNode>();
		public NodeCollection(SceneNode owner)
		{
			parent = owner;
		}
		public SceneNode Parent { get => parent; }
        public SceneNode this[int index]
		{
			get
			{
				return ((System.Collections.Generic.IList<SceneNode>)items)[index];
			}
			set
			{
				// The check runs before anything changes, so a rejected node leaves the list and
				// both nodes as they were.
				CheckParent(value);
				SceneNode replaced = items[index];
				value.ParentNode = Parent;
				((System.Collections.Generic.IList<SceneNode>)items)[index] = value;
				// Replacing a node with itself must not detach it, so the old node is cleared only
				// when it is a different object.
				if (!object.ReferenceEquals(replaced, value))
				{
					replaced.ParentNode = null;
				}
			}
		}
		/// <summary>
		/// Accepts null, an unparented node, or a node already parented to this owner. Any other
		/// parent raises ApplicationException, so a node has to be removed from its old collection
		/// before it can be moved here.
		/// </summary>
		private void CheckParent(SceneNode node)
		{
			if (node == null)
			{
				return;
			}
			else if (node.ParentNode == null)
			{
			}
			else if (!object.ReferenceEquals(node.ParentNode, Parent))
			{
				throw new System.ApplicationException(StringTable.GetResourceString(242263));
			}
		}
        public int Count
		{
			get
			{
				return ((System.Collections.Generic.ICollection<SceneNode>)items).Count;
			}
		}
        public bool IsReadOnly
		{
			get
			{
				return ((System.Collections.Generic.ICollection<SceneNode>)items).IsReadOnly;
			}
		}
        public void Add(SceneNode item)
		{
			CheckParent(item);
			item.ParentNode = Parent;
			((System.Collections.Generic.ICollection<SceneNode>)items).Add(item);
		}
        public void Clear()
		{
			// Each child is detached before the list is emptied, so no removed node keeps pointing
			// at this owner.
			using (System.Collections.Generic.List<SceneNode>.Enumerator enumerator = items.GetEnumerator())
			{
				SceneNode node;
				while (enumerator.MoveNext())
				{node = enumerator.Current;node.ParentNode = null;
				}
			}
			((System.Collections.Generic.ICollection<SceneNode>)items).Clear();
		}
        public bool Contains(SceneNode item)
		{
			return ((System.Collections.Generic.ICollection<SceneNode>)items).Contains(item);
		}
        public void CopyTo(SceneNode[] array, int arrayIndex)
		{
			((System.Collections.Generic.ICollection<SceneNode>)items).CopyTo(array, arrayIndex);
		}
        public System.Collections.Generic.IEnumerator<SceneNode> GetEnumerator()
		{
			return ((System.Collections.Generic.IEnumerable<SceneNode>)items).GetEnumerator();
		}
        public int IndexOf(SceneNode item)
		{
			return ((System.Collections.Generic.IList<SceneNode>)items).IndexOf(item);
		}
        public void Insert(int index, SceneNode item)
		{
			CheckParent(item);
			item.ParentNode = Parent;
			((System.Collections.Generic.IList<SceneNode>)items).Insert(index, item);
		}
        public bool Remove(SceneNode item)
		{
			// The parent link is cleared only when the node was actually found, so passing a node
			// held by another collection leaves its parent unchanged.
			bool removed = ((System.Collections.Generic.ICollection<SceneNode>)items).Remove(item);
			if (removed)
			{
				item.ParentNode = null;
			}

			return removed;
		}
        public void RemoveAt(int index)
		{
			// An out-of-range index throws here, before the list is changed.
			items[index].ParentNode = null;
			((System.Collections.Generic.IList<SceneNode>)items).RemoveAt(index);
		}
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return ((System.Collections.Generic.IEnumerable<SceneNode>)items).GetEnumerator();
		}
	}
}
