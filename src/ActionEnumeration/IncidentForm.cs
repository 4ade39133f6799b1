using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    internal sealed partial class IncidentForm : Form
    {
        private static IncidentForm sharedInstance;
        private Dictionary<Type, ReportEntry> entries;
        private List<string> groupNames;
        private ContextMenuStrip contextMenu;
        private ToolStripMenuItem addFavoriteMenuItem;
        private ToolStripMenuItem collapseMenuItem;
        private ToolStripMenuItem clearFavoritesMenuItem;
        private ToolStripMenuItem exportMenuItem;
        private ClvListView allReportsListView;
        private Panel contentPanel;
        private Button okButton;
        private Button cancelButton;
        private Panel detailPanel;
        private ImageList iconList;
        private Label statusLabel;
        private TabControl tabs;
        private TabPage allReportsTab;
        private TabPage deprecatedTab;
        private ClvListView deprecatedList;
        private TextBox searchBox;
        private PictureBox logoBox;
        private Button helpButton2;
        private Button helpButton;
        private ToolTip toolTip;
        private ContextMenuStrip contextMenu2;
        private ToolStripMenuItem contextMenuItem;
        private Panel headerPanel;
        private Panel footerPanel;
        private bool firstShow = true;
        private Image cachedIcon = null;
        private Type pendingReportType = null;
        private ClvItem favoritesNode = null;
        private ClvItem deprecatedNode = null;
        private ClvItem deprecatedRoot = null;
        private Color groupRowColor = Color.FromArgb(85, 85, 85);
        private Dictionary<Type, ReportEntry> availableFavorites = new Dictionary<Type, ReportEntry>();
        private bool isLoading = false;
        private ClvItem contextItem = null;
        private Type selectedType = null;
        private Type lastType = null;
        private readonly List<Type> expandedTypes2 = new List<Type>();
        private readonly List<Type> expandedTypes = new List<Type>();
        private readonly FilterState filter = new FilterState();
        private IContainer components = null;

        public event EventHandler Changed;

        private IncidentForm()
        {
            DpiTools.PatchDpi(this);
            InitializeComponent();
            BuildContextMenu();
            // Runs the same icon setup as a DPI change so the first display matches the current
            // scaling.
            ApplyDpi(96, 96);
            Config.BeforeSerialize += new EventHandler(PersistSettings);
            RestoreState();
            PositionSearchHint(null);
        }

        private void ReloadIcons()
        {
            ImageList images = iconList;
            images.Images.Clear();
            // Scales the 96-DPI base size to the form's DPI; for example, at 144 DPI 16x16 becomes
            // 24x24.
            Size size = DpiControlExtensions.From96Dpi(this, new Size(16, 16));
            int width = size.Width;
            images.ImageSize = size;
            // The add order fixes the image indices used elsewhere: 0 for a plain report, 2 for a
            // favourite, 7 for a licence-checked report.
            images.Images.Add(DpiTools.ImageFromSvg(StringTable.GetResourceString(32587), width));
            images.Images.Add(DpiTools.ImageFromSvg(StringTable.GetResourceString(32834), width));
            images.Images.Add(DpiTools.ImageFromSvg(StringTable.GetResourceString(89268), width));
            images.Images.Add(DpiTools.ImageFromSvg(StringTable.GetResourceString(89285), width));
            images.Images.Add(DpiTools.ImageFromSvg(StringTable.GetResourceString(89310), width));
            images.Images.Add(DpiTools.ImageFromSvg(StringTable.GetResourceString(85282), width));
            images.Images.Add(DpiTools.ImageFromSvg(StringTable.GetResourceString(89341), width));
            images.Images.Add(DpiTools.ImageFromSvg(StringTable.GetResourceString(89360), width));
        }

        public static IncidentForm Instance
        {
            get
            {
                if (sharedInstance == null)
                {
                    sharedInstance = new IncidentForm();
                }
                return sharedInstance;
            }
        }

        /// <summary>
        /// Saves the window position on every close, including the user closes that are turned into
        /// a hide below.
        /// </summary>
        private void HandleFormClosing(object sender, FormClosingEventArgs e)
        {
            WindowPlacementStore.Instance.SaveWindowPosition(this, this.Name);
            // Only a user close or an unspecified reason is cancelled and turned into a hide, so
            // the shared instance stays alive; any other reason lets the form close normally.
            if (e.CloseReason == CloseReason.None || e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Hide();
                // Hands focus back to the owner, since hiding the window does not reactivate it.
                if (Owner != null) Owner.Activate();
            }
        }

#if !MONO
        protected override void OnDpiChanged(DpiChangedEventArgs e)
        {
            base.OnDpiChanged(e);
            ApplyDpi(e.DeviceDpiOld, e.DeviceDpiNew);
        }
#endif

        private void ApplyDpi(int oldDpi, int newDpi)
        {
            DpiControlExtensions.UpdateOptionalImageFromSvg(helpButton2, 24);
            DpiControlExtensions.UpdateOptionalImageFromSvg(helpButton, 24);
            PositionSearchHint(null);
            DpiTools.RenderContextMenuStripIcons(contextMenu2, this, oldDpi, newDpi);
            DpiControlExtensions.UpdateOptionalImageFromSvg(logoBox, 16);
            ReloadIcons();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Only the first showing moves focus to the list; later re-shows of the hidden form
            // leave focus alone.
            if (firstShow)
            {
                allReportsListView.Focus();
                firstShow = false;
            }
        }

        /// <summary>
        /// Hides Form.Icon. The image is cached on first read, and ReloadIcons does not reset this
        /// cache.
        /// </summary>
        public new Image Icon
        {
            get
            {
                if (cachedIcon == null)
                {
                    cachedIcon = iconList.Images[0];
                }
                return cachedIcon;
            }
        }

        public void RefreshView()
        {
            if (Config.Inst.CurrentFile == null)
            {
                ClearViews();
            }
            else
            {
                Text = LicenseManager2.Instance.GetLicenseName() + " - " + ReportListViewIds.FormReportListview_Reports;

                contextItem = null;
                // availableFavorites must be loaded before GetGroupNames and RebuildTree, which
                // both read it.
                availableFavorites = ReportEntry.LoadPluginDescriptors();
                groupNames = GetGroupNames();

                RebuildTree();

                entries = GetFavoriteEntries();
                // Cleared so the favourites rebuild starts without a root; FindOrAddGroup returns
                // null until one exists.
                favoritesNode = null;
                RebuildFavoritesTree();
                RaiseChanged();
            }
        }

        public void ClearViews()
        {
            // Runs while the items still exist, before they are cleared.
            CaptureSelectedTypes();
            allReportsListView.BeginUpdate();
            allReportsListView.Columns.Clear();
            allReportsListView.Items.Clear();
            allReportsListView.EndUpdate();

            favoritesNode = null;

            deprecatedList.BeginUpdate();
            deprecatedList.Columns.Clear();
            deprecatedList.Items.Clear();
            deprecatedList.EndUpdate();
        }

        /// <summary>
        /// Collects distinct CategoryTerm values of listed, visible, filter-passing reports with a
        /// non-blank Category, sorted with the default string comparer. Deprecated reports are
        /// included, so a category holding only deprecated reports still gets an empty header.
        /// </summary>
        private List<string> GetGroupNames()
        {
            List<string> result = new List<string>();

            foreach (ReportEntry report in availableFavorites.Values)
            {
                if (!report.InList) continue;
                if (!report.Visible) continue;
                if (!report.IsVisibileForTvwTpLvlFilter) continue;

                if (report.Category.Trim() != string.Empty)
                {
                    string layoutTyp = report.CategoryTerm;
                    if (!result.Contains(layoutTyp))
                    {
                        result.Add(layoutTyp);
                    }
                }
            }
            result.Sort();
            return result;
        }

        private void RebuildTree()
        {
            deprecatedRoot = null;
            deprecatedNode = null;

            // deprecatedNode receives the general root that the group headers hang under;
            // deprecatedRoot receives the deprecated root, which stays null when no deprecated
            // report exists.
            CreateRootItems(allReportsListView
                          , ReportListViewIds.FormReportListview_Reports
                          , ReportListViewIds.FormReportListView_Deprecated
                          , out deprecatedNode
                          , out deprecatedRoot
            );

            Dictionary<string, ClvItem> grpHdrItems = new Dictionary<string, ClvItem>();

            allReportsListView.BeginUpdate();

            ClvItem grpItem;

            foreach (string grpStr in groupNames)
            {
                string s = grpStr;
                grpItem = new ClvItem(s);
                grpItem.Tag = null;

                grpItem.SetItemRowColors(groupRowColor, Color.White);

                // All headers are added first, in sorted order, so the tree shows groups in that
                // order whatever the report order.
                deprecatedNode.Items.Add(grpItem);

                // Bold header items
                grpItem.Font = new Font(grpItem.SubItems[0].Font, FontStyle.Bold);

                // Add grpItem to grouping dictionary
                grpHdrItems.Add(s, grpItem);
            }

            foreach (Type tp in availableFavorites.Keys)
            {
                ReportEntry rcaReport = availableFavorites[tp];

                bool IsNonDeprecatedReport =
                    rcaReport.InList &&
                    rcaReport.Visible &&
                    !rcaReport.IsDeprecated &&
                    rcaReport.IsVisibileForTvwTpLvlFilter;

                if (IsNonDeprecatedReport)
                {
                    ClvItem grpHeader = null;

                    if (rcaReport.Category.Trim() != string.Empty)
                    {
                        // The indexer throws if CategoryTerm is missing from groupNames. The key
                        // exists only while groupNames was built from the same availableFavorites
                        // with the same filter, because GetGroupNames tests Category but stores
                        // CategoryTerm.
                        grpHeader = grpHdrItems[rcaReport.CategoryTerm];
                    }

                    ClvItem rcaItem = new ClvItem(rcaReport.TitleTerm);
                    rcaItem.Tag = tp;

                    int imgIx = 0;
                    if (rcaReport.LicenseCheck == ReportIcons.LicenseRequired)
                    {
                        imgIx = 7;
                    }

                    rcaItem.ImageIndex = imgIx;
                    rcaItem.SelectedImageIndex = imgIx;

                    // A report with a blank Category gets no header and is never added to the
                    // tree.
                    if (grpHeader != null) grpHeader.Items.Add(rcaItem);
                    // Runs after the item is attached, because only then does it have a parent
                    // chain to expand.
                    if (expandedTypes2.Contains(tp)) ExpandParents(rcaItem);
                    if (selectedType == tp) rcaItem.Selected = true;
                }
            }

            if (deprecatedRoot != null)
            {
                foreach (Type rcaTpe in availableFavorites.Keys)
                {
                    ReportEntry report = availableFavorites[rcaTpe];

                    // Unlike the general list, this test ignores IsVisibileForTvwTpLvlFilter,
                    // matching HasHiddenEntries. Deprecated reports are listed flat, without group
                    // headers.
                    bool IsVisibleDeprecatedReport =
                         report.InList &&
                         report.Visible &&
                         report.IsDeprecated;

                    if (IsVisibleDeprecatedReport)
                    {
                        grpItem = new ClvItem(report.TitleTerm);
                        grpItem.Tag = rcaTpe;
                        grpItem.ImageIndex = 0;
                        grpItem.SelectedImageIndex = 0;
                        deprecatedRoot.Items.Add(grpItem);
                        if (expandedTypes2.Contains(rcaTpe)) ExpandParents(grpItem);
                        if (selectedType == rcaTpe) grpItem.Selected = true;
                    }
                }
            }
            allReportsListView.EndUpdate();

            // The rebuild recreates every item unfiltered, so an active filter has to be applied
            // again.
            if (!string.IsNullOrEmpty(filter.FilterText)) ApplyFilter();
        }

        /// <summary>
        /// Create Root (header) items
        /// </summary>
        private void CreateRootItems(ClvListView listview
                                  , string generalRoot
                                  , string deprecatedRoot
                                  , out ClvItem genericRoot
                                  , out ClvItem deprecatedGeneralRoot
                                  )
        {
            deprecatedGeneralRoot = null;

            listview.BeginUpdate();
            listview.Columns.Clear();
            listview.Items.Clear();
            listview.ShowTreeLines = true;
            listview.ShowPlusMinus = true;
            listview.ShowRootTreeLines = true;

            listview.AutoSizeLastColumn = true;
            ClvColumnHeader header = new ClvColumnHeader("");
            listview.Columns.Add(header);

            ClvItem genItem = new ClvItem(generalRoot);
            genItem.Tag = null;
            listview.Items.Add(genItem);

            genItem.Font = new Font(genItem.SubItems[0].Font, FontStyle.Bold);
            genItem.Expanded = true;
            genericRoot = genItem;

            // The deprecated root exists only when at least one visible, listed, deprecated report
            // is present, and it starts collapsed while the general root starts expanded.
            if (HasHiddenEntries)
            {
                ClvItem deprItem = new ClvItem(deprecatedRoot);
                deprItem.Tag = null;
                listview.Items.Add(deprItem);

                deprItem.Font = new Font(genItem.SubItems[0].Font, FontStyle.Bold);
                deprItem.Expanded = false;
                deprecatedGeneralRoot = deprItem;
            }

            listview.EndUpdate();
        }

        private bool HasHiddenEntries
        {
            get
            {
                {
                    foreach (ReportEntry entry in availableFavorites.Values)
                    {
                        bool result =
                             entry.Visible &&
                             entry.InList &&
                             entry.IsDeprecated;

                        if (result)
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Walks up to the top-level item and expands every ancestor so the item becomes visible.
        /// </summary>
        private void ExpandParents(ClvItem item)
        {
            ClvItem parent = item.ParentItem;
            if (parent != null)
            {
                if (!parent.Expanded)
                {
                    parent.Expand();
                }
                ExpandParents(parent);
            }
        }

        private void RaiseChanged()
        {
            if (Changed != null) Changed(this, EventArgs.Empty);
        }

        /// <summary>
        /// entries must already be set by RefreshView. The Values collection is taken now, but the
        /// filter runs only when the result is enumerated.
        /// </summary>
        public IEnumerable<ReportEntry> GetVisibleEntries()
        {
            return entries.Values.Where(
                   report => report.InList &&
                             report.Visible &&
                             !report.IsDeprecated &&
                             report.IsVisibileForTvwTpLvlFilter);
        }

        /// <summary>
        /// Recurses through the whole tree. Header items have no Type tag and keep their image, but
        /// their children are still visited.
        /// </summary>
        private void ApplyItemImages(ClvItemCollection coll)
        {
            foreach (ClvItem item in coll)
            {
                Type rcaTpe = item.Tag as Type;
                if (rcaTpe != null)
                {
                    if (entries.ContainsKey(rcaTpe))
                    {
                        item.ImageIndex = 2;
                    }
                    else
                    {
                        item.ImageIndex = GetImageIndex(rcaTpe);
                    }
                }

                ApplyItemImages(item.Items);
            }
        }

        /// <summary>
        /// Returns -1, meaning no image, when the list is not loaded or the type is unknown.
        /// </summary>
        private int GetImageIndex(Type rcaTpe)
        {
            if (availableFavorites == null) return -1;

            ReportEntry report;
            if (!availableFavorites.TryGetValue(rcaTpe, out report)) return -1;

            if (report.LicenseCheck == ReportIcons.LicenseRequired) return 7;
            return 0;
        }

        // Find grouping child node
        private ClvItem FindOrAddGroup(string key)
        {
            if (favoritesNode == null) return null;

            ClvItem groupHeader = null;

            foreach (ClvItem subItem in favoritesNode.Items)
            {
                if (subItem.Text == key)
                {
                    groupHeader = subItem;
                    break;
                }
            }

            if (groupHeader == null)
            {
                groupHeader = new ClvItem(key);
                groupHeader.Tag = null;

                // The new header is dropped and null returned when the key is not a known group.
                int ix = groupNames.IndexOf(key);
                if (ix < 0) return null;

                int cnt = favoritesNode.Items.Count;
                // The position is the key's index in the full group list, appended when past the
                // end; for groups A, B, C with only A present, C gets index 2, which is at least
                // 1, so it is appended.
                if (ix >= cnt)
                {
                    favoritesNode.Items.Add(groupHeader);
                }
                else
                {
                    favoritesNode.Items.Insert(ix, groupHeader);
                }

                groupHeader.Expanded = true;
                groupHeader.SetItemRowColors(groupRowColor, Color.White);
                groupHeader.Font = new Font(groupHeader.SubItems[0].Font, FontStyle.Bold);
            }
            return groupHeader;
        }
    }
}
