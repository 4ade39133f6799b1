using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Northwoods.Go;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;
using Tordaza.BowTieXP.Diagram;

namespace ActionEnumeration
{
    /// <summary>
    /// The bow-tie view's set-up of its tool strips and trees, its commands, selection, print
    /// preparation and the display settings it takes from ApplicationSettings.
    /// </summary>
    public sealed partial class BowTieDiagramView : BaseDiagramForm
    {
        /// <summary>The case file whose audits, org units and header settings the view uses.</summary>
        private BowTieCaseFile AuditContext
        {
            get { return ActiveBowTieCaseFile; }
        }

        #region Display settings

        /// <summary>The diagram settings copied from ApplicationSettings.</summary>
        internal int DiagramStyle { get; private set; }
        internal int ConnectorMode { get; private set; }
        internal int LabelMode { get; private set; }
        internal int BarrierMode { get; private set; }

        private bool displayDropDownFilled;
        private bool settingsDropDownFilled;

        /// <summary>
        /// Names the display check boxes and puts them into the display drop-down (once; a check
        /// writes the setting back).
        /// </summary>
        private void UpdateDisplayDropDown()
        {
            // The check boxes are named after the item types in the case file's terms.
            BowTieCaseFile caseFile = Config.Inst.CurrentFile;
            if (caseFile != null)
            {
                showHazardsCheckBox.Text = caseFile.GetPluralTypeDescription(typeof(Hazard));
                showCausesCheckBox.Text = caseFile.GetPluralTypeDescription(typeof(Threat));
                showBarriersCheckBox.Text = caseFile.GetPluralTypeDescription(typeof(BowTieControl));
                showConsequencesCheckBox.Text = caseFile.GetPluralTypeDescription(typeof(Consequence));
            }
            showLinksCheckBox.Text = DiagramStrings.BowTieDiagram_ShowLinks;
            if (displayDropDownFilled) return;
            displayDropDownFilled = true;
            AddSettingCheckBox(displayDropDown, showHazardsCheckBox, value => ApplicationSettings.Instance.ShowHazards = value);
            AddSettingCheckBox(displayDropDown, showCausesCheckBox, value => ApplicationSettings.Instance.ShowCauses = value);
            AddSettingCheckBox(displayDropDown, showBarriersCheckBox, value => ApplicationSettings.Instance.ShowBarriers = value);
            AddSettingCheckBox(displayDropDown, showConsequencesCheckBox, value => ApplicationSettings.Instance.ShowConsequences = value);
            AddSettingCheckBox(displayDropDown, showLinksCheckBox, value => ApplicationSettings.Instance.ShowLinkedItems = value);
        }

        /// <summary>
        /// Puts the option check boxes into the settings drop-down (once; a check writes the
        /// setting back); "top-level links only" applies only while links are shown.
        /// </summary>
        private void UpdateSettingsDropDown()
        {
            if (!settingsDropDownFilled)
            {
                settingsDropDownFilled = true;
                AddSettingCheckBox(settingsDropDown, showLinksOption, value => ApplicationSettings.Instance.ShowLinks = value);
                AddSettingCheckBox(settingsDropDown, showTopLevelLinksOption, value => ApplicationSettings.Instance.ShowTopLevelLinksOnly = value);
                AddSettingCheckBox(settingsDropDown, showCodesOption, value => ApplicationSettings.Instance.ShowCodesOnly = value);
                AddSettingCheckBox(settingsDropDown, showFreeTextOption, value => ApplicationSettings.Instance.ShowFreeText = value);
                AddSettingCheckBox(settingsDropDown, showTripodOption, value => ApplicationSettings.Instance.ShowTripodCausations = value);
                AddSettingCheckBox(settingsDropDown, expandCheckBox, value => ApplicationSettings.Instance.OnlyShowBrfSummary = value);
            }
            showTopLevelLinksOption.Enabled = showLinksOption.Checked;
        }

        private static void AddSettingCheckBox(ToolStripDropDownButton dropDown, CheckBox checkBox, Action<bool> store)
        {
            checkBox.BackColor = Color.Transparent;
            checkBox.AutoSize = true;
            checkBox.CheckedChanged += (sender, e) => store(checkBox.Checked);
            dropDown.DropDownItems.Add(new ToolStripControlHost(checkBox));
        }

        private void UpdateFontToolStrips()
        {
            foreach (ToolStrip toolStrip in legendPanel.Controls.OfType<ToolStrip>())
                toolStrip.Font = Font;
        }

        private void UpdateRightToLeftToolStrips()
        {
            foreach (ToolStrip toolStrip in legendPanel.Controls.OfType<ToolStrip>())
                toolStrip.RightToLeft = RightToLeft;
        }

        /// <summary>The panel of tool strips stands above the diagram, wrapping its strips.</summary>
        private void UpdateSearchGridPlacement()
        {
            legendPanel.Dock = DockStyle.Top;
            legendPanel.AutoSize = true;
            legendPanel.WrapContents = true;
            View.BringToFront();
        }

        /// <summary>The view's own appearance: a white, non-linking canvas that drags in real time.</summary>
        private void SetupDocumentAppearance()
        {
            View.BackColor = Color.White;
            View.AllowLink = false;
            View.AllowInsert = false;
            View.DragsRealtime = true;
            View.ControlAdded += OnViewControlAdded;
            View.ControlRemoved += OnViewControlRemoved;
            ApplicationSettings.Instance.SettingsChanged += OnDisplaySettingsChanged;
        }

        /// <summary>The in-place editor is a text box over the view: while it is there, the view is in edit mode.</summary>
        private void OnViewControlAdded(object sender, ControlEventArgs e)
        {
            if (!(e.Control is TextBox)) return;
            isEditing = true;
            EditModeEntered?.Invoke(this, EventArgs.Empty);
        }

        private void OnViewControlRemoved(object sender, ControlEventArgs e)
        {
            if (!(e.Control is TextBox)) return;
            isEditing = false;
            EditModeExited?.Invoke(this, EventArgs.Empty);
            RefreshDiagram();
        }

        /// <summary>Labels, notes and the other display settings show in the bow tie at once.</summary>
        private void OnDisplaySettingsChanged(object sender, EventArgs e)
        {
            RefreshDiagram();
            DisplayChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The trees in the drop-downs: date range, score range, fill-outs and org units.</summary>
        private void SetupTrees()
        {
            InitializeDropDown();
            AddRangeSlider();
            InitializeFillOutTree();
            BindSettingsEvents();
        }

        /// <summary>Loads the org units and fill-outs of the case file into their trees and re-applies the audit filter.</summary>
        private void SetContext()
        {
            LoadOrgUnits();
            SelectOrgUnitIds();
            RebuildEntityTree();
            RefreshFromCurrentFilter();
        }

        private void _radialPalette_IndentTextChanged(object sender, EventArgs e)
        {
            RebuildEntityTree();
            RefreshFromCurrentFilter();
        }

        private void _radialPalette_StackSelectionChanged(object sender, EventArgs e)
        {
            RebuildEntityTree();
            RefreshFromCurrentFilter();
        }

        /// <summary>The survey filter is among the current filters while fill-outs are checked, and gets the checked ones.</summary>
        private void OnFillOutSelectionChanged(object sender, EventArgs e)
        {
            HoldFilter(FilterRegistry.Instance.AuditFilter, fillOutTree.GetCheckedNodesOfType<FillOut>().Any());
            RefreshFromCurrentFilter();
        }

        /// <summary>The checked grouping mode becomes the case file's barrier grouping.</summary>
        private void OnBarrierGroupingCheckedChanged(object sender, EventArgs e)
        {
            RadioButton radioButton = (RadioButton)sender;
            if (!radioButton.Checked || ActiveBowTieCaseFile == null) return;
            ActiveBowTieCaseFile.DisplayOptions.VisualBarrierGrouping = (DiagramDisplayOptions.VisualBarrierGroupingMode)radioButton.Tag;
            RefreshDiagram();
            DisplayChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Shows that colours or texts come from user data, whose values the diagram takes as they are.</summary>
        private void ShowUserDataWarning()
        {
            SetGridInfo("UserData", DiagramStrings.BowTieDiagramView_UserDataShown, Color.Red);
        }

        #endregion

        #region Selection

        /// <summary>
        /// Selects the node of the entity; with followHazard the view first shows the hazard the
        /// entity belongs to, with reveal the node is scrolled into view.
        /// </summary>
        private void SelectEntity(Entity element, bool followHazard, bool reveal)
        {
            if (element == null)
            {
                View.Selection.Clear();
                return;
            }
            SelectEntities(new List<Entity> { element }, followHazard, reveal);
        }

        private void SelectEntity(EntitySelectionContext context, bool followHazard, bool reveal)
        {
            if (context == null || context.IsEmptySelection)
            {
                View.Selection.Clear();
                return;
            }
            SelectEntities(context.GetAllUniqueEntities(), followHazard, reveal);
        }

        private void SelectEntities(List<Entity> entities, bool followHazard, bool reveal)
        {
            Entity first = entities[0];
            Hazard owner = first as Hazard ?? first.GetNearestParent<Hazard>();
            if (followHazard && owner != null && owner != hazard) CurrentHazard = owner;
            SelectEntities(entities);
            if (reveal && View.Selection.Count > 0) RevealEntity(first);
        }

        private Entity GetEntityAtDropPosition(DragEventArgs e)
        {
            PointF docPoint = View.ConvertViewToDoc(View.PointToClient(new Point(e.X, e.Y)));
            for (GoObject picked = View.PickObject(true, false, docPoint, false); picked != null; picked = picked.Parent)
            {
                DiagramItem item = picked as DiagramItem;
                if (item != null) return item.Entity;
            }
            return null;
        }

        private bool IsIndraggingOperation
        {
            get { return isDragging || View.Tool is GoToolDragging; }
        }

        /// <summary>Another hazard's control that stands for a global control.</summary>
        private static bool IsRelevantControl(BowTieControl control)
        {
            return control.GlobalBowTieControl != null && !control.GlobalBowTieControl.IsNullValue;
        }

        /// <summary>Two controls are one barrier when they stand for the same global control, or one stands for the other.</summary>
        private static bool IsMatchingControl(BowTieControl control, BowTieControl changed)
        {
            return control.GlobalBowTieControl == changed.GlobalBowTieControl || control.GlobalBowTieControl == changed;
        }

        #endregion


        #region Called from the main window

        private bool editingSuspended;

        /// <summary>While the bow tie may not be edited (read-only), an edit ends and nothing can be changed in the view.</summary>
        public void SuspendEditing()
        {
            EndCurrentEdit();
            editingSuspended = true;
            SetViewEditable(false);
            UpdateMenuState();
        }

        public void ResumeEditing()
        {
            editingSuspended = false;
            SetViewEditable(true);
            UpdateMenuState();
        }

        private void SetViewEditable(bool editable)
        {
            View.AllowEdit = View.AllowDelete = View.AllowMove = View.AllowInsert = editable;
        }

        /// <summary>The view mode changed in the main window: the bow tie and the commands follow.</summary>
        public void UpdateViewMode()
        {
            RefreshDiagram();
            UpdateMenuState();
        }

        /// <summary>A new, empty advanced filter, added to the current filters.</summary>
        public AdvancedDiagramFilter CreateAdvancedFilter()
        {
            AdvancedDiagramFilter filter = new AdvancedDiagramFilter();
            List<IBowTieFilter> filters = FilterRegistry.Instance.CurrentFilter.ActiveFilters.ToList();
            filters.Add(filter);
            SetFilters(filters);
            return filter;
        }

        /// <summary>The display profile picked in the profile list; null for none.</summary>
        public DiagramDisplayOptionsProfile CurrentSelectedProfile
        {
            get
            {
                ProfileItem item = SelectorComboBox == null ? null : SelectorComboBox.SelectedItem as ProfileItem;
                return item == null ? null : item.Profile;
            }
        }

        /// <summary>Lays the bow tie out again (after its colours or shown items changed).</summary>
        public void DoLayout()
        {
            RefreshLayout();
        }

        #endregion

        #region Commands

        private void ExecuteUndo()
        {
            EndCurrentEdit();
            CommandManager.Inst.Undo();
        }

        private void ExecuteRedo()
        {
            EndCurrentEdit();
            CommandManager.Inst.Redo();
        }

        /// <summary>Adds a threat to the hazard.</summary>
        private void ExecuteAddThreat()
        {
            if (!CanEdit) return;
            ShowNewEntity(EntityEditor2.Instance.AddThreat(hazard, Config.Inst.UseInPlaceEditing));
        }

        /// <summary>Adds a barrier to the selected threat.</summary>
        private void ExecuteAddThreatBarrier()
        {
            Threat threat = SelectedEntity as Threat;
            if (!CanEdit || threat == null) return;
            ShowNewEntity(EntityEditor2.Instance.AddBowTieControl(threat, Config.Inst.UseInPlaceEditing));
        }

        /// <summary>Adds a barrier to the selected consequence.</summary>
        private void ExecuteAddConsequenceBarrier()
        {
            Consequence consequence = SelectedEntity as Consequence;
            if (!CanEdit || consequence == null) return;
            ShowNewEntity(EntityEditor2.Instance.AddBowTieControl(consequence, Config.Inst.UseInPlaceEditing));
        }

        /// <summary>Inserts a barrier after the selected barrier.</summary>
        private void ExecuteInsertBarrier()
        {
            BowTieControl control = SelectedEntity as BowTieControl;
            if (!CanEdit || control == null) return;
            ShowNewEntity(EntityEditor2.Instance.InsertBowTieControlAfter(control, Config.Inst.UseInPlaceEditing));
        }

        /// <summary>Adds an escalation factor to the selected barrier.</summary>
        private void ExecuteAddEscalationFactor()
        {
            BowTieControl control = SelectedEntity as BowTieControl;
            if (!CanEdit || control == null) return;
            ShowNewEntity(EntityEditor2.Instance.AddNewEntity(control.EscalationFactors, null, Config.Inst.UseInPlaceEditing));
        }

        private void EditSelectedItem()
        {
            EditOrShowEntities(GetCurrentSelectionContext().GetAllUniqueEntities());
        }

        private static void CopyToClipboard(string text)
        {
            if (!string.IsNullOrEmpty(text)) Clipboard.SetText(text);
        }

        /// <summary>Ends an in-place edit, keeping its text.</summary>
        private void EndCurrentEdit()
        {
            base.EndEditing();
        }

        /// <summary>The diagram settings dialog.</summary>
        private static void OpenSettings(IWin32Window owner)
        {
            using (OptionsForm form = new OptionsForm())
                form.ShowDialog(owner);
        }

        private void ResetDiagram(bool resetView)
        {
            ResetDiagram();
            if (resetView) ResetView();
        }

        #endregion

        #region Print

        /// <summary>Ends an edit and drops the selection, whose handles are not printed.</summary>
        private void PreparePrint()
        {
            EndCurrentEdit();
            View.Selection.Clear();
        }

        private bool CanPrintPreview()
        {
            return hazard != null && HasContent;
        }

        /// <summary>The print preview of the bow tie, its header fields under it (see BeginPrint).</summary>
        private void OnPrintPreviewClicked(object sender, EventArgs e)
        {
            View.PrintPreview();
        }

        /// <summary>
        /// Puts the header fields (code, name, top event, description and date of the hazard)
        /// under the bow tie, on the print grid.
        /// </summary>
        private void PrepareDocumentForPrint(GoDocument document)
        {
            RemoveHeaderFooterObjects(document);
            if (hazard == null || AuditContext == null) return;
            RectangleF bounds = document.ComputeBounds();
            float originX = bounds.Left;
            float originY = GetMaxBottomInRectangle(document, bounds) + smallSpacing;
            AddHeaderFooterItem(document, originX, originY, 0, 0, 1, 1, false, LocalizedStrings.ClipEntity_Code, hazard.Code, out legendBox1, out legendEntry1, out legendLabel1);
            AddHeaderFooterItem(document, originX, originY, 1, 0, 2, 1, false, LocalizedStrings.ClipEntity_Name, hazard.Name, out legendBox2, out legendEntry2, out legendLabel2);
            AddHeaderFooterItem(document, originX, originY, 3, 0, 2, 1, false, hazard.GetTypeDescription(), hazard.TopEvent, out legendBox3, out legendEntry3, out legendLabel3);
            AddHeaderFooterItem(document, originX, originY, 0, 1, 4, 1, true, LocalizedStrings.ClipEntity_Description, hazard.Description, out legendBox4, out legendEntry4, out legendLabel4);
            AddHeaderFooterItem(document, originX, originY, 4, 1, 1, 1, false, "", DateTime.Now.ToShortDateString(), out legendBox5, out legendEntry5, out legendLabel5);
        }

        private void RestoreDocumentAfterLayout(GoDocument document)
        {
            RemoveHeaderFooterObjects(document);
        }

        #endregion
    }
}
