/*
 * Provides the filters, predicates and selectors used by the checkout form. CaseFilter decides
 * which tree-list items stay visible from the filter text, the item tags and configuration flags.
 * Small matcher objects each hold one target value (an incident, a guid, a type name, a property,
 * a set of ids) and compare candidates against it, so that field must be set before the method is
 * called. The two cache classes pair static delegate slots with instance methods that read
 * checkout, incident and org-unit properties. ClvItemIterator tracks its progress in a state
 * number, which Dispose uses to decide which nested enumerators to release.
 */
using BowTieServer.Shared.Cfe;
using Tordaza.BowTieXP;
using Tordaza.Windows.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ActionEnumeration
{
	public sealed partial class CheckoutForm : Form
	{
		private sealed partial class CaseFilter : IClvFilter
		{
			/// <summary>
			/// Holds one shared instance and four static delegate slots, which start null; nothing
			/// in this class assigns them, and the instance methods below have matching signatures.
			/// </summary>
			[Serializable]
			internal sealed class DelegateCache
			{
				public static readonly DelegateCache Instance = new DelegateCache();

				public static Func<Guid, bool> CachedGuidEmptyCheck;

				public static Func<Guid, bool> CachedGuidEmptyCheckSecond;

				public static Func<Guid, bool> CachedGuidEmptyCheckThird;

				public static Func<KeyValuePair<Type, ClvItem>, Type> CachedKeyTypeSelector;

				public DelegateCache()
				{
				}

				/// <summary>
				/// Each of the three guid checks returns true only for Guid.Empty, so any of them
				/// can back any of the three Guid slots.
				/// </summary>
				internal bool IsGuidEmptyOne(Guid guid)
				{
					return guid.Equals(Guid.Empty);
				}

				internal bool IsGuidEmptyTwo(Guid guid)
				{
					return guid.Equals(Guid.Empty);
				}

				internal bool IsGuidEmptyThree(Guid guid)
				{
					return guid.Equals(Guid.Empty);
				}

				/// <summary>
				/// Projects a type-to-item pair onto its key, so a sequence of pairs can be turned
				/// into the types it contains.
				/// </summary>
				internal Type GetKeyType(KeyValuePair<Type, ClvItem> pair)
				{
					return pair.Key;
				}
			}

			/// <summary>
			/// Incident must be set, and its OrgUnit must have a value: reading Value on an empty
			/// Guid? throws InvalidOperationException.
			/// </summary>
			private sealed class IncidentOrgUnitMatcher
			{
				public IncidentItem Incident;

				public IncidentOrgUnitMatcher()
				{
				}

				internal bool MatchesIncidentOrgUnit(Guid guid)
				{
					return guid.Equals(Incident.OrgUnit.Value);
				}
			}

			private sealed class ClvItemMatcher
			{
				public ClvItem Item;

				public ClvItemMatcher()
				{
				}

				/// <summary>
				/// Compares with ClvItem's == operator, so the pair whose value is Item passes.
				/// </summary>
				internal bool MatchesItem(KeyValuePair<Type, ClvItem> pair)
				{
					return pair.Value == Item;
				}
			}

			/// <summary>
			/// Eight node types each map to their own Config flag; any other type returns true and
			/// is shown regardless of configuration.
			/// </summary>
			private bool IsNodeTypeShown(Type nodeType)
			{
				if (nodeType == typeof(BowTieSystemGroupItem))
				{
					return Config.Inst.BowTieServer_ShowBowTieSystemGroupsNode;
				}

				if (nodeType == typeof(DocumentLinkGroupItem))
				{
					return Config.Inst.BowTieServer_ShowDocumentLinkGroupsNode;
				}

				if (nodeType == typeof(ComplianceFrameworkItem))
				{
					return Config.Inst.BowTieServer_ShowCompianceFrameworksNode;
				}

				if (nodeType == typeof(ManagementSystemItem))
				{
					return Config.Inst.BowTieServer_ShowManagementSystemGroupsNode;
				}

				if (nodeType == typeof(WikiGroupItem))
				{
					return Config.Inst.BowTieServer_ShowWikiGroupsNode;
				}

				if (nodeType == typeof(AuditItem))
				{
					return Config.Inst.BowTieServer_ShowAuditsNode;
				}

				if (nodeType == typeof(IncidentItem))
				{
					return Config.Inst.BowTieServer_ShowIncidentsNode;
				}

				if (nodeType == typeof(BowTieGroupItem))
				{
					return Config.Inst.BowTieServer_ShowBowTieGroupsNode;
				}

				return true;
			}

			/// <summary>
			/// Checks in order, stopping at the first success: null fails, empty filter text passes
			/// everything, then a match on the parent, a match on the item itself, the tag states,
			/// and finally any visible descendant.
			/// </summary>
			private bool IsItemVisible(ClvItem item)
			{
				if (item == null)
				{
					return false;
				}

				//If search box is empty, let everything pass
				if (string.IsNullOrEmpty(this.FilterText))
				{
					return true;
				}

				if (this.ItemMatchesFilter(item.ParentItem))
				{
					return true;
				}

				if (this.ItemMatchesFilter(item))
				{
					return true;
				}

				ItemTag tag =
					item.Tag as
						ItemTag;
				// Passes for a CheckoutState tag, or for an ItemTag with any of
				// expanded-by-default, blocking, pending, marked or highlighted set; for example,
				// a tag with only IsPending true makes the inner conjunction false, so its
				// negation is true.
				Boolean passes =
					(item.Tag is
						CheckoutState) || ((tag !=
					null && (!(!tag.IsExpandedByDefault &&
					!tag.IsBlocking &&
					!tag.IsPending &&
					!tag.IsMarked) ||
						tag.IsHighlighted)));
				if (passes)
				{
					return true;
				}

				// The search stops at the first visible child. Because each level of the recursion
				// returns true upward, every ancestor on the path to that child is expanded, which
				// reveals the match in the tree.
				foreach (ClvItem child in item.Items)
				{
					if (this.IsItemVisible(child))
					{
						item.Expanded = true;
						return true;
					}
				}

				return false;
			}

			/// <summary>
			/// Returns true when any sub-item column contains the filter text; a null item returns
			/// false.
			/// </summary>
			private bool ItemMatchesFilter(ClvItem item)
			{
				if (item == null)
				{
					return false;
				}

				for (Int32 index = 0;
				     index < item.SubItems.Count;
				     index++)
				{
					// Only the column text is lowercased, while the stored filterText field is
					// used as it stands. For example, "Main Pump" becomes "main pump", and the
					// filter "pump" is found at index 5.
					String str = item.SubItems[index]
						.Text.ToLowerInvariant();
					Int32 count = str.IndexOf(this.filterText);
					if (count >= 0)
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Same pattern as DelegateCache, here for checkout, incident, org-unit and
		/// blocking-checkout data. The static slots start null and are not assigned in this class.
		/// </summary>
		[Serializable]
		private sealed class PredicateCache
		{
			public static readonly PredicateCache Instance = new PredicateCache();


			public static Func<CheckoutItem, bool> IsReadOnlyCheckout;

			public static Func<CheckoutItem, bool> IsWritableCheckout;

			public static Func<IncidentItem, DateTimeOffset> IncidentDateSelector;

			public static Func<IncidentItem, DateTimeOffset> IncidentDateSelectorAlt;

			public static Func<IncidentItem, DateTimeOffset> IncidentDateSelectorSecond;

			public static Func<IncidentItem, DateTimeOffset> IncidentDateSelectorThird;

			public static Func<RepoBlockingRWCheckoutData, bool> IsEditingRefDataBlock;

			public static Func<RepoBlockingRWCheckoutData, bool> IsNotEditingRefDataBlock;

			public static Func<CheckoutItem, bool> IsRefDataCheckout;

			public static Func<CheckoutItem, Guid> CheckoutItemGuidSelector;

			public static Func<CheckoutItem, bool> IsHazardCheckoutFilter;

			public static Func<CheckoutItem, bool> IsIncidentOrDiagramCheckoutFilter;

			public static Func<CheckoutItem, bool> IsBowTieGroupCheckoutFilter;

			public static Func<OrgUnitItem, int> OrgUnitOrderSelector;

			public static Func<OrgUnitItem, string> OrgUnitNameSelector;

			public static Func<OrgUnitItem, Guid> OrgUnitIdSelector;

			public static Func<OrgUnitItem, Guid?> OrgUnitParentIdSelector;

			public static Func<Guid, bool> GuidIsEmptyTest;

			public static Func<Guid, bool> GuidNotEmptyTest;

			public static Func<OrgUnitItem, string> OrgUnitDisplayNameSelector;

			public static Func<OrgUnitItem, string> OrgUnitLabelSelector;

			public PredicateCache()
			{
			}

			/// <summary>
			/// True for BowTieGroup or Incident checkouts.
			/// </summary>
			internal bool IsBowTieOrIncidentCheckout(CheckoutItem item)
			{
				return item.Type == CheckoutItem.Types.BowTieGroup ||
				       item.Type == CheckoutItem.Types.Incident;
			}

			internal bool IsUnspecifiedOrDiagramCheckout(CheckoutItem item)
			{
				// default(CheckoutItem.Types) is the enum's zero value, so this also accepts a
				// checkout whose type was never set.
				return item.Type == default(CheckoutItem.Types) ||
				       item.Type == CheckoutItem.Types.IncidentDiagram;
			}

			/// <summary>
			/// All four date selectors return the same DateAndTime, so they can be used
			/// interchangeably for ordering incidents.
			/// </summary>
			internal DateTimeOffset GetIncidentDate(IncidentItem incident)
			{
				return incident.DateAndTime;
			}

			internal DateTimeOffset GetIncidentDateAlt(IncidentItem incident)
			{
				return incident.DateAndTime;
			}

			internal DateTimeOffset GetIncidentDateSecond(IncidentItem incident)
			{
				return incident.DateAndTime;
			}

			internal DateTimeOffset GetIncidentDateThird(IncidentItem incident)
			{
				return incident.DateAndTime;
			}

			internal bool IsEditingRefDataBlocking(RepoBlockingRWCheckoutData data)
			{
				return data.IsEditingRefData;
			}

			internal bool IsEditingRefDataBlockingAlt(RepoBlockingRWCheckoutData data)
			{
				return data.IsEditingRefData;
			}

			/// <summary>
			/// True only for the ReadWrite permission.
			/// </summary>
			internal bool IsReadWriteCheckout(CheckoutItem item)
			{
				return item.Permission == CheckoutItem.ReadWritePermission.ReadWrite;
			}

			internal Guid GetCheckoutItemGuid(CheckoutItem item)
			{
				return item.ItemGuid;
			}

			internal bool IsBowTieOrHazardCheckout(CheckoutItem item)
			{
				return item.Type == CheckoutItem.Types.BowTieGroup ||
				       item.Type == CheckoutItem.Types.Hazard;
			}

			internal bool IsBowTieGroupCheckout(CheckoutItem item)
			{
				return item.Type == CheckoutItem.Types.BowTieGroup;
			}

			internal bool IsHazardCheckout(CheckoutItem item)
			{
				return item.Type == CheckoutItem.Types.Hazard;
			}

			internal int GetOrgUnitOrder(OrgUnitItem unit)
			{
				return unit.Order;
			}

			internal string GetOrgUnitName(OrgUnitItem unit)
			{
				return unit.Name;
			}

			internal Guid GetOrgUnitId(OrgUnitItem unit)
			{
				return unit.Id;
			}

			internal Guid? GetOrgUnitParentId(OrgUnitItem unit)
			{
				return unit.ParentId;
			}

			/// <summary>
			/// IsEmptyGuid and IsNotEmptyGuid are exact complements for every guid.
			/// </summary>
			internal bool IsEmptyGuid(Guid guid)
			{
				return guid.Equals(Guid.Empty);
			}

			internal bool IsNotEmptyGuid(Guid guid)
			{
				return !guid.Equals(Guid.Empty);
			}

			/// <summary>
			/// Both this and GetOrgUnitLabel return Name, the same value as GetOrgUnitName.
			/// </summary>
			internal string GetOrgUnitDisplayName(OrgUnitItem unit)
			{
				return unit.Name;
			}

			internal string GetOrgUnitLabel(OrgUnitItem unit)
			{
				return unit.Name;
			}
		}

		private sealed class OrgUnitIncidentMatcher
		{
			public IncidentItem Incident;

			public OrgUnitIncidentMatcher()
			{
			}

			/// <summary>
			/// Returns false when the incident has no org unit, instead of throwing.
			/// </summary>
			internal bool MatchesOrgUnit(OrgUnitItem unit)
			{
				Guid id = unit.Id;
				Guid? orgUnit = this.Incident.OrgUnit;
				return orgUnit.HasValue ? id == orgUnit.GetValueOrDefault() : false;
			}
		}

		private sealed class IncidentHolder
		{
			public IncidentItem Incident;

			public IncidentHolder()
			{
			}

			/// <summary>
			/// Unlike MatchesOrgUnit above, this reads OrgUnit.Value and throws
			/// InvalidOperationException when the incident has no org unit.
			/// </summary>
			internal bool MatchesOrgUnitId(OrgUnitItem unit)
			{
				return unit.Id == this.Incident.OrgUnit.Value;
			}
		}

		/// <summary>
		/// The single TargetGuid is compared against a checkout's ItemGuid and a group's ItemId
		/// alike. One instance can therefore find both the checkout and the group it refers to. The
		/// matchers that follow use the same scheme.
		/// </summary>
		private sealed class CheckoutDocumentLinkMatcher
		{
			public Guid TargetGuid;

			public CheckoutDocumentLinkMatcher()
			{
			}

			internal bool MatchesCheckoutGuid(CheckoutItem item)
			{
				return item.ItemGuid == this.TargetGuid;
			}

			internal bool MatchesDocumentLinkId(DocumentLinkGroupItem group)
			{
				return group.ItemId == this.TargetGuid;
			}
		}

		private sealed class BowTieSystemGroupFilter
		{
			public Guid TargetGuid;

			public BowTieSystemGroupFilter()
			{
			}

			internal bool MatchesCheckoutGuid(CheckoutItem item)
			{
				return item.ItemGuid == this.TargetGuid;
			}

			internal bool MatchesSystemGroupId(
				BowTieSystemGroupItem
					group)
			{
				return group.ItemId == this.TargetGuid;
			}
		}

		private sealed class CheckoutWikiGroupMatcher
		{
			public Guid TargetGuid;

			public CheckoutWikiGroupMatcher()
			{
			}

			internal bool MatchesCheckoutGuid(CheckoutItem item)
			{
				return item.ItemGuid == this.TargetGuid;
			}

			internal bool MatchesWikiGroupId(WikiGroupItem group)
			{
				return group.ItemId == this.TargetGuid;
			}
		}

		private sealed class CheckoutManagementSystemMatcher
		{
			public Guid TargetGuid;

			public CheckoutManagementSystemMatcher()
			{
			}

			internal bool MatchesCheckoutGuid(CheckoutItem item)
			{
				return item.ItemGuid == this.TargetGuid;
			}

			internal bool MatchesManagementSystemId(ManagementSystemItem system)
			{
				return system.ItemId == this.TargetGuid;
			}
		}


		private sealed class CheckoutDocumentLinkIdMatcher
		{
			public Guid TargetGuid;

			public CheckoutDocumentLinkIdMatcher()
			{
			}

			internal bool MatchesCheckoutGuid(CheckoutItem item)
			{
				return item.ItemGuid == this.TargetGuid;
			}

			internal bool MatchesDocumentLinkId(DocumentLinkGroupItem group)
			{
				return group.ItemId == this.TargetGuid;
			}
		}

		private sealed class CheckoutTypeNameMatcher
		{
			public string TypeName;

			public CheckoutTypeNameMatcher()
			{
			}

			/// <summary>
			/// Compares the enum's name while ignoring case, so "hazard" matches
			/// CheckoutItem.Types.Hazard.
			/// </summary>
			internal bool MatchesTypeName(CheckoutItem.Types type)
			{
				return string.Compare(type.ToString(), this.TypeName,
					       true) == 0;
			}
		}

		private sealed class PropertyInfoFilter
		{
			public System.Reflection.PropertyInfo ExpectedProperty;

			public PropertyInfoFilter()
			{
			}

			/// <summary>
			/// Uses reference inequality on PropertyInfo, so every property except the stored one
			/// passes.
			/// </summary>
			internal bool IsDifferentProperty(System.Reflection.PropertyInfo property)
			{
				return property != this.ExpectedProperty;
			}
		}

		private sealed class DropDownHost
		{
			public ToolStripControlHost Host;

			public Control Source;

			public DropDownHost()
			{
			}

			/// <summary>
			/// Event handler that copies Source's size onto Host. Both fields must be set before it
			/// is subscribed.
			/// </summary>
			internal void SyncHostSize(object sender, EventArgs e)
			{
				this.Host.Size = this.Source.Size;
			}
		}

		private sealed class FilterContext
		{
			public IEnumerable<Guid> OrgUnitIds;

			public FilterContext()
			{
			}

			/// <summary>
			/// Contains enumerates OrgUnitIds on each call and throws ArgumentNullException if the
			/// field is still null.
			/// </summary>
			internal bool IsInOrgUnitIds(OrgUnitItem unit)
			{
				return this.OrgUnitIds.Contains(unit.Id);
			}
		}

		private sealed class ChildItem
		{
			public Guid? OptionalTargetGuid;

			public ChildItem()
			{
			}

			/// <summary>
			/// OptionalTargetGuid must have a value, since Value throws on an empty Guid?.
			/// </summary>
			internal bool MatchesOptionalGuid(CheckoutReference reference)
			{
				return reference.ItemGuid == this.OptionalTargetGuid.Value;
			}
		}

		private sealed partial class ClvItemIterator : IEnumerable<ClvItem>, IEnumerable, IEnumerator<ClvItem>, IDisposable, IEnumerator
		{
			/// <summary>
			/// Progress marker passed to the constructor. Dispose treats -4, -3, 1 and 2 as states
			/// with open enumerators and leaves -2 once finished.
			/// </summary>
			private int state;

			private ClvItem current;

			/// <summary>
			/// Records the creating thread's id at construction.
			/// </summary>
			private int initialThreadId;

			private ClvItemCollection sourceItems;

			public ClvItemCollection Items;

			private List<Guid> guidList;

			public List<Guid> GuidList;

			public CheckoutForm Owner;

			private IEnumerator<ClvItem> innerEnumerator;

			private ClvItem currentChild;

			private ItemTag childTag;

			private IEnumerator<ClvItem> childEnumerator;

			private ClvItem childItem;

			[System.Diagnostics.DebuggerHidden]
			public ClvItemIterator(int state)
			{
				this.state = state;
				initialThreadId = Environment.CurrentManagedThreadId;
			}

			[System.Diagnostics.DebuggerHidden]
			void IDisposable.Dispose()
			{
				// States -4 and 2 have a child enumerator open, so it is released before the root
				// enumerator. States -3 and 1 release only the root. The finally block still
				// releases the root if releasing the child throws.
				Int32 currentState = state;
				if (currentState == -4 || currentState == -3 || currentState == 1 || currentState == 2)
				{
					try
					{
						if (currentState == -4 || currentState == 2)
						{
							this.DisposeChildEnumerator();
						}
					}
					finally
					{
						this.DisposeRootEnumerator();
					}
				}

				// Clears every cursor field and sets state -2, so a second Dispose skips the
				// release calls.
				innerEnumerator = null;
				currentChild = null;
				childTag = null;
				childEnumerator = null;
				childItem = null;
				state = -2;
			}
		}
	}
}
