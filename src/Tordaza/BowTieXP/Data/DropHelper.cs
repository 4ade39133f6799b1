/*
 * Decides whether entities can be dropped onto a target entity and then carries the drop out, for
 * two kinds of input: live Entity objects already in a case file and ClipEntity descriptions. Each
 * path runs in two phases. GetDropSpecs either rejects the whole drop with an empty array or
 * returns one DropSpec per candidate, in candidate order. Drop then groups candidates by action
 * into chunk objects and asks every chunk to resolve its destination before anything changes; only
 * when resolution succeeds are all chunks performed inside one CommandManager transaction.
 * Properties and link collections that receive entities are reported to DisplayOptionsAutoAdapter
 * as display-option suggestions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.UI;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Holds no static fields; per-drop state lives only in the locals and nested chunk objects,
    /// while the side effects go through the CommandManager.Inst and DisplayOptionsAutoAdapter.Inst
    /// singletons.
    /// </summary>
    public static class DropHelper
    {
        /// <summary>
        /// Returns true only when GetDropSpecs yields a non-empty array with no None entry; every
        /// early rejection in GetDropSpecs produces an empty array and therefore false.
        /// </summary>
        public static bool CanDrop(Entity target, IBowTieList collection, List<Entity> dropCandidates)
        {
            var specs = DropHelper.GetDropSpecs(target, collection, dropCandidates);
            return DropHelper.CanDrop(specs);
        }

        /// <summary>
        /// Never returns null: a rejected drop is an empty array, an accepted one is an array whose
        /// index i is the spec for dropCandidates[i]. The guards run before any collection or
        /// property is examined, so the first rule that fails decides the outcome for every
        /// candidate at once.
        /// </summary>
        public static DropSpec[] GetDropSpecs(Entity target, IBowTieList specificTargetCollection, List<Entity> dropCandidates)
        {
            // Null target, a target outside the case file tree, a read-only target, a
            // QuestionAnswer target and a null or empty candidate list all mean the drop is
            // refused.
            if (target == null) return new DropSpec[0];
            if (!target.IsPartOfCaseFileTree) return new DropSpec[0];
            if (target.IsReadOnly) return new DropSpec[0];
            if (target is QuestionAnswer) return new DropSpec[0];
            // A specific collection must be owned by the target itself; a collection belonging to
            // any other entity refuses the drop rather than being searched for.
            if (specificTargetCollection != null && (specificTargetCollection.Owner != target)) return new DropSpec[0];
            if (dropCandidates == null) return new DropSpec[0];
            if (dropCandidates.Count == 0) return new DropSpec[0];

            // A QuestionAnswer is never allowed as a drop candidate
            foreach (var candidate in dropCandidates) if (candidate is QuestionAnswer) return new DropSpec[0];

            // Consxider special cases
            if ((target is Hazard) && dropCandidates.Any(c => c is Hazard)) return new DropSpec[0];
            // As with hazards just above, a single BowTieControl anywhere in the candidate list
            // refuses the drop onto a BowTieControl, even if the other candidates would fit.
            if ((target is BowTieControl) && dropCandidates.Any(c => c is BowTieControl)) return new DropSpec[0];

            // Questions may only be dropped on a questionnaire of the same Audit; candidates that
            // are not Question are not checked by this rule.
            if (target is Questionnaire)
            {
                var q = (Questionnaire)target;
                var dropCandidateQuestions = dropCandidates.OfType<Question>();
                if (dropCandidateQuestions.Any(ca => ca.Audit != q.Audit)) return new DropSpec[0];
            }

            // Timeline actors and timeline columns are refused as drops onto an incident diagram
            // in this live-entity path.
            if (target is IncidentDiagram)
            {
                foreach (var dropcand in dropCandidates)
                {
                    if (dropcand is TimelineActor) return new DropSpec[0];
                    if (dropcand is TimelineColumn) return new DropSpec[0];
                }
            }

            // A maturity level may only be dropped on an objective that shares its Framework;
            // other candidate types pass this rule unchecked.
            if (target is Objective objective)
            {
                foreach (var dropcand in dropCandidates)
                {
                    if (dropcand is MaturityLevel ml)
                    {
                        if (ml.Framework != objective.Framework)
                            return new DropSpec[0];
                    }
                }
            }

            // A Part may only be dropped on a system with the same SystemGroup; one mismatching
            // part refuses the whole drop.
            if (target is BowTieSystem system)
            {
                foreach (var dropcand in dropCandidates)
                {
                    if (dropcand is Part p)
                    {
                        if (p.SystemGroup != system.SystemGroup)
                        {
                            return new DropSpec[0];
                        }
                    }
                }
            }

            // Precondition: an incident event's parent is an IncidentDiagram, because the parent
            // is cast explicitly rather than with "as".
            if (target is BaseIncidentEvent)
            {
                // for non-barrier-based methodologies, only these events can appear on a timeline
                var diagram = (IncidentDiagram)target.Parent;
                // When the diagram is not barrier-based, any hazard, threat, consequence or
                // escalation factor among the candidates refuses the drop.
                if (!diagram.IsBarrierBasedMethodology)
                {
                    foreach (var dropcand in dropCandidates)
                    {
                        if (dropcand is Hazard || dropcand is Threat || dropcand is Consequence || dropcand is EscalationFactor)
                            return new DropSpec[0];
                    }
                }
            }

            // determine the non-null object valued properties on the target
            var storeProps = new List<EntityPropertyInfo>();

            // determine the propertie's collections
            var collections = target.GetChildCollectionInfos();

            // If a targeted sub-collection is given, then we change 'collections' array to contain only that target.
            if (specificTargetCollection != null)
            {
                // Narrows the searched collections to the one the caller named, looked up by
                // reference among the target's child collection infos.
                EntityChildCollectionInfo targetCollection = null;
                bool targetCollectionFoundWithin = false;
                foreach (var childCollInfo in collections)
                {
                    if (childCollInfo.Collection == specificTargetCollection)
                    {
                        targetCollection = childCollInfo;
                        targetCollectionFoundWithin = true;
                        break;
                    }
                }
                // The owner check above has already passed here, so a collection owned by the
                // target but absent from its child collection infos is treated as an internal
                // error and throws instead of returning an empty array.
                if (!targetCollectionFoundWithin)
                    throw new ApplicationException("Specific Target collection can not be found within target child collections.");
                else
                    collections = new EntityChildCollectionInfo[] { targetCollection };
            }

            // Deal with the (coercible) property of the target
            var props = target.GetEditableEntityPropertyInfos();
            // Only editable properties whose type derives from Entity and passes
            // BowTieCaseFile.HasNullValue become lookup slots; this list is shared by all
            // candidates below and shrinks as slots are claimed.
            foreach (var propinfo in props) if ((propinfo.PropertyType.IsSubclassOf(typeof(Entity))) &&
                        BowTieCaseFile.HasNullValue(propinfo.PropertyType))
                    storeProps.Add(propinfo);

            // Filled in candidate order, so result[i] always describes dropCandidates[i].
            var result = new DropSpec[dropCandidates.Count];

            // Check each candidate
            for (int i = 0; i < dropCandidates.Count; i++)
             {
                 var candidate = dropCandidates[i];

                 // Every candidate is judged against the same collections but against the
                 // storeProps list as left by the earlier candidates.
                 var spec = DoGetDropSpec(target, specificTargetCollection, collections, storeProps, candidate);
                 // All or nothing: with three candidates where the second gets None, the whole
                 // call returns an empty array even though the first already had a spec.
                 if (spec.Action == DropAction.None) return new DropSpec[0];

                 // Example: a target with exactly one matching property and two candidates of that
                 // type; the first claims the property, the second no longer sees it and must fit
                 // a collection, or the drop is refused.
                 if (spec.Action == DropAction.SetAsLookUpProperty) storeProps.Remove(spec.Property); // For validation purposes. Prevent that two bound properties (#Person1#, #Person2#) in the same entity accept the 'same' droppee.
                 result[i] = spec;
             }
             return result;
        }


        /// <summary>
        /// Tries the outcomes in a fixed priority: link into a link collection first, then a lookup
        /// property, then a coerced structural child, else None. A link needs the candidate to have
        /// a parent, to sit in the same case file as the target and to be of a linkable type.
        /// </summary>
        static DropSpec DoGetDropSpec(Entity target, IBowTieList specificTargetCollection, EntityChildCollectionInfo[] collections, List<EntityPropertyInfo> storeProps, Entity dropCandidate)
        {
            // Add as link, but not a document link onto an action
            if (dropCandidate.Parent != null &&
               (dropCandidate.OwningBowTieCaseFile == target.OwningBowTieCaseFile) &&
               BowTieCaseFile.IsLinkable(dropCandidate.GetType()))
            {
                // The link branch is skipped for a DocumentLink dropped on an Action, so that pair
                // can only end up as a property or structural child.
                if (!(target is Action && dropCandidate is DocumentLink))
                {
                    foreach (var childCollInfo in collections)
                    {
                        // The link collection's item type must equal the candidate's runtime type
                        // exactly; a collection of a base type does not match.
                        if (childCollInfo.IsLinkCollection && childCollInfo.CollectionItemType == dropCandidate.GetType())
                            return DropSpec.ForLink(dropCandidate.GetType());
                    }
                }
            }

            // add to a property first
            if ((specificTargetCollection == null) && (dropCandidate.Parent != null) && BowTieCaseFile.HasNullValue(dropCandidate.GetType()) &&
                (dropCandidate.OwningBowTieCaseFile == target.OwningBowTieCaseFile))
            {
                // Incident Event types #TimelineLocation& and #TimelineActor@s# should not be dropped into their previous respecive property slots
                // because the user most likely wants to create a new timeline actor or timeline location on the incident diagram to instantiate the event.
                var checkSlot = true;
                // Timeline actors and locations start with the slot check disabled; it is
                // re-enabled only when the target is a TimelineEvent whose Incident is the very
                // diagram that parents the candidate.
                if (dropCandidate is TimelineActor || dropCandidate is TimelineLocation)
                {
                    checkSlot = false;
                    // Any other target keeps checkSlot false, so such a candidate never becomes a
                    // lookup value there and falls through to the collection checks.
                    if (target is TimelineEvent casted)
                    {
                        if (casted.Incident != null)
                        {
                            // The "as" cast yields null when the candidate's parent is not an
                            // IncidentDiagram, which leaves checkSlot false.
                            var dgr = dropCandidate.Parent as IncidentDiagram;;
                            if ((dgr != null) && object.ReferenceEquals(dgr, casted.Incident))
                                checkSlot = true;
                        }
                    }
                }

                // Any BaseIncidentEvent skips the property search entirely, so it can only be
                // accepted by the structural collection loop below.
                if (!(dropCandidate is BaseIncidentEvent)) // BBM factor events can only be placed on a barrier diagram timeline
                {
                    var candidateType = dropCandidate.GetType();
                    // The first storeProps entry whose type equals the candidate's runtime type
                    // wins; a property typed as a base class does not match.
                    foreach (var prop in storeProps)
                    {
                        // Lookup property value
                        if (prop.PropertyType == candidateType && checkSlot)
                            return DropSpec.ForLookUpProperty(candidateType, prop);
                    }
                }

            }

            // add to the collections last.
            foreach (var childCollInfo in collections)
            {
                // A structural collection whose item type differs from the candidate's type is
                // used when the candidate can be coerced into it; a collection of exactly the
                // candidate's own type is skipped, so a live entity dropped there gets None unless
                // it was linked or assigned above.
                if (!(childCollInfo.IsLinkCollection) && childCollInfo.CollectionItemType != dropCandidate.GetType())
                if (dropCandidate.IsCoercibleToCollection(childCollInfo.Collection))
                    return DropSpec.ForStructure(childCollInfo.CollectionItemType);
            }
            // None here makes GetDropSpecs refuse the whole drop.
            return DropSpec.ForNone();
        }

        /// <summary>
        /// Same decision as the live-entity CanDrop but for clipboard entities, with the two flags
        /// passed through to GetDropSpecs.
        /// </summary>
        public static bool CanDrop(Entity target, IBowTieList specificTargetCollection, List<ClipEntity> dropCandidates, bool autoFixLinkIssues, bool autoFixLookupIssues)
        {
            var specs = DropHelper.GetDropSpecs(target, specificTargetCollection, dropCandidates, autoFixLinkIssues, autoFixLookupIssues);
            return DropHelper.CanDrop(specs);
        }

        /// <summary>
        /// Differs from the live-entity version: a read-only target may still accept children,
        /// foreign-methodology types are checked through the candidates' whole child trees,
        /// collections are pruned for incident controls and widened with edge collections, and the
        /// per-candidate order of outcomes is different.
        /// </summary>
        public static DropSpec[] GetDropSpecs(Entity target, IBowTieList specificTargetCollection, List<ClipEntity> dropCandidates, bool autoFixLinkIssues, bool autoFixLookupIssues)
        {
            if (target == null) return new DropSpec[0];
            if (!target.IsPartOfCaseFileTree) return new DropSpec[0];
            // A read-only target is accepted only when AllowAddChildren is set and every
            // candidate's type equals the item type of one of its non-linked child collections.
            if (target.IsReadOnly)
            {
                // Readonly elements are only allowed to have more children if the case is: readonly but increasable  //for instance Global BowTie Library 

                if (!target.AllowAddChildren)
                    return new DropSpec[0];

                // allowed to drop new children onto readonly objects if the types fit the currently existing pool of children objects.
                if (!DropHelper.CheckTypesOkForReadOnlyComplex(target, dropCandidates)) return new DropSpec[0];
            };
            // The remaining guards match the live-entity version; the QuestionAnswer check below
            // compares the clip's EntityType exactly, so subclasses are not caught by it.
            if (target is QuestionAnswer) return new DropSpec[0];
            if (specificTargetCollection != null && (specificTargetCollection.Owner != target)) return new DropSpec[0];
            if (dropCandidates == null) return new DropSpec[0];
            if (dropCandidates.Count == 0) return new DropSpec[0];

            // A QuestionAnswer is never allowed as a drop candidate
            foreach (var candidate in dropCandidates) if (candidate.EntityType == typeof(QuestionAnswer)) return new DropSpec[0];

            // Types of other incident methodologies may not be dragged onto an incident diagram
            foreach (var candidate in dropCandidates) if (!DropHelper.CheckGlobalsRemainHomeInsteadOfDragged(target, candidate)) return new DropSpec[0];

            // Lookup slots for this drop; like in the live path the list is shared by all
            // candidates and shrinks as slots are claimed.
            var storeProps = new List<EntityPropertyInfo>();

            // determine the writable collections
            EntityChildCollectionInfo[] allcollections = target.GetChildCollectionInfos();
            // A copy of the target's collections, so the removals below never alter the array the
            // target returned.
            var collections = new List<EntityChildCollectionInfo>();
            collections.AddRange(allcollections);

            // IncidentDiagram
            var incidentTarget = target as IncidentDiagram;
            // On an incident diagram every candidate type must be supported by the diagram's
            // methodology; a single unsupported type refuses the drop.
            if (incidentTarget != null)
            {
                foreach (var dropCandidate in dropCandidates)
                {
                    // Only the top-level candidate type is checked here; nested children were
                    // already screened by CheckGlobalsRemainHomeInsteadOfDragged.
                    bool isAllowedOnDgram = IncidentDiagram.IsChildTypeSupportedForCurrentMethodology(incidentTarget.MethodologyType, dropCandidate.EntityType);
                    if (!isAllowedOnDgram) return new DropSpec[0];
                }
            }

            //IncidentControl can be droppped on an IncidentControl on another BbmMethodology diagram, but only to  add a new 'other' causation to an existing Bri Control.
            if (target is IncidentControl)
            {
                // Removes causation collections a drop onto this control should not reach: Bscat
                // drops BfaCausation, Tripod drops both BscatCausation and BfaCausation, Bfa drops
                // BscatCausation. A control without an Incident keeps all collections.
                var controlTarget = target as IncidentControl;
                if (controlTarget.Incident != null)
                {
                    // Other methodology types match none of these branches and leave the
                    // collections unchanged.
                    if (controlTarget.Incident.MethodologyType == IncidentDiagram.MethodologyTypes.Bscat)
                    {
                        // New control can only be of type 'other causation'
                        DropHelper.RemoveCollectionOnTargetForNonsenseDrop(collections, typeof(Tordaza.BowTieXP.Data.Incidents.Bfa.BfaCausation));
                    }
                    else if (controlTarget.Incident.MethodologyType == IncidentDiagram.MethodologyTypes.Tripod)
                    {
                        // New control can only be of type precursorcausation, i.e. hide the no-longer possible tripod causation types
                        DropHelper.RemoveCollectionOnTargetForNonsenseDrop(collections, typeof(Tordaza.BowTieXP.Data.Incidents.Bscat.BscatCausation));
                        // Both foreign causation types are removed for Tripod, leaving only the
                        // remaining causation collections as structural targets.
                        DropHelper.RemoveCollectionOnTargetForNonsenseDrop(collections, typeof(Tordaza.BowTieXP.Data.Incidents.Bfa.BfaCausation));

                    }
                    else if (controlTarget.Incident.MethodologyType == IncidentDiagram.MethodologyTypes.Bfa)
                    {
                        // New control can only be of type precursorcausation, i.e. hide the no-longer possible bfa casuation type
                        DropHelper.RemoveCollectionOnTargetForNonsenseDrop(collections, typeof(Tordaza.BowTieXP.Data.Incidents.Bscat.BscatCausation));
                    }
                }
            }

            // This pruned array serves both as the set of link collections searched and as the
            // base for the writable collections below.
            var targetCollections = collections.ToArray();
            
            // If a targeted sub-collection is given, then we change 'collections' array to contain only that target.
            // This is needed for link collections: a collection that can be indirectly in the child collections of multiple owners.
            if (specificTargetCollection != null)
            {
                // The named collection is looked up after the pruning, so naming a collection
                // removed above ends in the exception rather than an empty result.
                EntityChildCollectionInfo targetCollection = null;
                bool targetCollectionFoundWithin = false;
                foreach (var childCollInfo in targetCollections)
                {
                    if (childCollInfo.Collection == specificTargetCollection)
                    {
                        targetCollection = childCollInfo;
                        targetCollectionFoundWithin = true;
                        break;
                    }
                }
                // Not finding the collection throws ApplicationException instead of returning an
                // empty array.
                if (!targetCollectionFoundWithin)
                    throw new ApplicationException("Specific Target collection can not be found within target child collections.");
                else
                    targetCollections = new EntityChildCollectionInfo[] { targetCollection };
            }

            // Writable collections start as the target collections; extra collections are added
            // only when the caller named no specific collection.
            var writableCollections = new List<EntityChildCollectionInfo>();
            writableCollections.AddRange(targetCollections);
            // For an IncidentControl under a BbmEdge this also offers the edge's structural
            // collections as drop destinations.
            if (specificTargetCollection == null)
                DropHelper.AddBowTieEdgeChildCollections(target, writableCollections);

            // Determine the non-null object valued properties on the target that accept my candidates for assignment type is the same as the drop candidate.
            var props = target.GetEditableEntityPropertyInfos();
            // Same lookup-slot rule as in the live path: editable, Entity-derived and accepted by
            // BowTieCaseFile.HasNullValue.
            foreach (var propinfo in props) if ((propinfo.PropertyType.IsSubclassOf(typeof(Entity))) &&
                        BowTieCaseFile.HasNullValue(propinfo.PropertyType))
                    storeProps.Add(propinfo);
            
            // Check each candidate
            var result = new DropSpec[dropCandidates.Count];
            // Each candidate is judged in order against the shared writable collections, the
            // target collections and the shrinking property list.
            for (int i = 0; i < dropCandidates.Count; i++)
            {
                var candidate = dropCandidates[i];
                // Outcome order in this path: coerced structural child, link, lookup property,
                // then new child of the same type.
                var spec = DoGetDropSpec(target, specificTargetCollection, candidate, writableCollections, targetCollections, storeProps, autoFixLinkIssues, autoFixLookupIssues);
                switch (spec.Action)
                {
                        // One candidate without an outcome refuses every candidate, as in the live
                        // path.
                        case DropAction.None: return new DropSpec[0];
                        // Removing the claimed property means a second clip of the same type needs
                        // a second matching property or another outcome.
                        case DropAction.SetAsLookUpProperty:
                        {
                            // For validation purposes. Prevent that two bound properties (#Person1#, #Person2#) in the same entity accept the 'same' droppee.
                            storeProps.Remove(spec.Property); break;
                        }
                }
                // Filled in candidate order, so result[i] describes dropCandidates[i].
                result[i] = spec;
            }
            return result;
        }

        /// <summary>
        /// Removes every entry whose item type is exactly arg; subclass item types stay.
        /// </summary>
        static void RemoveCollectionOnTargetForNonsenseDrop(List<EntityChildCollectionInfo> collections, Type arg)
        {
            // Matches are gathered first and removed afterwards, because removing from a List
            // while enumerating it with foreach throws InvalidOperationException.
            var remove = new List<EntityChildCollectionInfo>();
            foreach (var info in collections)
            {
                if (arg == info.CollectionItemType)
                    remove.Add(info);
            }
            foreach (var item in remove)
            {
                collections.Remove(item);
            }
        }

        /// <summary>
        /// First checks the writable structural collections of another item type that
        /// Entity.CanCoerce accepts for the clip's type; the first such collection wins and yields
        /// AddAsCoercedChild before links or properties are considered.
        /// </summary>
        static DropSpec DoGetDropSpec (Entity target, IBowTieList specificTargetCollection, ClipEntity dropCandidate, 
                                       List<EntityChildCollectionInfo> writableCollections, 
                                       EntityChildCollectionInfo[] linkedCollections,
                                       List<EntityPropertyInfo> writableProperties,
                                       bool autoFixLinkIssues,
                                       bool autoFixLookupIssues)
        {
            // A clip whose type could not be determined can take no action, which refuses the
            // whole drop.
            if (dropCandidate.EntityType == null) return DropSpec.ForNone();

            // Add as children to writable collection?
            foreach (var collInfo in writableCollections) 
                if (!collInfo.IsLinkCollection && collInfo.CollectionItemType != dropCandidate.EntityType)
                if (Entity.CanCoerce(dropCandidate.EntityType, collInfo.Collection))
                    return DropSpec.ForStructure(dropCandidate.EntityType);

            // Add as link in the case file tree?
            if (BowTieCaseFile.IsLinkable(dropCandidate.EntityType))
            {
                // Not for document links onto an action.
                if (!(target is Action && dropCandidate.EntityType == typeof(DocumentLink)))
                {
                    // A link is only considered when the target collections include a link
                    // collection whose item type is exactly the clip's type.
                    bool found = false;
                    foreach (var collInfo in linkedCollections)
                    {
                        if (collInfo.IsLinkCollection && collInfo.CollectionItemType == dropCandidate.EntityType)
                        {
                            found = true;
                            break;
                        }
                    }

                    // The link can be made if the dropped entity exists in the case file, or if it may be created
                    // in a top level collection of the case file.
                    if (found)
                    {
                        var fails = new List<string>();
                        // Looks for an existing entity matching the clip in the target's case
                        // file; the failure messages collected here are not used.
                        Entity resolveInCase = dropCandidate.ResolveInCaseFile(target.OwningBowTieCaseFile, true, false, false, target, fails);
                        // Example: a clip with no match in the case file still becomes a link when
                        // autoFixLinkIssues is true and its type is in
                        // AllLinkableTopLevelCollectionTypes; with autoFixLinkIssues false it
                        // falls through to the property check.
                        if ((resolveInCase != null) || (autoFixLinkIssues && (Array.IndexOf(target.OwningBowTieCaseFile.AllLinkableTopLevelCollectionTypes,dropCandidate.EntityType) >= 0)))
                        {
                            return DropSpec.ForLink(dropCandidate.EntityType);
                        }
                    }

                }
            }

            // Add as property
            if (specificTargetCollection == null && BowTieCaseFile.HasNullValue(dropCandidate.EntityType))
            {
                // Incident events are not set as a property value.
                if(dropCandidate.EntityType == typeof(BbmEvent) ||
                    dropCandidate.EntityType == typeof(RcaEvent))
                {
                }
                else
                {
                    // Reached only for types other than BbmEvent and RcaEvent; those two skip
                    // straight to the new-child check. The first writable property of exactly the
                    // clip's type is taken.
                    EntityPropertyInfo assignableProperty = null;
                    foreach (var prop in writableProperties)
                    {
                        if (prop.PropertyType == dropCandidate.EntityType)
                        {
                            assignableProperty = prop;
                            break;
                        }
                    }

                    if (assignableProperty != null)
                    {
                        var fails = new List<string>();
                        // The same case-file lookup as for links decides whether an existing
                        // entity can be bound.
                        Entity resolveInCase = dropCandidate.ResolveInCaseFile(target.OwningBowTieCaseFile, true, false, false, target, fails);
                        // An existing entity that fails CheckValidAssignable returns None at once,
                        // so such a clip is refused even if a same-type structural collection
                        // could have taken it as a new child.
                        if((resolveInCase != null) &&  (!CheckValidAssignable(resolveInCase,target,assignableProperty)))
                            return DropSpec.ForNone();
                        else if ((resolveInCase != null) || (autoFixLookupIssues && (Array.IndexOf(target.OwningBowTieCaseFile.AllLinkableTopLevelCollectionTypes, dropCandidate.EntityType) >= 0)))
                            {
                                // Without an existing entity, the property is still chosen when
                                // autoFixLookupIssues is set and the type is in the case file's
                                // linkable top-level collection types.
                                return DropSpec.ForLookUpProperty(dropCandidate.EntityType, assignableProperty);
                            }
                    }
                }
            }


            // Add as new children of the same type.
            foreach (var collInfo in writableCollections) 
                if (!collInfo.IsLinkCollection && collInfo.CollectionItemType == dropCandidate.EntityType)
                    return DropSpec.ForNewStructure(dropCandidate.EntityType);



            // Reaching here means no writable structural collection of exactly the clip's type
            // exists either, the last fallback after coercion, link and property.
            return DropSpec.ForNone();
        }

        /// <summary>
        /// Extra checks for binding an existing entity to a property; any other pairing of entity,
        /// target and property is accepted.
        /// </summary>
        static bool CheckValidAssignable(Entity resolveInCase, Entity target, EntityPropertyInfo prop)
        {
            // A read-only target refuses every binding, so a read-only target that passed the
            // AllowAddChildren check can still take children but no lookup values.
            if (target == null || target.IsReadOnly)
                return false;

            // A maturity level bound to an objective must share the objective's Framework.
            if(resolveInCase is MaturityLevel && target is Objective)
            {
                if (((MaturityLevel)resolveInCase).Framework != ((Objective)target).Framework)
                    return false;
            }
            else
            {
                // Only the property named "GlobalBowTieControl" is restricted here, and only when
                // both the target and the resolved entity are BowTieControl instances.
                var targetControl = (target as BowTieControl);
                if ((targetControl != null) && (resolveInCase is BowTieControl resolveControl) && prop.PropertyName == "GlobalBowTieControl")
                {
                    // We have a global control, BowTieControl /w a #GlobalBowTieControl@ member, 
                    // and we're going to find the answer through the 'laundering' provided via 'GetGlobalControlOptionsForBinding'.
                    var options = targetControl.GetGlobalControlOptionsForBinding();
                    // The resolved control must be one of the options the target offers for
                    // binding; any other control is refused.
                    if (!options.Contains(resolveControl))
                        return false;
                }
                else
                {
                    // The same rule for hazards: a "GlobalHazard" binding is allowed only to one
                    // of GetGlobalHazardOptionsForBinding's options.
                    var targetHazard = (target as Hazard);
                    if ((targetHazard != null) && (resolveInCase is Hazard resolveHazard) && prop.PropertyName == "GlobalHazard")
                    {
                        var options = targetHazard.GetGlobalHazardOptionsForBinding();
                        if (!options.Contains(resolveHazard))
                            return false;
                    }
                }
            }
            // Reached when no rule refused the pairing.
            return true;
        }

        /// <summary>
        /// Every candidate's type must equal exactly the item type of one of the target's
        /// non-linked child collections; one null or unmatched type fails the check.
        /// </summary>
        static bool CheckTypesOkForReadOnlyComplex(Entity target, List<ClipEntity> dropCandidates)
        {
            if (target == null) return false;

            // The check uses only top-level candidate types, not the types of their child clips.
            var childItemTypes = new List<Type>();
            foreach (var nonl in target.GetNonLinkedChildCollectionInfos()) childItemTypes.Add(nonl.CollectionItemType);

            foreach (var candidate in dropCandidates)
            {
                if (candidate.EntityType == null) return false;
                if (!childItemTypes.Contains(candidate.EntityType)) return false;
            }
            // An empty candidate list passes here; the count guard in GetDropSpecs refuses it
            // afterwards.
            return true;
        }

        /// <summary>
        /// Walks up to the nearest IncidentDiagram at or above the target; outside a diagram every
        /// candidate passes. Inside one, each methodology lists types of other methodologies that
        /// may not appear anywhere in the candidate's clip tree.
        /// </summary>
        static bool CheckGlobalsRemainHomeInsteadOfDragged(Entity complex, ClipEntity dropcandidate)
        {
            // The target itself counts when it is an IncidentDiagram.
            var ascendant = DropHelper.GetAscendant(complex);
            if (ascendant == null) return true;
            if (!(ascendant is IncidentDiagram idgram)) return true;

            var affectedTypes = new List<Type>();

            // Bfa diagrams refuse the three Tripod types and the Bscat causation.
            if (idgram.MethodologyType == IncidentDiagram.MethodologyTypes.Bfa)
            {
                affectedTypes.Add(typeof(Tordaza.BowTieXP.Data.Incidents.Tripod.ActiveFailure));
                affectedTypes.Add(typeof(Tordaza.BowTieXP.Data.Incidents.Tripod.Precondition));
                affectedTypes.Add(typeof(Tordaza.BowTieXP.Data.Incidents.Tripod.LatentFailure));
                // also Bscat classifications
                affectedTypes.Add(typeof(Tordaza.BowTieXP.Data.Incidents.Bscat.BscatCausation));
            }
            else if (idgram.MethodologyType == IncidentDiagram.MethodologyTypes.Bscat)
            {
                // Bscat diagrams refuse the three Tripod types and the Bfa causation.
                affectedTypes.Add(typeof(Tordaza.BowTieXP.Data.Incidents.Tripod.ActiveFailure));
                affectedTypes.Add(typeof(Tordaza.BowTieXP.Data.Incidents.Tripod.Precondition));
                affectedTypes.Add(typeof(Tordaza.BowTieXP.Data.Incidents.Tripod.LatentFailure));
                // also BFA classifications ones 
                affectedTypes.Add(typeof(Tordaza.BowTieXP.Data.Incidents.Bfa.BfaCausation));
            }
            else if (idgram.MethodologyType == IncidentDiagram.MethodologyTypes.Tripod)
            {
                // Tripod diagrams refuse only the two causation types; methodology types not
                // listed in these branches leave the list empty, so every candidate passes.
                affectedTypes.Add(typeof(Tordaza.BowTieXP.Data.Incidents.Bscat.BscatCausation));// in case it was a precusor causation to a control
                affectedTypes.Add(typeof(Tordaza.BowTieXP.Data.Incidents.Bfa.BfaCausation)); // part of a bfa diagram drag&drop
            }

            // The whole clip subtree is searched, so a foreign type nested deep inside an
            // otherwise valid clip still refuses it.
            bool status = CheckNoOneIsTypeInTheFirstPlace(affectedTypes, dropcandidate);
            return status;
        }

        /// <summary>
        /// Recurses through Parent until an IncidentDiagram or a null parent is reached; null means
        /// no diagram above the entity.
        /// </summary>
        static Entity GetAscendant(Entity entity)
        {
            if (entity == null) return null;
            if (entity is IncidentDiagram) return entity;
            return GetAscendant(entity.Parent);
        }

        /// <summary>
        /// Depth-first: the clip's own type is compared first, then each child recursively; the
        /// first exact match returns false.
        /// </summary>
        static bool CheckNoOneIsTypeInTheFirstPlace(List<Type> affectedTypes, ClipEntity candidate)
        {
            if (affectedTypes.Contains(candidate.EntityType)) return false;
            foreach (var child in candidate.Children)
            {
                if (false == CheckNoOneIsTypeInTheFirstPlace(affectedTypes, child))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Without a resolver, a chunk whose entities fit more than one property cannot resolve, so
        /// such a drop does nothing.
        /// </summary>
        public static void Drop(Entity target, IBowTieList specificTargetCollection, List<Entity> toBeDropped, string transaction)
        {
            DropHelper.Drop(target, specificTargetCollection, toBeDropped, transaction, null);
        }

        /// <summary>
        /// Recomputes the specs itself, so calling CanDrop first is not required; a refused drop
        /// returns silently without changing anything.
        /// </summary>
        public static void Drop(Entity target, IBowTieList specificTargetCollection, List<Entity> toBeDropped, string transaction, PropertyResolveDelegate resolveProp)
        {
            var specs = DropHelper.GetDropSpecs(target, specificTargetCollection, toBeDropped);
            // GetDropSpecs returns an empty array for any refusal, so this returns exactly when
            // the drop was refused.
            if (!specs.Any(f=>f.Action != DropAction.None)) return;

            // Groups the entities per action; specs[i] belongs to toBeDropped[i] because
            // GetDropSpecs fills its result in candidate order.
            var actionLists = new Dictionary<DropAction, List<Entity>>();
            for (int i = 0; i < toBeDropped.Count; i++)
            {
                var action = specs[i].Action;
                var entity = toBeDropped[i];

                List<Entity> list;
                if (!actionLists.TryGetValue(action, out list))
                {
                    list = new List<Entity>();
                    actionLists[action] = list;
                }
                
                list.Add(entity);                
            }

            // Splits each action's list further by runtime type, giving one chunk per action and
            // type.
            var chunks = DropHelper.DecomposeIntoChunksToPerform(target, specificTargetCollection, actionLists);
            // All chunks resolve before any change; the loop keeps going after a failure, and any
            // failure cancels the whole drop without an error.
            bool chunksOk = true;
            foreach (var chunk in chunks)
            {
                bool doableChunk = chunk.ResolveDestinations(resolveProp);
                if (!doableChunk) chunksOk = false;
            }

            // Every chunk runs inside one transaction, so the drop forms a single transaction in
            // the command manager.
            if (chunksOk)
            {
                CommandManager.Inst.BeginTransaction(transaction);
                foreach (var chunk in chunks)
                {
                    // Suggestions are recorded from the destinations chosen during resolution,
                    // before the chunk changes the target.
                    AddDynamicDisplayOptionSuggestionsFor(chunk);
                    chunk.Perform();
                }

                CommandManager.Inst.EndTransaction();
            }

        }

        // One chunk per drop action and entity type
        static List<DropChunk> DecomposeIntoChunksToPerform(Entity target, IBowTieList specificTargetCollection, Dictionary<DropAction, List<Entity>> actionLists)
        {
            // Example: three live entities ThreatA, HazardB, ThreatC all marked as links give two
            // chunks, Threat with [A, C] and Hazard with [B]; type order follows first appearance.
            var chunks = new List<DropChunk>();
            foreach (var pair in actionLists)
            {
                var action = pair.Key;
                // A copy of the action's list is grouped, leaving the dictionary's list untouched.
                var entities = new List<Entity>(pair.Value);
                var groups = DropHelper.GroupByEntityType(entities);
                foreach (var type in groups.OrderedKeys)
                {
                    var sameType = groups[type];
                    chunks.Add(new DropChunk(target, specificTargetCollection, sameType.ToArray(), action));
                }
            }
            return chunks;
        }

        /// <summary>
        /// Groups by exact runtime type; the OrderedDictionary keeps types in first-seen order and
        /// entities in input order within each group.
        /// </summary>
        static OrderedDictionary<Type, List<Entity>> GroupByEntityType(List<Entity> entities)
        {
            var groups = new OrderedDictionary<Type, List<Entity>>();
            List<Entity> group = null;
            foreach (var entity in entities)
            {
                var type = entity.GetType();
                if (groups.ContainsKey(type))
                {
                    group = groups[type];
                }
                else
                {
                    group = new List<Entity>();
                    groups.Add(type, group);
                }
                group.Add(entity);
            }
            return groups;
        }

        /// <summary>
        /// Without a resolver, a lookup needing a choice between several properties cannot resolve,
        /// and the drop changes nothing.
        /// </summary>
        public static List<Entity> Drop(Entity target, IBowTieList specificTargetCollection, List<ClipEntity> toBeDropped, bool autoCreateLinks, bool autoCreateLookups, bool forceOnlyInternalNames, List<string> errors, string transaction)
        {
            return DropHelper.Drop(target, specificTargetCollection, toBeDropped, autoCreateLinks, autoCreateLookups, forceOnlyInternalNames, errors, transaction, null);
        }

        /// <summary>
        /// Returns only the entities created as new children; coerced children, links and
        /// properties are not in the list. Not-found messages from the chunks are appended to
        /// errors without duplicates. A refused drop or a failed resolution returns an empty list
        /// with nothing changed.
        /// </summary>
        public static List<Entity> Drop(Entity target, IBowTieList specificTargetCollection, List<ClipEntity> toBeDropped, bool autoCreateLinks, bool autoCreateLookups, bool forceOnlyInternalNames, List<string> errors, string transaction, PropertyResolveDelegate resolveProp)
        {
            var result = new List<Entity>();
            var resolver = new ClipEntityResolver();
            var candidates = new List<ClipEntity>();
            // Candidates are copied in order so that candidates[i] pairs with specs[i].
            foreach (var clipEntity in toBeDropped) candidates.Add(clipEntity);

            // The autoCreate flags serve as both the spec-time fix flags and the chunk flags, so
            // what GetDropSpecs accepts matches what the chunks may create.
            var specs = DropHelper.GetDropSpecs(target, specificTargetCollection, toBeDropped, autoCreateLinks, autoCreateLookups);
            if (!specs.Any(f => f.Action != DropAction.None)) return result;

            // Groups clips per action, keeping their input order within each action.
            var actionLists = new Dictionary<DropAction, List<ClipEntity>>();
            for (int i = 0; i < candidates.Count; i++)
            {
                var action = specs[i].Action;
                var clipEntity = candidates[i];
                if (!actionLists.ContainsKey(action)) actionLists[action] = new List<ClipEntity>();
                actionLists[action].Add(clipEntity);
            }

            // Lookup properties, one chunk per entity type
            var propertyChunks = new List<ClipPropertyDropChunk>();
            // Builds one property chunk per clip type; a chunk that cannot resolve returns before
            // the transaction starts, so nothing has changed yet.
            if (actionLists.ContainsKey(DropAction.SetAsLookUpProperty))
            {
                var lookups = actionLists[DropAction.SetAsLookUpProperty];
                var byType = new Dictionary<Type, List<ClipEntity>>();
                foreach (var clipEntity in lookups)
                {
                    if (!byType.ContainsKey(clipEntity.EntityType)) byType[clipEntity.EntityType] = new List<ClipEntity>();
                    byType[clipEntity.EntityType].Add(clipEntity);
                }
                foreach (var type in byType.Keys)
                {
                    var sameType = byType[type].ToArray();
                    // The shared resolver instance is passed to every chunk of this drop.
                    var chunk = new ClipPropertyDropChunk(target, sameType, resolver, autoCreateLookups, errors);
                    propertyChunks.Add(chunk);
                    if (!chunk.ResolveProperties(resolveProp)) return result;
                }
            }

            // New children form one chunk; each clip's destination starts as the named collection,
            // possibly null, and ResolveCollections fills it in.
            ClipNewChildDropChunk newChildChunk = null;
            // Only this clip path ever produces AddAsNewChild; the live-entity DoGetDropSpec never
            // returns it.
            if (actionLists.ContainsKey(DropAction.AddAsNewChild))
            {
                var newChildren = actionLists[DropAction.AddAsNewChild];
                var destinations = new OrderedDictionary<ClipEntity, IBowTieList>();
                foreach (var clipEntity in newChildren) destinations.Add(clipEntity, specificTargetCollection);
                newChildChunk = new ClipNewChildDropChunk(target, destinations, autoCreateLinks, autoCreateLookups, errors, resolver);
                if (!newChildChunk.ResolveCollections()) return result;
            }

            // Coerced children form one chunk with the same preset destination rule.
            ClipCoercedChildDropChunk coercedChunk = null;
            if (actionLists.ContainsKey(DropAction.AddAsCoercedChild))
            {
                var coerced = actionLists[DropAction.AddAsCoercedChild];
                var destinations = new OrderedDictionary<ClipEntity, IBowTieList>();
                foreach (var clipEntity in coerced) destinations.Add(clipEntity, specificTargetCollection);
                coercedChunk = new ClipCoercedChildDropChunk(target, destinations, autoCreateLinks, autoCreateLookups, errors, resolver);
                if (!coercedChunk.ResolveCollections()) return result;
            }

            // Links form one chunk with the same preset destination rule.
            ClipLinkedChildDropChunk linkedChunk = null;
            if (actionLists.ContainsKey(DropAction.AddAsLinkedChild))
            {
                var links = actionLists[DropAction.AddAsLinkedChild];
                var destinations = new OrderedDictionary<ClipEntity, IBowTieList>();
                foreach (var clipEntity in links) destinations.Add(clipEntity, specificTargetCollection);
                linkedChunk = new ClipLinkedChildDropChunk(target, destinations, autoCreateLinks, autoCreateLookups, errors, resolver);
                if (!linkedChunk.ResolveCollections()) return result;
            }

            // Runs in a fixed order inside one transaction: new children, coerced children, links,
            // then lookup properties.
            CommandManager.Inst.BeginTransaction(transaction);
            // Only the new-child chunk's entities are kept as the return value.
            if (newChildChunk != null) result = newChildChunk.Perform(forceOnlyInternalNames);
            if (coercedChunk != null) coercedChunk.Perform();
            if (linkedChunk != null) linkedChunk.Perform();
            foreach (var chunk in propertyChunks) chunk.Perform();
            CommandManager.Inst.EndTransaction();
            return result;
        }

        // A drop of entities of the same type with one action
        private class DropChunk
        {
            /// <summary>
            /// The single action every entity in this chunk receives.
            /// </summary>
            public DropAction Action { get; private set; }
            /// <summary>
            /// All of one runtime type, in the order they were dropped.
            /// </summary>
            public Entity[] EntitiesOfSameType { get; private set; }
            public Entity Target { get; private set; }
            public IBowTieList SpecificTargetCollection { get; private set; }
            /// <summary>
            /// Taken from the first entity; callers always pass a non-empty group.
            /// </summary>
            readonly Type entityType;

            //A DropChunk is an action performed for a list of instances of the same type
            public DropChunk(Entity target, IBowTieList specificTargetCollection,  Entity[] sameEntityType, DropAction action)
            {
                // Precondition: sameEntityType has at least one element, or indexing it throws.
                Action = action;
                EntitiesOfSameType = sameEntityType;
                SpecificTargetCollection = specificTargetCollection;
                Target = target;
                this.entityType = sameEntityType[0].GetType();
            }

            // Destination properties or collections, determined during validation
            internal List<object> chosenDestinations = new List<object>();
            
            //Phase 1 before performing a drop action: Test whether the drop chunk can be performed, and prepare the action.
            public bool ResolveDestinations(PropertyResolveDelegate resolveProp)
            {
                // Fills chosenDestinations with EntityPropertyInfo objects for lookups or
                // EntityChildCollectionInfo objects for collections; Perform and the suggestion
                // code read them by that kind. AddAsNewChild and None have no live-entity handling
                // and throw.
                switch(Action)
                {
                    case DropAction.SetAsLookUpProperty: return ValidateSetProperties(resolveProp);
                    case DropAction.AddAsLinkedChild: return ValidateDragForLinkCollection();
                    case DropAction.AddAsCoercedChild: return ValidateDragAsCoercedChlid();
                    default: throw new ApplicationException("ChunkToPerform validation error.");
                }
            }

            /// <summary>
            /// Matching properties are all editable properties of exactly the chunk's type, without
            /// the HasNullValue filter used when building specs.
            /// </summary>
            bool ValidateSetProperties(PropertyResolveDelegate resolveProp)
            {
                var props = Target.GetEditableEntityPropertyInfos();
                var all = props.Where((p) => { return p.PropertyType == this.entityType; });
                // Example: two dropped entities with only one matching property throws, since
                // every entity needs its own property.
                var fits = all.ToArray();

                // Validate the drop.
                if (fits.Length < EntitiesOfSameType.Length) throw new ApplicationException("ValidateSetProperties says: check CanDNDDropHere implementation");
                if (fits.Length == 0) throw new ApplicationException("ValidateSetProperties says: check PerformDNDDropHere implementation");

                // Validate whether we succeeded in finding exactly one empty property slot to store the dropped-entities
                if (fits.Length == 1)
                {
                    // One property implies one entity, because fewer properties than entities
                    // threw above.
                    chosenDestinations.Add(fits[0]);
                    return true;
                }
                else
                {
                    // Invoke externally controlled resolver function to (optimim-)determine the target properties to store the entities-to-be-dopped.
                    if (fits.Length > 1 && resolveProp != null)
                    {
                        // With several properties the external resolver picks them; a null answer,
                        // or no resolver at all, fails the chunk and cancels the whole drop.
                        var addProps = resolveProp(Target, EntitiesOfSameType, fits);
                        if (addProps != null)
                        {
                            // The picks are stored as returned; Perform later throws unless their
                            // count equals the entity count.
                            chosenDestinations.AddRange(addProps);
                            return true;
                        }
                    }

                    return false;
                }
            }

            /// <summary>
            /// Finds the target link collection: the named collection when one was given, otherwise
            /// every link collection of exactly the chunk's type.
            /// </summary>
            bool ValidateDragForLinkCollection()
            {
                var linkedCollections = Target.GetLinkedChildCollectionInfos();

                EntityChildCollectionInfo[] fits;
                if (SpecificTargetCollection != null) fits = linkedCollections.Where(ca=> ca.Collection == SpecificTargetCollection).ToArray(); else
                fits = linkedCollections.Where(ca => ca.CollectionItemType == this.entityType).ToArray();

                // No match throws, since GetDropSpecs only marked these entities as links after
                // finding such a collection.
                if (fits.Length == 0) throw new ApplicationException("ValidateSetProperties says: check PerformDNDDropHere implementation");

                // Exactly one collection is required; several matches fail resolution instead of
                // guessing.
                if (fits.Length == 1)
                {
                    chosenDestinations.Add(fits[0]);
                    return true;
                }
                else
                return false;
            }

            /// <summary>
            /// Applies the coercion rule used by the live DoGetDropSpec to the first entity only:
            /// the first structural collection of another item type that accepts it is chosen for
            /// the whole chunk.
            /// </summary>
            bool ValidateDragAsCoercedChlid()
            {
                var entity = EntitiesOfSameType[0];
                foreach (var nonlinkedCollection in Target.GetChildCollectionInfos()) if(!nonlinkedCollection.IsLinkCollection && nonlinkedCollection.CollectionItemType != entity.GetType()) if (entity.IsCoercibleToCollection(nonlinkedCollection.Collection))
                {
                        chosenDestinations.Add(nonlinkedCollection);
                        return true;
                }
                return false;
            }


            // Drops action chunk unconditionally
            public void Perform()
            {
                // Perform needs ResolveDestinations to have succeeded first; an empty destination
                // list throws.
                if (chosenDestinations.Count == 0) throw new ApplicationException("Perform validation first");
                if (Action== DropAction.SetAsLookUpProperty)
                {
                    // Properties are assigned pairwise: the entity at index i goes into the
                    // property at index i.
                    if (chosenDestinations.Count != EntitiesOfSameType.Length) throw new ApplicationException("Destinationproperty slots different from number of values to set.");
                   for ( int i=0;i<EntitiesOfSameType.Length;i++)
                    {
                        var prop = (EntityPropertyInfo)chosenDestinations[i];
                        var entity = EntitiesOfSameType[i];
                        this.Target.SetProperty(prop.PropertyName, entity);
    
                    }
                }
                else if (Action== DropAction.AddAsLinkedChild)
                {
                    // Link chunks always have a single destination collection, checked before use.
                    if (chosenDestinations.Count != 1) throw new ApplicationException("Destinationcollection count should be 1.");
                    var linkCollInfo = (EntityChildCollectionInfo)chosenDestinations[0];
                    if (!linkCollInfo.IsLinkCollection) throw new ApplicationException("Link collection expected.");
                    for (int i = 0; i < EntitiesOfSameType.Length; i++)
                    {
                        var entity = EntitiesOfSameType[i];
                        // Entities already in the link collection are skipped, so dropping them
                        // again adds no duplicate links.
                        if (!linkCollInfo.Collection.Contains(entity))
                        {
                            linkCollInfo.Collection.Add(entity);
                        }
                    }
                }
                else if (Action == DropAction.AddAsCoercedChild)
                {
                    if (chosenDestinations.Count != 1) throw new ApplicationException("Destinationcollection count should be 1.");
                    var linkCollInfo = (EntityChildCollectionInfo)chosenDestinations[0];
                    if (linkCollInfo.IsLinkCollection) throw new ApplicationException("Structural collection expected.");
                    for (int i = 0; i < EntitiesOfSameType.Length; i++)
                    {
                        var entity = EntitiesOfSameType[i];
                        // The collection receives the object returned by CreateCoercedClone, not
                        // the dropped entity itself.
                        var instance = entity.CreateCoercedClone(entity, linkCollInfo.Collection);

                        linkCollInfo.Collection.Add(instance);
                    }
                }
            }
        }

        /// <summary>
        /// Adds display option suggestions for the lookup properties and link collections that received the dropped entities.
        /// </summary>
        static void AddDynamicDisplayOptionSuggestionsFor(DropChunk chunk)
        {

            // Called after resolution and before Perform, so the destinations in
            // chunk.chosenDestinations are already set.
            if (chunk.Action == DropAction.SetAsLookUpProperty)
            {
                // Add look-up suggestions for existing instances

                for (int i = 0; i < chunk.EntitiesOfSameType.Length; i++)
                {
                    // One lookup suggestion per entity, naming the property chosen for that entity
                    // at the same index.
                    var suggest = new SuggestionForUpdatingDisplayOptions();
                    suggest.TargetEntityType = chunk.Target.GetType();
                    suggest.LinkOrPropertyEntityType = chunk.EntitiesOfSameType[i].GetType();
                    suggest.Kind = StylingPropertyInfo.PropertyKindEnum.PropertyLookUp;
                    var eprop = (EntityPropertyInfo)chunk.chosenDestinations[i];
                    suggest.PropertyName = eprop.PropertyName;

                    DisplayOptionsAutoAdapter.Inst.AddSuggestion(suggest);
                }
            }
            else if(chunk.Action == DropAction.AddAsNewChild)
            {

            }
            else if (chunk.Action == DropAction.AddAsCoercedChild)
            {

            }
            else if (chunk.Action == DropAction.AddAsLinkedChild)
            {
                // Add structure collection suggestions for the existing instances.
                for (int i = 0; i < chunk.EntitiesOfSameType.Length; i++)
                {
                    // Every entity of a link chunk shares the single destination collection, so
                    // each suggestion names the same collection property.
                    var suggest = new SuggestionForUpdatingDisplayOptions();
                    suggest.TargetEntityType = chunk.Target.GetType();
                    suggest.LinkOrPropertyEntityType = chunk.EntitiesOfSameType[i].GetType();
                    EntityChildCollectionInfo cinfo = (EntityChildCollectionInfo)chunk.chosenDestinations[0];
                    suggest.Kind = StylingPropertyInfo.PropertyKindEnum.LinkedChildCollection;
                    suggest.PropertyName = cinfo.PropertyDescription.PropertyName;

                    DisplayOptionsAutoAdapter.Inst.AddSuggestion(suggest);
                }
            }
        }

        // Sets clipboard entities of one type as lookup property values.
        private class ClipPropertyDropChunk
        {
            /// <summary>
            /// Clip entities of one type, in drop order.
            /// </summary>
            ClipEntity[] entities;
            Entity target;
            /// <summary>
            /// Shared with the other chunks of the same drop.
            /// </summary>
            ClipEntityResolver resolver;
            /// <summary>
            /// The caller's error list; not-found messages are appended without duplicates.
            /// </summary>
            List<string> errors;
            Type entityType = null;
            bool autoFixLookups = false;
            /// <summary>
            /// Filled by ResolveProperties, one property per entity in index order.
            /// </summary>
            List<EntityPropertyInfo> chosenProperties = new List<EntityPropertyInfo>();

            /// <summary>
            /// Precondition: sameEntityType is non-empty, as the first element fixes the chunk's
            /// type.
            /// </summary>
            public ClipPropertyDropChunk(Entity target, ClipEntity[] sameEntityType, ClipEntityResolver resolver, bool autoFixLookups, List<string> errors)
            {
                this.entities = sameEntityType;
                this.target = target;
                this.entityType = sameEntityType[0].EntityType;
                this.errors = errors;
                this.resolver = resolver;
                this.autoFixLookups = autoFixLookups;
            }

            /// <summary>
            /// Uses the same selection rule as DropChunk.ValidateSetProperties: one matching
            /// property is taken directly, several need the external resolver, and fewer properties
            /// than entities throws.
            /// </summary>
            public bool ResolveProperties(PropertyResolveDelegate resolveProp)
            {
                var props = target.GetEditableEntityPropertyInfos();
                var fits = props.Where(p => p.PropertyType == this.entityType).ToArray();

                if (fits.Length < entities.Length) throw new ApplicationException("ValidateSetProperties says: check CanDNDDropHere implementation");
                if (fits.Length == 0) throw new ApplicationException("ValidateSetProperties says: check PerformDNDDropHere implementation");

                if (fits.Length == 1)
                {
                    chosenProperties.Add(fits[0]);
                    return true;
                }
                else
                {
                    if (fits.Length > 1 && resolveProp != null)
                    {
                        var addProps = resolveProp(target, entities, fits);
                        if (addProps != null)
                        {
                            chosenProperties.AddRange(addProps);
                            return true;
                        }
                    }

                    return false;
                }
            }

            /// <summary>
            /// Resolves each clip into an entity of the case file just before assignment; a clip
            /// that resolves to null leaves its property unchanged, and only its failure messages
            /// remain.
            /// </summary>
            public void Perform()
            {
                // The property count must equal the entity count, which also rules out calling
                // Perform before ResolveProperties.
                if (chosenProperties.Count != entities.Length) throw new ApplicationException("Destinationproperty slots different from number of values to set.");
                for (int i = 0; i < entities.Length; i++)
                {
                    var clipEntity = entities[i];
                    var prop = chosenProperties[i];
                    var fails = new List<string>();
                    // autoFixLookups is passed for both fix arguments, together with the target
                    // and the destination property.
                    Entity resolveInCase = resolver.Resolve(clipEntity,
                                                          target.OwningBowTieCaseFile,
                                                          entityType,
                                                          true,
                                                          autoFixLookups,
                                                          autoFixLookups,
                                                          target,
                                                          prop, fails);

                    // Report not-found issues
                    foreach (var fail in fails) if (!errors.Contains(fail)) errors.Add(fail);

                    // A suggestion is recorded only for properties that actually received a value.
                    if (resolveInCase != null)
                    {
                        target.SetProperty(prop.PropertyName, resolveInCase);
                        DropHelper.AddDynamicDisplayOptionSuggestionsFor(target, prop);
                    }
                }
            }
        }

        // Adds clipboard entities as new children of the same type.
        private class ClipNewChildDropChunk
        {
            /// <summary>
            /// Maps each clip to its destination collection; it starts as the preset collection,
            /// possibly null, and ResolveCollections replaces it.
            /// </summary>
            OrderedDictionary<ClipEntity, IBowTieList> allCoerced;
            Entity target;
            ClipEntityResolver resolver;
            List<string> errors;

            bool autoFixLookups = false;
            bool autoAddNonExisting = false;
            /// <summary>
            /// The caller passes its link flag as autoAddNonExisting and its lookup flag as
            /// autoFixLookups, both used when instantiating.
            /// </summary>
            public ClipNewChildDropChunk(Entity target, OrderedDictionary<ClipEntity, IBowTieList> allLinks, bool autoAddNonExisting, bool autoFixLookups, List<string> errors, ClipEntityResolver resolver)
            {
                this.target = target;
                this.allCoerced = allLinks;
                this.errors = errors;
                this.autoAddNonExisting = autoAddNonExisting;
                this.autoFixLookups = autoFixLookups;
                this.resolver = resolver;
            }

            /// <summary>
            /// For each clip keeps only structural collections of exactly the clip's type,
            /// restricted to the preset collection when there is one; edge collections are included
            /// when none was preset. Exactly one match is required and any other count throws.
            /// </summary>
            public bool ResolveCollections()
            {
                foreach (var clipEntity in allCoerced.Keys)
                {
                    var transEntityType = clipEntity.EntityType;
                    IBowTieList collector = allCoerced[clipEntity];

                    var collToldTarget = new List<EntityChildCollectionInfo>();
                    foreach (var nonl in target.GetNonLinkedChildCollectionInfos()) collToldTarget.Add(nonl);
                    // Edge collections from a BbmEdge parent are offered only when no destination
                    // was preset.
                    if (collector == null) DropHelper.AddBowTieEdgeChildCollections(target, collToldTarget);

                    var collTarget = new List<EntityChildCollectionInfo>();
                    foreach (var compat in collToldTarget)
                    {
                        if (compat.CollectionItemType == transEntityType)
                        {
                            if (collector == null)
                            {
                                collTarget.Add(compat);
                            }
                            else
                            {
                                if (compat.Collection == collector)
                                    collTarget.Add(compat);
                            }
                        }
                    }
                    // A second chance to add edge collections; Contains in
                    // AddBowTieEdgeChildCollections keeps already added ones from appearing twice.
                    if (collector == null && collTarget.Count == 0) DropHelper.AddBowTieEdgeChildCollections(target, collTarget);
                    if (collTarget.Count == 0) throw new ApplicationException("ValidateSetProperties says: check PerformDNDDropHere implementation for ClipEntities");

                    if (collTarget.Count == 1)
                    {
                        var collection = collTarget[0].Collection;
                        // A link collection here is an internal error, since new children must
                        // become structural children.
                        if (Entity.IsLinkCollection(collection)) throw new ApplicationException("Wrong collection added in AddExtraContextCollectionsForDNDAdding");
                        allCoerced[clipEntity] = collection;
                    }
                    if (collTarget.Count > 1) {
                        throw new ApplicationException("ValidateSetProperties : check PerformDNDDropHere implementation for dropping ClipEntities as non linked childs om some target.");
                    }
                }

                // A clip whose destination is still null fails the whole chunk.
                foreach (var clipEntity in allCoerced.Keys) // Validate all substructures were resolved above
                {
                    var ascendant = allCoerced[clipEntity];
                    if (ascendant == null) return false; // No perfect deduction -> fail.
                }

                return true;

            }

            /// <summary>
            /// InstantiateMultiple builds the entities and returns them with their destination
            /// collections; each is then added to its collection in that order, and the same order
            /// is returned to Drop.
            /// </summary>
            public List<Entity> Perform(bool forceOnlyInternalNames)
            {
                var collectionsByEntity =  ClipEntity.InstantiateMultiple(allCoerced, autoFixLookups, true, autoAddNonExisting, true, true, forceOnlyInternalNames, errors, resolver);

                var regularResult = new List<Entity>();
                foreach (var ent in collectionsByEntity.OrderedKeys)
                {
                    collectionsByEntity[ent].Add(ent);
                    regularResult.Add(ent);
                }
                return regularResult;
            }
           
        }

        // Adds clipboard entities as children of another, coercible type.
        private class ClipCoercedChildDropChunk
        {
            /// <summary>
            /// Maps each clip to its destination collection, starting from the preset collection,
            /// possibly null.
            /// </summary>
            OrderedDictionary<ClipEntity, IBowTieList> allCoerced;
            Entity target;
            ClipEntityResolver resolver;
            List<string> errors;

            bool autoFixLookups = false;
            bool autoAddNonExisting = false;
            public ClipCoercedChildDropChunk(Entity target, OrderedDictionary<ClipEntity, IBowTieList> allLinks, bool autoAddNonExisting, bool autoFixLookups, List<string> errors, ClipEntityResolver resolver)
            {
                this.target = target;
                this.allCoerced = allLinks;
                this.errors = errors;
                this.autoAddNonExisting = autoAddNonExisting;
                this.autoFixLookups = autoFixLookups;
                this.resolver = resolver;
            }

            /// <summary>
            /// For each clip collects structural collections of another item type that accept the
            /// clip's type through Entity.CanCoerce, optionally restricted to the preset
            /// collection; edge collections join only when nothing was preset. No candidate at all
            /// throws.
            /// </summary>
            public bool ResolveCollections()
            {
                foreach (var clipEntity in allCoerced.Keys)
                {
                    
                    IBowTieList collector = allCoerced[clipEntity];
                    var sourceType = clipEntity.EntityType;
                    // The case file is needed only for the threat preference below.
                    BowTieCaseFile targetCaseFile = target.OwningBowTieCaseFile;

                    var collTarget = new List<EntityChildCollectionInfo>();
                    foreach (var nonl in target.GetNonLinkedChildCollectionInfos()) collTarget.Add(nonl);

                    if (collector == null)  DropHelper.AddBowTieEdgeChildCollections(target, collTarget);
                    var allTargets = new List<EntityChildCollectionInfo>();
                    foreach (var candidate in collTarget)
                    {
                        if (candidate.CollectionItemType != sourceType && Entity.CanCoerce(sourceType, candidate.Collection))
                        {
                            if (collector == null)
                            {
                                allTargets.Add(candidate);
                            }
                            else
                            {
                                if (candidate.Collection == collector)
                                    allTargets.Add(candidate);
                            }
                        }

                    }
                    if (allTargets.Count == 0) throw new ApplicationException("ValidateSetProperties says: check PerformDNDDropHere implementation for Add Coerced childs out of ClipEntities");

                    // With a preset collection the clip keeps it; only an unset destination is
                    // chosen here.
                    if (collector == null)
                    {
                        // Solve ambiguity of the destination structure preference if more available than one
                        if (allTargets.Count == 1)
                            allCoerced[clipEntity] = allTargets[0].Collection;
                        else if (allTargets.Count > 1)
                        {
                            // Example: a BbmEvent whose Appearance text contains "threat" takes
                            // the first Threat collection; any other clip takes the first
                            // non-Threat collection. If no collection of the preferred kind exists
                            // the destination stays null and the chunk fails below.
                            bool actionPreference = IsThreat(clipEntity, targetCaseFile);// in return help the data designer because BbmThreats can both be placed on a line or BbmControl.
                            foreach (var alt in allTargets)
                            {
                                if (actionPreference && (alt.CollectionItemType == typeof(Threat)))
                                {
                                    allCoerced[clipEntity] = alt.Collection;
                                    break;
                                }
                                if (!actionPreference && (alt.CollectionItemType != typeof(Threat)))
                                {
                                    allCoerced[clipEntity] = alt.Collection;
                                    break;
                                }
                            }

                        }
                    }

                }

                // Any clip left without a destination fails the chunk, and Drop then returns
                // before its transaction.
                foreach (var clipEntity in allCoerced.Keys) // Validate all substructures were resolved above
                {
                    if (allCoerced[clipEntity] == null) return false; // No perfect decuction -> fail.
                }

                return true;

            }

            /// <summary>
            /// Creates each coerced instance for its destination, merges the failure messages into
            /// errors and adds the instance, in the order the clips were dropped.
            /// </summary>
            public void Perform()
            {
                foreach (var clipEntity in allCoerced.Keys)
                {
                    var failtrace = new List<string>();

                    var sourceType = clipEntity.EntityType;
                    BowTieCaseFile targetCaseFile = target.OwningBowTieCaseFile;

                    var collector = allCoerced[clipEntity];
                    // Coerced children must land in a structural collection; a link collection
                    // throws.
                    if (Entity.IsLinkCollection(collector))
                        throw new ApplicationException("Non linked collection expected.");

                    // autoFixLookups is passed for both fix arguments; failtrace collects the
                    // messages reported below.
                    var ent = clipEntity.CoerceInstantiate(collector, failtrace, autoFixLookups, autoFixLookups);
                    
                    // Report not-found
                    foreach (var fail in failtrace)
                    {
                        if (!errors.Contains(fail))
                            errors.Add(fail);
                    }

                    collector.Add(ent);
                }
            }

           
        }

        // Adds clipboard entities as links.
        private class ClipLinkedChildDropChunk
        {
            /// <summary>
            /// Maps each clip to its link collection, starting from the preset collection, possibly
            /// null.
            /// </summary>
            OrderedDictionary<ClipEntity, IBowTieList> allLinks;
            Entity target;
            ClipEntityResolver resolver;

            bool autoFixLookups;
            bool autoAddNonExisting;
            List<string> errors;
            public ClipLinkedChildDropChunk(Entity target, OrderedDictionary<ClipEntity, IBowTieList> allLinks, bool autoAddNonExisting, bool autoFixLookups, List<string> errors, ClipEntityResolver resolver)
            {
                this.target = target;
                this.allLinks = allLinks;
                this.errors = errors;
                this.autoAddNonExisting = autoAddNonExisting;
                this.autoFixLookups = autoFixLookups;
                this.resolver = resolver;
            }

            /// <summary>
            /// Each clip needs exactly one link collection of exactly its type, and the preset
            /// collection when there is one; zero or several matches throw rather than returning
            /// false.
            /// </summary>
            public bool ResolveCollections()
            {
                // Taken once for all clips, since the target's link collections do not change
                // during resolution.
                var linkedCollections = target.GetLinkedChildCollectionInfos();
                foreach (var linkEntity in allLinks.Keys)
                {
                    // Find the link destination collection
                    var sourceType = linkEntity.EntityType;
                    var matches = new List<EntityChildCollectionInfo>();
                    IBowTieList collector = allLinks[linkEntity];

                    foreach (var childCollInfo in linkedCollections)
                    {
                        if (childCollInfo.CollectionItemType == sourceType)
                        {
                            if (collector == null)
                            {
                                matches.Add(childCollInfo);
                            }
                            else
                            {
                                if (childCollInfo.Collection == collector)
                                    matches.Add(childCollInfo);
                            }
                        }
                    }
                    if (matches.Count == 0) throw new ApplicationException("ClipEntityAddAsLinkChunkToPerform Validation says: check PerformDNDDropHere implementation");
                    if (matches.Count > 1) throw new ApplicationException("ClipEntityAddAsLinkChunkToPerform Validation says: More than one deduced link collection ");
                    if (matches.Count == 1)
                    {
                        allLinks[linkEntity] = matches[0].Collection;
                    }
                }

                // Any destination still null fails the chunk.
                foreach (var key in allLinks.Keys) // Validate all destination collection
                {
                    if (allLinks[key] == null) return false; // No perfect decuction -> fail.
                }

                return true;
            }


            // Drops chunks unconditionally
            public void Perform()
            {

                // Resolves each clip to an entity of the case file, creating it when
                // autoAddNonExisting allows, and links it if the collection does not already hold
                // it.
                foreach (var linkEntity in allLinks.Keys)
                {
                    ClipEntity casted = linkEntity;
                    var sourceType = linkEntity.EntityType;
                    var linkcollection = allLinks[linkEntity];
                    // A structural collection here throws, since only links are added.
                    if (!Entity.IsLinkCollection(linkcollection)) throw new ApplicationException("Link collection expected.");

                    // Resolve link entity: Find a linkable item in the casefile tree.
                    var fails = new List<string>();
                    // The link collection's owner is passed as context and no property is given,
                    // unlike the lookup resolution.
                    Entity resolveInCase = resolver.Resolve(casted,
                                                          target.OwningBowTieCaseFile,
                                                          sourceType,
                                                          true,
                                                          autoAddNonExisting,
                                                          autoFixLookups,
                                                          linkcollection.Owner,
                                                          null, fails);

                    // Report not-found issues
                    foreach (var fail in fails) if (!errors.Contains(fail)) errors.Add(fail);

                    // Create the link if necessary
                    if (!linkcollection.Contains(resolveInCase))
                    {
                        // The suggestion is recorded only when a new link was actually added, not
                        // for entities already linked.
                        linkcollection.Add(resolveInCase);

                        //Add an 'internal link' impression to the display options auto tutor
                        DropHelper.AddDynamicDisplayOptionSuggestionsFor(target, linkcollection);
                    }
                }
            }
        }

        /// <summary>
        /// Records a link suggestion for the target's linked child collection that is the given
        /// collection; the first match stops the search and no match records nothing.
        /// </summary>
        static void AddDynamicDisplayOptionSuggestionsFor(Entity entity, IBowTieList collection)
        {
            // Add link suggestions
            foreach (var childCollInfo in entity.GetLinkedChildCollectionInfos())
            {
                if (childCollInfo.Collection == collection)
                {
                        var suggest = new SuggestionForUpdatingDisplayOptions();
                        suggest.TargetEntityType = entity.GetType();
                        // The suggested entity type is the collection's item type, not the dropped
                        // entity's own type.
                        suggest.LinkOrPropertyEntityType = collection.ItemType;
                        suggest.Kind = StylingPropertyInfo.PropertyKindEnum.LinkedChildCollection;
                        suggest.PropertyName = childCollInfo.PropertyDescription.PropertyName;

                        DisplayOptionsAutoAdapter.Inst.AddSuggestion(suggest);
                   
                    break;
                }

            }
        }

        /// <summary>
        /// Records a lookup suggestion for the target's type, the property's declared type and its
        /// name.
        /// </summary>
        static void AddDynamicDisplayOptionSuggestionsFor(Entity entity, EntityPropertyInfo prop)
        {
            var suggest = new SuggestionForUpdatingDisplayOptions();
            suggest.TargetEntityType = entity.GetType();
            suggest.LinkOrPropertyEntityType =prop.PropertyType;
            suggest.Kind = StylingPropertyInfo.PropertyKindEnum.PropertyLookUp;
            suggest.PropertyName = prop.PropertyName;

            DisplayOptionsAutoAdapter.Inst.AddSuggestion(suggest);
        }

        /// <summary>
        /// Only a clip of exactly BbmEvent can prefer a Threat collection; the preference is read
        /// from its appearance property.
        /// </summary>
        static bool IsThreat(ClipEntity casted, BowTieCaseFile container)
        {
            if (casted.EntityType != typeof(Tordaza.BowTieXP.Data.Incidents.BbmEvent))
                return false;

            // The property name is matched against both the case file's term for this token and
            // the plain name "Appearance".
            string toTerm = container.ToTerm("#BbmEvent@p:Appearance#");
            foreach (var prop in casted.Properties)
            {
                // Names are trimmed and compared without regard to case.
                string name = prop.PropertyName.Trim();
                if (string.Compare(name, toTerm, true) == 0 ||
                    string.Compare(name, "Appearance", true) == 0)
                {
                    if (prop.Value != null)
                    {
                        // Example: an appearance value of "Threat Line" is lowercased to "threat
                        // line", which contains "threat", so the clip prefers a Threat collection.
                        var value = prop.Value.ToString().ToLower();
                        if (value.Contains("threat"))
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Modifies the given list in place: for an IncidentControl whose parent is a BbmEdge,
        /// appends the edge's non-linked child collections not already present. Any other target
        /// leaves the list unchanged.
        /// </summary>
        internal static void AddBowTieEdgeChildCollections(Entity target, List<EntityChildCollectionInfo> ref_collTarget)
        {
            if (target is BowTieXP.Data.Incidents.IncidentControl)
            {
                var mayBeParent = target.Parent as BowTieXP.Data.Incidents.BbmEdge;
                if (mayBeParent != null)
                {
                    foreach (var coll in mayBeParent.GetNonLinkedChildCollectionInfos())
                    {
                        if (!ref_collTarget.Contains(coll)) ref_collTarget.Add(coll);
                    }
                }
            }
        }

        /// <summary>
        /// An empty array means refused; otherwise every entry must carry an action.
        /// </summary>
        static bool CanDrop(DropSpec[] specs)
        {
            if (specs.Length == 0) return false;
            return specs.All(a => a.Action != DropAction.None);
        }

        /// <summary>
        /// None is the first member and therefore the enum's default value. The live-entity path
        /// yields None, SetAsLookUpProperty, AddAsLinkedChild and AddAsCoercedChild; AddAsNewChild
        /// comes only from the clipboard path.
        /// </summary>
        public enum DropAction
        {
            None,
            SetAsLookUpProperty,
            AddAsLinkedChild,
            AddAsNewChild,
            AddAsCoercedChild
        }
        /// <summary>
        /// Immutable once built: instances come only from the factory methods below, which fix the
        /// action and type.
        /// </summary>
        public class DropSpec
        {
            public DropAction Action { get; private set; }
            /// <summary>
            /// Null for a None spec.
            /// </summary>
            public Type EntityType { get; private set; }
            /// <summary>
            /// Set only for SetAsLookUpProperty specs; GetDropSpecs removes this property from the
            /// shared list so no other candidate claims it.
            /// </summary>
            public EntityPropertyInfo Property { get; private set; }
            
            private DropSpec(DropAction action, Type entityType)
            {
                Action = action;
                EntityType = entityType;
            }

            /// <summary>
            /// Signals that the candidate fits nowhere, which refuses the whole drop.
            /// </summary>
            internal static DropSpec ForNone()
            {
                return new DropSpec(DropAction.None, null);
            }

            /// <summary>
            /// The only factory that sets Property.
            /// </summary>
            internal static DropSpec ForLookUpProperty(Type entityType, EntityPropertyInfo prop)
            {
                return new DropSpec(DropAction.SetAsLookUpProperty, entityType)
                {
                    Property = prop,
                };
            }

            internal static DropSpec ForLink(Type entityType)
            {
                return new DropSpec(DropAction.AddAsLinkedChild, entityType);
            }

            /// <summary>
            /// Used for clips of exactly a structural collection's item type.
            /// </summary>
            internal static DropSpec ForNewStructure(Type entityType)
            {
                return new DropSpec(DropAction.AddAsNewChild, entityType);
            }
            /// <summary>
            /// Used for entities that must be coerced into a collection of another item type.
            /// </summary>
            internal static DropSpec ForStructure(Type entityType)
            {
                return new DropSpec(DropAction.AddAsCoercedChild, entityType);
            }

        }

        // external deciding evaluator function
        public delegate EntityPropertyInfo[] PropertyResolveDelegate(Entity target, object[] entities, EntityPropertyInfo[] props);
    }
}
