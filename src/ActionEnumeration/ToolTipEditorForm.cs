/*
 * Lets the user edit, in a two-column tree list, the tool tip text kept per entity type and per
 * child collection of a case file. The constructor clones the case file's tool tip items into a
 * working list, then builds the tree from that list, adding empty placeholder items for rows that
 * have no tip yet. A single shared text box is moved into whichever tool tip cell is clicked, and
 * each keystroke is written straight into the matching working item. On OK the non-empty working
 * items are compared with the case file's items and, if they differ, a command is registered and
 * the case file's list is replaced; Cancel leaves the case file untouched.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// Dialog for editing the tool tips shown in the case file tree view.
    /// </summary>
    public sealed class ToolTipEditorForm : Form
    {
        /// <summary>
        /// The case file being edited; only btnOk_Click writes back into it.
        /// </summary>
        private BowTieCaseFile bowTieCaseFile;
        /// <summary>
        /// Working copies of the case file's tool tip items plus any empty placeholders added by
        /// PopulateClv; all edits land here first.
        /// </summary>
        private List<TreeViewToolTipItem> itemsCopy;

        private Button btnOk;
        private Button btnCancel;
        private ClvColumnHeader columnHeader1;
        private ClvListView clvListView1;
        private ClvColumnHeader columnHeader2;
        private ClvColumnHeader columnHeader3;
        private Label lblInstructions;
        private Panel panel1;
        /// <summary>
        /// The one inline editor, moved from cell to cell by EditItem; its Tag holds the cell being
        /// edited, or null when no edit is active.
        /// </summary>
        private TextBox textBox1 = new TextBox();

        // Required designer variable.
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The order is needed: the case file must be stored and the controls created by
        /// InitializeComponent before PopulateControls reads both.
        /// </summary>
        public ToolTipEditorForm(
            BowTieCaseFile bowtieCaseFile, 
            bool lockedForEditing)
        {
            Tordaza.Windows.Forms.DpiTools.PatchDpi(this);
            this.bowTieCaseFile = bowtieCaseFile;
            InitializeComponent();
            PopulateControls();
        }

        /// <summary>
        /// Adds extra window style and extended style bits on top of those from the base class
        /// whenever the window handle is created.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.Style |= 0x40000;
                cp.ExStyle |= 0x00000001;
                return cp;
            }
        }

        /// <summary>
        /// Populates controls based on the BowTieCaseFile
        /// </summary>
        private void PopulateControls()
        {
            // A remembered layout exists only after this dialog has been closed once in the
            // process, or after LoadLayout has read one.
            if ( LayoutState.Instance.HasSavedLayout )
            {
                Size = LayoutState.Instance.WindowSize;
                Location = LayoutState.Instance.WindowLocation;
            }

            Cursor oldCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            // The working copy must exist before PopulateClv, which looks items up in it and adds
            // placeholders to it.
            PopulateItemsCopy();
            PopulateClv();

            Cursor.Current = oldCursor;
        }

        /// <summary>
        /// Populates the itemsCopy with copies of the TreeViewToolTipItems in the BowTieCaseFile.
        /// </summary>
        private void PopulateItemsCopy()
        {
            itemsCopy = new List<TreeViewToolTipItem>();
            foreach (TreeViewToolTipItem item in
                this.bowTieCaseFile.TreeViewToolTipItems)
            {
                itemsCopy.Add((TreeViewToolTipItem) item.Clone());
            }
        }


        /// <summary>
        /// Populates the ClvListView.
        /// </summary>
        private void PopulateClv()
        {
            clvListView1.BeginUpdate();
            clvListView1.Items.Clear();
            // Rows are sized to the editor text box so that it fits a cell when EditItem places it
            // there.
            clvListView1.DefaultItemHeight = textBox1.Height;

            // The "TopLevelItem" tooltip item handled differently, since it's not a real entity.
            ClvItem topLevel = new ClvItem(StringResources.FormEditTreeViewToolTipItems_TopLevelItemTips);
            clvListView1.Items.Add(topLevel);

            Entity[] terminalEntities =
                bowTieCaseFile.GetUiContentsOfCaseFileTreeNode();
            foreach (Entity ent in terminalEntities)
            {
                if (ent.IsLicensedType)
                {
                    ClvItem item = new ClvItem(ent.Text);
                    // The name cell's Tag carries the key of the row: a one-element array holding
                    // the entity type here, versus owner type and property name for collection
                    // rows below.
                    item.SubItems[0].Tag = new Object[1] { ent.GetType() };
                    TreeViewToolTipItem ttti = 
                        GetToolTipItem(ent.GetType(), null);
                    // An entity with no tip yet gets an empty placeholder so the row has an item
                    // to edit; if it stays empty, GetNonEmptyClone drops it on OK.
                    if ( ttti == null )
                    {
                        ttti = new TreeViewToolTipItem(
                            ent.GetType(), null, "");
                        this.itemsCopy.Add(ttti);
                    }
                    ClvSubItem subItem = new ClvSubItem(ttti.ToolTip);
                    // Both the row and its tool tip cell point at the same working item, which
                    // textBox1_TextChanged updates through the cell's Tag.
                    item.Tag = ttti;
                    subItem.Tag = ttti;
                    item.SubItems.Add(subItem);
                    topLevel.Items.Add(item);
                }
            }

            topLevel.Items.Sort(new ItemComparer(), false);

            ClvItem subItems = new ClvItem(StringResources.FormEditTreeViewToolTipItems_SubcollectionTips);
            clvListView1.Items.Add(subItems);

            foreach (Type type in
                BowTieCaseFile.AllEntityTypes )
            {
                if ( bowTieCaseFile.IsLicensedType(type) &&
                    bowTieCaseFile.HasTypeDescription(type) )
                {
                    ClvItem typeItem =
                        new ClvItem(bowTieCaseFile.GetTypeDescription(type));

                    // Set when the type has a collection of its own type; such a collection gets
                    // no row of its own.
                    bool includesSelf = false;
                    EntityChildCollectionInfo[] childCollections = 
                        bowTieCaseFile.GetChildCollectionInfosForType(type);
                    for (int i = 0; i < childCollections.Length; i++)
                    {
                        // A self-typed collection only sets the flag and never reaches the skip
                        // checks or row creation in the else branch.
                        if (childCollections[i].CollectionItemType ==
                                type)
                        {
                            includesSelf = true;
                        }
                        else
                        {
                            // Skip top-level landmarks, if any,
                            // because we already handled them above.
                            if ( CaseFileTreePanel.IsTopLevelLandmarkCollection(childCollections[i]) )
                                continue;

                            // Skip if not licensed
                            if ( bowTieCaseFile.IsLicensedType(childCollections[i].CollectionItemType) == false )
                                continue;

                            
                            // Collection rows are keyed by owner type and property name, so the
                            // same lookup and placeholder rule as above applies per collection.
                            ClvItem item = new ClvItem(
                                childCollections[i].PropertyDescription.ActiveDescription);
                            item.SubItems[0].Tag = 
                                new Object[2]
                                {
                                    childCollections[i].OwnerType,
                                    childCollections[i].PropertyInfo.Name
                                };
                            TreeViewToolTipItem ttti = 
                                GetToolTipItem(childCollections[i].OwnerType,
                                childCollections[i].PropertyInfo.Name );
                            if ( ttti == null )
                            {
                                ttti = new TreeViewToolTipItem(
                                    childCollections[i].OwnerType,
                                    childCollections[i].PropertyInfo.Name,
                                    "");
                                this.itemsCopy.Add(ttti);
                            }
                            ClvSubItem subItem = new ClvSubItem(ttti.ToolTip);
                            item.Tag = ttti;
                            subItem.Tag = ttti;
                            item.SubItems.Add(subItem);
                            typeItem.Items.Add(item);
                        }

                    }

                    typeItem.Expand();

                    // Without a self-typed collection a group needs at least two rows to be shown;
                    // with one, a single row is enough. For example, a type whose only child
                    // collection is of another licensed type yields one row and is left out.
                    if ( !includesSelf && typeItem.Items.Count > 1 )
                        subItems.Items.Add( typeItem );
                    if ( includesSelf && typeItem.Items.Count > 0 )
                        subItems.Items.Add( typeItem );
                }

                // This sits inside the loop, so the groups collected so far are re-sorted by text
                // after each type is processed.
                subItems.Items.Sort(new ItemComparer(), false);
            }

            clvListView1.EndUpdate();
        }

        /// <summary>
        /// Linear search of the working copy for the first item whose entity type and property name
        /// both match; a null property name matches entity-level items. Returns null when nothing
        /// matches.
        /// </summary>
        private TreeViewToolTipItem GetToolTipItem(Type entityType, string propertyName)
        {
            foreach (TreeViewToolTipItem tvti in itemsCopy)
            {
                if ( ( tvti.EntityType == entityType ) &&
                    ( tvti.PropertyName == propertyName ) )
                    return tvti;
            }
            return null;

        }

        /// <summary>
        /// This is a class of ItemSorter used to sort the ListViewItems based on its Text
        /// </summary>
        private class ItemComparer : IComparer<ClvItem>
        {
            /// <summary>
            /// Orders rows by their text with string.CompareTo, which is culture-sensitive; a null
            /// row throws instead of sorting first or last.
            /// </summary>
            public int Compare(ClvItem xc, ClvItem yc)
            {
                if ( xc == null || yc == null )
                    throw new ArgumentException("comparing null items");
                return xc.Text.CompareTo(yc.Text);
            }
        }

        /// <summary>
        /// Holds the remembered size and location of the dialog.
        /// </summary>
        private sealed class LayoutState
        {
            /// <summary>
            /// Lazily created on first access to Instance and then shared by every instance of the
            /// dialog for the rest of the process.
            /// </summary>
            private static LayoutState instance;

            public System.Drawing.Size WindowSize;
            public System.Drawing.Point WindowLocation;
            public bool HasSavedLayout = false;

            public LayoutState()
            {
            }

            public static LayoutState Instance
            {
                get
                {
                    if (instance == null)
                        instance = new LayoutState();
                    return instance;
                }
            }

            /// <summary>
            /// Writes the flag, width, height, X and Y as child elements in that order; ReadXml
            /// must read them in the same order.
            /// </summary>
            public void WriteXml(XmlTextWriter writer, string elementName)
            {
                writer.WriteStartElement(elementName);
                writer.WriteElementString(StringTable.GetResourceString(469513), XmlConvert.ToString(HasSavedLayout));
                writer.WriteElementString(StringTable.GetResourceString(236773), XmlConvert.ToString(WindowSize.Width));
                writer.WriteElementString(StringTable.GetResourceString(236792), XmlConvert.ToString(WindowSize.Height));
                writer.WriteElementString(StringTable.GetResourceString(469554), XmlConvert.ToString(WindowLocation.X));
                writer.WriteElementString(StringTable.GetResourceString(469573), XmlConvert.ToString(WindowLocation.Y));
                writer.WriteEndElement();
            }

            /// <summary>
            /// ReadElementString expects the elements in exactly the order WriteXml wrote them, so
            /// a missing or reordered element makes this throw; XmlConvert throws on a value that
            /// isn't a valid boolean or integer.
            /// </summary>
            public void ReadXml(XmlTextReader reader, string elementName)
            {
                reader.ReadStartElement(elementName);
                HasSavedLayout = XmlConvert.ToBoolean(reader.ReadElementString(StringTable.GetResourceString(469513)));
                WindowSize.Width = XmlConvert.ToInt32(reader.ReadElementString(StringTable.GetResourceString(236773)));
                WindowSize.Height = XmlConvert.ToInt32(reader.ReadElementString(StringTable.GetResourceString(236792)));
                WindowLocation.X = XmlConvert.ToInt32(reader.ReadElementString(StringTable.GetResourceString(469554)));
                WindowLocation.Y = XmlConvert.ToInt32(reader.ReadElementString(StringTable.GetResourceString(469573)));
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// A null cell just ends any edit, and clicking the cell already being edited does nothing;
        /// otherwise the current edit is finished before the text box is moved, so two cells never
        /// share it.
        /// </summary>
        private void EditItem(ClvSubItem subItem)
        {
            if ( subItem == null )
                StopEditing();
            else if ( subItem == textBox1.Tag )
                return;
            else
            {
                StopEditing();
                textBox1.BorderStyle = BorderStyle.FixedSingle;
                textBox1.Text = subItem.Text;
                textBox1.SelectAll();
                // Hooked per edit and removed in StopEditing; the fresh delegate removes correctly
                // there because delegates with the same target and method compare equal.
                textBox1.TextChanged +=
                    new EventHandler(textBox1_TextChanged);
                textBox1.Tag = subItem;
                subItem.ItemControl = textBox1;
                subItem.ControlResizeBehavior = ControlResizeBehavior.BothFit;
                textBox1.Focus();

            }
        }

        /// <summary>
        /// Copies every change into both the cell and its working item, so itemsCopy is current
        /// even if OK is pressed while the editor is still open.
        /// </summary>
        private void textBox1_TextChanged(
            object sender, EventArgs e)
        {
            ClvSubItem subItem = (ClvSubItem) textBox1.Tag;
            subItem.Text = textBox1.Text;
            TreeViewToolTipItem ttti = (TreeViewToolTipItem)subItem.Tag;
            ttti.ToolTip = subItem.Text;
        }

        /// <summary>
        /// No-op when nothing is being edited. The handler is unhooked before the cell is released,
        /// so later changes to the text box can't reach this cell's item.
        /// </summary>
        private void StopEditing()
        {
            if ( textBox1.Tag == null )
                return;
            this.textBox1.TextChanged -=
                new EventHandler(textBox1_TextChanged);
            ClvSubItem subItem = (ClvSubItem) textBox1.Tag;
            subItem.Text = textBox1.Text;
            subItem.ItemControl = null;
            textBox1.Tag = null;
        }

        /// <summary>
        /// Clicking a name cell, including a group row, ends the edit; clicking another tool tip
        /// cell starts editing it.
        /// </summary>
        private void clvListView1_Click(object sender, EventArgs e)
        {
            ClvSubItem subItem = clvListView1.GetItemUnderMouse();
            if ( subItem != null )
            {
                ClvItem item = subItem.Item;
                if ( item.SubItems[0] == subItem )
                    StopEditing();
                else if ( subItem != textBox1.Tag )
                {
                    EditItem( subItem );
                }


            }

        }    

        /// <summary>
        /// The case file is only touched when the edited set differs, so pressing OK without
        /// changes registers no command.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            TreeViewToolTipItem[] itemsClone =
                GetNonEmptyClone();

            // The command receives the case file's items as they were before the list is cleared
            // and refilled with the edited ones.
            if ( !ArraysAreEqual(bowTieCaseFile.TreeViewToolTipItems.ToArray(),
                itemsClone))
            {
                CommandManager.Inst.AddCommand(
                    new EditTreeViewToolTipItemsCommand(
                        this.bowTieCaseFile,
                        bowTieCaseFile.TreeViewToolTipItems.ToArray(),
                        itemsClone));

                // Copy the edited values back into the bowTieCaseFile
                bowTieCaseFile.TreeViewToolTipItems.Clear();
                bowTieCaseFile.TreeViewToolTipItems.AddRange(
                    itemsClone);
            }
            Close();
        }

        /// <summary>
        /// Gets the edited TreeViewToolTipItems, with all items 
        /// that have empty text left out.
        /// </summary>
        private TreeViewToolTipItem[] GetNonEmptyClone()
        {
            // Keeps the working item objects themselves, not further copies; placeholders still
            // holding an empty or null tip are dropped here.
            List<TreeViewToolTipItem> nonEmptyItems = 
                new List<TreeViewToolTipItem>();

            foreach (TreeViewToolTipItem ttti in itemsCopy)
            {
                if (ttti.ToolTip != null && ttti.ToolTip.Length > 0)
                    nonEmptyItems.Add(ttti);
            }
            return nonEmptyItems.ToArray();
        }

        /// <summary>
        /// Order-independent comparison: equal only if both arrays have the same length and every
        /// item of arr1 finds a partner in arr2 with the same entity type and property name and the
        /// same tip text. For example, [A:"x"] against [A:"y"] is false, and [A:"x", B:"z"] against
        /// [B:"z", A:"x"] is true.
        /// </summary>
        private bool ArraysAreEqual(TreeViewToolTipItem[] arr1,
            TreeViewToolTipItem[] arr2)
        {
            if ( arr1.Length != arr2.Length )
                return false;


            for (int i = 0; i < arr1.Length; i++)
            {
                TreeViewToolTipItem item1 = arr1[i];
                TreeViewToolTipItem theItem2 = null;
                foreach (TreeViewToolTipItem item2 in
                    arr2 )
                {
                    // The first partner with a matching key is used, so a duplicate key in arr2 is
                    // never checked.
                    if ( item1.EntityType == item2.EntityType &&
                        item1.PropertyName == item2.PropertyName )
                    {
                        theItem2 = item2;
                        break;
                    }
                }
                if ( theItem2 == null )
                    return false;
                if ( item1.ToolTip != theItem2.ToolTip )
                    return false;
            }
            return true;
        }


        /// <summary>
        /// Runs on every close, through OK or Cancel, and records the final size and position for
        /// PopulateControls to restore on the next opening.
        /// </summary>
        private void FormEditInitiatingEventHelpItems_Closed(
            object sender, EventArgs e)
        {
            LayoutState.Instance.WindowLocation =
                this.Location;
            LayoutState.Instance.WindowSize =
                this.Size;
            LayoutState.Instance.HasSavedLayout =
                true;
        }

        /// <summary>
        /// Writes under a fixed element name that LoadLayout must use to read the same data back.
        /// </summary>
        public static void SaveLayout(XmlTextWriter writer)
        {
            LayoutState.Instance.WriteXml(writer, "FormEditTreeViewToolTipItems");
        }

        public static void LoadLayout(XmlTextReader reader)
        {
            LayoutState.Instance.ReadXml(reader, "FormEditTreeViewToolTipItems");
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only managed components are released when disposing is true; the base class disposes
            // the form's own controls.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolTipEditorForm));
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.clvListView1 = new Tordaza.Windows.Forms.ClvListView();
            this.columnHeader1 = new Tordaza.Windows.Forms.ClvColumnHeader();
            this.columnHeader2 = new Tordaza.Windows.Forms.ClvColumnHeader();
            this.lblInstructions = new System.Windows.Forms.Label();
            this.columnHeader3 = new Tordaza.Windows.Forms.ClvColumnHeader();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // clvListView1
            // 
            resources.ApplyResources(this.clvListView1, "clvListView1");
            this.clvListView1.AutoSizeLastColumn = true;
            this.clvListView1.Columns.AddRange(new Tordaza.Windows.Forms.ClvColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.clvListView1.ColumnSortColor = System.Drawing.Color.WhiteSmoke;
            this.clvListView1.HideSelection = false;
            this.clvListView1.Name = "clvListView1";
            this.clvListView1.NonReorderableColumnsFromLeft = 1;
            this.clvListView1.ShowPlusMinus = true;
            this.clvListView1.ShowRootTreeLines = true;
            this.clvListView1.ShowTreeLines = true;
            this.clvListView1.VerticalScrollBarValue = 0;
            this.clvListView1.Click += new System.EventHandler(this.clvListView1_Click);
            // 
            // columnHeader1
            // 
            this.columnHeader1.BackColor = System.Drawing.SystemColors.Control;
            this.columnHeader1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.columnHeader1.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
            this.columnHeader1.Tag = null;
            this.columnHeader1.Width = 200;
            // 
            // columnHeader2
            // 
            this.columnHeader2.BackColor = System.Drawing.SystemColors.Control;
            this.columnHeader2.DisplayIndex = 1;
            this.columnHeader2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.columnHeader2.Tag = null;
            this.columnHeader2.Width = 172;
            // 
            // lblInstructions
            // 
            resources.ApplyResources(this.lblInstructions, "lblInstructions");
            this.lblInstructions.Name = "lblInstructions";
            // 
            // columnHeader3
            // 
            this.columnHeader3.BackColor = System.Drawing.SystemColors.Control;
            this.columnHeader3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.columnHeader3.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
            this.columnHeader3.Tag = null;
            this.columnHeader3.Width = 150;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnOk);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // ToolTipEditorForm
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.lblInstructions);
            this.Controls.Add(this.clvListView1);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormEditTreeViewToolTipItems";
            this.ShowInTaskbar = false;
            this.Closed += new System.EventHandler(this.FormEditInitiatingEventHelpItems_Closed);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
