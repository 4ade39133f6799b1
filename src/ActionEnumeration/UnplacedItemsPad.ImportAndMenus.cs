using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    public sealed partial class UnplacedItemsPad
    {
        /// <summary>Shows the status of the selected row over the list.</summary>
        private readonly ToolTip statusToolTip = new ToolTip();

        /// <summary>Files the template button loads into the scrap book; with none, it loads the current case file.</summary>
        private List<string> Templates { get; set; }

        /// <summary>The path of the current case file.</summary>
        private string CaseFilePath
        {
            get { return Config.Inst.CurrentFileName; }
        }

        /// <summary>The folder of the current case file (empty when it has none), where the file dialog starts.</summary>
        private string GetInitialFolder()
        {
            return string.IsNullOrEmpty(CaseFilePath) ? "" : Path.GetDirectoryName(CaseFilePath);
        }

        /// <summary>
        /// Draws the status images at the current DPI and gives them to the list, in the order of the
        /// status offsets of ItemTag.ImageIndex: valid, invalid descendants, invalid, no equivalent.
        /// </summary>
        private void refreshImagesOpt()
        {
            int size = this.From96Dpi(16);
            checkedImage = DrawStatusImage(size, Color.ForestGreen);
            warningImage = DrawStatusImage(size, Color.Orange);
            errorImage = DrawStatusImage(size, Color.Red);
            uncheckedImage = DrawStatusImage(size, Color.Gray);
            ImageList images = new ImageList { ImageSize = new Size(size, size), ColorDepth = ColorDepth.Depth32Bit };
            images.Images.AddRange(new Image[] { checkedImage, warningImage, errorImage, uncheckedImage });
            itemList.SmallImageList = images;
        }

        private static Image DrawStatusImage(int size, Color color)
        {
            Bitmap image = new Bitmap(size, size);
            using (Graphics g = Graphics.FromImage(image))
            using (Brush brush = new SolidBrush(color))
                g.FillEllipse(brush, size / 4, size / 4, size / 2, size / 2);
            return image;
        }

        /// <summary>The rows stop showing the types in the terms of the outgoing case file.</summary>
        private void removeHandleChangesToTermsOrPropertyDescriptions()
        {
            SetNodeTypes(itemList.Items, null);
        }

        /// <summary>The tool tips that name entity types take the terms of the case file.</summary>
        private void initializeTermsOrPropertyDecriptions()
        {
            AutoFixMissingLinks = autoFixMissingLinks;
        }

        /// <summary>
        /// Writes the type of every row, in the terms of the case file, in the first column and
        /// validates the rows again; while the pad is closed this waits until it opens.
        /// </summary>
        private void replaceAllNodeTypes()
        {
            if (!isOpen)
            {
                pendingOpenRefresh = true;
                return;
            }
            SetNodeTypes(itemList.Items, caseFile);
            ReLayoutItems();
        }

        private void SetNodeTypes(ClvItemCollection items, BowTieCaseFile file)
        {
            foreach (ClvItem item in items)
            {
                ItemTag tag = item.Tag as ItemTag;
                if (tag != null)
                    item.Text = file == null ? "" : tag.GetDisplayName(file);
                SetNodeTypes(item.Items, file);
            }
        }

        /// <summary>The clip entity of a row, or for a group row a clip entity group with the clip entities of its rows.</summary>
        private object GetFirstSelectedTagFromItem(ClvItem item)
        {
            if (item.Tag is ItemTag)
                return GetSelectedClipEntity(item, true);
            if (!IsGroupItem(item))
                return null;
            string name;
            GetItemLabel(item, out name);
            ClipEntityGroup group = new ClipEntityGroup(name) { IsExpanded = item.Expanded };
            foreach (ClvItem child in item.Items)
                if (child.Tag is ItemTag)
                    group.ClipEntities.Add(GetSelectedClipEntity(child, true));
            return group;
        }

        /// <summary>Adds a new item of the type at the top of the list and selects it.</summary>
        private void AddEntityTypeInstance(Type type)
        {
            EndEdit();
            itemList.SelectedItems.Clear();
            ClvItem item = InsertItem(0, null, type, "", Resources2.UnplacedItemsPadControl_NewItem, Resources2.UnplacedItemsPadControl_NewItemDescription, null, null, null);
            replaceAllNodeTypes();
            item.Selected = true;
        }

        /// <summary>Adds the entities of a case file to the scrap book.</summary>
        private void PerformTypedImport(string f, out Exception ex)
        {
            ex = null;
            try
            {
                BowTieCaseFile source = BowTieCaseFile.Deserialize(f);
                foreach (Entity container in source.GetTopLevelCollections())
                    foreach (EntityChildCollectionInfo info in container.GetNonLinkedChildCollectionInfos())
                        foreach (Entity entity in info.Collection)
                            AddEntity(null, entity);
                replaceAllNodeTypes();
                AutoSizeFirstColumn();
            }
            catch (Exception e)
            {
                ex = e;
            }
        }

        /// <summary>Adds the items of a scrap book file.</summary>
        private void PerformBtsImport(string f, out Exception ex)
        {
            ex = null;
            try
            {
                LoadEntityFile(ClipEntityFile.Deserialize(f));
                replaceAllNodeTypes();
            }
            catch (Exception e)
            {
                ex = e;
            }
        }

        /// <summary>Adds the rows of a spreadsheet (its first sheet) or CSV file; rows that cannot be read are listed afterwards.</summary>
        private void PerformDefaultImport(string f, out Exception ex)
        {
            ex = null;
            try
            {
                DataImportHelper.FileTypes fileType = DataImportHelper.GetFileType(f);
                if (fileType == DataImportHelper.FileTypes.NotSupported || fileType == DataImportHelper.FileTypes.NoMatch)
                    throw new ApplicationException(Resources2.UnplacedItemsPadControl_UnsupportedFileFormat);
                string sheet = fileType == DataImportHelper.FileTypes.Excel ? DataImportHelper.GetExcelSheetNames(f, fileType)[0] : "";
                DataTable table = DataImportHelper.OpenFile(f, sheet, fileType);
                List<string> errors = new List<string>();
                ClipEntityFile file = new ClipEntityFile();
                foreach (ClipEntity clipEntity in ClipEntityImportHelper.CreateClipEntities(CaseFile, table, true, errors))
                    file.AddClipEntityItem(clipEntity);
                LoadEntityFile(file);
                replaceAllNodeTypes();
                LastResolveErrors = errors;
                if (errors.Count > 0 && ShowResolveErrorsAfterExternalDropout)
                    ShowResolveErrors();
            }
            catch (Exception e)
            {
                ex = e;
            }
        }

        private void ShowStatusMessage(string text)
        {
            statusToolTip.SetToolTip(itemList, text);
        }

        /// <summary>Shows the status of the row and tells the host the selection changed.</summary>
        private void SelectTreeNode(ClvItem item)
        {
            ItemTag tag = item.Tag as ItemTag;
            ShowStatusMessage(tag == null || caseFile == null ? "" : tag.GetStatusMessage(tag, caseFile));
            OnSelectionChanged();
        }

        private void OnContextMenuOpening(object sender, CancelEventArgs e)
        {
            clearMenuItem.Enabled = !IsReadOnly && itemList.Items.Count > 0;
            viewMenuItem.Enabled = LastResolveErrors != null && LastResolveErrors.Count > 0;
            fixMenuItem.Enabled = !IsReadOnly && CaseFile != null && allowedEntityTypes.Count > 0;
            toolsMenuItem.Enabled = itemList.Items.Count > 0;
        }

        /// <summary>Lists the references the last drop or import could not resolve.</summary>
        private void OnViewMenuItemClick(object sender, EventArgs e)
        {
            ShowResolveErrors();
        }

        /// <summary>Sorts and validates the rows again.</summary>
        private void OnToolsMenuItemClick(object sender, EventArgs e)
        {
            ReLayoutItems();
        }

        /// <summary>Clears the pending fixes and validates the rows again.</summary>
        private void OnApplyFixClick(object sender, EventArgs e)
        {
            pendingFixes.Clear();
            ReLayoutItems();
            UpdateToolStripState();
        }

        /// <summary>Makes the report of the list (the host handles ListChanged).</summary>
        private void OnPrintClick(object sender, EventArgs e)
        {
            RaiseListChanged(this, itemList);
        }

        /// <summary>Copies all the items of the scrap book to the clipboard shared with other instances.</summary>
        private void OnCopyButtonClick(object sender, EventArgs e)
        {
            ClipEntityFile file = new ClipEntityFile();
            foreach (ClvItem item in itemList.Items)
            {
                object tag = GetFirstSelectedTagFromItem(item);
                if (tag is ClipEntity)
                    file.AddClipEntityItem((ClipEntity)tag);
                else if (tag is ClipEntityGroup)
                    file.AddGroupItem((ClipEntityGroup)tag);
            }
            byte[] bytes;
            if (file.TryToSerializedBytes(out bytes))
                IpcClipboard.Instance.SetData(bytes);
        }

        /// <summary>Enter sets the zoom typed in (a percentage) on the list's font.</summary>
        private void OnZoomComboBoxKeyDown(object sender, KeyEventArgs e)
        {
            float zoom;
            if (e.KeyCode != Keys.Return || !float.TryParse(zoomComboBox.Text.Trim().TrimEnd('%'), out zoom) || zoom <= 0)
                return;
            e.Handled = true;
            itemList.Font = new Font(Font.FontFamily, Font.Size * zoom / 100f);
        }

        /// <summary>Undoes the last change to the case file (such as a drop from the scrap book).</summary>
        private void OnUndoButtonClick(object sender, EventArgs e)
        {
            if (CommandManager.Inst.CanUndo)
                CommandManager.Inst.Undo();
        }

        /// <summary>Loads the template files into the scrap book; with none, the current case file.</summary>
        private void OnTemplateButtonClick(object sender, EventArgs e)
        {
            foreach (string path in Templates.Count > 0 ? Templates : new List<string> { CaseFilePath })
                OpenImportFile(path, Path.GetExtension(path).ToLower());
            AutoSizeFirstColumn();
        }
    }
}
