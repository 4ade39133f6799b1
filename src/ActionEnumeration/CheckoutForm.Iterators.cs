/*
 * Lazy tree walks over ClvItem nodes for CheckoutForm, each an explicit state machine that is both
 * the enumerable and its enumerator. ClvItemIterator selects and yields items whose ItemTag id is
 * in a shared guid list, and it searches every item's children through Owner.EnumerateItems.
 * CheckedItemsIterator yields tagged Incident items and recurses only into untagged items through
 * Owner.EnumerateCheckedItems. In the state field, 0 means ready, -2 means not yet enumerated, -3
 * and -4 mean inside the root or child loop, -1 means running or finished, and positive values
 * mean paused after a yield.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Tordaza.Windows.Forms;
using BowTieServer.Shared.Cfe;

namespace ActionEnumeration
{
	public sealed partial class CheckoutForm : System.Windows.Forms.Form
	{
		private sealed partial class ClvItemIterator : IEnumerable<ClvItem>, IEnumerator<ClvItem>
		{
			/// <summary>
			/// Resumes from the state saved at the last yield. State 1 means a matched root item
			/// was just returned and its children must now be walked. State 2 means a child was
			/// returned and the child enumerator is advanced again. The handled flag stays false
			/// only when an exception escapes, and the finally block then disposes the iterator.
			/// </summary>
			bool IEnumerator.MoveNext()
			{
				bool handled = false;
				try
				{
					bool descend = false;
					switch (this.state)
					{
						case 0:
							this.state = -1;
							this.innerEnumerator = this.sourceItems.GetEnumerator();
							this.state = -3;
							break;
						case 1:
							this.state = -3;
							descend = true;
							break;
						case 2:
							this.state = -4;
							this.childItem = null;
							break;
						default:
							handled = true;
							return false;
					}
					while (true)
					{
						if (descend)
						{
							// Recursion goes through the owner with the same guidList, so matches
							// at every depth consume ids from one shared list.
							this.childEnumerator = this.Owner.EnumerateItems(this.currentChild.Items, this.guidList).GetEnumerator();
							this.state = -4;
							descend = false;
						}
						if (this.state == -4)
						{
							// State 2 lets the next call return here and keep advancing the same
							// child enumerator.
							if (this.childEnumerator.MoveNext())
							{
								this.childItem = this.childEnumerator.Current;
								this.current = this.childItem;
								this.state = 2;
								handled = true;
								return true;
							}
							// The child walk is finished, so its enumerator is released and the
							// loop moves on to the next root item.
							this.DisposeChildEnumerator();
							this.childEnumerator = null;
							this.childTag = null;
							this.currentChild = null;
						}
						if (!this.innerEnumerator.MoveNext())
						{
							this.DisposeRootEnumerator();
							this.innerEnumerator = null;
							handled = true;
							return false;
						}
						this.currentChild = this.innerEnumerator.Current;
						this.childTag = this.currentChild.Tag as ItemTag;
						// Example: the list holds ids A and B and the current item carries A. The
						// item is selected, A is removed leaving B, and the item is yielded. The
						// next call then descends into its children.
						if (this.childTag != null && this.childTag.Item != null && this.guidList.Contains(this.childTag.Item.ItemId))
						{
							this.currentChild.Selected = true;
							this.guidList.Remove(this.childTag.Item.ItemId);
							this.current = this.currentChild;
							this.state = 1;
							handled = true;
							return true;
						}
						// Unmatched items are not yielded, but their children are still searched.
						descend = true;
					}
				}
				finally
				{
					if (!handled)
					{
						((IDisposable)this).Dispose();
					}
				}
			}
			private void DisposeRootEnumerator()
			{
				this.state = -1;
				if (this.innerEnumerator != null)
				{
					this.innerEnumerator.Dispose();
				}
			}
			private void DisposeChildEnumerator()
			{
				this.state = -3;
				if (this.childEnumerator != null)
				{
					this.childEnumerator.Dispose();
				}
			}
			ClvItem IEnumerator<ClvItem>.Current
			{
				get
				{
					return this.current;
				}
			}
			void IEnumerator.Reset()
			{
				throw new NotSupportedException();
			}
			object IEnumerator.Current
			{
				get
				{
					return this.current;
				}
			}
			IEnumerator<ClvItem> IEnumerable<ClvItem>.GetEnumerator()
			{
				ClvItemIterator iterator;
				// The object is reused only for its first enumeration on the creating thread.
				// Otherwise a new iterator at state 0 is built, so repeated or concurrent loops
				// keep separate positions.
				if (this.state == -2 && this.initialThreadId == Environment.CurrentManagedThreadId)
				{
					this.state = 0;
					iterator = this;
				}
				else
				{
					iterator = new ClvItemIterator(0);
					iterator.Owner = this.Owner;
				}
				// The public Items and GuidList values are copied into the enumerator's own fields
				// at the moment enumeration starts.
				iterator.sourceItems = this.Items;
				iterator.guidList = this.GuidList;
				return iterator;
			}
			IEnumerator IEnumerable.GetEnumerator()
			{
				return ((IEnumerable<ClvItem>)this).GetEnumerator();
			}
		}
		/// <summary>
		/// Yields items tagged as Incident. Untagged items are treated as groups whose children are
		/// searched recursively, and tagged items of other types are skipped without visiting their
		/// children.
		/// </summary>
		private sealed class CheckedItemsIterator : IEnumerable<ClvItem>, IEnumerator<ClvItem>
		{
			private int state;
			private ClvItem current;
			private int initialThreadId;
			private ClvItemCollection sourceItems;
			public ClvItemCollection Items;
			public CheckoutForm Owner;
			private IEnumerator<ClvItem> rootEnumerator;
			private ClvItem rootItem;
			private ItemTag rootTag;
			private IEnumerator<ClvItem> childEnumerator;
			private ClvItem childItem;
			public CheckedItemsIterator(int state)
			{
				this.state = state;
				this.initialThreadId = Environment.CurrentManagedThreadId;
			}
			/// <summary>
			/// In states -4 and 1 a child enumerator is open and is disposed first. The finally
			/// block makes sure the root enumerator is still released if that throws. Setting the
			/// state to -2 lets GetEnumerator hand this object out again on the creating thread.
			/// </summary>
			void IDisposable.Dispose()
			{
				int previousState = this.state;
				if (previousState == -4 || previousState == -3 || previousState == 1 || previousState == 2)
				{
					try
					{
						if (previousState == -4 || previousState == 1)
						{
							this.DisposeChildEnumerator();
						}
					}
					finally
					{
						this.DisposeRootEnumerator();
					}
				}
				this.rootEnumerator = null;
				this.rootItem = null;
				this.rootTag = null;
				this.childEnumerator = null;
				this.childItem = null;
				this.state = -2;
			}
			bool IEnumerator.MoveNext()
			{
				bool handled = false;
				try
				{
					switch (this.state)
					{
						case 0:
							this.state = -1;
							// With the state at -1 during this call, a throw from GetEnumerator
							// leaves Dispose with nothing to release.
							this.rootEnumerator = this.sourceItems.GetEnumerator();
							this.state = -3;
							break;
						case 1:
							// After a child yield, execution goes straight back to the child loop.
							this.state = -4;
							this.childItem = null;
							break;
						case 2:
							// After an Incident root item was yielded, it is cleared and the next
							// root item is taken.
							this.state = -3;
							this.rootTag = null;
							this.rootItem = null;
							break;
						default:
							handled = true;
							return false;
					}
					while (true)
					{
						if (this.state == -4)
						{
							if (this.childEnumerator.MoveNext())
							{
								this.childItem = this.childEnumerator.Current;
								this.current = this.childItem;
								this.state = 1;
								handled = true;
								return true;
							}
							this.DisposeChildEnumerator();
							this.childEnumerator = null;
							this.rootTag = null;
							this.rootItem = null;
						}
						if (!this.rootEnumerator.MoveNext())
						{
							this.DisposeRootEnumerator();
							this.rootEnumerator = null;
							handled = true;
							return false;
						}
						this.rootItem = this.rootEnumerator.Current;
						this.rootTag = this.rootItem.Tag as ItemTag;
						// An untagged item is a container whose children are walked through
						// Owner.EnumerateCheckedItems, which can recurse further.
						if (this.rootTag == null)
						{
							this.childEnumerator = this.Owner.EnumerateCheckedItems(this.rootItem.Items).GetEnumerator();
							this.state = -4;
						}
						else if (this.rootTag.Item.CheckoutItemType == CheckoutItem.Types.Incident)
						{
							this.current = this.rootItem;
							this.state = 2;
							handled = true;
							return true;
						}
						else
						{
							// Tagged items that are not incidents are dropped, and their children
							// are never visited.
							this.rootTag = null;
							this.rootItem = null;
						}
					}
				}
				finally
				{
					if (!handled)
					{
						((IDisposable)this).Dispose();
					}
				}
			}
			private void DisposeRootEnumerator()
			{
				this.state = -1;
				if (this.rootEnumerator != null)
				{
					this.rootEnumerator.Dispose();
				}
			}
			private void DisposeChildEnumerator()
			{
				this.state = -3;
				if (this.childEnumerator != null)
				{
					this.childEnumerator.Dispose();
				}
			}
			ClvItem IEnumerator<ClvItem>.Current
			{
				get
				{
					return this.current;
				}
			}
			void IEnumerator.Reset()
			{
				throw new NotSupportedException();
			}
			object IEnumerator.Current
			{
				get
				{
					return this.current;
				}
			}
			IEnumerator<ClvItem> IEnumerable<ClvItem>.GetEnumerator()
			{
				CheckedItemsIterator iterator;
				// This follows the same reuse rule as ClvItemIterator, but only the item
				// collection is copied.
				if (this.state == -2 && this.initialThreadId == Environment.CurrentManagedThreadId)
				{
					this.state = 0;
					iterator = this;
				}
				else
				{
					iterator = new CheckedItemsIterator(0);
					iterator.Owner = this.Owner;
				}
				iterator.sourceItems = this.Items;
				return iterator;
			}
			IEnumerator IEnumerable.GetEnumerator()
			{
				return ((IEnumerable<ClvItem>)this).GetEnumerator();
			}
		}
		private enum CheckMode
		{
			None = 0,
			Primary = 1,
			Secondary = 2
		}
		private enum SelectionAction
		{
			None = 0,
			Ascending = 1,
			Descending = 2
		}
	}
}
