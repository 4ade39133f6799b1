/*
 * A WinForms control for choosing, per entity type of the current diagram entity, which properties
 * appear as extra information (short or long form) and which single property colors the shape. It
 * also holds the risk-assessment mode for hazards and consequences and the causation description
 * placement. Setting CurrentEntity rebuilds a list from the case file's DisplayOptions, with one
 * DisplayEntry per row in the item's Tag, and paint handlers draw columns 1 to 4 from those
 * entries. Clicks and check changes write straight back to DisplayOptions and then call
 * RefreshDisplay, which rebuilds the rows and re-reads their state. While the control sets its own
 * buttons, eventsEnabled is off, so those changes are not stored as user edits.
 */
namespace BowTieReports;
#nullable disable

using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents.Bfa;
using Tordaza.BowTieXP.Data.Incidents.Bscat;
using Tordaza.Windows.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Action = Tordaza.BowTieXP.Data.Action;

public sealed class DiagramDisplayControl : UserControl
{
    /// <summary>
    /// Entity whose type's options are being edited. It is null when nothing is set or an Action
    /// was set, and CaseFile is reached through it.
    /// </summary>
    private GraphableEntity currentEntity;
    private ClvListView propertyListView;
    private ClvColumnHeader propertyColumnHeader;
    private ClvColumnHeader shortColumnHeader;
    private ClvColumnHeader longColumnHeader;
    private ClvColumnHeader offColumnHeader;
    private ClvColumnHeader colorColumnHeader;
    private System.Windows.Forms.ImageList imageList;
    private System.Windows.Forms.Panel listPanel;
    private System.Windows.Forms.Panel riskAssessmentPanel;
    private System.Windows.Forms.GroupBox riskAssessmentGroupBox;
    private System.Windows.Forms.CheckBox residualCheckBox;
    private System.Windows.Forms.CheckBox initialCheckBox;
    private System.Windows.Forms.Panel causationPanel;
    private System.Windows.Forms.GroupBox causationGroupBox;
    private System.Windows.Forms.RadioButton hideCategoriesRadioButton;
    private System.Windows.Forms.RadioButton belowRadioButton;
    private System.Windows.Forms.RadioButton aboveRadioButton;
    private System.Windows.Forms.RadioButton hideRadioButton;
    /// <summary>
    /// The checked and unchecked images are drawn in the Color column, and the active and inactive
    /// images in the Short, Long and Off columns. UpdateDpiImages disposes and recreates all four.
    /// </summary>
    private Image checkedImage = null;
    private Image uncheckedImage = null;
    private Image activeImage = null;
    private Image inactiveImage = null;
    /// <summary>
    /// Cleared by ClearDisplay and RefreshDisplay while they set check boxes and radio buttons from
    /// stored options. Every handler returns early while it is false, so those CheckedChanged
    /// events neither rewrite the options nor re-enter RefreshDisplay.
    /// </summary>
    private bool eventsEnabled = true;
    private IContainer components = null;

    public DiagramDisplayControl()
    {
        InitializeComponent();
        // The images need a window Handle and the controls from InitializeComponent, so they are
        // built after it, with the current DPI passed as both old and new.
        UpdateDpiImages(this.GetDeviceDpi(), this.GetDeviceDpi());
    }

    /// <summary>
    /// Keeps the column images matched to the new DPI after the framework rescales the layout.
    /// </summary>
    protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
    {
        base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
        UpdateDpiImages(deviceDpiOld, deviceDpiNew);
    }

    /// <summary>
    /// Disposes the previous images before replacing them. The check box images use a fixed size of
    /// 16, and the SVG icons are sized from 16 at 96 DPI.
    /// </summary>
    private void UpdateDpiImages(int oldDpi, int newDpi)
    {
        checkedImage?.Dispose();
        uncheckedImage?.Dispose();
        activeImage?.Dispose();
        inactiveImage?.Dispose();

        checkedImage = CheckBoxRendererExtensions.CreateImage(System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal, 16, Handle);
        uncheckedImage = CheckBoxRendererExtensions.CreateImage(System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal, 16, Handle);
        activeImage = DpiTools.ImageFromSvg(Strings.Ic_questionmark_32x32, DpiTools.From96Dpi(this, 16));
        inactiveImage = DpiTools.ImageFromSvg(Strings.Ic_info_32x32, DpiTools.From96Dpi(this, 16));
    }

    /// <summary>
    /// Draws a radio button in the given state into a new square bitmap sized from 16 at 96 DPI.
    /// The caller owns the returned bitmap.
    /// </summary>
    private Image CreateRadioButtonImage(System.Windows.Forms.VisualStyles.RadioButtonState state)
    {
        var rectSize = DpiTools.From96Dpi(this, 16);
        var bitmap = new Bitmap(rectSize, rectSize);
        using (var g = Graphics.FromImage(bitmap))
        {
            RadioButtonRendererExtensions.DrawRadioButton(g, new Point(0, 0), state, Handle);
            var graphicsState = g.Save();
        }
        return bitmap;
    }

    /// <summary>
    /// Null when there is no entity, so members that dereference it rely on currentEntity being
    /// set.
    /// </summary>
    BowTieCaseFile CaseFile => currentEntity?.OwningBowTieCaseFile;

    /// <summary>
    /// The getter returns the stored entity. The setter keeps only a GraphableEntity that is not an
    /// Action, and any other value becomes null and clears the display. Assigning the same
    /// reference again does nothing.
    /// </summary>
    public Entity CurrentEntity
    {
        get => currentEntity;
        set
        {
            if (currentEntity != value)
            {
                currentEntity = value as GraphableEntity;
                if (currentEntity is Action)
                    currentEntity = null;

                if (currentEntity != null)
                {
                    // Labels are set first, so the risk-assessment check boxes show the wording
                    // for this entity type before the refresh.
                    ApplyTexts();
                    RefreshDisplay();
                }
                else
                {
                    ClearDisplay();
                }
            }
        }
    }

    /// <summary>
    /// Column headers come from DiagramStrings. The initial and residual check box labels come from
    /// the case file's property descriptions for Consequence or Hazard. For other types those two
    /// labels keep whatever text they had before.
    /// </summary>
    private void ApplyTexts()
    {

        longColumnHeader.Text = DiagramStrings.DiagramDisplayOptionsControl_L;
        longColumnHeader.ToolTip = DiagramStrings.DiagramDisplayOptionsControl_LongFormat;
        shortColumnHeader.Text = DiagramStrings.DiagramDisplayOptionsControl_S;
        shortColumnHeader.ToolTip = DiagramStrings.DiagramDisplayOptionsControl_ShortFormat;
        propertyColumnHeader.Text = DiagramStrings.DiagramDisplayOptionsControl_Property;
        offColumnHeader.Text = DiagramStrings.FormDiagramDisplaySwitchboard_Off;
        colorColumnHeader.Text = DiagramStrings.SetDisplayInfoAndColorControl_Color;
        if (currentEntity is Consequence)
        {
            initialCheckBox.Text = currentEntity.OwningBowTieCaseFile.GetPropertyDescription(typeof(Consequence), Strings.InitialLikelihood);
            residualCheckBox.Text = currentEntity.OwningBowTieCaseFile.GetPropertyDescription(typeof(Consequence), Strings.ResidualLikelihood);
        }
        else if (currentEntity is Hazard)
        {
            initialCheckBox.Text = currentEntity.OwningBowTieCaseFile.GetPropertyDescription(typeof(Hazard), Strings.InitialLikelihood);
            residualCheckBox.Text = currentEntity.OwningBowTieCaseFile.GetPropertyDescription(typeof(Hazard), Strings.ResidualLikelihood);
        }
        aboveRadioButton.Text = DiagramStrings.Above;
        belowRadioButton.Text = DiagramStrings.Below;
        hideRadioButton.Text = DiagramStrings.FormDiagramDisplaySwitchboard_Hide;
    }

    /// <summary>
    /// Either kind of causation entity makes the causation panel visible.
    /// </summary>
    private bool IsCausation(Entity entity)
    {
        return entity is BscatCausation || entity is BfaCausation;
    }

    /// <summary>
    /// With no entity, the risk assessment panel stays visible, the causation panel is hidden and
    /// the list is empty.
    /// </summary>
    private void ClearDisplay()
    {
        eventsEnabled = false;
        riskAssessmentPanel.Visible = true;
        causationPanel.Visible = false;
        propertyListView.BeginUpdate();
        propertyListView.Items.Clear();
        propertyListView.EndUpdate();
        eventsEnabled = true;
    }

    /// <summary>
    /// Order matters here. The panels are shown and their buttons set first, then the rows are
    /// rebuilt, and only then does UpdateCheckStates read the new rows' DisplayEntry tags. Events
    /// stay off throughout, so setting Checked values here does not loop back into the handlers.
    /// </summary>
    private void RefreshDisplay()
    {
        eventsEnabled = false;
        if (currentEntity is IHasRiskAssessments)
        {
            riskAssessmentPanel.Visible = true;

            UpdateRiskAssessmentCheckBoxes();
        }
        else
        {
            riskAssessmentPanel.Visible = false;
        }

        if (IsCausation(currentEntity))
        {
            causationPanel.Visible = true;

            UpdateCausationRadioButtons();
        }
        else
        {
            causationPanel.Visible = false;
        }
        FillPropertyList();
        UpdateCheckStates();
        eventsEnabled = true;
    }

    /// <summary>
    /// Takes the paint handlers off the old rows and remembers the selected property. It then
    /// rebuilds one row per distinct property, with extra-info properties first and color
    /// properties merged into them, and sorts the rows. Finally it restores the selection, puts the
    /// handlers on the new rows and sets the column widths.
    /// </summary>
    private void FillPropertyList()
    {
        propertyListView.BeginUpdate();
        DetachPaintHandler(propertyListView.Items, 1, 0,
            new ClvSubItem.PaintLocationEventHandler(OnPaintShortSubItem));
        DetachPaintHandler(propertyListView.Items, 2, 0,
            new ClvSubItem.PaintLocationEventHandler(OnPaintLongSubItem));
        DetachPaintHandler(propertyListView.Items, 3, 0,
            new ClvSubItem.PaintLocationEventHandler(OnPaintOffSubItem));
        DetachPaintHandler(propertyListView.Items, 4, 0,
            new ClvSubItem.PaintLocationEventHandler(OnPaintColorSubItem));

        // Get previously selected entry.
        var previousEntry = GetSelectedEntry();

        // Re-fill list items.
        propertyListView.Items.Clear();
        if ((currentEntity != null) && (currentEntity != null) && !(currentEntity is Action))
        {
            var entityType = currentEntity.GetType();
            var entries = new List<DisplayEntry>();

            // Both lists pass through FilterProperties, which drops some likelihood properties for
            // hazards.
            var extraInfoProperties = FilterProperties(CaseFile.DisplayOptions.GetAllPossibleExtraInfoPropertiesForType(currentEntity.GetType()));
            var colorProperties = FilterProperties(CaseFile.DisplayOptions.GetAllPossibleColorizingPropertiesForType(currentEntity.GetType()));
            // A lone color property offers no choice, so it does not fill the list on its own. For
            // example, 0 extra-info properties and 1 color property leave the list empty, while 0
            // and 2 produce two color-only rows.
            if ((extraInfoProperties.Count > 0) || (colorProperties.Count > 1))
            {
                foreach (var property in extraInfoProperties)
                {
                    var displayName = GetPropertyDisplayName(entityType, property, out var category);
                    var entry = new DisplayEntry();
                    entry.Category = category;
                    entry.CanServeAsExtraInfoProperty = true;
                    entry.StylingInfo = property;
                    entry.DisplayPropertyName = displayName;
                    entries.Add(entry);
                }
                colorColumnHeader.Visible = colorProperties.Count > 1;
                if (colorProperties.Count > 1)
                {
                    foreach (var property in colorProperties)
                    {
                        DisplayEntry matchingEntry = null;
                        // A property that can be both extra info and color shares one row with
                        // both flags set. Properties that can only color are appended as
                        // color-only rows.
                        foreach (var entry in entries)
                        {
                            if (IsSameProperty(property, entry.StylingInfo))
                            {
                                matchingEntry = entry;
                                break;
                            }
                        }
                        if (matchingEntry == null)
                        {
                            var displayName = GetPropertyDisplayName(entityType, property, out var category);
                            matchingEntry = new DisplayEntry();
                            matchingEntry.DisplayPropertyName = displayName;
                            matchingEntry.StylingInfo = property;
                            matchingEntry.Category = category;
                            entries.Add(matchingEntry);
                        }
                        matchingEntry.CanServeAsColorProperty = true;
                    }
                }
                foreach (var entry in entries)
                {
                    var prefix = "";
                    // Rows in category 1 get a bullet prefix. The comparer also sorts them ahead
                    // of category 0.
                    if (entry.Category == 1)
                        prefix = Strings.Bullet + " ";
                    var item = new ClvItem(prefix + entry.DisplayPropertyName);
                    // Gives each row a sub item per column, so the paint handlers attached at
                    // indexes 1 to 4 have something to hang on.
                    EnsureSubItems(item, propertyListView.Columns.Count);
                    item.Tag = entry;
                    propertyListView.Items.Add(item);
                }
                propertyListView.Items.Sort(new ClvItemComparer(), false);
            }
        }
        SelectEntry(previousEntry);

        AttachPaintHandler(propertyListView.Items, 1, 0,
            new ClvSubItem.PaintLocationEventHandler(OnPaintShortSubItem));
        AttachPaintHandler(propertyListView.Items, 2, 0,
            new ClvSubItem.PaintLocationEventHandler(OnPaintLongSubItem));
        AttachPaintHandler(propertyListView.Items, 3, 0,
            new ClvSubItem.PaintLocationEventHandler(OnPaintOffSubItem));
        AttachPaintHandler(propertyListView.Items, 4, 0,
            new ClvSubItem.PaintLocationEventHandler(OnPaintColorSubItem));

        propertyListView.EndUpdate();

        // The property column is auto-sized but capped at the list width minus a scaled 75 pixels.
        // The other four columns get fixed widths scaled from 96 DPI.
        var maxWidth = propertyListView.Width - DpiControlExtensions.From96Dpi(this, 75);
        propertyListView.Columns[0].AutoSizeWidth(true);
        if (propertyListView.Columns[0].Width > maxWidth)
            propertyListView.Columns[0].Width = maxWidth;
        propertyListView.Columns[1].Width = DpiControlExtensions.From96Dpi(this, 30);
        propertyListView.Columns[2].Width = DpiControlExtensions.From96Dpi(this, 30);
        propertyListView.Columns[3].Width = DpiControlExtensions.From96Dpi(this, 40);
        propertyListView.Columns[4].Width = DpiControlExtensions.From96Dpi(this, 50);
    }

    /// <summary>
    /// Returns a new list and leaves the input as it is. Only hazards are filtered. When the case
    /// file has a non-empty Server, the default bowtie likelihood expression and the initial and
    /// residual likelihoods are dropped. Otherwise only the default likelihood expression is
    /// dropped.
    /// </summary>
    private List<StylingPropertyInfo> FilterProperties(List<StylingPropertyInfo> properties)
    {
        var caseFile = currentEntity.OwningBowTieCaseFile;
        var result = new List<StylingPropertyInfo>();
        foreach (var candidate in properties)
        {
            var property = candidate;
            if (currentEntity is Hazard)
            {
                if (!string.IsNullOrEmpty(caseFile.Server))
                {
                    if ((property.PropertyName == Strings.DefaultBowTieLikelihoodExpression) ||
                        (property.PropertyName == Strings.InitialLikelihood) ||
                        (property.PropertyName == Strings.ResidualLikelihood))
                        continue;
                }
                else
                {
                    if (property.PropertyName == Strings.DefaultLikelihoodExpression)
                        continue;
                }
            }
            result.Add(property);
        }
        return result;
    }

    /// <summary>
    /// Returns the first selected row's DisplayEntry, or null when no row with an entry is
    /// selected.
    /// </summary>
    private DisplayEntry GetSelectedEntry()
    {
        if (propertyListView.SelectedItems.Count > 0)
        {
            foreach (var item in propertyListView.SelectedItems)
            {
                if (item.Tag is DisplayEntry entry)
                    return entry;
            }
        }
        return null;
    }

    /// <summary>
    /// Always clears the selection first. A null argument leaves nothing selected. Rows match by
    /// IsSameProperty, so an entry from the previous fill still finds its recreated row, and only
    /// the first match is selected.
    /// </summary>
    private void SelectEntry(DisplayEntry entryToSelect)
    {
        propertyListView.SelectedItems.Clear();

        if (entryToSelect == null)
            return;

        foreach (var item in propertyListView.Items)
        {
            if (item.Tag is DisplayEntry entry)
            {
                if (IsSameProperty(entry.StylingInfo, entryToSelect.StylingInfo))
                {
                    item.Selected = true;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Category starts at 0 and is only set by the display options lookup. SoobCategory properties
    /// are named through the case file's terminology, and properties inherited from options show
    /// the Default label, which the comparer sorts first.
    /// </summary>
    private string GetPropertyDisplayName(System.Type entityType, StylingPropertyInfo property, out int category)
    {
        category = 0;
        if (property.PropertyItemType == typeof(SoobCategory))
        {
            if (CaseFile != null)
                return CaseFile.ToTerm(property.PropertyName);
            else
                throw new ApplicationException("Exception caught here to check a diagram about to be destroyed, is it landing here");
        }
        switch (property.PropertyKind)
        {
        case StylingPropertyInfo.PropertyKindEnum.InheritedFromOptions:
            return DiagramStrings.FormDiagramDisplaySwitchboard_Default;
        default:
            return CaseFile.DisplayOptions.GetPropertyDisplayName(entityType, property, out category);
        }
    }

    /// <summary>
    /// Looks the name up in the entity's type description. When it is not found, it returns the raw
    /// property name with category -1.
    /// </summary>
    private string GetPropertyDescription(Entity entity, string propertyName, out int category)
    {
        var typeDescription = entity.OwningBowTieCaseFile.GetTypeDescriptionObject(entity);
        if (typeDescription.TryGetPropertyDescription(propertyName, out var description, out category))
            return description;
        else
        {
            category = -1;
            return propertyName;
        }
    }

    /// <summary>
    /// Recurses into child items. With minDepth 0, as in FillPropertyList, every item at every
    /// depth is visited.
    /// </summary>
    private void DetachPaintHandler(ClvItemCollection items, int subItemIndex, int minDepth, ClvSubItem.PaintLocationEventHandler handler)
    {
        foreach (var item in items)
        {
            if (item.Depth >= minDepth)
                item.SubItems[subItemIndex].PaintLocation -= handler.Invoke;
            DetachPaintHandler(item.Items, subItemIndex, minDepth, handler);
        }
    }

    private void AttachPaintHandler(ClvItemCollection items, int subItemIndex, int minDepth, ClvSubItem.PaintLocationEventHandler handler)
    {
        foreach (var item in items)
        {
            if (item.Depth >= minDepth)
                item.SubItems[subItemIndex].PaintLocation += handler.Invoke;
            AttachPaintHandler(item.Items, subItemIndex, minDepth, handler);
        }
    }

    /// <summary>
    /// Pads the item with empty sub items until it has count of them, and never removes any. A null
    /// item or a count of zero or less does nothing.
    /// </summary>
    private void EnsureSubItems(ClvItem item, int count)
    {
        if (item == null)
            return;
        if (count > 0)
        {
            while (item.SubItems.Count < count)
                item.SubItems.Add(new ClvSubItem(""));
        }
    }

    /// <summary>
    /// Rebuilds the per-row flags from stored options. A row is marked as extra info when a stored
    /// entry matches it, and the stored Format is copied over, so the Short and Long columns show
    /// the saved form. Only the row matching the stored color property is marked as colorizing.
    /// Invalidate is needed because the state is drawn only by the paint handlers.
    /// </summary>
    private void UpdateCheckStates()
    {
        var extraInfo = CaseFile.DisplayOptions.GetExtraInformationToDisplay(currentEntity.GetType(), true);
        foreach (var item in propertyListView.Items)
        {
            // A direct cast is used because FillPropertyList tags every row with a DisplayEntry.
            var entry = (DisplayEntry)item.Tag;
            entry.IsExtraInfoChecked = false;
            foreach (var shownProperty in extraInfo)
            {
                if (IsSameProperty(shownProperty, entry.StylingInfo))
                {
                    entry.IsExtraInfoChecked = true;
                    entry.StylingInfo.Format = shownProperty.Format;
                    break;
                }
            }
        }
        var colorProperty = CaseFile.DisplayOptions.GetColorToDisplay(currentEntity.GetType());
        foreach (var item in propertyListView.Items)
        {
            var entry = (DisplayEntry)item.Tag;
            entry.IsColorizing = false;
            if (IsSameProperty(colorProperty, entry.StylingInfo))
                entry.IsColorizing = true;
        }
        propertyListView.Invalidate();
    }

    /// <summary>
    /// The display mode is a flag set, so the Initial and Residual bits are tested separately. A
    /// mode with both bits checks both boxes, and Off checks neither. Entity types other than
    /// Consequence and Hazard leave both boxes unchecked.
    /// </summary>
    private void UpdateRiskAssessmentCheckBoxes()
    {
        var options = CaseFile.DisplayOptions;
        var showInitial = false;
        var showResidual = false;
        var showEmpty = false;
        if (currentEntity is Consequence)
        {
            showInitial = (options.RiskAssessmentsOnConsequencesDisplayMode & DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Initial) == DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Initial;
            showResidual = (options.RiskAssessmentsOnConsequencesDisplayMode & DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Residual) == DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Residual;
            showEmpty = options.ShowEmptyRiskAssessmentsOnCons;
        }
        else if (currentEntity is Hazard)
        {
            showInitial = (options.RiskAssessmentsOnHazardDisplayMode & DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Initial) == DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Initial;
            showResidual = (options.RiskAssessmentsOnHazardDisplayMode & DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Residual) == DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Residual;
            showEmpty = options.ShowEmptyRiskAssessmentsOnHaz;
        }
        residualCheckBox.Checked = showResidual;
        initialCheckBox.Checked = showInitial;
    }

    /// <summary>
    /// Maps the stored mode to exactly one radio button. Any other value leaves the buttons as they
    /// are. The CheckedChanged events this raises are ignored because eventsEnabled is false during
    /// RefreshDisplay.
    /// </summary>
    private void UpdateCausationRadioButtons()
    {
        var options = CaseFile.DisplayOptions;
        switch (options.BscatCausationDescriptionDisplayMode)
        {
        case DiagramDisplayOptions.BscatCausationDescriptionDisplayModeEnum.Off:
            hideRadioButton.Checked = true;
            break;
        case DiagramDisplayOptions.BscatCausationDescriptionDisplayModeEnum.Below:
            belowRadioButton.Checked = true;
            break;
        case DiagramDisplayOptions.BscatCausationDescriptionDisplayModeEnum.Above:
            aboveRadioButton.Checked = true;
            break;
        case DiagramDisplayOptions.BscatCausationDescriptionDisplayModeEnum.HideCategories:
            hideCategoriesRadioButton.Checked = true;
            break;
        }
    }

    /// <summary>
    /// Acts on the sub item under the mouse, and clicks on the name column are ignored. Columns 1
    /// and 2 show the property in short or long form, column 3 hides it, and column 4 makes it the
    /// color property. Each change is written to DisplayOptions for this entity type and followed
    /// by RefreshDisplay.
    /// </summary>
    private void OnPropertyListClick(object sender, EventArgs e)
    {
        if (!eventsEnabled)
            return;

        var options = CaseFile.DisplayOptions;
        var entityType = currentEntity.GetType();

        var subItem = propertyListView.GetItemUnderMouse() as ClvSubItem;
        if (subItem != null)
        {
            var item = subItem.Item;
            var entry = item.Tag as DisplayEntry;
            if (entry == null)
                return;
            var columnIndex = item.SubItems.IndexOf(subItem);
            if (columnIndex == 0)
                return;

            // A copy of the stored extra-info list, edited here and then passed to
            // SetExtraInformationToDisplay.
            var extraInfo = new List<StylingPropertyInfo>();
            if (entry.CanServeAsExtraInfoProperty && (columnIndex > 0) && (columnIndex <= 3))
            {
                foreach (var shownProperty in options.GetExtraInformationToDisplay(entityType, true))
                    extraInfo.Add(shownProperty);
            }

            switch (columnIndex)
            {
            case 1:
                if (entry.CanServeAsExtraInfoProperty)
                {
                    foreach (var shownProperty in extraInfo)
                    {
                        if (IsSameProperty(shownProperty, entry.StylingInfo))
                        {
                            // The break is required because continuing a foreach over a List after
                            // Remove throws.
                            var removed = extraInfo.Remove(shownProperty);
                            break;
                        }
                    }
                    // Removing and re-adding moves the property to the end. For example, a stored
                    // [A, B] with Short clicked on A becomes [B, A] with A in short form.
                    entry.IsExtraInfoChecked = true;
                    entry.StylingInfo.Format = StylingPropertyInfo.FormatEnum.Short;
                    extraInfo.Add(entry.StylingInfo);
                    options.SetExtraInformationToDisplay(entityType, extraInfo);
                    RefreshDisplay();
                }
                break;
            case 2:
                if (!entry.CanServeAsExtraInfoProperty)
                    return;
                foreach (var shownProperty in extraInfo)
                {
                    if (IsSameProperty(shownProperty, entry.StylingInfo))
                    {
                        var removed = extraInfo.Remove(shownProperty);
                        break;
                    }
                }
                entry.IsExtraInfoChecked = true;
                entry.StylingInfo.Format = StylingPropertyInfo.FormatEnum.Long;
                extraInfo.Add(entry.StylingInfo);
                options.SetExtraInformationToDisplay(entityType, extraInfo);
                RefreshDisplay();
                break;
            // Hiding only acts when the row is currently shown. Clicking Off on a hidden row
            // stores nothing.
            case 3:
                if (entry.CanServeAsExtraInfoProperty)
                {
                    if (entry.IsExtraInfoChecked)
                    {
                        entry.IsExtraInfoChecked = false;
                        foreach (var shownProperty in extraInfo)
                        {
                            if (IsSameProperty(shownProperty, entry.StylingInfo))
                            {
                                extraInfo.Remove(shownProperty);
                                break;
                            }
                        }
                        options.SetExtraInformationToDisplay(entityType, extraInfo);
                        RefreshDisplay();
                    }
                }
                break;
            case 4:
                if (entry.CanServeAsColorProperty)
                {
                    // Every row is unmarked first, so at most one row ends up colorizing.
                    foreach (var otherItem in propertyListView.Items)
                    {
                        var otherEntry = otherItem.Tag as DisplayEntry;
                        if (otherEntry != null)
                            otherEntry.IsColorizing = false;
                    }

                    var colorProperty = options.GetColorToDisplay(entityType);

                    // Only ever one (or none).
                    entry.IsColorizing = true;
                    // The option is written only when it changes. Clicking the current color row
                    // again keeps it as the color rather than switching coloring off.
                    if (!IsSameProperty(entry.StylingInfo, colorProperty))
                    {
                        options.SetColorToDisplay(entityType, entry.StylingInfo);
                    }
                    RefreshDisplay();
                }
                break;
            }
        }
    }

    /// <summary>
    /// Both check boxes share this handler. It builds the mode from their current states, so
    /// checking only residual gives Off with Residual added, which is just Residual. The mode is
    /// stored on the hazard or consequence setting for the current entity.
    /// </summary>
    private void OnRiskAssessmentCheckedChanged(object sender, EventArgs e)
    {
        if (!eventsEnabled)
            return;
        var riskAssessments = currentEntity as IHasRiskAssessments;
        if (riskAssessments == null)
            return;

        var displayMode = DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Off;
        if (initialCheckBox.Checked)
            displayMode |= DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Initial;
        if (residualCheckBox.Checked)
            displayMode |= DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Residual;

        var options = CaseFile.DisplayOptions;
        if (currentEntity is Hazard)
            options.RiskAssessmentsOnHazardDisplayMode = displayMode;
        else if (currentEntity is Consequence)
            options.RiskAssessmentsOnConsequencesDisplayMode = displayMode;
        RefreshDisplay();
    }

    /// <summary>
    /// Changes no option. It only refreshes, and only when the entity has risk assessments.
    /// </summary>
    private void OnRiskAssessmentOptionChanged(object sender, EventArgs e)
    {
        if (!eventsEnabled)
            return;
        var options = CaseFile.DisplayOptions;

        var riskAssessments = currentEntity as IHasRiskAssessments;
        if (riskAssessments == null)
            return;

        RefreshDisplay();
    }

    /// <summary>
    /// This handler and the three below store their own mode without checking whether their button
    /// is now checked. When one radio button replaces another, both raise CheckedChanged, and the
    /// value written last is what stays stored. None of them refresh the display.
    /// </summary>
    private void OnCausationOffCheckedChanged(object sender, EventArgs e)
    {
        if (!eventsEnabled)
            return;

        var options = CaseFile.DisplayOptions;
        options.BscatCausationDescriptionDisplayMode = DiagramDisplayOptions.BscatCausationDescriptionDisplayModeEnum.Off;
    }

    private void OnCausationAboveCheckedChanged(object sender, EventArgs e)
    {
        if (!eventsEnabled)
            return;

        var options = CaseFile.DisplayOptions;
        options.BscatCausationDescriptionDisplayMode = DiagramDisplayOptions.BscatCausationDescriptionDisplayModeEnum.Above;
    }

    private void OnCausationBelowCheckedChanged(object sender, EventArgs e)
    {
        if (!eventsEnabled)
            return;
        var options = CaseFile.DisplayOptions;
        options.BscatCausationDescriptionDisplayMode = DiagramDisplayOptions.BscatCausationDescriptionDisplayModeEnum.Below;
    }

    private void OnCausationHideCategoriesCheckedChanged(object sender, EventArgs e)
    {
        if (!eventsEnabled)
            return;

        var options = CaseFile.DisplayOptions;
        options.BscatCausationDescriptionDisplayMode = DiagramDisplayOptions.BscatCausationDescriptionDisplayModeEnum.HideCategories;
    }

    /// <summary>
    /// The Off column is drawn the other way round from Short and Long: the inactive image when the
    /// property is shown, the active one when it is hidden. Rows that cannot be extra info draw
    /// nothing.
    /// </summary>
    private void OnPaintOffSubItem(object sender, ClvSubItem.PaintLocationEventArgs e)
    {
        var subItem = (ClvSubItem)sender;
        var unusedItem = new ClvItem();
        var entry = (DisplayEntry)subItem.Item.Tag;
        if (entry != null)
        {
            if (!entry.CanServeAsExtraInfoProperty)
                return;

            if (entry.IsExtraInfoChecked)
                e.Graphics.DrawImageUnscaled(inactiveImage, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
            else
                e.Graphics.DrawImageUnscaled(activeImage, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
        }
    }

    /// <summary>
    /// Shows the active image only when the property is shown and stored in short form.
    /// </summary>
    private void OnPaintShortSubItem(object sender, ClvSubItem.PaintLocationEventArgs e)
    {
        var subItem = (ClvSubItem)sender;
        var unusedItem = new ClvItem();
        var entry = subItem.Item.Tag as DisplayEntry;
        if (entry != null)
        {
            if (!entry.CanServeAsExtraInfoProperty)
                return;

            if (entry.IsExtraInfoChecked && (entry.StylingInfo.Format == StylingPropertyInfo.FormatEnum.Short))
                e.Graphics.DrawImageUnscaled(activeImage, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
            else
                e.Graphics.DrawImageUnscaled(inactiveImage, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
        }
    }

    /// <summary>
    /// Shows the active image only when the property is shown and stored in long form.
    /// </summary>
    private void OnPaintLongSubItem(object sender, ClvSubItem.PaintLocationEventArgs e)
    {
        var subItem = (ClvSubItem)sender;
        var unusedItem = new ClvItem();
        var entry = subItem.Item.Tag as DisplayEntry;
        if (entry != null)
        {
            if (!entry.CanServeAsExtraInfoProperty)
                return;

            if (entry.IsExtraInfoChecked && (entry.StylingInfo.Format == StylingPropertyInfo.FormatEnum.Long))
                e.Graphics.DrawImageUnscaled(activeImage, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
            else
                e.Graphics.DrawImageUnscaled(inactiveImage, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
        }
    }

    /// <summary>
    /// Draws a check box image for rows that can color: checked for the one colorizing row and
    /// unchecked for the rest.
    /// </summary>
    private void OnPaintColorSubItem(object sender, ClvSubItem.PaintLocationEventArgs e)
    {
        var subItem = (ClvSubItem)sender;
        var unusedItem = new ClvItem();
        var entry = subItem.Item.Tag as DisplayEntry;
        if (entry != null)
        {
            if (!entry.CanServeAsColorProperty)
                return;

            if (entry.IsColorizing)
                e.Graphics.DrawImageUnscaled(checkedImage, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
            else
            {
                e.Graphics.DrawImageUnscaled(uncheckedImage, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
            }
        }
    }

    /// <summary>
    /// Two properties match when they are the same reference or when they have equal kind, item
    /// type and name. Format is ignored, so a stored short-form entry matches the row whatever
    /// format the row holds.
    /// </summary>
    private bool IsSameProperty(StylingPropertyInfo first, StylingPropertyInfo second)
    {
        if (first == second)
            return true;
        if ((first.PropertyKind == second.PropertyKind) &&
            (first.PropertyItemType == second.PropertyItemType) &&
            (first.PropertyName == second.PropertyName))
            return true;
        return false;
    }

    /// <summary>
    /// Does nothing without an entity. For this entity type it clears the color to Empty and the
    /// extra information to an empty list. Hazards and consequences also get the risk-assessment
    /// mode of a freshly constructed DiagramDisplayOptions. The causation mode is left unchanged.
    /// </summary>
    public void ResetDisplayOptions()
    {
        if (currentEntity == null)
            return;
        var entityType = currentEntity.GetType();
        var options = CaseFile.DisplayOptions;
        options.SetColorToDisplay(entityType, StylingPropertyInfo.Empty);
        options.SetExtraInformationToDisplay(entityType, new List<StylingPropertyInfo>());

        if (currentEntity is Hazard)
        {
            var defaultOptions = new DiagramDisplayOptions(currentEntity.OwningBowTieCaseFile);
            options.RiskAssessmentsOnHazardDisplayMode = defaultOptions.RiskAssessmentsOnHazardDisplayMode;
        }
        else if (currentEntity is Consequence)
        {
            var defaultOptions = new DiagramDisplayOptions(currentEntity.OwningBowTieCaseFile);
            options.RiskAssessmentsOnConsequencesDisplayMode = defaultOptions.RiskAssessmentsOnConsequencesDisplayMode;
        }
        RefreshDisplay();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Only the first column is fixed against reordering. The list's Click goes to
    /// OnPropertyListClick, both check boxes share one handler, and each radio button has its own.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        var resources = new ComponentResourceManager(typeof(DiagramDisplayControl));
        propertyListView = new ClvListView();
        propertyColumnHeader = new ClvColumnHeader();
        shortColumnHeader = new ClvColumnHeader();
        longColumnHeader = new ClvColumnHeader();
        offColumnHeader = new ClvColumnHeader();
        colorColumnHeader = new ClvColumnHeader();
        imageList = new System.Windows.Forms.ImageList(components);
        listPanel = new System.Windows.Forms.Panel();
        causationPanel = new System.Windows.Forms.Panel();
        causationGroupBox = new System.Windows.Forms.GroupBox();
        hideCategoriesRadioButton = new System.Windows.Forms.RadioButton();
        belowRadioButton = new System.Windows.Forms.RadioButton();
        aboveRadioButton = new System.Windows.Forms.RadioButton();
        hideRadioButton = new System.Windows.Forms.RadioButton();
        riskAssessmentPanel = new System.Windows.Forms.Panel();
        riskAssessmentGroupBox = new System.Windows.Forms.GroupBox();
        residualCheckBox = new System.Windows.Forms.CheckBox();
        initialCheckBox = new System.Windows.Forms.CheckBox();
        listPanel.SuspendLayout();
        causationPanel.SuspendLayout();
        causationGroupBox.SuspendLayout();
        riskAssessmentPanel.SuspendLayout();
        riskAssessmentGroupBox.SuspendLayout();
        SuspendLayout();
        //
        // propertyListView
        //
        propertyListView.AllowColumnReorder = true;
        propertyListView.Columns.AddRange(new ClvColumnHeader[] { propertyColumnHeader, shortColumnHeader, longColumnHeader, offColumnHeader, colorColumnHeader });
        resources.ApplyResources(propertyListView, StringTable.GetResourceString(293461));
        propertyListView.HideSelection = false;
        propertyListView.Name = StringTable.GetResourceString(293461);
        propertyListView.NonReorderableColumnsFromLeft = 1;
        propertyListView.VerticalScrollBarValue = 0;
        propertyListView.Click += new EventHandler(OnPropertyListClick);
        //
        // propertyColumnHeader
        //
        propertyColumnHeader.BackColor = SystemColors.Control;
        propertyColumnHeader.Tag = null;
        resources.ApplyResources(propertyColumnHeader, StringTable.GetResourceString(243364));
        propertyColumnHeader.Width = 175;
        //
        // shortColumnHeader
        //
        shortColumnHeader.BackColor = SystemColors.Control;
        shortColumnHeader.DisplayIndex = 1;
        shortColumnHeader.Tag = null;
        resources.ApplyResources(shortColumnHeader, StringTable.GetResourceString(281641));
        shortColumnHeader.Width = 30;
        //
        // longColumnHeader
        //
        longColumnHeader.BackColor = SystemColors.Control;
        longColumnHeader.DisplayIndex = 2;
        longColumnHeader.Tag = null;
        resources.ApplyResources(longColumnHeader, StringTable.GetResourceString(281658));
        longColumnHeader.Width = 30;
        //
        // offColumnHeader
        //
        offColumnHeader.BackColor = SystemColors.Control;
        offColumnHeader.DisplayIndex = 3;
        offColumnHeader.Tag = null;
        resources.ApplyResources(offColumnHeader, StringTable.GetResourceString(281673));
        offColumnHeader.Width = 40;
        //
        // colorColumnHeader
        //
        colorColumnHeader.BackColor = SystemColors.Control;
        colorColumnHeader.DisplayIndex = 4;
        colorColumnHeader.Tag = null;
        resources.ApplyResources(colorColumnHeader, StringTable.GetResourceString(293494));
        colorColumnHeader.Width = 50;
        //
        // imageList
        //
        imageList.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject(StringTable.GetResourceString(6667));
        imageList.TransparentColor = Color.Transparent;
        imageList.Images.SetKeyName(0, StringTable.GetResourceString(293511));
        imageList.Images.SetKeyName(1, StringTable.GetResourceString(293572));
        imageList.Images.SetKeyName(2, StringTable.GetResourceString(293637));
        imageList.Images.SetKeyName(3, StringTable.GetResourceString(293704));
        //
        // listPanel
        //
        listPanel.Controls.Add(propertyListView);
        listPanel.Controls.Add(causationPanel);
        resources.ApplyResources(listPanel, StringTable.GetResourceString(174014));
        listPanel.Name = StringTable.GetResourceString(174014);
        //
        // causationPanel
        //
        causationPanel.Controls.Add(causationGroupBox);
        resources.ApplyResources(causationPanel, StringTable.GetResourceString(293759));
        causationPanel.Name = StringTable.GetResourceString(293759);
        //
        // causationGroupBox
        //
        causationGroupBox.Controls.Add(hideCategoriesRadioButton);
        causationGroupBox.Controls.Add(belowRadioButton);
        causationGroupBox.Controls.Add(aboveRadioButton);
        causationGroupBox.Controls.Add(hideRadioButton);
        causationGroupBox.ForeColor = Color.FromArgb(0, 0, 192);
        resources.ApplyResources(causationGroupBox, StringTable.GetResourceString(284398));
        causationGroupBox.Name = StringTable.GetResourceString(284398);
        causationGroupBox.TabStop = false;
        //
        // hideCategoriesRadioButton
        //
        hideCategoriesRadioButton.ForeColor = SystemColors.ControlText;
        resources.ApplyResources(hideCategoriesRadioButton, StringTable.GetResourceString(284447));
        hideCategoriesRadioButton.Name = StringTable.GetResourceString(284447);
        hideCategoriesRadioButton.Tag = StringTable.GetResourceString(281762);
        hideCategoriesRadioButton.CheckedChanged += new EventHandler(OnCausationHideCategoriesCheckedChanged);
        //
        // belowRadioButton
        //
        belowRadioButton.ForeColor = SystemColors.ControlText;
        resources.ApplyResources(belowRadioButton, StringTable.GetResourceString(284530));
        belowRadioButton.Name = StringTable.GetResourceString(284530);
        belowRadioButton.Tag = StringTable.GetResourceString(281762);
        belowRadioButton.CheckedChanged += new EventHandler(OnCausationBelowCheckedChanged);
        //
        // aboveRadioButton
        //
        aboveRadioButton.Checked = true;
        aboveRadioButton.ForeColor = SystemColors.ControlText;
        resources.ApplyResources(aboveRadioButton, StringTable.GetResourceString(284595));
        aboveRadioButton.Name = StringTable.GetResourceString(284595);
        aboveRadioButton.TabStop = true;
        aboveRadioButton.Tag = StringTable.GetResourceString(187054);
        aboveRadioButton.CheckedChanged += new EventHandler(OnCausationAboveCheckedChanged);
        //
        // hideRadioButton
        //
        hideRadioButton.ForeColor = SystemColors.ControlText;
        resources.ApplyResources(hideRadioButton, StringTable.GetResourceString(284660));
        hideRadioButton.Name = StringTable.GetResourceString(284660);
        hideRadioButton.Tag = StringTable.GetResourceString(54506);
        hideRadioButton.CheckedChanged += new EventHandler(OnCausationOffCheckedChanged);
        //
        // riskAssessmentPanel
        //
        riskAssessmentPanel.Controls.Add(riskAssessmentGroupBox);
        resources.ApplyResources(riskAssessmentPanel, StringTable.GetResourceString(293802));
        riskAssessmentPanel.Name = StringTable.GetResourceString(293802);
        //
        // riskAssessmentGroupBox
        //
        resources.ApplyResources(riskAssessmentGroupBox, StringTable.GetResourceString(293839));
        riskAssessmentGroupBox.Controls.Add(residualCheckBox);
        riskAssessmentGroupBox.Controls.Add(initialCheckBox);
        riskAssessmentGroupBox.Name = StringTable.GetResourceString(293839);
        riskAssessmentGroupBox.TabStop = false;
        //
        // residualCheckBox
        //
        resources.ApplyResources(residualCheckBox, StringTable.GetResourceString(293852));
        residualCheckBox.ForeColor = SystemColors.ControlText;
        residualCheckBox.Name = StringTable.GetResourceString(293852);
        residualCheckBox.CheckedChanged += new EventHandler(OnRiskAssessmentCheckedChanged);
        //
        // initialCheckBox
        //
        resources.ApplyResources(initialCheckBox, StringTable.GetResourceString(293913));
        initialCheckBox.ForeColor = SystemColors.ControlText;
        initialCheckBox.Name = StringTable.GetResourceString(293913);
        initialCheckBox.CheckedChanged += new EventHandler(OnRiskAssessmentCheckedChanged);
        //
        // DiagramDisplayControl
        //
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
        Controls.Add(listPanel);
        Controls.Add(riskAssessmentPanel);
        Name = StringTable.GetResourceString(293974);
        resources.ApplyResources(this, StringTable.GetResourceString(1508));
        listPanel.ResumeLayout(false);
        causationPanel.ResumeLayout(false);
        causationGroupBox.ResumeLayout(false);
        riskAssessmentPanel.ResumeLayout(false);
        riskAssessmentGroupBox.ResumeLayout(false);
        riskAssessmentGroupBox.PerformLayout();
        ResumeLayout(false);
    }

    /// <summary>
    /// Per-row state read by the paint handlers and the click handler. StylingInfo identifies the
    /// property and carries its current Format. The two Can flags decide which columns respond, and
    /// Category decides the bullet prefix and the sort group.
    /// </summary>
    private sealed class DisplayEntry
    {
        public StylingPropertyInfo StylingInfo;
        public bool CanServeAsExtraInfoProperty { get; set; }
        public bool IsExtraInfoChecked { get; set; }
        public bool CanServeAsColorProperty { get; set; }
        public bool IsColorizing { get; set; }
        public string DisplayPropertyName { get; set; }
        public int Category { get; set; }
    }

    private sealed class ClvItemComparer : IComparer<ClvItem>
    {
        /// <summary>
        /// Null items sort first. Rows in a higher Category come before lower ones, because the
        /// comparison runs from Y to X, so category 1 precedes category 0. Within a group, rows are
        /// ordered by text, except that a row labelled Default goes ahead of any other text.
        /// </summary>
        public int Compare(ClvItem itemX, ClvItem itemY)
        {
            if (itemX == null && itemY == null)
                return 0;
            else if (itemX == null && itemY != null)
                return -1;
            else if (itemX != null && itemY == null)
                return 1;
            var entryX = itemX.Tag as DisplayEntry;
            var entryY = itemY.Tag as DisplayEntry;
            if ((entryX != null) && (entryY != null))
            {
                int categoryResult;
                var categoryY = entryY.Category;
                categoryResult = categoryY.CompareTo(entryX.Category);
                if (categoryResult != 0)
                    return categoryResult;
            }
            int result;
            result = itemX.Text.CompareTo(itemY.Text);
            if (result != 0)
            {
                if (itemX.Text == DiagramStrings.FormDiagramDisplaySwitchboard_Default)
                    result = -1;
                else if (itemY.Text == DiagramStrings.FormDiagramDisplaySwitchboard_Default)
                    result = 1;
            }
            return result;
        }
    }
}
