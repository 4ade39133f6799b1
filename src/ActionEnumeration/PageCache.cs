/*
 * Records a single change between an X side and a Y side of an entity tree: the kind of change,
 * the entities involved on each side with their parents, and, for updates, lists of property or
 * linked-collection differences. ToString turns one record into a readable line that names the
 * entities it reads for that kind of change. GroupByModType sorts a list of records into buckets
 * by kind, and PrintChanges writes a list to the console, optionally hiding DeleteChild records.
 */
using System;
using System.Collections.Generic;
using Tordaza.BowTieXP.Data;
using System.Windows.Forms;
namespace ActionEnumeration
{
    internal sealed class PageCache
    {
        /// <summary>
        /// Each value decides which of X, XParent, Y, YParent, PropertyDiffs and
        /// LinkedCollectionDiffs ToString reads; the others may be left null for that kind.
        /// </summary>
        public enum ModTypeEnum
        {
            None,
            Insert,
            Move,
            Delete,
            DeleteChild,
            UpdateTextId,
            UpdateProperties,
            UpdateLinkedChildCollections
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private ModTypeEnum modType;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Entity x;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Entity xParent;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Entity y;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Entity yParent;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string[] propertyDiffs;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private CompareState[] linkedCollectionDiffs;

        /// <summary>
        /// An empty record of kind None; ToString gives "Item: No Change" without touching any of
        /// the null entities.
        /// </summary>
        public PageCache() : this((Entity)null, (Entity)null, (Entity)null, (Entity)null, ModTypeEnum.None) {
        }

        /// <summary>
        /// Values are stored without checks, so nulls are accepted here and only matter when
        /// ToString reads them for the chosen kind.
        /// </summary>
        public PageCache(Entity xEntity, Entity xParentEntity, Entity yEntity, Entity yParentEntity, ModTypeEnum changeType) {
            X = xEntity;
            XParent = xParentEntity;
            Y = yEntity;
            YParent = yParentEntity;
            ModType = changeType;
        }

        public ModTypeEnum ModType {
            get {
                return modType;
            }
            set {
                modType = value;
            }
        }

        public Entity X {
            get {
                return x;
            }
            set {
                x = value;
            }
        }

        public Entity XParent {
            get {
                return xParent;
            }
            set {
                xParent = value;
            }
        }

        public Entity Y {
            get {
                return y;
            }
            set {
                y = value;
            }
        }

        public Entity YParent {
            get {
                return yParent;
            }
            set {
                yParent = value;
            }
        }

        /// <summary>
        /// Read only for UpdateProperties; each string becomes one indented line under the header.
        /// </summary>
        public string[] PropertyDiffs {
            get {
                return propertyDiffs;
            }
            set {
                propertyDiffs = value;
            }
        }

        /// <summary>
        /// Read only for UpdateLinkedChildCollections; each entry adds one heading plus its
        /// removed, added and paired entities.
        /// </summary>
        public CompareState[] LinkedCollectionDiffs
        {
            get
            {
                return linkedCollectionDiffs;
            }
            set
            {
                linkedCollectionDiffs = value;
            }
        }

        /// <summary>
        /// Any exception while building the text, such as from a null entity that the kind needs,
        /// is caught below so a bad record still prints.
        /// </summary>
        public override string ToString() {
            try {
                switch (ModType) {
                    case ModTypeEnum.None:
                        return "Item: No Change";
                    case ModTypeEnum.Delete:
                        // Delete and DeleteChild give the same text; the two are told apart only
                        // by the filter in PrintChanges.
                        return "Item: Delete " + X.GetType().Name + " '" + X.Text + "' from " + XParent.GetType().Name + " '" + XParent.Text + "'";
                    case ModTypeEnum.DeleteChild:
                        return "Item: Delete " + X.GetType().Name + " '" + X.Text + "' from " + XParent.GetType().Name + " '" + XParent.Text + "'";
                    case ModTypeEnum.Insert:
                        // Insert is the only kind whose text allows a missing parent, printing
                        // "without a parent" instead.
                        if (YParent != null) {
                            return "Item: Insert " + Y.GetType().Name + " '" + Y.Text + "' into " + YParent.GetType().Name + " '" + YParent.Text + "'";
                        } else {
                            return "Item: Insert " + Y.GetType().Name + " '" + Y.Text + "' without a parent";
                        };
                    case ModTypeEnum.Move:
                        return "Item: Move " + X.GetType().Name + " '" + X.Text + "' from " + XParent.GetType().Name + " '" + XParent.Text + "' to " + YParent.GetType().Name + " '" + YParent.Text + "'";
                    case ModTypeEnum.UpdateTextId:
                        return "Item: Update " + X.GetType().Name + " '" + X.Text + "' in " + YParent.GetType().Name + " '" + YParent.Text + "' to " + Y.GetType().Name + " '" + Y.Text + "' in " + YParent.GetType().Name + " '" + YParent.Text + "'";
                    case ModTypeEnum.UpdateProperties:
                        {
                            string result = "Item: Update " + X.GetType().Name + " '" + X.Text + "' in " + YParent.GetType().Name + " '" + YParent.Text + "' to " + Y.GetType().Name + " '" + Y.Text + "' in " + YParent.GetType().Name + " '" + YParent.Text + "'";
                            // For example, PropertyDiffs {"Color", "Name"} appends "\n  Color" and
                            // then "\n  Name" after the header.
                            foreach (string prop in PropertyDiffs)
                                result += "\n  " + prop;
                            return result;
                        }
                    case ModTypeEnum.UpdateLinkedChildCollections:
                        {
                            string result = "Item: Update " + X.GetType().Name + " '" + X.Text + "' in " + YParent.GetType().Name + " '" + YParent.Text + "' to " + Y.GetType().Name + " '" + Y.Text + "' in " + YParent.GetType().Name + " '" + YParent.Text + "'";
                            foreach (CompareState linkedCollectionDiff in LinkedCollectionDiffs) {
                                // The heading uses the plural description of ChildInfoOne; beneath
                                // it, removed entities are tagged XOnly, added ones YOnly, and
                                // each pair prints as key text -> value text.
                                result += "\n  Linked " + linkedCollectionDiff.ChildInfoOne.ItemTypeDescription.ActivePluralDescription + ":";
                                foreach (Entity item in linkedCollectionDiff.RemovedEntities)
                                    result += "\n    XOnly: " + item.GetType().Name + " '" + item.Text + "'";
                                foreach (Entity item in linkedCollectionDiff.AddedEntities)
                                    result += "\n    YOnly: " + item.GetType().Name + " '" + item.Text + "'";
                                foreach (Entity item in linkedCollectionDiff.EntityPairs.Keys)
                                    result += "\n     Modified: " + item.GetType().Name + " '" + item.Text + "'" + " -> " + linkedCollectionDiff.EntityPairs[item].Text + "'";
                            }
                            return result;
                        }
                    // Reached only by a ModType cast from an integer outside the named values.
                    default:
                        return base.ToString();
                }
            } catch (Exception ex) {
                // Falls back to the default type name plus the exception message.
                return base.ToString() + " (Exception: " + ex.Message;
            }
        }

        /// <summary>
        /// Every enum value is given a list before any record is added, so the result always has
        /// all eight keys, even for kinds with no records, and the lookup below cannot miss for a
        /// named kind. For example, records [Insert, Delete, Insert] give Insert two entries,
        /// Delete one and six empty lists. Records keep their input order within each list.
        /// </summary>
        public static Dictionary<ModTypeEnum, List<PageCache>> GroupByModType(List<PageCache> changes) {
            Dictionary<ModTypeEnum, List<PageCache>> result = new Dictionary<ModTypeEnum, List<PageCache>>();
            foreach (ModTypeEnum modType in Enum.GetValues(typeof(ModTypeEnum))) {
                result.Add(modType, new List<PageCache>());
            };
            foreach (PageCache score in changes) {
                // A null element, or a ModType outside the named values, throws here.
                result[score.ModType].Add(score);
            };
            return result;
        }

        /// <summary>
        /// Writes a header, one ToString line per shown record in list order, and a closing rule.
        /// </summary>
        public static void PrintChanges(List<PageCache> changes, bool includeDeleteChildren) {
            Console.WriteLine("Scores");
            Console.WriteLine("------");
            foreach (PageCache c in changes) {
                // Records of any other kind are always printed, while DeleteChild records are
                // printed only when includeDeleteChildren is true.
                if ((c.ModType != ModTypeEnum.DeleteChild) || ((c.ModType == ModTypeEnum.DeleteChild) & includeDeleteChildren)) {
                    Console.WriteLine(c.ToString());
                }
            };
            Console.WriteLine("------");
        }


    }
}
