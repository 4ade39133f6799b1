/*
 * A WinForms user control for editing which entities sit in one linked child collection, for one
 * or more source entities at once. LoadEntities reads the current links of every source into a
 * list of EntityLinks records, each holding a linked entity and the sources that link it, and
 * keeps a snapshot of them. The left "available" list shows candidates either flat or as a tree.
 * The right list shows what is linked, with partly linked entries highlighted. Add, remove,
 * drag-and-drop and context menu actions change only the in-memory records. CommitLinks writes
 * them back to every source inside one command transaction, while ListChanged and
 * HasPendingChanges let the host track edits.
 */
using System.Linq;

namespace ActionEnumeration {
    public sealed class LinkAssignmentEditor2 : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// One record per linked entity, in the order the linked list shows them. ApplyLinkedOrder
        /// rearranges it, and UpdateLinks writes each source's links in this order.
        /// </summary>
        private System.Collections.Generic.List<EntityLinks> links;
        /// <summary>
        /// Snapshot made by SetEntities with new records and new lists holding the same entity
        /// references, so later edits to links leave it untouched. HasPendingChanges compares
        /// against it.
        /// </summary>
        private EntityLinks[] originalLinks;
        private System.Windows.Forms.Label linkedSearchLabel;
        private System.Windows.Forms.Panel linkedSearchPanel;
        private System.Windows.Forms.Panel linkedPanel;
        private System.Windows.Forms.Panel availableSearchPanel;
        private Tordaza.Windows.Forms.Splitter splitter;
        private System.Windows.Forms.Label linkedLabel;
        private System.Windows.Forms.TextBox linkedSearchTextBox;
        private System.Windows.Forms.Button removeButton;
        private System.Windows.Forms.Panel availablePanel;
        private System.Windows.Forms.Label availableLabel;
        private System.Windows.Forms.Button addButton;
        private Tordaza.Windows.Forms.ClvListView availableListView;
        private System.Windows.Forms.Label availableSearchLabel;
        private System.Windows.Forms.TextBox availableSearchTextBox;
        private System.Windows.Forms.Panel availableButtonPanel;
        private System.Windows.Forms.Button collapseAllButton;
        private System.Windows.Forms.Button expandAllButton;
        private System.Windows.Forms.ContextMenuStrip contextMenu;
        private System.Windows.Forms.ToolStripMenuItem assignToAllMenuItem;
        private System.Windows.Forms.ToolStripMenuItem goToDefinitionMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editMenuItem;
        private LinkFilterPanel linkFilterPanel;
        private System.Windows.Forms.ToolStripMenuItem openDocumentMenuItem;
        private EntityListView linkedListView;
        private System.Windows.Forms.ToolStripMenuItem createNewMenuItem;
        private System.Windows.Forms.Button newButton;
        private System.Windows.Forms.ToolStripSeparator createNewSeparator;
        /// <summary>
        /// The entities whose links are being edited. An entry counts as fully linked when its
        /// LinkingEntities count equals this list's count.
        /// </summary>
        private System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity> sourceEntities = null;
        /// <summary>
        /// Collection whose owner is searched by FindLinkedCollectionIndex. It stays null until
        /// LoadEntities gets a non-null one, and several methods return early while it is null.
        /// </summary>
        private Tordaza.BowTieXP.Data.IBowTieList linkedCollection = null;
        private Tordaza.BowTieXP.Data.IBowTieList sourceCollection = null;
        private Tordaza.BowTieXP.Data.BowTieCaseFile caseFile = null;
        private System.Type itemType = null;
        private System.Type groupType = null;
        /// <summary>
        /// True when the item type nests in a child collection of its own type, or when it gets a
        /// path column. This selects tree layout for the available list and shows the expand and
        /// collapse buttons.
        /// </summary>
        private bool showTree = false;
        /// <summary>
        /// True for the types in PathColumnTypes. It adds a leading Path column and builds the
        /// available tree from each candidate's ancestors.
        /// </summary>
        private bool showPath = false;
        private bool isDesignTime = System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime;
        /// <summary>
        /// Guard so the stored splitter position is applied once per load. UpdateDpiResources
        /// clears it so a DPI change converts the stored value again.
        /// </summary>
        private bool splitPositionRestored = false;
        private bool readOnly = false;
        /// <summary>
        /// Combines the text filter with, for questions linked from a questionnaire, the link
        /// filter panel's filter. SetEntities rebuilds its list on every load.
        /// </summary>
        private CompositeFilter availableFilter = new CompositeFilter();
        private RecursiveTextSearchFilter availableTextFilter = new RecursiveTextSearchFilter(MatchOptions);
        private TextSearchFilter linkedTextFilter = new TextSearchFilter(MatchOptions);
        /// <summary>
        /// Item under the mouse at the last right-click, or null when the click hit empty space. It
        /// is set by listView_Click and read by the context menu handlers.
        /// </summary>
        private Tordaza.Windows.Forms.ClvItem contextItem = null;
        /// <summary>
        /// Entity chosen as the menu target in contextMenu_Opening. It stays null unless exactly
        /// one row is selected in the clicked list.
        /// </summary>
        private Tordaza.BowTieXP.Data.Entity contextEntity = null;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Item types whose available list gets a Path column and a tree built from ancestor
        /// chains. GetGroupType must map each of them to the container type where that chain stops.
        /// </summary>
        private static readonly System.Type[] PathColumnTypes = new System.Type[] {
            typeof(Tordaza.BowTieXP.Data.Threat),
            typeof(Tordaza.BowTieXP.Data.Consequence),
            typeof(Tordaza.BowTieXP.Data.BowTieControl),
            typeof(Tordaza.BowTieXP.Data.EscalationFactor),
            typeof(Tordaza.BowTieXP.Data.Question),
            typeof(Tordaza.BowTieXP.Data.BowTieSystem),
            typeof(Tordaza.BowTieXP.Data.WikiPage),
            typeof(Tordaza.BowTieXP.Data.Objective),
            typeof(Tordaza.BowTieXP.Data.Activity),
            typeof(Tordaza.BowTieXP.Data.DocumentLink)
        };
        private static readonly Tordaza.BowTieXP.Data.TextMatchOptions MatchOptions = new Tordaza.BowTieXP.Data.TextMatchOptions();

        /// <summary>
        /// The Click handler is attached to both the available list and the inner list of
        /// linkedListView, so right-clicks on either open the shared context menu. DPI resources
        /// are then rendered once at the current device DPI.
        /// </summary>
        public LinkAssignmentEditor2() {
            InitializeComponent();
            availableListView.Click += new System.EventHandler(listView_Click);
            linkedListView.listView.Click += new System.EventHandler(listView_Click);
            UpdateDpiResources(this.GetDeviceDpi(), this.GetDeviceDpi());
        }
        /// <summary>
        /// WinForms calls this when the control moves to a monitor with another DPI; the icons,
        /// button images and splitter position are redone for the new value.
        /// </summary>
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew) {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            UpdateDpiResources(deviceDpiOld, deviceDpiNew);
        }
        /// <summary>
        /// Re-renders menu icons and button images at 16 logical pixels for the new DPI. It then
        /// clears the guard so RestoreSplitPosition reapplies the stored 96-DPI splitter value.
        /// Before LoadEntities the restore returns at once because linkedCollection is still null.
        /// The entity image list is skipped in the designer.
        /// </summary>
        private void UpdateDpiResources(int oldDpi, int newDpi) {
            Tordaza.Windows.Forms.DpiTools.RenderContextMenuStripIcons(contextMenu, this, oldDpi, newDpi);
            Tordaza.Windows.Forms.DpiControlExtensions.UpdateOptionalImageFromSvg(addButton, 16, newDpi);
            Tordaza.Windows.Forms.DpiControlExtensions.UpdateOptionalImageFromSvg(removeButton, 16, newDpi);
            splitPositionRestored = false;
            RestoreSplitPosition();
            if (!isDesignTime) {
                availableListView.SmallImageList = Tordaza.BowTieXP.Data.UI.Icons.Inst.GetEntityTreeSmallImageList(this);
            }
        }
        /// <summary>
        /// Entry point for the host. It sets the case file and item type, decides tree and path
        /// modes and the new button state, then calls SetEntities and restores the splitter. A null
        /// linkedCollection returns after clearing itemType, leaving the lists as they were.
        /// Example: a linked collection of Threat gives groupType BowTieGroup, and showPath is
        /// true, so showTree is true as well.
        /// </summary>
        public void LoadEntities(System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity> entities, Tordaza.BowTieXP.Data.IBowTieList sourceCollection, Tordaza.BowTieXP.Data.IBowTieList linkedCollection) {
            if (entities != null && entities.Count != 0) caseFile = entities[0].OwningBowTieCaseFile; else caseFile = null;
            itemType = null;
            if (linkedCollection == null) return;
            this.sourceCollection = sourceCollection;
            this.linkedCollection = linkedCollection;
            itemType = linkedCollection.ItemType;
            groupType = GetGroupType(itemType);
            // showTree starts true only if one of the type's non-linked child collections holds
            // the same type, meaning the entities can nest.
            Tordaza.BowTieXP.Data.EntityChildCollectionInfo[] infos = Tordaza.BowTieXP.Data.Entity.GetNonLinkedChildCollectionInfosForType(itemType);
            showTree = infos.Any(info => info.CollectionItemType == itemType);
            showPath = ShowsPathColumn(itemType);
            // Path types are always shown as a tree, because BuildEntityTree hangs them under
            // their ancestors.
            showTree |= showPath;
            expandAllButton.Visible = showTree;
            expandAllButton.Enabled = showTree;
            collapseAllButton.Visible = showTree;
            collapseAllButton.Enabled = showTree;
            // The new button needs a top-level collection for the type that is not read-only.
            // Types without one leave topLevelWritable false.
            bool hasTopLevel = Tordaza.BowTieXP.Data.BowTieCaseFile.HasTopLevelCollection(itemType);
            bool topLevelWritable = false;
            if (hasTopLevel && entities.Count > 0) {
                caseFile = entities[0].OwningBowTieCaseFile;
                Tordaza.BowTieXP.Data.IBowTieList topLevel = caseFile.GetTopLevelCollectionForType(itemType);
                topLevelWritable = !topLevel.IsReadOnly;
            }
            // The three Bscat cause level types never get the new button. The single & operators
            // evaluate every operand, while each && stops at the first false.
            newButton.Enabled = (!ReadOnly && linkedCollection.Owner.OwningBowTieCaseFile.IsLicensedType(itemType)) & hasTopLevel & topLevelWritable && itemType != typeof(Tordaza.BowTieXP.Data.Incidents.Bscat.BscatLevel1Cause) && itemType != typeof(Tordaza.BowTieXP.Data.Incidents.Bscat.BscatLevel2Cause) && itemType != typeof(Tordaza.BowTieXP.Data.Incidents.Bscat.BscatLevel3Cause);
            newButton.Visible = newButton.Enabled;
            // Cleared so that a suggestion from an earlier commit is not reported for this load.
            DisplaySuggestion = null;
            SetEntities(entities);
            RestoreSplitPosition();
        }
        /// <summary>
        /// Membership test by exact type, so subclasses of the listed types do not get a path
        /// column.
        /// </summary>
        private static bool ShowsPathColumn(System.Type type) {
            return PathColumnTypes.Contains(type);
        }
        /// <summary>
        /// Maps an item type to the container type where GetAncestors stops climbing. Part has a
        /// mapping although it is not in PathColumnTypes; any other type gets null.
        /// </summary>
        private static System.Type GetGroupType(System.Type type) {
            if (type == typeof(Tordaza.BowTieXP.Data.Threat)) return typeof(Tordaza.BowTieXP.Data.BowTieGroup);
            if (type == typeof(Tordaza.BowTieXP.Data.Consequence)) return typeof(Tordaza.BowTieXP.Data.BowTieGroup);
            if (type == typeof(Tordaza.BowTieXP.Data.BowTieControl)) return typeof(Tordaza.BowTieXP.Data.BowTieGroup);
            if (type == typeof(Tordaza.BowTieXP.Data.EscalationFactor)) return typeof(Tordaza.BowTieXP.Data.BowTieGroup);
            if (type == typeof(Tordaza.BowTieXP.Data.Question)) return typeof(Tordaza.BowTieXP.Data.Audit);
            if (type == typeof(Tordaza.BowTieXP.Data.Part)) return typeof(Tordaza.BowTieXP.Data.BowTieSystemGroup);
            if (type == typeof(Tordaza.BowTieXP.Data.BowTieSystem)) return typeof(Tordaza.BowTieXP.Data.BowTieSystemGroup);
            if (type == typeof(Tordaza.BowTieXP.Data.WikiPage)) return typeof(Tordaza.BowTieXP.Data.WikiGroup);
            if (type == typeof(Tordaza.BowTieXP.Data.Objective)) return typeof(Tordaza.BowTieXP.Data.ComplianceFramework);
            if (type == typeof(Tordaza.BowTieXP.Data.Activity)) return typeof(Tordaza.BowTieXP.Data.ManagementSystem);
            if (type == typeof(Tordaza.BowTieXP.Data.DocumentLink)) return typeof(Tordaza.BowTieXP.Data.DocumentLinkGroup);
            return null;
        }
        /// <summary>
        /// Reads the splitter position stored under a key made of a resource prefix and the item
        /// type's full name. The default comes from the string table, and the value is parsed with
        /// XmlConvert and scaled from 96 DPI. Example: a stored 320 shown at 144 DPI becomes 480
        /// pixels.
        /// </summary>
        private void RestoreSplitPosition() {
            if (linkedCollection == null) return;
            if (splitPositionRestored) return;
            splitPositionRestored = true;
            string defaultValue = StringTable.GetResourceString(316611);
            string value = Tordaza.BowTieXP.Config.Inst.GetValue(StringTable.GetResourceString(326434) + linkedCollection.ItemType.FullName, defaultValue);
            splitter.SplitPosition = Tordaza.Windows.Forms.DpiControlExtensions.From96Dpi(this, System.Xml.XmlConvert.ToInt32(value));
        }
        /// <summary>
        /// Mirror of RestoreSplitPosition and RestoreColumnLayout. The splitter position is
        /// converted back to 96 DPI before storing, and the column widths and sort are saved under
        /// "lva" plus the item type name. CommitLinks calls this too.
        /// </summary>
        public void SaveLayout() {
            if (linkedCollection == null) return;
            Tordaza.BowTieXP.Config.Inst.XmlFragmentDictionary[StringTable.GetResourceString(326434) + linkedCollection.ItemType.FullName] = System.Xml.XmlConvert.ToString(Tordaza.Windows.Forms.DpiTools.To96Dpi(this, splitter.SplitPosition));
            ViewStateStore.Instance.SaveColumnWidths(availableListView, "lva", linkedCollection.ItemType.FullName);
            ViewStateStore.Instance.CaptureSort(availableListView, "lva", linkedCollection.ItemType.FullName);
            linkedListView.SaveColumnLayout();
        }
        /// <summary>
        /// Read-only mode blocks linking, unlinking and creating. UnlinkSelected, LinkSelected,
        /// CreateNewEntity, CommitLinks and the drag start all return early while it is set.
        /// </summary>
        public bool ReadOnly {
            get {
                return readOnly;
            }
            // Whatever the value, this disables and hides the add, remove and new buttons.
            // splitter_SizeChanged sets the add and remove visibility from ReadOnly again on its
            // next call.
            set {
                readOnly = value;
                addButton.Enabled = false;
                removeButton.Enabled = false;
                newButton.Enabled = false;
                addButton.Visible = false;
                removeButton.Visible = false;
                newButton.Visible = false;
                linkedListView.ReadOnly = ReadOnly;
            }
        }
        /// <summary>
        /// Set by CommitLinks only when at least one source's collection changed, and cleared by
        /// LoadEntities.
        /// </summary>
        public Tordaza.BowTieXP.Data.UI.SuggestionForUpdatingDisplayOptions DisplaySuggestion { get; private set; }
        /// <summary>
        /// Builds the link records and their snapshot, fills both lists, and resets the button
        /// states and available filter. A wait cursor is shown during the work. BuildLinks must run
        /// before the snapshot and before FillAvailableList, because UpdateItemColors reads links.
        /// </summary>
        private void SetEntities(System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity> entities) {
            sourceEntities = entities;
            System.Windows.Forms.Cursor previousCursor = System.Windows.Forms.Cursor.Current;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            BuildLinks();
            // Each copy gets its own LinkingEntities list. LinkToAll replaces a live record's list
            // later, and the snapshot must keep the old contents for HasPendingChanges.
            originalLinks = new EntityLinks[links.Count];
            for (int i = 0; i < links.Count; i++) {
                EntityLinks current = links[i];
                EntityLinks copy = new EntityLinks(current.Entity);
                foreach (Tordaza.BowTieXP.Data.Entity linking in current.LinkingEntities)copy.LinkingEntities.Add(linking);
                originalLinks[i] = copy;
            }
            FillAvailableList();
            ConfigureLinkedList();
            addButton.Enabled = false;
            removeButton.Enabled = false;
            // Only the text filter is kept by default. The link filter panel is added just for
            // questions linked from a questionnaire, and its change event then reapplies the
            // combined filter.
            availableFilter.Filters.Clear();
            availableFilter.Filters.Add(availableTextFilter);
            if (itemType == typeof(Tordaza.BowTieXP.Data.Question) && entities.Count > 0 && entities[0].GetType() == typeof(Tordaza.BowTieXP.Data.Questionnaire)) {
                linkFilterPanel.Visible = true;
                availableFilter.Filters.Add(linkFilterPanel.Filter);
                linkFilterPanel.FilterChanged += new System.EventHandler(linkFilterPanel_FilterChanged);
            }
            System.Windows.Forms.Cursor.Current = previousCursor;
        }
        /// <summary>
        /// Inverts the source-to-linked relation into linked-to-sources records, kept in order of
        /// first appearance. Example: sources A linking [X, Y] and B linking [Y] give [X:{A}, Y:{A,
        /// B}], so X is partly linked while Y is fully linked.
        /// </summary>
        private void BuildLinks() {
            links = new System.Collections.Generic.List<EntityLinks>();
            // The index is found once on the owner of linkedCollection and reused for every
            // source. This relies on each source listing its linked child collections in the same
            // order.
            int collectionIndex = FindLinkedCollectionIndex();
            foreach (Tordaza.BowTieXP.Data.Entity source in sourceEntities) {
                foreach (Tordaza.BowTieXP.Data.Entity linked in GetLinkedEntities(source, collectionIndex)) {
                    EntityLinks entityLinks = FindLinks(linked);
                    if (entityLinks == null) {
                        entityLinks = new EntityLinks(linked);
                        links.Add(entityLinks);
                    }
                    entityLinks.LinkingEntities.Add(source);
                }
            }
        }
        /// <summary>
        /// Lazy iterator over the collection at the given position in the entity's linked child
        /// collection infos.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Tordaza.BowTieXP.Data.Entity> GetLinkedEntities(Tordaza.BowTieXP.Data.Entity entity, int collectionIndex) {
            Tordaza.BowTieXP.Data.EntityChildCollectionInfo[] infos = entity.GetLinkedChildCollectionInfos();
            Tordaza.BowTieXP.Data.IBowTieList collection = infos[collectionIndex].Collection;
            foreach (Tordaza.BowTieXP.Data.Entity linked in collection) {
                yield return linked;
            }
        }
        /// <summary>
        /// Fills the available list in one of three ways. With a path, it builds an ancestor tree
        /// of all linkable candidates. As a plain tree, it uses the top-level collection. As a flat
        /// list, it shows all candidates, or only the system group's parts for Part. Columns and
        /// the saved layout are set before items are added, and every item is fully expanded.
        /// </summary>
        private void FillAvailableList() {
            availableListView.ShowPlusMinus = showTree;
            availableListView.ShowRootTreeLines = showTree;
            availableListView.ShowTreeLines = showTree;
            availableListView.BeginUpdate();
            availableListView.Columns.Clear();
            // The Path column comes first, so CreateTreeItem and CreateNewEntity shift each row's
            // texts right by inserting the entity text at position 0.
            if (showPath)
                availableListView.Columns.Add(new Tordaza.Windows.Forms.ClvColumnHeader(UiText.LinkAssignmentEditor_Path) {
                    SortDataType = Tordaza.Windows.Forms.SortDataType.String
                });
            Tordaza.BowTieXP.Data.BowTieCaseFile owningCaseFile = linkedCollection.Owner.OwningBowTieCaseFile;
            // A throwaway instance is built with the constructor that takes the case file, only so
            // the type's column headers can be read.
            Tordaza.BowTieXP.Data.Entity prototype = (Tordaza.BowTieXP.Data.Entity)System.Activator.CreateInstance(itemType, new object[] {
                owningCaseFile
            });
            availableListView.Columns.AddRange(CreateColumnHeaders(prototype));
            RestoreColumnLayout();
            availableListView.Items.Clear();
            availableListView.SelectedItems.Clear();
            Tordaza.Windows.Forms.ClvItem[] items = null;
            if (showTree) {
                if (showPath) {
                    System.Collections.ObjectModel.ReadOnlyCollection<Tordaza.BowTieXP.Data.Entity> candidates;
                    // Questions use their own candidate set, based on the first source and the
                    // audit found by FindAudit.
                    if (itemType == typeof(Tordaza.BowTieXP.Data.Question)) {
                        candidates = Tordaza.BowTieXP.Data.Question.GetAllQuestionsForLinking(sourceEntities[0], FindAudit());
                    } else {
                        candidates = System.Array.AsReadOnly(linkedCollection.Owner.OwningBowTieCaseFile.GetAllEntitiesForLinking(itemType));
                    }
                    items = CreateTreeItems(candidates);
                } else {
                    Tordaza.BowTieXP.Data.IBowTieList topLevel = owningCaseFile.GetTopLevelCollectionForType(itemType);
                    // The tree is built from the type's top-level collection, and CreateItem
                    // supplies each row.
                    items = CaseFileTreePanel.BuildItems(owningCaseFile, topLevel, CreateItem);
                }
            } else {
                System.Collections.ObjectModel.ReadOnlyCollection<Tordaza.BowTieXP.Data.Entity> candidates;
                // Parts are limited to the parts of the one system group that FindSystemGroup
                // resolves. Without such a group the list cannot be filled, so this throws.
                if (itemType == typeof(Tordaza.BowTieXP.Data.Part)) {
                    Tordaza.BowTieXP.Data.Entity systemGroup = FindSystemGroup();
                    if (systemGroup == null) throw new System.ApplicationException("unable to assign part");
                    candidates = new System.Collections.ObjectModel.ReadOnlyCollection<Tordaza.BowTieXP.Data.Entity>(((Tordaza.BowTieXP.Data.BowTieSystemGroup)systemGroup).Parts.Cast<Tordaza.BowTieXP.Data.Entity>().ToList());
                } else {
                    candidates = System.Array.AsReadOnly(linkedCollection.Owner.OwningBowTieCaseFile.GetAllEntitiesForLinking(itemType));
                }
                items = CreateFlatItems(candidates);
            }
            // Each root is expanded recursively, so the whole tree starts open.
            foreach (Tordaza.Windows.Forms.ClvItem item in items) {
                availableListView.Items.Add(item);
                item.ExpandRecursive();
            }
            // Colours come before the sort, because colouring depends on links and not on row
            // order. The saved sort is reapplied only when sort columns were restored.
            UpdateItemColors();
            if (availableListView.SortColumns.Length != 0)
                availableListView.Sort(false);
            availableListView.EndUpdate();
        }
        /// <summary>
        /// Resolves the audit whose questions are candidates. It prefers the owner of the source
        /// collection. Otherwise it uses the audit shared by all questionnaires among the source
        /// collection, or among the sources. Single throws when those questionnaires span more than
        /// one audit. With no questionnaires the result is null.
        /// </summary>
        private Tordaza.BowTieXP.Data.Entity FindAudit() {
            Tordaza.BowTieXP.Data.Entity audit = null;
            if (sourceCollection != null)
                audit = sourceCollection.Owner;
            if (audit == null) {
                Tordaza.BowTieXP.Data.Questionnaire[] questionnaires;
                if (sourceCollection != null)
                    questionnaires = sourceCollection.OfType<Tordaza.BowTieXP.Data.Questionnaire>().ToArray();
                else
                    questionnaires = sourceEntities.OfType<Tordaza.BowTieXP.Data.Questionnaire>().ToArray();
                if (questionnaires.Length != 0)
                    audit = questionnaires.Select(questionnaire => questionnaire.Audit).Distinct().Single();
            }
            return audit;
        }
        /// <summary>
        /// Resolves the system group whose parts are candidates. With a source collection, it takes
        /// the owner if that is a group, or else the owner's nearest group parent. Without one, it
        /// takes the group shared by every BowTieSystem source; Single throws if they differ, and
        /// the result is null when there are none.
        /// </summary>
        private Tordaza.BowTieXP.Data.Entity FindSystemGroup() {
            Tordaza.BowTieXP.Data.Entity systemGroup = null;
            if (sourceCollection != null) {
                systemGroup = sourceCollection.Owner as Tordaza.BowTieXP.Data.BowTieSystemGroup;
                if (systemGroup != null) return systemGroup;
                return sourceCollection.Owner.GetNearestParent<Tordaza.BowTieXP.Data.BowTieSystemGroup>();
            } else {
                Tordaza.BowTieXP.Data.BowTieSystem[] systems = sourceEntities.OfType<Tordaza.BowTieXP.Data.BowTieSystem>().ToArray();
                if (systems.Length != 0)
                    systemGroup = systems.Select(system => system.SystemGroup).Distinct().Single();
                return systemGroup;
            }
        }
        /// <summary>
        /// Starts from the entity's own column headers. Activity gets Description and Verification
        /// columns, and the Incidents Level1 to Level3 causes with a long description get a
        /// LongDescription column. CreateItem appends subitems in the same order, so cells stay
        /// under their headers. Example: an Activity type with four base columns ends with six.
        /// </summary>
        private static Tordaza.Windows.Forms.ClvColumnHeader[] CreateColumnHeaders(Tordaza.BowTieXP.Data.Entity entity) {
            Tordaza.BowTieXP.Data.AbstractListViewColumn[] columns = entity.CreateColumnHeaders();
            if (entity is Tordaza.BowTieXP.Data.Activity) {
                System.Collections.Generic.List<Tordaza.BowTieXP.Data.AbstractListViewColumn> extended = new System.Collections.Generic.List<Tordaza.BowTieXP.Data.AbstractListViewColumn>(columns);
                extended.Add(new Tordaza.BowTieXP.Data.AbstractListViewColumn(entity.GetPropertyDescription("Description")));
                extended.Add(new Tordaza.BowTieXP.Data.AbstractListViewColumn(entity.GetPropertyDescription("Verification")));
                columns = extended.ToArray();
            }
            if ((entity is Tordaza.BowTieXP.Data.Incidents.Level1Cause || entity is Tordaza.BowTieXP.Data.Incidents.Level2Cause || entity is Tordaza.BowTieXP.Data.Incidents.Level3Cause) && entity is Tordaza.BowTieXP.Data.IHasLongDescription) {
                System.Collections.Generic.List<Tordaza.BowTieXP.Data.AbstractListViewColumn> extended = new System.Collections.Generic.List<Tordaza.BowTieXP.Data.AbstractListViewColumn>(columns);
                extended.Add(new Tordaza.BowTieXP.Data.AbstractListViewColumn(entity.GetPropertyDescription("LongDescription")));
                columns = extended.ToArray();
            }
            return ListItemHelper.ToColumnHeaders(columns);
        }
        /// <summary>
        /// Rows for the flat list. Placeholder text for unassigned values is blanked, so it neither
        /// shows nor matches a search.
        /// </summary>
        private Tordaza.Windows.Forms.ClvItem[] CreateFlatItems(System.Collections.Generic.IEnumerable<Tordaza.BowTieXP.Data.Entity> list) {
            System.Collections.Generic.List<Tordaza.Windows.Forms.ClvItem> items = new System.Collections.Generic.List<Tordaza.Windows.Forms.ClvItem>();
            foreach (Tordaza.BowTieXP.Data.Entity entity in list) {
                Tordaza.Windows.Forms.ClvItem item = CreateItem(entity);
                Tordaza.Windows.Forms.ClvListView.ReplaceText(item, UiText.NoValueAssigned, "");
                item.ImageIndex = (int)entity.TreeViewImageIndex;
                item.SelectedImageIndex = (int)entity.TreeViewImageIndex;
                items.Add(item);
            }
            return items.ToArray();
        }
        /// <summary>
        /// Builds a row from the entity's own list item, then appends the extra cells that
        /// CreateColumnHeaders declared, in the same order. It is static so it can be passed as a
        /// delegate to CaseFileTreePanel and to the linked list.
        /// </summary>
        private static Tordaza.Windows.Forms.ClvItem CreateItem(Tordaza.BowTieXP.Data.Entity entity) {
            Tordaza.BowTieXP.Data.AbstractListViewItem listViewItem = entity.CreateListViewItem();
            Tordaza.BowTieXP.Data.Activity activity = entity as Tordaza.BowTieXP.Data.Activity;
            if (activity != null) {
                listViewItem.SubItems.Add(new Tordaza.BowTieXP.Data.AbstractListViewSubItem(activity.Description));
                listViewItem.SubItems.Add(new Tordaza.BowTieXP.Data.AbstractListViewSubItem(activity.Verification));
            }
            if ((entity is Tordaza.BowTieXP.Data.Incidents.Level1Cause || entity is Tordaza.BowTieXP.Data.Incidents.Level2Cause || entity is Tordaza.BowTieXP.Data.Incidents.Level3Cause) && entity is Tordaza.BowTieXP.Data.IHasLongDescription) {
                listViewItem.SubItems.Add(new Tordaza.BowTieXP.Data.AbstractListViewSubItem(((Tordaza.BowTieXP.Data.IHasLongDescription)entity).LongDescription));
            }
            return ListItemHelper.ToClvItem(listViewItem);
        }
        /// <summary>
        /// Gives the linked list the same column set as the available list, through
        /// CreateColumnHeaders, before filling it.
        /// </summary>
        private void ConfigureLinkedList() {
            Tordaza.BowTieXP.Data.BowTieCaseFile owningCaseFile = linkedCollection.Owner.OwningBowTieCaseFile;
            linkedListView.ConfigureColumns(owningCaseFile, itemType, CreateColumnHeaders);
            RefreshLinkedList();
        }
        /// <summary>
        /// Rebuilds the linked list from links in their current order. Entries not linked by every
        /// source are highlighted.
        /// </summary>
        private void RefreshLinkedList() {
            System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity> all = new System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity>();
            System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity> partial = new System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity>();
            foreach (EntityLinks entityLinks in links) {
                all.Add(entityLinks.Entity);
                if (IsPartiallyLinked(entityLinks)) {
                    partial.Add(entityLinks.Entity);
                }
            }
            linkedListView.SetEntities(all, CreateItem);
            linkedListView.HighlightEntities(partial);
        }
        /// <summary>
        /// Example: with three sources, an entity linked by two of them is partial. Because
        /// LinkToAll shares the sourceEntities list itself, a record it touched always counts as
        /// full.
        /// </summary>
        private bool IsPartiallyLinked(EntityLinks entityLinks) {
            return entityLinks.LinkingEntities.Count < sourceEntities.Count;
        }
        /// <summary>
        /// Turns the candidates into a forest of ancestor paths, then into rows.
        /// </summary>
        private Tordaza.Windows.Forms.ClvItem[] CreateTreeItems(System.Collections.Generic.IEnumerable<Tordaza.BowTieXP.Data.Entity> entities) {
            System.Collections.Generic.List<Tordaza.Windows.Forms.ClvItem> items = new System.Collections.Generic.List<Tordaza.Windows.Forms.ClvItem>();
            System.Collections.Generic.ICollection<EntityNode> roots = BuildEntityTree(entities);
            foreach (EntityNode node in roots) {
                items.Add(CreateTreeItem(node));
            }
            return items.ToArray();
        }
        /// <summary>
        /// Recursively builds the row for a node and all its descendants.
        /// </summary>
        private Tordaza.Windows.Forms.ClvItem CreateTreeItem(EntityNode node) {
            Tordaza.Windows.Forms.ClvItem item = CreateTreeItem(node.Entity);
            foreach (EntityNode child in node.Children) {
                item.Items.Add(CreateTreeItem(child));
            }
            return item;
        }
        /// <summary>
        /// Rows for candidates of the item type, or of a subclass, reuse the entity's list item and
        /// get the entity text inserted first for the Path column. Ancestor rows get only their
        /// text. Both are padded with empty cells up to the column count, so text filters and
        /// CopySubItemTexts see every column. The Tag always holds the entity.
        /// </summary>
        private Tordaza.Windows.Forms.ClvItem CreateTreeItem(Tordaza.BowTieXP.Data.Entity entity) {
            Tordaza.Windows.Forms.ClvItem item;
            if (itemType.IsAssignableFrom(entity.GetType())) {
                item = ListItemHelper.ToClvItem(entity.CreateListViewItem());
                item.SubItems.Insert(0, new Tordaza.Windows.Forms.ClvSubItem(entity.Text));
                item.Tag = entity;
            } else {
                item = new Tordaza.Windows.Forms.ClvItem(entity.Text);
                item.Tag = entity;
            }
            while (item.SubItems.Count < availableListView.Columns.Count)item.SubItems.Add(new Tordaza.Windows.Forms.ClvSubItem());
            int imageIndex = (int)entity.TreeViewImageIndex;
            item.ImageIndex = imageIndex;
            item.SelectedImageIndex = imageIndex;
            return item;
        }
        /// <summary>
        /// Merges each candidate's ancestor path into one shared forest. Walking a path, the first
        /// entity without a node starts a new chain, which hangs under the last existing node or
        /// becomes a root; the rest of that path is then done. Example: the paths [G, P, E1] and
        /// [G, P, E2] share G and P, and E2 becomes a second child of P.
        /// </summary>
        private System.Collections.Generic.ICollection<EntityNode> BuildEntityTree(System.Collections.Generic.IEnumerable<Tordaza.BowTieXP.Data.Entity> entities) {
            System.Collections.Generic.List<EntityNode> roots = new System.Collections.Generic.List<EntityNode>();
            System.Collections.Generic.Dictionary<Tordaza.BowTieXP.Data.Entity, EntityNode> nodes = new System.Collections.Generic.Dictionary<Tordaza.BowTieXP.Data.Entity, EntityNode>();
            foreach (Tordaza.BowTieXP.Data.Entity entity in entities) {
                System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity> path = GetAncestors(entity);
                path.Add(entity);
                EntityNode parentNode = null;
                for (int level = 0; level < path.Count; ++level) {
                    Tordaza.BowTieXP.Data.Entity pathEntity = path[level];
                    EntityNode existing;
                    if (!nodes.TryGetValue(pathEntity, out existing)) {
                        // ToList runs the lazy chain fully, so every node is created and linked to
                        // its parent before the nodes are registered.
                        System.Collections.Generic.List<EntityNode> chain = CreateNodeChain(path, level).ToList();
                        EntityNode first = chain[0];
                        // At level 0 even the top entity is new, so the chain is a new root;
                        // otherwise parentNode was set on the previous level.
                        if (level == 0) roots.Add(first); else parentNode.Children.Add(first);
                        nodes[pathEntity] = first;
                        foreach (EntityNode node in chain)nodes[node.Entity] = node;
                        break;
                    }
                    parentNode = existing;
                }
            }
            return roots;
        }
        /// <summary>
        /// Lazily yields a new node for each path entry from startIndex on, each already added as a
        /// child of the one before. The first yield is the chain's top node.
        /// </summary>
        private System.Collections.Generic.IEnumerable<EntityNode> CreateNodeChain(System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity> path, int startIndex) {
            EntityNode first = new EntityNode(path[startIndex]);
            yield return first;
            EntityNode parent = first;
            for (int i = startIndex + 1; i < path.Count; ++i) {
                EntityNode node = new EntityNode(path[i]);
                parent.Children.Add(node);
                parent = node;
                yield return parent;
            }
        }
        /// <summary>
        /// Climbs Parent links until it reaches an instance of groupType, including that group, and
        /// returns the ancestors top-down. Example: entity E with parent P, whose parent G is of
        /// groupType, gives [G, P].
        /// </summary>
        private System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity> GetAncestors(Tordaza.BowTieXP.Data.Entity entity) {
            System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity> ancestors = new System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity>();
            Tordaza.BowTieXP.Data.Entity current = entity;
            bool reachedGroup;
            do {
                current = current.Parent;
                ancestors.Add(current);
                reachedGroup = groupType.IsAssignableFrom(current.GetType());
            } while (!reachedGroup);
            ancestors.Reverse();
            return ancestors;
        }
        /// <summary>
        /// Recolours every row recursively after links change, so fully linked candidates stay
        /// greyed.
        /// </summary>
        private void UpdateItemColors() {
            foreach (Tordaza.Windows.Forms.ClvItem item in availableListView.Items)
                UpdateItemColors(item);
        }
        /// <summary>
        /// Fully linked entities are drawn grey on light grey. Everything else, including partly
        /// linked entities and rows not in links, gets black on the default background, so it still
        /// reads as addable. Every cell is coloured too, not just the row.
        /// </summary>
        private void UpdateItemColors(Tordaza.Windows.Forms.ClvItem item) {
            EntityLinks entityLinks = FindLinks((Tordaza.BowTieXP.Data.Entity)item.Tag);
            if (entityLinks != null && !IsPartiallyLinked(entityLinks)) {
                item.ForeColor = System.Drawing.Color.Gray;
                item.BackColor = System.Drawing.Color.FromArgb(243, 243, 243);
                foreach (Tordaza.Windows.Forms.ClvSubItem subItem in item.SubItems) {
                    subItem.ForeColor = System.Drawing.Color.Gray;
                    subItem.BackColor = System.Drawing.Color.FromArgb(243, 243, 243);
                }
            } else {
                item.ForeColor = System.Drawing.Color.Black;
                item.BackColor = System.Drawing.Color.Empty;
                foreach (Tordaza.Windows.Forms.ClvSubItem subItem in item.SubItems) {
                    subItem.ForeColor = System.Drawing.Color.Black;
                    subItem.BackColor = System.Drawing.Color.Empty;
                }
            }
            foreach (Tordaza.Windows.Forms.ClvItem child in item.Items)
                UpdateItemColors(child);
        }
        private void removeButton_Click(object sender, System.EventArgs e) {
            UnlinkSelected();
        }
        /// <summary>
        /// Removes each selected linked entity completely, so every source loses the link even if
        /// it was only partly linked. The matching available rows are selected, the sort and both
        /// filters are reapplied, the linked list is rebuilt, colours are refreshed, and
        /// ListChanged is raised.
        /// </summary>
        private void UnlinkSelected() {
            if (ReadOnly) return;
            Tordaza.BowTieXP.Data.Entity[] selected = linkedListView.GetSelectedEntities().ToArray();
            if (selected.Length == 0) return;
            System.Windows.Forms.Cursor previousCursor = System.Windows.Forms.Cursor.Current;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            availableListView.BeginUpdate();
            availableListView.SelectedItems.Clear();
            foreach (Tordaza.BowTieXP.Data.Entity entity in selected) Unlink(entity);
            if (availableListView.SortColumns.Length != 0)
                availableListView.Sort(false);
            linkedListView.SetFilter(linkedTextFilter);
            availableListView.SetFilter(availableFilter);
            RefreshLinkedList();
            UpdateItemColors();
            availableListView.EndUpdate();
            System.Windows.Forms.Cursor.Current = previousCursor;
            OnListChanged();
        }
        /// <summary>
        /// The whole record is dropped. Selecting the matching available row shows the user where
        /// the entity went.
        /// </summary>
        private void Unlink(Tordaza.BowTieXP.Data.Entity entity) {
            EntityLinks entityLinks = FindLinks(entity);
            links.Remove(entityLinks);
            Tordaza.Windows.Forms.ClvItem item = FindListItem(availableListView, entity);
            item.Selected = true;
        }
        /// <summary>
        /// Linear search by reference, so callers that loop over many rows do work proportional to
        /// rows times records.
        /// </summary>
        private EntityLinks FindLinks(Tordaza.BowTieXP.Data.Entity entity) {
            foreach (EntityLinks entityLinks in links)if ((object)entityLinks.Entity == (object)entity)return entityLinks;
            return null;
        }
        /// <summary>
        /// Example: with two sources and a record listing both, this is true; a record listing one
        /// of them, or a missing record, gives false.
        /// </summary>
        private bool IsFullyLinked(Tordaza.BowTieXP.Data.Entity entity) {
            EntityLinks entityLinks = FindLinks(entity);
            return entityLinks != null && entityLinks.LinkingEntities.Count == sourceEntities.Count;
        }
        private void addButton_Click(object sender, System.EventArgs e) {
            LinkSelected(true);
        }
        /// <summary>
        /// Collects the selected available rows that pass the checks and links them to every
        /// source. With onlyVisible true, only rows whose IsFiltered flag is set are taken. The
        /// entity's type must equal itemType exactly, so group rows and subclasses are skipped, and
        /// fully linked entities are skipped too. All current callers pass true.
        /// </summary>
        private void LinkSelected(bool onlyVisible) {
            if (ReadOnly) return;
            if (availableListView.SelectedItems.Count == 0) return;
            System.Windows.Forms.Cursor previousCursor = System.Windows.Forms.Cursor.Current;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity> toLink = new System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity>();
            foreach (Tordaza.Windows.Forms.ClvItem item in availableListView.SelectedItems) {
                if (!onlyVisible || item.IsFiltered)
                {
                    Tordaza.BowTieXP.Data.Entity entity = (Tordaza.BowTieXP.Data.Entity)item.Tag;
                    if (entity != null && entity.GetType() == itemType && !IsFullyLinked(entity))
                        toLink.Add(entity);
                }
            }
            // Link still runs when nothing qualified, so the list is refreshed and ListChanged is
            // raised anyway.
            Link(toLink);
            availableListView.BeginUpdate();
            availableListView.SelectedItems.Clear();
            UpdateItemColors();
            availableListView.SetFilter(availableFilter);
            availableListView.EndUpdate();
            System.Windows.Forms.Cursor.Current = previousCursor;
        }
        /// <summary>
        /// Makes each entity fully linked, re-sorts the available list if a sort is set, rebuilds
        /// the linked list, selects the new entries there, and raises ListChanged.
        /// </summary>
        private void Link(System.Collections.Generic.ICollection<Tordaza.BowTieXP.Data.Entity> entities) {
            foreach (Tordaza.BowTieXP.Data.Entity entity in entities)LinkToAll(entity);
            if (availableListView.SortColumns.Length != 0)
                availableListView.Sort(false);
            RefreshLinkedList();
            linkedListView.SelectEntities(entities);
            OnListChanged();
        }
        /// <summary>
        /// Existing partial records are upgraded rather than duplicated. LinkingEntities is set to
        /// the sourceEntities list itself, so its count always matches and the record reads as
        /// fully linked.
        /// </summary>
        private void LinkToAll(Tordaza.BowTieXP.Data.Entity entity) {
            EntityLinks entityLinks = FindLinks(entity);
            if (entityLinks == null) {
                entityLinks = new EntityLinks(entity);
                links.Add(entityLinks);
            }
            entityLinks.LinkingEntities = sourceEntities;
        }
        private void availableListView_DoubleClick(object sender, System.EventArgs e) {
            LinkSelected(true);
        }
        private void linkedListView_DoubleClicked(object sender, System.EventArgs e) {
            UnlinkSelected();
        }
        private void availableListView_SelectedItemsChanged(object sender, System.EventArgs e) {
            UpdateAddButton();
        }
        /// <summary>
        /// Uses the same test as LinkSelected, so the button is enabled exactly when clicking it
        /// would link at least one entity.
        /// </summary>
        private void UpdateAddButton() {
            if (!ReadOnly) {
                foreach (Tordaza.Windows.Forms.ClvItem item in availableListView.SelectedItems) {
                    if (item.IsFiltered) {
                        if (item.Tag != null && item.Tag.GetType() == itemType && !IsFullyLinked((Tordaza.BowTieXP.Data.Entity)item.Tag)) {
                            addButton.Enabled = true;
                            return;
                        }
                    }
                }
            }
            addButton.Enabled = false;
        }
        private void linkedListView_SelectionChanged(object sender, System.EventArgs e) {
            UpdateRemoveButton();
        }
        /// <summary>
        /// The user reordered the linked list, so the records are rearranged to match before
        /// listeners are told.
        /// </summary>
        private void linkedListView_ListChanged(object sender, System.EventArgs e) {
            ApplyLinkedOrder();
            OnListChanged();
        }
        /// <summary>
        /// Remove is enabled when anything is selected in the linked list, partial or not.
        /// </summary>
        private void UpdateRemoveButton() {
            removeButton.Enabled = linkedListView.GetSelectedEntities().Any();
        }
        /// <summary>
        /// Order-sensitive comparison with the snapshot: the same count, the same entity at each
        /// position, and the same sources in the same order. Example: links [X, Y] against an
        /// original [Y, X] reports a change. An entity upgraded to full by LinkToAll also counts,
        /// because its source list differs.
        /// </summary>
        public bool HasPendingChanges {
            get {
                if (links.Count != originalLinks.Length) return true;
                for (int i = 0; i < links.Count; ++i) {
                    EntityLinks current = links[i];
                    EntityLinks original = originalLinks[i];
                    if (!((object)current.Entity == (object)original.Entity)) return true;
                    if (current.LinkingEntities.Count != original.LinkingEntities.Count) return true;
                    for (int j = 0; j < current.LinkingEntities.Count; ++j)
                        if ((object)current.LinkingEntities[j] != (object)original.LinkingEntities[j]) return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Raised after every link, unlink and reorder, but not by CommitLinks.
        /// </summary>
        public event System.EventHandler ListChanged;
        private void OnListChanged() {
            ListChanged(this, new System.EventArgs());
        }
        /// <summary>
        /// Writes the records into every source's linked collection inside one command transaction.
        /// When any collection changed, a display suggestion is recorded naming the first source's
        /// type, the collection's item type and its property. keepExistingOrder is passed to
        /// UpdateLinks and decides whether collections are reordered to the displayed order. The
        /// layout is saved at the end.
        /// </summary>
        public void CommitLinks(bool keepExistingOrder) {
            if (ReadOnly) return;
            Tordaza.BowTieXP.CommandManager.Inst.BeginTransaction(UiText.LinksAssignmentEditor_LinksAssignment);
            string propertyName;
            System.Type collectionItemType;
            int collectionIndex = FindLinkedCollectionIndex(out collectionItemType, out propertyName);
            bool changed = false;
            foreach (Tordaza.BowTieXP.Data.Entity source in sourceEntities) {
                changed |= UpdateLinks(source, collectionIndex, keepExistingOrder);
            }
            Tordaza.BowTieXP.CommandManager.Inst.EndTransaction();
            if (changed) {
                DisplaySuggestion = new Tordaza.BowTieXP.Data.UI.SuggestionForUpdatingDisplayOptions {
                    Kind = Tordaza.BowTieXP.Data.StylingPropertyInfo.PropertyKindEnum.LinkedChildCollection,
                    TargetEntityType = sourceEntities[0].GetType(),
                    LinkOrPropertyEntityType = collectionItemType,
                    PropertyName = propertyName
                };
            }
            SaveLayout();
        }
        /// <summary>
        /// EntityIndices gives, for each new position, that entry's index in the previous order.
        /// Example: order [2, 0, 1] applied to [X, Y, Z] gives [Z, X, Y]. A length that does not
        /// match links throws, because positions would then point at missing records.
        /// </summary>
        private void ApplyLinkedOrder() {
            int[] order = linkedListView.EntityIndices;
            if (order.Length != links.Count) throw new System.InvalidOperationException("there has been a mismatch between tha current and update model");
            System.Collections.Generic.List<EntityLinks> previous = new System.Collections.Generic.List<EntityLinks>(links);
            for (int i = 0; i < order.Length; ++i) {
                int index = order[i];
                links[i] = previous[index];
            }
            linkedListView.SaveOrder();
        }
        /// <summary>
        /// Also reports the collection's property name and item type, which CommitLinks needs for
        /// the display suggestion.
        /// </summary>
        private int FindLinkedCollectionIndex(out System.Type collectionItemType, out string propertyName) {
            Tordaza.BowTieXP.Data.EntityChildCollectionInfo[] infos;
            int index = FindLinkedCollectionIndex(out infos);
            propertyName = infos[index].PropertyInfo.Name;
            collectionItemType = infos[index].CollectionItemType;
            return index;
        }
        /// <summary>
        /// Overload for callers that need only the index.
        /// </summary>
        private int FindLinkedCollectionIndex() {
            Tordaza.BowTieXP.Data.EntityChildCollectionInfo[] infos;
            return FindLinkedCollectionIndex(out infos);
        }
        /// <summary>
        /// Finds linkedCollection among its owner's linked child collections by reference, and
        /// throws when it is not there.
        /// </summary>
        private int FindLinkedCollectionIndex(out Tordaza.BowTieXP.Data.EntityChildCollectionInfo[] infos) {
            infos = linkedCollection.Owner.GetLinkedChildCollectionInfos();
            for (int i = 0; i < infos.Length; ++i)
                if ((object)infos[i].Collection == (object)linkedCollection)
                    return i;
            throw new System.ApplicationException("my collection was not found in my owner");
        }
        /// <summary>
        /// Brings one source's collection in line with the records. wanted holds, in record order,
        /// the entities whose records list this source. If the count and order already match,
        /// nothing is touched. Otherwise unwanted entries are removed, missing ones are appended,
        /// and unless keepExistingOrder is set the collection is reordered to wanted. Example:
        /// current [X, Y] and wanted [Y, X] need no adds or removes; only the reorder changes
        /// anything.
        /// </summary>
        private bool UpdateLinks(Tordaza.BowTieXP.Data.Entity entity, int collectionIndex, bool keepExistingOrder) {
            Tordaza.BowTieXP.Data.IBowTieList currentLinks = entity.GetLinkedChildCollectionInfos()[collectionIndex].Collection;
            System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity> wanted = new System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity>();
            foreach (EntityLinks entityLinks in links) {
                if (entityLinks.LinkingEntities.Contains(entity))
                    wanted.Add(entityLinks.Entity);
            }
            // The fast path compares positions by reference, so a pure reordering also counts as a
            // change.
            bool changed = wanted.Count != currentLinks.Count;
            if (!changed) {
                for (int k = 0; k < wanted.Count; ++k) {
                    if ((object)wanted[k] != currentLinks[k]) {
                        changed = true;
                        break;
                    }
                }
            }
            if (!changed) return false;
            System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity> toAdd = new System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity>();
            toAdd.AddRange(wanted);
            System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity> toRemove = new System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity>();
            // toAdd starts as wanted. Each current entry is either dropped from toAdd because it
            // is already present, or marked for removal, which leaves toAdd with only the missing
            // entities.
            foreach (object current in currentLinks) {
                Tordaza.BowTieXP.Data.Entity linked = (Tordaza.BowTieXP.Data.Entity)current;
                if (!toAdd.Contains(linked))
                    toRemove.Add(linked);
                else
                    toAdd.Remove(linked);
            }
            // Removals run before additions, so the collection never holds an entity twice.
            foreach (Tordaza.BowTieXP.Data.Entity linked in toRemove) {
                currentLinks.Remove(linked);
            }
            foreach (Tordaza.BowTieXP.Data.Entity linked in toAdd) {
                currentLinks.Add(linked);
            }
            // With keepExistingOrder true, new links stay at the end and existing ones keep their
            // places. An empty wanted list has nothing to order.
            if (!keepExistingOrder && wanted.Count > 0) {
                int[] order = Tordaza.BowTieXP.Data.Entity.DeduceListOrder(currentLinks, wanted);
                Tordaza.BowTieXP.Data.Entity.Reorder(currentLinks, order);
            }
            return true;
        }
        /// <summary>
        /// The new button has no context row, so CreateNewEntity falls back to the selected row or
        /// to the defaults.
        /// </summary>
        private void newButton_Click(object sender, System.EventArgs e) {
            CreateNewEntity(null);
        }
        /// <summary>
        /// The parent is the row that was right-clicked, if it holds an entity.
        /// </summary>
        private void createNewMenuItem_Click(object sender, System.EventArgs e) {
            Tordaza.BowTieXP.Data.Entity parent = null;
            if (contextItem != null) parent = contextItem.Tag as Tordaza.BowTieXP.Data.Entity;
            CreateNewEntity(parent);
        }
        /// <summary>
        /// Finds a collection for the new entity, tried in this order: a child collection of the
        /// item type on the parent in tree mode, the top-level collection, audit questions or
        /// questionnaires for questionnaire sources, the system group's parts, and a default
        /// top-level group. targetItems tracks where the new row lands in the available list. The
        /// entity is created through the editor dialog and then selected.
        /// </summary>
        private void CreateNewEntity(Tordaza.BowTieXP.Data.Entity parent) {
            if (ReadOnly) return;
            Analytics.Instance.TrackEvent("lva", "linksdir");
            Tordaza.Windows.Forms.ClvItemCollection targetItems = availableListView.Items;
            Tordaza.BowTieXP.Data.IBowTieList targetList = null;
            if (showTree) {
                if (parent == null) {
                    // With no explicit parent, a single selected row becomes the parent and the
                    // new row goes under it. Zero or several selected rows leave the root.
                    if (availableListView.SelectedItems.Count == 1) {
                        parent = (Tordaza.BowTieXP.Data.Entity)availableListView.SelectedItems[0].Tag;
                        targetItems = availableListView.SelectedItems[0].Items;
                    }
                } else {
                    Tordaza.Windows.Forms.ClvItem parentItem = FindItem(availableListView.Items, parent);
                    targetItems = parentItem.Items;
                }
                if (parent != null) {
                    foreach (Tordaza.BowTieXP.Data.EntityChildCollectionInfo info in parent.GetChildCollectionInfos()) {
                        if (info.CollectionItemType == itemType) {
                            targetList = info.Collection;
                            break;
                        }
                    }
                }
            }
            // Tried only when no parent collection fit.
            if (targetList == null && Tordaza.BowTieXP.Data.BowTieCaseFile.HasTopLevelCollection(itemType))
                targetList = caseFile.GetTopLevelCollectionForType(itemType);
            // For questionnaire sources, an Audit owner supplies its Questions; otherwise the
            // nearest Audit above the owner supplies its Questionnaires. The new row goes under
            // the first available row when that row is an audit.
            if (targetList == null && sourceEntities[0] is Tordaza.BowTieXP.Data.Questionnaire) {
                Tordaza.BowTieXP.Data.Entity owner = null;
                if (sourceCollection != null)owner = sourceCollection.Owner;
                if (owner == null) owner = sourceEntities[0].Parent;
                if (owner is Tordaza.BowTieXP.Data.Audit)
                    targetList = ((Tordaza.BowTieXP.Data.Audit)owner).Questions;
                else
                    targetList = owner.GetNearestParent<Tordaza.BowTieXP.Data.Audit>().Questionnaires;
                targetItems = availableListView.Items;
                if (availableListView.Items.Any()) {
                    Tordaza.Windows.Forms.ClvItem firstItem = availableListView.Items[0];
                    if (firstItem.Tag is Tordaza.BowTieXP.Data.Audit) targetItems = firstItem.Items;
                }
            }
            // Parts of a system go into the owning system group, or the group above the source
            // collection's owner.
            if (targetList == null && sourceEntities[0] is Tordaza.BowTieXP.Data.BowTieSystem && itemType == typeof(Tordaza.BowTieXP.Data.Part)) {
                Tordaza.BowTieXP.Data.BowTieSystemGroup systemGroup;
                Tordaza.BowTieXP.Data.BowTieSystemGroup ownerGroup = sourceCollection.Owner as Tordaza.BowTieXP.Data.BowTieSystemGroup;
                if (ownerGroup != null)systemGroup = ownerGroup;
                else systemGroup = sourceCollection.Owner.GetNearestParent<Tordaza.BowTieXP.Data.BowTieSystemGroup>();
                targetList = systemGroup.Parts;
            }
            // The default group may be created here. If it was created, or has no row yet, a row
            // for it is added at the root, and the new entity goes under it.
            if (targetList == null) {
                bool created;
                if (caseFile.TryFindOrCreateDefaultTopLevelGroup(itemType, true, out targetList, out created)) {
                    Tordaza.Windows.Forms.ClvItem groupItem = null;
                    if (!created) groupItem = FindItem(availableListView.Items, targetList.Owner);
                    if (groupItem == null) {
                        groupItem = CreateTreeItem(targetList.Owner);
                        availableListView.Items.Add(groupItem);
                    }
                    targetItems = groupItem.Items;
                }
            }
            // A read-only target returns without creating anything. A cancelled editor gives a
            // null entity, and no row is added.
            if (targetList != null) {
                if (targetList.IsReadOnly) return;
                Tordaza.BowTieXP.Data.Entity newEntity = CreateEntity(targetList);
                if (newEntity != null) {
                    Tordaza.Windows.Forms.ClvItem newItem = CreateItem(newEntity);
                    newItem.ImageIndex = (int)newEntity.TreeViewImageIndex;
                    newItem.SelectedImageIndex = (int)newEntity.TreeViewImageIndex;
                    // Matches the shape CreateTreeItem gives rows, so the texts sit under the
                    // right columns when there is a Path column.
                    if (showPath) newItem.SubItems.Insert(0, new Tordaza.Windows.Forms.ClvSubItem(newEntity.Text));
                    targetItems.Add(newItem);
                    if (newItem.ParentItem != null) newItem.ParentItem.Expanded = true;
                    // The selection is cleared first, so only the new row ends up selected and
                    // shown.
                    System.Collections.Generic.List<Tordaza.Windows.Forms.ClvItem> previouslySelected = availableListView.SelectedItems.Cast<Tordaza.Windows.Forms.ClvItem>().ToList();
                    foreach (Tordaza.Windows.Forms.ClvItem selected in previouslySelected) selected.Selected = false;
                    newItem.Selected = true;
                    newItem.Expanded = true;
                    availableListView.EnsureVisible(newItem);
                }
            }
        }
        /// <summary>
        /// Depth-first search by Tag reference. It returns the first match or null.
        /// </summary>
        private Tordaza.Windows.Forms.ClvItem FindItem(Tordaza.Windows.Forms.ClvItemCollection items, Tordaza.BowTieXP.Data.Entity entity) {
            foreach (Tordaza.Windows.Forms.ClvItem item in items) {
                if (item.Tag == (object)entity) return item;
                Tordaza.Windows.Forms.ClvItem found = FindItem(item.Items, entity);
                if (found != null) return found;
            }
            return null;
        }
        /// <summary>
        /// The entity is built with the case-file constructor and given auto numbering and other
        /// defaults for the list. The editor receives a pending action whose callback, AddEntity,
        /// adds it to the list. The entity is returned only if the editor reports it added, and
        /// null otherwise.
        /// </summary>
        private Tordaza.BowTieXP.Data.Entity CreateEntity(Tordaza.BowTieXP.Data.IBowTieList list) {
            Tordaza.BowTieXP.Data.Entity entity = (Tordaza.BowTieXP.Data.Entity)System.Activator.CreateInstance(list.ItemType, new object[] {
                list.Owner.OwningBowTieCaseFile
            });
            Tordaza.BowTieXP.Data.EntityUtility.Inst.SetAutoNumberingAndOtherDefaults(entity, list);
            EntityEditorForm.PendingAction pendingAction = new EntityEditorForm.PendingAction(new EntityEditorForm.ItemActionHandler(AddEntity), entity, list, -1, false);
            EntityEditorForm.ShowEditorWithCallback(this.ParentForm, entity, list, pendingAction, false);
            if (pendingAction.IsItemAdded) return entity; else return null;
        }
        /// <summary>
        /// Callback for the editor's pending action. It appends the entity at the end, ignoring the
        /// index and flag, and reports success.
        /// </summary>
        private bool AddEntity(Tordaza.BowTieXP.Data.Entity entity, Tordaza.BowTieXP.Data.IBowTieList list, int index, bool flag) {
            list.Add(entity);
            return true;
        }
        /// <summary>
        /// After the editor closes, the available row's texts and the linked list are refreshed,
        /// because a changed name or field would otherwise show stale text.
        /// </summary>
        private void editMenuItem_Click(object sender, System.EventArgs e) {
            if (contextEntity == null) return;
            EntityEditorForm.ShowEditor(this.ParentForm, contextEntity, contextEntity.ParentCollection);
            RefreshItem(contextEntity);
            RefreshLinkedList();
        }
        /// <summary>
        /// Builds a fresh row with the same shape and copies only its texts. The existing row keeps
        /// its children, selection, expansion and colours. Entities without an available row are
        /// skipped.
        /// </summary>
        private void RefreshItem(Tordaza.BowTieXP.Data.Entity entity) {
            Tordaza.Windows.Forms.ClvItem existing = FindListItem(availableListView, entity);
            if (existing != null) {
                Tordaza.Windows.Forms.ClvItem updated;
                if (showPath) updated = CreateTreeItem(entity); else updated = CreateItem(entity);
                CopySubItemTexts(existing, updated);
            }
        }
        /// <summary>
        /// Throws when the cell counts differ, since texts would land in the wrong columns.
        /// </summary>
        private void CopySubItemTexts(Tordaza.Windows.Forms.ClvItem target, Tordaza.Windows.Forms.ClvItem source) {
            if (target.SubItems.Count != source.SubItems.Count) throw new System.ArgumentException("subitem has a different columns count to the target");
            for (int i = 0; i < source.SubItems.Count; ++i) target.SubItems[i].Text = source.SubItems[i].Text;
        }
        /// <summary>
        /// Drags start only for rows that LinkSelected would accept. The payload is just the
        /// integer 0; the linked list's drop handler links the current selection rather than
        /// reading it.
        /// </summary>
        private void availableListView_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e) {
            if (ReadOnly) return;
            Tordaza.Windows.Forms.ClvItem item = (Tordaza.Windows.Forms.ClvItem)e.Item;
            Tordaza.BowTieXP.Data.Entity entity = (Tordaza.BowTieXP.Data.Entity)item.Tag;
            if (entity != null && entity.GetType() == itemType && !IsFullyLinked(entity)) {
                availableListView.DoDragDrop(0, System.Windows.Forms.DragDropEffects.Move);
            }
        }
        /// <summary>
        /// Any drag over the linked list is accepted as a move.
        /// </summary>
        private void linkedListView_DragOver(object sender, System.Windows.Forms.DragEventArgs e) {
            e.Effect = System.Windows.Forms.DragDropEffects.Move;
        }
        /// <summary>
        /// Dropping on the linked list links the selected available rows, which include the dragged
        /// one.
        /// </summary>
        private void linkedListView_DragDrop(object sender, System.Windows.Forms.DragEventArgs e) {
            LinkSelected(true);
        }
        /// <summary>
        /// Only drags that came from this control's linked list unlink.
        /// </summary>
        private void availableListView_DragDrop(object sender, System.Windows.Forms.DragEventArgs e) {
            if (IsDragFromLinkedList(e)) UnlinkSelected();
        }
        /// <summary>
        /// Other drags keep their default effect, which refuses the drop.
        /// </summary>
        private void availableListView_DragOver(object sender, System.Windows.Forms.DragEventArgs e) {
            if (IsDragFromLinkedList(e)) e.Effect = System.Windows.Forms.DragDropEffects.Move;
        }
        /// <summary>
        /// The linked list puts itself into the drag data. Comparing by reference accepts only
        /// drags from this editor's own list.
        /// </summary>
        private bool IsDragFromLinkedList(System.Windows.Forms.DragEventArgs e) {
            return e.Data.GetDataPresent(typeof(EntityListView)) && e.Data.GetData(typeof(EntityListView)) == (object)linkedListView;
        }
        /// <summary>
        /// A new search changes which rows pass the filter, so the add button is computed again.
        /// </summary>
        private void availableSearchTextBox_TextChanged(object sender, System.EventArgs e) {
            availableTextFilter.SearchTerms = Tordaza.BowTieXP.Data.QueryParser.GetSearchTerms(availableSearchTextBox.Text);
            availableListView.SetFilter(availableFilter);
            UpdateAddButton();
        }
        /// <summary>
        /// The remove button is computed again after the linked list is filtered.
        /// </summary>
        private void linkedSearchTextBox_TextChanged(object sender, System.EventArgs e) {
            linkedTextFilter.SearchTerms = Tordaza.BowTieXP.Data.QueryParser.GetSearchTerms(linkedSearchTextBox.Text);
            linkedListView.SetFilter(linkedTextFilter);
            UpdateRemoveButton();
        }
        /// <summary>
        /// The link filter panel changed, so the combined available filter is applied again.
        /// </summary>
        private void linkFilterPanel_FilterChanged(object sender, System.EventArgs e) {
            availableListView.SetFilter(availableFilter);
            UpdateAddButton();
        }
        /// <summary>
        /// Expands every root and all its descendants.
        /// </summary>
        private void expandAllButton_Click(object sender, System.EventArgs e) {
            foreach (Tordaza.Windows.Forms.ClvItem item in availableListView.Items) item.ExpandRecursive();
        }
        private void collapseAllButton_Click(object sender, System.EventArgs e) {
            foreach (Tordaza.Windows.Forms.ClvItem item in availableListView.Items)item.CollapseRecursive();
        }
        /// <summary>
        /// Places the add and remove buttons around the middle of the splitter, below a 64-pixel
        /// top gap. Example: a height of 400 gives a middle of 64 + 168 = 232. Remove sits at 232,
        /// and an add button 24 high sits at 232 - 24 - 8 = 200. Visibility follows ReadOnly on
        /// each resize.
        /// </summary>
        private void splitter_SizeChanged(object sender, System.EventArgs e) {
            int buttonGap = 64;
            addButton.Location = new System.Drawing.Point(addButton.Location.X, buttonGap + (splitter.Height - buttonGap) / 2 - addButton.Height - 8);
            removeButton.Location = new System.Drawing.Point(removeButton.Location.X, buttonGap + (splitter.Height - buttonGap) / 2);
            addButton.Visible = !ReadOnly;
            removeButton.Visible = !ReadOnly;
        }
        /// <summary>
        /// Every item starts hidden and disabled and is turned on case by case; if none is enabled,
        /// the menu is cancelled. The menu Tag tells which list was clicked: Item for the linked
        /// list, ListView for the available list. Edit and go-to-definition need exactly one
        /// selected row in that list.
        /// </summary>
        private void contextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e) {
            e.Cancel = false;
            bool hasEntityItems = false;
            contextEntity = null;
            foreach (System.Windows.Forms.ToolStripItem menuItem in contextMenu.Items) menuItem.Visible = menuItem.Enabled = false;
            if (contextItem != null && contextItem.Tag is Tordaza.BowTieXP.Data.Entity) {
                // The count is taken from the list that was clicked, so one selected row in the
                // other list does not count.
                if ((contextMenu.Tag != null && contextMenu.Tag.Equals(ContextMenuTarget.Item) && linkedListView.GetSelectedEntities().Count() == 1) || (contextMenu.Tag != null && contextMenu.Tag.Equals(ContextMenuTarget.ListView) && availableListView.SelectedItems.Count == 1)) {
                    contextEntity = (Tordaza.BowTieXP.Data.Entity)contextItem.Tag;
                    // Edit also needs the control to be writable, the feature flag to be set, and
                    // the entity to be writable.
                    if (!readOnly && FeatureFlags.Options.AllowEdit && !contextEntity.IsReadOnly) {
                        editMenuItem.Enabled = true;
                        editMenuItem.Visible = true;
                        editMenuItem.Text = UiText.EntityEditorHostControl_Transaction_Edit + " " + contextEntity.GetTypeDescription();
                    }
                    goToDefinitionMenuItem.Visible = true;
                    goToDefinitionMenuItem.Enabled = true;
                    hasEntityItems = true;
                }
                // Offered on either list, for any document link with a non-empty path.
                if (IsOpenableDocument(contextItem.Tag)) {
                    openDocumentMenuItem.Visible = true;
                    openDocumentMenuItem.Enabled = true;
                    hasEntityItems = true;
                }
            }
            // Offered only on the linked list, when not read-only and allowed by the feature flag,
            // and only if at least one selected row is partly linked.
            if (contextMenu.Tag != null && (contextMenu.Tag.Equals(ContextMenuTarget.Item) && !readOnly && contextItem != null) && FeatureFlags.Options.AllowAssignToAll && HasPartiallyLinkedSelection()) {
                assignToAllMenuItem.Visible = true;
                assignToAllMenuItem.Enabled = true;
            }
            bool canCreate = false;
            // Creating is offered only on the available list. The right-clicked row, if any, is
            // the proposed parent.
            if (contextMenu.Tag != null && contextMenu.Tag.Equals(ContextMenuTarget.ListView) && !readOnly) {
                Tordaza.BowTieXP.Data.Entity parent = contextItem?.Tag as Tordaza.BowTieXP.Data.Entity;
                canCreate = CanCreateNew(parent, itemType);
            }
            if (canCreate) {
                createNewMenuItem.Visible = true;
                createNewMenuItem.Enabled = true;
                string typeDescription = caseFile.GetTypeDescription(itemType);
                createNewMenuItem.Text = string.Format(UiText.LinkAssignmentEditor_CreateNew0, typeDescription);
                // The separator shows only when entity items sit above Create New.
                createNewSeparator.Visible = hasEntityItems;
            }
            // Leaving every item disabled would open an empty menu, so it is cancelled.
            foreach (System.Windows.Forms.ToolStripItem menuItem in contextMenu.Items)if (menuItem.Enabled) return;
            e.Cancel = true;
        }
        /// <summary>
        /// True when any selected linked entity is missing at least one source.
        /// </summary>
        private bool HasPartiallyLinkedSelection() {
            foreach(Tordaza.BowTieXP.Data.Entity entity in linkedListView.GetSelectedEntities()) {
                EntityLinks entityLinks = FindLinks(entity);
                if (entityLinks != null && IsPartiallyLinked(entityLinks)) return true;
            }
            return false;
        }
        /// <summary>
        /// Makes the same choices as CreateNewEntity without creating anything. With a parent, any
        /// writable child collection of the type is enough. Without one, it needs a writable
        /// top-level collection or, for types without one, questionnaire sources or a default group
        /// that can be found or created. The Bscat cause levels and a missing case file always give
        /// false.
        /// </summary>
        private bool CanCreateNew(Tordaza.BowTieXP.Data.Entity parent, System.Type type) {
            if (caseFile == null) return false;
            if (type == typeof(Tordaza.BowTieXP.Data.Incidents.Bscat.BscatLevel1Cause)) return false;
            if (type == typeof(Tordaza.BowTieXP.Data.Incidents.Bscat.BscatLevel2Cause)) return false;
            if (type == typeof(Tordaza.BowTieXP.Data.Incidents.Bscat.BscatLevel3Cause)) return false;
            if (parent == null) {
                bool hasTopLevel = Tordaza.BowTieXP.Data.BowTieCaseFile.HasTopLevelCollection(type);
                if (hasTopLevel) {
                    Tordaza.BowTieXP.Data.IBowTieList topLevel = caseFile.GetTopLevelCollectionForType(type);
                    if (!topLevel.IsReadOnly) return true;
                } else {
                    if (sourceEntities[0] is Tordaza.BowTieXP.Data.Questionnaire) return true;
                    if (caseFile.CanFindOrCreateWritableTopLevelGroup(type)) return true;
                }
            } else {
                foreach (Tordaza.BowTieXP.Data.EntityChildCollectionInfo info in parent.GetNonLinkedChildCollectionInfos()) {
                    if (info.CollectionItemType == type && !info.Collection.IsReadOnly) return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Opens the linked document's absolute path with the shell, falling back to the Open With
        /// dialog.
        /// </summary>
        private void openDocumentMenuItem_Click(object sender, System.EventArgs e) {
            Tordaza.BowTieXP.Data.DocumentLink documentLink = (Tordaza.BowTieXP.Data.DocumentLink)contextItem.Tag;
            Tordaza.BowTieXP.Data.ShellHelper.ShellExecuteWithFallBackToOpenWith(documentLink.LocationAsAbsolutePath);
        }
        /// <summary>
        /// Only document links that resolve to a non-empty absolute path can be opened.
        /// </summary>
        private static bool IsOpenableDocument(object tag) {
            return tag is Tordaza.BowTieXP.Data.DocumentLink && !string.IsNullOrEmpty(((Tordaza.BowTieXP.Data.DocumentLink)tag).LocationAsAbsolutePath);
        }
        /// <summary>
        /// Upgrades every partly linked selected entity to full links. Link raises ListChanged, and
        /// the colours are redone because those entities become fully linked.
        /// </summary>
        private void assignToAllMenuItem_Click(object sender, System.EventArgs e) {
            System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity> partial = new System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity>();
            foreach (Tordaza.BowTieXP.Data.Entity entity in linkedListView.GetSelectedEntities()) {
                EntityLinks entityLinks = FindLinks(entity);
                if (entityLinks != null && IsPartiallyLinked(entityLinks)) partial.Add(entity);
            }
            if (partial.Count > 0) {
                Link(partial);
                UpdateItemColors();
            }
        }
        /// <summary>
        /// Asks the host, through the editor's event, to navigate to the single context entity.
        /// </summary>
        private void goToDefinitionMenuItem_Click(object sender, System.EventArgs e) {
            if (contextEntity == null) return;
            EntityEditorForm.RaiseRequestGoToDefinition(this, new System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity> {
                contextEntity
            });
        }
        /// <summary>
        /// Depth-first search over the list's whole tree by Tag reference. It returns the first
        /// match or null.
        /// </summary>
        private static Tordaza.Windows.Forms.ClvItem FindListItem(Tordaza.Windows.Forms.ClvListView listView, Tordaza.BowTieXP.Data.Entity entity) {
            return FindInItems(listView.Items, entity);
        }
        /// <summary>
        /// Scans the items in order and returns the first match found in any subtree.
        /// </summary>
        private static Tordaza.Windows.Forms.ClvItem FindInItems(Tordaza.Windows.Forms.ClvItemCollection items, Tordaza.BowTieXP.Data.Entity entity) {
            Tordaza.Windows.Forms.ClvItem found;
            foreach (Tordaza.Windows.Forms.ClvItem item in items)
                if ((found = FindInItem(item, entity)) != null) return found;
            return null;
        }
        /// <summary>
        /// Checks the item itself before its children.
        /// </summary>
        private static Tordaza.Windows.Forms.ClvItem FindInItem(Tordaza.Windows.Forms.ClvItem item, Tordaza.BowTieXP.Data.Entity entity) {
            if (item.Tag == (object)entity)
                return item;
            else
                return FindInItems(item.Items, entity);
        }
        /// <summary>
        /// Only right mouse clicks matter. The clicked list and row are recorded for
        /// contextMenu_Opening, which decides the items, and the menu is shown at the cursor.
        /// </summary>
        private void listView_Click(object sender, System.EventArgs e) {
            System.Windows.Forms.MouseEventArgs mouseArgs = e as System.Windows.Forms.MouseEventArgs;
            if (mouseArgs == null) return;
            contextMenu.DefaultDropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.BelowRight;
            if (mouseArgs.Button == System.Windows.Forms.MouseButtons.Right) {
                Tordaza.Windows.Forms.ClvListView listView = sender as Tordaza.Windows.Forms.ClvListView;
                if (listView == null) return;
                Tordaza.Windows.Forms.ClvSubItem subItem = listView.GetItemUnderMouse();
                if (subItem != null)
                    contextItem = subItem.Item; else contextItem = null;
                // Clicks from the inner list of linkedListView keep Item; only the available list
                // switches the Tag to ListView.
                contextMenu.Tag = ContextMenuTarget.Item;
                if (sender == (object)availableListView) contextMenu.Tag = ContextMenuTarget.ListView;
                contextMenu.Show(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);
            }
        }
        /// <summary>
        /// Loads the widths and sort saved by SaveLayout for this item type; it must run after the
        /// columns are rebuilt.
        /// </summary>
        private void RestoreColumnLayout() {
            ViewStateStore.Instance.TryRestoreColumnWidths(availableListView, "lva", linkedCollection.ItemType.FullName);
            ViewStateStore.Instance.RestoreSort(availableListView, "lva", linkedCollection.ItemType.FullName);
        }
        /// <summary>
        /// Standard disposal of the designer container, which owns the context menu.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds the child controls in designer style, with their names and resources looked up
        /// through StringTable. Layout is suspended while they are built. The linked panel,
        /// splitter and available panel are added in that order for docking. Event handlers are
        /// wired here, apart from the Click handlers added in the constructor.
        /// </summary>
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LinkAssignmentEditor2));
            availableLabel = new System.Windows.Forms.Label();
            linkedLabel = new System.Windows.Forms.Label();
            removeButton = new System.Windows.Forms.Button();
            addButton = new System.Windows.Forms.Button();
            availableButtonPanel = new System.Windows.Forms.Panel();
            collapseAllButton = new System.Windows.Forms.Button();
            expandAllButton = new System.Windows.Forms.Button();
            newButton = new System.Windows.Forms.Button();
            contextMenu = new System.Windows.Forms.ContextMenuStrip(components);
            assignToAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            goToDefinitionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            editMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            openDocumentMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            createNewSeparator = new System.Windows.Forms.ToolStripSeparator();
            createNewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            availableListView = new Tordaza.Windows.Forms.ClvListView();
            availablePanel = new System.Windows.Forms.Panel();
            availableSearchPanel = new System.Windows.Forms.Panel();
            availableSearchTextBox = new System.Windows.Forms.TextBox();
            availableSearchLabel = new System.Windows.Forms.Label();
            linkedPanel = new System.Windows.Forms.Panel();
            linkedSearchPanel = new System.Windows.Forms.Panel();
            linkedSearchTextBox = new System.Windows.Forms.TextBox();
            linkedSearchLabel = new System.Windows.Forms.Label();
            splitter = new Tordaza.Windows.Forms.Splitter();
            linkedListView = new EntityListView();
            linkFilterPanel = new LinkFilterPanel();
            availableButtonPanel.SuspendLayout();
            contextMenu.SuspendLayout();
            availablePanel.SuspendLayout();
            availableSearchPanel.SuspendLayout();
            linkedPanel.SuspendLayout();
            linkedSearchPanel.SuspendLayout();
            splitter.SuspendLayout();
            this.SuspendLayout();
            resources.ApplyResources(availableLabel, StringTable.GetResourceString(1437));
            availableLabel.Name = StringTable.GetResourceString(1437);
            resources.ApplyResources(linkedLabel, StringTable.GetResourceString(5380));
            linkedLabel.Name = StringTable.GetResourceString(5380);
            removeButton.Cursor = System.Windows.Forms.Cursors.Arrow;
            resources.ApplyResources(removeButton, StringTable.GetResourceString(316884));
            removeButton.Name = StringTable.GetResourceString(316884);
            removeButton.Tag = StringTable.GetResourceString(251480);
            removeButton.Click += new System.EventHandler(removeButton_Click);
            addButton.Cursor = System.Windows.Forms.Cursors.Arrow;
            resources.ApplyResources(addButton, StringTable.GetResourceString(316907));
            addButton.Name = StringTable.GetResourceString(316907);
            addButton.Tag = StringTable.GetResourceString(251579);
            addButton.Click += new System.EventHandler(addButton_Click);
            resources.ApplyResources(availableButtonPanel, StringTable.GetResourceString(316926));
            availableButtonPanel.Controls.Add(collapseAllButton);
            availableButtonPanel.Controls.Add(expandAllButton);
            availableButtonPanel.Controls.Add(newButton);
            availableButtonPanel.Name = StringTable.GetResourceString(316926);
            resources.ApplyResources(collapseAllButton, StringTable.GetResourceString(3548));
            collapseAllButton.Name = StringTable.GetResourceString(3548);
            collapseAllButton.Click += new System.EventHandler(collapseAllButton_Click);
            resources.ApplyResources(expandAllButton, StringTable.GetResourceString(3494));
            expandAllButton.Name = StringTable.GetResourceString(3494);
            expandAllButton.Click += new System.EventHandler(expandAllButton_Click);
            resources.ApplyResources(newButton, StringTable.GetResourceString(326923));
            newButton.Name = StringTable.GetResourceString(326923);
            newButton.Click += new System.EventHandler(newButton_Click);
            contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                assignToAllMenuItem,
                goToDefinitionMenuItem,
                editMenuItem,
                openDocumentMenuItem,
                createNewSeparator,
                createNewMenuItem
            });
            contextMenu.Name = StringTable.GetResourceString(316951);
            resources.ApplyResources(contextMenu, StringTable.GetResourceString(180273));
            contextMenu.Opening += new System.ComponentModel.CancelEventHandler(contextMenu_Opening);
            resources.ApplyResources(assignToAllMenuItem, StringTable.GetResourceString(316976));
            assignToAllMenuItem.Name = StringTable.GetResourceString(316976);
            assignToAllMenuItem.Tag = StringTable.GetResourceString(251579);
            assignToAllMenuItem.Click += new System.EventHandler(assignToAllMenuItem_Click);
            resources.ApplyResources(goToDefinitionMenuItem, StringTable.GetResourceString(317029));
            goToDefinitionMenuItem.Name = StringTable.GetResourceString(317029);
            goToDefinitionMenuItem.Tag = StringTable.GetResourceString(42052);
            goToDefinitionMenuItem.Click += new System.EventHandler(goToDefinitionMenuItem_Click);
            resources.ApplyResources(editMenuItem, StringTable.GetResourceString(326948));
            editMenuItem.Name = StringTable.GetResourceString(326948);
            editMenuItem.Tag = StringTable.GetResourceString(16870);
            editMenuItem.Click += new System.EventHandler(editMenuItem_Click);
            resources.ApplyResources(openDocumentMenuItem, StringTable.GetResourceString(317088));
            openDocumentMenuItem.Name = StringTable.GetResourceString(317088);
            openDocumentMenuItem.Tag = StringTable.GetResourceString(54173);
            openDocumentMenuItem.Click += new System.EventHandler(openDocumentMenuItem_Click);
            createNewSeparator.Name = StringTable.GetResourceString(326987);
            resources.ApplyResources(createNewSeparator, StringTable.GetResourceString(326987));
            resources.ApplyResources(createNewMenuItem, StringTable.GetResourceString(327032));
            createNewMenuItem.Name = StringTable.GetResourceString(327032);
            createNewMenuItem.Tag = StringTable.GetResourceString(42335);
            createNewMenuItem.Click += new System.EventHandler(createNewMenuItem_Click);
            availableListView.AllowColumnReorder = true;
            availableListView.AllowDrop = true;
            availableListView.AllowMultiColumnSort = true;
            availableListView.AllowMultiSelect = true;
            availableListView.ColumnSortColor = System.Drawing.Color.WhiteSmoke;
            resources.ApplyResources(availableListView, StringTable.GetResourceString(3752));
            availableListView.HideSelection = false;
            availableListView.Name = StringTable.GetResourceString(3752);
            availableListView.NonReorderableColumnsFromLeft = 1;
            availableListView.VerticalScrollBarValue = 0;
            availableListView.UseRecursiveSortForColumnClicks = true;
            availableListView.SelectedItemsChanged += new System.EventHandler(availableListView_SelectedItemsChanged);
            availableListView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(availableListView_ItemDrag);
            availableListView.DragDrop += new System.Windows.Forms.DragEventHandler(availableListView_DragDrop);
            availableListView.DragOver += new System.Windows.Forms.DragEventHandler(availableListView_DragOver);
            availableListView.DoubleClick += new System.EventHandler(availableListView_DoubleClick);
            availablePanel.Controls.Add(availableListView);
            availablePanel.Controls.Add(linkFilterPanel);
            availablePanel.Controls.Add(availableSearchPanel);
            availablePanel.Controls.Add(availableLabel);
            availablePanel.Controls.Add(availableButtonPanel);
            resources.ApplyResources(availablePanel, StringTable.GetResourceString(317141));
            availablePanel.Name = StringTable.GetResourceString(317141);
            availableSearchPanel.Controls.Add(availableSearchTextBox);
            availableSearchPanel.Controls.Add(availableSearchLabel);
            resources.ApplyResources(availableSearchPanel, StringTable.GetResourceString(1495));
            availableSearchPanel.Name = StringTable.GetResourceString(1495);
            resources.ApplyResources(availableSearchTextBox, StringTable.GetResourceString(3717));
            availableSearchTextBox.Name = StringTable.GetResourceString(3717);
            availableSearchTextBox.TextChanged += new System.EventHandler(availableSearchTextBox_TextChanged);
            resources.ApplyResources(availableSearchLabel, StringTable.GetResourceString(13583));
            availableSearchLabel.Name = StringTable.GetResourceString(13583);
            linkedPanel.Controls.Add(linkedListView);
            linkedPanel.Controls.Add(linkedSearchPanel);
            linkedPanel.Controls.Add(linkedLabel);
            resources.ApplyResources(linkedPanel, StringTable.GetResourceString(317170));
            linkedPanel.Name = StringTable.GetResourceString(317170);
            linkedSearchPanel.Controls.Add(linkedSearchTextBox);
            linkedSearchPanel.Controls.Add(linkedSearchLabel);
            resources.ApplyResources(linkedSearchPanel, StringTable.GetResourceString(4068));
            linkedSearchPanel.Name = StringTable.GetResourceString(4068);
            resources.ApplyResources(linkedSearchTextBox, StringTable.GetResourceString(317220));
            linkedSearchTextBox.Name = StringTable.GetResourceString(317220);
            linkedSearchTextBox.TextChanged += new System.EventHandler(linkedSearchTextBox_TextChanged);
            resources.ApplyResources(linkedSearchLabel, StringTable.GetResourceString(83826));
            linkedSearchLabel.Name = StringTable.GetResourceString(83826);
            splitter.BorderStyle = System.Windows.Forms.BorderStyle.None;
            splitter.Controls.Add(addButton);
            splitter.Controls.Add(removeButton);
            splitter.Cursor = System.Windows.Forms.Cursors.VSplit;
            resources.ApplyResources(splitter, StringTable.GetResourceString(85213));
            splitter.MinExtra = 230;
            splitter.MinSize = 320;
            splitter.Name = StringTable.GetResourceString(85213);
            splitter.SplitPosition = 320;
            splitter.TabStop = false;
            splitter.SizeChanged += new System.EventHandler(splitter_SizeChanged);
            linkedListView.AllowDrop = true;
            resources.ApplyResources(linkedListView, StringTable.GetResourceString(327085));
            linkedListView.ItemContextMenuStrip = null;
            linkedListView.Name = StringTable.GetResourceString(327085);
            linkedListView.ReadOnly = false;
            linkedListView.SelectionChanged += new System.EventHandler(linkedListView_SelectionChanged);
            linkedListView.ListChanged += new System.EventHandler(linkedListView_ListChanged);
            linkedListView.DoubleClicked += new System.EventHandler(linkedListView_DoubleClicked);
            linkedListView.DragDrop += new System.Windows.Forms.DragEventHandler(linkedListView_DragDrop);
            linkedListView.DragOver += new System.Windows.Forms.DragEventHandler(linkedListView_DragOver);
            resources.ApplyResources(linkFilterPanel, StringTable.GetResourceString(327108));
            linkFilterPanel.Name = StringTable.GetResourceString(327108);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(linkedPanel);
            this.Controls.Add(splitter);
            this.Controls.Add(availablePanel);
            this.Name = StringTable.GetResourceString(327143);
            resources.ApplyResources(this, StringTable.GetResourceString(1508));
            availableButtonPanel.ResumeLayout(false);
            contextMenu.ResumeLayout(false);
            availablePanel.ResumeLayout(false);
            availablePanel.PerformLayout();
            availableSearchPanel.ResumeLayout(false);
            availableSearchPanel.PerformLayout();
            linkedPanel.ResumeLayout(false);
            linkedSearchPanel.ResumeLayout(false);
            linkedSearchPanel.PerformLayout();
            splitter.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        /// <summary>
        /// A linked entity and the sources linking it. LinkToAll may replace LinkingEntities with
        /// the sourceEntities list itself.
        /// </summary>
        private sealed class EntityLinks {
            public EntityLinks(Tordaza.BowTieXP.Data.Entity entity) {
                Entity = entity;
                LinkingEntities = new System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity>();
            }
            public Tordaza.BowTieXP.Data.Entity Entity { get; set; }
            public System.Collections.Generic.IList<Tordaza.BowTieXP.Data.Entity> LinkingEntities { get; set; }
        }
        /// <summary>
        /// Node of the ancestor forest built by BuildEntityTree.
        /// </summary>
        private sealed class EntityNode {
            public EntityNode(Tordaza.BowTieXP.Data.Entity entity) {
                Entity = entity;
                Children = new System.Collections.Generic.List<EntityNode>();
            }
            public Tordaza.BowTieXP.Data.Entity Entity { get; private set; }
            public System.Collections.Generic.List<EntityNode> Children { get; private set; }
        }
        /// <summary>
        /// Logical AND of its filters. With no filters, every item belongs.
        /// </summary>
        private sealed class CompositeFilter : Tordaza.Windows.Forms.IClvFilter {
            private readonly System.Collections.Generic.IList<Tordaza.Windows.Forms.IClvFilter> filters = new System.Collections.Generic.List<Tordaza.Windows.Forms.IClvFilter>();
            public System.Collections.Generic.IList<Tordaza.Windows.Forms.IClvFilter> Filters {
                get {
                    return filters;
                }
            }
            /// <summary>
            /// Stops at the first filter that rejects the item.
            /// </summary>
            public bool Belongs(Tordaza.Windows.Forms.ClvItem item) {
                foreach (Tordaza.Windows.Forms.IClvFilter filter in filters) {
                    if (!filter.Belongs(item)) return false;
                }
                return true;
            }
        }
        /// <summary>
        /// An item belongs if any of its cells matches the search terms. With no terms, every item
        /// belongs, and an item without cells is rejected. Used for the linked list.
        /// </summary>
        private sealed class TextSearchFilter : Tordaza.Windows.Forms.IClvFilter {
            private Tordaza.BowTieXP.Data.TextMatchOptions options;
            public TextSearchFilter(Tordaza.BowTieXP.Data.TextMatchOptions options) {
                this.options = options;
            }
            public string[] SearchTerms { get; set; }
            public bool Belongs(Tordaza.Windows.Forms.ClvItem item) {
                if (item == null) return false;
                if (SearchTerms == null || SearchTerms.Length == 0) return true;
                if (item.SubItems.Count == 0) return false;
                for (int i = 0; i < item.SubItems.Count; i++) {
                    string text = item.SubItems[i].Text;
                    Tordaza.BowTieXP.Data.StringMatch[] matches = Tordaza.BowTieXP.Data.EntitySearch.SearchText(text, options, SearchTerms);
                    if (matches.Length != 0) return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Like the plain text filter, but an item also belongs when any descendant matches, so the
        /// ancestors of a matching tree row stay visible.
        /// </summary>
        private sealed class RecursiveTextSearchFilter : Tordaza.Windows.Forms.IClvFilter {
            private Tordaza.BowTieXP.Data.TextMatchOptions options;
            public RecursiveTextSearchFilter(Tordaza.BowTieXP.Data.TextMatchOptions options) {
                this.options = options;
            }
            public string[] SearchTerms { get; set; }
            public bool Belongs(Tordaza.Windows.Forms.ClvItem item) {
                if (item == null) return false;
                if (SearchTerms == null || SearchTerms.Length == 0) return true;
                if (item.SubItems.Count == 0) return false;
                return Matches(item);
            }
            /// <summary>
            /// Checks the item's own cells first, then its children depth-first.
            /// </summary>
            private bool Matches(Tordaza.Windows.Forms.ClvItem item) {
                for (int i = 0; i < item.SubItems.Count; i++) {
                    string text = item.SubItems[i].Text;
                    Tordaza.BowTieXP.Data.StringMatch[] matches = Tordaza.BowTieXP.Data.EntitySearch.SearchText(text, options, SearchTerms);
                    if (matches.Length != 0) return true;
                }
                foreach (Tordaza.Windows.Forms.ClvItem child in item.Items) {
                    if (Matches(child)) return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Stored in the context menu Tag to record which list opened it.
        /// </summary>
        private enum ContextMenuTarget : int {
            ListView = 0,
            Item = 1,
        }
    }
}
