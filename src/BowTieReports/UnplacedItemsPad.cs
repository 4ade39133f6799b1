/*
 * Marks the status of each item in the unplaced-items tree by checking whether its entity type can
 * be clipped into the case file, whether it fits under its parent's allowed child collection
 * types, and whether its incident analysis methodology fits the rest of its branch.
 * ValidateItemStatus walks down the tree recursively and passes each level's allowed child types,
 * read from the case file, into the next call. The methodology checks map an entity type to a
 * methodology through feature flags, climb the parent chain to find the diagram's methodology, and
 * scan the topmost typed ancestor's subtree for mixed methodologies. Small helpers pad list rows
 * to the column count, read and write the three text columns, size the first column and set the
 * selection.
 */
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.Incidents.Bfa;
using Tordaza.BowTieXP.Data.Incidents.Bscat;
using Tordaza.BowTieXP.Data.Incidents.Tripod;
using Tordaza.BowTieXP.Data.UI;
using Tordaza.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using MethodologyTypes = Tordaza.BowTieXP.Data.Incidents.IncidentDiagram.MethodologyTypes;

namespace ActionEnumeration
{
    public sealed partial class UnplacedItemsPad : System.Windows.Forms.UserControl, IBowTieDockableControl
    {
        /// <summary>
        /// Returns true on every early exit, including items with no tag or clip entity, a null
        /// CaseFile, or a status that was already not Valid. It returns false only when the item
        /// stays Valid and every child returns false. The recursive call treats any true from a
        /// child as an invalid descendant. At the root both type arrays are null, so the
        /// parent-type check below is skipped.
        /// </summary>
        private bool ValidateItemStatus(ClvItem clvItemRoot, Type[] pCollectionChildClipTypes = null, Type[] pCollectionLinkedChildClipTypes = null)
        {
            ItemTag rootInfo = clvItemRoot.Tag as ItemTag;
            if (rootInfo == null)
                return true;
            if (rootInfo.ClipEntity == null)
                return true;

            Type entityType = rootInfo.ClipEntity.EntityType;
            if (entityType == null)
            {
                // An entity with no resolvable type cannot be placed anywhere, so it is marked at
                // its own level.
                rootInfo.Status = ItemStatus.InvalidLevel;
                return true;
            }

            if (CaseFile == null)
                return true;

            // The type must be clippable into the current case file before any parent or child
            // rules are looked at.
            if (!CanClip(entityType, CaseFile))
            {
                rootInfo.Status = ItemStatus.InvalidLevel;
                return true;
            }

            // A status set earlier is kept as it is, and the item's children are not visited in
            // that case.
            if (rootInfo.Status != ItemStatus.Valid)
                return true;

            // Inside the recursion the item's type must be one the parent accepts, either as a
            // plain child or as a linked child. For example, if the parent allows [A] as a plain
            // child and [B] as a linked one, a child of type C becomes InvalidLevel.
            if (pCollectionChildClipTypes != null || pCollectionLinkedChildClipTypes != null)
            {
                var allowedEntityTypes = new List<Type>();
                if (pCollectionChildClipTypes != null)
                    allowedEntityTypes.AddRange(pCollectionChildClipTypes);
                if (pCollectionLinkedChildClipTypes != null)
                    allowedEntityTypes.AddRange(pCollectionLinkedChildClipTypes);

                if (!allowedEntityTypes.Contains(entityType))
                {
                    rootInfo.Status = ItemStatus.InvalidLevel;
                    return true;
                }
            }

            // An item of a linked child type may not have children of its own. Each tagged child
            // is marked InvalidLevel and none of them is validated further.
            if (pCollectionLinkedChildClipTypes != null && pCollectionLinkedChildClipTypes.Contains(entityType))
            {
                if (clvItemRoot.Items.Count > 0)
                {
                    foreach (var childClvItem in clvItemRoot.Items)
                    {
                        var childInfo = childClvItem.Tag as ItemTag;
                        if (childInfo != null)
                            childInfo.Status = ItemStatus.InvalidLevel;
                    }
                    // The status is still Valid here because of the check above, so a linked item
                    // with children always ends up UnsupportedOnLink.
                    if (rootInfo.Status == ItemStatus.Valid)
                        rootInfo.Status = ItemStatus.UnsupportedOnLink;
                    return true;
                }
            }

            // These two arrays become the allowed types that each child is checked against in the
            // recursive call.
            var nonLinkedChildTypes = CaseFile.GetNonLinkedChildCollectionInfosForType(entityType)
                .Select(x => x.CollectionItemType)
                .ToArray();

            var linkedChildTypes = CaseFile.GetLinkedChildCollectionInfosForType(entityType)
                .Select(x => x.CollectionItemType)
                .ToArray();

            // The first child that returns true stops the loop, so later siblings keep whatever
            // status they had before.
            foreach (var childClvItem in clvItemRoot.Items)
            {
                var childMarker = ValidateItemStatus(childClvItem, nonLinkedChildTypes, linkedChildTypes);
                if (childMarker)
                {
                    // Up to this point the status is still Valid, so the parent gets
                    // InvalidDescendants and InvalidLevel is never overwritten here.
                    if (rootInfo.Status != ItemStatus.InvalidLevel)
                        rootInfo.Status = ItemStatus.InvalidDescendants;
                    return true;
                }
            }
            return false;
        }

        private void EnsureSubItemCount(ClvItem clipitem)
        {
            // Adds empty sub-items until the row has one per column, so SetItemTexts and
            // GetItemTexts can index columns 1 to 3 without going out of range. This relies on the
            // list having at least four columns.
            while (clipitem.SubItems.Count < itemList.Columns.Count)
            {
                clipitem.SubItems.Add(new ClvSubItem(""));
            }
        }

        /// <summary>
        /// Used to set the current value of Probability, Name and SuccessRate, so they are in sync with they entity.
        /// </summary>
        private void SetItemTexts(ClvItem clipitem, string pName, string pProbability, string pSuccessRate)
        {
            // Column 1 holds probability, column 2 success rate and column 3 the name. A null
            // argument leaves that cell's text unchanged, but Multiline is still set.
            clipitem.SubItems[1].Multiline = true;
            if (pProbability != null)
                clipitem.SubItems[1].Text = pProbability;


            clipitem.SubItems[2].Multiline = true;
            if (pSuccessRate != null)
                clipitem.SubItems[2].Text = pSuccessRate;


            if (pName != null)
                clipitem.SubItems[3].Text = pName;
        }
        private void GetItemTexts(ClvItem clipitem, out string name, out string probability, out string successRate)
        {
            name = "";
            probability = "";
            successRate = "";
            // A null item or a group item gives three empty strings instead of reading its cells.
            if (clipitem != null && !IsGroupItem(clipitem))
            {
                probability = clipitem.SubItems[1].Text;
                successRate = clipitem.SubItems[2].Text;

                name = clipitem.SubItems[3].Text;
            }
        }

        private void AutoSizeFirstColumn()
        {
            //There are bug in ClvListView.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
            //When calling this the the column is wrong sized at start, and when a child node is expanded the columne size is reduced.
            //So instead of this the column is sized with AutoSizeWidth.
            itemList.Columns[0].AutoSizeWidth(true);
            // Adds a fixed margin, given as 30 at 96 DPI, on top of the width that AutoSizeWidth
            // fitted.
            itemList.Columns[0].Width += this.From96Dpi(30);
        }

        private void SelectItems(ClvItem[] loadedClvItems)
        {
            foreach (var clvItem in loadedClvItems)
            {
                clvItem.Selected = true;
            }

            // Clears the selection on every item not in the given array, so only the loaded items
            // remain selected. The membership test is linear, which makes this loaded-count times
            // all-items.
            foreach (var clvItem in AllItems)
            {
                if (Array.IndexOf(loadedClvItems, clvItem) < 0)
                    clvItem.Selected = false;
            }
        }

        /// <summary>
        /// Returns true with a null methodology for types that are valid in any incident analysis.
        /// It returns true with a value for a methodology-specific type whose feature flag is on.
        /// It returns false for unknown types, for a null type, and whenever not running in runtime
        /// mode.
        /// </summary>
        private bool TryGetMethodologyType(Type entityType, out MethodologyTypes? methodologyType)
        {
            methodologyType = null;
            if (entityType == null)
            {
                return false;
            }
            if (!FeatureFlags.Options.IsRuntime)
            {
                return false;
            }

            var typeForMinimalItems = new List<Type>()
                                          {
                                              typeof(IncidentDiagram),
                                              typeof(BbmEvent),
                                              typeof(BbmEdge)
                                          };
            var typeForTripodAndMors = new List<Type>();
            if (FeatureFlags.Options.TripodEnabled)
            {
                typeForTripodAndMors = new List<Type>()
                                           {
                                               typeof(ActiveFailure),
                                               typeof(Precondition),
                                               typeof(LatentFailure)
                                           };
            }

            var typeForTimeline = new List<Type>();
            // IsRuntime was already required above, so the timeline types are always filled in by
            // this point.
            if (FeatureFlags.Options.IsRuntime)
            {
                typeForTimeline = new List<Type>
                                      {
                                          typeof(TimelineActor),
                                          typeof (TimelineLocation),
                                          typeof (TimelineColumn),
                                          typeof (TimelineEvent)
                                      };
            }

            var typeForBscat = new List<Type>();
            if (FeatureFlags.Options.BscatEnabled)
            {
                typeForBscat = new List<Type>
                                   {
                                       typeof(BscatCausation)
                                   };
            }

            var typeForBfa = new List<Type>();
            if (FeatureFlags.Options.BfaEnabled)
            {
                typeForBfa = new List<Type>
                                 {
                                     typeof (BfaCausation)
                                 };
            }

            var typeForRca = new List<Type>();
            if (FeatureFlags.Options.RcaEnabled)
            {
                typeForRca = new List<Type>
                                 {
                                     typeof(RcaEvent),
                                     typeof(RcaEdge)
                                 };
            }

            // For example, BbmEvent gives true with a null methodology, and RcaEvent gives Rca
            // only when RcaEnabled is set. Otherwise it falls through and gives false.
            if (typeForMinimalItems.Contains(entityType)) //For some objects we don't need to take a decition because they valid for all Incident analysies
            {
                return true;
            }

            if (typeForTripodAndMors.Contains(entityType))
            {
                methodologyType = MethodologyTypes.Tripod;
                return true;
            }
            if (typeForBscat.Contains(entityType))
            {
                methodologyType = MethodologyTypes.Bscat;
                return true;
            }
            if (typeForBfa.Contains(entityType))
            {
                methodologyType = MethodologyTypes.Bfa;
                return true;
            }
            if (typeForRca.Contains(entityType))
            {
                methodologyType = MethodologyTypes.Rca;
                return true;
            }
            if (typeForTimeline.Contains(entityType))
            {
                methodologyType = MethodologyTypes.Timeline;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Used as a plain test of whether the type takes part in methodology checks at all,
        /// whether or not it carries a specific methodology.
        /// </summary>
        private bool TryGetMethodologyType(Type entityType)
        {
            MethodologyTypes? methodologyType;
            return TryGetMethodologyType(entityType, out methodologyType);
        }

        /// <summary>
        /// Same lookup starting from a list item. It returns false for a null item, a missing tag
        /// or an entity with no type.
        /// </summary>
        private bool TryGetMethodologyType(ClvItem pItem, out MethodologyTypes? methodologyType)
        {
            methodologyType = null;
            if (pItem == null)
                return false;

            var item = pItem.Tag as ItemTag;
            if (item == null)
                return false;

            if (item.ClipEntity.EntityType == null)
                return false;

            return TryGetMethodologyType(item.ClipEntity.EntityType, out methodologyType);
        }

        private bool TryGetMethodologyType(ClvItem pItem)
        {
            MethodologyTypes? methodologyType;
            return TryGetMethodologyType(pItem, out methodologyType);
        }

        /// <summary>
        /// Climbs the parents until it reaches an IncidentDiagram item whose IncidentMethodology is
        /// set, and returns that value. Non-diagram items only pass the search upward. The climb
        /// stops at a group item or at an item without an ItemTag and then returns null. For
        /// example, an RcaEvent placed under a diagram set to Rca yields Rca.
        /// </summary>
        private MethodologyTypes? GetItemMethodology(BowTieCaseFile pCaseFile, ClvItem pItem)
        {
            if (!FeatureFlags.Options.IsRuntime)
            {
                return null;
            }
            if (pItem == null)
                return null;

            var item = pItem.Tag as ItemTag;
            if (item == null)
                return null;


            // Only a diagram item supplies a methodology. When its IncidentMethodology is null the
            // search still carries on upward.
            if (TryGetMethodologyType(item.ClipEntity.EntityType))
            {
                if (item.ClipEntity.EntityType == typeof(IncidentDiagram))
                {//The item is highest in the tree, so return the type
                    if (item.IncidentMethodology != null) return item.IncidentMethodology;
                }
            }

            if (pItem.ParentItem != null && !IsGroupItem(pItem.ParentItem))
            {
                if (pItem.ParentItem.Tag is ItemTag)
                {
                    MethodologyTypes? type = GetItemMethodology(pCaseFile, pItem.ParentItem);
                    if (type != null)
                        return type;
                }
            }

            return null;
        }

        /// <summary>
        /// Depth-first walk that adds each distinct non-null methodology found in the subtree.
        /// Types that are valid in any analysis add nothing, and the result lists each methodology
        /// once.
        /// </summary>
        private void CollectMethodologies(ClvItem pItem, List<MethodologyTypes> methodologyTypes)
        {
            if (!FeatureFlags.Options.IsRuntime)
            {
                return;
            }
            if (pItem == null)
                return;

            var item = pItem.Tag as ItemTag;
            if (item != null)
            {
                MethodologyTypes? methodologyType;
                if (TryGetMethodologyType(item.ClipEntity.EntityType, out methodologyType))
                {
                    if (methodologyType != null)
                    {
                        MethodologyTypes methodologyTypeInstance = methodologyType.Value;
                        if (!methodologyTypes.Contains(methodologyTypeInstance))
                        {
                            methodologyTypes.Add(methodologyTypeInstance);
                        }
                    }
                }
            }

            foreach (ClvItem childItem in pItem.Items)
            {
                CollectMethodologies(childItem, methodologyTypes);
            }
        }


        /// <summary>
        /// Runs two checks on one item. The first compares a methodology-specific item with the
        /// methodology of the diagram above it. The second, if the item is still not InvalidLevel,
        /// looks for mixed methodologies under the topmost ancestor whose type is recognized.
        /// Either failure marks the item InvalidLevel and sets a tooltip explaining why.
        /// </summary>
        private void ValidateItemMethodology(BowTieCaseFile bowTieCaseFile, ClvItem pItem)
        {
            if (pItem == null)
                return;

            var thisItem = pItem.Tag as ItemTag;
            if (thisItem == null)
                return;

            if (thisItem.ClipEntity.EntityType == null)
                return;

            MethodologyTypes? itemTypeMethodology;
            if (TryGetMethodologyType(thisItem.ClipEntity.EntityType, out itemTypeMethodology))
            {
                if (itemTypeMethodology != null)
                {
                    MethodologyTypes? levelTypeMethodology = GetItemMethodology(bowTieCaseFile, pItem);
                    if (levelTypeMethodology != null)
                    {
                        // A diagram with no methodology set gives a null here, and the
                        // compatibility test is then skipped.
                        if (!AreMethodologiesCompatible(itemTypeMethodology, levelTypeMethodology))
                        {
                            thisItem.Status = ItemStatus.InvalidLevel;
                            thisItem.CustomizedToolTip = bowTieCaseFile.ToTerm(Resources2.UnplacedItemsPadControl_ItemDoesNotTheIncidentSAnalysisMethodology);
                        }
                    }
                }


                if (thisItem.Status != ItemStatus.InvalidLevel) //We mark at the top item that the levels have diffrent types.
                {
                    ClvItem topParentItemToMark = pItem;
                    // Walks all the way to the root without stopping at group items, and the last
                    // match wins, so the result is the highest recognized ancestor.
                    for (ClvItem item = pItem; item != null; item = item.ParentItem)
                    {
                        if (TryGetMethodologyType(item))
                            topParentItemToMark = item;

                    }
                    // An item that is itself the topmost recognized one skips the mixed check, so
                    // a lone diagram is never flagged by it.
                    if (!ReferenceEquals(topParentItemToMark, pItem))
                    {
                        List<MethodologyTypes> usedMethodologyTypes = new List<MethodologyTypes>();

                        CollectMethodologies(topParentItemToMark, usedMethodologyTypes);
                        // Two or more distinct methodologies under the top ancestor mark the item
                        // invalid. For example, ActiveFailure (Tripod) and BscatCausation (Bscat)
                        // under one diagram give a count of 2. A subtree that holds only Timeline
                        // items is also flagged for an item whose own methodology is null, such as
                        // a BbmEvent.
                        if (usedMethodologyTypes.Count > 1 || (usedMethodologyTypes.Count == 1 && usedMethodologyTypes[0] == MethodologyTypes.Timeline && itemTypeMethodology == null))
                        {
                            thisItem.Status = ItemStatus.InvalidLevel;
                            thisItem.CustomizedToolTip = bowTieCaseFile.ToTerm(Resources2.UnplacedItemsPadControl_CanTHaveMixedIncidentSAnalysisMethodologiesAtThisLevel);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Both values must be present. Equal methodologies match, and Rca and TopSetRca are
        /// accepted as a pair in either order. For example, Rca against TopSetRca is true, while
        /// Tripod against Bscat is false.
        /// </summary>
        private bool AreMethodologiesCompatible(MethodologyTypes? itemTypeMethodology, MethodologyTypes? levelTypeMethodology)
        {
            if (!itemTypeMethodology.HasValue)
            {
                return false;
            }
            if (!levelTypeMethodology.HasValue)
            {
                return false;
            }
            if (itemTypeMethodology.Value == levelTypeMethodology.Value)
            {
                return true;
            }

            if (itemTypeMethodology.Value == MethodologyTypes.Rca && levelTypeMethodology.Value == MethodologyTypes.TopSetRca)
            {
                return true;
            }
            if (itemTypeMethodology.Value == MethodologyTypes.TopSetRca && levelTypeMethodology.Value == MethodologyTypes.Rca)
            {
                return true;
            }

            return false;
        }


    }
}
