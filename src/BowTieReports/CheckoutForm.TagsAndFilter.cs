/*
 * Supports the checkout form's tree list with row tag objects, expansion snapshots and a row
 * filter. ItemTag sits in each row's Tag and carries the row's item, its parent and a numeric
 * kind. ExpansionState records expanded flags keyed by item id or string tag, so they can be
 * reapplied row by row after the tree is refilled. CaseFilter decides which rows stay: container
 * rows registered in MainContainerItems follow per-type visibility, other rows are dropped when
 * their org units fall outside AllowedOrgUnitIds, and TryBuildMessage lists hidden types that
 * still hold rows. The Checkout classes are plain data holders.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Tordaza.Windows.Forms;

using BowTieServer.Shared.Cfe;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    public sealed partial class CheckoutForm : Form
    {

        private bool ExcludesHazard(HazardItem hi)
        {
            return !HasNoIntendedPurpose(hi);
        }

        /// <summary>
        /// Looks up the incident's org unit in selectableItems.OrgUnits by id and returns its name,
        /// or null when no unit has that id, since FirstOrDefault yields null and ?. passes it on.
        /// </summary>
        private string FindOrgUnitName(IncidentItem ii)
        {
            Guid? ou = ii.OrgUnit;
            return selectableItems.OrgUnits.Where(tel => tel.Id == ou).FirstOrDefault()?.Name;
        }

        /// <summary>
        /// Snapshot of expanded rows; keys are either an item's ItemId or a row's string tag, so
        /// both kinds share one dictionary.
        /// </summary>
        private sealed class ExpansionState
        {
            public bool? SavedFlag1;
            public bool? SavedFlag2;
            public bool? SavedFlag3;
            public bool? SavedFlag4;
            public bool? SavedFlag5;
            public bool? SavedFlag6;
            public bool? SavedFlag7;
            public bool? SavedFlag8;
            /// <summary>
            /// A key written twice keeps the last value.
            /// </summary>
            public Dictionary<object, bool> ExpandedStates = new Dictionary<object, bool>();

            public ExpansionState()
            {
            }

            /// <summary>
            /// Walks the collection depth first, recording each row before recursing into its
            /// children, so rows under an untagged or item-less parent are still captured.
            /// </summary>
            public void SaveExpanded(ClvItemCollection items)
            {
                using (var iter = items.GetEnumerator())
                {
                    while (iter.MoveNext())
                    {
                        var citem = iter.Current;
                        var tag = citem.Tag as ItemTag;
                        if (tag is not null)
                        {
                            // An ItemTag without an item records nothing and does not fall through
                            // to the string case.
                            if (tag.Item is not null)
                                ExpandedStates[tag.Item.ItemId] = citem.Expanded;
                        }
                        else if (citem.Tag is string)
                        {
                            var s = citem.Tag as string;
                            if (s is not null)
                                ExpandedStates[s] = citem.Expanded;
                        }

                        SaveExpanded(citem.Items);
                    }
                }
            }

            /// <summary>
            /// Applies saved state to this one row only; children are not visited, so the caller
            /// must call it per row. Rows whose key was never saved keep their current Expanded
            /// value.
            /// </summary>
            public void RestoreExpanded(ClvItem clvItem)
            {
                var tag = clvItem.Tag as ItemTag;
                if (tag is not null)
                {
                    if (tag.Item is not null)
                    {
                        if (ExpandedStates.TryGetValue(tag.Item.ItemId, out var b)) clvItem.Expanded = b;
                    }
                }
                else
                {
                    string str = clvItem.Tag as string;
                    if (str is not null)
                    {
                        if (ExpandedStates.TryGetValue(str, out var expanded)) clvItem.Expanded = expanded;
                    }
                }
            }
        }

        private sealed class CheckoutReference
        {
            public CheckoutReference()
            {
            }

            public bool Expanded { get; set; }

            public bool Selected { get; set; }

            public bool IsReadWrite { get; set; }

            public bool IsReadOnly { get; set; }

            public bool IsAdmin { get; set; }

            public Guid ItemGuid { get; set; }
        }

        private sealed class CheckoutState
        {
            public Guid TargetGuid;
            public RepoBlockingRWCheckoutData CheckoutInfo;
            public bool IsBlocking = false;

            public CheckoutState()
            {
            }
        }

        /// <summary>
        /// Object stored in a row's Tag, linking the row to its item and parent; ItemKind stays -1
        /// for item types not listed in the constructor.
        /// </summary>
        private sealed class ItemTag
        {
            public SelectableItem Item;
            public SelectableItem Parent;
            public Guid ItemKey;

            public bool IsExpandedByDefault = false;
            public bool IsBlocking = false;
            public bool IsHighlighted = false;
            public bool IsMarked = false;
            public bool IsDisabled = false;
            public bool IsPending = false;

            public int ItemKind = -1;

            private Color? savedForeColor = null;
            private Color? savedBackColor = null;

            public ItemTag(SelectableItem parent, SelectableItem relation, Guid itemKey)
            {
                Parent = parent;
                Item = relation;
                ItemKey = itemKey;

                // The checks are separate ifs rather than else-ifs, so when an item matches more
                // than one, the last matching check decides; for example a HazardItem gets 4, an
                // AuditItem 3, a ComplianceFrameworkItem 1 and the other listed types 0.
                if (Item is IncidentDiagramItem)
                    ItemKind = 0;
                if (relation is HazardItem)
                    ItemKind = 4;
                if (relation is IncidentItem)
                    ItemKind = 0;
                if (relation is BowTieGroupItem)
                    ItemKind = 0;
                if (relation is AuditItem)
                    ItemKind = 3;
                if (relation is WikiGroupItem)
                    ItemKind = 0;
                if (relation is ManagementSystemItem)
                    ItemKind = 0;
                if (relation is ComplianceFrameworkItem)
                    ItemKind = 1;
                if (relation is DocumentLinkGroupItem)
                    ItemKind = 0;
                if (relation is BowTieSystemGroupItem)
                    ItemKind = 0;
            }

            /// <summary>
            /// Remembers the row's current colors so RestoreRowColors can put them back.
            /// </summary>
            public void SaveRowColors(ClvItem item)
            {
                savedForeColor = item.ForeColor; savedBackColor = item.BackColor;
            }

            public void RestoreRowColors(ClvItem item)
            {
                // Restores only after a save; clearing afterwards makes a second call do nothing
                // until colors are saved again.
                if (savedForeColor.HasValue && savedBackColor.HasValue)
                {
                    item.SetItemRowColors(savedForeColor.Value, savedBackColor.Value);
                    savedForeColor = null;
                    savedBackColor = null;
                }
            }
        }

        private sealed class CheckoutEntry
        {
            public CheckoutData Checkout;
            public Guid Key;

            public CheckoutEntry()
            {
            }
        }

        private sealed partial class CaseFilter : IClvFilter
        {
            /// <summary>
            /// Null means no org-unit restriction; Guid.Empty in the array admits items that have
            /// no org unit.
            /// </summary>
            public Guid[] AllowedOrgUnitIds;
            private string searchTextValue = "";
            /// <summary>
            /// Lower-cased invariant copy of the text, empty when the text is null or empty, while
            /// the FilterText getter returns the value as set, null included.
            /// </summary>
            private string filterText = "";

            public CaseFilter()
            {
                MainContainerItems = new Dictionary<Type, ClvItem>();
            }

            public string FilterText
            {
                get
                {
                    return searchTextValue;
                }
                set
                {
                    searchTextValue = value;
                    if (string.IsNullOrEmpty(searchTextValue))
                        filterText = "";
                    else
                        filterText = searchTextValue.ToLowerInvariant();
                }
            }

            /// <summary>
            /// Maps each node type to its top-level container row; the setter is private, but
            /// callers can still fill the dictionary itself.
            /// </summary>
            public Dictionary<Type, ClvItem> MainContainerItems
            {
                get;
                private set;
            }

            /// <summary>
            /// Collects localized names of node types that are hidden while their container still
            /// has rows; returns false with an empty message when there is no such type.
            /// </summary>
            public bool TryBuildMessage(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, out string message)
            {
                var stringBuilder = new StringBuilder();
                message = "";
                var tes = false;

                foreach (var t in MainContainerItems.Keys)
                {
                    var clvItem = MainContainerItems[t];
                    // A container counts only if it has rows and IsNodeTypeShown rejects its type.
                    if (clvItem.Items.Any() && !IsNodeTypeShown(t))
                    {
                        tes = true;
                        if (t == typeof(BowTieSystemGroupItem))
                        {
                            stringBuilder.AppendLine(caseFile.ToTerm(StringTable.GetResourceString(157298)));
                            continue;
                        }

                        if (t == typeof(DocumentLinkGroupItem))
                        {
                            stringBuilder.AppendLine(caseFile.ToTerm(StringTable.GetResourceString(157345)));
                            continue;
                        }

                        if (t == typeof(ComplianceFrameworkItem))
                        {
                            stringBuilder.AppendLine(caseFile.ToTerm(StringTable.GetResourceString(157392)));
                            continue;
                        }

                        if (t == typeof(ManagementSystemItem))
                        {
                            stringBuilder.AppendLine(caseFile.ToTerm(StringTable.GetResourceString(157443)));
                            continue;

                        }

                        if (t == typeof(WikiGroupItem))
                        {
                            stringBuilder.AppendLine(caseFile.ToTerm(StringTable.GetResourceString(157488)));
                            continue;

                        }

                        if (t == typeof(AuditItem))
                        {
                            stringBuilder.AppendLine(caseFile.ToTerm(StringTable.GetResourceString(157519)));
                            continue;

                        }

                        if (t == typeof(IncidentItem))
                        {
                            stringBuilder.AppendLine(caseFile.ToTerm(StringTable.GetResourceString(157542)));
                            continue;
                        }

                        if (t == typeof(BowTieGroupItem))
                        {
                            stringBuilder.AppendLine(caseFile.ToTerm(StringTable.GetResourceString(157571)));
                            continue;
                        }

                        // A hidden type with no listed term ends the loop at once: the result is
                        // true, message is still empty, and any names gathered so far are dropped.
                        return true;
                    }
                }

                if (tes)
                {
                    // The header goes in front only after all names are gathered, and Trim removes
                    // the trailing line break left by AppendLine.
                    stringBuilder.Insert(0, StringTable.GetResourceString(157606));
                    message = stringBuilder.ToString().Trim();
                }

                return tes;
            }

            /// <summary>
            /// Container rows are judged only by type visibility; any other row is dropped when
            /// MatchesOrgUnits reports it outside the allowed units, and otherwise IsItemVisible
            /// decides.
            /// </summary>
            public bool Belongs(ClvItem item)
            {
                if (item is null)
                    return false;

                if (MainContainerItems.Values.Contains(item))
                    return BelongsByType(item);

                if (MatchesOrgUnits(item))
                    return false;

                return IsItemVisible(item);
            }

            /// <summary>
            /// Returns true when the row falls outside AllowedOrgUnitIds, meaning Belongs excludes
            /// it; returns false when there is no restriction, no tag item, or an item type not
            /// checked here.
            /// </summary>
            public bool MatchesOrgUnits(ClvItem clvItem)
            {
                if (clvItem is null)
                    return false;

                var itemTag = clvItem.Tag as ItemTag;
                if (itemTag is not null)
                {
                    if (itemTag.Item is null)
                        return false;

                    if (AllowedOrgUnitIds is not null)
                    {
                        var bowTieGroupItem = itemTag.Item as BowTieGroupItem;
                        bool tim;
                        bool flag;
                        if (bowTieGroupItem is not null)
                        {
                            tim = false;
                            // Example with allowed {A}: units {B, C} give an empty intersection
                            // and true; units {A, B} give false; no units give true unless
                            // Guid.Empty is also allowed.
                            flag = bowTieGroupItem.OrgUnits is not null && bowTieGroupItem.OrgUnits.Any();
                            tim = !flag
                                ? !AllowedOrgUnitIds.Any(((Guid guid) => guid.Equals(Guid.Empty)))
                                : !AllowedOrgUnitIds.Intersect(bowTieGroupItem.OrgUnits).Any();
                            return tim;
                        }

                        var incidentItem = itemTag.Item as IncidentItem;
                        if (incidentItem is not null)
                        {
                            tim = false;
                            // Incidents carry one nullable org unit, so a plain membership test
                            // replaces the intersection used for groups and audits.
                            flag = incidentItem.OrgUnit is null;
                            tim = flag
                                      ? !AllowedOrgUnitIds.Any(guid => guid.Equals(Guid.Empty))
                                      : !AllowedOrgUnitIds.Any(guid => guid.Equals(incidentItem.OrgUnit.Value));
                            return tim;
                        }

                        var auditItem = itemTag.Item as AuditItem;
                        if (auditItem is not null)
                        {
                            tim = false;
                            flag = auditItem.OrgUnits is not null && auditItem.OrgUnits.Any();
                            tim = !flag
                                ? !AllowedOrgUnitIds.Any(((Guid guid) => guid.Equals(Guid.Empty)))
                                : !AllowedOrgUnitIds.Intersect(auditItem.OrgUnits).Any();
                            return tim;
                        }
                    }

                    // Tagged items of other types are never excluded here.
                    return false;
                }

                // Untagged rows, including string-tagged ones, are excluded only when every child
                // is; All is true on an empty collection, so a childless untagged row counts as
                // excluded.
                if (AllowedOrgUnitIds is not null)
                    return clvItem.Items.All(child => MatchesOrgUnits(child));

                return false;
            }

            private bool BelongsByType(ClvItem clvItem)
            {
                // Reverse lookup from container row to its type; if one row were registered under
                // several types, the first in enumeration order is used. Belongs calls this only
                // for rows found among the values, so the lookup succeeds there.
                var type = (from kv in MainContainerItems where kv.Value == clvItem select kv.Key).FirstOrDefault();

                return (IsNodeTypeShown(type));
            }
        }
    }
}
