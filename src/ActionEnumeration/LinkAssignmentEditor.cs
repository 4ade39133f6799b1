/*
 * A Windows Forms user control that edits which entities of a chosen type a set of same-typed link
 * targets are linked to, within one case file. LoadEntities reads the targets' current back links
 * into LinkGroup records, one per linked entity, keeps them as an initial snapshot and edits a
 * separate copy. Buttons, double-clicks, drag and drop and the context menu change only that copy,
 * and both lists are redrawn from it. HasPendingChanges compares the copy with the snapshot, and
 * ApplyChanges writes the difference into the entities' link collections inside one
 * command-manager transaction. LoadEntities must run before the other public members, since nearly
 * all of them rely on fields it sets.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// Lets the user link entities of one type (the link targets) to entities of another type on the case file.
    /// The left list shows the available entities, the right list the entities the targets are linked to.
    /// </summary>
    public sealed class LinkAssignmentEditor : UserControl
    {
        #region Fields

        /// <summary>
        /// The editable link groups, one per linked entity. Every add or remove action changes this
        /// list, and both list views are rebuilt from it.
        /// </summary>
        private List<LinkGroup> m_linkLists;
        /// <summary>
        /// The link groups as read at load time. HasPendingChanges compares m_linkLists against
        /// them, and ApplyChanges uses them to find entities whose group was removed.
        /// </summary>
        private LinkGroup[] m_aItemInitialLookup;

        private Label __lblFilterAssigned;
        private Panel __pnlAssignedFilter;
        private Panel __pnlAssigned;
        private Panel __pnlAvailableFilter;
        private Tordaza.Windows.Forms.Splitter __splitter;
        private Label __lblAssigned;
        private TextBox __txtFilterAssigned;
        private Button __btnRemove;
        private Panel __pnlAvailable;
        private Label __lblAvailable;
        private Button __btnAdd;
        private ClvListView __lvwAvailable;
        private Label __lblFilterAvailable;
        private TextBox __txtFilterAvailable;
        private Panel __pnlAvailableOptions;
        private Button __btnCollapseAll;
        private Button __btnExpandAll;
        private ContextMenuStrip __tsmnEntityToCaseFile;
        private ToolStripMenuItem __tsmiLinkSelected;
        private ToolStripMenuItem __tsmiGoToDefinition;
        private ToolStripMenuItem __tsmiOpenFileOrFolder;
        private ClvListView __lvwAssigned;
        private ToolTip __toolTip;
        private CheckBox __chkFilterByCaseFile;

        /// <summary>
        /// The entities being linked, all of one type. A group whose Links count equals this list's
        /// count is treated as linked to all of them.
        /// </summary>
        private List<Entity> m_linkTargets = null;
        /// <summary>
        /// Runtime type of the link targets. It selects which linked child collection on an entity
        /// holds the links.
        /// </summary>
        private Type m_typeLinkOwner = null;
        /// <summary>
        /// Type of the entities listed on both sides. Rows of other types in the left tree only
        /// give structure.
        /// </summary>
        private Type _targetType = null;
        private BowTieCaseFile m_ourCaseFile = null;
        private AbstractListViewColumn[] m_aColHeadersForTargets = null;
        /// <summary>
        /// The filter checkbox handler runs only while this is true. LoadEntities sets it false
        /// briefly so that restoring the checkbox state does not trigger a refresh.
        /// </summary>
        private bool m_blnInitializing = true;
        /// <summary>
        /// Evaluated once per instance; it is true when the control is hosted by the designer,
        /// where the runtime image lists are not loaded.
        /// </summary>
        private bool _designMode = System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime;
        /// <summary>
        /// Entity tree built for the target type. After each rebuild it may be narrowed to the
        /// children of a single non-target root; see DoRefreshControl2.
        /// </summary>
        private List<EntityUtility.EntityItem> m_aItemsAll = null;
        /// <summary>
        /// Flat read-only list of every target-type entity in the full tree. It is used when the
        /// left list is shown without tree structure.
        /// </summary>
        private ReadOnlyCollection<Entity> m_roAllItems = null;
        private bool m_blnReadOnlyMode = false;
        /// <summary>
        /// Filter applied to the left list. LoadEntities fills it with m_filterUpper only.
        /// </summary>
        private CompositeFilter m_filter = new CompositeFilter();
        /// <summary>
        /// Text filter for the left list. It is recursive, so a parent row stays visible when any
        /// of its child rows matches.
        /// </summary>
        private RecursiveSearchFilter m_filterUpper = new RecursiveSearchFilter(s_textMatchOptions);
        /// <summary>
        /// Text filter for the right list. It matches each row's own cells only.
        /// </summary>
        private SearchFilter m_filterLower = new SearchFilter(s_textMatchOptions);
        /// <summary>
        /// Event data of the last item context-menu request. It is read when the menu opens and
        /// again when Open file or folder is clicked.
        /// </summary>
        private ClvEventArgs __clvEventArgsPopItemContextMenu = null;
        /// <summary>
        /// Entity that Go to definition acts on. It is reset each time the menu opens.
        /// </summary>
        private Entity m_lastUpperListEntityForContextMenu = null;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Static, so the filter checkbox state carries over to later instances for the lifetime of
        /// the process. It also selects which saved layout key the left list uses.
        /// </summary>
        private static bool s_persistentFilterByCaseFileAndParent = false;
        private static readonly TextMatchOptions s_textMatchOptions = new TextMatchOptions();

        #endregion

        #region Constructor

        /// <summary>
        /// Default constructor. Call LoadEntities to fill the control.
        /// </summary>
        public LinkAssignmentEditor()
        {
            // InitializeComponent must run first, because the rescale step sets properties on the
            // controls it creates.
            InitializeComponent();

            // Called with the same old and new DPI, so the icons are rendered at the current DPI
            // from the start.
            RescaleDpiDependentConstants(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

        #region Handling of DPI-dependent Constants

        /// <summary>
        /// Runs when the control's DPI changes. Base rescaling is done first, then the control's
        /// own icons are rendered again.
        /// </summary>
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            // allow base class to do whatever it does in the first place
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);

            // then add other resizing and other adjustments that you need
            this.RescaleDpiDependentConstants(deviceDpiOld, deviceDpiNew);
        }

        private void RescaleDpiDependentConstants(int deviceDpiOld, int deviceDpiNew)
        {
            // Image lists come from the runtime icon service and are skipped in the designer. The
            // menu and button icons below are rendered in both modes.
            if (!_designMode)
            {
                __lvwAvailable.SmallImageList
                    = Tordaza.BowTieXP.Data.UI.Icons.Inst.GetEntityTreeSmallImageList(this);

                __lvwAssigned.SmallImageList
                    = Tordaza.BowTieXP.Data.UI.Icons.Inst.GetEntityTreeSmallImageList(this);
            }

            // Scale icons in __tsmnEntityToCaseFile 
            Tordaza.Windows.Forms.DpiTools.RenderContextMenuStripIcons(
                this.__tsmnEntityToCaseFile,
                this,
                deviceDpiOld, deviceDpiNew);

            // Scale icons for optional buttons
            __btnExpandAll.UpdateOptionalImageFromSvg(24, deviceDpiNew);
            __btnCollapseAll.UpdateOptionalImageFromSvg(24, deviceDpiNew);
            __btnAdd.UpdateOptionalImageFromSvg(16, deviceDpiNew);
            __btnRemove.UpdateOptionalImageFromSvg(16, deviceDpiNew);
        }

        #endregion
        #endregion

        #region Initializing new LinkAssignmentEditor Control

        /// <summary>
        /// Fills the control.
        /// </summary>
        /// <param name="linkTargets">Entities to be linked. They must all have the same type.</param>
        /// <param name="targetType">Type of the entities the link targets are linked to</param>
        public void LoadEntities(List<Entity> linkTargets, Type targetType)
        {
            // Empty input is rejected because the first element supplies the type and the case
            // file used below.
            if (linkTargets == null || linkTargets.Count == 0)
                throw new System.ApplicationException("List of targets is null or empty in LinkAssignmentEditor.Init");

            // NOTE: Entities in linkTargets must have the same type.
            if (!Entity.AreOfSameEntityType(linkTargets))
                throw new System.ApplicationException("Entities in dragableLinkClipboardList passed to LinkAssignmentEditor have different types.");

            // All targets share one type, so the first element's type stands for all of them.
            m_typeLinkOwner = linkTargets[0].GetType();

            m_ourCaseFile = linkTargets[0].OwningBowTieCaseFile;
            // Keeps only those collections on the target type whose item type equals the link
            // targets' type. If there are none, such entities cannot hold these links and loading
            // stops with an exception.
            IEnumerable<EntityChildCollectionInfo> linkCollectionInfos = m_ourCaseFile.GetLinkedChildCollectionInfosForType(targetType)
               .Where(
                     colInfo => colInfo.CollectionItemType == m_typeLinkOwner
               );
            if (!linkCollectionInfos.Any())
                throw new System.ApplicationException(targetType.Name + " cannot be set on instances of " + m_typeLinkOwner.Name + ".");

            // Following will cause CheckedChanged handler of __chkFilterByCaseFile not to work
            m_blnInitializing = false;

            // Restores the process-wide checkbox state. With the flag false, the CheckedChanged
            // handler returns at once, so no refresh runs before the fields below are set.
            __chkFilterByCaseFile.Checked = s_persistentFilterByCaseFileAndParent;

            // Following will cause CheckedChanged handler of __chkFilterByCaseFile to work again from now on
            m_blnInitializing = true;

            // Cleared so that a suggestion from an earlier ApplyChanges does not survive a reload.
            DisplaySuggestion = null;

            _targetType = targetType;

            m_linkTargets = linkTargets;

            // Built once per load and reused by both lists. CreateClvItem compares its length with
            // the column count to detect the extra path column.
            m_aColHeadersForTargets = ColumnHeadersForEntityType(_targetType);

            // Read from the targets' back links, so it reflects what is stored in the case file at
            // load time.
            List<LinkGroup> linkOwners = GetLinkListItemsForRelevantLinkOwnerList(m_linkTargets);

            // store them for comparison later
            m_aItemInitialLookup =
                linkOwners
                    .ToArray();

            // Edit a copy, the initial groups are needed to find out what changed
            m_linkLists = CloneLinkListItemDecoration(linkOwners);

            // Cleared first because LoadEntities may run more than once on the same control;
            // without this, the upper filter would be added again on each load.
            m_filter.Filters.Clear();
            m_filter.Filters.Add(m_filterUpper);

            // The left tree is fully rebuilt before the right list is filled, because
            // RefreshAssignedList recolours the left-side rows at its end.
            DoRefreshControl2(true, true);
            RefreshAssignedList(true);

            // Nothing is selected yet after the rebuild, so both buttons start disabled.
            __btnAdd.Enabled = false;
            __btnRemove.Enabled = false;

            // Runs last because the layout keys include the target type's full name, which is set
            // above.
            RestoreLayout();
        }

        /// <summary>
        /// Creates a throwaway entity of the type only to ask it for its column headers. The type
        /// must have a constructor taking the case file, or Activator throws.
        /// </summary>
        private AbstractListViewColumn[] ColumnHeadersForEntityType(Type t)
        {
            // Create dummy data Entity
            Entity e = (Entity)Activator.CreateInstance(t, m_ourCaseFile);

            var columnHeaders = e.CreateColumnHeaders();

            return columnHeaders;
        }

        /// <summary>
        /// Rebuilds the left list. rebuildTree reloads the entity tree from the case file, and
        /// refillItems only recreates the rows. With both false, the rows are cleared and not
        /// refilled. The selected target-type entities are kept across the rebuild.
        /// </summary>
        private void DoRefreshControl2(bool rebuildTree, bool refillItems)
        {
            bool showPlusMinus;
            List<Entity> selectedItems;
            // This branch is also taken on the first call, when no tree exists yet.
            if (rebuildTree || m_aItemsAll == null)
            {
                // We need to create entity item objects of type/parent entity pairs on a case file
                m_aItemsAll = EntityUtility.Inst.BuildExcerptTreeWithLeafsOfType(m_ourCaseFile, _targetType);
                m_roAllItems = ConvertToReadOnly(m_aItemsAll);

                // Strips single wrappers: while the tree has exactly one root that is not itself a
                // target, that root's children become the roots. Example: one non-target root with
                // three children leaves those three as roots. m_roAllItems is computed before
                // this, so the flat list still covers the whole tree.
                while (m_aItemsAll.Count == 1 && m_aItemsAll[0].Tag.GetType() != _targetType)
                {
                    m_aItemsAll = m_aItemsAll[0].Items; 
                }
            }

            // Tree lines are needed only when some root has children. Without any, the case-file
            // filter checkbox has nothing to act on and is disabled.
            showPlusMinus = false;
            foreach (EntityUtility.EntityItem item in m_aItemsAll)
            {
                if (item.Items.Any())
                {
                    showPlusMinus = true;
                    break;
                }
            }
            if (!showPlusMinus)
            {
                __chkFilterByCaseFile.Enabled = false;
            }
            else
            {
                __chkFilterByCaseFile.Enabled = true;
                // A checked box means the flat list is shown, so tree lines are turned off even
                // though a tree exists.
                if (__chkFilterByCaseFile.Checked)
                    showPlusMinus = false;
            }

            __btnExpandAll.Enabled = showPlusMinus;
            __btnCollapseAll.Enabled = showPlusMinus;
            __lvwAvailable.ShowPlusMinus = showPlusMinus;
            __lvwAvailable.ShowRootTreeLines = showPlusMinus;
            __lvwAvailable.ShowTreeLines = showPlusMinus;

            // Target-type entities selected now are recorded by entity, so they can be reselected
            // after the rows are recreated.
            selectedItems = new List<Entity>();
            foreach (ClvItem item in __lvwAvailable.SelectedItems)
            {
                Entity e = item.Tag as Entity;
                if (null != e)
                {
                    if (e.GetType() == _targetType)
                        selectedItems.Add(e);
                }
            }

            __lvwAvailable.BeginUpdate();
            __lvwAvailable.Items.Clear();
            __lvwAvailable.Columns.Clear();

            // In tree mode an extra leading path column is added. This is why the columns are
            // rebuilt on every refresh.
            if (showPlusMinus)
                __lvwAvailable.Columns.Add(new ClvColumnHeader(UiText.LinkAssignmentEditor_Path));
            __lvwAvailable.Columns.AddRange(ConvertToClvColumns());

            if (rebuildTree || refillItems)
            {
                ClvItem[] itemsToShow = null;
                // Tree mode shows the possibly narrowed tree; flat mode shows every target-type
                // entity from the full tree.
                if (showPlusMinus)
                {
                    itemsToShow = ConvertToClvItems(
                        m_aItemsAll,
                        __lvwAvailable.Columns.Count);
                }
                else
                {
                    itemsToShow = ConvertToClvItems(
                        m_roAllItems,
                        __lvwAvailable.Columns.Count);
                }
                
                foreach (var item in itemsToShow)
                {
                    __lvwAvailable.Items.Add(item);
                    // Every new row is fully expanded as it is added.
                    item.ExpandRecursive();
                }
                
                // Conditional sorting to prevent collapsing on first re-entrance:
                if (__lvwAvailable.SortColumns.Length > 0)
                    __lvwAvailable.Sort(false);
            }
            __lvwAvailable.EndUpdate();

            // The old selection is cleared here. SelectClvItemsByTag then restores the recorded
            // entities and consumes the list as it goes.
            __lvwAvailable.SelectedItems.Clear();

            SelectClvItemsByTag(
                __lvwAvailable.Items,
                selectedItems
                );
        }

        #endregion

        #region Layout

        /// <summary>
        /// Applies the saved split position, column widths and sort order. The keys combine
        /// resource strings with the target type's full name, so each target type keeps its own
        /// layout.
        /// </summary>
        private void RestoreLayout()
        {
            string defaultSplitPosition = StringTable.GetResourceString(316611);
            string splitPosition = Tordaza.BowTieXP.Config.Inst.GetValue(StringTable.GetResourceString(316618) + _targetType.FullName, defaultSplitPosition);
            // The stored value is at 96 DPI and is scaled to the current DPI. XmlConvert throws if
            // the stored text is not an integer.
            __splitter.SplitPosition = this.From96Dpi(System.Xml.XmlConvert.ToInt32(splitPosition));

            RestoreAvailableListLayout();

            ViewStateStore.Instance.TryRestoreColumnWidths(__lvwAssigned, StringTable.GetResourceString(316685), _targetType.FullName);
            ViewStateStore.Instance.RestoreSort(__lvwAssigned, StringTable.GetResourceString(316685), _targetType.FullName);
        }

        /// <summary>
        /// The left list keeps separate saved layouts for the two checkbox modes, chosen by a
        /// suffix when the static flag is set, because the tree mode has an extra path column.
        /// </summary>
        private void RestoreAvailableListLayout()
        {
            string suffix = "";
            if (s_persistentFilterByCaseFileAndParent)
                suffix = StringTable.GetResourceString(3675);

            ViewStateStore.Instance.TryRestoreColumnWidths(__lvwAvailable, StringTable.GetResourceString(316740) + suffix, _targetType.FullName);
            ViewStateStore.Instance.RestoreSort(__lvwAvailable, StringTable.GetResourceString(316740) + suffix, _targetType.FullName);
        }

        /// <summary>
        /// Stores the split position, column widths and sorting of both lists.
        /// </summary>
        public void SaveLayout()
        {
            // Returns without saving if LoadEntities has not set the target type, because every
            // key needs its name.
            if (_targetType == null)
                return;

            // Converted back to 96 DPI, so the stored position does not depend on the display DPI.
            Tordaza.BowTieXP.Config.Inst.XmlFragmentDictionary[StringTable.GetResourceString(316618) + _targetType.FullName]
                = System.Xml.XmlConvert.ToString(Tordaza.Windows.Forms.DpiTools.To96Dpi(this, __splitter.SplitPosition));

            SaveAvailableListLayout();

            ViewStateStore.Instance.SaveColumnWidths(__lvwAssigned, StringTable.GetResourceString(316685), _targetType.FullName);
            ViewStateStore.Instance.CaptureSort(__lvwAssigned, StringTable.GetResourceString(316685), _targetType.FullName);
        }

        private void SaveAvailableListLayout()
        {
            string suffix = "";
            if (s_persistentFilterByCaseFileAndParent)
                suffix = StringTable.GetResourceString(3675);

            ViewStateStore.Instance.SaveColumnWidths(__lvwAvailable, StringTable.GetResourceString(316740) + suffix, _targetType.FullName);
            ViewStateStore.Instance.CaptureSort(__lvwAvailable, StringTable.GetResourceString(316740) + suffix, _targetType.FullName);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Setting either value disables and hides both buttons. The resize handler later sets
        /// their visibility from the new value. The link and unlink actions also return early while
        /// this is true.
        /// </summary>
        public bool ReadOnlyMode
        {
            get
            {
                return m_blnReadOnlyMode;
            }
            set
            {
                m_blnReadOnlyMode = value;
                __btnAdd.Enabled = false;
                __btnRemove.Enabled = false;
                __btnAdd.Visible = false;
                __btnRemove.Visible = false;
            }
        }

        /// <summary>
        /// Suggestion for updating the display after the links were changed by ApplyChanges
        /// </summary>
        public Tordaza.BowTieXP.Data.UI.SuggestionForUpdatingDisplayOptions DisplaySuggestion { get; private set; }

        #endregion

        #region Building the lists

        /// <summary>
        /// Flattens the tree depth-first into target-type entities only, in tree order. Parents of
        /// other types are left out, but their children are still visited.
        /// </summary>
        private ReadOnlyCollection<Entity> ConvertToReadOnly(List<EntityUtility.EntityItem> lstItemsAll_input)
        {
            List<Entity> lstList_Output = new List<Entity>();
            foreach (EntityUtility.EntityItem item in lstItemsAll_input)
            {
                ConvertToReadOnly(item, lstList_Output);
            }

            return lstList_Output.AsReadOnly();
        }

        private void ConvertToReadOnly(EntityUtility.EntityItem item, List<Entity> lstList_Output)
        {
            // Exact type match, so subclasses of the target type are not collected here.
            if (item.Tag.GetType() == this._targetType)
                lstList_Output.Add(item.Tag);

            foreach (EntityUtility.EntityItem subItem in item.Items)
            {
                ConvertToReadOnly(subItem, lstList_Output);
            }
        }

        /// <summary>
        /// Groups the targets' back links by parent. Each parent of the target type that is in the
        /// case file tree gets one LinkGroup listing which of the given targets link to it.
        /// Example: A is linked from P and Q, B from P, giving groups P{A,B} and Q{A}.
        /// </summary>
        private List<LinkGroup> GetLinkListItemsForRelevantLinkOwnerList(List<Entity> linkTargets)
        {
            List<LinkGroup> lstList_Output
                = new List<LinkGroup>();

            foreach (Entity linkTarget in linkTargets)
            {
                foreach (BackLink backLink in linkTarget.BackLinks)
                {
                    if (backLink.IsOnClipboard)
                    {
                        continue; // do not present data on clipboard to user directly
                    }

                    if (backLink.Parent.GetType() == _targetType)
                    {
                        Entity parent = backLink.Parent;

                        // Parents outside the case file tree are not listed.
                        if (!parent.IsPartOfCaseFileTree)
                            continue;

                        // Linear lookup by reference keeps a single group per parent, even when
                        // several targets link to it.
                        LinkGroup match
                            = lstList_Output.FirstOrDefault(
                            x => x.LinkOwner == parent
                            );

                        if (match == null)
                        {
                            match
                                = new LinkGroup(parent);

                            lstList_Output.Add(match);
                        }

                        match.Links.Add(linkTarget);
                    }      
                }
            }

            return lstList_Output;
        }

        /// <summary>
        /// Copies each group into a new LinkGroup with its own Links list, so edits to m_linkLists
        /// leave the initial snapshot unchanged. The entities themselves are shared, not copied.
        /// </summary>
        private List<LinkGroup> CloneLinkListItemDecoration(List<LinkGroup> lstList_input)
        {
            List<LinkGroup> lstCAvailListItem_output
                = new List<LinkGroup>();

            for (int indexCAvailListItem = 0; indexCAvailListItem < lstList_input.Count; indexCAvailListItem++)
            {
                LinkGroup item = lstList_input[indexCAvailListItem];

                LinkGroup oCopy =
                        new LinkGroup(item.LinkOwner);

                foreach (Entity entity in item.Links)
                {
                    oCopy.Links.Add(entity);
                }

                lstCAvailListItem_output.Add(oCopy);
            }

            return lstCAvailListItem_output;
        }

        /// <summary>
        /// Tree mode: each root becomes a row, with its whole subtree as child rows.
        /// </summary>
        private ClvItem[] ConvertToClvItems(List<EntityUtility.EntityItem> items, int realColumnCount)
        {
            List<ClvItem> output = new List<ClvItem>();
            foreach (EntityUtility.EntityItem item in items)
            {
                output.Add(CreateUpdatedItemPathDoubleTreeSubTreePart(item, _targetType, realColumnCount));
            }
            return output.ToArray();
        }

        /// <summary>
        /// Flat mode: one row per entity of exactly the target type, in input order.
        /// </summary>
        private ClvItem[] ConvertToClvItems(IEnumerable<Entity> entities, int realColumnCount)
        {
            List<ClvItem> output = new List<ClvItem>();
            foreach (Entity entity in entities)
            {
                if (entity.GetType() == _targetType)
                {
                    ClvItem item = CreateClvItem(entity, _targetType, realColumnCount);
                    output.Add(item);
                }
            }
            return output.ToArray();
        }

        private ClvColumnHeader[] ConvertToClvColumns()
        {
            return ListItemHelper.ToColumnHeaders(m_aColHeadersForTargets);
        }

        /// <summary>
        /// A column count of -1 means no padding cells are added and no path cell is inserted.
        /// </summary>
        private ClvItem CreateAssignedClvItem(Entity entity)
        {
            return CreateClvItem(entity, _targetType, -1);
        }

        /// <summary>
        /// Rebuilds the right list from m_linkLists: one row per entity in group order, greyed when
        /// linked to only some targets. resetColumns also replaces the columns, which is needed
        /// only on load. The method ends by recolouring the left list.
        /// </summary>
        private void RefreshAssignedList(bool resetColumns)
        {
            __lvwAssigned.BeginUpdate();
            __lvwAssigned.Items.Clear();

            if (resetColumns)
            {
                __lvwAssigned.Columns.Clear();
                __lvwAssigned.Columns.AddRange(ConvertToClvColumns());
            }

            // The owners and the partly linked owners are collected first, because the colours can
            // only be applied after EndUpdate, to the rows the list holds then.
            List<Entity> linkOwners = new List<Entity>();
            List<Entity> partiallyLinkedOwners = new List<Entity>();
            foreach (LinkGroup linkList in m_linkLists)
            {
                linkOwners.Add(linkList.LinkOwner);
                if (IsChildlessOrHasAssignedSubtreeChild(linkList))
                    partiallyLinkedOwners.Add(linkList.LinkOwner);
            }

            foreach (Entity linkOwner in linkOwners)
            {
                ClvItem item = CreateAssignedClvItem(linkOwner);
                // Sets the plain tree icon, replacing any lock offset that CreateClvItem added for
                // read-only entities.
                int imageIndex = (int)linkOwner.TreeViewImageIndex;
                item.ImageIndex = imageIndex;
                item.SelectedImageIndex = imageIndex;
                __lvwAssigned.Items.Add(item);
            }

            // Reapplied so that the rows just added obey the current filter text.
            __lvwAssigned.ReapplyFilter();
            __lvwAssigned.EndUpdate();

            // Entities that are linked to only some of the targets are greyed out
            foreach (ClvItem item in __lvwAssigned.Items)
            {
                if (partiallyLinkedOwners.Contains((Entity)item.Tag))
                {
                    item.ForeColor = System.Drawing.Color.Gray;
                    item.BackColor = System.Drawing.Color.LightGray;

                    foreach (ClvSubItem subItem in item.SubItems)
                    {
                        subItem.ForeColor = System.Drawing.Color.Gray;
                        subItem.BackColor = System.Drawing.Color.LightGray;
                    }
                }
            }

            // The left-side colours depend on the same groups, so they are updated on every
            // refresh.
            UpdateLeftSideQuietlyItemsToNormal();
        }

        // True if the link owner is linked to only some of the link targets
        private bool IsChildlessOrHasAssignedSubtreeChild(LinkGroup linkList)
        {
            // Example: with 3 targets, a group holding 2 links gives true and a group holding 3
            // gives false.
            return
                ((linkList.Links.Count)
                <
                (m_linkTargets.Count)
                );
        }

        /// <summary>
        /// Builds a row for the item and, recursively, rows for all of its children. Entities not
        /// of the given type get a disabled image because they only give structure.
        /// </summary>
        private ClvItem CreateUpdatedItemPathDoubleTreeSubTreePart(
            EntityUtility.EntityItem item,
            Type entityType,
            int realColumnCount
            )
        {
            var addedItem = CreateClvItem(item.Tag, entityType, realColumnCount);

            if (item.Tag.GetType() != entityType)
            { 
                addedItem.DrawImageDisabled = true;
            }

            foreach (EntityUtility.EntityItem childItem in item.Items)
            {
                addedItem.Items
                    .Add(CreateUpdatedItemPathDoubleTreeSubTreePart(
                        childItem,
                        entityType,
                        realColumnCount));
            }

            return addedItem;
        }

        /// <summary>
        /// Builds a row for one entity. Entities of the given type or a subtype get full columns,
        /// and others get only their text. The row is then padded to realColumnCount cells.
        /// </summary>
        private ClvItem CreateClvItem(Entity entity, Type entityType, int realColumnCount)
        {
            int readOnlyAppliedImageIndex = 0;

            ClvItem tempCreatedAddedItem;
            // An assignable check, unlike the exact type checks used elsewhere, so subtypes also
            // get full columns.
            if (entityType.IsAssignableFrom(entity.GetType()))
            {
                // Example: tree mode with three entity columns passes a count of 4, which exceeds
                // 3, so the entity text is inserted in front as the path cell. The flat list
                // passes 3 and the right list passes -1, so neither gets that cell.
                tempCreatedAddedItem
                    = ListItemHelper.NoValueAssignedToEmptyString(entity.CreateListViewItem());

                // The path column is shown before the entity's own columns
                if (realColumnCount > m_aColHeadersForTargets.Length)
                    tempCreatedAddedItem.SubItems.Insert(0, new ClvSubItem(entity.Text));

                tempCreatedAddedItem.Tag = entity;

                // "ReadOnly locks" for read-only entites
                if (entity.OwningBowTieCaseFile.IsReadOnly && entity.IsReadOnly)
                {
                    // Added to the tree icon index below to select the locked image variant. This
                    // happens only for full rows whose case file and entity are both read-only.
                    readOnlyAppliedImageIndex = Tordaza.BowTieXP.Data.UI.Icons.Inst.OffsetLock;
                }
            }
            else
            {
                tempCreatedAddedItem = new ClvItem(entity.Text);
            }

            // Italic font for read-only entites
            if (entity.OwningBowTieCaseFile.IsReadOnly && entity.IsReadOnly)
                tempCreatedAddedItem.Font = new System.Drawing.Font(tempCreatedAddedItem.Font, System.Drawing.FontStyle.Italic);
            
            // Any cell whose text equals the no-value text, ignoring case, is blanked. This keeps
            // it from showing and from matching the filter.
            foreach (ClvSubItem subItem in tempCreatedAddedItem.SubItems)
            {
                if (string.Compare(subItem.Text, UiText.NoValueAssigned, true) == 0)
                    subItem.Text = "";
            }

            // Pads short rows so every column has a cell. A count of -1 never pads.
            while (tempCreatedAddedItem.SubItems.Count < realColumnCount)
                tempCreatedAddedItem.SubItems.Add(new ClvSubItem());

            int imageAppliedIndex
                = (int)entity.TreeViewImageIndex + readOnlyAppliedImageIndex;

            tempCreatedAddedItem.ImageIndex = imageAppliedIndex;
            tempCreatedAddedItem.SelectedImageIndex = imageAppliedIndex;

            return tempCreatedAddedItem;
        }

        /// <summary>
        /// Walks the whole left tree and recolours each row from the current groups.
        /// </summary>
        private void UpdateLeftSideQuietlyItemsToNormal()
        {
            foreach (ClvItem item in __lvwAvailable.Items)
            {
                UpdateClvItemToNormal(item);
            }
        }

        /// <summary>
        /// Entities linked to all targets are shown grey on light grey. Other target-type rows are
        /// black, and structural rows of other types are steel blue. A row whose tag is not an
        /// entity finds no group and falls to the second branch.
        /// </summary>
        private void UpdateClvItemToNormal(ClvItem item)
        {
            Entity e = item.Tag as Entity;
            LinkGroup linkList =
                GetEntityLinkListFor(e);

            if (linkList != null && !IsChildlessOrHasAssignedSubtreeChild(linkList))
            {
                // Linked to all targets
                item.ForeColor = System.Drawing.Color.Gray;
                item.BackColor = System.Drawing.Color.FromArgb(243, 243, 243);

                foreach (ClvSubItem subItem in item.SubItems)
                {
                    subItem.ForeColor = System.Drawing.Color.Gray;
                    subItem.BackColor = System.Drawing.Color.FromArgb(243, 243, 243);
                }
            }
            else
            {
                System.Drawing.Color foreColor = System.Drawing.Color.SteelBlue;
                System.Drawing.Color backColor = System.Drawing.Color.Empty;

                // Null-conditional, so a row with no entity tag stays steel blue.
                if (e?.GetType() == this._targetType)
                {
                    foreColor = System.Drawing.Color.Black;
                    backColor = System.Drawing.Color.Empty;
                }

                item.ForeColor = foreColor;
                item.BackColor = backColor;

                foreach (ClvSubItem subItem in item.SubItems)
                {
                    subItem.ForeColor = foreColor;
                    subItem.BackColor = backColor;
                }
            }

            foreach (ClvItem subItem in item.Items)
            {
                UpdateClvItemToNormal(subItem);
            }
        }

        #endregion

        #region Linking and unlinking

        private void m_btnRemoveSelected_Click(object sender, EventArgs e)
        {
            UnlinkSelected();
        }

        /// <summary>
        /// Removes the groups of the visible selected right-side entities, selects their rows in
        /// the left list, redraws the right list and raises LinksChanged. Only m_linkLists changes;
        /// the case file is untouched until ApplyChanges.
        /// </summary>
        private void UnlinkSelected()
        {
            if (ReadOnlyMode)
                return;

            // Materialised before any change, because the right list's selection is read lazily.
            Entity[] entititesVisibleSelected
                = EntityVisibleSelected().ToArray();

            if (entititesVisibleSelected.Length == 0)
                return;

            Cursor oCursorOld = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            // The left selection is cleared so that only the just-unlinked entities end up
            // selected there.
            __lvwAvailable.BeginUpdate();
            __lvwAvailable.SelectedItems.Clear();

            foreach (Entity entity in entititesVisibleSelected)
            {
                RemoveTargetFromEntity(entity);
            }

            __lvwAvailable.EndUpdate();
            RefreshAssignedList(false);

            Cursor.Current = oCursorOld;

            OnLinksUpdated();
        }

        /// <summary>
        /// Read-only entities are skipped and keep their links. Removing a group drops all of its
        /// links, including partial ones.
        /// </summary>
        private void RemoveTargetFromEntity(Entity linkOwner)
        {
            if (linkOwner.IsReadOnly)
                return;

            LinkGroup linkList = GetEntityLinkListFor(linkOwner);
            m_linkLists.Remove(linkList);

            // Searches the left tree depth-first for the entity's row and selects it, so the
            // unlinked entities are highlighted on the left.
            ClvItem item = FindClvItemInItemsBasedOnParentTag(__lvwAvailable, linkOwner);
            item.Selected = true;
        }

        /// <summary>
        /// Linear search by reference. Returns null when the entity has no links in the edited
        /// state.
        /// </summary>
        private LinkGroup GetEntityLinkListFor(Entity linkOwner)
        {
            foreach (LinkGroup linkList in m_linkLists)
            {
                if (linkList.LinkOwner == linkOwner)
                    return linkList;
            }

            return null;
        }

        /// <summary>
        /// Example: with 2 targets, a group holding both counts as linked to all, while a group
        /// holding one does not.
        /// </summary>
        private bool IsLinkedToAllTargets(Entity linkOwner)
        {
            LinkGroup linkList = GetEntityLinkListFor(linkOwner);
            return linkList != null && linkList.Links.Count == m_linkTargets.Count;
        }

        private void m_btnLinkSelected_Click(object sender, EventArgs e)
        {
            LinkSelected(true);
        }

        /// <summary>
        /// With visibleOnly true, only selected left rows that pass the filter are linked. Entities
        /// already linked to all targets are skipped.
        /// </summary>
        private void LinkSelected(bool visibleOnly)
        {
            if (ReadOnlyMode)
                return;

            if (__lvwAvailable.SelectedItems.Count == 0)
                return;

            Cursor oCursorOld = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            List<Entity> entitiesToLink = new List<Entity>();
            foreach (ClvItem item in __lvwAvailable.SelectedItems)
            {
                if (!visibleOnly || item.IsFiltered)
                {
                    Entity entity = (Entity)item.Tag;
                    if (entity != null && !IsLinkedToAllTargets(entity))
                        entitiesToLink.Add(entity);
                }
            }

            // Called even when nothing qualified; the right list is still redrawn and LinksChanged
            // is still raised.
            AddLinksToEntities(entitiesToLink);

            Cursor.Current = oCursorOld;
        }

        /// <summary>
        /// Entities selected in the assigned list that pass its filter
        /// </summary>
        private IEnumerable<Entity> EntityVisibleSelected()
        {
            return
                from oClvItem
                in __lvwAssigned.SelectedItems.Cast<ClvItem>()
                where oClvItem.IsFiltered && null != oClvItem.Tag
                select (Entity)oClvItem.Tag;
        }

        /// <summary>
        /// Depth-first walk that selects rows whose entity is in the list. Each match is removed
        /// from the list, so an entity is selected at most once, and the walk stops descending once
        /// the list is empty.
        /// </summary>
        private void SelectClvItemsByTag(
            ClvItemCollection items,
            List<Entity> selectedItems
            )
        {
            if (selectedItems == null)
                return;

            if (!selectedItems.Any())
                return;

            if (items.Count == 0)
                return;

            foreach (ClvItem item in items)
            {
                Entity e = item.Tag as Entity;
                if (null != e)
                {
                    if (selectedItems.Contains(e))
                    {
                        item.Selected = true;

                        selectedItems.Remove(e);
                    }
                }

                SelectClvItemsByTag(
                    item.Items,
                    selectedItems
                    );
            }
        }

        /// <summary>
        /// Links each entity, redraws the right list, selects the just-linked entities there and
        /// then raises LinksChanged.
        /// </summary>
        private void AddLinksToEntities(ICollection<Entity> linkOwners)
        {
            foreach (Entity linkOwner in linkOwners)
                AddTargetsToEntity(linkOwner);

            RefreshAssignedList(false);

            __lvwAssigned.BeginUpdate();
            __lvwAssigned.SelectedItems.Clear();

            foreach (ClvItem item in __lvwAssigned.Items)
            {
                if (linkOwners.Contains((Entity)item.Tag))
                    item.Selected = true;
            }

            __lvwAssigned.EndUpdate();

            OnLinksUpdated();
        }

        /// <summary>
        /// Read-only entities are skipped. An existing or new group receives the full target list,
        /// so a partly linked entity becomes linked to all targets.
        /// </summary>
        private void AddTargetsToEntity(Entity linkOwner)
        {
            if (linkOwner.IsReadOnly)
                return;

            LinkGroup linkList = GetEntityLinkListFor(linkOwner);
            if (linkList == null)
            {
                linkList = new LinkGroup(linkOwner);
                m_linkLists.Add(linkList);
            }

            // The group's Links becomes m_linkTargets itself, so its count equals the target
            // count.
            linkList.Links = m_linkTargets;
        }

        private void m_lvwUpper_DoubleClick(object sender, EventArgs e)
        {
            LinkSelected(true);
        }

        private void m_lvwLower_DoubleClick(object sender, EventArgs e)
        {
            UnlinkSelected();
        }

        private void m_lvwUpper_SelectedItemsChanged(object sender, EventArgs e)
        {
            UpdateAddButtonEnabledState();
        }

        /// <summary>
        /// Enabled only if some selected left row passes the filter and holds a writable entity not
        /// yet linked to all targets. Read-only mode always disables it.
        /// </summary>
        private void UpdateAddButtonEnabledState()
        {
            if (!ReadOnlyMode)
            {
                foreach (ClvItem item in __lvwAvailable.SelectedItems)
                {
                    Entity entity = item.Tag as Entity;
                    if (item.IsFiltered
                        && entity != null
                        && !entity.IsReadOnly
                        && !IsLinkedToAllTargets(entity))
                    {
                        __btnAdd.Enabled = true;
                        return;
                    }
                }
            }

            __btnAdd.Enabled = false;
        }

        private void m_lvwLower_SelectedItemsChanged(object sender, EventArgs e)
        {
            UpdateRemoveButtonEnabledState();
        }

        /// <summary>
        /// Enabled when at least one visible selected right row holds a writable entity.
        /// ReadOnlyMode is not checked here; its setter disables and hides the button.
        /// </summary>
        private void UpdateRemoveButtonEnabledState()
        {
            __btnRemove.Enabled = EntityVisibleSelected().Where(entity => !entity.IsReadOnly).Any();
        }

        #endregion

        #region Pending changes

        /// <summary>
        /// True if the links differ from the ones the control was loaded with
        /// </summary>
        public bool HasPendingChanges
        {
            get
            {
                // Different group counts mean that entities were linked or unlinked.
                if (m_linkLists.Count != m_aItemInitialLookup.Length)
                    return true;

                // Both lists hold one group per entity, so with equal counts this check confirms
                // the two sets contain the same entities.
                foreach (LinkGroup item in m_linkLists)
                {
                    var oItemMatchingWrapped = item;
                    if (!m_aItemInitialLookup.Any(x =>
                        x.LinkOwner == oItemMatchingWrapped.LinkOwner))
                        return true;
                }
                
                // The entities match at this point; the links are compared per entity by count and
                // then by membership, in any order.
                foreach (LinkGroup item in m_linkLists)
                {
                    var oItemMatchingWrapped = item;
                    LinkGroup itemMatch =
                        m_aItemInitialLookup.First(x =>
                        x.LinkOwner == oItemMatchingWrapped.LinkOwner);

                    if (itemMatch == null)
                        return true;

                    if (item.Links.Count != itemMatch.Links.Count)
                        return true;

                    foreach (Entity link in item.Links)
                    {
                        if (!itemMatch.Links.Contains(link))
                            return true;
                    }
                }

                return false;
            }
        }

        #endregion

        #region Events For The Outside World

        /// <summary>
        /// Raised after the user linked or unlinked entities
        /// </summary>
        public event EventHandler LinksChanged;

        private void OnLinksUpdated(object sender, EventArgs e)
        {
            if (LinksChanged != null)
                LinksChanged(sender, e);
        }

        private void OnLinksUpdated()
        {
            OnLinksUpdated(this, new EventArgs());
        }

        /// <summary>
        /// Single throws if the entity has no linked collection, or more than one, whose item type
        /// is the link targets' type.
        /// </summary>
        private EntityChildCollectionInfo GetLinkChildCollectionInfo(Entity entity)
        {
            return entity.GetLinkedChildCollectionInfos().
                Where(cci => cci.CollectionItemType == m_typeLinkOwner).Single();
        }

        /// <summary>
        /// Writes the edited links back to the link owners in a single transaction
        /// and stores the layout of the control.
        /// </summary>
        public void ApplyChanges()
        {
            // Works in two passes inside one transaction. First, entities whose group was removed
            // lose their originally loaded links. Then each current group's links are added where
            // missing. Edits only remove whole groups or set the full target list, so a remaining
            // group can only gain links.
            bool blnChangeDetected = false;

            // Name of the collection property touched last. It is reported in DisplaySuggestion.
            string strLastLinkElementChild = "";

            Tordaza.BowTieXP.CommandManager.Inst.BeginTransaction(UiText.LinksAssignmentEditor_LinksAssignment);

            #region Unlink old links

            List<LinkGroup> itemsUnlinked
                = new List<LinkGroup>();
            // An initial entity with no group left in the edited state has been fully unlinked.
            foreach (LinkGroup oItemInitialCpy in m_aItemInitialLookup)
            {
                if (oItemInitialCpy.LinkOwner.IsReadOnly)
                    continue; // do not modify read-only objects

                bool blnAny
                    = m_linkLists.Any(
                    x =>
                    {
                        return x.LinkOwner == oItemInitialCpy.LinkOwner;
                    });

                if (blnAny == false)
                {
                    itemsUnlinked.Add(oItemInitialCpy);

                    blnChangeDetected = true;
                }
            }

            foreach (LinkGroup itemUnlinked in itemsUnlinked)
            {
                if (itemUnlinked.LinkOwner.IsReadOnly)
                    continue; // do not modify read-only objects

                EntityChildCollectionInfo colInfo
                                = GetLinkChildCollectionInfo(itemUnlinked.LinkOwner);

                strLastLinkElementChild = colInfo.PropertyInfo.Name;

                // BeginEdit and EndEdit are called only when the entity is not already in edit
                // mode, so an edit opened elsewhere is left for its owner to end.
                bool blnEndEdit = false;
                if (!itemUnlinked.LinkOwner.InEdit)
                {
                    itemUnlinked.LinkOwner.BeginEdit();
                    blnEndEdit = true;
                }

                // Only the links recorded at load are removed; any other entries in the collection
                // stay.
                foreach (Entity link in itemUnlinked.Links)
                    colInfo.Collection.Remove(link);

                if (blnEndEdit)
                    itemUnlinked.LinkOwner.EndEdit();
            }

            #endregion

            #region Add new links

            foreach (LinkGroup itemClipboard in m_linkLists)
            {
                if (itemClipboard.LinkOwner.IsReadOnly)
                    continue; // do not modify read-only objects

                EntityChildCollectionInfo colInfo =
                    GetLinkChildCollectionInfo(itemClipboard.LinkOwner);

                strLastLinkElementChild = colInfo.PropertyInfo.Name;

                bool blnNewLinkDetected = false;
                // This first loop only checks whether anything is missing, so entities with no new
                // links are never put into edit mode.
                foreach (Entity link in itemClipboard.Links)
                {
                    if (!colInfo.Collection.Contains(link))
                    {
                        blnNewLinkDetected = true;
                        blnChangeDetected = true;
                        break;
                    }
                }

                if (blnNewLinkDetected)
                {
                    bool blnEndEdit = false;
                    if (!itemClipboard.LinkOwner.InEdit)
                    {
                        itemClipboard.LinkOwner.BeginEdit();
                        blnEndEdit = true;
                    }

                    foreach (Entity itemClipboardLink in itemClipboard.Links)
                    {
                        // The Contains check avoids duplicate entries for links that are already
                        // present.
                        if (!colInfo.Collection.Contains(itemClipboardLink))
                            colInfo.Collection.Add(itemClipboardLink);
                    }

                    if (blnEndEdit)
                        itemClipboard.LinkOwner.EndEdit();
                }
            }

            #endregion

            // Closes the transaction opened at the start, grouping all removals and additions into
            // one command.
            Tordaza.BowTieXP.CommandManager.Inst.EndTransaction();

            // A suggestion is produced only when something was removed or added. Otherwise
            // DisplaySuggestion keeps its current value.
            if (blnChangeDetected)
            {
                DisplaySuggestion
                    = new Tordaza.BowTieXP.Data.UI.SuggestionForUpdatingDisplayOptions
                    {
                        Kind = StylingPropertyInfo.PropertyKindEnum.LinkedChildCollection,

                        TargetEntityType = _targetType,

                        LinkOrPropertyEntityType = m_typeLinkOwner,

                        PropertyName = strLastLinkElementChild,
                    };
            }

            // The layout is saved on every apply, whether or not anything changed.
            SaveLayout();
        }

        #endregion

        #region Events To Handle

        /// <summary>
        /// A drag starts from the left list only for a target-type entity that is not yet linked to
        /// all targets. The list itself is the drag data, so drop handlers can tell where the drag
        /// came from.
        /// </summary>
        private void m_lvwUpper_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (ReadOnlyMode)
                return;

            ClvItem item
                = (ClvItem)e.Item;

            Entity oEntitySource
                    = (Entity)item.Tag;

            if (oEntitySource != null
                && oEntitySource.GetType() == _targetType
                && !IsLinkedToAllTargets(oEntitySource))
            {
                DragDropEffects oDragResults
                    = __lvwAvailable.DoDragDrop(__lvwAvailable, DragDropEffects.Move);
            }
        }

        /// <summary>
        /// The left list accepts only drags from the right list; any other drag keeps the default
        /// effect.
        /// </summary>
        private void m_lvwUpper_DragOver(object sender, DragEventArgs e)
        {
            if (SourceIsAssignedList(e))
                e.Effect = DragDropEffects.Move;
        }

        /// <summary>
        /// Dropping right-side rows on the left unlinks the right list's visible selection.
        /// </summary>
        private void m_lvwUpper_DragDrop(object sender, DragEventArgs e)
        {
            if (SourceIsAssignedList(e))
                UnlinkSelected();
        }

        /// <summary>
        /// The right list accepts any drag. The drop links the left list's filtered selection,
        /// whatever was dragged.
        /// </summary>
        private void m_lvwLower_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Move;
        }

        private void m_lvwLower_DragDrop(object sender, DragEventArgs e)
        {
            LinkSelected(true);
        }

        private void m_lvwLower_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (ReadOnlyMode)
                return;

            ClvItem item
                = (ClvItem)e.Item;

            Entity oEntitySource
                    = (Entity)item.Tag;

            // Any target-type row on the right may be dragged; the left list's DragDrop handler
            // then unlinks the selection.
            if (oEntitySource != null && oEntitySource.GetType() == _targetType)
            {
                DragDropEffects oDragResults 
                    = __lvwAssigned.DoDragDrop(__lvwAssigned, DragDropEffects.Move);
            }
        }

        /// <summary>
        /// Compares the drag data by reference with the right list view.
        /// </summary>
        private bool SourceIsAssignedList(DragEventArgs e)
        {
            return e.Data.GetDataPresent(typeof(ClvListView))
                && e.Data.GetData(typeof(ClvListView)) == (object)this.__lvwAssigned;
        }

        /// <summary>
        /// The terms are parsed again on each change and the composite filter is reapplied. The Add
        /// button is re-evaluated because selected rows that are now hidden no longer count.
        /// </summary>
        private void m_txtFilterAvailable_TextChanged(object sender, EventArgs e)
        {
            m_filterUpper.SearchTerms = QueryParser.GetSearchTerms(__txtFilterAvailable.Text);

            __lvwAvailable.SetFilter(m_filter);
            UpdateAddButtonEnabledState();
        }

        /// <summary>
        /// Same as the left filter, but using the plain filter, so only each row's own cells are
        /// matched.
        /// </summary>
        private void m_txtFilterAssigned_TextChanged(object sender, EventArgs e)
        {
            m_filterLower.SearchTerms = QueryParser.GetSearchTerms(__txtFilterAssigned.Text);

            __lvwAssigned.SetFilter(m_filterLower);
            UpdateRemoveButtonEnabledState();
        }

        private void m_btnExpandAll_Click(object sender, EventArgs e)
        {
            foreach (ClvItem item in __lvwAvailable.Items)
            {
                item.ExpandRecursive();
            }
        }

        private void m_btnCollapseAll_Click(object sender, EventArgs e)
        {
            foreach (ClvItem item in __lvwAvailable.Items)
            {
                item.CollapseRecursive();
            }
        }

        /// <summary>
        /// Places both buttons around the splitter's vertical middle, below a 64-pixel pad.
        /// Example: at height 464 the middle is 64 + 200 = 264, so Remove's top is at 264 and Add's
        /// bottom is 8 pixels above it.
        /// </summary>
        private void m_layoutBottom_SizeChanged(object sender, System.EventArgs e)
        {
            int pad = 64;

            // Center the buttons vertically
            this.__btnAdd.Location
                    = new System.Drawing.Point(this.__btnAdd.Location.X,
                        pad
                        + (this.__splitter.Height - pad) / 2
                        - this.__btnAdd.Height
                        - 8
                        );

            this.__btnRemove.Location
                = new System.Drawing.Point(this.__btnRemove.Location.X,
                    pad
                    + (this.__splitter.Height - pad) / 2);

            // Visibility is derived from the mode here, so leaving read-only mode shows the
            // buttons again on the next resize.
            this.__btnAdd.Visible = !ReadOnlyMode;
            this.__btnRemove.Visible = !ReadOnlyMode;
        }

        /// <summary>
        /// Both lists share one menu. This records which list and which item raised it, for the
        /// Opening handler.
        /// </summary>
        private void m_lvw_PopItemContextMenu(object sender, ClvEventArgs e)
        {
            __tsmnEntityToCaseFile.Tag = sender;
            __clvEventArgsPopItemContextMenu = e;
        }

        /// <summary>
        /// Hides and disables every menu item, then shows only those that apply. If none end up
        /// enabled, the opening is cancelled so an empty menu never appears.
        /// </summary>
        private void m_lvwUpperContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            m_lastUpperListEntityForContextMenu = null;

            System.Collections.IEnumerator myEnumerator;
            myEnumerator = __tsmnEntityToCaseFile.Items.GetEnumerator();
            while (myEnumerator.MoveNext())
            {
                ToolStripItem menuItem = (ToolStripItem)myEnumerator.Current;
                menuItem.Visible = menuItem.Enabled = false;
            }

            if (__clvEventArgsPopItemContextMenu != null
                && __clvEventArgsPopItemContextMenu.Item != null
                    && __clvEventArgsPopItemContextMenu.Item.Tag is Entity)
            {
                // Go to definition needs exactly one selected entity: visible selected rows are
                // counted on the right, all selected rows on the left. && binds tighter than ||,
                // so each list has its own condition.
                if (__tsmnEntityToCaseFile.Tag == (object)__lvwAssigned
                    && EntityVisibleSelected().Count() == 1
                    || __tsmnEntityToCaseFile.Tag == (object)__lvwAvailable
                    && __lvwAvailable.SelectedItems.Count == 1)
                {
                    m_lastUpperListEntityForContextMenu
                        = (Entity)__clvEventArgsPopItemContextMenu.Item.Tag;

                    __tsmiGoToDefinition.Visible = true;
                    __tsmiGoToDefinition.Enabled = true;
                }

                // Open file or folder is shown only for document links with a non-empty absolute
                // path, regardless of how many rows are selected.
                if (IsFileExistingFileOrFolder(__clvEventArgsPopItemContextMenu.Item.Tag))
                {
                    __tsmiOpenFileOrFolder.Visible = true;
                    __tsmiOpenFileOrFolder.Enabled = true;
                }
            }

            // Link selected appears only on the right list, outside read-only mode, with the
            // feature option on, and only when some visible selected entity is partly linked.
            if (__tsmnEntityToCaseFile.Tag == (object)__lvwAssigned
                && !m_blnReadOnlyMode
                && FeatureFlags.Options.ContextMenuLinking
                && AnySourceVisibleSelectedCouldBeTarget())
            {
                __tsmiLinkSelected.Visible = true;
                __tsmiLinkSelected.Enabled = true;
            }

            System.Collections.IEnumerator myEnumerator2;
            myEnumerator2 = __tsmnEntityToCaseFile.Items.GetEnumerator();
            while (myEnumerator2.MoveNext())
            {
                ToolStripItem menuItem = (ToolStripItem)myEnumerator2.Current;
                if (menuItem.Enabled)
                    return;
            }

            e.Cancel = true;
        }

        /// <summary>
        /// True if any visible selected entity of the assigned list is linked to only some of the targets
        /// </summary>
        private bool AnySourceVisibleSelectedCouldBeTarget()
        {
            // Example: with 3 targets, a selected entity linked to 2 of them makes this true.
            foreach (Entity sourceEntity in EntityVisibleSelected())
            {
                LinkGroup linkList = GetEntityLinkListFor(sourceEntity);
                if (linkList != null && IsChildlessOrHasAssignedSubtreeChild(linkList))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the item recorded when the menu was requested; this menu item is enabled only when
        /// IsFileExistingFileOrFolder held for that item.
        /// </summary>
        private void tsmi_OpenFileOrFolder_Click(object sender, EventArgs e)
        {
            DocumentLink oDocumentLink = (DocumentLink)__clvEventArgsPopItemContextMenu.Item.Tag;
            ShellHelper.ShellExecuteWithFallBackToOpenWith(
                oDocumentLink.LocationAsAbsolutePath);
        }

        static private bool IsFileExistingFileOrFolder(object Tag)
        {
            return ((Tag is DocumentLink)
                && !String.IsNullOrEmpty(((DocumentLink)Tag).LocationAsAbsolutePath));
        }

        /// <summary>
        /// Links the partly linked entities among the visible right-side selection to all targets.
        /// Fully linked ones are left out, so they are not reselected.
        /// </summary>
        private void tsmi_LinkSelected_Click(object sender, EventArgs e)
        {
            List<Entity> entititesVisibleSelected
                = new List<Entity>();

            foreach (Entity entityVisibleSelected in EntityVisibleSelected())
            {
                LinkGroup linkList = GetEntityLinkListFor(entityVisibleSelected);
                if (linkList != null && IsChildlessOrHasAssignedSubtreeChild(linkList))
                {
                    entititesVisibleSelected.Add(entityVisibleSelected);
                }
            }
           
            if (entititesVisibleSelected.Count > 0)
            {
                AddLinksToEntities(entititesVisibleSelected);
                UpdateLeftSideQuietlyItemsToNormal();
            }
        }

        /// <summary>
        /// Raises the go-to-definition request for the entity recorded when the menu opened. It
        /// returns if none was recorded.
        /// </summary>
        private void tsmi_GoToDefinition_Click(object sender, EventArgs e)
        {
            if (m_lastUpperListEntityForContextMenu == null)
                return;

            EntityEditorForm.RaiseRequestGoToDefinition(
                this,
                new List<Entity> { m_lastUpperListEntityForContextMenu });
        }

        /// <summary>
        /// Saves the left layout under the old mode's key before flipping the static flag. It then
        /// refills the rows without reloading the tree and restores the layout under the new key.
        /// This order matters because the key suffix comes from the flag.
        /// </summary>
        private void m_chkFilterByCaseFile_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_blnInitializing)
                return;

            SaveAvailableListLayout();
            s_persistentFilterByCaseFileAndParent = __chkFilterByCaseFile.Checked;
            DoRefreshControl2(false, true);       
            UpdateLeftSideQuietlyItemsToNormal();
            RestoreAvailableListLayout();
        }

        #endregion

        #region utils

        /// <summary>
        /// Depth-first search over the whole tree, comparing row tags by reference. Returns null
        /// when no row holds the entity.
        /// </summary>
        private static ClvItem FindClvItemInItemsBasedOnParentTag(
            ClvListView aLvw, Entity parentOfRemovedTarget)
        {
            return FindClvItemInItemsBasedOnParentTag(
                aLvw.Items,
                parentOfRemovedTarget);
        }

        private static ClvItem FindClvItemInItemsBasedOnParentTag(
            ClvItemCollection items, Entity parentOfRemovedTarget)
        {
            foreach (ClvItem item in items)
            {
                ClvItem oMatchingLViewItem 
                    = FindClvItemInItemsBasedOnParentTag(item, parentOfRemovedTarget);
                if (oMatchingLViewItem != null)
                {
                    return oMatchingLViewItem;
                }
            }

            return null;
        }

        private static ClvItem FindClvItemInItemsBasedOnParentTag(
            ClvItem oParentLViewItem, Entity parentOfRemovedTarget)
        {
            if (oParentLViewItem.Tag == (object)parentOfRemovedTarget)
                return oParentLViewItem;
            else
                return FindClvItemInItemsBasedOnParentTag(
                    oParentLViewItem.Items,
                    parentOfRemovedTarget);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Disposes the components container, which owns the context menu and the tooltip.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the child controls, applies localized resources by key and wires every event
        /// handler used above. The splitter hosts the Add and Remove buttons, and its SizeChanged
        /// handler positions them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LinkAssignmentEditor));
            this.__lblAvailable = new Label();
            this.__lblAssigned = new Label();
            this.__btnRemove = new Button();
            this.__btnAdd = new Button();
            this.__pnlAvailableOptions = new Panel();
            this.__chkFilterByCaseFile = new CheckBox();
            this.__btnCollapseAll = new Button();
            this.__btnExpandAll = new Button();
            this.__tsmnEntityToCaseFile = new ContextMenuStrip(this.components);
            this.__tsmiLinkSelected = new ToolStripMenuItem();
            this.__tsmiGoToDefinition = new ToolStripMenuItem();
            this.__tsmiOpenFileOrFolder = new ToolStripMenuItem();
            this.__lvwAvailable = new ClvListView();
            this.__pnlAvailable = new Panel();
            this.__pnlAvailableFilter = new Panel();
            this.__txtFilterAvailable = new TextBox();
            this.__lblFilterAvailable = new Label();
            this.__pnlAssigned = new Panel();
            this.__lvwAssigned = new ClvListView();
            this.__pnlAssignedFilter = new Panel();
            this.__txtFilterAssigned = new TextBox();
            this.__lblFilterAssigned = new Label();
            this.__splitter = new Tordaza.Windows.Forms.Splitter();
            this.__toolTip = new ToolTip(this.components);
            this.__pnlAvailableOptions.SuspendLayout();
            this.__tsmnEntityToCaseFile.SuspendLayout();
            this.__pnlAvailable.SuspendLayout();
            this.__pnlAvailableFilter.SuspendLayout();
            this.__pnlAssigned.SuspendLayout();
            this.__pnlAssignedFilter.SuspendLayout();
            this.__splitter.SuspendLayout();
            this.SuspendLayout();
            // 
            // __lblAvailable
            // 
            resources.ApplyResources(this.__lblAvailable, StringTable.GetResourceString(1437));
            this.__lblAvailable.Name = StringTable.GetResourceString(1437);
            // 
            // __lblAssigned
            // 
            resources.ApplyResources(this.__lblAssigned, StringTable.GetResourceString(5380));
            this.__lblAssigned.Name = StringTable.GetResourceString(5380);
            // 
            // __btnRemove
            // 
            this.__btnRemove.Cursor = Cursors.Arrow;
            resources.ApplyResources(this.__btnRemove, StringTable.GetResourceString(316884));
            this.__btnRemove.Name = StringTable.GetResourceString(316884);
            this.__btnRemove.Tag = StringTable.GetResourceString(251480);
            this.__btnRemove.Click += new System.EventHandler(this.m_btnRemoveSelected_Click);
            // 
            // __btnAdd
            // 
            this.__btnAdd.Cursor = Cursors.Arrow;
            resources.ApplyResources(this.__btnAdd, StringTable.GetResourceString(316907));
            this.__btnAdd.Name = StringTable.GetResourceString(316907);
            this.__btnAdd.Tag = StringTable.GetResourceString(251579);
            this.__btnAdd.Click += new System.EventHandler(this.m_btnLinkSelected_Click);
            // 
            // __pnlAvailableOptions
            // 
            resources.ApplyResources(this.__pnlAvailableOptions, StringTable.GetResourceString(316926));
            this.__pnlAvailableOptions.Controls.Add(this.__chkFilterByCaseFile);
            this.__pnlAvailableOptions.Controls.Add(this.__btnCollapseAll);
            this.__pnlAvailableOptions.Controls.Add(this.__btnExpandAll);
            this.__pnlAvailableOptions.Name = StringTable.GetResourceString(316926);
            // 
            // __chkFilterByCaseFile
            // 
            resources.ApplyResources(this.__chkFilterByCaseFile, StringTable.GetResourceString(3777));
            this.__chkFilterByCaseFile.Name = StringTable.GetResourceString(3777);
            this.__chkFilterByCaseFile.UseVisualStyleBackColor = true;
            this.__chkFilterByCaseFile.CheckedChanged += new System.EventHandler(this.m_chkFilterByCaseFile_CheckedChanged);
            // 
            // __btnCollapseAll
            // 
            resources.ApplyResources(this.__btnCollapseAll, StringTable.GetResourceString(3548));
            this.__btnCollapseAll.Name = StringTable.GetResourceString(3548);
            this.__btnCollapseAll.Tag = StringTable.GetResourceString(3070);
            this.__toolTip.SetToolTip(this.__btnCollapseAll, resources.GetString(StringTable.GetResourceString(3571)));
            this.__btnCollapseAll.Click += new System.EventHandler(this.m_btnCollapseAll_Click);
            // 
            // __btnExpandAll
            // 
            resources.ApplyResources(this.__btnExpandAll, StringTable.GetResourceString(3494));
            this.__btnExpandAll.Name = StringTable.GetResourceString(3494);
            this.__btnExpandAll.Tag = StringTable.GetResourceString(3134);
            this.__toolTip.SetToolTip(this.__btnExpandAll, resources.GetString(StringTable.GetResourceString(3513)));
            this.__btnExpandAll.Click += new System.EventHandler(this.m_btnExpandAll_Click);
            // 
            // __tsmnEntityToCaseFile
            // 
            this.__tsmnEntityToCaseFile.Items.AddRange(new ToolStripItem[] {
                this.__tsmiLinkSelected,
                this.__tsmiGoToDefinition,
                this.__tsmiOpenFileOrFolder});
            this.__tsmnEntityToCaseFile.Name = StringTable.GetResourceString(316951);
            resources.ApplyResources(this.__tsmnEntityToCaseFile, StringTable.GetResourceString(180273));
            this.__tsmnEntityToCaseFile.Opening += new System.ComponentModel.CancelEventHandler(this.m_lvwUpperContextMenuStrip_Opening);
            // 
            // __tsmiLinkSelected
            // 
            resources.ApplyResources(this.__tsmiLinkSelected, StringTable.GetResourceString(316976));
            this.__tsmiLinkSelected.Name = StringTable.GetResourceString(316976);
            this.__tsmiLinkSelected.Tag = StringTable.GetResourceString(251579);
            this.__tsmiLinkSelected.Click += new System.EventHandler(this.tsmi_LinkSelected_Click);
            // 
            // __tsmiGoToDefinition
            // 
            resources.ApplyResources(this.__tsmiGoToDefinition, StringTable.GetResourceString(317029));
            this.__tsmiGoToDefinition.Name = StringTable.GetResourceString(317029);
            this.__tsmiGoToDefinition.Tag = StringTable.GetResourceString(42052);
            this.__tsmiGoToDefinition.Click += new System.EventHandler(this.tsmi_GoToDefinition_Click);
            // 
            // __tsmiOpenFileOrFolder
            // 
            resources.ApplyResources(this.__tsmiOpenFileOrFolder, StringTable.GetResourceString(317088));
            this.__tsmiOpenFileOrFolder.Name = StringTable.GetResourceString(317088);
            this.__tsmiOpenFileOrFolder.Tag = StringTable.GetResourceString(54173);
            this.__tsmiOpenFileOrFolder.Click += new System.EventHandler(this.tsmi_OpenFileOrFolder_Click);
            // 
            // __lvwAvailable
            // 
            this.__lvwAvailable.AllowColumnReorder = true;
            this.__lvwAvailable.AllowDrop = true;
            this.__lvwAvailable.AllowMultiColumnSort = true;
            this.__lvwAvailable.AllowMultiSelect = true;
            this.__lvwAvailable.ColumnSortColor = System.Drawing.Color.WhiteSmoke;
            resources.ApplyResources(this.__lvwAvailable, StringTable.GetResourceString(3752));
            this.__lvwAvailable.HideSelection = false;
            this.__lvwAvailable.ItemContextMenuStrip = this.__tsmnEntityToCaseFile;
            this.__lvwAvailable.Name = StringTable.GetResourceString(3752);
            this.__lvwAvailable.NonReorderableColumnsFromLeft = 1;
            this.__lvwAvailable.VerticalScrollBarValue = 0;
            this.__lvwAvailable.SelectedItemsChanged += new System.EventHandler(this.m_lvwUpper_SelectedItemsChanged);
            this.__lvwAvailable.PopItemContextMenu += new ClvListViewEventHandler(this.m_lvw_PopItemContextMenu);
            this.__lvwAvailable.ItemDrag += new ItemDragEventHandler(this.m_lvwUpper_ItemDrag);
            this.__lvwAvailable.DragDrop += new DragEventHandler(this.m_lvwUpper_DragDrop);
            this.__lvwAvailable.DragOver += new DragEventHandler(this.m_lvwUpper_DragOver);
            this.__lvwAvailable.DoubleClick += new System.EventHandler(this.m_lvwUpper_DoubleClick);
            // 
            // __pnlAvailable
            // 
            this.__pnlAvailable.Controls.Add(this.__lvwAvailable);
            this.__pnlAvailable.Controls.Add(this.__pnlAvailableOptions);
            this.__pnlAvailable.Controls.Add(this.__pnlAvailableFilter);
            this.__pnlAvailable.Controls.Add(this.__lblAvailable);
            resources.ApplyResources(this.__pnlAvailable, StringTable.GetResourceString(317141));
            this.__pnlAvailable.Name = StringTable.GetResourceString(317141);
            // 
            // __pnlAvailableFilter
            // 
            this.__pnlAvailableFilter.Controls.Add(this.__txtFilterAvailable);
            this.__pnlAvailableFilter.Controls.Add(this.__lblFilterAvailable);
            resources.ApplyResources(this.__pnlAvailableFilter, StringTable.GetResourceString(1495));
            this.__pnlAvailableFilter.Name = StringTable.GetResourceString(1495);
            // 
            // __txtFilterAvailable
            // 
            resources.ApplyResources(this.__txtFilterAvailable, StringTable.GetResourceString(3717));
            this.__txtFilterAvailable.Name = StringTable.GetResourceString(3717);
            this.__txtFilterAvailable.TextChanged += new System.EventHandler(this.m_txtFilterAvailable_TextChanged);
            // 
            // __lblFilterAvailable
            // 
            resources.ApplyResources(this.__lblFilterAvailable, StringTable.GetResourceString(13583));
            this.__lblFilterAvailable.Name = StringTable.GetResourceString(13583);
            // 
            // __pnlAssigned
            // 
            this.__pnlAssigned.Controls.Add(this.__lvwAssigned);
            this.__pnlAssigned.Controls.Add(this.__pnlAssignedFilter);
            this.__pnlAssigned.Controls.Add(this.__lblAssigned);
            resources.ApplyResources(this.__pnlAssigned, StringTable.GetResourceString(317170));
            this.__pnlAssigned.Name = StringTable.GetResourceString(317170);
            // 
            // __lvwAssigned
            // 
            this.__lvwAssigned.AllowColumnReorder = true;
            this.__lvwAssigned.AllowDrop = true;
            this.__lvwAssigned.AllowMultiColumnSort = true;
            this.__lvwAssigned.AllowMultiSelect = true;
            this.__lvwAssigned.ColumnSortColor = System.Drawing.Color.WhiteSmoke;
            resources.ApplyResources(this.__lvwAssigned, StringTable.GetResourceString(317197));
            this.__lvwAssigned.HideSelection = false;
            this.__lvwAssigned.ItemContextMenuStrip = this.__tsmnEntityToCaseFile;
            this.__lvwAssigned.Name = StringTable.GetResourceString(317197);
            this.__lvwAssigned.NonReorderableColumnsFromLeft = 1;
            this.__lvwAssigned.VerticalScrollBarValue = 0;
            this.__lvwAssigned.SelectedItemsChanged += new System.EventHandler(this.m_lvwLower_SelectedItemsChanged);
            this.__lvwAssigned.PopItemContextMenu += new ClvListViewEventHandler(this.m_lvw_PopItemContextMenu);
            this.__lvwAssigned.ItemDrag += new ItemDragEventHandler(this.m_lvwLower_ItemDrag);
            this.__lvwAssigned.DragDrop += new DragEventHandler(this.m_lvwLower_DragDrop);
            this.__lvwAssigned.DragOver += new DragEventHandler(this.m_lvwLower_DragOver);
            this.__lvwAssigned.DoubleClick += new System.EventHandler(this.m_lvwLower_DoubleClick);
            // 
            // __pnlAssignedFilter
            // 
            this.__pnlAssignedFilter.Controls.Add(this.__txtFilterAssigned);
            this.__pnlAssignedFilter.Controls.Add(this.__lblFilterAssigned);
            resources.ApplyResources(this.__pnlAssignedFilter, StringTable.GetResourceString(4068));
            this.__pnlAssignedFilter.Name = StringTable.GetResourceString(4068);
            // 
            // __txtFilterAssigned
            // 
            resources.ApplyResources(this.__txtFilterAssigned, StringTable.GetResourceString(317220));
            this.__txtFilterAssigned.Name = StringTable.GetResourceString(317220);
            this.__txtFilterAssigned.TextChanged += new System.EventHandler(this.m_txtFilterAssigned_TextChanged);
            // 
            // __lblFilterAssigned
            // 
            resources.ApplyResources(this.__lblFilterAssigned, StringTable.GetResourceString(83826));
            this.__lblFilterAssigned.Name = StringTable.GetResourceString(83826);
            // 
            // __splitter
            // 
            this.__splitter.BorderStyle = BorderStyle.None;
            this.__splitter.Controls.Add(this.__btnAdd);
            this.__splitter.Controls.Add(this.__btnRemove);
            this.__splitter.Cursor = Cursors.VSplit;
            resources.ApplyResources(this.__splitter, StringTable.GetResourceString(85213));
            this.__splitter.MinExtra = 230;
            this.__splitter.MinSize = 320;
            this.__splitter.Name = StringTable.GetResourceString(85213);
            this.__splitter.SplitPosition = 320;
            this.__splitter.TabStop = false;
            this.__splitter.SizeChanged += new System.EventHandler(this.m_layoutBottom_SizeChanged);
            // 
            // LinkAssignmentEditor
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.__pnlAssigned);
            this.Controls.Add(this.__splitter);
            this.Controls.Add(this.__pnlAvailable);
            this.Name = StringTable.GetResourceString(317253);
            resources.ApplyResources(this, StringTable.GetResourceString(1508));
            this.__pnlAvailableOptions.ResumeLayout(false);
            this.__pnlAvailableOptions.PerformLayout();
            this.__tsmnEntityToCaseFile.ResumeLayout(false);
            this.__pnlAvailable.ResumeLayout(false);
            this.__pnlAvailable.PerformLayout();
            this.__pnlAvailableFilter.ResumeLayout(false);
            this.__pnlAvailableFilter.PerformLayout();
            this.__pnlAssigned.ResumeLayout(false);
            this.__pnlAssignedFilter.ResumeLayout(false);
            this.__pnlAssignedFilter.PerformLayout();
            this.__splitter.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region Nested types

        /// <summary>
        /// A link owner together with the link targets it is linked to
        /// </summary>
        private sealed class LinkGroup
        {
            /// <summary>
            /// Starts with an empty Links list; AddTargetsToEntity may replace the list as a whole.
            /// </summary>
            public LinkGroup(Entity linkOwner)
            {
                LinkOwner = linkOwner;
                Links = new List<Entity>();
            }

            public Entity LinkOwner { get; set; }

            public IList<Entity> Links { get; set; }
        }

        /// <summary>
        /// An item belongs if it belongs to all contained filters
        /// </summary>
        private sealed class CompositeFilter : IClvFilter
        {
            private readonly IList<IClvFilter> m_filters = new List<IClvFilter>();

            public IList<IClvFilter> Filters
            {
                get
                {
                    return m_filters;
                }
            }

            /// <summary>
            /// Logical AND over all filters; with no filters, every item belongs.
            /// </summary>
            public bool Belongs(ClvItem o)
            {
                foreach (IClvFilter filter in m_filters)
                {
                    if (!filter.Belongs(o))
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Matches the search terms against the texts of the item's columns
        /// </summary>
        private sealed class SearchFilter : IClvFilter
        {
            private TextMatchOptions m_options;

            public SearchFilter(TextMatchOptions options)
            {
                m_options = options;
            }

            public string[] SearchTerms { get; set; }

            /// <summary>
            /// With no terms, every row passes. A row with no cells fails; otherwise it passes when
            /// any cell's text yields a match.
            /// </summary>
            public bool Belongs(ClvItem item)
            {
                if (item == null)
                    return false;

                if (SearchTerms == null || SearchTerms.Length == 0)
                    return true;

                if (item.SubItems.Count == 0)
                    return false;

                for (int i = 0; i < item.SubItems.Count; i++)
                {
                    string text = item.SubItems[i].Text;
                    StringMatch[] matches = EntitySearch.SearchText(text, m_options, SearchTerms);
                    if (matches.Length != 0)
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Matches the search terms against the texts of the item's columns and those of its child items
        /// </summary>
        private sealed class RecursiveSearchFilter : IClvFilter
        {
            private TextMatchOptions m_options;

            public RecursiveSearchFilter(TextMatchOptions options)
            {
                m_options = options;
            }

            public string[] SearchTerms { get; set; }

            /// <summary>
            /// Like SearchFilter, but a row also passes when any descendant row matches, so parents
            /// of matching rows stay visible in the tree.
            /// </summary>
            public bool Belongs(ClvItem item)
            {
                if (item == null)
                    return false;

                if (SearchTerms == null || SearchTerms.Length == 0)
                    return true;

                if (item.SubItems.Count == 0)
                    return false;

                return MatchesRecursive(item);
            }

            /// <summary>
            /// Checks the row's own cells first, then recurses into each child; the recursion depth
            /// follows the tree depth.
            /// </summary>
            private bool MatchesRecursive(ClvItem item)
            {
                for (int i = 0; i < item.SubItems.Count; i++)
                {
                    string text = item.SubItems[i].Text;
                    StringMatch[] matches = EntitySearch.SearchText(text, m_options, SearchTerms);
                    if (matches.Length != 0)
                        return true;
                }

                foreach (ClvItem child in item.Items)
                {
                    if (MatchesRecursive(child))
                        return true;
                }

                return false;
            }
        }

        #endregion
    }
}
