/*
 * Shows case-file entities in a custom list view, either the children of one owner entity
 * (LoadEntities) or the entities that point at something through back links (ShowBackLinks), and
 * reports the user's selection to listeners. One shared panel comes from Instance. Setting
 * CaseFile subscribes to case-file events, and LoadEntities subscribes to the owner's child events
 * and to each shown entity's PropertiesChanged, so rows are added, refreshed or removed as the
 * data changes. When the owner's contained type can nest within itself, rows come from a flattened
 * walk of every nesting level, and case-file-wide add events take over from the owner's child
 * events. Command-manager transaction events defer deletion cleanup and column auto-sizing until
 * the transaction ends, and column widths and sort order are saved per item type before each
 * switch of list and before the configuration is serialized.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using Tordaza.BowTieXP.Data;
using System.Text;
using System.Collections;
using System.ComponentModel;
using System;
using Tordaza.Windows.Forms;
using Tordaza.BowTieXP.Data.UI;

namespace ActionEnumeration
{

	#region BowTieCaseFilesView
	public sealed class EntityTreePanel : UserControl, IBowTieDockableControl, IEntitySelector, IDragDropControl
	{
        #region Variables
        /// <summary>
        /// DPI last applied by UpdateDpiDependentResources; it stays 0 until the constructor calls
        /// that method.
        /// </summary>
        int currentDpi = 0;
        Tordaza.Windows.Forms.ClvListView listView;
        Label infoLabel;
        ToolTip toolTip;
        PictureBox exportPictureBox;
        /// <summary>
        /// The single panel handed out by Instance; the constructor is private, so no other
        /// instance can be made.
        /// </summary>
        static EntityTreePanel instance;
        bool needsRefreshOnOpen = false;
        bool isOpen = true;
        /// <summary>
        /// Cached result of BuildSelectionContext, rebuilt on each selection change and at the end
        /// of each LoadEntities; GetCurrentSelectionContext builds it on demand while it is null.
        /// </summary>
        EntitySelectionContext currentSelectionContext = null;
        readonly bool isDesignMode = System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime;
        /// <summary>
        /// True between the command manager's TransactionBegun and TransactionEnded; while set,
        /// OnSelectionChanged does nothing and deletion cleanup and auto-sizing are only flagged as
        /// pending.
        /// </summary>
        bool inTransaction = false;
        BowTieCaseFile caseFile = null;
        /// <summary>
        /// Owner and list are set together by LoadEntities when both are given and the owner is
        /// licensed; otherwise both are null, which is also the case in back-link mode.
        /// </summary>
        Entity ownerEntity = null;
        IBowTieList entityList = null;
        /// <summary>
        /// Arguments of the last ShowBackLinks call, kept so OnDescriptionsChanged can rebuild the
        /// same view; ResetBackLinkState nulls them and sets the limit to -1.
        /// </summary>
        PropertyBackLink[] currentPropertyBackLinks = null;
        BackLink[] currentBackLinks = null;
        int currentBackLinkLimit = -1;
        /// <summary>
        /// Type of the shown rows: the list's item type, the container's contained type, or
        /// typeof(BackLink) in back-link mode; null when nothing is shown. It is also the key of
        /// the saved column layout.
        /// </summary>
        Type listItemType = null;
        /// <summary>
        /// Cleared while the list is emptied and refilled, so SelectedItemsChanged raised by that
        /// work does not reach OnSelectionChanged.
        /// </summary>
        bool selectionNotificationsEnabled = true;
        /// <summary>
        /// Set when a case-file deletion arrives during a transaction; OnTransactionEnded then
        /// replays the cleanup.
        /// </summary>
        bool deletionPending = false;
        bool autoSizePending = false;
        System.ComponentModel.IContainer components = null;
        #endregion
        #region IEntitySelector Members
        /// <summary>
        ///		Call this method to inform the selection box and preview box or the growl box that something has
        ///		been either selected or unselected.
        /// </summary>
        /// <remarks>
        ///		Note: This method fires a SelectionChanged event itself - don't fire it yourself!
        /// </remarks>
        public void OnSelectionChanged()
        {
            // Inside a transaction the cached context is left as it is and no event is raised.
            if (inTransaction) return;
            // Rebuilt before raising the event so a handler that calls GetCurrentSelectionContext
            // sees the new selection.
            this.currentSelectionContext = BuildSelectionContext();
            if (SelectionChanged != null) SelectionChanged(this, new EventArgs());
        }
        #endregion

        #region IBowTieDockableControl & IBowTieEntitySelectorControl Members

        public bool IsOpen
        {
            get => this.isOpen;
            set {
                if (this.isOpen != value)
                {
                    this.isOpen = value;
                    if (this.isOpen && this.needsRefreshOnOpen)
                    {
                        this.needsRefreshOnOpen = false;
                    }
                }
            }
        }

        public EntitySelectionContext GetCurrentSelectionContext()
        {
            // Built lazily, so a caller asking before any selection change still gets the current
            // rows.
            if (currentSelectionContext == null) currentSelectionContext = BuildSelectionContext();
            return currentSelectionContext;
        }
        #endregion
        #region IDragDropControl Members
        public Control Control => this;
        /// <summary>
        /// Can dragged objects be dragged out again?
        /// </summary>
        public bool CanDragOut => true;

        /// <summary>
        /// Specifies whether dropped entities will be added to the Scrap Book.
        /// </summary>
        public bool AcceptScrapBookDrop => false;
        /// <summary>
        /// Drops onto this panel offer a link by default.
        /// </summary>
        public DragDropEffects DefaultEffects => DragDropEffects.Link;

        public void OnDraggingOver(Type[] types)
		{
		}
		#endregion
		#region Private Methods
		/// <summary>
		/// Collects the selected rows whose entity is still in the case-file tree. Each one is
		/// added together with the shown list as its collection, except in flattened mode or when
		/// no owner is loaded: flattened rows come from several nested collections and are not all
		/// members of entityList, so there they are added without a list.
		/// </summary>
		EntitySelectionContext BuildSelectionContext()
		{
			IBowTieList list = this.entityList;
			List<Entity> entityList = new List<Entity>();

            foreach (ClvItem item in this.listView.SelectedItems)
            {
                // Both loaders put an Entity in every row's Tag, so the cast holds for any row.
                Entity entity = (Entity)item.Tag;
                if (entity.IsPartOfCaseFileTree) entityList.Add(entity);
            }

            if (this.isFlattenedHierarchy || this.ownerEntity == null)
            {
                list = null;
            }


            EntitySelectionContext selContext = new EntitySelectionContext();
			foreach (Entity e in entityList)
			{
				if (list != null) selContext.Add(e, list);
				else selContext.Add(e);
			}
			return selContext;
		}
		#endregion

        #region Scaling
        /// <summary>
        /// WinForms calls this when the control's DPI changes; the base rescale runs first, then
        /// the images are rebuilt for the new DPI.
        /// </summary>
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            this.UpdateDpiDependentResources(deviceDpiOld, deviceDpiNew);
        }

        void UpdateDpiDependentResources(int oldDpi, int newDpi)
        {
            // In the designer the entity image list is not loaded.
            if (!this.isDesignMode)
           {
               this.listView.SmallImageList = Icons.Inst.GetEntityTreeSmallImageList(this);
           }
           // The export icon is re-rendered from SVG at a 16 px logical size for the current DPI.
           DpiTools.UpdateOptionalImageFromSvg(this.exportPictureBox, 16, null);

            this.currentDpi = newDpi;

        }
        #endregion

        #region Singleton

        /// <summary>
        /// Created on first access; every later call returns the same panel.
        /// </summary>
        public static EntityTreePanel Instance {
			get {
				if (instance == null) instance = new EntityTreePanel();
				return instance;
			}
		}
		#endregion


        /// <summary>
        /// Intercepts Key Strokes - Overrided by other classes e.g. Form - to fire commands
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Main-menu shortcuts get the first chance at a key; if they handle it, it goes no
            // further.
            if (Tordaza.BowTieXP.Config.Inst.ProcessCmdKeyForMainMenu(this, ref msg, keyData)) return true;
            else return base.ProcessCmdKey(ref msg, keyData);
        }


        /// <summary>
        /// Restore the saved column layout and save it again before the configuration is written.
        /// </summary>
        void InitializeColumnLayout()
        {
            // At construction listItemType is still null, so this restore returns at once; the
            // subscription below is what lets the layout be written out later.
            RestoreColumnLayout();

            // A static event, so the layout is saved whenever the configuration is serialized for
            // as long as the panel exists.
            Tordaza.BowTieXP.Config.BeforeSerialize += new EventHandler(OnConfigBeforeSerialize);			// Config.BeforeSerialize() event handler
        }

        void OnConfigBeforeSerialize(object sender, EventArgs e)
        {

            // Save the column layout if a list is shown
            if (listItemType != null) SaveColumnLayout();
        }

        /// <summary>
        /// The store key is the shared resource string plus the item type's full name, so each item
        /// type keeps its own widths and sort order.
        /// </summary>
        void SaveColumnLayout()
        {
            if (listItemType == null) return;
            ViewStateStore.Instance.SaveColumnWidths(this.listView, StringTable.GetResourceString(376683), listItemType.FullName);
            ViewStateStore.Instance.CaptureSort(this.listView, StringTable.GetResourceString(376683), listItemType.FullName);
        }

        void RestoreColumnLayout()
        {
            if (listItemType == null) return;
            ViewStateStore.Instance.TryRestoreColumnWidths(this.listView, StringTable.GetResourceString(376683), listItemType.FullName);
            ViewStateStore.Instance.RestoreSort(this.listView, StringTable.GetResourceString(376683), listItemType.FullName);
        }

        void OnTransactionBegun(object sender, EventArgs e)
        {
            this.inTransaction = true;
        }

        /// <summary>
        /// Replays work that was deferred during the transaction; the deletion cleanup runs first,
        /// so auto-sizing measures only the rows that remain.
        /// </summary>
        void OnTransactionEnded(object sender, EventArgs e)
        {
            this.inTransaction = false;
            // Null arguments are fine here because OnCaseFileEntityDeleted reads neither sender
            // nor event args.
            if (this.deletionPending) OnCaseFileEntityDeleted(null, null);

            if (this.autoSizePending) AutoSizeColumns();

        }

        #region Constructor
        EntityTreePanel()
        {
            // Controls have to exist before anything below touches listView.
            InitializeComponent();


            Tordaza.BowTieXP.CommandManager.Inst.TransactionBegun += new EventHandler(OnTransactionBegun);
            Tordaza.BowTieXP.CommandManager.Inst.TransactionEnded += new EventHandler(OnTransactionEnded);
                            
            InitializeColumnLayout();

            // The same DPI is passed as old and new just to load the images at the current DPI.
            this.UpdateDpiDependentResources(this.GetDeviceDpi(), this.GetDeviceDpi());
        }
		#endregion








		#region Private/Protected Variables
		/// <summary>
		/// Shown when a row is right-clicked; the host needs to assign it before that happens.
		/// </summary>
		ContextMenuStrip entityContextMenuStrip = null;
        public ContextMenuStrip EntityContextMenuStrip
        {
            get => entityContextMenuStrip; 
            set { entityContextMenuStrip = value; }
        }
        #endregion

        public BowTieCaseFile CaseFile
        {
            get => caseFile; 
            set
            {
				// Setting the same case file again does nothing; otherwise the old file's handlers
				// are removed before the new file's are added, so events from only one file reach
				// the panel.
				if (caseFile != value)
				{
					if (caseFile != null)
					{
                        caseFile.TypeOrPropertyDescriptionChanged-= new EventHandler(OnDescriptionsChanged);
                        caseFile.EntityAdded -= new EntityAddedEventHandler(OnCaseFileEntityAdded);
                        caseFile.EntityDeleted -= new EntityDeletedEventHandler(OnCaseFileEntityDeleted);
                        caseFile.RiskMatrixDataChanged -= new RiskMatrixDataChangedHandler(OnDescriptionsChanged);
                        caseFile.OnlineStatusDataRecalculated -= new EventHandler(OnOnlineStatusDataRecalculated);
                    }

                    caseFile = value;

                    if (caseFile != null)
					{
                        caseFile.TypeOrPropertyDescriptionChanged +=new EventHandler(OnDescriptionsChanged);
                        caseFile.EntityAdded += new EntityAddedEventHandler(OnCaseFileEntityAdded);

                        caseFile.EntityDeleted += new EntityDeletedEventHandler(OnCaseFileEntityDeleted);
                        
                        caseFile.RiskMatrixDataChanged +=new RiskMatrixDataChangedHandler(OnDescriptionsChanged);
						caseFile.OnlineStatusDataRecalculated += new EventHandler(OnOnlineStatusDataRecalculated);
                    }
                    // The display is cleared even when the new value is null, so no rows from the
                    // previous case file remain.
                    ClearDisplay();
                }
            }
		}

		private void OnOnlineStatusDataRecalculated(object sender, EventArgs e)
		{
			// Only rows whose entity implements IHasOnlineCriteria are refreshed through
			// UpdateItem.
			foreach (ClvItem item in this.listView.Items)
			{
				if (item.Tag is IHasOnlineCriteria)
				{
					UpdateItem(item);
                }
			}
		}

		void OnDescriptionsChanged(object sender, EventArgs e)
        {
            // Back-link mode: the saved arguments are copied to locals first, because ClearDisplay
            // goes through LoadEntities and ResetBackLinkState nulls the fields before the rebuild
            // could read them.
            if (this.entityList == null && listItemType == typeof(Tordaza.BowTieXP.Data.BackLink))
            {
                Tordaza.BowTieXP.Data.PropertyBackLink[] propertyBackLinks = this.currentPropertyBackLinks;
                Tordaza.BowTieXP.Data.BackLink[] backLinks = this.currentBackLinks;
                int relationshipDepth = this.currentBackLinkLimit;

                ClearDisplay();

                ShowBackLinks(propertyBackLinks, backLinks, relationshipDepth);
            }
            else if (this.listView.Columns.Count > 0 && this.entityList.Count > 0)
            {
                // In entity-list mode only the column headers are rebuilt, using the first entity
                // of the list as the template, so the header texts pick up the new descriptions;
                // row texts are left as they are.
                Entity entity = (Entity)this.entityList[0];

                this.listView.BeginUpdate();
                this.listView.Columns.Clear();

                // Headers and rows are both wrapped by ListItemHelper
                // (AddInvisibleRelationshipNameColumn and AddInvisibleRelationshipNameItem), so
                // their column counts stay aligned.
                ClvColumnHeader[] columns = ListItemHelper.AddInvisibleRelationshipNameColumn(entity.CreateColumnHeaders());
                this.listView.Columns.AddRange(columns);

                this.listView.EndUpdate();

                RaiseEntityListChanged();
            }
            // New columns start at default widths, so the saved widths and sort for this item type
            // are applied again.
            RestoreColumnLayout();
        }


        public void ClearDisplay()
        {
            // LoadEntities(null, null) saves the current layout, detaches every handler, empties
            // the list and clears owner and list.
            this.infoLabel.Visible = false;
            LoadEntities(null, null);
        }

        #region ShowBackLinks
        void ResetBackLinkState()
        {
            this.currentPropertyBackLinks = null;
            this.currentBackLinks = null;
            this.currentBackLinkLimit = -1;
        }

        /// <summary>
        /// Four string columns, filled by ShowBackLinks as SubItems 0 to 3: parent type, parent
        /// name, property or collection, and location.
        /// </summary>
        void SetupBackLinkColumns()
        {
            this.listView.BeginUpdate();
            this.listView.Columns.Clear();
            this.listView.Columns.AddRange(new ClvColumnHeader[] {
                new ClvColumnHeader(){Text = ReportListViewIds.MainListView_ParentType, SortDataType = SortDataType.String},
                new ClvColumnHeader(){Text = ReportListViewIds.MainListView_ParentName, SortDataType = SortDataType.String},
                new ClvColumnHeader(){Text = ReportListViewIds.MainListView_PropertyName, SortDataType = SortDataType.String},
                new ClvColumnHeader(){Text = ReportListViewIds.MainListView_Info, SortDataType = SortDataType.String}});
            this.listView.EndUpdate();
        }

        /// <summary>
        /// This overload is used to fill a list with entities which have certain properties
        /// (and certain objects within such properties)
        /// </summary>
        public void ShowBackLinks(PropertyBackLink[] propertyBackLinks, BackLink[] backLinks)
        {
            // A limit of 0 means no limit.
            ShowBackLinks(propertyBackLinks, backLinks, 0);
        }

        /// <summary>
        /// This overload is used to fill a list with entities which have certain properties
        /// (and certain objects within such properties)
        /// </summary>
        public void ShowBackLinks(
                PropertyBackLink[] propertyBackLinks, BackLink[] backLinks,
                int limit)
        {
            DetachEntityHandlers();

            ClearDisplay();

            // Set after ClearDisplay because LoadEntities resets it to null; this value marks
            // back-link mode for UpdateItem, OnOwnerChildAdded and OnDescriptionsChanged.
            this.listItemType = typeof(Tordaza.BowTieXP.Data.BackLink);

            // Also stored after ClearDisplay, since the ResetBackLinkState inside it would null
            // them.
            this.currentPropertyBackLinks = propertyBackLinks;
            this.currentBackLinks = backLinks;
            this.currentBackLinkLimit = limit;

            this.infoLabel.Visible = true;
            SetupBackLinkColumns();
            // Each of the two arrays is limited on its own, as count is reset before the second
            // loop: with limit 3 and five entries in each array, at most 3 + 3 rows are shown.
            int count = 0;
            if (propertyBackLinks != null)
            {
                foreach (Tordaza.BowTieXP.Data.PropertyBackLink backLink in propertyBackLinks)
                {
                    // Skipped entries (on the clipboard or unlicensed) do not count toward the
                    // limit.
                    if (backLink.IsOnClipboard) continue;
                    Entity parentEntity = backLink.PropertyOwner;
                    if (!Entity.CheckEntityLicensed(parentEntity)) continue;
                    // The first column holds the parent's type description; the padding makes sure
                    // SubItems 1 to 3 exist before they are written.
                    ClvItem item = new ClvItem(parentEntity.GetTypeDescription());
                    while (item.SubItems.Count < this.listView.Columns.Count) item.SubItems.Add(new ClvSubItem(""));

                    item.SubItems[1].Text = parentEntity.Text;

                    // Lets a change to the parent refresh its row through
                    // OnEntityPropertiesChanged and UpdateItem, which in this mode rewrites only
                    // columns 0 and 1.
                    parentEntity.PropertiesChanged += new EventHandler(OnEntityPropertiesChanged);
                    TypeDescription typeDesc = parentEntity.OwningBowTieCaseFile.GetTypeDescriptionObject(parentEntity.GetType());

                    // Shows the case file's description for the property name rather than the raw
                    // name.
                    item.SubItems[2].Text = typeDesc.GetPropertyDescription(backLink.PropertyName);
                    item.Tag = parentEntity;
                    if (backLink.IsOnClipboard) item.BackColor = Color.LightGray;
                    item.ImageIndex = (int)parentEntity.TreeViewImageIndex;
                    item.SelectedImageIndex = (int)parentEntity.TreeViewImageIndex;
                    item.SubItems[3].Text = this.GetLocationInfo(parentEntity);
                    this.listView.Items.Add(item);
                    count++;
                    // Checked after adding, so at most limit rows come from this array.
                    if (limit > 0 && count >= limit) break;
                }
            }
            count = 0;
            if (backLinks != null)
            {
                foreach (Tordaza.BowTieXP.Data.BackLink backLink in backLinks)
                {
                    if (backLink.IsOnClipboard) continue;
                    if (!Entity.CheckEntityLicensed(backLink.Parent)) continue;
                    ClvItem item = new ClvItem(backLink.Parent.GetTypeDescription());
                    while (item.SubItems.Count < this.listView.Columns.Count) item.SubItems.Add(new ClvSubItem(""));
                    item.SubItems[1].Text = backLink.Parent.Text;
                    // For collection back links, column 2 shows the plural type description of the
                    // collection's item type.
                    item.SubItems[2].Text = backLink.Parent.OwningBowTieCaseFile.GetPluralTypeDescription(backLink.CollectionInParent.ItemType);
                    item.SubItems[3].Text = this.GetLocationInfo(backLink.Parent);
                    backLink.Parent.PropertiesChanged += new EventHandler(OnEntityPropertiesChanged);
                    item.Tag = backLink.Parent;
                    if (backLink.IsOnClipboard) item.BackColor = Color.LightGray;
                    item.ImageIndex = (int)backLink.Parent.TreeViewImageIndex;
                    item.SelectedImageIndex = (int)backLink.Parent.TreeViewImageIndex;
                    this.listView.Items.Add(item);
                    count++;
                    if (limit > 0 && count >= limit) break;
                }
            }
            // Restores the layout saved under the BackLink type.
            RestoreColumnLayout();
            this.listView.EndUpdate();
            this.PositionExportButton();
        }

        /// <summary>
        /// Builds up to two lines from the entity's path: the path's first entity, then,
        /// tab-indented, the second one unless that is the entity itself. For a path [A, B, C]
        /// asked for C this gives "A's type: A" and "\tB's type: B"; for [A, C] only the A line. A
        /// null entity or an empty path gives an empty string.
        /// </summary>
        string GetLocationInfo(Entity entity)
        {
            string text = "";
            if (entity == null) return text;
            Entity[] path = EntityUtility.Inst.GetPathTo(entity, true);
            if (path == null || path.Length == 0) return text;
            Entity topEntity = path[0];

            StringBuilder desc = new StringBuilder();
            
            desc.Append(topEntity.GetTypeDescription() + ": " + topEntity.Text + "\r\n");
            if (path.Length > 1 && path[1] != entity)
            {
                desc.Append("\t");
                desc.Append(
                path[1].GetTypeDescription() + ": " + path[1].Text + "\r\n");
            }
            text = desc.ToString();
            return text;
        }
        #endregion

        /// <summary>
        /// True when any non-linked child collection of the type holds items of that same type,
        /// meaning items of this type can contain items of their own kind.
        /// </summary>
        bool IsSelfNestingType(Type type)
        {
            EntityChildCollectionInfo[] infos = Entity.GetNonLinkedChildCollectionInfosForType(type);
            foreach (EntityChildCollectionInfo info in infos)
            {
                if (info.CollectionItemType == type)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the contained entities, flattened into one list if the contained type can nest within itself.
        /// </summary>
        System.Collections.IList FlattenContents(ContainerEntity container)
        {
            IBowTieList containedCollection = container.ContainedCollection;
            // Not self-nesting: the contained collection itself is shown, unchanged.
            if (!IsSelfNestingType(containedCollection.ItemType)) return containedCollection;
            List<Entity> entityList = new List<Entity>();
            FlattenContents(containedCollection, entityList);
            return entityList;
        }

        /// <summary>
        /// Depth-first pre-order walk: each entity is followed by its descendants, and only the
        /// first matching child collection of each entity is followed. For A holding A1 (which
        /// holds A1a) and A2 the result is A, A1, A1a, A2.
        /// </summary>
        void FlattenContents(IBowTieList source, List<Entity> result)
        {
            Type type = source.ItemType;
            foreach (Entity entity in source)
            {
                result.Add(entity);
                foreach (EntityChildCollectionInfo info in entity.GetNonLinkedChildCollectionInfos())
                {
                    if (info.CollectionItemType == type)
                    {
                        FlattenContents(info.Collection, result);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Main entry for showing an owner's list; passing nulls, or an unlicensed owner, leaves an
        /// empty panel with owner and list cleared.
        /// </summary>
        public void LoadEntities(Entity owner, IBowTieList list)
        {
            // Saved before listItemType is changed, so the layout is stored under the type that
            // was shown.
            if (this.listItemType != null) SaveColumnLayout();

            selectionNotificationsEnabled = false;
            this.listItemType = null;

            ResetBackLinkState();

            this.infoLabel.Visible = false;
            this.exportPictureBox.Visible = false;

            Cursor oldCursor = Cursor.Current;
            // The previous cursor is put back once the list is filled.
            Cursor.Current = Cursors.WaitCursor;

            this.listView.BeginUpdate();

            // Runs before the rows are cleared and before ownerEntity is replaced, because it
            // walks the current rows and the current owner to remove their handlers.
            DetachEntityHandlers();

            this.listView.Clear(true);

            // Reset for every load; it is set again only in the self-nesting container case below.
            this.isFlattenedHierarchy = false;
            if (owner != null && list != null && Entity.CheckEntityLicensed(owner))
            {
                this.ownerEntity = owner;
                this.entityList = list;

                System.Collections.IList entities = list;
                // Default row type; a container replaces it with its contained item type.
                this.listItemType = list.ItemType;

                // These owner subscriptions are removed by DetachEntityHandlers on the next load.
                owner.Deleted += new EntityDeletedEventHandler(OnOwnerDeleted);

                owner.CollectionReordered += new CollectionReorderedEventHandler(OnOwnerCollectionReordered);

                owner.ChildAdded += new ChildAddedEventHandler(OnOwnerChildAdded);
                owner.ChildDeleted += new ChildDeletedEventHandler(OnOwnerChildDeleted);

                if (owner is ContainerEntity)
                {
                    this.listItemType = ((ContainerEntity)owner).ContainedItemType;
                    // Self-nesting contents are flattened; from then on the owner's child events
                    // are ignored and OnCaseFileEntityAdded adds new rows.
                    if (this.listItemType != null && IsSelfNestingType(listItemType))
                    {
                        entities = FlattenContents((ContainerEntity)owner);
                        this.isFlattenedHierarchy = true;
                    }
                }

                AddEntityItems(entities);
             }
            else
            {
                this.ownerEntity = null;
                this.entityList = null;
            }

            RestoreColumnLayout();
            this.listView.EndUpdate();
            PositionExportButton();
            Cursor.Current = oldCursor;

            // Listeners are told only when the panel has focus; otherwise the cache is still
            // refreshed on the next line.
            if (this.Focused) OnSelectionChanged();		// Tell anyone who cares

            // Refreshed here as well because OnSelectionChanged does nothing inside a transaction.
            this.currentSelectionContext = BuildSelectionContext();
            selectionNotificationsEnabled = true;
            RaiseEntityListChanged();            // Tell interested parties
        }

        /// <summary>
        /// Columns come from the first licensed entity, so the entities of one list are expected to
        /// share its column layout; unlicensed entities get no row, and if none is licensed no
        /// columns are added.
        /// </summary>
        void AddEntityItems(System.Collections.IList list)
        {
            bool haveAddedColumns = false;
            foreach (Entity entity in list)
            {
                if (!Entity.CheckEntityLicensed(entity)) continue;
                if (!haveAddedColumns)
                {
                    haveAddedColumns = true;

                    // Add the columns the first time an entity is added to the list view
                    ClvColumnHeader[] columns = ListItemHelper.AddInvisibleRelationshipNameColumn(entity.CreateColumnHeaders());
                    this.listView.Columns.AddRange(columns);

                }
                ClvItem item = ListItemHelper.AddInvisibleRelationshipNameItem(entity.CreateListViewItem());
                item.Tag = entity;
                item.ImageIndex = (int)entity.TreeViewImageIndex;
                item.SelectedImageIndex = (int)entity.TreeViewImageIndex;

                this.listView.Items.Add(item);
                entity.PropertiesChanged += new EventHandler(OnEntityPropertiesChanged);
            }
        }

        void DetachEntityHandlers()
        {
            if (this.ownerEntity != null)
            {
                this.ownerEntity.Deleted -= new EntityDeletedEventHandler(OnOwnerDeleted);

                this.ownerEntity.CollectionReordered -= new CollectionReorderedEventHandler(OnOwnerCollectionReordered);

                this.ownerEntity.ChildAdded -= new ChildAddedEventHandler(OnOwnerChildAdded);
                this.ownerEntity.ChildDeleted -= new ChildDeletedEventHandler(OnOwnerChildDeleted);
            }

            foreach (ClvItem item in this.listView.Items)
            {
                Entity entity = (Entity)item.Tag;
                entity.PropertiesChanged -= new EventHandler(OnEntityPropertiesChanged);
            }
        }

        void OnListSelectedItemsChanged(object sender, EventArgs e)
        {
            if (selectionNotificationsEnabled) OnSelectionChanged();
        }

        /// <summary>
        /// The row under the mouse comes first, then the other selected rows without duplicates;
        /// nothing is raised when no entity is found.
        /// </summary>
        void OnListDoubleClick(object sender, EventArgs e)
        {
            List<Entity> relevantEntities = new List<Entity>();
            // Always add the item under the mouse
            ClvSubItem item = listView.GetItemUnderMouse();
            if (item != null)
            {
                Entity entity = (item.Item.Tag as Entity);
                if (entity != null) relevantEntities.Add(entity);
            }
            foreach (ClvItem selectedItem in this.listView.SelectedItems)
            {
                Entity entity = (selectedItem.Tag as Entity);
                if (entity != null && !relevantEntities.Contains(entity)) relevantEntities.Add(entity);
            }
            if (relevantEntities.Count > 0) RaiseRequestEditEntities(relevantEntities);
        }

        #region ItemDrag
        /// <summary>
        ///	Raised when the user starts dragging items in the list.
        /// </summary>
        public event ItemDragEventHandler ItemDrag;

        /// <summary>
        /// Protected implementation of OnItemDrag: call this to raise the ItemDrag event
        /// </summary>
        protected void OnItemDrag(ItemDragEventArgs e)
        {
            // If there are event listeners, throw the event
            if (ItemDrag != null)
                ItemDrag(this, e);
        }
        /// <summary>
        /// These handlers pass the list view's drag events on as the panel's own events, so a host
        /// that subscribes to the panel sees drags over the list.
        /// </summary>
        void OnListItemDrag(object sender, ItemDragEventArgs e)
        {
            OnItemDrag(e);
        }
        void OnListDragDrop(object sender, DragEventArgs e)
        {
            this.OnDragDrop(e);
        }
        void OnListDragEnter(object sender, DragEventArgs e)
        {
            this.OnDragEnter(e);
        }
        void OnListDragOver(object sender, DragEventArgs e)
        {
            this.OnDragOver(e);
        }
        void OnListDragLeave(object sender, EventArgs e)
        {
            this.OnDragLeave(e);
        }
		#endregion


        #region SelectionChanged
        /// <summary>
        /// Tell others when the selection has changed.
        /// </summary>
        public event EventHandler SelectionChanged;
		#endregion

        void RemoveNestedEntities(System.Collections.IList list)
        {
            List<Entity> tempDeletionList = new List<Entity>();
            foreach (Entity e in list)
            {
                foreach (EntityChildCollectionInfo info in e.GetNonLinkedChildCollectionInfos())
                {
                    if (info.CollectionItemType == e.GetType())
                    {
                        CollectNestedEntities(info.Collection, tempDeletionList);
                        break;
                    }
                }
            }
            foreach (Entity e in tempDeletionList) list.Remove(e);
        }

        void CollectNestedEntities(System.Collections.IList list, List<Entity> result)
        {
            foreach (Entity entity in list)
            {

                foreach (EntityChildCollectionInfo info in entity.GetNonLinkedChildCollectionInfos())
                {
                    if (info.CollectionItemType == entity.GetType())
                    {
                        CollectNestedEntities(info.Collection, result);
                        result.Add(entity);
                        break;
                    }
                }
            }
        }

        #region RequestEditEntities Event
        /// <summary>
        ///  Raised when entities should be opened for editing
        /// </summary>
        public event RequestEditEntitiesEventHandler RequestEditEntities;

        /// <summary>
        /// Raised only when someone has subscribed; the list is passed to the handlers as given.
        /// </summary>
        public void RaiseRequestEditEntities(List<Entity> entities)
        {
            if (this.RequestEditEntities != null)
            {
                RequestEditEntitiesEventArgs e = new RequestEditEntitiesEventArgs(entities);
                RequestEditEntities(this, e);
            }
        }
		#endregion RequestEditEntities Event

		#region  EntityListChanged Event
        public event EntityListChangedHandler EntityListChanged;
        /// <summary>
        ///	This class represents the EntityListChangedHandler event arguments
        /// </summary>
        public sealed class EntityListEventArgs:System.EventArgs
		{
            /// <summary>
            /// The list being shown, or null after a clear or in back-link mode.
            /// </summary>
            public IBowTieList entityList = null;
			public EntityListEventArgs(IBowTieList list)
			{
                this.entityList = list;
			}
		}

		/// <summary>
		/// This delegate type represents the event handlers for the EntityListChanged event
		/// </summary>
        public delegate void EntityListChangedHandler(object sender, EntityListEventArgs e);

		/// <summary>
        /// Helper function to fire the EntityListChanged event
		/// </summary>
		public void RaiseEntityListChanged(object sender, EntityListEventArgs
			e)
		{
            if (EntityListChanged != null) EntityListChanged(sender, e);
		}

		/// <summary>
        /// Helper function to fire the EntityListChanged event, populating the event args with the current value
		/// </summary>
		public void RaiseEntityListChanged()
		{
            RaiseEntityListChanged(this, new EntityListEventArgs(this.entityList));
		}

        #endregion EntityListChanged Event

		#region Entity Events
		/// <summary>
		/// A linear scan of the rows; only the first row holding the entity is refreshed.
		/// </summary>
		void OnEntityPropertiesChanged(object sender, EventArgs e)
		{
			// Get the entity
			Entity entity = (Entity)sender;

			// Find it in the list, and update the list item
			foreach (ClvItem item in this.listView.Items)
			{
				if ((Entity)item.Tag == entity)
				{
					UpdateItem(item);
                    break;
                }
            }
        }

		/// <summary>
		/// Update an item to take its new properties into account
		/// </summary>
		void UpdateItem(ClvItem item)
		{
			// A null item is ignored.
			if (item == null) return;

			Entity entity = (Entity)item.Tag;

			// Fix the image
            item.ImageIndex = (int)entity.TreeViewImageIndex;
			item.SelectedImageIndex = (int)entity.TreeViewImageIndex;

			// Fix the text
			if (this.entityList != null && this.listItemType != typeof(Tordaza.BowTieXP.Data.BackLink))
			{
				// We do this because the selections (e.g. TOMs) can be too complicated to work out quickly: it's easier
				//to create one and use its SubItems property
				ClvItem itemTEMP = ListItemHelper.AddInvisibleRelationshipNameItem(entity.CreateListViewItem());
				while (item.SubItems.Count < itemTEMP.SubItems.Count) item.SubItems.Add(new ClvSubItem());
				while (item.SubItems.Count < this.listView.Columns.Count) item.SubItems.Add(new ClvSubItem(""));
				// Row colors are reset to the list's own first, then the per-subitem colors from
				// the template are applied on top.
				item.SetItemRowColors(this.listView.ForeColor, this.listView.BackColor);
				for (int n = 0; n < itemTEMP.SubItems.Count; n++)
				{
					ClvSubItem itemSubItemDestination = item.SubItems[n];
					itemSubItemDestination.Text = itemTEMP.SubItems[n].Text;
					itemSubItemDestination.BackColor = itemTEMP.SubItems[n].BackColor;
					itemSubItemDestination.ForeColor = itemTEMP.SubItems[n].ForeColor;
				}
			}
			else
			{
                // Back-link mode, or no list loaded: only the type and name columns are rewritten;
                // the property and location columns keep their text.
                item.SubItems[0].Text = entity.GetTypeDescription();
				while (item.SubItems.Count < this.listView.Columns.Count) item.SubItems.Add(new ClvSubItem(""));
				item.SubItems[1].Text = entity.Text;
            }
		}

		void OnOwnerChildDeleted(object sender, ChildDeletedEventArgs e)
		{
            // In flattened mode this handler does nothing.
            if (isFlattenedHierarchy) return;
			// Get the entity
            Entity entity = e.DeletedEntity;

            // Unsubscribed first, then the first row holding the entity is removed.
            entity.PropertiesChanged -= new EventHandler(OnEntityPropertiesChanged);

			// Find it in the list, and remove it
            foreach (ClvItem item in this.listView.Items)
            {
                if ((Entity)item.Tag == entity)
                {
                    this.listView.Items.Remove(item);
                    break;
                }
            }
            // With the last row gone the headers are cleared too, so the next added child
            // recreates them (OnOwnerChildAdded checks for zero columns).
            if (this.listView.Items.Count == 0) this.listView.Columns.Clear();
        }

		void OnOwnerChildAdded(object sender, ChildAddedEventArgs e)
		{
            if (isFlattenedHierarchy) return;

			// Back-link mode has no list to add to.
			if (this.entityList == null && this.listItemType == typeof(BackLink)) return;

			// Only add entities of the listed type that belong to the current owner
			if (e.AddedEntity.GetType() == this.entityList.ItemType
                && e.Collection.Owner == this.ownerEntity)
			{
				// If this is the first item, add the columns.
				if (this.listView.Columns.Count == 0) 
					this.listView.Columns.AddRange(
                        ListItemHelper.AddInvisibleRelationshipNameColumn(
                            e.AddedEntity.CreateColumnHeaders()));
                ClvItem item = ListItemHelper.AddInvisibleRelationshipNameItem(e.AddedEntity.CreateListViewItem());
                item.Tag = e.AddedEntity;
                this.listView.Items.Add(item);
				// UpdateItem needs the Tag set just above; it sets the image indexes and pads the
				// subitems.
				UpdateItem(item);

				// Deferred until the transaction ends when one is running.
				AutoSizeColumns();
                e.AddedEntity.PropertiesChanged += new EventHandler(OnEntityPropertiesChanged);
            }
		}

		void OnOwnerDeleted(object sender, EntityDeletedEventArgs e)
        {
            // Dont delete entities on list if only their links are deleted - i.e. they're copied to the clipboard.
            if (Entity.IsLinkCollection(e.Collection)) return;
			if (this.ownerEntity == sender) ClearDisplay();
        }

		void OnOwnerCollectionReordered(object sender, CollectionReorderedEventArgs e)
		{
            // Reordering the shown collection reloads the whole list in the new order;
            // LoadEntities detaches and re-adds the owner handlers.
            if (this.entityList == e.Collection) LoadEntities(this.ownerEntity, this.entityList);
		}

		void OnCaseFileEntityAdded(object sender, EntityAddedEventArgs e)
		{
			// Only used in flattened mode; an entity of exactly the listed type added to any
			// non-link collection of the case file gets a row appended.
			if (!this.isFlattenedHierarchy) return;
			if (e.AddedEntity.GetType() == this.listItemType
			&& !Entity.IsLinkCollection(e.Collection))
			{
				// If this is the first item, add the columns.
				if (this.listView.Columns.Count == 0) this.listView.Columns.AddRange(
                    ListItemHelper.AddInvisibleRelationshipNameColumn(
                    e.AddedEntity.CreateColumnHeaders()));
				ClvItem item = ListItemHelper.AddInvisibleRelationshipNameItem(e.AddedEntity.CreateListViewItem());
                item.Tag = e.AddedEntity;
                this.listView.Items.Add(item);
				UpdateItem(item);

				AutoSizeColumns();
                e.AddedEntity.PropertiesChanged += new EventHandler(OnEntityPropertiesChanged);
			}

		}

		#region AddedEntity event
		/// <summary>
		/// Set by LoadEntities when a self-nesting container's contents are shown.
		/// </summary>
		bool isFlattenedHierarchy = false;
		void OnCaseFileEntityDeleted(object sender, EntityDeletedEventArgs e)
		{
            // During a transaction only a flag is set; OnTransactionEnded calls this again once
            // the transaction is over.
            if (inTransaction)
            {
                deletionPending = true;
                return;
            }

			deletionPending = false;

            // trying to remove a clvitem while using this drives a .net system bug.
            // create a list of the items and clear after scanning
            List<ClvItem> clvItemlist = new List<ClvItem>();
            // In flattened mode the rows come from nested collections, so they are looked up in
            // the flattened contents.
            System.Collections.IList shownList = this.isFlattenedHierarchy ? FlattenContents((ContainerEntity)this.ownerEntity) : this.entityList;

            foreach (ClvItem item in this.listView.Items)
            {
                // Get the entity on this item
                Entity entity = (Entity)item.Tag;
                bool deletedEntity = false;

                #region Add item to list and remove from event DeletedEntity
                // A row is dropped when its entity has left the case-file tree or, with a list
                // loaded, is no longer among the shown entities.
                if (!entity.IsPartOfCaseFileTree)
                {
                    clvItemlist.Add(item);
                    deletedEntity = true;
                }
                else if (this.entityList != null)	// Otherwise we have to exclude it if it's no longer in a list
                {
                    if (!shownList.Contains(entity))
                    {
                        clvItemlist.Add(item);
                        deletedEntity = true;
                    }
                }

                if (deletedEntity)
                {
                    // If the dropped entity is the owner, the owner's handlers are removed;
                    // otherwise its PropertiesChanged handler is.
                    if (entity == this.ownerEntity)
                    {
                        this.ownerEntity.Deleted -= new EntityDeletedEventHandler(OnOwnerDeleted);

                        this.ownerEntity.CollectionReordered -= new CollectionReorderedEventHandler(OnOwnerCollectionReordered);

                        this.ownerEntity.ChildAdded -= new ChildAddedEventHandler(OnOwnerChildAdded);
                        this.ownerEntity.ChildDeleted -= new ChildDeletedEventHandler(OnOwnerChildDeleted);
                    }
                    else entity.PropertiesChanged -= new EventHandler(OnEntityPropertiesChanged);
                }
                #endregion
            }
            // Removing rows can change the selection, so notifications are held off during the
            // removal and sent once afterwards.
            var deletedEntityUnderlyingLVWFocused = clvItemlist.Count>0;

            if (deletedEntityUnderlyingLVWFocused) selectionNotificationsEnabled = false;

            this.listView.BeginUpdate();
            foreach (ClvItem removeItem in clvItemlist) this.listView.Items.Remove(removeItem);
            this.listView.EndUpdate();

            #region Remove deleted entities from backLinks
            // Back links whose parent is gone are pruned, so a later rebuild in
            // OnDescriptionsChanged does not bring those rows back.
            if (this.currentBackLinks != null)
            {
                List<Tordaza.BowTieXP.Data.BackLink> newBackLinksForThisObject = new List<Tordaza.BowTieXP.Data.BackLink>();

                foreach (Tordaza.BowTieXP.Data.BackLink backLink in this.currentBackLinks)
                {
                    if (backLink.IsOnClipboard) continue;
                    if (backLink.Parent == null) continue;
                    if (!backLink.Parent.IsPartOfCaseFileTree) continue;

                    newBackLinksForThisObject.Add(backLink);
                }
                this.currentBackLinks = newBackLinksForThisObject.ToArray();
            }

            if (this.currentPropertyBackLinks != null)
            {
                List<Tordaza.BowTieXP.Data.PropertyBackLink> updatedPropertyBackLinks = new List<Tordaza.BowTieXP.Data.PropertyBackLink>();
                foreach (Tordaza.BowTieXP.Data.PropertyBackLink backLink in this.currentPropertyBackLinks)
                {
                    if (backLink.IsOnClipboard) continue;
                    if (backLink.PropertyOwner == null) continue;
                    if (!backLink.PropertyOwner.IsPartOfCaseFileTree) continue;

                    updatedPropertyBackLinks.Add(backLink);
                }

                this.currentPropertyBackLinks = updatedPropertyBackLinks.ToArray();
            }
            #endregion

            if (deletedEntityUnderlyingLVWFocused)
			{
				selectionNotificationsEnabled = true;
				// Goes through the normal path, so listeners get one SelectionChanged for the
				// whole removal.
				OnListSelectedItemsChanged(this.listView, null);
                


			}
		}
        #endregion




        #endregion
        /// <summary>
        /// Returns every selected row's entity in selection order, including ones no longer in the
        /// case-file tree, unlike BuildSelectionContext which leaves those out.
        /// </summary>
        public Entity[] GetSelectedEntities()
        {
            int selectedItemsCount = this.listView.SelectedItems.Count;
            Entity[] entities = new Entity[selectedItemsCount];
            for (int n = 0; n < selectedItemsCount; n++) entities[n] = (Entity)this.listView.SelectedItems[n].Tag;
            return entities;
        }

  
        #region IDragDropControl Members
        /// <summary>
        /// Returns an empty selection when no entity list is shown
        /// </summary>
        public Tordaza.BowTieXP.Data.UI.EntitySelectionContext GetDropTarget(Type[] draggedTypes, DragEventArgs e)
        {
            // With no owner (nothing loaded, or back-link mode) the drop target is an empty
            // selection.
            if (this.ownerEntity == null) return new Tordaza.BowTieXP.Data.UI.EntitySelectionContext();
            return this.GetCurrentSelectionContext();
        }
        #endregion


        /// <summary>
        /// The menu opens only over a row; the selection context is rebuilt and listeners are told
        /// before the menu appears.
        /// </summary>
        void OnListPopItemContextMenu(object sender, ClvEventArgs e)
        {
            // Get item, create MenuItems and Popup
            ClvSubItem subItem = listView.GetItemUnderMouse();
            if (subItem != null)
            {
                System.Drawing.Point mousePos = e.MousePosition;
                if (e.MouseButton == MouseButtons.None) mousePos = new Point(e.MousePosition.X + 16, e.MousePosition.Y + 16);	// Hack: Don't have access to mouse position in keyboard PopUp events, so fudge it to + 16 (half icon width)
                OnSelectionChanged();
                EntityContextMenuStrip.Show(this.listView, mousePos);
            }
        }




        void OnInfoLabelSizeChanged(object sender, System.EventArgs e)
        {
            // The label is fitted to its text wrapped at the label width, plus 8 px of padding
            // scaled from 96 DPI.
            if (this.infoLabel.Visible)
            {
                System.Drawing.Graphics g = this.infoLabel.CreateGraphics();
                try
                {
                    SizeF size = g.MeasureString(this.infoLabel.Text, 
                        this.infoLabel.Font, this.infoLabel.Width);
                    this.infoLabel.Height = (int)size.Height + DpiControlExtensions.From96Dpi(this, 8);
                }
                finally
                {
                    // The Graphics object is disposed even if measuring throws.
                    g?.Dispose();
                }
            }

        }

        void OnListSizeChanged(object sender, System.EventArgs e)
        {
            this.PositionExportButton();
        }

        /// <summary>
        /// Places the export icon in the list's top-right corner, 18 px in from the right and 3 px
        /// down in 96-DPI units; it is hidden when the list is too narrow or has no rows, and its
        /// image is re-rendered only when its size differs from the target.
        /// </summary>
        void PositionExportButton()
        {

            int left = this.listView.Right - DpiTools.From96Dpi(this, 18);
            int top = this.listView.Top + DpiTools.From96Dpi(this, 3);
            if (left > 0 && this.listView.Width > DpiTools.From96Dpi(this, 17))
            {
                bool flag = this.listView.Items.Count > 0;
                Size newsize = DpiControlExtensions.From96Dpi(this, new Size(16, 16));		// 96 DPI size
                this.exportPictureBox.Visible = flag;
                this.exportPictureBox.Location = new Point(left, top);
                if (flag && !(this.exportPictureBox?.Image?.Size.Equals(newsize) == true))
                {
                    DpiControlExtensions.UpdateOptionalImageFromSvg(this.exportPictureBox, 16);
                    this.exportPictureBox.Size = newsize;
                }
            }
            else 
            {
                // If we're too thin, don't show the picture box
                this.exportPictureBox.Visible = false;
            }
        }

        #region Export
        void OnExportButtonClick(object sender, System.EventArgs e)
        {
            ExportToSpreadsheet();
        }

        void ExportToSpreadsheet()
        {
            // An empty list produces no report; otherwise the report reads its rows from the list
            // view.
            if (this.listView.Items.Count == 0) return;

            ScrapBookSpreadsheetReport report = new ScrapBookSpreadsheetReport(this.CaseFile);
            report.AddEntityScrapBookColumns = true;
            report.SourceListView = this.listView;
            report.GenerateReport();
        }

        #endregion  Export

        #region AutoSizeColumnWidthsTimer

        /// <summary>
        /// Inside a transaction only a flag is set, and OnTransactionEnded sizes the columns once
        /// for the whole batch.
        /// </summary>
        void AutoSizeColumns()
        {
            if (inTransaction)
            {
                autoSizePending = true;
                return;
            }
            
            autoSizePending = false;
            listView.AutoSizeColumnWidths(true);
        }

		#endregion

        /// <summary>
        /// Last mouse position handled, so a repeated MouseMove at the same point does not rebuild
        /// the tooltip.
        /// </summary>
        int lastMouseX = 0;
        int lastMouseY = 0;

        void OnListMouseMove(object sender, MouseEventArgs e)
        {
            Entity entity = null;
            ClvSubItem subItem = listView.GetItemUnderMouse();
            if (subItem != null)
            {
                ClvItem item = subItem.Item;
                entity = item.Tag as Entity;
            }
            // Without an entity under the mouse the tooltip is left as is and the position is not
            // recorded.
            if (entity == null) return;

            if (e.X == lastMouseX && e.Y == lastMouseY) return;
            lastMouseX = e.X;
            lastMouseY = e.Y;

            string toolTipText = EntityToolTips.Inst.GetToolTip(entity);
            // An empty tooltip text removes the tooltip from the list.
            if (toolTipText != "")
            {
                toolTip.SetToolTip(this.listView, toolTipText);
                toolTip.ToolTipTitle = entity.Text;
                toolTip.ToolTipIcon = ToolTipIcon.Info;
            }
            else toolTip.SetToolTip(this.listView, null);
        }

        protected override void Dispose(bool disposing)
        {
            // Managed components such as the tooltip are disposed only on an explicit Dispose, not
            // from a finalizer.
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
        /// Creates the list view, info label, export icon and tooltip, and wires the list events to
        /// the handlers above; the first list column cannot be reordered, and the controls are
        /// added in this order so the export icon is on top of the list.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EntityTreePanel));
            this.listView = new Tordaza.Windows.Forms.ClvListView();
            this.infoLabel = new Label();
            this.exportPictureBox = new PictureBox();
            this.toolTip = new ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.exportPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // listView
            // 
            this.listView.AllowDrop = true;
            this.listView.AllowMultiColumnSort = true;
            this.listView.AllowMultiSelect = true;
            this.listView.AutoSizeLastColumn = true;
            this.listView.ColumnSortColor = SystemColors.Window;
            resources.ApplyResources(this.listView, StringTable.GetResourceString(376715));
            this.listView.Name = StringTable.GetResourceString(376715);
            this.listView.NonReorderableColumnsFromLeft = 1;
            this.listView.VerticalScrollBarValue = 0;
            this.listView.SelectedItemsChanged += new EventHandler(this.OnListSelectedItemsChanged);
            this.listView.PopItemContextMenu += new ClvListViewEventHandler(this.OnListPopItemContextMenu);
            this.listView.ItemDrag += new ItemDragEventHandler(this.OnListItemDrag);
            this.listView.SizeChanged += new EventHandler(this.OnListSizeChanged);
            this.listView.DragDrop += new DragEventHandler(this.OnListDragDrop);
            this.listView.DragEnter += new DragEventHandler(this.OnListDragEnter);
            this.listView.DragOver += new DragEventHandler(this.OnListDragOver);
            this.listView.DragLeave += new EventHandler(this.OnListDragLeave);
            this.listView.DoubleClick += new EventHandler(this.OnListDoubleClick);
            this.listView.MouseMove += new MouseEventHandler(this.OnListMouseMove);
            // 
            // infoLabel
            // 
            resources.ApplyResources(this.infoLabel, StringTable.GetResourceString(376736));
            this.infoLabel.Name = StringTable.GetResourceString(376736);
            this.infoLabel.SizeChanged += new EventHandler(this.OnInfoLabelSizeChanged);
            // 
            // exportPictureBox
            // 
            this.exportPictureBox.BackColor = Color.Transparent;
            this.exportPictureBox.Cursor = Cursors.Hand;
            resources.ApplyResources(this.exportPictureBox, StringTable.GetResourceString(376383));
            this.exportPictureBox.Name = StringTable.GetResourceString(376383);
            this.exportPictureBox.TabStop = false;
            this.exportPictureBox.Tag = StringTable.GetResourceString(17317);
            this.toolTip.SetToolTip(this.exportPictureBox, resources.GetString(StringTable.GetResourceString(376394)));
            this.exportPictureBox.Click += new EventHandler(this.OnExportButtonClick);
            // 
            // EntityTreePanel
            // 
            this.Controls.Add(this.exportPictureBox);
            this.Controls.Add(this.listView);
            this.Controls.Add(this.infoLabel);
            this.Name = StringTable.GetResourceString(376683);
            resources.ApplyResources(this, StringTable.GetResourceString(1508));
            ((System.ComponentModel.ISupportInitialize)(this.exportPictureBox)).EndInit();
            this.ResumeLayout(false);
        }
	}
	#endregion BowTieCaseFilesView
}
