/*
 * Provides a dockable pad that lists items in a four-column list view with a toolbar of edit,
 * placement and auto-fix buttons, all tied to one BowTieCaseFile at a time. Assigning CaseFile
 * moves the description-change subscription from the old case file to the new one and rebuilds the
 * listed node types. A later description change repeats that teardown and rebuild on the same
 * file. The read-only flag and the pending-fix list feed UpdateToolStripState, which decides which
 * buttons are usable. Static helpers check whether entities or types may be clipped and copy
 * editable properties and user data between two entities of the same type.
 */
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;
using Tordaza.Windows.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Drawing;


namespace ActionEnumeration
{
    public sealed partial class UnplacedItemsPad : UserControl, IBowTieDockableControl
    {
        #region Private fields

        /// <summary>
        /// Evaluated once when the instance is created, so it reflects whether the control was
        /// built by a designer host rather than at run time.
        /// </summary>
        private bool isDesignTime = LicenseManager.UsageMode == LicenseUsageMode.Designtime;
        /// <summary>
        /// Keyed by each entity type's FullName and filled by LoadEntityTypeMap, where
        /// Dictionary.Add throws if two types share a full name.
        /// </summary>
        private readonly Dictionary<string, Type> entityTypesByName = new Dictionary<string, Type>();
        private BowTieCaseFile caseFile = null;
        /// <summary>
        /// Works with pendingOpenRefresh: when IsOpen turns true while a refresh is pending, the
        /// pad rebuilds its node types once and clears the pending flag.
        /// </summary>
        private bool isOpen = true;
        private bool pendingOpenRefresh = false;
        private ItemDragEventHandler itemDrag;
        private ListChangedEventHandler itemFilter;
        private bool autoFixResolvingErrors = true;
        private bool autoFixMissingLinks = false;
        private bool readOnlyFlag = false;

        /// <summary>
        /// All four images start null, because fields default to null and only errorImage is
        /// assigned explicitly.
        /// </summary>
        private Image checkedImage, uncheckedImage, warningImage, errorImage = null;
        /// <summary>
        /// The apply-fix button is enabled only when this list is non-null, has at least one entry
        /// and a case file is set.
        /// </summary>
        private List<string> pendingFixes = null;
        private const int OptionOne = 1;
        private const int OptionTwo = 2;
        private const int OptionThree = 3;
        private const int OptionFour = 4;
        private readonly List<ClvItem> groupItems = new List<ClvItem>();
        private ClvColumnHeader typeColumn;
        private ClvColumnHeader nameColumn;
        private ClvColumnHeader descriptionColumn;
        private ClvColumnHeader codeColumn;
        readonly TextBox inputTextBox = new TextBox();
        private List<ToolStripMenuItem> menuItemList = new List<ToolStripMenuItem>();
        private List<Type> allowedTypes = new List<Type>();
        private List<Type> allowedEntityTypes = new List<Type>();
        static int openCount = 0;
        static int saveCount = 0;
        private System.ComponentModel.IContainer components = null;

        private ClvListView itemList;
        private ToolStrip mainToolStrip;
        private ContextMenuStrip itemContextMenu;
        private ToolStripButton addButton;
        private ToolStripMenuItem clearMenuItem;
        private ToolStripSeparator firstSeparator;
        private ToolStripButton deleteButton;
        private ToolStripButton editButton;
        private ToolStripButton printButton;
        private ToolStripButton exportButton;
        private ToolStripComboBox zoomComboBox;
        private ToolStripButton undoButton;
        private ToolStripSeparator secondSeparator;
        private ToolStripSeparator thirdSeparator;
        private ToolStripSeparator fourthSeparator;
        private ToolStripSeparator fifthSeparator;
        private ToolStripButton copyButton;
        private ToolStripSeparator sixthSeparator;
        private ToolStripButton applyFixButton;
        private ToolStripButton autoPlaceButton;
        private ToolStripSeparator seventhSeparator;
        private ToolStripSeparator eighthSeparator;
        private ToolStripSeparator ninthSeparator;
        private ToolStripButton pasteButton;
        private ToolStripButton templateButton;
        private ToolStripButton autoFixResolveButton;
        private PadSearchBox searchBox;
        private ToolStripButton helpButton;
        private ToolStripButton autoFixLinksButton;
        private ToolStripMenuItem fixMenuItem;
        private ToolStripMenuItem viewMenuItem;
        private ToolStripButton ignoreButton;
        private ToolStripMenuItem toolsMenuItem;
        #endregion

        #region Constructor
        /// <summary>
        /// The order matters: InitializeComponent creates the tool strips and list view before
        /// icons are rendered, columns are created before their titles are set, and the property
        /// setters below touch buttons that must already exist.
        /// </summary>
        public UnplacedItemsPad()
        {
            InitializeComponent();
            // The same DPI is passed as both old and new because no rescale has happened yet.
            RefreshDpiIcons(this.GetDeviceDpi(), this.GetDeviceDpi());
            CreateColumns();
            this.ApplyColumnTitles();
            this.LoadEntityTypeMap();
            Templates = new List<string>();
            AllowDuplicates = true;
            // caseFile is still null here, so the tooltip term is taken from
            // Config.Inst.EmptyCaseFile.
            AutoFixMissingLinks = true;
            // readOnlyFlag already starts false, so this setter sees no change and does not call
            // UpdateToolStripState.
            IsReadOnly = false;
            this.SubscribeItemEvents();
            this.ApplyTheme();
        }
        #endregion

        /// <summary>
        /// Reconstructs the visual appearance of this control.
        /// </summary>
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            // The base rescale runs first, and the icons are then re-rendered for the new DPI.
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            this.RefreshDpiIcons(deviceDpiOld, deviceDpiNew);
        }

        /// <summary>
        /// Initializes DPI related state (to refresh the visual appearance of this control).
        /// </summary>
        /// <param name="deviceDpiOld">The old DPI setting.</param>
        /// <param name="deviceDpiNew">The new DPI setting.</param>
        private void RefreshDpiIcons(int deviceDpiOld, int deviceDpiNew)
        {
            DpiTools.RenderToolStripIcons(mainToolStrip);
            DpiTools.RenderContextMenuStripIcons(itemContextMenu, this, deviceDpiOld, deviceDpiNew);
            this.refreshImagesOpt();
        }

        private void CreateColumns()
        {
            // Widths are given in 96-DPI units and passed through From96Dpi. The type column fills
            // leftover width but never shrinks below its scaled minimum of 100.
            typeColumn = new ClvColumnHeader() { Width = this.From96Dpi(100), MinimumWidth = this.From96Dpi(100), WidthBehavior = ColumnWidthBehavior.Fill };
            nameColumn = new ClvColumnHeader() { Width = this.From96Dpi(200) };
            descriptionColumn = new ClvColumnHeader() { Width = this.From96Dpi(275) };
            codeColumn = new ClvColumnHeader() { Width = this.From96Dpi(65) };

            // The array order sets the display order: type, name, description, code.
            itemList.Columns.AddRange(new ClvColumnHeader[] { typeColumn,  nameColumn, descriptionColumn, codeColumn, });
        }

        private void ApplyColumnTitles()
        {
            this.typeColumn.Text = Resources2.UnplacedItemsPadControl_Type;
            this.codeColumn.Text = Resources2.UnplacedItemsPadControl_Code;
            this.descriptionColumn.Text = Resources2.UnplacedItemsPadControl_Description;
            this.nameColumn.Text = Resources2.UnplacedItemsPadControl_Name;
        }

        private void LoadEntityTypeMap()
        {
            // Cleared first so that reloading cannot hit duplicate-key failures from an earlier
            // fill.
            this.entityTypesByName.Clear();
            foreach (Type t in Entity.AllEntityTypes)
            {
                this.entityTypesByName.Add(t.FullName, t);
            }
        }

        /// <summary>
        /// Gets this single instance of the <see cref="UnplacedItemsPad"/> class.
        /// </summary>
        public static UnplacedItemsPad Instance
        {
            get
            {
                // The pad is created on the first access and the same instance is returned on
                // every later access.
                if (instance == null)
                {
                    instance = new UnplacedItemsPad();
                }
                return instance;
            }
        }
        static private UnplacedItemsPad instance = null;
        static private readonly List<TypeDisplayInfo> sharedEntries = new List<TypeDisplayInfo>();

        /// <summary>
        /// Processes Command keys - it first lets the main menu
        /// process the keystroke.
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // The main menu gets the keystroke first. If it handles the key, true is returned and
            // the base processing is skipped.
            if (Config.Inst.ProcessCmdKeyForMainMenu(this, ref msg, keyData)) return true;
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #region IBowtieDockableControl Implementation
        /// <summary>
        /// Gets or sets the current case file that is displayed in the control
        /// </summary>
        public BowTieCaseFile CaseFile
        {
            get => caseFile;
            set
            {
                // Work is done only when the case file really changes. The old file is detached
                // before the field is replaced, so its handlers are removed from the object they
                // were added to.
                if (value != caseFile)
                {
                    if (caseFile != null)
                    {
                        removeHandleChangesToTermsOrPropertyDescriptions();
                        UnsubscribeCaseFileEvents();
                    }
                    caseFile = value;
                    if (caseFile != null)
                    {
                      // The description handling is set up before the event is subscribed and the
                      // node types are rebuilt, so the rebuild sees current descriptions.
                      initializeTermsOrPropertyDecriptions();
                      SubscribeCaseFileEvents();
                      replaceAllNodeTypes();
                    }
                }
                // Runs even when the same case file is assigned again. A null case file disables
                // both the toolbar and the list.
                mainToolStrip.Enabled = caseFile != null;
                itemList.Enabled = caseFile != null;
            }
        }

        private void SubscribeCaseFileEvents()
        {
            caseFile.TypeOrPropertyDescriptionChanged += OnCaseFileDescriptionChanged;
        }
 
        private void UnsubscribeCaseFileEvents()
        {
            caseFile.TypeOrPropertyDescriptionChanged -= OnCaseFileDescriptionChanged;
        }

        private void OnCaseFileDescriptionChanged(object sender, EventArgs e)
        {
            // Repeats the teardown and setup steps of the CaseFile setter on the same case file,
            // so the descriptions and the list are rebuilt from scratch.
            removeHandleChangesToTermsOrPropertyDescriptions();
            initializeTermsOrPropertyDecriptions();
            replaceAllNodeTypes();
        }

        private bool IsReadOnly
        {
            get => readOnlyFlag;
            set
            {
                // The tool strip is refreshed only on an actual change, so setting the same value
                // again does nothing.
                if (value != readOnlyFlag)
                {
                    readOnlyFlag = value;
                    UpdateToolStripState();
                }
            }
        }

        /// <summary>
        /// fires when the selection changed
        /// </summary>
        public void OnSelectionChanged()
        {
            // With no subscribers the event is null and nothing is raised.
            if (SelectionChanged != null) SelectionChanged(this, new EventArgs());
        }

        /// <summary>
        /// Event fired when there's a change to the selection.
        /// </summary>
        public event System.EventHandler SelectionChanged;

        /// <summary>
        /// Gets or sets the isOpen flag for this <see cref="UnplacedItemsPad"/> control.
        /// </summary>
        public bool IsOpen
        {
            get => isOpen;
            set
            {
                if (isOpen != value)
                {
                    isOpen = value;
                    if (isOpen && pendingOpenRefresh)
                    {
                        pendingOpenRefresh = false;
                        replaceAllNodeTypes();
                    }
                }
            }
        }
        #endregion

        /// <summary>Gets or sets the value indicating whether the pad
        ///          should show resolve errors that arise after dropping/importing entities
        ///          to the user.
        /// </summary>
        public bool ShowResolveErrorsAfterExternalDropout { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="UnplacedItemsPad"/> should fix lookup resolving errors.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [autoFix lookup resolving errors]; otherwise, <c>false</c>.
        /// </value>
        public bool AllowDuplicates
        {
            // Backs the auto-fix-resolve button. The getter and setter use autoFixResolvingErrors,
            // and the setter has no change check, so it always refreshes the button's check state
            // and tooltip.
            get => autoFixResolvingErrors;
            set
            {
                autoFixResolvingErrors = value;

                this.autoFixResolveButton.Checked = autoFixResolvingErrors;

                var txt = Resources2.UnplacedItemsPadControl_AutoFixLookupResolvingErrors;
                if (this.autoFixResolveButton.Checked)
                    this.autoFixResolveButton.ToolTipText = txt + " " + EditInstructions.cReturn + Resources2.UnplacedItemsPadControl_SwitchedOn;
                else
                    this.autoFixResolveButton.ToolTipText = txt + " " + EditInstructions.cReturn + Resources2.UnplacedItemsPadControl_SwitchedOff;
            }
        }

        /// <summary>
        /// Shall we fix missing links?
        /// </summary>
        public bool AutoFixMissingLinks
        {
            get => autoFixMissingLinks;
            set
            {
                autoFixMissingLinks = value;

                autoFixLinksButton.Checked = autoFixMissingLinks;

                // The text is passed through ToTerm of the current case file, or of
                // Config.Inst.EmptyCaseFile when no case file is set.
                var txt = (caseFile ?? Config.Inst.EmptyCaseFile).ToTerm(Resources2.UnplacedItemsPadControl_AutoFixMissingLinksSuchAsActivityMDocumentLinkM);
                if (this.autoFixLinksButton.Checked)
                    this.autoFixLinksButton.ToolTipText = txt + " " + EditInstructions.cReturn + Resources2.UnplacedItemsPadControl_SwitchedOn;
                else
                    this.autoFixLinksButton.ToolTipText = txt + " " + EditInstructions.cReturn + Resources2.UnplacedItemsPadControl_SwitchedOff;
            }
        }

        private void ToggleAutoFixLookupResolvingErrors(object sender, EventArgs e)
        {
            // Flips the stored flag through the property, so the button check state and tooltip
            // follow.
            AllowDuplicates = !AllowDuplicates;
        }

        private void ToggleAutoFixMissingLinks(object sender, EventArgs e)
        {
            AutoFixMissingLinks = !AutoFixMissingLinks;
        }

        private void UpdateToolStripState()
        {
            // A non-empty fix list is not enough on its own: without a case file the apply-fix
            // button stays disabled.
            if (pendingFixes != null && pendingFixes.Count > 0) applyFixButton.Enabled = caseFile != null; else applyFixButton.Enabled = false;
            // Auto-place, and ignore with it, needs a writable pad and at least one listed item.
            // For example, an empty list disables both even when the pad is writable.
            autoPlaceButton.Enabled = !IsReadOnly && itemList.Items.Count > 0;
            ignoreButton.Enabled = autoPlaceButton.Enabled;
            deleteButton.Enabled = itemList.SelectedItems.Count > 0 && !IsReadOnly;
            // Templates are offered when a writable pad has any template names or a file exists at
            // CaseFilePath. File.Exists returns false for a null or empty path.
            templateButton.Enabled = !IsReadOnly && (Templates.Count > 0 || File.Exists(CaseFilePath));
            editButton.Enabled = !IsReadOnly;
            pasteButton.Enabled = !IsReadOnly;
            addButton.Enabled = !IsReadOnly;
            if (IsReadOnly)
            {
                // Read-only mode unchecks and disables both auto-fix buttons without changing the
                // stored flags. Leaving read-only re-enables them here, but their check state is
                // not restored in this method.
                autoFixResolveButton.Checked = false;
                autoFixResolveButton.Enabled = false;
                autoFixLinksButton.Enabled = false;
                autoFixLinksButton.Checked = false;
            }
            else
            {
                autoFixLinksButton.Enabled = true;
                autoFixResolveButton.Enabled = true;
            }
            helpButton.Enabled = !IsReadOnly;
        }

        private static bool CanClip(Type valueType, BowTieCaseFile owner)
        {
            // The static overloads take an explicit owner. The public ones below pass the current
            // CaseFile, which may be null.
            return ClipEntity.IsAllowedClipEntityType(valueType, owner);
        }

        private static bool CanClip(Entity entity, BowTieCaseFile owner)
        {
            return ClipEntity.IsAllowedClipEntityType(entity, owner);
        }

        public bool CanClip(Entity entity)
        {
            return CanClip(entity, CaseFile);
        }

        public bool CanClip(Type valueType)
        {
            return CanClip(valueType, CaseFile);
        }

        private static bool IsLinkTargetType(Type valueType)
        {
            // A null type is never a link target. Otherwise the type qualifies if the case file
            // reports it has a null value or is linkable.
            if (valueType == null)
                return false;
            if (BowTieCaseFile.HasNullValue(valueType))
                return true;
            if (BowTieCaseFile.IsLinkable(valueType))
                return true;
            return false;
        }

        /// <summary>
        /// Copies the user data of the "source" entity into the "target" entity.
        /// User data keys that the target's case file lacks are added to it.
        /// </summary>
        /// <param name="source">Source entity</param>
        /// <param name="target">Target entity</param>
        static private void CopyUserData(Entity source, Entity target)
        {
            // Both entities must be non-null and of exactly the same runtime type. A subclass does
            // not match its base type.
            if (source == null)
                throw new ArgumentException("CppFile: entityCopy: Source entity MAY NOT BE NULL!");
            if (target == null)
                throw new ArgumentException("CppFile: entityCopy: Target entity MAY NOT BE NULL!");
            var type = source.GetType();
            if (target.GetType() != type)
                throw new ArgumentException("CppFile: entityCopy: Target entity and source entity"
                                            + " HAVE A DIFFERENT TYPES!");

            // Keys are registered on the target's case file, which need not be the source's.
            var owner = target.OwningBowTieCaseFile;

            var sourceType = source.GetType();
            foreach (string key in source.UserData.UsedKeys)
            {
                // The key list is fetched again for each key, so a key added in one pass is seen
                // in the next. A missing key is added with empty defaults before its value is
                // copied.
                var keys = owner.GetUserDataKeys(sourceType);
                if (Array.IndexOf(keys, key) < 0)
                    owner.AddUserDataKey(sourceType, key, "", false, "");
                target.UserData[key] = source.UserData[key];
            }
        }


        static private void CopyEntityProperties(Entity source, Entity target)
        {
            if (source == null)
                throw new ArgumentException("UnplacedItemsPadControl: entityCopyOverride: Source entity MAY NOT BE NULL!");
            if (target == null)
                throw new ArgumentException("UnplacedItemsPadControl: entityCopyOverride: Target entity MAY NOT BE NULL!");
            var type = source.GetType();
            if (target.GetType() != type)
                throw new ArgumentException("UnplacedItemsPadControl: entityCopyOverride: Target entity and source entity HAVE A DIFFERENT TYPES!");

            // Keyed by property name, so Add throws if the source reports the same editable
            // property twice.
            var dataSource = new Dictionary<string, EntityPropertyInfo>();
            foreach (var epi in source.GetEditableEntityPropertyInfos())
            {
                dataSource.Add(epi.PropertyName, epi);
                // An entity-valued property is copied only when the referenced entity is part of
                // the case file tree, and it is set without undo. Entities outside the tree are
                // skipped. A null value is not an Entity, so it goes through SetProperty.
                if (epi.PropertyValue is Entity)
                {
                    if (((Entity)epi.PropertyValue).IsPartOfCaseFileTree)
                        target.SetPropertyWithoutUndo(epi.PropertyName, epi.PropertyValue);
                }
                else
                {
                    target.SetProperty(epi.PropertyName, epi.PropertyValue);
                }
            }

            // User data is copied last, after all editable properties have been set.
            CopyUserData(source, target);
        }

        static private Type GetEntityType(string iTreeNodeName, BowTieCaseFile owningBowTieCaseFile)
        {
            // The type is resolved from a description string in the context of the given case
            // file.
            return ClipEntity.GetEntityTypeFromDescr(iTreeNodeName, owningBowTieCaseFile);
        }

    }
}
