using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// Lists the changes between two case files or two entities, one row per change, coloured by
    /// kind: deletions red, insertions green, moves blue, updates magenta. Of its two tabs the
    /// second ("display data") is for comparisons that include user data; the owner reads which is
    /// active and compares again when the tab changes.
    /// </summary>
    internal sealed class EntityDiffView : UserControl
    {
        readonly TabControl tabs = new TabControl();
        readonly TabPage structureTab = new TabPage("Items");
        readonly TabPage dataTab = new TabPage("Items and display data");
        readonly Label summary = new Label();
        readonly ListView list = new ListView();

        public EntityDiffView()
        {
            summary.Dock = DockStyle.Top;
            summary.Height = 22;
            summary.TextAlign = ContentAlignment.MiddleLeft;
            list.Dock = DockStyle.Fill;
            list.View = View.Details;
            list.FullRowSelect = true;
            list.HideSelection = false;
            list.Columns.Add("Change", 110);
            list.Columns.Add("Type", 110);
            list.Columns.Add("", 220);
            list.Columns.Add("", 220);
            tabs.Dock = DockStyle.Fill;
            tabs.TabPages.Add(structureTab);
            tabs.TabPages.Add(dataTab);
            structureTab.Controls.Add(list);
            // The one list moves to whichever tab is shown.
            tabs.SelectedIndexChanged += (s, e) =>
            {
                tabs.SelectedTab.Controls.Add(list);
                SelectedIndexChanged?.Invoke(this, e);
            };
            Controls.Add(tabs);
            Controls.Add(summary);
        }

        /// <summary>
        /// Raised when the other tab is chosen.
        /// </summary>
        public event EventHandler SelectedIndexChanged;

        /// <summary>
        /// The open case file, whose terms name the item types.
        /// </summary>
        public BowTieCaseFile CurrentFile { get; set; }

        public bool DisplayDownloadTabIsActive
        {
            get { return tabs.SelectedTab == dataTab; }
            set { tabs.SelectedTab = value ? dataTab : structureTab; }
        }

        public void LoadDiffFiles(BowTieCaseFile caseFile1, string title1, BowTieCaseFile caseFile2, string title2, MatchGroupCollection matches, List<PageCache> changes)
        {
            Fill(title1, title2, matches, changes);
        }

        public void LoadEntitiesRelatedTo(Entity entity1, string title1, Entity entity2, string title2, MatchGroupCollection matches, List<PageCache> changes)
        {
            Fill(title1, title2, matches, changes);
        }

        void Fill(string title1, string title2, MatchGroupCollection matches, List<PageCache> changes)
        {
            list.BeginUpdate();
            list.Items.Clear();
            list.Columns[2].Text = title1;
            list.Columns[3].Text = title2;
            foreach (PageCache change in changes ?? new List<PageCache>())
            {
                if (change.ModType == PageCache.ModTypeEnum.None)
                    continue;
                Entity subject = change.X ?? change.Y;
                string type = subject == null ? "" : subject.GetType().Name;
                ListViewItem item = new ListViewItem(new[]
                {
                    change.ModType.ToString(),
                    CurrentFile != null ? CurrentFile.ToTerm(type) : type,
                    change.X?.Text ?? "",
                    change.Y?.Text ?? ""
                });
                item.ToolTipText = change.ToString();
                ApplyColors(item, change.ModType);
                list.Items.Add(item);
            }
            list.ShowItemToolTips = true;
            list.EndUpdate();
            summary.Text = string.Format("{0} matched item groups, {1} changes", matches == null ? 0 : matches.Groups.Count, list.Items.Count);
        }

        static void ApplyColors(ListViewItem item, PageCache.ModTypeEnum kind)
        {
            switch (kind)
            {
                case PageCache.ModTypeEnum.Delete:
                case PageCache.ModTypeEnum.DeleteChild:
                    item.ForeColor = CaseDiffDialog.ErrorColor;
                    item.BackColor = CaseDiffDialog.ErrorBackColor;
                    break;
                case PageCache.ModTypeEnum.Insert:
                    item.ForeColor = CaseDiffDialog.AddedColor;
                    item.BackColor = CaseDiffDialog.AddedBackColor;
                    break;
                case PageCache.ModTypeEnum.Move:
                    item.ForeColor = CaseDiffDialog.MovedColor;
                    item.BackColor = CaseDiffDialog.MovedBackColor;
                    break;
                default:
                    item.ForeColor = CaseDiffDialog.ModifiedColor;
                    item.BackColor = CaseDiffDialog.ModifiedBackColor;
                    break;
            }
        }
    }
}
