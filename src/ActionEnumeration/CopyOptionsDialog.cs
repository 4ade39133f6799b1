using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
	/// <summary>
	/// A form for getting user information about which data to paste into a bowtie control getting its data from globals
	/// </summary>
	internal sealed partial class CopyOptionsDialog : Form
	{

		#region Fields (6)

		private BowTieCaseFile _currentCaseFile = null;

		private System.Drawing.Image _checkedNormalImage = null;
		private System.Drawing.Image _uncheckedNormalImage = null;

		/// <summary>
		/// Shared by every instance of the dialog, so choices saved on close are restored the next
		/// time it opens. While null, defaults apply: linked kinds and user data checked, action
		/// data unchecked.
		/// </summary>
		private static SelectionState _feedback = null;

		/// <summary>
		/// Sentinel tags compared by reference, so the user data and action data rows can be told
		/// apart from the linked collection rows.
		/// </summary>
		private static readonly Object _userDataTag = new Object();
		private static readonly Object _actionDataTag = new Object();

		#endregion Fields

		#region Constructors (1)

		public CopyOptionsDialog()
		{
			DpiTools.PatchDpi(this);
			InitializeComponent();

			base.DialogResult = DialogResult.None;

			// Reading Handle creates the window handle if needed; the 16-pixel checkbox images are
			// rendered for the current DPI.
			ReinitializeBitmaps(this.GetDeviceDpi(), this.GetDeviceDpi());
		}

#if !MONO
		protected override void OnDpiChanged(DpiChangedEventArgs e)
		{
			base.OnDpiChanged(e);

			ReinitializeBitmaps(e.DeviceDpiOld, e.DeviceDpiNew);
		}
#endif

		private void ReinitializeBitmaps(int oldDpi, int newDpi)
		{
			// The old images are disposed before the new ones replace them, so a DPI change does
			// not leak bitmaps.
			_checkedNormalImage?.Dispose();
			_uncheckedNormalImage?.Dispose();

			_checkedNormalImage = CheckBoxRendererExtensions.CreateImage(System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal, 16, Handle);
			_uncheckedNormalImage = CheckBoxRendererExtensions.CreateImage(System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal, 16, Handle);
		}

		#endregion Constructors

		#region Properties (1)

		public BowTieCaseFile CaseFile
		{
			get
			{
				return _currentCaseFile;
			}
			set
			{
				_currentCaseFile = value;
				UpdateUI();
			}
		}

		#endregion Properties

		#region Methods (16)

		private void UpdateUI()
		{
			if (_currentCaseFile != null)
			{
				var caseFile = _currentCaseFile;
				lblPrompt.Text = caseFile.ToTerm(ReportListViewIds.FormCreateLocalBowtie_CopyOverBowTieControlSlDataFromGlobals);
			}

			PopulateSelectList();
		}

		public SelectionState BuildOptions()
		{
			var feedback = new SelectionState();

			SetUserOptionsFromUI(feedback);

			return feedback;
		}

		private void PopulateSelectList()
		{
			if (_currentCaseFile == null)
			{
				clvSelectList.BeginUpdate();
				clvSelectList.Items.Clear();
				clvSelectList.EndUpdate();
			}
			else
			{
				clvSelectList.BeginUpdate();

				// Handlers are detached before clearing, so that repopulating never attaches a
				// second handler to the same sub-item.
				RemovePaintLocationHandler(clvSelectList.Items, 1, 0, clvItems_ItemPaintLocationHandler);

				clvSelectList.Items.Clear();

				var caseFile = _currentCaseFile;

				var linkedChildren = Entity.GetLinkedChildCollectionInfosForType(typeof(BowTieControl));
				foreach(var child in linkedChildren.Where(c => caseFile.IsLicensedType(c.CollectionItemType)))
				{
					var item = new ClvItem(caseFile.GetPluralTypeDescription(child.CollectionItemType));
					var childTag = new CheckedTag(child) { IsChecked = true };
					item.Tag = childTag;
					if (_feedback != null)
						childTag.IsChecked = _feedback.Selected.Any(c => c.CollectionItemType == child.CollectionItemType);

					TidyItem(item);

					clvSelectList.Items.Add(item);
				}

				var userData = new ClvItem(ReportListViewIds.FormPasteSpecial_UserData);
				var userDataTag = new CheckedTag(_userDataTag) { IsChecked = true };
				userData.Tag = userDataTag;
				if (_feedback != null)
					userDataTag.IsChecked = _feedback.UserData;
				TidyItem(userData);
				clvSelectList.Items.Add(userData);


				var actionData = new ClvItem(caseFile.ToTerm(ReportListViewIds.General_ActionData));
				var actionDataTag = new CheckedTag(_actionDataTag) { IsChecked = false };
				actionData.Tag = actionDataTag;
				if (_feedback != null)
					actionDataTag.IsChecked = _feedback.ActionData;
				TidyItem(actionData);
				clvSelectList.Items.Add(actionData);

				// Sorting by display text mixes the user and action data rows in with the linked
				// kinds, so the order follows the localized text.
				clvSelectList.Items.Sort(new ItemTextComparer(), true);
				// This runs after TidyItem has padded every item, since sub-item 1, the check
				// column, must exist; depth 0 includes all items.
				AddPaintLocationHandler(clvSelectList.Items, 1, 0, clvItems_ItemPaintLocationHandler);

				clvSelectList.EndUpdate();

				EnableOkButton();

			}
		}

		private void TidyItem(ClvItem item)
		{
			// Pads with empty sub-items up to the column count (2 here), so SubItems[1] exists for
			// painting.
			while(item.SubItems.Count < clvSelectList.Columns.Count)
				item.SubItems.Add("");
		}

		private void clvItems_ItemPaintLocationHandler(object sender, Tordaza.Windows.Forms.ClvSubItem.PaintLocationEventArgs e)
		{
			var subItem = (ClvSubItem)sender;
			var tag = (CheckedTag)subItem.Item.Tag;

			if (tag.IsChecked)
				e.Graphics.DrawImageUnscaled(_checkedNormalImage, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
			else
				e.Graphics.DrawImageUnscaled(_uncheckedNormalImage, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
		}

		private void RemovePaintLocationHandler(ClvItemCollection items, int subItemIndex, int minDepth, ClvSubItem.PaintLocationEventHandler handler)
		{
			foreach(ClvItem item in items)
			{
				if (item.Depth >= minDepth)
					item.SubItems[subItemIndex].PaintLocation -= handler;

				RemovePaintLocationHandler(item.Items, subItemIndex, minDepth, handler);
			}
		}

		private void AddPaintLocationHandler(ClvItemCollection items, int subItemIndex, int minDepth, ClvSubItem.PaintLocationEventHandler handler)
		{
			foreach(ClvItem item in items)
			{
				if (item.Depth >= minDepth)
					item.SubItems[subItemIndex].PaintLocation += handler;

				AddPaintLocationHandler(item.Items, subItemIndex, minDepth, handler);
			}
		}

		private void clvSelectList_Click(object sender, EventArgs e)
		{
			var clickedOn = clvSelectList.GetItemUnderMouse();
			if (clickedOn != null)
			{
				// A click anywhere on the row toggles it, not only on the check column.
				var tag = clickedOn.Item.Tag as CheckedTag;
				if (tag != null)
				{
					tag.IsChecked = !tag.IsChecked;
				}

				clvSelectList.Invalidate();
				EnableOkButton();
			}
		}

		private void EnableOkButton()
		{
			btnOK.Enabled = true;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			base.DialogResult = DialogResult.OK;
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			base.DialogResult = DialogResult.Cancel;
		}

		private void cvlSelect_CheckedChanged(object sender, EventArgs e)
		{
			if (cvlSelect.Checked)
				CheckAll();
			else
				UncheckAll();
		}

		public void CheckAll()
		{
			foreach(ClvItem item in clvSelectList.Items)
			{
				var tag = item.Tag as CheckedTag;
				if (tag != null)
					tag.IsChecked = true;
			}
			EnableOkButton();
			clvSelectList.Invalidate();
		}

		public void UncheckAll()
		{
			foreach(ClvItem item in clvSelectList.Items)
			{
				var tag = item.Tag as CheckedTag;
				if (tag != null)
					tag.IsChecked = false;
			}
			EnableOkButton();
			clvSelectList.Invalidate();
		}

		private void SetUserOptionsFromUI(SelectionState userOptions)
		{
			// With no case file, the list is empty and the options are cleared.
			if (CaseFile == null)
			{
				userOptions.Reset();
			}
			else
			{

				var objects = clvSelectList.Items.Where(i => (i.Tag as CheckedTag)?.IsChecked == true).Select(i => ((CheckedTag)i.Tag).Tag).ToArray();
				userOptions.UserData = false;
				userOptions.ActionData = false;
				// The passed state is cleared first, so it reflects only the rows checked now.
				userOptions.Selected.Clear();
				foreach(object o in objects)
				{
					if (o == _userDataTag)
						userOptions.UserData = true;
					else if (o == _actionDataTag)
						userOptions.ActionData = true;
					else
					{
						var typeChild = o as EntityChildCollectionInfo;

						if (typeChild != null)
							userOptions.Selected.Add(typeChild);
					}
				}
			}
		}

		private void CopyOverGlobalDataDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (e.CloseReason == CloseReason.UserClosing || e.CloseReason == CloseReason.None)
			{
				// Without a case file the list is empty, and saving it would wipe the remembered
				// choices.
				if (_currentCaseFile == null)
					return;

				if (_feedback == null)
					_feedback = new SelectionState();

				SetUserOptionsFromUI(_feedback);
			}
		}

		#endregion Methods

		#region Nested Types (3)

		/// <summary>
		/// Result of the dialog: the linked collection kinds to copy, plus flags for user data and
		/// action data.
		/// </summary>
		public sealed class SelectionState
		{
			public List<EntityChildCollectionInfo> Selected { get; set; } = new List<EntityChildCollectionInfo>();

			public bool UserData { get; set; }

			public bool ActionData { get; set; }

			public void Reset()
			{
				Selected.Clear();
				UserData = false;
				ActionData = false;
			}
		}

		private sealed class CheckedTag
		{
			public CheckedTag(object tag)
			{
				Tag = tag;
			}

			public object Tag { get; private set; }

			public bool IsChecked { get; set; }
		}

		private sealed class ItemTextComparer : IComparer<ClvItem>
		{
			public int Compare(ClvItem x, ClvItem y)
			{
				// Null items throw. Text comparison uses string.CompareTo, which is
				// culture-sensitive.
				if (x == null || y == null)
					throw new ArgumentException("Cannot compare null items.");

				return x.Text.CompareTo(y.Text);
			}
		}

		#endregion Nested Types
	}
}
