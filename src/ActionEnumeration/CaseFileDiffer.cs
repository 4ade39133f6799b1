/*
 * Compares either two whole case files or two entities of the same type and turns the differences
 * into a list of PageCache mod instructions, together with the match groups that pair original (x)
 * entities with current (y) entities. Each public CompareEntities call walks the non-linked child
 * collections in pairs. It flattens each one breadth first, matches the entities greedily by
 * subtree size, derives Insert, Move, Delete and update instructions from those matches, and then
 * patches insert/delete pairs into text changes. A final pass over the whole list pairs linked
 * children that show up as both removed and added. The results are kept in fields and read through
 * Matches and Changes, which are null until the first call. The entity overload also records the
 * two root nodes and the scope, which ParentsMatch reads later during the same call.
 */
using System;
using System.Collections.Generic;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// Creates a list of diffs between two CaseFiles as mod instructions.
    /// </summary>
    internal sealed class CaseFileDiffer
    {
        #region CTOR

        /// <summary>
        /// ListUserDataDiffs starts as true; the case file given here is handed to every
        /// Entity.GetPropertyDiffs call, whichever entities are being compared.
        /// </summary>
        public CaseFileDiffer(BowTieCaseFile originalCaseFile)
        {
            mOriginalCaseFile = originalCaseFile;
            ListUserDataDiffs = true;
        }

        #endregion

        #region FIELDS

        // Types that are never compared
        static Type[] sExcludedTypes = new Type[] { typeof(SoobValue) };

        /// <summary>
        /// Passed as the last argument of every GetPropertyDiffs call; it is not one of the two
        /// inputs being compared.
        /// </summary>
        readonly BowTieCaseFile mOriginalCaseFile;
        /// <summary>
        /// Set at the start of each CompareEntities overload; ParentsMatch treats the recorded root
        /// nodes as matching parents only when this is Entity.
        /// </summary>
        DiffScope mCompareScope = DiffScope.None;
        /// <summary>
        /// Written only by the entity overload and read by ParentsMatch only under Entity scope, so
        /// a later case file compare ignores the stale value.
        /// </summary>
        Entity mOriginalNode = null;
        Entity mCurrentNode = null;
        /// <summary>
        /// Results of the last finished compare, replaced as a whole each time; null before any
        /// compare has run.
        /// </summary>
        MatchGroupCollection mMatches = null;
        List<PageCache> mModInstructions = null;

        #endregion

        /// <summary>
        /// Forwarded to every GetPropertyDiffs call, so it must be set before CompareEntities to
        /// have any effect.
        /// </summary>
        public bool ListUserDataDiffs { get; set; }

        #region CASE FILE FUNCTIONS

        /// <summary>
        /// Determines diffs between the two case files. The top level contents of both case files
        /// are compared pairwise in the order in which they appear.
        /// </summary>
        public void CompareEntities(BowTieCaseFile bowTieCaseFileX, BowTieCaseFile bowTieCaseFileY)
        {
            // Console output and the timer only report the duration; they do not affect the
            // result.
            Console.WriteLine("Start Compare");
            ElapsedTimer2.Start();
            // Case file scope keeps ParentsMatch from treating mOriginalNode and mCurrentNode as
            // matching roots.
            mCompareScope = DiffScope.CaseFile;

            MatchGroupCollection matches = new MatchGroupCollection();
            List<PageCache> modInstructions = new List<PageCache>();

            // The top-level contents of each case file; they are paired by array position, not by
            // type or text.
            Entity[] bowTieXContentConnectedArray = bowTieCaseFileX.GetUiContentsOfCaseFileTreeNode();
            Entity[] bowTieYContentConnectedArray = bowTieCaseFileY.GetUiContentsOfCaseFileTreeNode();

            // Go through the arrays and compare differences
            for (int i = 0; i < bowTieXContentConnectedArray.Length; i++)
            {
                Entity x = bowTieXContentConnectedArray[i];
                // The loop bound comes from X only, so Y must have at least as many top-level
                // entries as X.
                Entity y = bowTieYContentConnectedArray[i];

                // Every pair adds to the same two lists, so Matches and Changes cover all
                // top-level entries together.
                Compare(matches, modInstructions, x, y);
            }

            // Runs once over the complete list, so a linked add/remove can pair with a change
            // found in any collection.
            CheckForParentUpdates( modInstructions );

            // Store info for reading
            mModInstructions = modInstructions;
            // Results are stored only after every step has finished; a compare that throws leaves
            // the previous results in place.
            mMatches = matches;

            Console.WriteLine( "End Compare: {0}", ElapsedTimer2.FormatElapsed() );
        }

        /// <summary>
        /// Child collections are paired by index, which assumes x and y expose the same collection
        /// layout. Matching runs separately for each collection, so an entity can only be matched
        /// to an entity from the same collection's flattened subtree.
        /// </summary>
        void Compare(MatchGroupCollection matches, List<PageCache> modInstructions, Entity x, Entity y)
        {
            // Go through the children and compare differences

            IBowTieList[] bowTieXChildCollectionArray = x.GetNonLinkedChildCollections();
            IBowTieList[] bowTieYChildCollectionArray = y.GetNonLinkedChildCollections();

            // The bound comes from x's array, and y's array is read at the same index j.
            for (int j = 0; j < bowTieXChildCollectionArray.Length; j++)
            {
                // Flatten hierarchies into lists for comparing. The flattened lists contain only
                // licensed types.
                List<Entity> bowTieXChildCollection = GetFlatList(bowTieXChildCollectionArray[j]);
                List<Entity> bowTieYChildCollection = GetFlatList(bowTieYChildCollectionArray[j]);

                // Match groups for this collection come first, and CreateChanges needs them to
                // decide inserts, deletes and moves.
                MatchGroupCollection collectionMatches = CreateMatchGroups(bowTieXChildCollection, bowTieYChildCollection);
                List<PageCache> mods = CreateChanges(collectionMatches, bowTieXChildCollection, bowTieYChildCollection);

                // The per-collection groups are appended, so the stored MatchGroupCollection spans
                // every collection of the compared pair.
                matches.Groups.AddRange(collectionMatches.Groups);
                modInstructions.AddRange(mods);
            }
        }

        #endregion CASE FILE FUNCTIONS

        #region DETAIL PANEL FUNCTIONS

        /// <summary>
        /// Determines the difference between the original and the current caseNode. Both nodes
        /// must be of the same type.
        /// </summary>
        public void CompareEntities(Entity oCaseNode, Entity cCaseNode)
        {
            Console.WriteLine("Start Compare");
            ElapsedTimer2.Start();

            // Scope is set before validation, so an ArgumentException below leaves it at Entity.
            mCompareScope = DiffScope.Entity;

            if(oCaseNode == null || cCaseNode == null)
            {
                throw new ArgumentException(@"The nodes to be compared must both be non-null.");
            }

            // Exact runtime types must be equal; a derived instance compared with its base type is
            // rejected.
            if (oCaseNode.GetType() != cCaseNode.GetType())
            {
                throw new ArgumentException(@"The nodes to be compared must both be the same type.");
            }

            // Recorded so ParentsMatch can count these two roots as matching parents, because the
            // roots never appear in the flattened lists themselves.
            mOriginalNode = oCaseNode;
            mCurrentNode = cCaseNode;

            MatchGroupCollection matches = new MatchGroupCollection();
            List<PageCache> modInstructions = new List<PageCache>();
            // Compare only looks at the children of the roots; the roots' own properties and
            // linked collections are handled by the two manual steps below.
            Compare(matches, modInstructions, oCaseNode, cCaseNode);

            // Look for an UpdateProperties for the oCaseNode and cCaseNode and add it manually.
            string[] propertyDiffs = Entity.GetPropertyDiffs(oCaseNode,
                cCaseNode, ListUserDataDiffs, mOriginalCaseFile);

            // The root pair is never in any flattened list, so CreateChanges cannot produce its
            // UpdateProperties, and it is added here when at least one property differs.
            if (propertyDiffs.Length > 0)
            {
                // Add an UpdateProperties
                PageCache modInstruction = new PageCache(oCaseNode, oCaseNode.Parent, cCaseNode, cCaseNode.Parent,
                    PageCache.ModTypeEnum.UpdateProperties);
                modInstruction.PropertyDiffs = propertyDiffs;
                modInstructions.Add(modInstruction);
            }

            // Look for an UpdateLinkedChildCollections for the oCaseNode and cCaseNode and add it manually
            PageCache linkedCollectionDiff = CreateLinkedCollections(oCaseNode, cCaseNode);
            // Null means that no licensed, non-empty linked collection of the roots differs.
            if (linkedCollectionDiff != null)
            {
                modInstructions.Add(linkedCollectionDiff);
            }

            // Runs after the root's linked update has been added, so that update can take part in
            // the pairing as well.
            CheckForParentUpdates( modInstructions );

            // Store info for reading
            mModInstructions = modInstructions;
            mMatches = matches;

            Console.WriteLine("End Compare: {0}", ElapsedTimer2.FormatElapsed());
        }

        #endregion DETAIL PANEL FUNCTIONS

        #region ALGORITHMS, UTILITIES

        /// <summary>
        /// Matches each x to the y of the same type and text whose subtree holds the most matching pairs.
        /// </summary>
        MatchGroupCollection CreateMatchGroups(List<Entity> oCaseCn, List<Entity> cCaseCn)
        {
            // Greedy: each x in list order takes its best free candidate, and pairs claimed by
            // earlier groups are no longer available to later x. For example, if candidate y1's
            // subtree agrees with x on x plus two children (3 pairs) and y2 agrees only on x (1
            // pair), y1 is chosen.
            MatchGroupCollection matches = new MatchGroupCollection();

            foreach (Entity x in oCaseCn)
            {
                // Skipped when x was already claimed as a descendant inside an earlier group,
                // because MatchSubtree pairs whole subtrees.
                if (matches.ContainsSourceEntity(x)) continue;

                MatchGroup bestGroup = null;
                List<Entity> candidates = FindCandidates(x, cCaseCn);

                foreach (Entity y in candidates)
                {
                    // A y already claimed by a committed group cannot start a new trial group.
                    if (matches.ContainsTargetEntity(y)) continue;

                    MatchGroup group = new MatchGroup();
                    group.RootX = x;
                    group.RootY = y;
                    // Trial groups check only the committed matches; a losing trial group is
                    // simply dropped, and its pairs stay free.
                    MatchSubtree(x, y, matches, group);

                    // More pairs wins; on a tie the earlier candidate is kept unless the parent
                    // check below prefers the later one.
                    if (bestGroup == null || group.PairCount > bestGroup.PairCount)
                    {
                        bestGroup = group;
                    }
                    else if (group.PairCount == bestGroup.PairCount)
                    {
                        // If equal pairs, prefer the candidate whose parent matches the parent of x
                        bool bestParentMatches = EntitysEqualText(x.Parent, bestGroup.RootY.Parent);
                        // Parents are compared by type and text only, through EntitysEqualText,
                        // not by reference or by match.
                        bool parentMatches = EntitysEqualText(x.Parent, y.Parent);
                        if (!bestParentMatches && parentMatches)
                        {
                            bestGroup = group;
                        }
                    }
                }

                // bestGroup stays null when every candidate was already claimed; an x left
                // unmatched later becomes a Delete in CreateChanges.
                if (bestGroup != null && bestGroup.PairCount > 0)
                {
                    matches.Groups.Add(bestGroup);
                }
            }

            return matches;
        }

        /// <summary>
        /// Pairs x with y and then recurses into their children, collection by collection and
        /// position by position after sorting. Recursion stops at the first pair that differs in
        /// text or type or is already claimed, so PairCount measures how much of the subtree
        /// agrees. A child that differs at its position is not tried against any other position.
        /// </summary>
        void MatchSubtree(Entity x, Entity y, MatchGroupCollection matches, MatchGroup group)
        {
            // Claimed entities end the recursion here, so pairs in different groups never overlap.
            if (matches.ContainsSourceEntity(x) || matches.ContainsTargetEntity(y)) return;
            if (!EntitysEqualText(x, y)) return;

            group.Pairs.Add(x, y);

            IBowTieList[] xCollections = x.GetNonLinkedChildCollections();
            IBowTieList[] yCollections = y.GetNonLinkedChildCollections();

            for (int j = 0; j < xCollections.Length; j++)
            {
                // Child collections are indexed the same on both sides; a collection is skipped
                // when its item type is excluded or unlicensed on either side.
                if (!IsComparableType(x.OwningBowTieCaseFile, xCollections[j].ItemType) ||
                    !IsComparableType(y.OwningBowTieCaseFile, yCollections[j].ItemType)) continue;

                // List.Sort with no comparer uses Entity's default ordering, and children are then
                // paired by position in that order.
                List<Entity> oCaseCn = GetSortedList(xCollections[j]);
                List<Entity> cCaseCn = GetSortedList(yCollections[j]);

                // count is the shorter length; extra children on the longer side get no pair in
                // this group.
                int count = oCaseCn.Count;
                if (cCaseCn.Count < count) count = cCaseCn.Count;

                // Swap pass: when x[i], y[i] and y[i+1] all have the same type and text, y[i+1]
                // takes position i if it fits x[i] better. For example, 2 property diffs against
                // y[i] and 0 against y[i+1] swaps them.
                for (int i = 0; i < count; i++)
                {
                    int ii = i + 1;
                    // The i + 1 bound is needed because count can equal cCaseCn.Count, which
                    // leaves no neighbour at the last position.
                    if (ii < cCaseCn.Count)
                    {
                        Entity cCaseo = oCaseCn[i];
                        Entity cCasec1 = cCaseCn[i];
                        Entity cCasec2 = cCaseCn[ii];

                        // Check if swapping 1 and 2 yields fewer prop diffs

                        if (EntitysEqualText(cCaseo, cCasec1) && EntitysEqualText(cCasec1, cCasec2))
                        {
                            int cc = Entity.GetPropertyDiffs(cCaseo, cCasec1, ListUserDataDiffs, mOriginalCaseFile).Length;
                            int cn = Entity.GetPropertyDiffs(cCaseo, cCasec2, ListUserDataDiffs, mOriginalCaseFile).Length;
                            // Fewer property diffs decides first; linked collections are only
                            // consulted on a tie.
                            if (cn < cc)
                            {
                                cCaseCn[i] = cCasec2; cCaseCn[ii] = cCasec1;
                            }
                            else if (cn == cc)   // If equal diffs, check to see which mods take less.
                            {
                                // Set when the neighbour needs fewer linked collection changes
                                // than the current y.
                                bool cn22 = false;

                                PageCache mod1 = CreateLinkedCollections(cCaseo, cCasec1);
                                PageCache mod2 = CreateLinkedCollections(cCaseo, cCasec2);

                                // A null mod means no linked differences, so a neighbour with none
                                // beats a current y that has some.
                                if (mod2 == null && mod1 != null)
                                {
                                    cn22 = true;
                                }
                                else if (mod2 != null && mod1 != null)
                                {
                                    // Fewer differing linked collections wins outright.
                                    if (mod2.LinkedCollectionDiffs.Length < mod1.LinkedCollectionDiffs.Length)
                                    {
                                        cn22 = true;
                                    }
                                    else if (mod2.LinkedCollectionDiffs.Length == mod1.LinkedCollectionDiffs.Length)
                                    {
                                        // On an equal count, a single collection index where the
                                        // neighbour has fewer added plus removed is enough to
                                        // swap; totals are not compared. For example, current 1+0
                                        // and 0+3 against neighbour 0+0 and 2+2 swaps at k=0.
                                        for (int k = 0; k < mod1.LinkedCollectionDiffs.Length; k++)
                                        {
                                            CompareState lcd1 = mod1.LinkedCollectionDiffs[k];
                                            CompareState lcd2 = mod2.LinkedCollectionDiffs[k];
                                            if (lcd2.AddedEntities.Count + lcd2.RemovedEntities.Count <
                                                lcd1.AddedEntities.Count + lcd1.RemovedEntities.Count)
                                            {
                                                cn22 = true;
                                            }
                                        }
                                    }
                                }

                                if (cn22)
                                {
                                    // After a swap the displaced y sits at i+1 and is considered
                                    // again at the next position.
                                    cCaseCn[i] = cCasec2;
                                    cCaseCn[ii] = cCasec1;
                                }
                            }
                        }
                    }
                }

                // Recursion starts only after all swaps for this collection are done, so children
                // pair in their final order.
                for (int i = 0; i < count; i++)
                {
                    MatchSubtree(oCaseCn[i], cCaseCn[i], matches, group);
                }
            }
        }

        /// <summary>
        /// Creates the mod instructions for two flattened collections from their match groups.
        /// </summary>
        List<PageCache> CreateChanges(MatchGroupCollection matches, List<Entity> oCaseCn, List<Entity> cCaseCn)
        {
            // Instructions come out in this order: inserts and moves in y order, deletes in x
            // order, and then the updates appended last. ResolveInsertDeletes and the DeleteChild
            // marking edit the structural part before the updates are added.
            List<PageCache> changes = new List<PageCache>();

            // Inserts and moves
            foreach (Entity y in cCaseCn)
            {
                // A y with no matched x is an Insert with null X and XParent.
                if (!matches.ContainsTargetEntity(y))
                {
                    changes.Add(new PageCache(null, null, y, y.Parent, PageCache.ModTypeEnum.Insert));
                    continue;
                }

                Entity x = matches.FindSourceEntity(y);
                Entity xParent = x.Parent;
                Entity yParent = y.Parent;
                // IndexOf returns -1 when the parent lies outside this collection's flattened
                // list, for example the owner of the collection or an entity of an excluded type.
                int xParentIndex = oCaseCn.IndexOf(xParent);
                int yParentIndex = cCaseCn.IndexOf(yParent);

                // With both parents in the lists, a Move is recorded when the parents are not
                // matched to each other. For example, x under A and y under B, where B is matched
                // to some C other than A.
                if (xParentIndex >= 0 && yParentIndex >= 0)
                {
                    // Both parents are compared. It moved if the parents aren't matched to each other.
                    if (!matches.ContainsSourceEntity(xParent) || !matches.ContainsTargetEntity(yParent) ||
                        !ReferenceEquals(yParent, matches.FindTargetEntity(xParent)))
                    {
                        changes.Add(new PageCache(x, xParent, y, yParent, PageCache.ModTypeEnum.Move));
                    }
                    else if (!EntitysEqualText(xParent, yParent))
                    {
                        changes.Add(new PageCache(x, xParent, y, yParent, PageCache.ModTypeEnum.Move));
                    }
                }
                else if ((xParentIndex >= 0 && yParentIndex < 0) || (xParentIndex < 0 && yParentIndex >= 0))
                {
                    // Exactly one parent inside the list also counts as a Move; when both are
                    // outside (top-level entries) no instruction is added.
                    changes.Add(new PageCache(x, xParent, y, yParent, PageCache.ModTypeEnum.Move));
                }
            }

            // Deletes and updates
            List<PageCache> updates = new List<PageCache>();
            // Walking in x order, which is breadth first from GetFlatList, puts each parent's
            // Delete before its children's Deletes.
            foreach (Entity x in oCaseCn)
            {
                Entity y = matches.FindTargetEntity(x);
                // An x with no matched y is a Delete with null Y and YParent.
                if (y == null)
                {
                    changes.Add(new PageCache(x, x.Parent, null, null, PageCache.ModTypeEnum.Delete));
                }
                else
                {
                    // Updates go to a separate list, so they end up after every structural change.
                    string[] propertyDiffs = Entity.GetPropertyDiffs(x, y, ListUserDataDiffs, mOriginalCaseFile);
                    if (propertyDiffs.Length > 0)
                    {
                        PageCache mod = new PageCache(x, x.Parent, y, y.Parent, PageCache.ModTypeEnum.UpdateProperties);
                        mod.PropertyDiffs = propertyDiffs;
                        updates.Add(mod);
                    }

                    PageCache linkedCollectionDiff = CreateLinkedCollections(x, y);
                    if (linkedCollectionDiff != null)
                    {
                        updates.Add(linkedCollectionDiff);
                    }
                }
            }

            // Must run before DeleteChild marking, because it removes Deletes that it turns into
            // text updates.
            ResolveInsertDeletes(matches, changes);

            // Deletes whose parent is deleted as well are child deletes
            List<Entity> deletedEntities = new List<Entity>();
            List<PageCache> childDeletes = new List<PageCache>();
            // A Delete becomes a child delete only when a Delete for its parent appears earlier in
            // the list.
            foreach (PageCache change in changes)
            {
                if (change.ModType == PageCache.ModTypeEnum.Delete)
                {
                    // Every earlier deleted X is recorded, child deletes included, so chains
                    // cascade. For example, if A, its child B and B's child C are all deleted, B
                    // and C become DeleteChild.
                    if (deletedEntities.Contains(change.XParent)) childDeletes.Add(change);
                    deletedEntities.Add(change.X);
                }
            }

            foreach (PageCache change in childDeletes)
            {
                // Retyped after the scan, so the scan's decisions do not depend on retyping during
                // the loop.
                change.ModType = PageCache.ModTypeEnum.DeleteChild;
            }

            // Resolved text changes also get their property and linked collection updates
            foreach (PageCache change in changes)
            {
                // UpdateTextId instructions come from ResolveInsertDeletes, and their X and Y get
                // UpdateProperties added whatever the diff count, plus any linked collection
                // update.
                if (change.ModType == PageCache.ModTypeEnum.UpdateTextId)
                {
                    PageCache mod = new PageCache(change.X, change.XParent, change.Y, change.YParent, PageCache.ModTypeEnum.UpdateProperties);
                    mod.PropertyDiffs = Entity.GetPropertyDiffs(change.X, change.Y, ListUserDataDiffs, mOriginalCaseFile);
                    updates.Add(mod);

                    PageCache linkedCollectionDiff = CreateLinkedCollections(change.X, change.Y);
                    if (linkedCollectionDiff != null)
                    {
                        updates.Add(linkedCollectionDiff);
                    }
                }
            }

            // Updates are appended after all structural changes.
            changes.AddRange(updates);

            return changes;
        }

        /// <summary>
        /// Patches an insert and a delete together into a text change when the children of the deleted
        /// entity moved under the inserted entity.
        /// </summary>
        void ResolveInsertDeletes(MatchGroupCollection matches, List<PageCache> changes)
        {
            // GroupByModType's result is indexed directly by Insert, Move, Delete and
            // UpdateTextId, so all four keys must exist. Its lists are edited alongside changes
            // and hold the same PageCache objects.
            Dictionary<PageCache.ModTypeEnum, List<PageCache>> cds = PageCache.GroupByModType(changes);

            // Loop to discover remaining changes
            bool foundMatches = true;
            // Repeats until a pass resolves nothing, because a new UpdateTextId can make
            // ParentsMatch succeed for an insert that failed in an earlier pass.
            while (foundMatches)
            {
                foundMatches = false;

                List<ReparentCandidate> insertMatches = new List<ReparentCandidate>();

                // Go through inserts
                foreach (PageCache insertDi in cds[PageCache.ModTypeEnum.Insert])
                {
                    // For this insert, collects the moved changes whose new parent is the inserted
                    // entity, grouped by their old parent.
                    Dictionary<Entity, List<PageCache>> oParents = new Dictionary<Entity, List<PageCache>>();

                    // Find the moved entities that now sit under the inserted entity, grouped by their original parent
                    foreach (PageCache diMoved in cds[PageCache.ModTypeEnum.Move])
                    {
                        // Reference equality: the move must land under this exact inserted entity.
                        if (ReferenceEquals(diMoved.YParent, insertDi.Y))
                        {
                            if (oParents.ContainsKey(diMoved.XParent))
                            {
                                oParents[diMoved.XParent].Add(diMoved);
                            }
                            else
                            {
                                List<PageCache> list = new List<PageCache>();
                                list.Add(diMoved);
                                oParents.Add(diMoved.XParent, list);
                            }
                        }
                    }

                    // Find the deleted original parents whose parent matches the parent of the insert

                    List<PageCache> modifiedsNodesToResolve = new List<PageCache>();

                    // Keeps only old parents that are themselves deleted and whose own old parent
                    // matches the insert's parent under ParentsMatch.
                    foreach (Entity parent in oParents.Keys)
                    {
                        foreach (PageCache deleteDi in cds[PageCache.ModTypeEnum.Delete])
                        {
                            if (ReferenceEquals(deleteDi.X, parent) && ParentsMatch(deleteDi.XParent, insertDi.YParent,
                                matches, cds[PageCache.ModTypeEnum.UpdateTextId]))
                            {
                                modifiedsNodesToResolve.Add(deleteDi);
                            }
                        }
                    }

                    PageCache resolvableModified = null;
                    int resolvableModPropDiffCt = 0;
                    int resolvableModCt = 0;

                    // Select from these the one with the most moved children
                    if (modifiedsNodesToResolve.Count > 0)
                    {
                        // Chooses the delete with the most children moved under the insert; on a
                        // tie, the one with fewer property diffs against the inserted entity. For
                        // example, D1 with 3 moved children beats D2 with 2.
                        foreach (PageCache di in modifiedsNodesToResolve)
                        {
                            // Can't patch in a situation where the node to modify and the inserted
                            // are different types.
                            if (di.X.GetType() != insertDi.Y.GetType()) continue;

                            // resolvableModCt starts at 0 and every oParents entry holds at least
                            // one move, so the first delete of matching type is always taken.
                            if (oParents[di.X].Count > resolvableModCt)
                            {
                                resolvableModified = di;
                                resolvableModCt = oParents[di.X].Count;
                                resolvableModPropDiffCt = Entity.GetPropertyDiffs(di.X, insertDi.Y, ListUserDataDiffs, mOriginalCaseFile).Length;
                            }
                            else if (resolvableModCt > 0 && oParents[di.X].Count == resolvableModCt)
                            {
                                // Second criteria if moved children counts are the same. Track prop diffs and order by least.
                                int propDiffs = Entity.GetPropertyDiffs(di.X, insertDi.Y, ListUserDataDiffs, mOriginalCaseFile).Length;
                                if (resolvableModPropDiffCt > propDiffs)
                                {
                                    resolvableModified = di;
                                    resolvableModPropDiffCt = propDiffs;
                                }
                            }
                        }
                    }

                    // Only recorded here; nothing is applied until all inserts of this pass have
                    // been examined.
                    if (resolvableModified != null)
                    {
                        ReparentCandidate mi = new ReparentCandidate();
                        mi.InsertChange = insertDi;
                        mi.ChildMoves = oParents[resolvableModified.X];
                        mi.PropDiffCount = resolvableModPropDiffCt;
                        mi.DeleteChange = resolvableModified;
                        insertMatches.Add(mi);
                    }
                }

                // Resolve the matched inserts and deletes. Resolve the ones with the most moved children first.
                if (insertMatches.Count > 0)
                {
                    // Ordered by ReparentCandidate.CompareTo, so candidates with more moved
                    // children claim their insert and delete first.
                    insertMatches.Sort();

                    foreach (ReparentCandidate match in insertMatches)
                    {
                        // Are these still in our lists. Could have already been resolved.
                        if (cds[PageCache.ModTypeEnum.Insert].IndexOf(match.InsertChange) >= 0 &&
                            cds[PageCache.ModTypeEnum.Delete].IndexOf(match.DeleteChange) >= 0)
                        {
                            // A later candidate whose insert or delete was already consumed fails
                            // the check above and is skipped in this pass.
                            foundMatches = true;

                            // The same PageCache object stays in changes and is retyped to take
                            // the deleted entity as X, so only the Delete and the child moves need
                            // removing.
                            match.InsertChange.ModType = PageCache.ModTypeEnum.UpdateTextId;
                            match.InsertChange.X = match.DeleteChange.X;
                            match.InsertChange.XParent = match.DeleteChange.XParent;
                            cds[PageCache.ModTypeEnum.Insert].Remove(match.InsertChange);
                            cds[PageCache.ModTypeEnum.UpdateTextId].Add(match.InsertChange);
                            changes.Remove(match.DeleteChange);
                            cds[PageCache.ModTypeEnum.Delete].Remove(match.DeleteChange);

                            // Under the patched pairing these children stay under the same entity,
                            // so their Move instructions are dropped.
                            foreach (PageCache resolvedDi in match.ChildMoves)
                            {
                                changes.Remove(resolvedDi);
                                cds[PageCache.ModTypeEnum.Move].Remove(resolvedDi);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether a deleted entity's old parent and an insert's new parent count as the
        /// same parent, trying the rules in order and returning at the first that applies.
        /// </summary>
        bool ParentsMatch(Entity xParent, Entity yParent, MatchGroupCollection matches, List<PageCache> textUpdates)
        {
            // A null parent, as for a top-level entity, never matches.
            if (xParent == null || yParent == null) return false;

            // The compared nodes themselves always match
            if (mCompareScope == DiffScope.Entity &&
                ReferenceEquals(xParent, mOriginalNode) && ReferenceEquals(yParent, mCurrentNode)) return true;

            // Runtime types must be identical before any of the remaining rules apply.
            Type xType = xParent.GetType();
            Type yType = yParent.GetType();

            if (xType != yType) return false;

            // IsSubclassOf excludes the type itself, so only derived container types match on type
            // alone.
            if (xType.IsSubclassOf(typeof(LookupTableContainer)) || xType.IsSubclassOf(typeof(ContainerEntity))) return true;

            // Parents matched to each other by the match groups count as the same.
            if (ReferenceEquals(matches.FindTargetEntity(xParent), yParent)) return true;

            // A pair patched into a text update in an earlier pass also counts, which is why
            // ResolveInsertDeletes loops.
            foreach (PageCache textUpdate in textUpdates)
            {
                // The list must hold only UpdateTextId entries; any other type throws an
                // ArgumentException with a resource string.
                if (textUpdate.ModType != PageCache.ModTypeEnum.UpdateTextId)
                    throw new ArgumentException(StringTable.GetResourceString(175822));

                if (ReferenceEquals(textUpdate.X, xParent) && ReferenceEquals(textUpdate.Y, yParent))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Keeps yList order, which decides the winner of pair-count ties in CreateMatchGroups.
        /// </summary>
        List<Entity> FindCandidates(Entity x, List<Entity> yList)
        {
            List<Entity> candidates = new List<Entity>();

            foreach (Entity y in yList)
            {
                if (EntitysEqualText(x, y)) candidates.Add(y);
            }

            return candidates;
        }

        /// <summary>
        /// Checks the entity's exact runtime type against its own owning case file.
        /// </summary>
        bool IsComparableType(Entity entity)
        {
            return IsComparableType(entity.OwningBowTieCaseFile, entity.GetType());
        }

        /// <summary>
        /// Exclusion is by exact type; after that the owning case file's licence check decides.
        /// </summary>
        bool IsComparableType(BowTieCaseFile caseFile, Type type)
        {
            if (Array.IndexOf(sExcludedTypes, type) >= 0) return false;

            return caseFile.IsLicensedType(type);
        }

        /// <summary>
        /// Flattens the hierarchy breadth first. Only comparable types and their children are listed.
        /// </summary>
        List<Entity> GetFlatList(IBowTieList collection)
        {
            // Breadth first, so each parent comes before its children. For example, A with
            // children B and C, where B has child D, gives A, B, C, D. An entity of non-comparable
            // type is dropped together with its whole subtree, because its child collections are
            // never queued.
            List<Entity> list = new List<Entity>();
            Queue<IBowTieList> queue = new Queue<IBowTieList>();
            queue.Enqueue(collection);

            while (queue.Count > 0)
            {
                IBowTieList current = queue.Dequeue();

                foreach (Entity entity in current)
                {
                    if (IsComparableType(entity))
                    {
                        foreach (IBowTieList childCollection in entity.GetNonLinkedChildCollections())
                        {
                            queue.Enqueue(childCollection);
                        }

                        list.Add(entity);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Copies and sorts with Entity's default comparer; the source collection is left
        /// unchanged.
        /// </summary>
        List<Entity> GetSortedList(IBowTieList collection)
        {
            List<Entity> list = new List<Entity>();

            foreach (Entity entity in collection)
            {
                list.Add(entity);
            }

            list.Sort();
            return list;
        }

        /// <summary>
        /// Both null counts as equal and one null as unequal. Otherwise the runtime types must be
        /// identical and either both are null-value entities of a type that has one, or their Text
        /// strings are equal. For example, two entities of one type with text "A" match, while the
        /// same text on different types does not.
        /// </summary>
        static bool EntitysEqualText(Entity x, Entity y)
        {
            if (x == null && y == null) return true;
            else if (x == null || y == null) return false;

            bool retVal = false;

            // Cases, if one entity is a stub/insert/delete and the other isn't
            if (x.GetType() == y.GetType() &&
                BowTieCaseFile.HasNullValue(x.GetType()) && BowTieCaseFile.HasNullValue(y.GetType()) &&
                x.IsNullValue && y.IsNullValue)
            {
                // Two null-value entities match regardless of their Text.
                return true;
            }

            if (x.GetType() == y.GetType() &&
                x.Text == y.Text) retVal = true;

            return retVal;
        }

        /// <summary>
        /// Check for updates in collections
        /// </summary>
        PageCache CreateLinkedCollections(Entity x, Entity y)
        {
            // Built up front but returned only when at least one linked collection differs;
            // otherwise the result is null.
            PageCache modification = new PageCache(x, x.Parent, y, y.Parent, PageCache.ModTypeEnum.UpdateLinkedChildCollections);
            List<CompareState> linkedCollectionDiffs = new List<CompareState>();

            EntityChildCollectionInfo[] xLinkedCollectionInfoArray = x.GetLinkedChildCollectionInfos();
            EntityChildCollectionInfo[] yLinkedCollectionInfoArray = y.GetLinkedChildCollectionInfos();

            // Go through the collections of x and y.
            for (int i = 0; i < xLinkedCollectionInfoArray.Length; i++)
            {
                // Linked collection infos are paired by index, and y's array is read with x's
                // bound.
                IBowTieList xCollection = xLinkedCollectionInfoArray[i].Collection;
                IBowTieList yCollection = yLinkedCollectionInfoArray[i].Collection;

                // Skip licensed locked collections
                if (!x.OwningBowTieCaseFile.IsLicensedType(xCollection.ItemType)) continue;

                // If collections are empty, skip.
                if (xCollection.Count == 0 && yCollection.Count == 0) continue;

                // A CompareState holds both infos, so readers know which linked collection each
                // added or removed list belongs to.
                CompareState linkedCollectionDiff = new CompareState();
                linkedCollectionDiff.ChildInfoOne = xLinkedCollectionInfoArray[i];
                linkedCollectionDiff.ChildInfoTwo = yLinkedCollectionInfoArray[i];

                // When one side is empty, every entity on the other side is added or removed, and
                // no sorting is needed.
                if ( xCollection.Count == 0 && yCollection.Count > 0 )
                {

                    foreach (Entity z in yCollection)
                    {
                        linkedCollectionDiff.AddedEntities.Add(z);
                    }
                }
                else if (xCollection.Count > 0 && yCollection.Count == 0)
                {
                    foreach (Entity z in xCollection)
                    {
                        linkedCollectionDiff.RemovedEntities.Add(z);
                    }
                }
                else
                {
                    // These are collections of the same type that we can sort by and compare. If one is shorter than the other,
                    // it will point that the remaining x are removed and will show as a diff.
                    List<Entity> xList = GetSortedList(xLinkedCollectionInfoArray[i].Collection);
                    // Both lists are sorted so they can be matched in one forward pass.
                    List<Entity> yList = GetSortedList(yLinkedCollectionInfoArray[i].Collection);

                    // The cursor only moves forward: after y[l] matches, the search for the next x
                    // starts at l+1, so matches keep their order. For example, x=[A,B] and y=[B,C]
                    // give A removed (no match, j stays 0), B matched at y[0] (j becomes 1), and C
                    // added.
                    int j = 0;  // cursor to hold match index
                    List<Entity> foundMatches = new List<Entity>();
                    for (int k = 0; k < xList.Count; k++)
                    {
                        Entity xLinkedChild = xList[k];
                        Entity yLinkedChild = null;

                        // Find match
                        for (int l = j; l < yList.Count; l++)
                        {
                            if (EntitysEqualText(xLinkedChild, yList[l]))
                            {
                                yLinkedChild = yList[l];
                                j = l + 1;
                                break;
                            }
                        }

                        if (yLinkedChild == null) linkedCollectionDiff.RemovedEntities.Add(xLinkedChild);
                        else foundMatches.Add(yLinkedChild);
                    }

                    // Go through remaining y and mark adds
                    foreach (Entity linkedChild in yList)
                    {
                        // Any y not claimed by some x in the pass above is reported as added.
                        if (!foundMatches.Contains(linkedChild))
                        {
                            linkedCollectionDiff.AddedEntities.Add(linkedChild);
                        }
                    }
                }

                // If Added or Removed, show these
                if (linkedCollectionDiff.AddedEntities.Count > 0 || linkedCollectionDiff.RemovedEntities.Count > 0)
                    linkedCollectionDiffs.Add(linkedCollectionDiff);
            }

            // Null when no licensed, non-empty linked collection produced an add or a remove.
            if (linkedCollectionDiffs.Count > 0)
            {
                modification.LinkedCollectionDiffs = linkedCollectionDiffs.ToArray();
                return modification;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Pairs linked children that show as both removed and added for the same change.
        /// </summary>
        void CheckForParentUpdates(List<PageCache> modInstructions)
        {
            // For every instruction, if a linked collection diff lists its Y as added and its X as
            // removed, the two move into EntityPairs. A linked reference to the old entity is then
            // reported as pointing to its counterpart instead of as a separate removal and
            // addition.
            List<PageCache> linkedUpdates = new List<PageCache>();

            foreach (PageCache modInstruction in modInstructions)
            {
                if (modInstruction.ModType == PageCache.ModTypeEnum.UpdateLinkedChildCollections)
                    linkedUpdates.Add(modInstruction);
            }

            // Every instruction of every type is checked, including the linked updates themselves.
            foreach (PageCache modInstruction in modInstructions)
            {
                Entity x = modInstruction.X;
                Entity y = modInstruction.Y;

                foreach (PageCache linkedUpdate in linkedUpdates)
                {
                    foreach (CompareState linkedCollectionDiff in linkedUpdate.LinkedCollectionDiffs)
                    {
                        // Both entities must appear in the same CompareState, and each pairing
                        // removes them, so they cannot pair again.
                        if (linkedCollectionDiff.AddedEntities.Contains(y) && linkedCollectionDiff.RemovedEntities.Contains(x))
                        {
                            linkedCollectionDiff.EntityPairs.Add(x, y);
                            linkedCollectionDiff.RemovedEntities.Remove(x);
                            linkedCollectionDiff.AddedEntities.Remove(y);
                        }
                    }
                }
            }
        }

        #endregion  // Helper Functions

        #region PROPERTY

        /// <summary>
        /// Null until a CompareEntities call has completed.
        /// </summary>
        public MatchGroupCollection Matches
        {
            get
            {
                return mMatches;
            }
        }

        /// <summary>
        /// Returns the stored list itself, so edits by a caller change what later reads see.
        /// </summary>
        public List<PageCache> Changes
        {
            get
            {
                return mModInstructions;
            }
        }

        #endregion  // Properties

        #region NESTED TYPES

        /// <summary>
        /// One candidate pairing of an Insert with a Delete, together with the Move instructions
        /// that the pairing would make unnecessary.
        /// </summary>
        private sealed class ReparentCandidate : IComparable<ReparentCandidate>
        {
            public List<PageCache> ChildMoves = new List<PageCache>();
            public PageCache InsertChange = null;
            public PageCache DeleteChange = null;

            /// <summary>
            /// Property diff count between the deleted and the inserted entity, used as the
            /// tie-breaker.
            /// </summary>
            public int PropDiffCount { get; set; }

            /// <summary>
            /// Most moved children first, then fewest property diffs.
            /// </summary>
            public int CompareTo(ReparentCandidate other)
            {
                // Arguments are reversed for descending order. For example, 3 moves sort before 2,
                // and with equal moves a PropDiffCount of 1 sorts before 4.
                int result = other.ChildMoves.Count.CompareTo(ChildMoves.Count);
                if (result == 0) result = PropDiffCount.CompareTo(other.PropDiffCount);
                return result;
            }
        }

        /// <summary>
        /// None until the first CompareEntities call; each overload sets its own value before
        /// comparing.
        /// </summary>
        private enum DiffScope
        {
            None = 0,
            CaseFile = 1,
            Entity = 2,
        }

        #endregion
    }
}
