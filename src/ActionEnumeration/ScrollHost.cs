using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// The list of offline copies of server case files: one row per file, with buttons to open it
    /// or delete it from the offline store.
    /// </summary>
    internal sealed class OfflineStoreDropDown : FlowLayoutPanel
    {
        public sealed class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(Control button, Control item)
            {
                Button = button;
                Item = item;
            }

            /// <summary>The button clicked; its Tag says open or delete.</summary>
            public Control Button { get; private set; }

            /// <summary>The row clicked; its Tag is the offline file.</summary>
            public Control Item { get; private set; }
        }

        public event EventHandler<ItemClickEventArgs> ItemClicked;

        public OfflineStoreDropDown()
        {
            FlowDirection = FlowDirection.TopDown;
            WrapContents = false;
            AutoScroll = true;
        }

        /// <summary>Shows one row per offline file.</summary>
        public void Fill(IEnumerable<CurrentSession.OfflineServerFile> files)
        {
            SuspendLayout();
            foreach (Control row in Controls) row.Dispose();
            Controls.Clear();
            foreach (CurrentSession.OfflineServerFile file in files)
            {
                var row = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Tag = file };
                row.Controls.Add(new Label { AutoSize = true, Text = file.Name, TextAlign = ContentAlignment.MiddleLeft });
                row.Controls.Add(RowButton(row, StringResources3.BTSOfflineStoreDropDown_OpenFromOfflineStore, StringTable.GetResourceString(36669)));
                row.Controls.Add(RowButton(row, ReportListViewIds.BTSOfflineStoreDropDown_DeleteFromOfflineStore, StringTable.GetResourceString(19241)));
                Controls.Add(row);
            }
            ResumeLayout(true);
        }

        private Button RowButton(Control row, string text, string tag)
        {
            var button = new Button { AutoSize = true, Text = text, Tag = tag };
            button.Click += (sender, e) =>
            {
                if (ItemClicked != null) ItemClicked(this, new ItemClickEventArgs(button, row));
            };
            return button;
        }
    }

    /// <summary>
    /// Hosts the offline-store list in the main window's offline-store drop-down button, filled
    /// from the session's locally stored files.
    /// </summary>
    internal sealed class ScrollHost
    {
        private readonly MainForm2 owner;

        public ScrollHost(MainForm2 owner)
        {
            this.owner = owner;
            Cdd = new OfflineStoreDropDown { Size = new Size(360, 240) };
            Host = new ToolStripControlHost(Cdd) { AutoSize = false, Size = Cdd.Size };
            RefreshItems();
        }

        /// <summary>The drop-down item that holds the list.</summary>
        public ToolStripControlHost Host { get; private set; }

        /// <summary>The list of offline files.</summary>
        public OfflineStoreDropDown Cdd { get; private set; }

        /// <summary>How many files the offline store holds.</summary>
        public int ItemCount
        {
            get { return CurrentSession.EntityUrls.LocallyStoredFiles.Count; }
        }

        /// <summary>Rebuilds the rows from the offline store.</summary>
        public void RefreshItems()
        {
            Cdd.Fill(CurrentSession.EntityUrls.LocallyStoredFiles);
        }

        /// <summary>The store changed: the rows follow it.</summary>
        public void UpdateEntityTags()
        {
            if (owner.IsDisposed) return;
            RefreshItems();
        }
    }
}
