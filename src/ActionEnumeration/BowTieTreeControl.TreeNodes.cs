/*
 * Builds and maintains a tree of bow-tie entities in a column list view: bow-tie groups under the
 * anchor item, then hazards, threats and consequences, controls and escalation factors, plus
 * operational risk factors under a drop-target item. RebuildTree asks the matrix which elements
 * are involved and adds one hazard branch per involved hazard; each branch walks down to controls,
 * and escalation factors recurse back into controls. Node creation goes through GetOrCreateNode,
 * which keys items by entity in the shared entityItems dictionary, so repeated builds reuse and
 * re-parent existing items instead of duplicating them. The removal helpers take items out of both
 * the tree and entityItems, and removing a column strips the matching sub-item from every item,
 * recursively.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;
using Tordaza.BowTieXP.Data.UI;

namespace ActionEnumeration
{
	/// <summary>
	/// Dockable Window that shows a list of Hazards, threats and consequences.
	/// </summary>
	public sealed partial class BowTieTreeControl : System.Windows.Forms.UserControl, IBowTieDockableControl, IEntitySelector
	{
		/// <summary>
		/// Refills the shared threats, consequences, hazards and involvedHazards lists from the
		/// matrix, then adds a branch per involved hazard. A hazard also in hazards gets all its
		/// threats and consequences; any other hazard shows only those found in threats and
		/// consequences.
		/// </summary>
		private void RebuildTree()
		{
			// The lists are emptied before being handed to the matrix so entries from a previous
			// rebuild cannot remain.
			threats.Clear();
			consequences.Clear();
			involvedHazards.Clear();
			hazards.Clear();
			matrix.GetMatrixInvolvedBowTieElements(threats, 
				consequences, 
				hazards, 
				involvedHazards);
			foreach (Hazard haz in involvedHazards)
			{
				if (hazards.Contains(haz))
					AddHazardBranch(haz, null, null);
				else
					AddHazardBranch(haz, threats, consequences);
			}
		}
		/// <summary>
		/// A null threats or consequences list means no filtering: every child of that kind is
		/// added. Siblings are sorted after all children are added, and the group's items are
		/// sorted too because the hazard may have just joined them.
		/// </summary>
		private void AddHazardBranch(Hazard hazard, EntityList<Threat> threats, EntityList<Consequence> consequences)
		{
			ClvItem itemHazard;
			ClvItem itemBowTieGroup;

			// The cast throws if the hazard's parent is not a BowTieGroup.
			BowTieGroup bowtieGroup = (BowTieGroup)hazard.Parent;
			itemBowTieGroup = AddGroupNode(bowtieGroup);
			itemHazard = GetOrCreateNode(itemBowTieGroup, hazard);
			ApplyEntityStyle(itemHazard);
			foreach (Threat threat in hazard.Threats)
			{
				if (threats == null)
				{
					AddThreatNode(itemHazard, threat, hazard);

				}
				else if (threats.Contains(threat))
				{
					AddThreatNode(itemHazard, threat, hazard);
				}
			}
			foreach (Consequence consequence in hazard.Consequences)
			{
				if (consequences == null)
				{
					AddConsequenceNode(itemHazard, consequence, hazard);
				}
				else if (consequences.Contains(consequence))
				{
					AddConsequenceNode(itemHazard, consequence, hazard);
				}
			}
			SortItems(itemHazard.Items);
			SortItems(itemBowTieGroup.Items);
		}
		private ClvItem AddGroupNode(BowTieGroup bowtieGroup)
		{
			// Group nodes always hang under anchorItem; the caption colour is set after
			// ApplyEntityStyle so this colour is the one left on the item.
			ClvItem itemBowTieGroup = GetOrCreateNode(anchorItem, bowtieGroup);
			ApplyEntityStyle(itemBowTieGroup);
			itemBowTieGroup.SubItems[0].ForeColor = SystemColors.ActiveCaption;

			return itemBowTieGroup;
		}
		private ClvItem AddConsequenceNode(ClvItem itemHazard, Consequence consequence, Hazard hazard)
		{
			ClvItem itemConsequence;
			itemConsequence = GetOrCreateNode(itemHazard, consequence);
			ApplyEntityStyle(itemConsequence);
			foreach (BowTieControl rc in consequence.BowTieControls)
			{
				ClvItem itemDetailedRiskControl = AddControlNode(itemConsequence, rc, hazard);
			}

			SortItems(itemConsequence.Items);

			return itemConsequence;
		}

		private ClvItem AddThreatNode(ClvItem itemHazard, Threat threat, Hazard hazard)
		{
			ClvItem itemThreat;
			itemThreat = GetOrCreateNode(itemHazard, threat);
			ApplyEntityStyle(itemThreat);
			foreach (BowTieControl cc in threat.BowTieControls)
			{
				AddControlNode(itemThreat, cc, hazard);
			}
			SortItems(itemThreat.Items);
			return itemThreat;
		}
		/// <summary>
		/// For a known entity the existing item is moved when its parent differs: to the top level
		/// when parentItem is null, otherwise under parentItem. A new item is registered in
		/// entityItems before being attached. Sub-items and caption are refreshed in both cases, so
		/// calling this again updates text.
		/// </summary>
		private ClvItem GetOrCreateNode(ClvItem parentItem, Entity entity)
		{
			ClvItem item;
			if (entityItems.ContainsKey(entity))
			{
				item = entityItems[entity];
				if (parentItem == null && item.ParentItem.Items != columnListView.Items)
				{
					bool b = item.ParentItem.Items.Remove(item);
					columnListView.Items.Add(item);
				}
				else if (parentItem != item.ParentItem)
				{
					item.ParentItem.Items.Remove(item);
					parentItem.Items.Add(item);
				}
			}
			else
			{
				item = new ClvItem("");
				item.Tag = entity;
				item.ImageIndex = (int)entity.TreeViewImageIndex;
				item.Expanded = true;
				entityItems.Add(entity, item);
				if (parentItem != null)
					parentItem.Items.Add(item);
				else
					columnListView.Items.Add(item);
			}

			EnsureSubItems(item);
			SetNodeText(item, entity);

			return item;
		}
		private void SetNodeText(ClvItem item, Entity entity)
		{
			// Caption is the abbreviated type description, a space, then the entity text; an
			// abbreviation "T" and text "Leak" give "T Leak".
			item.Text = string.Format("{0} {1}", entity.OwningBowTieCaseFile.GetAbbreviatedTypeDescription(entity), entity.Text);
		}

		/// <summary>
		/// The hazard is passed down unchanged, so every nested control row, however deep the
		/// escalation chain, is filled for the branch's hazard. Escalation factors add their own
		/// controls, so depth follows the data.
		/// </summary>
		private ClvItem AddControlNode(ClvItem parentItem, BowTieControl cc, Hazard hazard)
		{
			ClvItem item = GetOrCreateNode(parentItem, cc);
			item.SubItems[0].ForeColor = SystemColors.ControlText;
			InitializeSubItems(item);
			PopulateHazardRow(item, hazard);
			foreach (EscalationFactor detailedRiskEventActor in cc.EscalationFactors)
			{
				AddEscalationFactorNode(item, detailedRiskEventActor, hazard);
			}
			SortItems(item.Items);
			return item;
		}
		private ClvItem AddEscalationFactorNode(ClvItem parentItem, EscalationFactor ea, Hazard hazard)
		{
			ClvItem item;
			item = GetOrCreateNode(parentItem, ea);
			ApplyEntityStyle(item);

			foreach (BowTieControl cc in ea.BowTieControls)
			{
				AddControlNode(item, cc, hazard);
			}
			return item;

		}
		/// <summary>
		/// When the case file has no operational risk factors the drop-target item is detached from
		/// hoverItem; otherwise it is attached and each selected factor is placed at the end of its
		/// ancestor path.
		/// </summary>
		private void RefreshOperationalRiskFactors()
		{
			ClvItem riskFactorItem;
			OperationalRiskFactor orf;
			if (matrix.OwningBowTieCaseFile.OperationalRiskFactorContainer.OperationalRiskFactors.Count == 0)
			{
				if (hoverItem.Items.Contains(dropTargetItem))
				{
					hoverItem.Items.Remove(dropTargetItem);
				}
			}
			else
			{
				if (!hoverItem.Items.Contains(dropTargetItem))
				{
					hoverItem.Items.Add(dropTargetItem);
				}
				OperationalRiskFactor[] riskfactors = operationalRiskFactors.ToArray();
				// Reorders the selection into container-tree order, so parents come before
				// children.
				riskfactors = GetRiskFactorClosure(riskfactors);
				for (int i = 0; i < riskfactors.Length; i++)
				{
					OperationalRiskFactor[] pathToRisk = SoobMatrix.GetOperationalRiskFactorPathToORFContainer(riskfactors[i]);
					ClvItem parentItem = dropTargetItem;
					for (int j = 0; j < pathToRisk.Length; j++)
					{
						orf = pathToRisk[j];
						// Every entry but the last on the path is an ancestor that becomes the
						// next parent; for a path [A, B, C], A goes under dropTargetItem, B under
						// A and C is the leaf under B.
						if (orf != pathToRisk[pathToRisk.Length - 1])
						{
							if (!entityItems.ContainsKey(orf))
							{
								parentItem = AddEntityItem(parentItem, orf);
							}
							else
							{
								parentItem = entityItems[orf];
								parentItem.SubItems[0].ForeColor = SystemColors.ControlText;
							}
							SetItemCaption(parentItem, orf);
							ApplyEntityStyle(parentItem);
							InitializeSubItems(parentItem, false);
							continue;
						}
						if (!entityItems.ContainsKey(orf))
						{
							// The leaf is created here directly rather than through
							// GetOrCreateNode or AddEntityItem.
							riskFactorItem = new ClvItem("");
							riskFactorItem.ImageIndex = (int)orf.TreeViewImageIndex;
							riskFactorItem.Tag = orf;
							parentItem.Items.Add(riskFactorItem);
							entityItems.Add(orf, riskFactorItem);
						}
						else
						{
							riskFactorItem = entityItems[orf];
						}
						InitializeSubItems(riskFactorItem);
						// A fresh default item supplies the default font and back colour, undoing
						// any styling an earlier pass left on the leaf.
						ClvItem tmpItemNONE = new ClvItem();
						riskFactorItem.Font = tmpItemNONE.Font;
						riskFactorItem.SubItems[0].BackColor = tmpItemNONE.BackColor;
						riskFactorItem.Text = orf.GetAbbreviatedTypeDescription() + ": " + orf.Text;
						riskFactorItem.SubItems[0].ForeColor = SystemColors.ControlText;
						PopulateOperationRiskRow(riskFactorItem);

					}
				}
			}

		}
		/// <summary>
		/// Keeps only the given factors, ordered by a depth-first pre-order walk of the container
		/// tree; factors not reached from the container are dropped. Empty input returns an empty
		/// array without walking.
		/// </summary>
		private OperationalRiskFactor[] GetRiskFactorClosure(OperationalRiskFactor[] riskfactors)
		{
			ArrayList arr = new ArrayList();
			if (riskfactors.Length == 0)
				return new OperationalRiskFactor[0];
			foreach (OperationalRiskFactor orf in matrix.OwningBowTieCaseFile.OperationalRiskFactorContainer.OperationalRiskFactors)
			{
				CollectRiskFactorTree(riskfactors, arr, orf);
			}
			return ((OperationalRiskFactor[])arr.ToArray(typeof(OperationalRiskFactor)));
		}
		private void CollectRiskFactorTree(OperationalRiskFactor[] riskfactors, ArrayList arr, OperationalRiskFactor orf)
		{
			// The node is added before its children are visited, which gives the pre-order.
			if (Array.IndexOf(riskfactors, orf) >= 0)
			{
				arr.Add(orf);
			}
			foreach (OperationalRiskFactor orf2 in orf.OperationalRiskFactors)
			{
				CollectRiskFactorTree(riskfactors, arr, orf2);
			}
		}
		/// <summary>
		/// Returns quietly for unknown entities or null entries. Children are collected first and
		/// removed afterwards because removing during the foreach would change the collection being
		/// enumerated.
		/// </summary>
		private void RemoveEntityNode(Entity entity)
		{
			if (!entityItems.ContainsKey(entity))
				return;
			ClvItem itemEntity = entityItems[entity];
			if (itemEntity == null)
				return;
			ArrayList itemsInReverse = new ArrayList();
			foreach (ClvItem item in itemEntity.Items)
			{
				RemoveChildNodes(item);
				itemsInReverse.Add(item);
			}
			foreach (ClvItem itemToRem in itemsInReverse)
			{
				itemEntity.Items.Remove(itemToRem);
			}
			entityItems.Remove(entity);
			if (itemEntity.ParentItem != null)
				itemEntity.ParentItem.Items.Remove(itemEntity);

		}
		/// <summary>
		/// Clears descendants bottom-up and unregisters each from entityItems, using the same
		/// collect-then-remove pattern.
		/// </summary>
		private void RemoveChildNodes(ClvItem item)
		{
			ArrayList itemsInReverse = new ArrayList();
			foreach (ClvItem itemChild in item.Items)
			{
				RemoveChildNodes(itemChild);
				itemsInReverse.Add(itemChild);
			}
			foreach (ClvItem itemToRem in itemsInReverse)
			{
				bool b = item.Items.Remove(itemToRem);
			}
			Entity entity = item.Tag as Entity;
			entityItems.Remove(entity);
		}
		/// <summary>
		/// Removes columns for child operations before the operation's own and returns the count;
		/// an operation with a column and two children with one each returns 3. The index is looked
		/// up fresh each time because removing a column shifts later indices.
		/// </summary>
		private int RemoveOperationColumnsRecursive(Operation op)
		{
			int removals = 0;
			foreach (Operation opChild in op.Operations)
			{
				removals += RemoveOperationColumnsRecursive(opChild);
			}
			int indexOfRem = FindColumnIndex(op);
			if (indexOfRem >= 0)
			{
				RemoveColumn(indexOfRem);
				removals++;
			}
			return removals;
		}
		private void RemoveOperationNode(Operation op)
		{
			RemoveEntityNode(op);
		}
		/// <summary>
		/// Negative indices are ignored and column 0 is refused with an exception. The same index
		/// is then stripped from the sub-items of every item.
		/// </summary>
		private void RemoveColumn(int index)
		{
			if (index < 0)
				return;
			if (index == 0)
			{
				throw new ApplicationException(StringTable.GetResourceString(184434));
			}
			bool b = columnListView.Columns.Remove(columnListView.Columns[index]);
			foreach (ClvItem item in columnListView.Items)
			{
				RemoveColumnFromItem(index, item);
			}
		}
		private void RemoveColumnFromItem(int index, ClvItem item)
		{
			// Items with fewer sub-items are left unchanged, but their children are still visited.
			if (item.SubItems.Count >= index + 1)
			{
				ClvSubItem subItem = item.SubItems[index];
				subItem.ItemControl = null;
				bool b = item.SubItems.Remove(subItem);
			}
			foreach (ClvItem child in item.Items)
			{
				RemoveColumnFromItem(index, child);
			}

		}
		/// <summary>
		/// Deletes childless BowTieGroup items anywhere under hoverItem, except the drag, anchor
		/// and drop-target items at the top level. The type check is an exact match, so subclasses
		/// of BowTieGroup are kept. Removal waits until after the loop.
		/// </summary>
		private void PruneEmptyNodes()
		{
			Type[] hazardBtgsType = new Type[] { typeof(BowTieGroup) };
			ArrayList tmpitems = new ArrayList();
			foreach (ClvItem item in hoverItem.Items)
			{
				if (item != dragItem && item != anchorItem && item != dropTargetItem)
				{
					if (item.Items.Count == 0 && item.Tag != null)
					{
						if (Array.IndexOf(hazardBtgsType, item.Tag.GetType()) >= 0)
						{
							tmpitems.Add(item);
						}
					}
					else
					{
						PruneChildren(hazardBtgsType, item);
					}
				}
			}
			foreach (ClvItem item_loopVariable in tmpitems)
			{
				ClvItem item = item_loopVariable;
				bool b = entityItems.Remove((Entity)item.Tag);
				hoverItem.Items.Remove(item);
			}
		}
		private void PruneChildren(Type[] hazardBtgsType, ClvItem parent)
		{
			ArrayList tmpitems = new ArrayList();
			foreach (ClvItem item in parent.Items)
			{
				if (item.Items.Count == 0 && item.Tag != null)
				{
					if (Array.IndexOf(hazardBtgsType, item.Tag.GetType()) >= 0)
					{
						tmpitems.Add(item);
					}
				}
				else
				{
					PruneChildren(hazardBtgsType, item);
				}
			}
			foreach (ClvItem item_loopVariable in tmpitems)
			{
				ClvItem item = item_loopVariable;
				entityItems.Remove((Entity)item.Tag);
				bool b = parent.Items.Remove(item);
			}
		}
		/// <summary>
		/// Queries the matrix into local lists so the shared lists stay unchanged, then removes
		/// nodes for hazards in hazards that are missing from the third list returned.
		/// </summary>
		private void RemoveUninvolvedHazards()
		{
			EntityList<Threat> m_inc_threats = new EntityList<Threat>();
			EntityList<Consequence> m_inc_consequences = new EntityList<Consequence>();
			EntityList<Hazard> m_inc_hazMatrx = new EntityList<Hazard>();
			EntityList<Hazard> m_inc_PHParea = new EntityList<Hazard>();
			matrix.GetMatrixInvolvedBowTieElements(m_inc_threats, 
				m_inc_consequences, 
				m_inc_PHParea, 
				m_inc_hazMatrx);
			foreach (Hazard haz in hazards)
			{
				if (!m_inc_PHParea.Contains(haz))
				{
					RemoveEntityNode(haz);
				}
			}
		}
		/// <summary>
		/// Only acts on threats or consequences in the current filter lists; the parent hazard node
		/// is removed as well once it has no children left.
		/// </summary>
		private void RemoveEntityAndEmptyParent(Entity entity)
		{
			Consequence cons = entity as Consequence;
			Threat threat = entity as Threat;
			if ((cons != null && consequences.Contains(cons)) || (threat != null && threats.Contains(threat)))
			{
				RemoveEntityNode(entity);
				Hazard hazard = (Hazard)entity.Parent;
				if (entityItems.ContainsKey(hazard))
				{
					ClvItem itemHazard = entityItems[hazard];
					if (itemHazard.Items.Count == 0)
						RemoveEntityNode(hazard);
				}
			}
		}
		/// <summary>
		/// Clears the hosted control and text and applies the given back colour.
		/// </summary>
		private void ResetSubItem(ClvSubItem cs, Color backColor)
		{
			cs.ItemControl = null;
			cs.Text = "";
			cs.BackColor = backColor;
		}

	}
}
