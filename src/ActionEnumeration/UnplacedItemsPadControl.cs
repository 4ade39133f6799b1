/*
 * Declares nested helper types for a dockable user control that lists clip items in a list view:
 * event argument classes, a per-item tag, status enums and comparers. ItemTag pairs each list item
 * with a ClipEntity, a status and optional incident methodology or appearance. Its ImageIndex and
 * GetStatusMessage turn that status into an icon offset and a tooltip, and GetDisplayName builds a
 * label from the case file's type descriptions. ClipItemComparer sorts list items by their tags,
 * their group membership and the child-collection order the case file gives for the parent's type.
 * EntityTextComparer and TypeDescriptionComparer order entities by text and types by description.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace ActionEnumeration
{
	public sealed partial class UnplacedItemsPad : UserControl, Tordaza.BowTieXP.Data.UI.IBowTieDockableControl
	{
		#region Declarations and Properties

		public sealed class FileDialogEventArgs : EventArgs
		{
			/// <summary>
			/// Starts with an empty FileNames array and MultipleFiles false, so readers get an
			/// empty array rather than null until a handler fills them in.
			/// </summary>
			public FileDialogEventArgs(FileDialogMode mode, string filePath)
			{
				FilePath = filePath;
				DialogMode = mode;
				FileNames = new string[] { };
				MultipleFiles = false;
			}

			public string FilePath { get; set; }
			public string[] FileNames { get; set; }
			public FileDialogMode DialogMode { get; set; }
			public bool MultipleFiles { get; set; }
		}

		private sealed class ItemTag
		{
			public ItemTag()
				: this(null)
			{
				ClipEntity = new Tordaza.BowTieXP.Data.ClipEntity(null);
			}
			/// <summary>
			/// Builds the ClipEntity first, then ResetDefaults sets status to Valid and clears the
			/// tooltip override, link flag and incident values.
			/// </summary>
			public ItemTag(Type entityType)
			{
				ClipEntity = new Tordaza.BowTieXP.Data.ClipEntity(entityType);
				ResetDefaults();
			}

			public ItemStatus Status { get; set; }
			public Tordaza.BowTieXP.Data.ClipEntity ClipEntity { get; set; }

			public bool IsInLinkCollection { get; set; }
			public string CustomizedToolTip { get; set; }

			public void ResetDefaults()
			{
				CustomizedToolTip = "";
				IsInLinkCollection = false;
				Status = ItemStatus.Valid;
				IncidentMethodology = null;
				IncidentControlAppearance = null;
				IncidentEventAppearance = null;
			}
			public string IdValue { get; set; }
			public string ParentIdValue { get; set; }

			/// <summary>
			/// With no entity type, returns saveCount + 2 without any lookup. Otherwise it takes a
			/// base index from FindImageIndex, or openCount when that finds nothing, and adds a
			/// status offset. For example, base 10 gives 10 for Valid, 11 for InvalidDescendants,
			/// 13 for NoEquivalent, and 12 for every other status, including InvalidLevel and the
			/// read-only ones.
			/// </summary>
			public int ImageIndex
			{
				get
				{
					if (ClipEntity.EntityType == null) return saveCount + 2;
					else
					{
						int img;
						int temp = FindImageIndex();
						if (temp < 0) img = openCount;
						else
						{
							img = temp;
						}

						switch (Status)
						{
							case ItemStatus.Valid: return img;
							case ItemStatus.InvalidDescendants: return img + 1;
							case ItemStatus.NoEquivalent: return img + 3;
						}
						return img + 2;
					}
				}
			}

			/// <summary>
			/// An event appearance takes precedence over a control appearance, and with neither set
			/// ap stays empty.
			/// </summary>
			private int FindImageIndex()
			{
				Type ty = ClipEntity.EntityType;
				string ap = "";
				if (IncidentEventAppearance.HasValue)
				{
					ap = IncidentEventAppearance.ToString();
				}
				else if (IncidentControlAppearance.HasValue)
				{
					ap = IncidentControlAppearance.ToString();
				}

				int tyImgIndex = -1;
				// Scans every entry. An exact type-and-distinction match returns at once;
				// otherwise the last entry of the same type supplies the fallback, and -1 means
				// the type has no entry.
				foreach (TypeDisplayInfo t in sharedEntries)
				{
					TypeDisplayInfo i = t;
					if (i.Type == ty) tyImgIndex = i.ImageIndex;
					if (i.Type == ty && i.Distinction == ap)
					{
						return i.ImageIndex;
					}
				}

				return tyImgIndex;
			}

			/// <summary>
			/// Reads this tag's Status but lists the child types of the item passed in. Statuses
			/// with no case here, including Unknown and both read-only values, give an empty
			/// tooltip.
			/// </summary>
			public string GetStatusMessage(ItemTag item, Tordaza.BowTieXP.Data.BowTieCaseFile caseFile)
			{
				string tooltip = "";
				switch (Status)
				{
					case ItemStatus.Valid: tooltip = "";
						break;
					case ItemStatus.InvalidDescendants: tooltip = Resources2.UnplacedItemsPadControl_ContainsOneOrMoreInvalidChildsOrDescendants;
						break;
					case ItemStatus.InvalidLevel:
						// A non-empty CustomizedToolTip replaces the generated child list. If
						// item, its ClipEntity or its entity type is null, the tooltip stays
						// empty.
						if (CustomizedToolTip != "") return CustomizedToolTip;
						else if (item != null && item.ClipEntity != null)
						{
							string childNames = "";
							if (item.ClipEntity.EntityType != null)
							{
								Type ty = item.ClipEntity.EntityType;
								int licChildCount = 0;
								foreach (Tordaza.BowTieXP.Data.EntityChildCollectionInfo t in
									caseFile.GetNonLinkedChildCollectionInfosForType(ty))
								{
									Tordaza.BowTieXP.Data.EntityChildCollectionInfo i = t;
									// Only licensed GraphableEntity child types are named;
									// Activity collections are always skipped.
									if (i.CollectionItemType == typeof(Tordaza.BowTieXP.Data.Activity)) continue;
									
									if (!caseFile.IsLicensedType(i.CollectionItemType)) continue;

									if (typeof(Tordaza.BowTieXP.Data.GraphableEntity).IsAssignableFrom(i.CollectionItemType))
									{
										childNames += caseFile.GetPluralTypeDescription(i.CollectionItemType) + ", ";
										licChildCount ++;
									}
								}

								// Turns "A, B, " into "A, B." by trimming the trailing space and
								// comma. When nothing was counted, the separate no-child-types
								// message is used instead.
								childNames = childNames.Trim().TrimEnd(',') + ".";

								if (licChildCount > 0) tooltip = Resources2.UnplacedItemsPadControl_ThisItemIsAtALevelThatCanOnlyContain + " " + childNames;
								else
									tooltip = Resources2.UnplacedItemsPadControl_ThisItemIsAALevelThatCanTContainAnyChildTypes;
							}
						}

						break;
					case ItemStatus.UnsupportedOnLink:
						tooltip = Resources2.UnplacedItemsPadControl_SorryTheScratchBookDoesNotSupportChildItemsOnLinks;
						break;
					case ItemStatus.NoEquivalent:
						tooltip = string.Format(Resources2.
							UnplacedItemsPadControl_NoEquivalent0CanBeFoundInTheCurrentCaseFileToRepresentThisLink,
							caseFile.GetTypeDescription(ClipEntity.EntityType));
						break;
				}

				return tooltip;
			}

			public Tordaza.BowTieXP.Data.Incidents.IncidentDiagram.MethodologyTypes? IncidentMethodology { get; set; }
			public Tordaza.BowTieXP.Data.Incidents.BbmEvent.Appearances? IncidentEventAppearance { get; set; }
			public Tordaza.BowTieXP.Data.Incidents.IncidentControl.Appearances? IncidentControlAppearance { get; set; }

			/// <summary>
			/// An incident methodology prefixes the type's abbreviation and wins over any
			/// appearance. With an event appearance, the label is the incident diagram abbreviation
			/// plus that appearance's abbreviation. A control appearance, or an appearance the
			/// switch does not list, leaves the plain abbreviation.
			/// </summary>
			public string GetDisplayName(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile)
			{
				if (ClipEntity.EntityType == null) return "";
				else
				{
					string tx = caseFile.GetTypeDescriptionObject(ClipEntity.EntityType)
						.ActiveAbbreviatedDescription;
					if (IncidentMethodology.HasValue)
					{
						tx = IncidentMethodology + " " + tx;
						return tx;
					}

					if (IncidentEventAppearance.HasValue)
					{
						Tordaza.BowTieXP.Data.TypeDescription incDesc = caseFile
							.GetTypeDescriptionObject(typeof (Tordaza.BowTieXP.Data.Incidents.IncidentDiagram));
						Tordaza.BowTieXP.Data.TypeDescription beDesc = caseFile
							.GetTypeDescriptionObject(typeof (Tordaza.BowTieXP.Data.Incidents.BbmEvent));
						string prefix = incDesc.ActiveAbbreviatedDescription + " ";
						switch (IncidentEventAppearance)
						{
							case Tordaza.BowTieXP.Data.Incidents.BbmEvent.Appearances.Consequence:
								return prefix + beDesc.GetPropertyDescription("Appearance.Consequence.ActiveAbbreviatedDescription");
							case Tordaza.BowTieXP.Data.Incidents.BbmEvent.Appearances.Event:
								return prefix + beDesc.GetPropertyDescription("Appearance.Event.ActiveAbbreviatedDescription");
							case Tordaza.BowTieXP.Data.Incidents.BbmEvent.Appearances.EventHazard:
								return prefix + beDesc.GetPropertyDescription("Appearance.EventHazard.ActiveAbbreviatedDescription");
							case Tordaza.BowTieXP.Data.Incidents.BbmEvent.Appearances.EventObject:
								return prefix + beDesc.GetPropertyDescription("Appearance.EventObject.ActiveAbbreviatedDescription");
							case Tordaza.BowTieXP.Data.Incidents.BbmEvent.Appearances.Hazard:
								return prefix + beDesc.GetPropertyDescription("Appearance.Hazard.ActiveAbbreviatedDescription");
							case Tordaza.BowTieXP.Data.Incidents.BbmEvent.Appearances.Object:
								return prefix + beDesc.GetPropertyDescription("Appearance.Object.ActiveAbbreviatedDescription");
							case Tordaza.BowTieXP.Data.Incidents.BbmEvent.Appearances.Potential:
								return prefix + beDesc.GetPropertyDescription("Appearance.Potential.ActiveAbbreviatedDescription");
							case Tordaza.BowTieXP.Data.Incidents.BbmEvent.Appearances.Threat:
								return prefix + beDesc.GetPropertyDescription("Appearance.Threat.ActiveAbbreviatedDescription");
							case Tordaza.BowTieXP.Data.Incidents.BbmEvent.Appearances.TopEvent:
								return prefix + beDesc.GetPropertyDescription("Appearance.TopEvent.ActiveAbbreviatedDescription");
						}

					}

					return tx;
				}
			}
		}

		public delegate void ListChangedEventHandler(object sender, ListViewEventArgs e);
		public delegate void PadItemState(object sender, FileDialogEventArgs e);

		public sealed class ListViewEventArgs : EventArgs
		{
			/// <summary>
			/// Read-only once constructed; handlers reach the list view through ListView.
			/// </summary>
			private readonly Tordaza.Windows.Forms.ClvListView listView = null;

			public ListViewEventArgs(Tordaza.Windows.Forms.ClvListView listView)
			{
				this.listView = listView;
			}

			public Tordaza.Windows.Forms.ClvListView ListView => listView;
		}

		public enum FileDialogMode
		{
			OpenMultiple = 0,
			Open2 = 1,
		}

		private delegate void SubItemFocusCallback(Tordaza.Windows.Forms.ClvSubItem si);

		#endregion

		#region Constants

		internal enum ToggleState4
		{
			Off = 0,
			On = 1,
		}

		enum ItemStatus
		{
			Unknown = 0,
			Valid = 1,
			InvalidLevel = 2,
			InvalidDescendants = 3,
			NoEquivalent = 4,
			UnsupportedOnLink = 5,
			// Read-only rows of a section or an item of their own: not dropped elsewhere.
			SectionReadOnly = 6,
			ItemReadOnly = 7,
		}

		#endregion

		#region Comparers

		private sealed class ClipItemComparer : IComparer<Tordaza.Windows.Forms.ClvItem>
		{
			private readonly Tordaza.BowTieXP.Data.BowTieCaseFile caseFile = null;
			private readonly List<Tordaza.Windows.Forms.ClvItem> groupItems = null;

			public ClipItemComparer(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, List<Tordaza.Windows.Forms.ClvItem> groupItems)
			{
				this.caseFile = caseFile;
				this.groupItems = groupItems;
			}

			private bool IsGroupItem(Tordaza.Windows.Forms.ClvItem item)
			{
				return groupItems.Contains(item);
			}

			/// <summary>
			/// Order of rules: nulls first, then two group items by their position under their
			/// parents, then untagged items first. Items with no entity type come next, ordered by
			/// hash code. Same-type items under one parent keep sibling order, and other same-type
			/// pairs compare equal.
			/// </summary>
			public int Compare(Tordaza.Windows.Forms.ClvItem iX, Tordaza.Windows.Forms.ClvItem iY)
			{
				if (iX == null && iY == null) return 0;
				if (iX == null && iY != null) return -1;
				if (iX != null && iY == null) return 1;

				if (iX == iY) return 0;
				// Takes the index under each item's own ParentItem, so a group item with a null
				// parent would throw here.
				if (IsGroupItem(iX) && IsGroupItem(iY))
				{
					int diff = iX.ParentItem.Items.IndexOf(iX);
					return diff.CompareTo(iY.ParentItem.Items.IndexOf(iY));
				}

				ItemTag a = iX.Tag as ItemTag;
				ItemTag b = iY.Tag as ItemTag;
				if (a == null && b == null) return 0;
				if (a == null && b != null) return -1;
				if (a != null && b == null) return 1;

				Type atype = a.ClipEntity.EntityType; Type btype = b.ClipEntity.EntityType;
				if (atype == null && btype == null)
				{
					// Hash codes give a stable but arbitrary order between items that carry no
					// type.
					int diff = iX.GetHashCode();
					return diff.CompareTo(iY.GetHashCode());
				}
				if (atype == null && btype != null) return -1;
				if (atype != null && btype == null) return 1;
				if (atype == btype)
				{
					if (iX.ParentItem == iY.ParentItem && iX.ParentItem != null)
					{
						int diff = iX.ParentItem.Items.IndexOf(iX);
						return diff.CompareTo(iX.ParentItem.Items.IndexOf(iY));
					}

					return 0;
				}

				// Siblings of different types under a non-group parent follow the order in which
				// the case file lists the parent type's child collections.
				if (iX.ParentItem == iY.ParentItem && iX.ParentItem != null &&
					!IsGroupItem(iX.ParentItem))
				{
					ItemTag parentInfo = iX.ParentItem.Tag as ItemTag;
					if (parentInfo != null && parentInfo.ClipEntity.EntityType != null)
					{
						List<Type> l = new List<Type>();
						foreach (
							Tordaza.BowTieXP.Data.EntityChildCollectionInfo t in
								caseFile.GetNonLinkedChildCollectionInfosForType(parentInfo.ClipEntity.EntityType))
							l.Add(t.CollectionItemType);
						// A type missing from that list gets -1 and so sorts before any listed
						// type. If both are missing the indexes tie, and the comparison falls
						// through to the type descriptions.
						int aidx = l.IndexOf(atype);
						int bidx = l.IndexOf(btype);
						if (aidx != bidx) return aidx.CompareTo(bidx);
					}
				}

				// The last resort is ordinal-free string comparison of the case file's type
				// descriptions, so differently typed items end up alphabetised by description.
				return caseFile.GetTypeDescription(atype).CompareTo(caseFile.GetTypeDescription(btype));
			}
		}

		private sealed class EntityTextComparer : IComparer<Tordaza.BowTieXP.Data.Entity>
		{
			public EntityTextComparer()
			{
			}

			public int Compare(Tordaza.BowTieXP.Data.Entity x, Tordaza.BowTieXP.Data.Entity y)
			{
				if (x == null && y == null) return 0;
				if (x != null && y == null) return 1;
				if (x == null && y != null) return -1;

				if (x == y) return 0;

				// Equal texts fall back to hash codes, so distinct entities with the same text
				// rarely compare as equal. A sorted set keyed on this comparer therefore keeps
				// both of them.
				int diff = x.Text.CompareTo(y.Text);
				if (diff == 0) return x.GetHashCode().CompareTo(y.GetHashCode());

				return diff;
			}
		}

		private sealed class TypeDescriptionComparer : IComparer<Type>
		{
			private readonly Tordaza.BowTieXP.Data.BowTieCaseFile caseFile;

			/// <summary>
			/// Uses the primary case file when it is not null, otherwise the fallback. If both are
			/// null, Compare uses the types' plain Name.
			/// </summary>
			public TypeDescriptionComparer(Tordaza.BowTieXP.Data.BowTieCaseFile primaryCaseFile, Tordaza.BowTieXP.Data.BowTieCaseFile fallbackCaseFile)
			{
				caseFile = primaryCaseFile;
				if (caseFile == null) caseFile = fallbackCaseFile;
			}

			public int Compare(Type x, Type y)
			{
				if (x == null && y == null) return 0;
				if (x != null && y == null) return 1;
				if (x == null && y != null) return -1;

				string xText = x.Name, yText = y.Name;
				if (caseFile != null)
				{
					xText = caseFile.GetTypeDescription(x);
					yText = caseFile.GetTypeDescription(y);
				}

				return xText.CompareTo(yText);
			}
		}

		#endregion
	}
}
