/*
 * Builds the FERC header and footer boxes, prepares the diagram for printing and handles the
 * expand/collapse commands of the bow-tie diagram view. Header and footer cells sit on a grid of
 * mediumSpacing-wide columns and rowHeight-high rows, with caption sizes scaled by GetDpiScale.
 * Toolbar buttons and Ctrl+digit shortcuts both call ExpandCollapseHazards, where Shift widens the
 * change from the current hazard to every hazard. After each layout refresh, reload or rebuild,
 * OnDocumentClosing and RestoreDocumentAfterLayout run on the view's document. The remaining
 * methods enable toolbar items from CanEdit, raise the selection event and limit drop targets to
 * the current hazard.
 */
namespace ActionEnumeration {

using System;

using System.Linq;

using System.Drawing;

using System.Drawing.Printing;

using System.Windows.Forms;

using System.Collections.Generic;

using Northwoods.Go;

using Tordaza.BowTieXP.Data;

using Tordaza.Windows.Forms;

using Tordaza.BowTieXP;

public sealed partial class BowTieDiagramView: BaseDiagramForm {
	#region FERC

	/// <summary>
	/// Returns the lowest bottom edge among objects that intersect the rectangle, starting from
	/// rectangle.Top, so an empty area yields Top. At most 10000 objects are picked. Example: with
	/// Top 100, a node whose bottom is 140 and a link that reports 120, the result is 140.
	/// </summary>
	private float GetMaxBottomInRectangle(Northwoods.Go.GoDocument document, System.Drawing.RectangleF rectangle) {
		float maxBottom = rectangle.Top;
		Northwoods.Go.IGoCollection picked = document.PickObjectsInRectangle(rectangle, Northwoods.Go.GoPickInRectangleStyle.AnyIntersectsBounds, null, 10000);
		using(IEnumerator<GoObject>enumerator=picked.GetEnumerator()){
		while(enumerator.MoveNext()){
			GoObject item=enumerator.Current;
			// Links report their bottom through GetBottomInRectangle for this rectangle instead of
			// their Bottom property.
			if(item is ArrowLinkBase){
				float linkBottom=((ArrowLinkBase)item).GetBottomInRectangle(rectangle);
				if(linkBottom>maxBottom)
					maxBottom=linkBottom;
			}else{
				float itemBottom=item.Bottom;
				if(itemBottom>maxBottom){
					maxBottom=itemBottom;
				}
			}
		}
		}
		return maxBottom;
	}

	/// <summary>
	/// Places one cell in the grid: top = row * rowHeight + originY and left = column *
	/// mediumSpacing + originX. Example: with mediumSpacing 50, rowHeight 20 and origin 0, column
	/// 2, row 1 and span 3 give left 100, top 20 and width 150. The text block, caption and frame
	/// are added to the document and handed back through the out parameters.
	/// </summary>
	private void AddHeaderFooterItem(Northwoods.Go.GoDocument document, float originX, float originY, int column, int row, int columnSpan, int rowSpan, bool autoHeight, string caption, string text, out Northwoods.Go.GoRectangle frame, out AlignedTextBlock textBlock, out Northwoods.Go.GoText captionText) {
		float top = row * rowHeight + originY;
		float left = column * mediumSpacing + originX;
		float width = columnSpan * mediumSpacing;
		// The text block starts smallSpacing below the cell top, which leaves the strip above it
		// for the caption.
		textBlock = new AlignedTextBlock { Text = text, MultilineMode = false, Alignment = 2, Font = (System.Drawing.Font)AuditContext.HeaderAndFooterFont, TextColor = AuditContext.HeaderAndFooterColor, BackgroundColor = System.Drawing.Color.White, TransparentBackground = false, Printable = true, Bordered = false, Left = left, Top = top + smallSpacing, Width = width };
		float height;
		// With autoHeight the cell grows to fit the text wrapped at the block width, but it never
		// becomes shorter than rowSpan rows.
		if (autoHeight) {
			using (System.Drawing.Graphics graphics = CreateGraphics()) {
				System.Drawing.SizeF textSize = graphics.MeasureString(textBlock.Text, textBlock.Font, (int)textBlock.Width);
				// Example: rowSpan 2 and rowHeight 20 give 40; measured text 45 high with
				// smallSpacing 5 gives 50, so 50 is used.
				height = Math.Max(rowSpan * rowHeight, textSize.Height + smallSpacing);
			}
		} else {
			height = rowSpan * rowHeight;
		}
		// Subtracting smallSpacing makes the text block end at the same bottom as the frame,
		// because it starts smallSpacing lower.
		textBlock.Height = height - smallSpacing;
		System.Drawing.Font baseFont = (System.Drawing.Font)AuditContext.HeaderAndFooterFont;
		// The caption uses the header font at 70% of its size, so a 10 pt font gives a 7 pt
		// caption.
		System.Drawing.Font captionFont = new System.Drawing.Font(baseFont.FontFamily, 0.7f * baseFont.Size, baseFont.Style);
		// Example: with DPI scaling on at 144 dpi, a 7 pt caption becomes 7 × 96 / 144 ≈ 4.67.
		captionText = new Northwoods.Go.GoText { Text = caption, Font = captionFont, FontSize = captionFont.Size * GetDpiScale(), TextColor = AuditContext.HeaderAndFooterColor, BackgroundColor = System.Drawing.Color.White, TransparentBackground = true, Printable = true, Selectable = false, Alignment = 2, Left = left, Top = top };
		// The frame covers the whole cell, caption strip included, with a thin 0.1 pen.
		frame = new Northwoods.Go.GoRectangle { Pen = new System.Drawing.Pen(System.Drawing.Color.Black, 0.1f), Printable = true, Selectable = false, Left = left, Top = top, Width = width, Height = height };
		document.Add(textBlock);
		document.Add(captionText);
		document.Add(frame);
	}

	// in order to get the FERC print to look good with the words the same size no matter the dpi, we need to scale by
	// the dpi (96/current dpi)
	private float GetDpiScale() {
		// With scaling on at 120 dpi the factor is 96 / 120 = 0.8.
		if (Config.Inst.DpiScalingLevel == DpiTools.DpiScalingLevel.None) return 1f;
		else return 96f / DpiTools.GetDesktopDpi();
	}

	/// <summary>
	/// Only legendEntry1 is checked; when it is set, all fifteen legend fields are removed from the
	/// document. Each field is set to null, so a repeat call does nothing.
	/// </summary>
	private void RemoveHeaderFooterObjects(Northwoods.Go.GoDocument document) {
		if(legendEntry1!=null){
			document.Remove(legendEntry1);
			legendEntry1=null;
			document.Remove(legendLabel1);
			legendLabel1=null;
			document.Remove(legendBox1);
			legendBox1=null;
			document.Remove(legendEntry2);
			legendEntry2=null;
			document.Remove(legendLabel2);
			legendLabel2=null;
			document.Remove(legendBox2);
			legendBox2=null;
			document.Remove(legendEntry3);
			legendEntry3=null;
			document.Remove(legendLabel3);
			legendLabel3=null;
			document.Remove(legendBox3);
			legendBox3=null;
			document.Remove(legendEntry4);
			legendEntry4=null;
			document.Remove(legendLabel4);
			legendLabel4=null;
			document.Remove(legendBox4);
			legendBox4=null;
			document.Remove(legendEntry5);
			legendEntry5=null;
			document.Remove(legendLabel5);
			legendLabel5=null;
			document.Remove(legendBox5);
			legendBox5=null;
		}
	}

	#endregion


	#region print

	/// <summary>
	/// MeasureGraphics is set to the printer's measurement graphics before PreparePrint and the
	/// document preparation, so sizes are measured for the printer. It is set back to null
	/// afterwards.
	/// </summary>
	protected override void BeginPrint(object sender, System.Drawing.Printing.PrintDocument printDocument) {
		DiagramItem.MeasureGraphics = printDocument.PrinterSettings.CreateMeasurementGraphics();
		Instance.PreparePrint();
		PrepareDocumentForPrint(View.Document);
		OnDocumentOpening(View.Document);
		DiagramItem.MeasureGraphics = null;
	}

	#endregion


	#region Data change events

	/// <summary>
	/// Each of the three layout overrides runs the base layout first and then closes and restores
	/// the view document in the same order.
	/// </summary>
	public override void RefreshLayout() {
		base.RefreshLayout();
		OnDocumentClosing(View.Document);
		RestoreDocumentAfterLayout(View.Document);
	}

	public override void ReloadLayout() {
		base.ReloadLayout();
		OnDocumentClosing(View.Document);
		RestoreDocumentAfterLayout(View.Document);
	}
	public override void RebuildLayout() {
		base.RebuildLayout();
		OnDocumentClosing(View.Document);
		RestoreDocumentAfterLayout(View.Document);
	}

	#endregion

	#region Event for loading BowTie

	/// <summary>
	/// Handlers are stored in the viewMode delegate field, and the add and remove accessors are
	/// synchronized on the instance.
	/// </summary>
	public event BowTieDiagramView.ViewMode SelectionChanged { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] add { viewMode = (BowTieDiagramView.ViewMode)System.Delegate.Combine(viewMode, value); } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] remove { viewMode = (BowTieDiagramView.ViewMode)System.Delegate.Remove(viewMode, value); } }

	/// <summary>
	/// The event arguments carry CurrentHazard; when no handler is attached, nothing is invoked.
	/// </summary>
	public void RaiseSelectionChanged() {
		BowTieDiagramView.BowTieChangedEventArgs args = new BowTieDiagramView.BowTieChangedEventArgs(CurrentHazard);
		if (viewMode != null) viewMode(this, args);
	}

	/// <summary>
	/// Always returns a context, which stays empty unless the entity under the drop point is the
	/// hazard field or has CurrentHazard as its nearest parent Hazard.
	/// </summary>
	public override Tordaza.BowTieXP.Data.UI.EntitySelectionContext GetDropTarget(System.Type[] draggedTypes, System.Windows.Forms.DragEventArgs e) {
		Tordaza.BowTieXP.Data.UI.EntitySelectionContext context = new Tordaza.BowTieXP.Data.UI.EntitySelectionContext();
		Entity entity = GetEntityAtDropPosition(e);
		if (entity != null) {
			if (entity == hazard) {
				context.Add(entity);
			} else {
				Hazard parentHazard = entity.GetNearestParent<Hazard>();
				if (parentHazard != null && parentHazard == CurrentHazard)
					context.Add(entity);
			}
		}
		return context;
	}
	#endregion


	#region expand collapse

	/// <summary>
	/// Flips the stored setting, records the action for analytics and keeps the button's checked
	/// state in step with the setting.
	/// </summary>
	private void ToggleShowLabels(object sender, System.EventArgs e) {
		Analytics.Instance.TrackEvent(StringTable.GetResourceString(246799), StringTable.GetResourceString(246826));
		ApplicationSettings.Instance.ShowLabels = !ApplicationSettings.Instance.ShowLabels;
		showLegendButton.Checked = ApplicationSettings.Instance.ShowLabels;
	}

	private void ToggleShowNotes(object sender, System.EventArgs e) {
		Analytics.Instance.TrackEvent(StringTable.GetResourceString(246799), StringTable.GetResourceString(246855));
		ApplicationSettings.Instance.ShowNotes = !ApplicationSettings.Instance.ShowNotes;
		showTextButton.Checked = ApplicationSettings.Instance.ShowNotes;
	}

	/// This is a weird thing, but .net 4.5 says the shift key event argument not reliably working under certain circumstances, so we will have to
	/// revert to the method that they say is unreliable, see: http://msdn.microsoft.com/en-us/library/system.windows.forms.keyeventargs.shift.aspx
	private bool IsShiftPressed {
		get {
			return (System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Shift) == System.Windows.Forms.Keys.Shift;
		}
	}

	/// <summary>
	/// Every level button passes the live Shift state, so a Shift-click applies the level to all
	/// hazards.
	/// </summary>
	private void ExpandLevel1Click(object sender, System.EventArgs e) {
		ExpandCollapseHazards(1, false, IsShiftPressed);
	}

	private void ExpandLevel2Click(object sender, System.EventArgs e) {
		ExpandCollapseHazards(2, false, IsShiftPressed);
	}

	private void ExpandLevel3Click(object sender, System.EventArgs e) {
		ExpandCollapseHazards(3, false, IsShiftPressed);
	}

	private void ExpandLevel4Click(object sender, System.EventArgs e) {
		ExpandCollapseHazards(4, false, IsShiftPressed);
	}

	private void ExpandLevel5Click(object sender, System.EventArgs e) {
		ExpandCollapseHazards(5, false, IsShiftPressed);
	}

	public void ExpandLevel6Click(object sender, System.EventArgs e) {
		ExpandCollapseHazards(6, false, IsShiftPressed);
	}

	/// <summary>
	/// Does nothing when there is no current hazard, even when allHazards is set. The analytics
	/// action is a resource string followed by the level, with a second string appended for
	/// shortcuts. Each hazard gets the level, and then Options.Apply(View) runs once for the whole
	/// batch.
	/// </summary>
	private void ExpandCollapseHazards(int level, bool fromShortcut, bool allHazards) {
		if (CurrentHazard != null) {
			System.Collections.Generic.List<Hazard> hazards = new System.Collections.Generic.List<Hazard>();
			if (allHazards) hazards = AuditContext.BowTieGroupContainer.AllRecursiveHazards.ToList(); else hazards.Add(CurrentHazard);
			string action = StringTable.GetResourceString(246882) + level.ToString();
			if (fromShortcut) action += StringTable.GetResourceString(98099);
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(246799), action);
			foreach (Hazard item in hazards)
				item.SetExpandCollapseLevel(level);
			Options.Apply(View);
		}
	}

	protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData) {
		// Unless keyData passes the Escape bit test, keys are consumed while editing or during a
		// drag.
		if (!((keyData & System.Windows.Forms.Keys.Escape) == System.Windows.Forms.Keys.Escape)) {
			if (isEditing) return true;
			if (IsIndraggingOperation) return true;
		}
		// Only the WM_KEYDOWN message with Control held is examined. Because the switch matches
		// keyData exactly, an extra modifier such as Alt falls through to the base handler.
		if (msg.Msg == 0x0100 && (keyData & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control) {

			switch (keyData) {
				case System.Windows.Forms.Keys.D1 | System.Windows.Forms.Keys.Control:
					ExpandCollapseHazards(1, true, false);
					return true;
				case System.Windows.Forms.Keys.D2 | System.Windows.Forms.Keys.Control:
					ExpandCollapseHazards(2, true, false);
					return true;
				case System.Windows.Forms.Keys.D3 | System.Windows.Forms.Keys.Control:
					ExpandCollapseHazards(3, true, false);
					return true;
				case System.Windows.Forms.Keys.D4 | System.Windows.Forms.Keys.Control:
					ExpandCollapseHazards(4, true, false);
					return true;
				case System.Windows.Forms.Keys.D5 | System.Windows.Forms.Keys.Control:
					ExpandCollapseHazards(5, true, false);
					return true;
				case System.Windows.Forms.Keys.D6 | System.Windows.Forms.Keys.Control:
					ExpandCollapseHazards(6, true, false);
					return true;
				// Adding Shift to the shortcut applies the level to all hazards.
				case System.Windows.Forms.Keys.D1 | System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control:
					ExpandCollapseHazards(1, true, true);
					return true;
				case System.Windows.Forms.Keys.D2 | System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control:
					ExpandCollapseHazards(2, true, true);
					return true;
				case System.Windows.Forms.Keys.D3 | System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control:
					ExpandCollapseHazards(3, true, true);
					return true;
				case System.Windows.Forms.Keys.D4 | System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control:
					ExpandCollapseHazards(4, true, true);
					return true;
				case System.Windows.Forms.Keys.D5 | System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control:
					ExpandCollapseHazards(5, true, true);
					return true;
				case System.Windows.Forms.Keys.D6 | System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control:
					ExpandCollapseHazards(6, true, true);
					return true;
			}
		}
		// Keys not handled above go on to the normal command-key processing.
		return base.ProcessCmdKey(ref msg, keyData);
	}

	#endregion

	#region Readonly

	/// <summary>
	/// Enables most toolbar items from CanEdit, layoutComboBox included.
	/// </summary>
	private void UpdateMenuState() {
		ToolStripHostExtensions.SetEnabled(layoutComboBox, CanEdit);

		alignButton.Enabled = CanEdit;
		layoutButton.Enabled = CanEdit;
		alignCenterButton.Enabled = CanEdit;
		distributeHorizontalButton.Enabled = CanEdit;
		gridButton.Enabled = CanEdit;
		zoomToFitButton.Enabled = CanEdit;

		fitButton.Enabled = CanEdit;
		overviewButton.Enabled = CanEdit;
		snapButton.Enabled = CanEdit;
		copyButton.Enabled = CanEdit;
		pasteButton.Enabled = CanEdit;

		deleteButton.Enabled = CanEdit;
		printButton.Enabled = CanEdit;
		exportButton.Enabled = CanEdit;
		refreshButton.Enabled = CanEdit;

		alignBottomButton.Enabled = CanEdit;
		alignTopButton.Enabled = CanEdit;
		lockButton.Enabled = CanEdit;

		helpButton.Enabled = CanEdit;
		aboutButton.Enabled = CanEdit;
		barrierGroupingMenu.Enabled = CanEdit;

		printSetupButton.Enabled = CanEdit;

		// Distribute depends on the read-only flags rather than CanEdit. It needs an AuditContext
		// in which neither the context nor its group container is read-only.
		distributeButton.Enabled = AuditContext != null && !AuditContext.IsReadOnly && !AuditContext.BowTieGroupContainer.IsReadOnly;
		printPreviewButton.Enabled = CanPrintPreview();
	}

	/// <summary>
	/// Enables the document-level buttons, drop-downs and combo boxes from a single CanEdit read.
	/// rangeSlider is updated only when it exists.
	/// </summary>
	private void UpdateDocumentMenuState() {
		bool enabled = CanEdit;
		alignLeftButton.Enabled = enabled;
		alignRightButton.Enabled = enabled;
		redoButton.Enabled = enabled;
		cutButton.Enabled = enabled;
		showNoneButton.Enabled = enabled;
		zoomOutButton.Enabled = enabled;
		zoomInButton.Enabled = enabled;
		exportPdfDropDown.Enabled = enabled;
		displayDropDown.Enabled = enabled;
		barrierGroupingDropDown.Enabled = enabled;
		helpDropDown.Enabled = enabled;
		exportImageDropDown.Enabled = enabled;
		exportDropDown.Enabled = enabled;
		settingsDropDown.Enabled = enabled;
		ToolStripHostExtensions.SetEnabled(zoomComboBox, enabled);
		ToolStripHostExtensions.SetEnabled(filterComboBox, enabled);
		if (rangeSlider != null) rangeSlider.Enabled = enabled;
	}

	#endregion

}

}
