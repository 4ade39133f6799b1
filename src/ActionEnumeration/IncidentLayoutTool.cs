/*
 * Builds the context menu for an incident event under the barrier-based methodology and handles
 * clicks on it. It also moves dragged diagram items along with the shapes that hang off them.
 * GetMenuEntries lists hazards, threats and consequences reached through the event's equivalents,
 * and AddMenuEntries turns each one into a menu item whose Tag carries the entry to the click
 * handler. The click handler adds the new event through EntityEditor2 and selects it. MoveEntities
 * works between View.BeginUpdate and EndUpdate, and uses the movedNodes field so that no item is
 * moved twice in one drag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Northwoods.Go;

namespace ActionEnumeration
{
	internal sealed partial class IncidentLayoutTool : EntityEditorBase, IXmlExportable
	{
		/// <summary>
		/// Returns one entry per entity that could follow bbmEvent. Candidates are the consequences
		/// and back-linked threats of its equivalent hazards, the parent hazards of its equivalent
		/// threats, and the consequences of the top event behind each equivalent consequence.
		/// Nothing is removed if the same entity is reached along more than one of these paths.
		/// </summary>
		private List<MenuEntry> GetMenuEntries(BbmEvent bbmEvent)
		{
			List<MenuEntry> ret = new List<MenuEntry>();
			// Holds every entity already equivalent to an event reached by an outgoing edge, so
			// those entities are not offered again. The list is also handed to each MenuEntry.
			List<Entity> blacklist = new List<Entity>();
			foreach (BaseIncidentEdge bie in bbmEvent.OutgoingEdges)
			{
				blacklist.AddRange(((BbmEvent)bie.ToIncidentEvent).EquivalentConsequences.ToArray());
				blacklist.AddRange(((BbmEvent)bie.ToIncidentEvent).EquivalentEscalationFactors.ToArray());
				blacklist.AddRange(((BbmEvent)bie.ToIncidentEvent).EquivalentHazards.ToArray());
				blacklist.AddRange(((BbmEvent)bie.ToIncidentEvent).EquivalentThreats.ToArray());
			}
			foreach (Hazard h in bbmEvent.EquivalentHazards)
			{
				foreach (Consequence c in h.Consequences)
				{
					if (!blacklist.Contains(c))
						ret.Add(new MenuEntry(bbmEvent, c, c.BowTieControls,
							Config.Inst.CurrentFile.ToTerm("Consequence of " + c.Text), blacklist));
				}
				// Threats point to their hazard through a property named "Hazard", so they are
				// found through the hazard's back links. Links whose owner is on the clipboard are
				// ignored. These entries carry no controls.
				foreach (PropertyBackLink l in h.PropertyBackLinks)
				{
					if (l.PropertyName == "Hazard" && l.PropertyOwner is Threat &&
						!l.IsOnClipboard)
					{
						Threat t = (Threat)l.PropertyOwner;
						if (!blacklist.Contains(t))
							ret.Add(new MenuEntry(bbmEvent, t, new BowTieControl[] { },
								Config.Inst.CurrentFile.ToTerm(string.Format("Threat: {0}", t.Text)), blacklist));
					}
				}
			}
			// The target is the threat's parent, and the cast to Hazard for the label assumes the
			// parent is a hazard. The entry carries the threat's own controls.
			foreach (Threat t in bbmEvent.EquivalentThreats)
			{
				if (!blacklist.Contains(t.Parent))
					ret.Add(new MenuEntry(bbmEvent, t.Parent, t.BowTieControls,
						Config.Inst.CurrentFile.ToTerm("Hazard " + ((Hazard)t.Parent).TopEvent), blacklist));
			}

			foreach (Consequence c in bbmEvent.EquivalentConsequences)
			{
				// A consequence with no equivalent top event adds nothing.
				if (!c.EquivalentTopEvent.IsNullValue)
				{
					foreach (Consequence c2 in c.EquivalentTopEvent.Consequences)
					{
						if (!blacklist.Contains(c2))
							ret.Add(new MenuEntry(bbmEvent, c2, c2.BowTieControls,
								Config.Inst.CurrentFile.ToTerm("Consequence of " + c2.Text), blacklist));
					}
				}
			}
			return ret;
		}

		public void ShowContextMenu(BaseIncidentEvent incidentEvent)
		{
			// Only barrier-based incidents get a menu, and the BbmEvent cast below depends on this
			// check.
			if (!incidentEvent.Incident.IsBarrierBasedMethodology)
				return;
			ContextMenuStrip menu = new ContextMenuStrip();
			AddMenuEntries((BbmEvent)incidentEvent, menu);
			AppendSeparator(menu);
			menu.Show(Control.MousePosition);
		}
		private void AddMenuEntries(BbmEvent bbmEvent, ContextMenuStrip menu)
		{
			List<MenuEntry> ret = GetMenuEntries(bbmEvent);
			foreach (MenuEntry g in ret)
			{
				Image mi = IncidentDiagramEvents.Instance.GetMenuIcon(g.SourceEvent);
				// Tag keeps the MenuEntry so the click handler can read it back from the sender.
				ToolStripMenuItem mii = new ToolStripMenuItem(g.Text, mi, this.OnFollowingEventClick) { Tag = g };
				int index = menu.Items.Add(mii);
			}
		}

		private void AppendSeparator(ContextMenuStrip menu)
		{
			ToolStripSeparator tss = new ToolStripSeparator();
			int index = menu.Items.Add(tss);
			menu.Items.Remove(tss);
		}

		private void OnPrecedingEventClick(object sender, EventArgs e)
		{
			MenuEntry g = (MenuEntry)((ToolStripMenuItem)sender).Tag;
			// If the entry has both a source event and a target entity, an incoming event is
			// created from the target with the entry's controls. Otherwise a blank preceding event
			// is added.
			if (g.SourceEvent != null && g.TargetEntity != null)
			{
				Entity e2 = EntityEditor2.Instance.AddIncomingBbmEvent(g.SourceEvent, g.TargetEntity, g.Controls);
				IncidentDiagramEvents.Instance.SelectEntity(e2);
			}
			else
			{
				// The blank event is selected and the view is refreshed before in-place editing
				// starts, so the editor opens on the new shape.
				Entity ge = EntityEditor2.Instance.AddPrecedingEvent(g.SourceEvent, Config.Inst.UseInPlaceEditing);
				IncidentDiagramEvents.Instance.SelectEntity(ge);
				IncidentDiagramEvents.Instance.UpdateView(1);
				if (Config.Inst.UseInPlaceEditing)
					IncidentDiagramEvents.Instance.BeginInPlaceEdit((GraphableEntity)ge, true);
			}
		}

		private void OnFollowingEventClick(object sender, EventArgs e)
		{
			MenuEntry g = (MenuEntry)((ToolStripMenuItem)sender).Tag;
			// The same logic as the preceding handler, but here the source must be a BbmEvent to
			// build an outgoing edge.
			if (g.SourceEvent is BbmEvent && g.TargetEntity != null)
			{
				Entity e2 = EntityEditor2.Instance.AddOutgoingBbmEvent((BbmEvent)g.SourceEvent, g.TargetEntity, g.Controls);
				IncidentDiagramEvents.Instance.SelectEntity(e2);
			}
			else
			{
				Entity ge = EntityEditor2.Instance.AddFollowingEvent(g.SourceEvent, Config.Inst.UseInPlaceEditing);
				IncidentDiagramEvents.Instance.SelectEntity(ge);
				IncidentDiagramEvents.Instance.UpdateView(1);
				if (Config.Inst.UseInPlaceEditing)
					IncidentDiagramEvents.Instance.BeginInPlaceEdit((GraphableEntity)ge, true);
			}
		}
		override public void MoveEntities(List<DiagramItem> items, PointF offset)
		{
			// Dragging is handled here only while IsCollapsed is true.
			if (!IsCollapsed)
				return;
			IncidentDiagramEvents.Instance.EditMode = true;
			View.BeginUpdate();
			ClearShadowSuppressed(items);
			bool useTopologicalLayout = Diagram.UseTopologicalLayout;
			// Shift-dragging moves whole branches, but only without the topological layout. It is
			// turned off again if the selection holds any incident event.
			dragWholeBranches = false;
			if (!useTopologicalLayout
							&& (Control.ModifierKeys & Keys.Shift) == Keys.Shift
							)
				dragWholeBranches = true;
			bool drawingBowTie = false;
			if (dragWholeBranches
				)
			{
				drawingBowTie = ContainsIncidentEvent(items);
				if (drawingBowTie)
					dragWholeBranches = false;
			}
			List<DiagramItem> placedNodes = new List<DiagramItem>();
			List<DiagramItem> leftAttached = new List<DiagramItem>();
			List<DiagramItem> rightAttached = new List<DiagramItem>();
			// First pass: each selected incident event pulls in its tree of diagram items. The
			// trees are merged into placedNodes without duplicates and taken out of the selection.
			foreach (DiagramItem n in items)
			{
				if (placedNodes.Contains(n))
					continue;
				if (n.Entity is BaseIncidentEvent)
				{
					List<DiagramItem> treeNodes = useTopologicalLayout ? GetTopologicalEventTree((BaseIncidentEvent)n.Entity, n,
							new PointF(n.Location.X + offset.X, n.Location.Y + offset.Y))
									: GetEventTree((BaseIncidentEvent)n.Entity, n, offset, drawingBowTie);
					RemoveDuplicates(treeNodes);
					if (!useTopologicalLayout)
						CollectAttachedEdgeNodes(n, items, treeNodes, leftAttached, rightAttached);
					MoveRootToFront(treeNodes, n);
					DeselectTreeNodes(treeNodes, items);
					foreach (DiagramItem n2 in treeNodes)
						if (!placedNodes.Contains(n2))
							placedNodes.Add(n2);
				}
			}

			// Second pass: each remaining edge node, control shape, Tripod or BSCAT item collects
			// the shapes it carries. Control shapes can also add to dummies.
			Dictionary<DiagramItem, List<DiagramItem>> trees = new Dictionary<DiagramItem, List<DiagramItem>>();
			List<DiagramItem> dummies = new List<DiagramItem>();
			foreach (DiagramItem n in items)
			{
				if (placedNodes.Contains(n) || trees.ContainsKey(n))
					continue;
				if (n is BowTieEdgeNode)
				{
					List<DiagramItem> nodes = new List<DiagramItem>();
					AddCarriedShapes(nodes, (BaseIncidentEdge)n.Entity);
					trees.Add(n, nodes);
				}
				else if (n is IncidentShape)
				{
					List<DiagramItem> nodes = new List<DiagramItem>();
					// The dummies collected here follow the drag only vertically.
					AddCarriedShapes(nodes, dummies, items, (IncidentControl)n.Entity);
					trees.Add(n, nodes);
				}
				else if (n is TripodActiveFailureNode)
				{
					List<DiagramItem> nodes = new List<DiagramItem>();
					AddLinkedTripodShapes(nodes, (Tordaza.BowTieXP.Data.Incidents.Tripod.ActiveFailure)n.Entity);
					trees.Add(n, nodes);
				}
				else if (n is TripodPreconditionNode)
				{
					List<DiagramItem> nodes = new List<DiagramItem>();
					AddLinkedTripodShapes(nodes, (Tordaza.BowTieXP.Data.Incidents.Tripod.Precondition)n.Entity);
					trees.Add(n, nodes);
				}
				else if (n is BscatCausationShape || n is TripodLatentFailureNode)
				{
					List<DiagramItem> nodes = new List<DiagramItem>();
					AddActionShapes(nodes, (GraphableEntity)n.Entity);
					trees.Add(n, nodes);
				}
			}
			List<DiagramItem> selcopy = new List<DiagramItem>();

			foreach (DiagramItem n in placedNodes)
			{
				if (items.Contains(n))
					selcopy.Add(n);
			}
			foreach (var kvp in trees)
			{
				foreach (DiagramItem s in kvp.Value)
				{
					if (items.Contains(s))
						selcopy.Add(s);//inefficient but conveys purpose
				}
			}
			// Selected items that already belong to a tree or a carried list are dropped from both
			// the view selection and items. This lets the later loops move each of them as part of
			// its owner.
			foreach (DiagramItem n in selcopy)
			{
				bool ret = View.Selection.Remove(n);
				ret = items.Remove(n);
			}
			// Edge nodes on the edges of the events that remain in items do not move themselves,
			// but their links are rerouted afterward.
			foreach (DiagramItem n in items)
			{
				BaseIncidentEvent bie = n.Entity as BaseIncidentEvent;
				if (bie != null)
				{
					foreach (BaseIncidentEdge bieinc in bie.IncomingEdges)
					{
						DiagramItem node = HitTest(bieinc, bieinc.ParentCollection);
						if (node != null && !leftAttached.Contains(node) && !placedNodes.Contains(node) && !items.Contains(node))
							leftAttached.Add(node);
					}
					foreach (BaseIncidentEdge bieoutg in bie.OutgoingEdges)
					{
						DiagramItem node = HitTest(bieoutg, bieoutg.ParentCollection);
						if (node != null && !rightAttached.Contains(node) && !placedNodes.Contains(node) && !items.Contains(node))
							rightAttached.Add(node);
					}
				}
			}
			movedNodes = new List<DiagramItem>();
			foreach (DiagramItem n in items)
			{
				// Items left in the selection move by the snapped offset np, and the shapes they
				// carry move by the same np.
				PointF np = SnapOffsetAndWritePosition(offset, n, n.Entity);
				if (!movedNodes.Contains(n))
				{
					n.Location = new PointF(n.Location.X + np.X, n.Location.Y + np.Y);
					n.ShadowSuppressed = true;
					movedNodes.Add(n);
				}
				if (n is BowTieEdgeNode)
					RerouteLinks(n, placedNodes);
				if (trees.ContainsKey(n))
				{
					foreach (DiagramItem n2 in trees[n])
					{
						if (!movedNodes.Contains(n2))
						{
							n2.Location = new PointF(n2.Location.X + np.X, n2.Location.Y + np.Y);
							n2.ShadowSuppressed = true;
							movedNodes.Add(n2);
						}
					}
				}
			}
			// Tree nodes move by the raw offset without snapping. For example, an offset of (10,
			// 5) takes a node at (100, 200) to (110, 205).
			foreach (DiagramItem n in placedNodes)
			{
				if (!movedNodes.Contains(n))
				{
					n.Location = new PointF(n.Location.X + offset.X, n.Location.Y + offset.Y);
					n.ShadowSuppressed = true;
					movedNodes.Add(n);
				}
			}
			// Dummies move by Y only, so with an offset of (10, 5) a dummy at (50, 60) ends up at
			// (50, 65).
			foreach (DiagramItem n in dummies)
			{
				if (!movedNodes.Contains(n))
				{
					n.Location = new PointF(n.Location.X, n.Location.Y + offset.Y);
					n.ShadowSuppressed = true;
					movedNodes.Add(n);
				}
			}

			// Links are rerouted only after every node has its final position, so each route ends
			// at the moved shapes.
			foreach (DiagramItem n in placedNodes)
			{
				if (n is BowTieEdgeNode)
					RerouteLinks(n, placedNodes);
			}
			foreach (DiagramItem n in leftAttached)
				RerouteLinks(n, placedNodes);
			foreach (DiagramItem n in rightAttached)
				RerouteLinks(n, placedNodes);

			// movedNodes is set for the duration of one drag only.
			movedNodes = null;

			View.EndUpdate();
		}

		/// <summary>
		/// Returns true as soon as any item's entity is an incident event, and false for an empty
		/// list.
		/// </summary>
		private bool ContainsIncidentEvent(List<DiagramItem> items)
		{
			foreach (DiagramItem n in items)
			{
				if (n.Entity is BaseIncidentEvent)
					return true;
			}
			return false;
		}
	}
}
