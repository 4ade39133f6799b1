/*
 * Loads scrapbook files into the pad's list view, exports what is selected in it, and handles the
 * toolbar's open, export and type-picking actions. LoadEntityFile turns each top-level group or
 * entity into a tree of ClvItems through the recursive BuildItem, then adds them to itemList and
 * records in groupItems every item whose tag is not an ItemTag. The open handlers get their paths
 * by raising ItemStateRequested with a FileDialogEventArgs that a handler fills in, then pass each
 * path to OpenImportFile. The ListChanged event stores its subscribers in the itemFilter field,
 * which RaiseListChanged invokes.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Collections.Generic;

using Tordaza.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;
using Bitmap = System.Drawing.Bitmap;
using Font = System.Drawing.Font;

namespace ActionEnumeration
{
    /// <summary>
    /// Clipboard controlpad 
    /// </summary>
    public sealed partial class UnplacedItemsPad : UserControl, IBowTieDockableControl
    {
        #region PublicFunctions

        /// <summary>
        /// Add a new scrapbook entity to the clipboard
        /// </summary>
        /// <param name="clipEntityFile">The Scrapbook file containing the scrapbook entities</param>
        public void LoadEntityFile(ClipEntityFile clipEntityFile)
        {
            //Build ClvItems for the given clipEntityFile
            List<ClvItem> clvItems = new List<ClvItem>();
            // Every item is built before the list is touched, so an unrecognized item makes
            // BuildItem throw and leaves itemList unchanged.
            foreach (object item in clipEntityFile.Items)
                clvItems.Add(BuildItem(item));

            if (clvItems.Count > 0)
            {
                // A file with no items skips this block entirely, so no pending edit is ended and
                // no relayout happens.
                EndEdit(true);

                foreach (ClvItem clvItem in clvItems)
                {
                    itemList.Items.Add(clvItem);
                    // Keep track of the items that are not single clip entities
                    if (!(clvItem.Tag is ItemTag))
                        groupItems.Add(clvItem);
                }
                // Layout and column sizing run once after all items are added, not once per item.
                ReLayoutItems();
                AutoSizeFirstColumn();
            }
        }

        #endregion

        #region Item building

        /// <summary>
        /// Builds the ClvItem for a clip entity group or a clip entity, including its children and links
        /// </summary>
        /// <param name="item">A ClipEntityGroup or a ClipEntity</param>
        /// <returns>The built ClvItem</returns>
        private ClvItem BuildItem(object item)
        {
            ClvItem clvItem;
            // Recursion shapes the tree: a group holds its entities, and an entity holds its
            // children followed by its links. An entity with two children and one link gets three
            // nested items, the link last.
            if (item is ClipEntityGroup)
            {
                ClipEntityGroup group = (ClipEntityGroup)item;
                clvItem = CreateGroupItem(group.Name);
                clvItem.Expanded = group.IsExpanded;
                foreach (ClipEntity clipEntity in group.ClipEntities)
                    clvItem.Items.Add(BuildItem(clipEntity));
                return clvItem;
            }
            else if (item is ClipEntity)
            {
                ClipEntity clipEntity = (ClipEntity)item;
                ItemTag itemTag = new ItemTag();
                // The item's tag keeps a clone and not the entity read from the file; the flag is
                // set on that clone before its ScrapBook texts are read below.
                itemTag.ClipEntity = clipEntity.ShallowClone();
                itemTag.ClipEntity.IsUsingScrapBookProps = true;

                clvItem = new ClvItem();
                clvItem.Tag = itemTag;
                clvItem.Expanded = itemTag.ClipEntity.IsExpanded;
                // Called before SetItemTexts fills in the code, name and description.
                EnsureSubItemCount(clvItem);

                // An entity type that CanClip rejects is replaced by null on the clone; an entity
                // with no type is left as it is.
                if (itemTag.ClipEntity.EntityType != null && !CanClip(itemTag.ClipEntity.EntityType))
                    itemTag.ClipEntity.SetEntityType(null);

                string code = itemTag.ClipEntity.ScrapBookCode;
                string name = itemTag.ClipEntity.ScrapBookName;
                string description = itemTag.ClipEntity.ScrapBookDescription;
                SetItemTexts(clvItem, code, name, description);

                // Children and links are read from the entity in the file, not from the clone in
                // the tag.
                foreach (ClipEntity child in clipEntity.Children)
                    clvItem.Items.Add(BuildItem(child));
                foreach (ClipEntity link in clipEntity.Links)
                    clvItem.Items.Add(BuildItem(link));
                return clvItem;
            }
            else
                throw new ArgumentException(StringTable.GetResourceString(477990));
        }

        #endregion

        #region UpdateMethods and Eventhandlers

        private void OnOpenFileClick(object sender, EventArgs e)
        {
            // A handler of ItemStateRequested shows the dialog and writes the chosen path back
            // into fd; a null or empty path means nothing is opened.
            FileDialogEventArgs fd = new FileDialogEventArgs(FileDialogMode.Open2, GetInitialFolder());

            ItemStateRequested?.Invoke(this, fd);

            if (fd.FilePath != null && fd.FilePath != "")
            {
                Cursor cursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                // The extension is lowercased before dispatch, so "Data.XML" is passed as ".xml".
                OpenImportFile(fd.FilePath, Path.GetExtension(fd.FilePath).ToLower());
                Cursor.Current = cursor;
            }
        }

        private void OnOpenFilesClick(object sender, EventArgs e)
        {
            // Unlike the single-file open, this passes an empty initial folder and shows no wait
            // cursor; the column is auto-sized once after every file is opened.
            FileDialogEventArgs fd = new FileDialogEventArgs(FileDialogMode.OpenMultiple, "");
            fd.MultipleFiles = true;

            ItemStateRequested?.Invoke(this, fd);

            if (fd.FileNames != null && fd.FileNames.Length > 0)
            {
                foreach (string fn in fd.FileNames)
                {
                    string ext = Path.GetExtension(fn).ToLower();
                    OpenImportFile(fn, ext);
                }
                AutoSizeFirstColumn();
            }
        }

        private void OnExportClick(object sender, EventArgs e)
        {
            // Export needs a case file, since the exporter is built from it.
            if (CaseFile == null) throw new InvalidOperationException();

            List<ClipEntity> clipEntities = new List<ClipEntity>();
            List<ClipEntityGroup> clipEntityGroups = new List<ClipEntityGroup>();
            foreach (ClvItem clvItem in itemList.Items)
            {
                // Each top-level item contributes at most its first selected tag. Entities share
                // one sheet and each group gets its own sheet named after it: two selected
                // entities and a group "Causes" give two sheets.
                object tag = GetFirstSelectedTagFromItem(clvItem);
                if (tag is ClipEntity)
                    clipEntities.Add((ClipEntity)tag);
                else if (tag is ClipEntityGroup)
                    clipEntityGroups.Add((ClipEntityGroup)tag);
            }

            ClipEntityExporter exporter = new ClipEntityExporter(CaseFile);

            bool contentTruncated = false;

            // The shared entity sheet is added only when at least one entity was selected.
            if (clipEntities.Count > 0)
                exporter.AddSheet("Clipboard Entities", clipEntities, ref contentTruncated);

            foreach (ClipEntityGroup ceg in clipEntityGroups)
                exporter.AddSheet(ceg.Name, ceg.ClipEntities.ToList(), ref contentTruncated);


            // The ref flag collects truncation across every AddSheet call, so the warning appears
            // once, before the file is written.
            if (contentTruncated)
            {
                MessageBox.Show(this, Resources2.UnplacedItemsPadControl_SomeContentInTheReportMayHaveBeenTruncated, Resources2.UnplacedItemsPadControl_Warning, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            }

            // The export goes to a new temporary ".csv" file, which is then opened through the
            // shell, falling back to an Open With prompt.
            string filename = TempFiles.GetTempFilenameWithoutExtension() + ".csv";
            exporter.WriteToExcel(filename);
            ShellHelper.ShellExecuteWithFallBackToOpenWith(filename);
        }

        /// <summary>
        /// Registers the tool strip of this control.
        /// </summary>
        private void ApplyTheme()
        {
            ToolStripRegistry.Instance.RegisterToolStrip(this.Name, mainToolStrip);
        }

        /// <summary>
        /// Raised when the list has changed
        /// </summary>
        public event ListChangedEventHandler ListChanged
        {
            // Subscribers are stored directly in the itemFilter delegate field.
            add { itemFilter += value; }
            remove { itemFilter -= value; }
        }

        /// <summary>
        /// Raises the ListChanged event for the given list view
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="listView">The list view that has changed</param>
        internal void RaiseListChanged(object sender, ClvListView listView)
        {
            ListViewEventArgs args = new ListViewEventArgs(listView);
            // Copying the delegate to a local before the null check means a handler removed
            // between the check and the call cannot leave a null delegate to invoke.
            ListChangedEventHandler handler = itemFilter;
            if (handler != null)
                handler(sender, args);
        }

        /// <summary>
        /// Event-handling method that lets the user pick an entity type and adds an instance of it
        /// </summary>
        /// <param name="Sender">Sender Control</param>
        /// <param name="e">The event sent</param>
        private void OnEditTypesClick(object Sender, System.EventArgs e)
        {
            // Without a case file or any allowed entity type, the click does nothing.
            if (CaseFile != null && allowedEntityTypes != null && allowedEntityTypes.Count > 0)
            {
                using (TypeSelectionDialog dialog = new TypeSelectionDialog())
                {
                    dialog.LoadTypes(CaseFile, allowedEntityTypes);
                    DialogResult result = dialog.ShowDialog(this);

                    // Only an OK result adds an instance; a cancelled dialog adds nothing.
                    if (result == DialogResult.OK)
                    {
                        Type type = dialog.GetSelectedType();
                        AddEntityTypeInstance(type);
                    }
                }
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // The component container is disposed only for an explicit dispose; base.Dispose
            // always runs.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
