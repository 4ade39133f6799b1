/*
 * Orders the child ClipEntity objects of one parent type, for use as the IComparer of a sort. The
 * parent type given at construction picks a fixed list of child types from a table built in the
 * constructor. Children are ranked by their position in that list, and children of unlisted types
 * go after listed ones. Ties fall back to each child's index in the reference collection. A parent
 * type with no table entry, or a null parent type, gets the reference order alone.
 */
using System;
using System.Collections.Generic;

namespace Tordaza.BowTieXP.Data
{
#region public class ClipEntityChildTypeSorter

    public class ClipEntityChildTypeSorter: IComparer<ClipEntity>
    {
        /// <summary>
        /// Supplies the tie-break order: a child's position here decides between children that the
        /// type list cannot separate. A child missing from this collection gets IndexOf -1 and so
        /// sorts before every child that is present.
        /// </summary>
        private readonly IList<ClipEntity> _originalOrderReferenceCollection;
        private readonly Type            _parentClipEntityType                                                                                         = null;
        private readonly Dictionary<Type, List<Type>> _childTypeListByParentTypeDictionary = new Dictionary<Type, List<Type>>();

        public ClipEntityChildTypeSorter(Type parentClipEntityType, IList<ClipEntity> originalOrderReferenceCollection)
        {
            _parentClipEntityType        = parentClipEntityType;
            _originalOrderReferenceCollection = originalOrderReferenceCollection;

            // Children of an incident diagram rank actors first, then locations, then BbmEvent,
            // then RcaEvent. Only the two parent types registered here have an entry.
            _childTypeListByParentTypeDictionary[typeof(Incidents.IncidentDiagram)] = new List<Type> {typeof(Incidents.TimelineActor),
                                                                                                       typeof(Incidents.TimelineLocation),
                                                                                                       typeof(Incidents.BbmEvent),
                                                                                                       typeof(Incidents.RcaEvent)};

            _childTypeListByParentTypeDictionary[typeof(Questionnaire)] = new List<Type> {typeof(Question), typeof(FillOut)};
        }

        public int Compare(ClipEntity childX, ClipEntity childY)
        {
            // Null sorts before any non-null child, and two nulls compare as equal.
            if(childX == null && childY == null)
            {
                return 0;
            }
            else if (childX == null && childY != null)
            {
                return -1;
            }
            else if (childX != null && childY == null)
            {
                return 1;
            }
            else
            {
                if(_parentClipEntityType != null && _childTypeListByParentTypeDictionary.ContainsKey(_parentClipEntityType))
                {
                    // Example: under IncidentDiagram, an RcaEvent (index 3) against a
                    // TimelineActor (index 0) gives 3.CompareTo(0) = 1, so the actor comes first.
                    int indexChildX = _childTypeListByParentTypeDictionary[_parentClipEntityType].IndexOf(childX.EntityType);
                    int indexChildY = _childTypeListByParentTypeDictionary[_parentClipEntityType].IndexOf(childY.EntityType);
                    // Equal indexes mean either the same listed type or both unlisted at -1, and
                    // in both cases the reference collection decides.
                    if( (indexChildX < 0 && indexChildY < 0) || indexChildX == indexChildY)
                    {
                        // types not found or type indexes match, use original relative order
                        indexChildX = _originalOrderReferenceCollection.IndexOf(childX);
                        indexChildY = _originalOrderReferenceCollection.IndexOf(childY);
                        return indexChildX.CompareTo(indexChildY);
                    }
                    else
                    {
                        if(indexChildX < 0 && indexChildY >= 0)
                        {
                            // unlisted type child moves after listed type child
                            return 1;
                        }
                        else if(indexChildX >= 0 && indexChildY < 0)
                        {
                            // child listed type moves before unlisted type child
                            return -1;
                        }
                        else
                        {
                            // children have listed relative sorting.
                            return indexChildX.CompareTo(indexChildY);
                        }
                    }
                }
                else
                {
                    // use original relative order
                    int indexChildX = _originalOrderReferenceCollection.IndexOf(childX);
                    int indexChildY = _originalOrderReferenceCollection.IndexOf(childY);
                    return indexChildX.CompareTo(indexChildY);
                }
            }
        }
    }

#endregion ClipEntityChildTypeSorter
}
