/*
 * Implements a dockable user control, reached through one lazily created instance, that shows
 * entities in a column list view with toolbars, a value combo box that picks a category brush, and
 * a context menu for going to an entity's definition or drawing its relationship model. The
 * constructor builds the designer controls, registers the tool strips for locking, hooks
 * configuration events, builds the menus and subscribes to command-manager transaction events. DPI
 * scaling runs once at construction and again whenever the device DPI changes. While a user
 * transaction is open, refreshes are only flagged, and they run when the transaction ends.
 * Selection taken from the edited sub item is passed on to OnEntitySelected, and SelectionChanged
 * subscribers are stored with lock-free add and remove.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;
using Tordaza.BowTieXP;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    public sealed partial class BowTieTreeControl : UserControl, IBowTieDockableControl, IEntitySelector
    {
        /// <summary>
        /// Holds the one instance that Instance creates on first access; the constructor is
        /// private, so Instance is the only way to obtain the control.
        /// </summary>
        private static BowTieTreeControl singleton = null;
        private bool isOpen;
        private ToolStrip[] toolStrips;
        private ContextMenuStrip listContextMenu;
        private ToolStripMenuItem goToDefinitionItem;
        private ToolStripMenuItem relationshipModelItem;

        private EventHandler selectionChangedHandler;
        private RequestGoToDefinitionEventHandler goToDefinitionHandler;
        private MatrixChangedHandler goToDefinitionRelay;
        /// <summary>
        /// Read by OnSelectionChanged, which passes on a selected value only when this sub item's
        /// Tag is exactly a SubItemCell.
        /// </summary>
        private ClvSubItem editingSubItem;

        #region Constants

        private const string parentPathText = "..";

        #endregion Constants

        private EntityPickerRelay entityPickerRelay;
        private ToolStripButton newButton;
        private ToolStrip mainToolStrip;
        private ToolStripComboBox categoryComboBox;
        private ToolStripButton goToDefinitionButton;
        private ToolStripButton refreshButton;
        private Panel valuesPanel;
        private ToolStripButton deleteButton;
        private ToolStripButton moveDownButton;
        private ToolStripButton saveButton;
        private Label statusLabel;
        private ToolStrip topToolStrip;
        private ToolStripButton moveUpButton;
        private ToolStripButton collapseButton;
        private Panel editorButtonPanel;
        private ClvListView columnListView;
        private Label hintLabel;
        private ToolTip toolTip;
        private ToolStripButton expandButton;
        private ToolTip helpToolTip;
        private ToolStripButton copyButton;
        private ToolStripButton pasteButton;
        private PictureBox iconBox;
        private ToolStripButton filterButton;
        private Panel categoryPanel;
        private ToolStrip categoryToolStrip;
        private Label categoryLabel;
        private ToolStripButton addCategoryButton;
        private ToolStripComboBox threatComboBox;
        private ToolStrip matrixToolStrip;
        private ToolStripButton printButton;
        private System.ComponentModel.IContainer components;
        private ToolStripComboBox valueComboBox;
        private FlowLayoutPanel iconFlowPanel;
        private Label columnLabel;

        /// <summary>
        /// Evaluated once when the field is initialised; ApplyDpiScaling uses it to skip loading
        /// entity image lists inside the designer.
        /// </summary>
        private bool isDesignTime = System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime;
        private ClvItem rightClickedItem = null;
        private Point contextMenuLocation = new Point();
        /// <summary>
        /// The category chosen in the value combo box, used as the current brush; null means the
        /// OFF entry at index 0 is selected.
        /// </summary>
        private SoobCategory brushCategory = null;
        private Dictionary<Entity, ClvItem> entityItems = null;
        private ClvItem hoverItem = null;
        private ClvItem dragItem = null;
        private ClvItem dropTargetItem = null;
        private ClvItem anchorItem = null;
        private ContextMenuStrip categoryMenu = null;
        private CellState activeFilter = null;
        private ArrayList pendingEntities = new ArrayList();
        private int matrixDepth = 0;
        private bool categoryPanelVisible = false;
        private bool isColumnLabelVisible = false;
        private bool layoutDirty = false;
        /// <summary>
        /// True from TransactionBegun until TransactionEnded, so work requested during a user
        /// transaction can be postponed through the two deferred flags below.
        /// </summary>
        private bool isSuspended = false;
        /// <summary>
        /// Both deferred flags are consumed in OnTransactionEnded; a pending value refresh also
        /// clears this flag, so the category rebuild is skipped in that case.
        /// </summary>
        private bool deferredCategoryRefresh = false;
        private bool deferredValueRefresh = false;
        private bool buttonsLocked = false;
        private EntitySelectionContext selectionContext = null;
        private bool suppressSelection = false;
        private bool autoSelect = true;
        private SoobMatrix matrix = null;
        private EntityList<Threat> threats = new EntityList<Threat>();
        private EntityList<Consequence> consequences = new EntityList<Consequence>();
        private EntityList<Hazard> involvedHazards = new EntityList<Hazard>();
        private EntityList<Hazard> hazards = new EntityList<Hazard>();
        private List<Operation> fillableOperations = new List<Operation>();
        private Dictionary<Operation, int> operationIndices = new Dictionary<Operation, int>();
        private List<Operation> allowedOperations = new List<Operation>();
        private List<Operation> operations = new List<Operation>();
        private List<OperationalRiskFactor> operationalRiskFactors = new List<OperationalRiskFactor>();
        private List<OperationalRiskFactor> riskFactors = new List<OperationalRiskFactor>();
        private ClvSubItem contextItem = null;
        private bool contextMenuShown = false;
        private int dragStartRow = 0;
        private int dragStartColumn = 0;

        private List<ClvItem> addedItems = new List<ClvItem>();
        private List<ClvItem> removedItems = new List<ClvItem>();

        #region Constructors and Init

        /// <summary>
        /// The order matters: InitializeComponent creates the tool strips and buttons,
        /// RegisterToolStrips and BuildTreeContextMenu then use them, and the context menu copies
        /// goToDefinitionButton's image.
        /// </summary>
        private BowTieTreeControl()
        {
            InitializeComponent();
            InitializeLayout();
            Config.BeforeSerialize += OnConfigBeforeSerialize;
            Config.RestoreDefaultLayout += OnRestoreDefaultLayout;
            InitializeEntityTree();

            // No DPI change has happened yet, so the current device DPI is passed as both the old
            // and the new value.
            ApplyDpiScaling(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

        /// <summary>
        /// Lets the base class rescale first, then re-renders this control's icons for the new DPI.
        /// </summary>
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            ApplyDpiScaling(deviceDpiOld, deviceDpiNew);
        }

        private void ApplyDpiScaling(int deviceDpiOld, int deviceDpiNew)
        {
            // increase toolbar button icons etc.
            DpiTools.RenderToolStripIcons(iconFlowPanel);

            // Image lists come from Icons.Inst, which is skipped in the designer; the same list is
            // used for both selected and unselected items so icons do not change on selection.
            if (!isDesignTime)
            {
                // increase icons in the list
                columnListView.SelectedImageList = Icons.Inst.GetEntityTreeSmallImageList(this);
                columnListView.SmallImageList = Icons.Inst.GetEntityTreeSmallImageList(this);
            }

            // Update smaller hardcoded pixel images
            iconBox.UpdateOptionalImageFromSvg(17);
        }

        /// <summary>
        /// Creates the control on first read and returns that same object on every later read.
        /// </summary>
        public static BowTieTreeControl Instance
        {
            get
            {
                if (singleton == null)
                {
                    singleton = new BowTieTreeControl();
                }

                return singleton;
            }
        }

        private void OnConfigBeforeSerialize(object sender, EventArgs e)
        {
        }

        private void InitializeLayout()
        {
            RegisterToolStrips();
        }

        /// <summary>
        /// Each of the four tool strips is registered under this control's Name, so all of them are
        /// locked or unlocked as one group.
        /// </summary>
        private void RegisterToolStrips()
        {
            // Register for locking
            toolStrips = new ToolStrip[] { topToolStrip, categoryToolStrip, matrixToolStrip, mainToolStrip };
            foreach (ToolStrip ts in toolStrips)
                ToolStripRegistry.Instance.RegisterToolStrip(this.Name, ts);
        }

        private void OnRestoreDefaultLayout(object sender, EventArgs e)
        {
        }

        #endregion // Constructors and Init

        #region Context menu

        /// <summary>
        /// Rebuilds the list's context menu from scratch and clears any remembered right-clicked
        /// item; the relationship-model item gets no Click handler, only a dropdown that is filled
        /// each time the menu opens.
        /// </summary>
        private void BuildTreeContextMenu()
        {
            rightClickedItem = null;
            listContextMenu = new ContextMenuStrip();
            this.listContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.OnTreeContextMenuOpening);
            goToDefinitionItem = new ToolStripMenuItem(LocalizedStrings.SoobMatrixValuesEditor_GoToDefinition);
            goToDefinitionItem.Image = goToDefinitionButton.Image;
            listContextMenu.Items.Add(goToDefinitionItem);
            goToDefinitionItem.Click += new System.EventHandler(this.OnGoToDefinitionClicked);

            relationshipModelItem = new ToolStripMenuItem(LocalizedStrings.SoobMatrixValuesEditor_DrawRelationshipModel);
            listContextMenu.Items.Add(relationshipModelItem);
        }

        /// <summary>
        /// Every item is hidden and disabled first, so only the items that fit the right-clicked
        /// item become visible; with no right-clicked item the menu opens with nothing shown.
        /// </summary>
        private void OnTreeContextMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Hide and disable all list menu items
            foreach (ToolStripItem item in listContextMenu.Items)
            {
                item.Enabled = false;
                item.Visible = false;
            }
            // Make the eligible menu items visible
            if (rightClickedItem != null)
            {
                // IsSubclassOf returns false when the types are equal, so a Tag whose runtime type
                // is exactly Entity does not qualify; only derived entity types do.
                if (rightClickedItem.Tag != null && rightClickedItem.Tag.GetType().IsSubclassOf(typeof(Entity)))
                {
                    goToDefinitionItem.Visible = true;
                    goToDefinitionItem.Enabled = true;

                    // The relationship item appears only when the plugin flag is set and at least
                    // one drawable item is returned; its dropdown is cleared and refilled on each
                    // opening so stale entries never remain.
                    if (FeatureFlags.Options.IsDrawRelationshipModelPluginAvailable)
                    {
                        Entity theEntity = (Entity)rightClickedItem.Tag;
                        List<ToolStripMenuItem> items = DiagramHost.ReportMethods.ListItemsAvailableForDrawingRelationshipModel(theEntity, true);
                        if (items.Count > 0)
                        {
                            relationshipModelItem.DropDownItems.Clear();
                            relationshipModelItem.DropDownItems.AddRange(items.ToArray());
                            relationshipModelItem.Visible = true;
                            relationshipModelItem.Enabled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing without a loaded matrix, and repeats the Entity-subclass check because the
        /// click handler does not depend on the menu's visibility state.
        /// </summary>
        private void OnGoToDefinitionClicked(object sender, EventArgs e)
        {
            if (matrix == null)
            {
                return;
            }
            if (rightClickedItem != null && rightClickedItem.Tag != null && rightClickedItem.Tag.GetType().IsSubclassOf(typeof(Entity)))
            {
                Entity item = (Entity)rightClickedItem.Tag;
                RaiseGoToDefinition(item);
            }
        }

        #endregion // Context menu

        #region category dropdown

        /// <summary>
        /// Rebuilds the list as OFF at index 0 followed by each category's text, so combo index
        /// equals category index plus one; for example, combo index 3 maps to category 2. The
        /// previous choice is kept by object identity and looked up again after the rebuild.
        /// </summary>
        private void RefreshValueComboBox()
        {
            // When buttons are locked the combo box is hidden and disabled, but it is still
            // repopulated below.
            valueComboBox.ComboBox.Enabled = !ButtonsLocked;
            valueComboBox.ComboBox.Visible = !ButtonsLocked;
            valueComboBox.DropDownStyle = ComboBoxStyle.DropDown;

            // Without a matrix there are no categories, so the list is emptied and the method
            // stops before touching any events.
            if (matrix == null)
            {
                valueComboBox.ComboBox.Items.Clear();
                valueComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                return;
            }
            // Removes the selection handler while items are cleared and re-added, so the index
            // changes made during the rebuild do not overwrite brushCategory.
            UnsubscribeValueComboEvents();
            SoobCategory oCurrentSelectedItem = null;
            // Index 0 is OFF and -1 is no selection, so only positive indices name a category; the
            // bounds check covers a category list that has shrunk since the last rebuild.
            if (valueComboBox.ComboBox.SelectedIndex > 0)
            {
                int i = valueComboBox.ComboBox.SelectedIndex - 1;
                IBowTieList soobCategories = matrix.OwningBowTieCaseFile.SoobCategories.SoobCategories;
                if (i >= 0 && i < soobCategories.Count)
                {
                    oCurrentSelectedItem = matrix.OwningBowTieCaseFile.SoobCategories.SoobCategories[i];
                }
            }
            valueComboBox.Items.Clear();
            valueComboBox.Items.Add(LocalizedStrings.SoobMatrixValuesEditor_OFF);

            foreach (SoobCategory soobCategory in matrix.OwningBowTieCaseFile.SoobCategories.SoobCategories)
            {
                valueComboBox.Items.Add(soobCategory.Text);
            }
            int oNewIndex = -1;
            if (oCurrentSelectedItem != null)
                oNewIndex = matrix.OwningBowTieCaseFile.SoobCategories.SoobCategories.IndexOf(oCurrentSelectedItem);
            // If the remembered category still exists, for example at list position 1, the combo
            // selects index 2 and takes that category's colours; otherwise it falls back to OFF
            // with default colours and clears the brush.
            if (oNewIndex >= 0)
            {
                valueComboBox.ComboBox.SelectedIndex = oNewIndex + 1;
                valueComboBox.ComboBox.BackColor = oCurrentSelectedItem.Color;
                valueComboBox.ComboBox.ForeColor = oCurrentSelectedItem.TextColor;
            }
            else
            {
                valueComboBox.ComboBox.SelectedIndex = 0;
                valueComboBox.ComboBox.BackColor = SystemColors.Window;
                valueComboBox.ComboBox.ForeColor = SystemColors.ControlText;
                brushCategory = null;
            }

            valueComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            SubscribeValueComboEvents();
        }

        private void SubscribeValueComboEvents()
        {
            valueComboBox.ComboBox.SelectedIndexChanged += new EventHandler(OnValueComboSelectionChanged);
            valueComboBox.ComboBox.DropDown += new EventHandler(OnValueComboDropDown);
        }

        /// <summary>
        /// While the dropdown is open the box uses the default window colours; the category colours
        /// are applied again when a selection is made.
        /// </summary>
        private void OnValueComboDropDown(object sender, EventArgs e)
        {
            valueComboBox.ComboBox.BackColor = SystemColors.Window;
            valueComboBox.ComboBox.ForeColor = SystemColors.ControlText;
        }

        private void UnsubscribeValueComboEvents()
        {
            valueComboBox.ComboBox.SelectedIndexChanged -= new EventHandler(OnValueComboSelectionChanged);
        }

        /// <summary>
        /// Maps the combo index back to a category: 0 or -1 clears the brush and restores default
        /// colours, and any higher index n selects category n - 1 and shows its colours.
        /// </summary>
        private void OnValueComboSelectionChanged(object sender, EventArgs e)
        {
            if (matrix == null)
                return;
            int currentIndex = valueComboBox.ComboBox.SelectedIndex;
            if (currentIndex <= 0)
            {
                brushCategory = null;
                valueComboBox.ComboBox.BackColor = SystemColors.Window;
                valueComboBox.ComboBox.ForeColor = SystemColors.ControlText;
                return;
            }
            brushCategory = matrix.OwningBowTieCaseFile.SoobCategories.SoobCategories[currentIndex - 1];
            valueComboBox.ComboBox.BackColor = brushCategory.Color;
            valueComboBox.ComboBox.ForeColor = brushCategory.TextColor;
        }

        #endregion // category dropdown

        /// <summary>
        /// Read-only from outside.
        /// </summary>
        public int MatrixDepth
        {
            get { return matrixDepth; }
        }

        /// <summary>
        /// Keeps the field and the panel's visibility in step, brings the list view to the front of
        /// the z-order after the panel changes, and refreshes the labels.
        /// </summary>
        public bool CategoryPanelVisible
        {
            get { return categoryPanelVisible; }
            set
            {
                categoryPanelVisible = value;
                categoryPanel.Visible = value;
                columnListView.BringToFront();
                RefreshLabels();
            }
        }

        /// <summary>
        /// Backed by isColumnLabelVisible, although the setter toggles valuesPanel.
        /// </summary>
        public bool ValuesPanelVisible
        {
            get { return isColumnLabelVisible; }
            set
            {
                isColumnLabelVisible = value;
                valuesPanel.Visible = value;
                columnListView.BringToFront();
                RefreshLabels();
            }
        }

        /// <summary>
        /// Each assignment refreshes the labels, even when the value does not change.
        /// </summary>
        public bool LayoutDirty
        {
            get { return layoutDirty; }
            set
            {
                layoutDirty = value;
                RefreshLabels();
            }
        }

        /// <summary>
        /// Assigning the two panel properties their own current values runs their setters, so the
        /// panels start in step with the false defaults. Setting ButtonsLocked to false likewise
        /// enables the buttons.
        /// </summary>
        private void InitializeEntityTree()
        {
            BuildTreeContextMenu();
            categoryMenu = new ContextMenuStrip();
            // The category menu's Opening event is wired to HandleListMouseMove.
            this.categoryMenu.Opening += new System.ComponentModel.CancelEventHandler(this.HandleListMouseMove);
            CategoryPanelVisible = categoryPanelVisible;
            ValuesPanelVisible = isColumnLabelVisible;
            SubscribeFilterEvents();
            columnListView.HeaderTextAngle = 90;
            ButtonsLocked = false;

            // let's watch for user transactions
            CommandManager.Inst.TransactionBegun += new EventHandler(OnTransactionBegun);
            CommandManager.Inst.TransactionEnded += new EventHandler(OnTransactionEnded);
        }

        private void OnTransactionBegun(object sender, EventArgs e)
        {
            isSuspended = true;
        }

        /// <summary>
        /// A pending value refresh wins: it clears both flags and calls CommitMatrix, so
        /// RebuildTree2 runs only when a category refresh alone was pending.
        /// </summary>
        private void OnTransactionEnded(object sender, EventArgs e)
        {
            isSuspended = false;
            if (deferredValueRefresh)
            {
                deferredCategoryRefresh = false;
                deferredValueRefresh = false;
                CommitMatrix();
            }
            if (deferredCategoryRefresh)
            {
                deferredCategoryRefresh = false;
                RebuildTree2();
            }
        }

        /// <summary>
        /// Locking disables only the new and collapse buttons; RefreshValueComboBox reads this flag
        /// separately to hide the combo box.
        /// </summary>
        private bool ButtonsLocked
        {
            get { return buttonsLocked; }
            set
            {
                buttonsLocked = value;
                newButton.Enabled = !buttonsLocked;
                collapseButton.Enabled = !buttonsLocked;
            }
        }

        #region Selection

        /// <summary>
        /// Uses an exact type comparison, so a Tag of a type derived from SubItemCell is ignored;
        /// with no editing sub item or no matching Tag, null is passed to OnEntitySelected.
        /// </summary>
        public void OnSelectionChanged()
        {
            SoobValue oSelectedValue = null;
            if (editingSubItem != null)
            {
                if (editingSubItem.Tag != null)
                {
                    if (editingSubItem.Tag.GetType() == typeof(SubItemCell))
                    {
                        SubItemCell cell = (SubItemCell)editingSubItem.Tag;
                        oSelectedValue = cell.SelectedValue;
                    }
                }
            }
            OnEntitySelected(oSelectedValue);
        }

        #endregion // Selection

        #region events

        /// <summary>
        /// Each accessor reads the delegate, builds the combined or reduced delegate, and stores it
        /// with CompareExchange, retrying until no other thread has changed the field in between,
        /// so concurrent subscriptions are not lost.
        /// </summary>
        public event EventHandler SelectionChanged
        {
            add { EventHandler handler2; EventHandler handler = this.selectionChangedHandler; do { handler2 = handler; EventHandler handler3 = (EventHandler)Delegate.Combine(handler2, value); handler = Interlocked.CompareExchange<EventHandler>(ref this.selectionChangedHandler, handler3, handler2); } while (handler != handler2); }
            remove { EventHandler handler2; EventHandler handler = this.selectionChangedHandler; do { handler2 = handler; EventHandler handler3 = (EventHandler)Delegate.Remove(handler2, value); handler = Interlocked.CompareExchange<EventHandler>(ref this.selectionChangedHandler, handler3, handler2); } while (handler != handler2); }
        }

        /// <summary>
        /// When no context is stored, a new empty EntitySelectionContext is returned on each call
        /// and is not cached, so changes to it are not kept.
        /// </summary>
        public EntitySelectionContext GetCurrentSelectionContext()
        {
            if (selectionContext == null)
                return new EntitySelectionContext();
            return selectionContext;
        }

        #endregion // events
    }
}
