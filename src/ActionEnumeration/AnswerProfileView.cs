/*
 * Shows questionnaire answer profiles as a tree in a custom list view and lets the user filter
 * them, view details and jump to related entities. SetProfile keys each profile entry by its
 * question in _rows, and RebuildList builds an excerpt tree of those questions and turns it into
 * list items, recursing through AddTreeItems. Items whose Tag is a ProfileRow get paint handlers
 * that draw an answer bar and a remarks icon, and the nested ProfileFilter greys out rows outside
 * a numeric range while keeping ancestors of in-range rows. Colors and highlighting are fixed when
 * items are created, so SetHighlightedEntities and ShowAggregateDetails take effect only on the
 * next SetProfile or RefreshProfile. A context menu opens a details dialog or lists related
 * entities, and choosing one raises GoToDefinitionRequested.
 */
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;
using Tordaza.Windows.Forms;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using EntityItems = System.Collections.Generic.List<Tordaza.BowTieXP.Data.EntityUtility.EntityItem>;
using AggregatedQa = Tordaza.BowTieXP.Data.AggregatedQuestionAnswerProfileData;
using Qa = Tordaza.BowTieXP.Data.QuestionAnswerProfileData;
using System.Drawing;
using Q = Tordaza.BowTieXP.Data.Question;
using reqGo = Tordaza.BowTieXP.Data.RequestGoToDefinitionEventHandler;

namespace ActionEnumeration
{
    /// <summary>
    /// Overview of answers provided on a questionnaire.
    /// </summary>
    public sealed class AnswerProfileView : UserControl
    {
        /// <summary>
        /// Range filter for the list view. RebuildList applies it after every rebuild, and the
        /// range setters reapply it. It is created in the constructor.
        /// </summary>
        private ProfileFilter _filter;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public AnswerProfileView()
        {
            // Runs before InitializeComponent. It uses only the control's DPI and a resource
            // string, not any designer-created field.
            LoadImages();
            InitializeComponent();
            _filter = new ProfileFilter();
            // These handlers can only be hooked after InitializeComponent has assigned the list
            // view and the menu. The details form already exists because it comes from a field
            // initializer.
            _listView.SizeChanged += OnListViewSizeChanged;
            _contextMenu.Opening += OnContextMenuOpening;
            _detailsForm.GoToDefinitionRequested += OnDetailsFormGoToDefinitionRequested;
            // Passing the current DPI as both the old and the new value performs the initial icon
            // setup at the present scale.
            ApplyDpiScaling(this.GetDeviceDpi(), this.GetDeviceDpi()); // initialize
        }


        /// <summary>
        /// Called when scaling changes when displayed on another monitor, or if
        /// logical display scaling changes.
        /// </summary>
        /// <param name="deviceDpiOld"></param>
        /// <param name="deviceDpiNew"></param>
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew) 
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            // The base class rescales first. Then the list view's image list and the context menu
            // icons are fetched again for the new DPI.
            ApplyDpiScaling(deviceDpiOld, deviceDpiNew);
        }

        /// <summary>
        /// Make sure to call OnListViewSizeChanged the first time it's visible.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // The size handler is run once by hand on first display, so column 0 gets its share
            // even if no SizeChanged event follows the control becoming visible.
            if (Visible && _firstShow)
            {
                _firstShow = false;
                OnListViewSizeChanged(_listView, new EventArgs());
            }
        }

        /// <summary>
        /// Scaling related.
        /// </summary>
        private void ApplyDpiScaling(int deviceDpiOld, int deviceDpiNew)
        {
            // In the designer the icon singleton is not used, so the list view keeps no image list
            // there. The context menu icons are still rendered.
            bool designMode = LicenseManager.UsageMode == LicenseUsageMode.Designtime;
            if (!designMode)
                _listView.SmallImageList = Icons.Inst.GetEntityTreeSmallImageList(this);
            DpiTools.RenderContextMenuStripIcons(_contextMenu, this, deviceDpiOld, deviceDpiNew);
        }

        /// <summary>
        /// Show aggregated results or fill-outs? Default is true.
        /// </summary>
        public bool ShowAggregateDetails
        {
            get => _showAggregateDetails;
            set
            {
                // Changing the value only stores it. Items already in the list show the new
                // setting after the next RefreshProfile or SetProfile, which rebuilds them.
                if (_showAggregateDetails != value)
                {
                    _showAggregateDetails = value;
                }
            }
        }

        /// <summary>
        /// Forwards the details form's request with the form as sender, so subscribers see where
        /// the request came from.
        /// </summary>
        private void OnDetailsFormGoToDefinitionRequested(object sender, RequestGoToDefinitionEventArgs e)
        {
            RaiseGoToDefinitionRequested(sender, e);
        }

        private void OnListViewSizeChanged(object sender, EventArgs e)
        {
            // Last-column autosizing is off while column 0 is sized, then turned back on so it can
            // take the rest. For example, a width of 503 gives Math.Ceiling(301.8) = 302 pixels
            // for the name column.
            _listView.AutoSizeLastColumn = false;
            _listView.Columns[0].AutoSizeWidth(true);
            var width = (int)Math.Ceiling(_listView.Width * 0.6);
            _listView.Columns[0].Width = width;

            _listView.AutoSizeLastColumn = true;
        }

        /// <summary>
        /// Width of the last column of the CLV.
        /// </summary>
        public int LastColumnWidth
        {
            get
            {
                // With no columns the index is -1 and the width is reported as 0.
                int colIndex = _listView.Columns.Count - 1;
                if (colIndex >= 0)
                    return _listView.Columns[colIndex].Width;
                return 0;
            }
        }

        /// <summary>
        /// Populate nodes with the latest data via the same method.
        /// </summary>
        public void RefreshProfile()
        {
            // Reuses the stored data and exclusions. SetProfile builds _rows anew, so aggregate
            // rows made earlier by GetProfileData are computed again.
            SetProfile(_profileData, _excludedLinks);
        }

        /// <summary>
        /// Clear out contents.
        /// </summary>
        public void ClearProfile()
        {
            // Empty inputs give an empty _rows, and RebuildList then clears the list and returns
            // early.
            SetProfile(new IQuestionAnswerProfileData[0], new List<Entity>());
        }

        /// <summary>
        /// Provide the data to overview, which the overview will use to draw the nodes.
        /// </summary>
        /// <param name="nodes">Array of QnnNodes corresponding to the questionnaire layout.</param>
        public void SetProfile(IQuestionAnswerProfileData[] nodes, List<Entity> linksToExclude)
        {
            // The array is stored as given, but exclusions are copied into a fresh list, so later
            // changes to the caller's list have no effect; null means no exclusions.
            _profileData = nodes;
            _excludedLinks = new List<Entity>();
            if (linksToExclude != null)
                _excludedLinks.AddRange(linksToExclude);

            // Dictionary.Add throws on a duplicate key, so each question may appear at most once
            // in nodes.
            _rows = new Dictionary<Entity, ProfileRow>();

            foreach (var item in nodes)
            {
                // Central is the aggregate's own Entity for aggregated data, otherwise the
                // Question. Any other implementation of the interface fails the cast to Qa.
                Entity met = null;
                if (item is AggregatedQa)
                {
                    met = ((AggregatedQa)item).Entity;
                }
                else
                {
                    met = ((Qa)item).Question;
                }
                _rows.Add(item.Question, new ProfileRow() { Data = item, Central = met });
            }

            RebuildList();
        }

        private void RebuildList()
        {
            // Old items are unhooked before the list is cleared, and the new items are hooked at
            // the end, once they exist and the filter has set their colors.
            DetachPaintHandlers(_listView.Items);
            _listView.AutoSizeLastColumn = false;
            _listView.BeginUpdate();
            _listView.AutoSizeLastColumn = false;

            // An empty profile just clears the list; there is no selection to restore and no
            // filter to apply.
            if (_rows.Count == 0)
            {
                _listView.Items.Clear();
                _listView.EndUpdate();
                return;
            }

            // Save a handle to the currently selected Central data
            ProfileRow oldSelData = null;
            // The selection is remembered by its row, but it is matched again by Question
            // reference, because SetProfile replaces every ProfileRow object.
            if (_listView.SelectedItems.Count > 0)
                oldSelData = _listView.SelectedItems[0].Tag as ProfileRow;

            _listView.Items.Clear();
            if (_rows.Count > 0)
            {
                var initial = new List<Entity>();
                foreach (var item in _rows.Keys)
                    initial.Add(item);
                // Each returned EntityItem carries an entity in Tag and its children in Items.
                var tree = EntityUtility.Inst.BuildExcerptTree(initial);

                // If only one top-level node with no data, then skip it and glue data from the underlying next-level nodes.
                while (tree.Count == 1 && !(tree[0].Tag is Q) && tree[0].Items.Count <= 1 )
                {
                    tree = tree[0].Items;
                }

                var items = _listView.Items;
                AddTreeItems(items, tree);
            }            
             
            // Reaccquaire selection
            if (oldSelData != null)
                foreach (var itm in _listView.Items)
                {
                    // Plain items hold an Entity in Tag, so the cast yields null and they are
                    // skipped. Only the first matching item is selected.
                    var res = itm.Tag as ProfileRow;
                    if (res != null)
                       if (ReferenceEquals(res.Data.Question, oldSelData.Data.Question))
                        {
                            itm.Selected = true;
                            break;
                        }
                }

            // The filter must run after items exist: Matches is what applies each row's stored
            // colors and sets WashOut.
            _listView.SetFilter(_filter);

            _listView.EndUpdate();
            _listView.AutoSizeLastColumn = true;
            AttachPaintHandlers(_listView.Items);

        }

        /// <summary>
        /// Recurisve handler to build UI.
        /// </summary>
        /// <param name="ClvItemsCollection"></param>
        /// <param name="items"></param>
        private void AddTreeItems(ClvItemCollection ClvItemsCollection, EntityItems items)
        {
            // The results are discarded on purpose. The calls fill _rows with aggregate rows for
            // non-question entities, so the loop below creates profile items for them instead of
            // plain ones. At deeper levels these rows already exist from the parent's recursion
            // and are reused.
            if (_showAggregateDetails)
                foreach (var item in items)
                    GetProfileData(item);

            foreach (var item in items)
            {
                var entity = item.Tag;
                var nodes = ClvItemsCollection;
                ClvItem newNode = null;

                // With aggregate details off, only questions in the profile have rows. Every other
                // entity in the tree becomes a plain caption item.
                if (_rows.ContainsKey(entity))
                {
                    newNode = CreateProfileItem(_rows[entity]);
                }
                else
                {
                    newNode = CreatePlainItem(entity);
                }

                ClvItemsCollection.Add(newNode);
                nodes = newNode.Items;
                // Children go into the new item's own collection, so the list mirrors the excerpt
                // tree's nesting.
                AddTreeItems(nodes, item.Items);
            }
        }

        /// <summary>
        /// If item respresents a Question, return the question; if it's already a QnnResult, return that,
        /// otherwise manufacture one.
        /// </summary>
        private IQuestionAnswerProfileData GetProfileData(EntityUtility.EntityItem item)
        {
            // A null Tag yields null, and the parent's aggregate leaves that child out.
            var met = item.Tag;
            if (met == null)
                return null;

            var q = met as Q;
            // A question that is not marked for aggregation contributes its own row's data, or
            // null when it was not part of the profile.
            if (q != null && !q.ShowAggregatedResults) // for a question, return its result
            {
                if (_rows.ContainsKey(q as Entity))
                    return (_rows[q as Entity].Data);
                else
                    return null;
            }
            else if (q != null && q.ShowAggregatedResults || q == null) // manufacture an AggregatedQuestionAnswerProfileData
            {
                ProfileRow existing;
                // An aggregate already made is reused. A Qa row for a question marked
                // ShowAggregatedResults is replaced by an aggregate of its children.
                if ( _rows.TryGetValue(met, out existing ) )
                {
                    if (existing.Data is AggregatedQa)
                        return existing.Data;
                }

                // Children are resolved recursively and nulls are dropped. An entity with no data
                // below it still gets an aggregate, built over an empty list.
                var nodes = new List<IQuestionAnswerProfileData>();
                foreach (var child in item.Items)
                {
                    var iqnn = GetProfileData(child);
                    if (iqnn != null)
                    {
                        nodes.Add(iqnn);
                    }
                }
                var agg = new AggregatedQa(nodes, met);
                // The indexer adds a new row or overwrites the existing one for this entity.
                _rows[met] = new ProfileRow() { Central = met, Data = agg };

                return agg;
            }

            return null;
        }


        /// <summary>
        /// Create a reduced item with just the Question caption, no data elements in the columns, but have it show
        /// an icon corresponding to the node type.
        /// </summary>
        private ClvItem CreatePlainItem(Entity met)
        {
            var clvitem = new ClvItem();
            PadSubItems(clvitem);

            // Plain items start faded with a disabled icon. They return to normal colors only when
            // the entity is in the highlight list.
            clvitem.SetItemRowColors(Color.FromArgb(125, 125, 125), Color.FromArgb(250, 250, 250));
            clvitem.DrawImageDisabled = true;

            if (_highlightedEntities != null && _highlightedEntities.Contains(met))
            {
                clvitem.SetItemRowColors(Color.DarkBlue, Color.White);
                clvitem.DrawImageDisabled = false;
            }

            clvitem.Expanded = true;
            clvitem.Tag = met;

            if (!(met is Q))
                clvitem.Text = met.GetAbbreviatedTypeDescription() + StringTable.GetResourceString(3451) + met.Text;
            else
                clvitem.Text = met.Text;
            
            clvitem.ImageIndex = (int)met.TreeViewImageIndex;
            clvitem.SelectedImageIndex = clvitem.ImageIndex;

            return clvitem;
        }


        /// <summary>
        /// Create all visual elements at higher levels of the hierarchy; 
        /// populate with IQnnResults from the AnswerProfiles.
        /// </summary>
        private ClvItem CreateProfileItem(ProfileRow qnnRes)
        {
            // The prefix for the reply count. Aggregate rows switch to a different resource string
            // below.
            var fmt = StringTable.GetResourceString(380096);
            bool aggregateNode = false;
            Entity met = null;

            if (qnnRes.Data is Qa)
                met = qnnRes.Data.Question;
            else if (qnnRes.Data is AggregatedQa)
            {
                met = qnnRes.Central;
                fmt = StringTable.GetResourceString(380105);
                aggregateNode = true;
            }

            // Tagging the item with the ProfileRow is what lets the paint hooks, the filter, the
            // re-selection and the context menu recognise it as a profile row.
            var newClvItem = new ClvItem("") { Expanded = true }; // to be added to control collection later
            PadSubItems(newClvItem);
            newClvItem.Tag = qnnRes;

            newClvItem.SubItems[0].Text = met.Text;

            // N decides the answer cell. 0 leaves it blank. 1 shows the ordinal answer text at the
            // single answer's index, for Qa only, so an aggregate with one reply stays blank. More
            // than one shows the prefix followed by the count, e.g. 7 gives the prefix then "7".
            var count = qnnRes.Data.N;

            if (aggregateNode == false || (aggregateNode == true && ShowAggregateDetails == true))
            {
                if (count == 0) // no replies
                {
                    newClvItem.SubItems[1].Text = String.Empty;
                }
                else if (count == 1) // single reply
                {
                    newClvItem.SubItems[1].Text = String.Empty;
                    var text = qnnRes.Data as Qa;
                    if (text != null)
                    {
                        newClvItem.SubItems[1].Text = qnnRes.Data.Question.OrdinalAnswerValuesArray[text.PnBarGraphIndexOfSingleAnswer];
                    }
                }             
                else
                {
                    newClvItem.SubItems[1].Text = fmt + count.ToString();
                }
            }

            // The remarks cell has no text; OnRemarksPaint draws an icon there when the data has
            // remarks.
            newClvItem.SubItems[2].Text = String.Empty;
            newClvItem.ImageIndex = (int)met.TreeViewImageIndex;
            newClvItem.SelectedImageIndex = newClvItem.ImageIndex;

            // These colors are only stored on the row. The filter applies them when the row is in
            // range. Without highlights, questions get dark blue on white and aggregates are
            // faded. With highlights, everything is faded except rows whose entity is listed.
            if (_highlightedEntities == null)
            {
                qnnRes.ItemBackColor = Color.White;
                qnnRes.ItemForeColor = Color.DarkBlue;
                newClvItem.DrawImageDisabled = false;
                if (aggregateNode) // for aggregate node, use the faded row colors
                {
                    qnnRes.ItemForeColor = Color.FromArgb(125, 125, 125);
                    qnnRes.ItemBackColor = Color.FromArgb(250, 250, 250);
                    newClvItem.DrawImageDisabled = true;
                }
            }
            else
            {
                qnnRes.ItemForeColor = Color.FromArgb(125, 125, 125);
                qnnRes.ItemBackColor = Color.FromArgb(250, 250, 250);
                newClvItem.DrawImageDisabled = true;

                if (met != null) // colored based on whether this category selected
                {
                    if (_highlightedEntities.Contains(met))
                    {
                        qnnRes.ItemBackColor = Color.White;
                        qnnRes.ItemForeColor = Color.DarkBlue;
                        newClvItem.DrawImageDisabled = false;
                    }
                }
            }

            return newClvItem;
        }

        /// <summary>
        /// Show the specified categories in a way that distinguishes them against faded-out data.
        /// </summary>
        public void SetHighlightedEntities(List<Entity> mets)
        {
            // Only the reference is stored, and it is read when items are created. Null turns
            // highlight mode off, so rows get their normal colors.
            _highlightedEntities = mets;
        }


        /// <summary>
        /// Add empty sub items if necessary to bring item up to column count.
        /// </summary>
        /// <param name="clvItem"></param>
        private void PadSubItems(ClvItem clvItem)
        {
            // Guarantees that every sub-item index up to the column count minus one exists.
            // Indices 1, 2 and 3 are written here and used by the paint hooks.
            while (clvItem.SubItems.Count < _listView.Columns.Count)
                clvItem.SubItems.Add(String.Empty);
        }

        private void LoadImages()
        {
            // A 16-pixel base size converted from 96 DPI for this control, used to render the
            // remarks icon from an SVG resource.
            int size = DpiControlExtensions.From96Dpi(this, 16);
            _remarksImage = DpiTools.ImageFromSvg(StringTable.GetResourceString(380040), size);
        }

        /// <summary>
        /// Walks the whole item tree depth-first, so nested profile rows are unhooked too.
        /// </summary>
        private void DetachPaintHandlers(ClvItemCollection items)
        {
            foreach (var item in items)
            {
                UnhookPaintHandlers(item);
                DetachPaintHandlers(item.Items);
            }
        }

        private void AttachPaintHandlers(ClvItemCollection items)
        {
            foreach (var item in items)
            {
                HookPaintHandlers(item);
                AttachPaintHandlers(item.Items);
            }
        }

        /// <summary>
        /// Only items tagged with a ProfileRow were hooked, so the same test decides unhooking.
        /// Sub-item 3 is the profile column and 2 the remarks column, following the column order in
        /// InitializeComponent.
        /// </summary>
        private void UnhookPaintHandlers(ClvItem item)
        {
            var row = item.Tag as ProfileRow;
            if (row != null)
            {
                item.SubItems[3].PaintLocation -= OnProfilePaint;
                item.SubItems[2].PaintLocation -= OnRemarksPaint;
            }
        }

        private void HookPaintHandlers(ClvItem item)
        {
            var row = item.Tag as ProfileRow;
            if (row != null)
            {
                item.SubItems[3].PaintLocation += OnProfilePaint;
                item.SubItems[2].PaintLocation += OnRemarksPaint;
            }
        }

        /// <summary>
        /// A new bar is built on each paint from the row's current data. WashOut, which the filter
        /// sets, is passed as Highlighted. Aggregate rows are left blank when aggregate details are
        /// off.
        /// </summary>
        private void OnProfilePaint(object sender, ClvSubItem.PaintLocationEventArgs e)
        {
            var subItem = sender as ClvSubItem;
            if (subItem == null || subItem.Item == null)
                return;
            var row = subItem.Item.Tag as ProfileRow;
            if (row == null)
                return;
            if (row.Data is AggregatedQa && !ShowAggregateDetails)
                return;

            var bar = new AnswerProfileBar(Config.Inst.QnnPositiveColor, Config.Inst.QnnNegativeColor) { Highlighted = row.WashOut };
            bar.SetProfileData(row.Data);
            bar.Draw(e.Graphics, e.PaintRectangle);
        }

        /// <summary>
        /// Aggregate rows never show the remarks icon. For answer rows it is drawn at the cell's
        /// top-left corner at the image's own size.
        /// </summary>
        private void OnRemarksPaint(object sender, ClvSubItem.PaintLocationEventArgs e)
        {
            var subItem = sender as ClvSubItem;
            if (subItem == null || subItem.Item == null)
                return;
            var row = subItem.Item.Tag as ProfileRow;
            if (row == null)
                return;
            if (row.Data is AggregatedQa)
                return;

            if (row.Data.HasRemarks())
                e.Graphics.DrawImage(_remarksImage, new Rectangle(e.PaintRectangle.Location, _remarksImage.Size));
        }

        private ClvListView _listView;
        private ClvColumnHeader _nameColumn;
        private ClvColumnHeader _answerColumn;
        private ClvColumnHeader _profileColumn;

        /// <summary>
        /// Keys are questions for answer rows and any entity for aggregates made by GetProfileData.
        /// SetProfile replaces the whole dictionary.
        /// </summary>
        private Dictionary<Entity, ProfileRow> _rows = new Dictionary<Entity, ProfileRow>();
        /// <summary>
        /// One details form is reused for every dialog, and its go-to requests are forwarded in the
        /// constructor.
        /// </summary>
        private QuestionResultDetailsForm _detailsForm = new QuestionResultDetailsForm();
        private bool _firstShow = true;

        private ClvColumnHeader _remarksColumn;
        private bool _showAggregateDetails = true;
        private ContextMenuStrip _contextMenu;
        private ToolStripMenuItem _goToMenuItem;
        private ToolStripMenuItem _detailsMenuItem;

        /// <summary>
        /// Entities left out of the go-to menu and passed to the details form. SetProfile always
        /// replaces this list.
        /// </summary>
        private List<Entity> _excludedLinks = new List<Entity>();
        /// <summary>
        /// Kept so RefreshProfile can rebuild from the same input.
        /// </summary>
        private IQuestionAnswerProfileData[] _profileData = new IQuestionAnswerProfileData[0];
        private List<Entity> _highlightedEntities = null;

        /// <summary>
        /// Filter that only passes items whose answer profile lies within a range.
        /// </summary>
        private sealed class ProfileFilter : IClvFilter
        {
            /// <summary>
            /// Use as passed.
            /// </summary>
            public ProfileFilter()
            {
                // A fresh filter starts enabled with the same -1 to 1 range that ResetRange
                // restores.
                IsEnabled = true;
                ResetRange();
            }

            public bool Belongs(ClvItem item)
            {
                // A disabled filter lets every item through; a null item never passes.
                if (!IsEnabled)
                    return true;
                if (item == null)
                    return false;
                return Matches(item);
            }

            /// <summary>
            /// Set to false to tun OFF, true to return On.
            /// </summary>
            public bool IsEnabled
            {
                get => _isEnabled;
                set => _isEnabled = value;
            }

            public void ResetRange()
            {
                _minimum = -1;
                _maximum = 1;
            }

            public void SetRange(float newMinimum, float newMaximum)
            {
                _minimum = newMinimum;
                _maximum = newMaximum;
            }

            /// <summary>
            /// An item without a row passes if any descendant matches. A row in range gets its
            /// stored colors back and passes. A row out of range is drawn silver on white and
            /// passes only if a descendant row is in range. For example, with range 0 to 1, an
            /// out-of-range parent of an in-range answer stays listed but greyed.
            /// </summary>
            private bool Matches(ClvItem clvItem)
            {
                var res = clvItem.Tag as ProfileRow;
                if (res == null)
                {
                    foreach (var subclvItem in clvItem.Items)
                    {
                        if (Matches(subclvItem))
                            return true;
                    }
                }
                else
                {
                    // maintain whether this item qualifies so that colors can be set accordingly
                    res.WashOut = (res.Data.IsInRange(_minimum, _maximum) == false);

                    // restore
                    if (!res.WashOut)
                    {
                        clvItem.SetItemRowColors(res.ItemForeColor, res.ItemBackColor);
                        clvItem.DrawImageDisabled = false;
                        return true;
                    }

                    // washed out
                    clvItem.SetItemRowColors(Color.Silver, Color.White);
                    clvItem.DrawImageDisabled = true;

                    if (AnyDescendantInRange(clvItem.Items, _minimum, _maximum))
                        return true;

                    return false;
                }
                return false;
            }

            /// <summary>
            /// Only reads the data and changes no colors. It descends through every item, with or
            /// without a row, until it finds one in range.
            /// </summary>
            private bool AnyDescendantInRange(ClvItemCollection clvItems, float newMinimum, float newMaximum)
            {
                foreach (var clvitem in clvItems)
                {
                    var res = clvitem.Tag as ProfileRow;
                    if (res != null)
                    {
                        if (res.Data.IsInRange(newMinimum, newMaximum))
                            return true; // will stop recursing at item level due to branch at Belongs()
                    }

                    // unlike above, we need to check for match among descendants of non-"Answer" nodes as well
                    if (AnyDescendantInRange(clvitem.Items, newMinimum, newMaximum))
                        return true;
                }
                return false;
            }
            private bool _isEnabled;
            private float _minimum;
            private float _maximum;
        }

        /// <summary>
        /// Row data representing a QuestionAnswerProfileData or AggregatedQuestionAnswerProfileData.
        /// </summary>
        private sealed class ProfileRow
        {
            /// <summary>
            /// Either a single question's answer data or an aggregate over its descendants.
            /// </summary>
            public IQuestionAnswerProfileData Data { get; set; }
            /// <summary>
            /// True while the data is outside the filter range. Matches sets it, and OnProfilePaint
            /// reads it.
            /// </summary>
            public bool WashOut { get; set; }

            /// <summary>
            /// Original colors for use to restore. Technically these are applied
            /// from the ClvItem level.
            /// </summary>
            public Color ItemForeColor { get; set; }
            public Color ItemBackColor { get; set; }
            /// <summary>
            /// The question for answer rows, or the entity an aggregate was built for.
            /// </summary>
            public Entity Central { get; set; }
        }

        private System.ComponentModel.IContainer components = null;
        private Image _remarksImage = null;
        /// <summary>
        /// The item the context menu was prepared for, later read by the details click.
        /// </summary>
        private ClvItem _contextItem = null;

        /// <summary>
        /// Returns the width of the profile column. 
        /// </summary>
        /// <returns></returns>
        public int GetScoreColumnWidth()
        {
            // The profile bar column, the fourth column.
            return _profileColumn.Width;
        }

        /// <summary>
        /// Reset the filter.
        /// </summary>
        public void ResetFilterRange()
        {
            _filter.ResetRange();
            // Reapplying updates colors and visibility in place, without rebuilding the items.
            _listView.ReapplyFilter();
        }

        /// <summary>
        /// Set the range parameters and activate the range filter.
        /// </summary>
        /// <param name="newMinimum"></param>
        /// <param name="newMaximum"></param>
        public void SetFilterRange(float newMinimum, float newMaximum)
        {
            _filter.SetRange(newMinimum, newMaximum);
            _listView.ReapplyFilter();
        }

        /// <summary>
        /// Cleared first so a cancelled opening leaves no stale item for the details click.
        /// </summary>
        private void OnContextMenuOpening(object sender, CancelEventArgs e)
        {
            _contextItem = null;

            // The menu needs exactly one selected item, but it is built for the item under the
            // mouse.
            if (_listView.SelectedItems.Count != 1)
            {
                e.Cancel = true;
                return;
            }
            var currentItem = _listView.GetItemUnderMouse();
            if (currentItem == null)
            {
                e.Cancel = true;
                return;
            }

            // Clear all the menu items
            foreach (ToolStripMenuItem mitem in _contextMenu.Items)
            {
                mitem.Enabled = false;
            }

            PrepareContextMenu(currentItem.Item);

            // Any of the child menu items still enabled? If not, don't show this context menu at all, 
            // and cancel the mouse click event
            var cancel = true;
            foreach (ToolStripMenuItem mitem in _contextMenu.Items)
            {
                if (mitem.Enabled == true)
                {
                    cancel = false;
                    break;
                }
            }

            e.Cancel = cancel;
        }

        private void PrepareContextMenu(ClvItem currentItem)
        {
            _contextItem = currentItem;

            // Handlers are removed from the old entries before they are dropped, so each rebuild
            // starts with an empty submenu.
            foreach (ToolStripMenuItem mitem in _goToMenuItem.DropDownItems)
            {
                mitem.Click -= OnGoToMenuItemClick;
            }
            _goToMenuItem.DropDownItems.Clear();

            if (currentItem == null)
                return;

            var iRes = currentItem.Tag as ProfileRow;
            if (iRes == null)
                return;

            var qa = iRes.Data as Qa;
            // Aggregate rows have no menu entries, so the opening handler cancels the menu for
            // them.
            if (qa == null) // only Qa holds answer data corresponding to questions
                return;

            _detailsMenuItem.Enabled = true;
            // The details item is made visible together with its enabled state.
            _detailsMenuItem.Visible = _detailsMenuItem.Enabled;

            BuildGoToMenu(qa);

            // The go-to submenu is enabled and shown only when at least one entity survived the
            // filtering in AddMenuEntity.
            _goToMenuItem.Enabled = (_goToMenuItem.DropDownItems.Count > 0);
            _goToMenuItem.Visible = _goToMenuItem.Enabled;
        }

        /// <summary>
        /// Entities are gathered in order: the question, then up to nine fill-outs taken from the
        /// end of the list, then at most sixteen questionnaires. Bow tie controls and activities
        /// follow only when there are ten or fewer of each. AddMenuEntity drops missing, excluded
        /// and duplicate entities.
        /// </summary>
        private void BuildGoToMenu(Qa qa)
        {
            var mets = new List<Entity>();
            var q = qa.Question;
            var qnnsInvolved = qa.GetQuestionnairesInvolved();
            var bctInvolved = new List<BowTieControl>();
            var activityInvolved = new List<Activity>();
            var fillOutsInvolved = new List<FillOut>();

            AddMenuEntity(mets, q);

            foreach (var item in q.BackLinks)
            {
                // Back-links on the clipboard are ignored; the others contribute their parent when
                // it is a bow tie control or an activity.
                if (item.IsOnClipboard)
                    continue;

                var bc = item.Parent as BowTieControl;
                if (bc != null)
                    bctInvolved.Add(bc);

                var ac = item.Parent as Activity;
                if (ac != null)
                    activityInvolved.Add(ac);
            }

            var ct = 1;
            // ct starts at 1 and stops adding at 10, so at most nine fill-outs are taken, starting
            // from the last one.
            for (int co = qa.FillOuts.Count - 1; co >= 0; co--)
            {
                if (ct < 10) // if there are more than ten, don't clutter the menu
                {
                    fillOutsInvolved.Add(qa.FillOuts[co]);
                    AddMenuEntity(mets, qa.FillOuts[co]);
                    ct++;
                }
            }

            ct = 1;
            // The counter rises even when AddMenuEntity skips an item. It breaks after the
            // sixteenth questionnaire has been offered.
            foreach (var item in qnnsInvolved)
            {
                AddMenuEntity(mets, item);

                // too many menu items!
                if (ct > 15)
                    break;
                ct++;
            }

            if (bctInvolved.Count <= 10) // if there are more than ten, don't clutter the menu
            {
                foreach (var item in bctInvolved)
                    AddMenuEntity(mets, item);
            }

            if (activityInvolved.Count <= 10) // if there are more than ten, don't clutter the menu
            {
                foreach (var item in activityInvolved)
                    AddMenuEntity(mets, item);
            }
            // Captions come from GetMenuTitles in the same entity order. The icons rely on
            // SmallImageList, which ApplyDpiScaling sets outside the designer.
            foreach (var tuple in EntityUtility.Inst.GetMenuTitles(mets, 60))
            {
                var met = tuple.Item1;
                var caption = tuple.Item2;
                var image = _listView.SmallImageList.Images[(int)met.TreeViewImageIndex];
                var item = new ToolStripMenuItem()
                {
                    Text = caption,
                    Image = image,
                    Tag = met,
                };
                item.Click += OnGoToMenuItemClick;
                _goToMenuItem.DropDownItems.Add(item);
            }
        }

        /// <summary>
        /// Keeps the first occurrence of each entity, so the menu order follows the insertion order
        /// above.
        /// </summary>
        private void AddMenuEntity(List<Entity> mets, Entity met)
        {
            if (met.IsMissingLookup)
                return;

            // don't show Qnn or anything else in our exclusion list
            if (_excludedLinks.Contains(met))
                return;

            if (mets.Contains(met))
                return;

            mets.Add(met);
        }

        private void OnGoToMenuItemClick(object sender, EventArgs e)
        {
            var item = sender as ToolStripMenuItem;
            if (item == null)
                return;
            var met = item.Tag as Entity;
            if (met == null)
                return;

            // The entity stored in the menu item's Tag is raised with this control as sender.
            RaiseGoToDefinitionRequested(met);

        }

        /// <summary>
        /// Cross-reference utility request.
        /// </summary>
        public event reqGo GoToDefinitionRequested;

        private void RaiseGoToDefinitionRequested(Entity met)
        {
            var e = new RequestGoToDefinitionEventArgs(met);
            // Wraps a single entity into event arguments and uses this control as the sender.
            RaiseGoToDefinitionRequested(this, e);
        }
        private void RaiseGoToDefinitionRequested(object sender, RequestGoToDefinitionEventArgs e)
        {
            // Nothing happens when no handler is subscribed.
            GoToDefinitionRequested?.Invoke(sender, e);
        }

        private void OnDetailsMenuItemClick(object sender, EventArgs e)
        {
            // Uses the item recorded when the menu opened, since the selection or mouse position
            // may have changed since.
            if (_contextItem != null)
            {
                var iRes = _contextItem.Tag as ProfileRow;
                if (iRes != null)
                {
                    var qa = iRes.Data as Qa;
                    if (qa != null)
                    {
                        // The details dialog gets the same exclusion list as the go-to menu and is
                        // shown modally over this control.
                        _detailsForm.LoadQuestionAnswerDetails(qa, _excludedLinks);
                        _detailsForm.ShowDialog(this);
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The components container owns the context menu created in InitializeComponent.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The column order set here fixes the sub-item indices used throughout: 0 name, 1 answer,
        /// 2 remarks, 3 profile.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(AnswerProfileView));
            _listView = new Tordaza.Windows.Forms.ClvListView();
            _nameColumn = new Tordaza.Windows.Forms.ClvColumnHeader();
            _answerColumn = new Tordaza.Windows.Forms.ClvColumnHeader();
            _remarksColumn = new Tordaza.Windows.Forms.ClvColumnHeader();
            _profileColumn = new Tordaza.Windows.Forms.ClvColumnHeader();
            _contextMenu = new System.Windows.Forms.ContextMenuStrip(components);
            _detailsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            _goToMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            _contextMenu.SuspendLayout();
            SuspendLayout();
            // 
            // _listView
            // 
            _listView.Columns.AddRange(new Tordaza.Windows.Forms.ClvColumnHeader[] {
        _nameColumn,
        _answerColumn,
        _remarksColumn,
        _profileColumn});
            _listView.Dock = System.Windows.Forms.DockStyle.Fill;
            _listView.ItemContextMenuStrip = _contextMenu;
            _listView.Location = new System.Drawing.Point(0, 0);
            _listView.Name = StringTable.GetResourceString(4285);
            _listView.NonReorderableColumnsFromLeft = 1;
            _listView.ShowPlusMinus = true;
            _listView.Size = new System.Drawing.Size(503, 385);
            _listView.TabIndex = 0;
            _listView.VerticalScrollBarValue = 0;
            // 
            // _nameColumn
            // 
            _nameColumn.BackColor = System.Drawing.SystemColors.Control;
            _nameColumn.MinimumWidth = 100;
            _nameColumn.Tag = null;
            _nameColumn.Width = 250;
            // 
            // _answerColumn
            // 
            _answerColumn.BackColor = System.Drawing.SystemColors.Control;
            _answerColumn.DisplayIndex = 1;
            _answerColumn.Tag = null;
            _answerColumn.Width = 65;
            // 
            // _remarksColumn
            // 
            _remarksColumn.BackColor = System.Drawing.SystemColors.Control;
            _remarksColumn.DisplayIndex = 2;
            _remarksColumn.MinimumWidth = 22;
            _remarksColumn.Tag = null;
            _remarksColumn.Width = 22;
            // 
            // _profileColumn
            // 
            _profileColumn.BackColor = System.Drawing.SystemColors.Control;
            _profileColumn.DisplayIndex = 3;
            _profileColumn.Tag = null;
            _profileColumn.Width = 94;
            // 
            // _contextMenu
            // 
            _contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        _detailsMenuItem,
        _goToMenuItem});
            _contextMenu.Name = StringTable.GetResourceString(7456);
            _contextMenu.Size = new System.Drawing.Size(181, 70);
            // 
            // _detailsMenuItem
            // 
            _detailsMenuItem.Image = ((System.Drawing.Image)(resources.GetObject(StringTable.GetResourceString(380116))));
            _detailsMenuItem.Name = StringTable.GetResourceString(380177);
            _detailsMenuItem.Size = new System.Drawing.Size(180, 22);
            _detailsMenuItem.Tag = StringTable.GetResourceString(4027);
            _detailsMenuItem.Text = StringTable.GetResourceString(380226);
            _detailsMenuItem.Click += OnDetailsMenuItemClick;
            // 
            // _goToMenuItem
            // 
            _goToMenuItem.Image = ((System.Drawing.Image)(resources.GetObject(StringTable.GetResourceString(380257))));
            _goToMenuItem.Name = StringTable.GetResourceString(380326);
            _goToMenuItem.Size = new System.Drawing.Size(180, 22);
            _goToMenuItem.Tag = StringTable.GetResourceString(42052);
            _goToMenuItem.Text = StringTable.GetResourceString(379742);
            // 
            // AnswerProfileView
            // 
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            Controls.Add(_listView);
            Name = StringTable.GetResourceString(380383);
            Size = new System.Drawing.Size(503, 385);
            _contextMenu.ResumeLayout(false);
            ResumeLayout(false);

        }
    }
}
