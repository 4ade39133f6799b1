/*
 * Builds, caches and positions the nodes and links of a bow-tie diagram. CreateNode(x, y, cell)
 * reads a grid cell, records flat-layout coordinates, and hands off to the second CreateNode. That
 * overload reuses a cached node when one exists, or builds one by element kind and caches it.
 * Either way it refreshes the node and attaches it to the document. PlaceNode gives a
 * non-expandable item the start location of its nearest expandable ancestor before animating it,
 * and CreateLink adds a styled link to the document and to layoutRecords. RegisterNode keeps the
 * cache for entity pairs, keyed first by currentHazard, then by the right entity, then by the left
 * one.
 */
using System;
using System.Collections.Generic;
using Tordaza.BowTieXP.Data;
using Northwoods.Go;
using System.Drawing;

namespace ActionEnumeration
{
    internal sealed partial class ActionCollector : BowTieGraphBase, ICollapsibleDiagramView
    {
        /// <summary>
        /// Registers a node for the current hazard, keyed by its right and left entities.
        /// Hazard -> Right -> Left -> Node
        /// </summary>
        private void RegisterNode(Entity left, Entity right, DiagramItem node)
        {
            // The outer key is whatever currentHazard holds at call time, so currentHazard must be
            // set to the hazard being drawn before nodes are registered.
            Hazard hazard = currentHazard;
            // Both entities are required; a missing one ends in the ApplicationException below.
            if (left != null && right != null)
            {
                Dictionary<Entity, Dictionary<Entity, DiagramItem>> hazardCache;
                if (connectionEntries.ContainsKey(hazard))
                {
                    hazardCache = connectionEntries[hazard];
                }
                else
                {
                    hazardCache = new Dictionary<Entity, Dictionary<Entity, DiagramItem>>();
                    connectionEntries.Add(hazard, hazardCache);
                }
                Dictionary<Entity, DiagramItem> leftCache;
                if (hazardCache.ContainsKey(right))
                {
                    leftCache = hazardCache[right];
                }
                else
                {
                    leftCache = new Dictionary<Entity, DiagramItem>();
                    hazardCache.Add(right, leftCache);
                }
                // A second registration for the same hazard, right and left entity replaces the
                // first, so the last node registered for a pair wins.
                if (leftCache.ContainsKey(left))
                {
                    leftCache[left] = node;
                }
                else
                {
                    leftCache.Add(left, node);
                }
            }
            else
            {
                throw new ApplicationException();
            }
        }

        #region Private Methods

        private void AddLink(StyledLink link)
        {
            layoutRecords.Add(link);
        }

        private DiagramItem CreateNode(int x, int y, DiagramGrid.GridCell cell)
        {
            GraphableEntity entity = cell.Entity;
            IBowTieList parentList = cell.ParentList;
            DiagramGrid.ElementKind kind = cell.Kind;
            Entity connectedEntity = cell.ConnectedEntity;
            object content = cell.Content;
            List<Entity> entities = cell.Entities;
            bool isExpanded = cell.IsExpanded;
            // Cells of kind None are rejected; the message includes the entity's type name, or
            // nothing when the entity is null.
            if (kind == DiagramGrid.ElementKind.None)
                throw new NullReferenceException(StringTable.GetResourceString(252125) + entity?.GetType().ToString() + StringTable.GetResourceString(6157));
            // In flat layout every kind except barrier groups and the causation and failure kinds
            // must carry an entity, whose grid position is stored as its topological X and Y; for
            // example, the cell at column 3, row 5 sets X = 3 and Y = 5.
            if (isFlatLayout
                && kind != DiagramGrid.ElementKind.BarrierGroup
                && kind != DiagramGrid.ElementKind.BscatCausation
                && kind != DiagramGrid.ElementKind.BfaCausation
                && kind != DiagramGrid.ElementKind.TripodCausation
                && kind != DiagramGrid.ElementKind.ActiveFailure
                && kind != DiagramGrid.ElementKind.Precondition
                && kind != DiagramGrid.ElementKind.LatentFailure)
            {
                if (entity == null)
                    throw new NullReferenceException(StringTable.GetResourceString(252244) + kind.ToString());
                entity.BowTieTopologicalX = x;
                entity.BowTieTopologicalY = y;
            }
            DiagramItem node = CreateNode(entity, connectedEntity, content, entities, isExpanded, parentList, kind);
            // The node is written back into the cell so later steps can reach it through the grid.
            cell.Item = node;
            return node;
        }

        private DiagramItem CreateNode(GraphableEntity entity, Entity connectedEntity, object content, List<Entity> entities, bool isExpanded, IBowTieList parentList, DiagramGrid.ElementKind kind)
        {
            DiagramItem node;
            // The lookup depends on which values are set. With an entity alone, it searches by
            // entity and list. With an entity and a connected entity, it searches by the pair.
            // With neither, it searches by the first item of entities, which must then be
            // non-empty. A connected entity without an entity is rejected.
            if (entity != null && connectedEntity == null)
                node = HitTest((Entity)entity, parentList);
            else if (entity != null && connectedEntity != null)
                node = FindEntry((Entity)entity, connectedEntity);
            else if (entity == null && connectedEntity == null)
                node = HitTest(entities[0], parentList);
            else
                throw new ApplicationException();

            // A new node is built only when no cached one was found; the element kind alone
            // chooses the node class.
            if (node == null)
            {
                switch (kind)
                {
                    case DiagramGrid.ElementKind.Hazard:
                        node = new HazardNode3(entity, parentList, this);
                        break;
                    case DiagramGrid.ElementKind.Threat:
                        node = new ThreatIncidentBadge(entity, parentList, this);
                        break;
                    case DiagramGrid.ElementKind.Consequence:
                        node = new ConsequenceElement(entity, parentList, this);
                        break;
                    case DiagramGrid.ElementKind.BowTieControl:
                        node = new StretchableNode(entity, content, parentList, this);
                        break;
                    case DiagramGrid.ElementKind.EscalationFactor:
                        node = new EscalationFactorNode2(entity, parentList, this);
                        break;
                    case DiagramGrid.ElementKind.Action:
                        node = new ActionShape(entity, parentList, this);
                        break;
                    case DiagramGrid.ElementKind.Activity:
                        node = new HandleShape(entity, parentList, this);
                        break;
                    case DiagramGrid.ElementKind.BarrierGroup:
                        node = new BarrierGroupShape(content, entities, parentList, this);
                        break;
                    case DiagramGrid.ElementKind.ActiveFailure:
                        node = new BarrierNode(entity, parentList, this);
                        break;
                    case DiagramGrid.ElementKind.Precondition:
                        node = new PreconditionNode(entity, parentList, this);
                        break;
                    case DiagramGrid.ElementKind.LatentFailure:
                        node = new LatentFailureNode(entity, parentList, this);
                        break;
                    case DiagramGrid.ElementKind.BscatCausation:
                        node = new BscatExtraInfoNode(entity, parentList, this);
                        break;
                    case DiagramGrid.ElementKind.BfaCausation:
                        node = new CauseTreeNode(entity, parentList, this);
                        break;
                    case DiagramGrid.ElementKind.TripodCausation:
                        node = new TripodLatentFailureLabel(entity, parentList, this);
                        break;
                    case DiagramGrid.ElementKind.VirtualTopEventFromThreat:
                        node = new HazardShape(entity, parentList, this);
                        break;
                    case DiagramGrid.ElementKind.VirtualTopEventFromConsequence:
                        node = new HazardEndShape(entity, parentList, this);
                        break;
                    case DiagramGrid.ElementKind.VirtualThreat:
                        node = new ConsequenceNode2(entity, parentList, this);
                        break;
                    case DiagramGrid.ElementKind.VirtualConsequence:
                        node = new BasicNodeShape(entity, parentList, this);
                        break;
                    case DiagramGrid.ElementKind.VirtualAction:
                        node = new GreenPaintStyle(entity, parentList, this);
                        break;
                    default:
                        throw new ApplicationException(StringTable.GetResourceString(252315));
                }

                // The node is stored under the same key shape used for the lookup above, so a
                // later call with the same values reuses it. For a pair, entity becomes the left
                // key and connectedEntity the right.
                if (entity != null && connectedEntity == null)
                    StoreEntry((Entity)entity, parentList, node);
                else if (entity != null && connectedEntity != null)
                    RegisterNode((Entity)entity, connectedEntity, node);
                else if (entity == null && connectedEntity == null)
                    StoreEntry(content, entities, parentList, node);
            }

            // Entities and control content are applied to reused nodes as well as new ones, so a
            // cached node reflects the current cell.
            if (node is BarrierGroupShape groupShape)
                groupShape.SetEntities(entities);
            if (node is StretchableNode controlNode)
                controlNode.SetControlContent(content, isExpanded);
            // Refreshing and attaching to the document happen on every call, including when the
            // node came from the cache.
            node.RefreshAll();
            node.AttachToDocument(document);
            return node;
        }

        private void PlaceNode(DiagramItem item, PointF location)
        {
            // Only an item with an entity can turn grouping on; for an item without one, grouping
            // is treated as off.
            bool groupBarriers = false;
            if (item.Entity != null)
            {
                DiagramDisplayOptions.VisualBarrierGroupingMode grouping = item.Entity.OwningBowTieCaseFile.DisplayOptions.VisualBarrierGrouping;
                groupBarriers = grouping != DiagramDisplayOptions.VisualBarrierGroupingMode.Off;
            }
            // Expandable items keep their current location and animate from there; only other
            // items get a start position first.
            if (!item.IsExpandable)
            {
                IBowTieList list = item.BowTieList;
                DiagramItem target;
                // Causation and failure nodes start from the node of their own entity, so
                // item.Entity must be set here. The virtual top-event, threat and consequence
                // nodes start from the current hazard's node. When grouping is on, controls start
                // from their control entry. All other items start from the owner of their list.
                if (item is BscatExtraInfoNode || item is CauseTreeNode || item is TripodLatentFailureLabel
                    || item is LatentFailureNode || item is BarrierNode || item is PreconditionNode)
                {
                    target = HitTest(item.Entity, item.Entity.ParentCollection);
                }
                else if (item is ConsequenceNode2 || item is BasicNodeShape || item is HazardShape || item is HazardEndShape)
                {
                    target = HitTest(currentHazard, currentHazard.ParentCollection);
                }
                else if (item is StretchableNode && groupBarriers)
                {
                    target = FindControlEntry(list, (BowTieControl)item.Entity);
                }
                else
                {
                    target = HitTest(list.Owner, list.Owner.ParentCollection);
                }

                // The search walks up through list owners until it reaches an expandable node. For
                // example, if the first target is non-expandable and its list's owner is
                // expandable, the item starts at that owner's location.
                while (target != null && !target.IsExpandable)
                {
                    target = HitTest(target.BowTieList.Owner, target.BowTieList.Owner.ParentCollection);
                }

                // If no expandable ancestor is found, the item starts at the origin.
                if (target != null)
                    item.Location = target.Location;
                else
                    item.Location = new PointF(0f, 0f);
            }
            // The move is animated from the start location chosen above to the final location.
            TertiaryAnimationManager.Instance.AnimateMove(item, location);
        }

        private StyledLink CreateLink(GoPort fromPort, GoPort toPort)
        {
            StyledLink link = new StyledLink(false);
            // Every link uses the shared link colour, with a width taken from lineThickness.
            link.Pen = new Pen(StyledLink.LinkColor, (float)lineThickness);
            link.FromPort = fromPort;
            link.ToPort = toPort;
            link.AddToLayer(document);
            // The link is also recorded in layoutRecords, besides being added to the document
            // layer.
            AddLink(link);
            return link;
        }

        #endregion Private Methods
    }
}
