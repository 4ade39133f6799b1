/*
 * Assigns defaults to newly created case-file entities, chiefly generated codes that continue the
 * numbering already present in a list, and builds trees, code paths and menu labels for entities.
 * SetAutoNumberingAndOtherDefaults sends the target list's codes through FindNextCodeNumber,
 * CreateNewCodeForActListing and CreateNewCodeForListing, which increment the trailing digits of
 * the highest code. GetPathTo is the shared base for the excerpt trees and the menu titles. Those
 * callers read its result top-down: each element's parent is the element before it, and the entity
 * itself is last. Code and Name values are read and written by reflection, so the entity types
 * involved need public string properties with those names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.Incidents.Bfa;
using Tordaza.BowTieXP.Data.Incidents.Bscat;
using Tordaza.BowTieXP.Data.Incidents.Tripod;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Reached through the lazily created Inst instance; it keeps no per-call state, and every
    /// helper passes its working lists and dictionaries as arguments.
    /// </summary>
    public class EntityUtility
    {
        /// <summary>
        /// Created on the first read of Inst and reused after that.
        /// </summary>
        private static EntityUtility mInst = null;
        /// <summary>
        /// Property names looked up by reflection. GetProperty returns null when a type lacks the
        /// property, so callers rely on the item types exposing them.
        /// </summary>
        const string codePropertyName = "Code";
        const string namePropertyName = "Name";


        /// <summary>
        /// List item types whose new entries get a generated code. Array.IndexOf matches the exact
        /// Type, so a subclass of a listed type does not qualify.
        /// </summary>
        private Type[] numberingTypes = new Type[]
            {typeof (Activity),
             typeof (Question),
             typeof (Hazard),
             typeof (BowTieSystem),
             typeof (UserSystem),
             typeof(OperationalRiskFactor),
             typeof(DocumentLink),
             typeof(Operation),
             typeof (BscatLevel1Cause),
             typeof (BscatLevel2Cause),
             typeof (BscatLevel3Cause),
             typeof (TripodLevel1Cause),
             typeof (TripodLevel2Cause),
             typeof (TripodLevel3Cause),
             typeof (BfaLevel1Cause),
             typeof (BfaLevel2Cause),
             typeof (BfaLevel3Cause),
             typeof(OrgUnit),
             typeof(JobTitle),
             typeof(WikiPage),
             typeof(Objective),
             typeof (Operation),
             };

        /// <summary>
        /// Static access point to the shared instance.
        /// </summary>
        public static EntityUtility Inst
        {
            get
            {
                if (mInst == null)
                    mInst = new EntityUtility();
                return mInst;
            }
        }

        /// <summary>
        /// Runs the steps in a fixed order. A numbered item type gets a code first, then an Action
        /// gets a code and returns early, a Question inherits an answer scale, and a Hazard gets a
        /// default purpose. Question and Hazard are in numberingTypes, so they get both a code and
        /// their extra default.
        /// </summary>
        public void SetAutoNumberingAndOtherDefaults(Entity newItem, IBowTieList destCollection)
        {
            // parent is any one of "numberingTypes"?
            if (Array.IndexOf(numberingTypes, destCollection.ItemType) >= 0)
            {
                // The cast assumes every numbered type implements IHasCode; otherwise it throws
                // InvalidCastException.
                IHasCode itemWithCodes = (IHasCode)newItem;
                itemWithCodes.Code = EntityUtility.Inst.FindNextCodeNumber(destCollection);
            }
            

            // the parent list is an 'Action' list, the new 
            // Action is assigned an incremented code number
            // compared to the last code number created.


            if (destCollection.ItemType == typeof(Action))
            {
                Action ac = (Action)newItem;
                // Action codes are unique across the whole case file, not per list, so every
                // action in the owning case file is gathered.
                BowTieCaseFile bc = destCollection.Owner.OwningBowTieCaseFile;
                List<Action> lAllActs = Action.CollectActions(bc);
                List<string> lExact = new List<string>();

                foreach (Action a in lAllActs)
                {
                    lExact.Add( a.Code );
                }

                // With existing codes "AC1" and "AC2", the result is "AC3". If no code ends in
                // digits, the result is the empty string.
                ac.Code = EntityUtility.Inst.CreateNewCodeForActListing(lExact);
                return;
            }

            // default for new questions is same scale as previous question

            if ( destCollection.ItemType == typeof(Question) )
            {
                // The scale comes from the last question already in the list. When the list is
                // empty and it hangs under a question, the scale comes from that parent question
                // instead.
                Question lastQuest = null;
                
                // if this is the sub list get any last question from same list

                if ( destCollection.Count > 0)
                {
                    lastQuest = (Question)destCollection[ destCollection.Count - 1 ];
                }

                // if one can't be found try the parent

                if ( lastQuest == null && ((object)destCollection.Owner is Question) )
                {
                    lastQuest = (Question)(object)destCollection.Owner;
                }

                if (lastQuest != null )
                {
                    string lastAnswerOrd = lastQuest.OrdinalAnswerValuesList;

                    // An empty scale is not copied, so the new question keeps its own default.
                    if ( lastAnswerOrd != "" )
                    {
                        Question nuQuest = (Question)(object)newItem;
                        nuQuest.OrdinalAnswerValuesList = lastAnswerOrd;
                    }
                }

            }

            if (destCollection.ItemType == typeof(Hazard))
            {
                // Each new hazard starts as MajorRiskAssessment, whatever list it is added to.
                Hazard hz = (Hazard)(object)newItem;
                hz.IntendedPurpose = Hazard.IntendedPurposes.MajorRiskAssessment;
            }


           

        }

        #region CodeNumbering

        /// <summary>
        /// Returns "" for a null list. For an empty list nested under an item of the same type, the
        /// result is the owner's code plus ".01". For example, a child list under "H3" gives
        /// "H3.01". An empty list under any other owner gets "". Otherwise the result follows the
        /// codes already in the list.
        /// </summary>
        private string FindNextCodeNumber(IBowTieList inItems)
        {
            if (inItems == null)
                return "";

            if (inItems.Count == 0)
            {
                if (inItems.Owner != null &&
                    inItems.Owner.GetType() == inItems.ItemType)
                {
                    PropertyInfo p = inItems.ItemType.GetProperty(codePropertyName);
                    // Reads Code from the owner by reflection, because the item type is only known
                    // at run time.
                    String s = (string)p.GetValue(inItems.Owner, new object[] { });
                    return s + ".01";
                }
                return "";
            }

            PropertyInfo prop = inItems.ItemType.GetProperty(codePropertyName);
            List<string> codes = new List<string>();

            foreach (Entity ent in inItems)
            {
                // Collects every sibling code so the new one can be checked against all of them,
                // not only the last.
                codes.Add((string)prop.GetValue(ent, new object[] { }));
            }

            return this.CreateNewCodeForActListing(codes);

        }

        /// <summary>
        /// Sorts the caller's list in place. It then walks from the highest code down and returns
        /// the first incremented code that is not already taken. Sort uses the default
        /// culture-aware string order. So for ["A9", "A10"], "A10" sorts first. "A9" gives "A10",
        /// which is taken, so "A10" then gives "A11". An empty list or codes without trailing
        /// digits give "".
        /// </summary>
        private string CreateNewCodeForActListing(List<string> existingCodes)
        {
            existingCodes.Sort();

            for (int i = existingCodes.Count - 1; i >= 0; i--)
            {
                // Codes that end without a digit give "" and are skipped, so the next lower code
                // is tried.
                string nextVal = CreateNewCodeForListing(existingCodes[i]);
                if (!String.IsNullOrEmpty(nextVal) && 
                    !existingCodes.Contains(nextVal) )
                    return nextVal;
            }

            return "";
        }

        /// <summary>
        /// Increments the trailing decimal number of a code and keeps its zero padding. For "H09",
        /// the width is 2 and 9+1 gives "H10". For "1.01" it gives "1.02". For "H99" the padding
        /// cannot hold 100, so it gives "H100".
        /// </summary>
        private string CreateNewCodeForListing(string lastsList)
        {
            int offset = lastsList.Length - 1;
            int number_width = 0;

            // Only ASCII '0' to '9' count as digits, scanning back from the end until a non-digit
            // or the start.
            while (offset >= 0 &&
                   lastsList[offset] >= '0' &&
                   lastsList[offset] <= '9')
            {
                offset--;
                number_width++;
            }

            if (number_width == 0)
                // send back an empty string, one will be supplied as needed
                return "";

            try
            {
                // offset ends on the last non-digit, or -1 when the whole code is digits. So
                // offset+1 is where the number starts.
                string numpart = lastsList.Substring(offset + 1);
                // A digit run too large for int makes Parse throw, and the catch below turns that
                // into "".
                int number = int.Parse(numpart);

                ++number;

                // The "D" format pads with leading zeros to the original width. For example, "7"
                // with width 3 becomes "007".
                return lastsList.Substring(0, offset + 1) + number.ToString("D" + number_width);
            }
            catch
            {
                return "";
            }
        }

        #endregion


        /// <summary>
        /// Includes any enclosing BowTieGroup in the path.
        /// </summary>
        public Entity[] GetPathTo(Entity et)
        {
            return GetPathTo(et, true);
        }

        /// <summary>
        /// Returns null for a null entity. Otherwise it returns et plus the parents that
        /// GetParentsUntilTrue collects, reversed. Callers here treat the last element as et and
        /// each element's predecessor as its parent. With includeBowTieGroup false, the walk also
        /// stops at a BowTieGroup.
        /// </summary>
        public Entity[] GetPathTo(Entity et, bool includeBowTieGroup) {
            if (et == null)
                return null;

            // The top-level nodes of the case-file tree serve as stop markers for the parent walk.
            Entity[] ets = et.OwningBowTieCaseFile.GetUiContentsOfCaseFileTreeNode();

            IEnumerable<BowTieXP.Data.Entity> path =
            et.GetParentsUntilTrue((the) =>
            {
                //this bit is needed because the
                //root of the case file is not an
                //entity
                if (ets.Contains(the) ||
                ((the is BowTieGroup) && !includeBowTieGroup) )
                    return true;

                return false;
            }, false);

            List<Entity> patho = new List<Entity>();
            
            patho.Add(et);
            patho.AddRange(path);
            // Reversal turns the walk order into top-down order, with et at the end.
            patho.Reverse();

            return patho.ToArray();
        }

        /// <summary>
        /// Tree node for an excerpt: the entity it shows, plus its child nodes in insertion order.
        /// </summary>
        public class EntityItem 
        {
            public EntityItem(Entity tag) 
            {
                this.Tag = tag;
                this.Items = new List<EntityItem>();
            }
            public Entity Tag { get; private set; }
            public List<EntityItem> Items { get; private set; }
        }

        /// <summary>
        /// creates a tree of nodes exactly as they are in the case file 
        /// tree with no higher levels, and with all duplciates removed.
        /// </summary>
        /// <param name="ets"></param>
        /// <returns></returns>
        public List<EntityItem> BuildExcerptTree(IList<Entity> ets)
        {
            // Each entity's full path is merged into one forest. The ix dictionary maps entity to
            // node, so an entity that several paths share appears only once. An empty input gives
            // an empty list.
            List<EntityItem> eeItems = new List<EntityItem>();

            if (ets.Count > 0)
            {
                Dictionary<Entity, EntityItem> ix = new Dictionary<Entity, EntityItem>();

                foreach (Entity item in ets)
                {
                    BuildExcerptTreeImpl(item, eeItems, ix);
                }
            }

            return eeItems;
        }

        private void BuildExcerptTreeImpl(Entity et, List<EntityItem> items, Dictionary<Entity, EntityItem> pall)
        {
            // Nodes are created top-down along the path, so a parent's node is always in the
            // dictionary before its child needs it.
            Entity[] ets = Inst.GetPathTo(et);

            for (int i = 0; i < ets.Length; i++)
            {
                Entity aetP = null;
                if (i > 0)
                    aetP = ets[i - 1];

                Entity aet = ets[i];

                BuildExcerptTreeImplImpl(aetP, aet, items, pall);
            }
        }

        /// <summary>
        /// Returns the node already made for etCurrent if there is one, so shared ancestors and
        /// duplicate inputs are not added twice. A new node goes under its parent's node, or into
        /// the root list when it has no parent.
        /// </summary>
        private EntityItem BuildExcerptTreeImplImpl(
            Entity etParent,
            Entity etCurrent,
            List<EntityItem> items,
            Dictionary<Entity, EntityItem> pall
            )
        {
            if (pall.ContainsKey(etCurrent))
                return pall[etCurrent];

            EntityItem eemm = new EntityItem(etCurrent);
            pall[etCurrent] = eemm;

            if (etParent == null)
                items.Add(eemm);
            else
                pall[etParent].Items.Add(eemm);

            return eemm;
        }

        /// <summary>
        /// Builds a forest of the case-file contents, starting from the top-level collections. It
        /// keeps only entities whose type lies on a route to the leaf type and which are, or
        /// contain, an entity of that type. Empty branches are left out.
        /// </summary>
        public List<EntityItem> BuildExcerptTreeWithLeafsOfType(
             BowTieCaseFile bc, 
             Type leaf )
        {
            List<EntityItem> eets = new List<EntityItem>();

            Dictionary<Entity, EntityItem> pall = new Dictionary<Entity, EntityItem>();

            // The allowed types are computed once and then used to cut off whole subtrees during
            // the walk.
            List<Type> typeTree = this.GetTypeTreeWithLeafType(bc, leaf); 

            List<Entity> ets1 = bc.GetTopLevelCollections();

            foreach (Entity have in ets1)
            {
                BuildExcerptTreeWithLeafsOfTypeImpl(typeTree, 
                                                    leaf, 
                                                    null, 
                                                    have, 
                                                    pall, 
                                                    eets);
            }

            return eets;
        }

        /// <summary>
        /// Returns every node whose entity's exact runtime type is t, in depth-first pre-order:
        /// each parent comes before its children. Subclasses of t are not matched.
        /// </summary>
        public List<Entity> GetFlatListFromItems(List<EntityItem> items, Type t)
        {
            List<Entity> flat = new List<BowTieXP.Data.Entity>();

            foreach(EntityItem ee in items)
                GetFlatListFromItemsImp(ee, t, flat);
            
            return flat;
        }

        private void GetFlatListFromItemsImp(EntityItem cws, Type t, List<Entity> flat)
        {
            if ( cws.Tag.GetType() == t )
                flat.Add(cws.Tag);

            foreach (EntityItem eei in cws.Items )
                GetFlatListFromItemsImp(eei, t, flat);
        }

        /// <summary>
        /// Finds, from each top-level collection, the entity types that lead down through
        /// non-linked child collections to the leaf type. The reversed list is a visited set shared
        /// by all searches. So a type explored while searching from one top-level collection is
        /// skipped when searching from later ones.
        /// </summary>
        public List<Type> GetTypeTreeWithLeafType(BowTieCaseFile bc, Type leaf)
        {
            List<Type> rootbranches = new List<Type>();
            List<Type> reversed = new List<Type>();

            List<Entity> ets1 = bc.GetTopLevelCollections();

            foreach (Entity have in ets1)
            {
                List<Type> branches = new List<Type>();

                if (GetTypeTreeWithLeafTypeImpl(have.GetEntityType(), leaf, branches, reversed))
                {
                    // The top-level entity's own runtime type is added as well, because the tree
                    // walk checks the runtime type of each entity it visits.
                    rootbranches.Add(have.GetType());

                    foreach (Type x in branches)
                        if (!rootbranches.Contains(x))
                            rootbranches.Add(x);
                }
            }

            if (rootbranches.Any())
            {
                List<Type> branches = new List<Type>();

                // This second search starts at the leaf type itself. It adds the types below the
                // leaf that lead back to the leaf, which covers leaves nested under other leaves.
                // It runs only when some route was found.
                if (GetTypeTreeWithLeafTypeImpl(leaf, leaf, branches, reversed))
                {
                    foreach(Type t in branches)
                        if (!rootbranches.Contains(t))
                            rootbranches.Add(t);
                }
            }

            return rootbranches;
        }

        /// <summary>
        /// Depth-first search over the child-collection item types of currType, with
        /// multipleRiskFactorExclude as the visited set. For example, if A holds Bs and B holds
        /// Leafs, a search from A makes a route [B], extends it to [B, Leaf], and appends that
        /// route to branches. A route is appended only when it reaches the target, so dead ends
        /// leave branches unchanged.
        /// </summary>
        private bool GetTypeTreeWithLeafTypeImpl(Type currType, Type target, List<Type> branches, List<Type> multipleRiskFactorExclude)
        {
            bool found = false;

            // Marking a type before its children are explored stops cycles between types from
            // recursing forever.
            if ( multipleRiskFactorExclude.Contains( currType ) )
                return found;

            multipleRiskFactorExclude.Add(currType);

            List<EntityChildCollectionInfo> eci = Entity.GetNonLinkedChildCollectionInfosForType(currType).ToList();

            foreach (EntityChildCollectionInfo ec in eci)
            {
                // A collection of the target type ends this branch. The target itself is not
                // descended into here.
                if (ec.CollectionItemType == target)
                {
                    if (! branches.Contains(target))
                        branches.Add(target);

                    found = true;
                }
                else
                {
                    // A collection holding the same type as its owner adds nothing new to the type
                    // route, so it is skipped.
                    if (currType == ec.CollectionItemType)
                        continue;
                    
                    // already been in this collection..
                    if (branches.Contains(ec.CollectionItemType))
                        continue;

                    List<Type> singleCollectionRoute = new List<Type>();

                    singleCollectionRoute.Add(ec.CollectionItemType);

                    if (GetTypeTreeWithLeafTypeImpl(ec.CollectionItemType, target, singleCollectionRoute, multipleRiskFactorExclude))
                    {
                        branches.AddRange(singleCollectionRoute);
                        found = true; 
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Adds current under parentImp's node when its type is allowed and it holds a leaf, then
        /// recurses into all its child collections. The parent's node is always registered before
        /// any child is visited, so the pall[parentImp] lookup finds it.
        /// </summary>
        void BuildExcerptTreeWithLeafsOfTypeImpl(
            List<Type> typeTree,
            Type leaf,
            Entity parentImp,
            Entity current, 
            Dictionary<Entity, EntityItem> pall, 
            List<EntityItem> eeItems )
        {
            Type currentType = current.GetType();

            if ( !typeTree.Contains(currentType) )
                return;

            if ( GetTypeTreeWithLeafTypeImplLeafContainProve(current, leaf ))
            {
                
                EntityItem ee = new EntityItem( current );

                pall[current] = ee;

                if ( parentImp == null )
                    eeItems.Add(ee);
                else
                {
                    pall[parentImp].Items.Add(ee);
                }

                // Children come from GetChildCollectionInfos here, while the leaf check uses the
                // non-linked infos.
                List<EntityChildCollectionInfo> eci = current.GetChildCollectionInfos().ToList();

                foreach (EntityChildCollectionInfo ec in eci)
                    foreach (Entity etchild in ec.Collection)
                        BuildExcerptTreeWithLeafsOfTypeImpl(typeTree, leaf, current, etchild, pall, eeItems);
            }
        }

        /// <summary>
        /// True when ent is of the leaf type, or when some non-linked child collection is typed for
        /// the leaf and is not empty. Otherwise it searches the children depth-first and stops at
        /// the first hit.
        /// </summary>
        private bool GetTypeTreeWithLeafTypeImplLeafContainProve(Entity ent, Type leaf)
        {
            if (ent.GetType() == leaf)
                return true;

            List<EntityChildCollectionInfo> eci = 
                ent.GetNonLinkedChildCollectionInfos().ToList();

            foreach (EntityChildCollectionInfo ec in eci)
            {
                if (
                    ec.CollectionItemType == leaf &&
                    ec.Collection.Count > 0)
                    return true;

                foreach (Entity kid in ec.Collection)
                {
                    if (GetTypeTreeWithLeafTypeImplLeafContainProve(kid, leaf) )
                        return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Walks up the parent chain for as long as the parent has exactly the same type as entity.
        /// It records Code and Name at each level, then reverses, so the outermost comes first. For
        /// example, nested items "1" &gt; "1.2" &gt; "1.2.3", starting from "1.2.3", give those
        /// three CodeName entries in that order. A null entity gives an empty list.
        /// </summary>
        public ArrayList GetAllNestedEntityCodesAndNamesFromRootToLeaf(Entity entity)
        {
            ArrayList codes = new ArrayList ();
            if ( entity == null )
                return codes;

            PropertyInfo pc = entity.GetType().GetProperty(codePropertyName);
            PropertyInfo pn = entity.GetType().GetProperty(namePropertyName);

            Entity wrkEnt = entity;

            while (wrkEnt != null && wrkEnt.GetType() == entity.GetType())
            {
                CodeName codeName = new CodeName ();
                codeName.Name = "";
                codeName.Code = 
                    (string)entity.GetType().GetProperty(codePropertyName).GetValue(wrkEnt, new object[] { });

                // A type without a Name property still works, and its entries keep Name as "".
                if (pn != (PropertyInfo)null)
                {
                    codeName.Name =
                       (string)entity.GetType().GetProperty(namePropertyName).GetValue(wrkEnt, new object[] { });
                }

                codes.Add(codeName);

                wrkEnt = wrkEnt.Parent;
            }

            codes.Reverse();

            return codes;
        }

        /// <summary>
        /// Follows codesPath one level at a time. Codes are matched after trimming and without
        /// regard to case, and the search goes down into the first same-typed child list of each
        /// match. Each element of codesPath must be a string, because the foreach casts it. The
        /// method returns null on the first missing code, and also when the path is empty.
        /// </summary>
        public Entity FindNestedLeaf( 
            IBowTieList rootList, 
            ArrayList codesPath )
        {
            IBowTieList wrk = rootList;
            Type targetType = rootList.ItemType;
            PropertyInfo pinfo =
                     targetType.GetProperty(codePropertyName);
            Entity findEnt = null;

            foreach (string findCode in codesPath) 
            {
                findEnt = null;

                foreach (Entity ent in wrk) 
                {
                   string code = 
                        (string)pinfo.GetValue(ent, new object[]{} );

                    if ( 0 == string.Compare(
                        code.Trim(), 
                        findCode.Trim(), 
                        ignoreCase:true))
                    {
                        findEnt = ent;
                        break;
                    }
                }

                if (findEnt == null)
                {
                    // not there with these codes.
                    return null;
                }

                // The next code is searched among the children of the match, so codesPath runs
                // from the outermost level inward.
                wrk = FindBowTieListFromParentEntity ( findEnt );
            }

            return findEnt;
        }

        /// <summary>
        /// Works like FindNestedLeaf but takes CodeName entries. A missing level is created from
        /// its Code and Name and added to the current list, so the whole chain exists afterwards.
        /// It returns the deepest entity, or null for an empty list.
        /// </summary>
        public Entity CreateNestedEntityHierarchy(
            IBowTieList targetRootList, 
            ArrayList codeNames )
        {
           IBowTieList wrk = targetRootList;
            // Every level is created as the root list's item type. That matches
            // FindBowTieListFromParentEntity, which only descends into lists of the entity's own
            // type.
            Type targetType = targetRootList.ItemType;
            PropertyInfo pinfoCode = targetType.GetProperty(codePropertyName);
            PropertyInfo pinfoName = targetType.GetProperty(namePropertyName);

            BowTieCaseFile caseFile = targetRootList.Owner.OwningBowTieCaseFile;
            Entity findEnt = null;

            foreach (CodeName codeName in codeNames)
            {
                findEnt = null;
                string findCode = codeName.Code;
                string findName = codeName.Name;

                foreach (Entity ent in wrk)
                {
                    string code = (string)pinfoCode.GetValue (ent, new object[] { });

                    if (0 == string.Compare(
                        code.Trim(),
                        findCode.Trim(),
                        ignoreCase: true))
                    {
                        findEnt = ent;
                        break;
                    }
                }

                if (findEnt == null)
                {
                    // not there with these codes.
                    findEnt = (Entity)Activator.CreateInstance(targetType, new object[] { caseFile } );

                    // Code and Name are set inside one BeginEdit/EndEdit pair.
                    findEnt.BeginEdit();
                    pinfoCode.SetValue( findEnt, findCode, null );
                    pinfoName.SetValue( findEnt, findName, null );
                    findEnt.EndEdit();

                    int y = wrk.Add(findEnt);
                }

                wrk = FindBowTieListFromParentEntity(findEnt);
            }

            return findEnt;
        }

        /// <summary>
        /// returns the first child collection of the entity
        /// that has the same data type as the entity itself
        /// </summary>
        private IBowTieList FindBowTieListFromParentEntity(Entity e)
        {
            // Returns null when no child list matches, which ends the descent in the callers.
            foreach (IBowTieList well in e.GetChildCollections())
                if (well.ItemType == e.GetType())
                {
                    return well;
                }

            return null;
        }

        /// <summary>
        /// Groups entities by their shortened display text, ignoring case, and sorts the groups by
        /// that text. Within each group, entities keep their input order. Each group gets labels
        /// from GetMenuSubTitles, which add context only as far as needed to tell the members
        /// apart. A null input gives null.
        /// </summary>
        public (Entity entity, string menuText) [] GetMenuTitles(
            IEnumerable<Entity>entities, 
            int entityTextMaxLength = 40)
        {
            if ( entities == null )
                return null;

            List<ValueTuple<Entity, string>> orderedRes = new List<(Entity entity, string menuText)>();

            Dictionary<string, List<Entity>> entities1 = new Dictionary<string, List<Entity>>(StringComparer.OrdinalIgnoreCase);

            foreach (Entity entity in entities)
            {
                // Lowercasing does not change the grouping, since the dictionary already compares
                // keys without regard to case.
                string descd1 = entity.GetShortenedText( entityTextMaxLength, false ).ToLowerInvariant();

                List<Entity> entityset;
                if (!entities1.TryGetValue(descd1, out entityset))
                {
                    entityset = new List<Entity>();
                    entities1[ descd1 ] = entityset;
                }

                entityset.Add(entity);
            }

            foreach (string txtkey in entities1.Keys.OrderBy<string, string>(t => t))
            {
                Entity[] ents = entities1[txtkey].ToArray();
                string[] subTitles = this.GetMenuSubTitles( ents, entityTextMaxLength );

                for (int i = 0; i < ents.Length; i++)
                {
                    orderedRes.Add( (ents[i], subTitles[i] ));
                }
            }

            return   orderedRes.ToArray();
        }

        /// <summary>
        /// Builds the label as an optional localized prefix, then the type abbreviation, then the
        /// shortened text. A BowTieControl or Hazard with a non-null global reference gets
        /// EntityUtility_Loc. One that has local copies instead gets EntityUtility_Glo. Any other
        /// entity gets no prefix.
        /// </summary>
        private string GetTitle(Entity current, int entityTextMaxLength)
        {
            string abrev = "";

            if (current is BowTieControl)
            {
                BowTieControl c = current as BowTieControl;
                if (!c.GlobalBowTieControl.IsNullValue)
                {
                    abrev = LocalizedStrings.EntityUtility_Loc;
                }
                else if (c.HasLocalBowTieControl)
                {
                    abrev = LocalizedStrings.EntityUtility_Glo;
                }
            }
            else if (current is Hazard)
            {
                Hazard c = current as Hazard;
                if (!c.GlobalHazard.IsNullValue)
                {
                    abrev = LocalizedStrings.EntityUtility_Loc;
                }
                else if (c.HasLocalHazard)
                {
                    abrev = LocalizedStrings.EntityUtility_Glo;
                }
            }
            if (!string.IsNullOrEmpty(abrev))
            {
                abrev += " ";
            }

            return abrev + current.GetAbbreviatedTypeDescription() + " " + current.GetShortenedText(entityTextMaxLength, true);
        }

        /// <summary>
        /// gets the menu titles for the parents of each member of the
        /// enumeration, but does so always cutting back until the title
        /// text (parents) are different enough. with that first constraint
        /// it then ensures that you have ALL non-dupllicate items, relaxing
        /// the constraint of how many context parent nodes.
        /// </summary>
        private string[] GetMenuSubTitles(Entity[] entities, int entityTextMaxLength)
        {
            if (entities == null || entities.Length == 0)
                return new string[0];

            // Group or incident names are appended only when the case file holds more than one of
            // them; with just one, the name would not tell anything apart.
            bool incidentsAreExpected = entities[0].OwningBowTieCaseFile.Incidents.Incidents.Count > 1;
            bool bowTieGroupsAreExpected = entities[0].OwningBowTieCaseFile.BowTieGroupContainer.BowTieGroups.Count > 1;

            if (entities.Length == 1)
            {
                Entity current = entities[0];
                Entity[] path = Inst.GetPathTo(current, true);

                string title = GetTitle(current, entityTextMaxLength);

                BuildSubTitle(current, path, incidentsAreExpected, bowTieGroupsAreExpected, entityTextMaxLength, ref title);

                return new string[] {title};
            }
            else
            {
                List<string[]> concatenatedParentsArrays = new List<string[]>();
                List<Entity[]> pathsExpanded = new List<Entity[]>();

                foreach (Entity current in entities)
                {
                    Entity[] path = Inst.GetPathTo(current, true);
                    pathsExpanded.Add(path);


                    // The path is reversed and its first element skipped, which drops the entity
                    // itself. That leaves the parent titles, nearest first, so index j is the
                    // ancestor j+1 levels up.
                    string[] titles = Enumerable.Reverse(path).Skip(1).Select(p => GetTitle(p, entityTextMaxLength)).ToArray();

                    concatenatedParentsArrays.Add(titles);

                }

                int maxLenth = concatenatedParentsArrays.Max(t => t.Length);

                // When no entity has a parent, only each entity's own title and the group and
                // incident suffixes can be shown.
                if (maxLenth == 0)
                {
                    // none of the items have any parents at all...

                    string [] buildent = new string[entities.Length];

                    for (int j = 0; j < entities.Length; j++)
                        {
                        Entity current = entities[j];
                        string title = GetTitle(current, entityTextMaxLength);
                        BuildSubTitle(current, pathsExpanded[j], incidentsAreExpected, bowTieGroupsAreExpected, entityTextMaxLength, ref title);
                        buildent[j] = title;
                    }

                    return buildent.ToArray();
                }

                int maxDistinct = 0;
                string[] choice = null;

                // Tries each ancestor depth in turn and counts how many different labels it gives
                // across the entities. An entity with a shorter path reuses its topmost ancestor,
                // and one with no parents uses "". The test is >=, so on a tie the deeper level
                // wins.
                for (int j = 0; j < maxLenth; j++)
                {
                    HashSet<string> distinctCount = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    string[] curArr = new string[entities.Length];

                    for (int i = 0; i < entities.Length; i++)
                    {
                        string[] arr = concatenatedParentsArrays[i];
                        string str;
                        if (arr.Length == 0)
                            str = "";
                        else if (j >= arr.Length)
                            str = arr[arr.Length - 1];
                        else
                            str = arr[j];

                        curArr[i] = str;

                        distinctCount.Add(str);
                    }

                    int distinct = distinctCount.Count;

                    if (distinct >= maxDistinct)
                    {
                        maxDistinct = distinct;
                        choice = curArr;
                    }

                    // As soon as one depth makes every label distinct, higher levels are not
                    // examined. For example, parents [P1, G] and [P2, G] are all distinct at depth
                    // 0, so the labels become "T / P1" and "T / P2".
                    if (distinct == concatenatedParentsArrays.Count)
                        // no need to look any higher
                        break;
                }
                string[] titlesFinal = new string[entities.Length];

                // choice is never null here, because the first depth always passes the >= 0 test.
                if (maxDistinct == concatenatedParentsArrays.Count )
                {
                    for (int j = 0; j < entities.Length; j++)
                    {
                        Entity current = entities[j];
                        string title = GetTitle(current, entityTextMaxLength);
                        string subtitle = choice[j];
                        string title2 = subtitle.Length > 0 ? title + " / " + subtitle : title;
                        BuildSubTitle(current, pathsExpanded[j], incidentsAreExpected, bowTieGroupsAreExpected, entityTextMaxLength, ref title2);
                        titlesFinal[j] = title2;
                    }
                }
                else
                {
                    // bail out, since context cannot be shown, the UI information, stripped out
                    // just a description and parent node

                    for (int i = 0; i < entities.Length; i++)
                    {
                        Entity ent = entities[i];
                        Entity pa = ent.Parent;
                        string nm1 = GetTitle(entities[i], entityTextMaxLength );

                        string nm2 = pa != null ? GetTitle(pa, entityTextMaxLength) : "";
                        string nm3 = choice[i];

                        string all;
                        // Fallback label: title, immediate parent, then the best ancestor found.
                        // The ancestor is left out when it matches the parent, and both are left
                        // out when the entity has no parent.
                        if (nm2.Length == 0)
                            all = nm1;
                        else if (nm2 == nm3)
                            all = nm1 + " / " + nm2;
                        else
                            all = nm1 + " / " + nm2 + " / " + nm3;

                        BuildSubTitle(entities[i], pathsExpanded[i], incidentsAreExpected, bowTieGroupsAreExpected, entityTextMaxLength, ref all);

                        titlesFinal[i] = all;
                    }
                }

                return titlesFinal;
            }
        }

        /// <summary>
        /// Appends " / " plus the title of the enclosing BowTieGroup, then of the enclosing
        /// Incident, each only when more than one exists and the title does not already contain it.
        /// Incidents and groups themselves get no suffix.
        /// </summary>
        private void BuildSubTitle(Entity current, Entity[] path, bool incidentsAreExpected, bool bowTieGroupsAreExpected, int entityTextMaxLength, ref string title)
        {
            if (current is Incidents.Incident)
                return;

            if (current is BowTieGroup)
                return;

            if (bowTieGroupsAreExpected)
            {
                Entity bowtie = path.FirstOrDefault(cb => cb is BowTieGroup);

                if (bowtie != null)
                {
                    string bowTieName = GetTitle(bowtie, entityTextMaxLength);

                    if (title.IndexOf(bowTieName) < 0)
                        title = title + " / " + bowTieName;

                }
            }
            if (incidentsAreExpected)
            {
                Entity incident = path.FirstOrDefault( cb => cb is Incident );

                if (incident != null)
                {
                    string incidentName = GetTitle(incident, entityTextMaxLength);

                    if (title.IndexOf(incidentName) < 0)
                        title = title + " / " + incidentName;

                }
            }
        }


        /// <summary>
        /// One level of a code path: the Code and Name that
        /// GetAllNestedEntityCodesAndNamesFromRootToLeaf produces and CreateNestedEntityHierarchy
        /// consumes.
        /// </summary>
        public class CodeName
        {
            public string Code;
            public string Name;
        }
    }
}
