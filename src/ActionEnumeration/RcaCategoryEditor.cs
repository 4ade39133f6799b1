/*
 * Provides a form panel for editing a root-cause-analysis event category: title, notes, a category
 * drop-down with add and reorder buttons, an appearance list and a diagram drop-down. The
 * constructor builds the controls, registers each bound control with its caption in the caption
 * map, and wires the two category buttons. LoadEntities takes the case file and parent diagram
 * from the first entity, then fills the diagram drop-down from them. Both button handlers resolve
 * the working diagram, either the loaded parent or the list owner, and do nothing when neither
 * exists. The IsReadOnly setter locks or unlocks the controls through the editor helper and also
 * toggles both category buttons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP.Controls;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;

namespace ActionEnumeration
{
    internal sealed class RcaCategoryEditor : UserControl, IEntityEditor
    {
        /// <summary>
        /// Assigned from outside through EntityEditorHelper; OwnerDiagram dereferences it, so it
        /// must be set before a button click whenever no parent diagram was loaded.
        /// </summary>
        private EditorHelper entityEditorHelper;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private BowTieCaseFile owningFile;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IncidentDiagram actualParent;

        private TextBox descriptionBox;
        private Label captionLabel;
        private Tordaza.BowTieXP.Controls.TxtEdit notesEdit;
        private Tordaza.BowTieXP.Controls.TxtEdit titleEdit;
        private Tordaza.BowTieXP.Controls.DropDownEdit categoryEdit;
        private Tordaza.BowTieXP.Controls.ListEdit appearanceListEdit;
        private Tordaza.BowTieXP.Controls.DropDownEdit diagramEdit;

        /// <summary>
        /// Backing value for IsReadOnly; true means the controls are locked.
        /// </summary>
        private bool editingFlag = false;
        /// <summary>
        /// Maps each bound edit control to its caption text and is exposed through BindingManager.
        /// </summary>
        private ControlCaptionMap controlTags = new ControlCaptionMap();

        private IContainer components = null;

        public RcaCategoryEditor()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because the caption map reads the edit controls,
            // which are null until they are created.
            InitializeAdditionalComponents();

            InitSettingsRescaling(this.GetDeviceDpi(), this.GetDeviceDpi());

            categoryEdit.Button1Click += RootCauseCategoryEditor_Button1Click;
            categoryEdit.Button2Click += RootCauseCategoryEditor_Button2Click;
        }


        #region Dpi resizing

        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            InitSettingsRescaling(deviceDpiOld, deviceDpiNew);
        }

        private void InitSettingsRescaling(int deviceDpiOld, int deviceDpiNew)
        {
        }

        #endregion

        #region component initialization

        private void InitializeAdditionalComponents()
        {
            InitializeEditorControlList();
            EditorRegistry.Register(this);
        }

        #endregion

        #region EntityEditor.

        public bool IsReadOnly
        {
            get
            {
                return editingFlag;
            }
            set
            {
                // The helper does the general locking, but the category buttons are switched
                // explicitly so that adding or reordering categories is blocked while read-only.
                if (value)
                {
                    editingFlag = true;
                    ControlStateHelper.SetReadOnly(this, EntityEditorHelper);
                    categoryEdit.Button1Enabled = false;
                    categoryEdit.Button2Enabled = false;
                }
                else
                {
                    editingFlag = false;
                    ControlStateHelper.ClearReadOnly(this, EntityEditorHelper);
                    categoryEdit.Button1Enabled = true;
                    categoryEdit.Button2Enabled = true;
                }
            }
        }

        /// <summary>
        /// After a reset, CurrentDiagram falls back to the diagram that owns the helper's list.
        /// </summary>
        public void Reset()
        {
            OwningFile = null;
            ActualParent = null;
        }

        public TabControl Tabs
        {
            get
            {
                // No tab pages; the editor is a single panel.
                return null;
            }
        }

        public EditorHelper EntityEditorHelper
        {
            get
            {
                return entityEditorHelper;
            }
            set
            {
                entityEditorHelper = value;
            }
        }

        #endregion
        #region EditorControlList, V8 with dynamic IEditControlBase fill

        public void InitSettingsEditorControlList(BowTieCaseFile cf)
        {
        }

        public ControlCaptionMap BindingManager
        {
            get
            {
                return controlTags;
            }
        }

        private void InitializeEditorControlList()
        {
            controlTags.Add(titleEdit, StringTable.GetResourceString(5162));
            controlTags.Add(notesEdit, StringTable.GetResourceString(14444));
            controlTags.Add(categoryEdit, StringTable.GetResourceString(333119));
            controlTags.Add(diagramEdit, StringTable.GetResourceString(333152));
            controlTags.Add(appearanceListEdit, StringTable.GetResourceString(22209));
            // The appearance list is filled on demand by FillRole rather than by a default fill.
            appearanceListEdit.CustomFillAction = FillRole;
        }

        /// <summary>
        /// Builds six (value, label) pairs and passes each label through the case file's ToTerm, so
        /// the text follows that file's terminology.
        /// </summary>
        private void FillRole(BowTieCaseFile cf, ListEdit data)
        {
            var options = new (object, string)[]
            {
                (RcaEvent.Appearances.ContribCause,     cf.ToTerm(StringTable.GetResourceString(333203))),
                (RcaEvent.Appearances.MoreInfoNeeded,   cf.ToTerm(StringTable.GetResourceString(333296))),
                (RcaEvent.Appearances.NotCause,         cf.ToTerm(StringTable.GetResourceString(333393))),

                (RcaEvent.Appearances.Regular,          cf.ToTerm(StringTable.GetResourceString(333478))),
                (RcaEvent.Appearances.RootCause,        cf.ToTerm(StringTable.GetResourceString(333561))),
                (RcaEvent.Appearances.Stop,             cf.ToTerm(StringTable.GetResourceString(333648))),
            };

            data.Fill(options, false);
        }


        public void LoadEntities(List<Entity> entities, IBowTieList list)
        {
            // Only the first entity is read, so entities must hold at least one item or indexing
            // throws. Every entity is assumed to share this case file.
            OwningFile = entities[0].OwningBowTieCaseFile;
            // Cleared first so a parent from an earlier load never survives; the cast below throws
            // if the parent is not an IncidentDiagram.
            ActualParent = null;
            if (entities[0].Parent != null)
                ActualParent = (IncidentDiagram)entities[0].Parent;

            InitSettingsEditorControlList(entities[0].OwningBowTieCaseFile);

            // Must come after OwningFile and ActualParent are set, since GetRelatedDiagrams reads
            // both.
            InitOccurrenceEditor();
        }

        #endregion
        #region Editor-specific code

        private BowTieCaseFile OwningFile
        {
            get => owningFile;
            set => owningFile = value;
        }

        private IncidentDiagram ActualParent
        {
            get => actualParent;
            set => actualParent = value;
        }

        private IncidentDiagram OwnerDiagram
        {
            get
            {
                // Null when the helper has no list or the list's owner is not an IncidentDiagram.
                return (EntityEditorHelper.List == null ? null : EntityEditorHelper.List.Owner as IncidentDiagram);
            }
        }

        /// <summary>
        /// An explicitly loaded parent takes precedence over the list owner.
        /// </summary>
        private IncidentDiagram CurrentDiagram => ActualParent ?? OwnerDiagram;

        /// <summary>
        /// Starts with the file's null-value diagram so "no diagram" can be chosen, then adds every
        /// diagram of the current diagram's incident, the current one included. For example, an
        /// incident with three diagrams yields four entries; with no current diagram, or one
        /// without a parent, only the null entry is returned.
        /// </summary>
        private IncidentDiagram[] GetRelatedDiagrams()
        {
            List<IncidentDiagram> result = new List<IncidentDiagram>();
            result.Add(OwningFile.IncidentDiagramNullValue);

            IncidentDiagram thisIncidentDiagram = CurrentDiagram;
            if (thisIncidentDiagram != null && thisIncidentDiagram.Parent != null)
            {
                foreach (IncidentDiagram diagram in ((Incident)thisIncidentDiagram.Parent).IncidentDiagrams)
                {
                    result.Add(diagram);
                }
            }

            return result.ToArray();
        }

        private void InitOccurrenceEditor()
        {
            diagramEdit.Fill(GetRelatedDiagrams(), true);
        }

        #endregion
        #region Event handlers.

        private void RootCauseCategoryEditor_Button1Click(object sender, EventArgs e)
        {
            // Without a diagram there is no case file to add to, so the click is ignored.
            var dpi = CurrentDiagram;
            if (dpi == null)
                return;

            RcaEventCategory newRootCauseCategory = new RcaEventCategory(OwningFile);
            // The new category goes into the case file's category list through
            // AddingProcess_PreAdd; index -1 is passed because the callback appends regardless.
            EntityEditorForm.PendingAction addProcess = new EntityEditorForm.PendingAction(new EntityEditorForm.ItemActionHandler(AddingProcess_PreAdd), newRootCauseCategory, dpi.OwningBowTieCaseFile.RcaEventCategoryContainer.RcaEventCategories, -1, false);
            DialogResult dr = EntityEditorForm.ShowEditorWithCallback(this.ParentForm, newRootCauseCategory, dpi.TimelineActors, addProcess, false);
            if (addProcess.IsItemAdded)
            {
                // Refilled from the whole file so the new category is listed, then selected and
                // marked touched so it counts as a user change.
                categoryEdit.Fill(OwningFile.GetAllEntitiesForBinding(typeof(RcaEventCategory)), false);
                categoryEdit.Value = newRootCauseCategory;
                categoryEdit.Touched = true;
            }
        }

        /// <summary>
        /// Appends to the end, ignoring index and setValue, and reports success.
        /// </summary>
        private bool AddingProcess_PreAdd(Entity item, IBowTieList selected, int index, bool setValue)
        {
            selected.Add(item);
            return true;
        }

        private void RootCauseCategoryEditor_Button2Click(object sender, EventArgs e)
        {
            var dpi = CurrentDiagram;
            if (dpi == null)
                return;

            IBowTieList rootCauseCategories = dpi.OwningBowTieCaseFile.RcaEventCategoryContainer.RcaEventCategories;

            // Nothing to reorder in an empty list, so no dialog is shown.
            if (rootCauseCategories.Count > 0)
            {
                using (ReorderDialog ordering = new ReorderDialog(rootCauseCategories))
                {
                    DialogResult dr = ordering.ShowDialog(this);
                    if (dr == DialogResult.OK)
                    {
                        // The new order is applied only on OK; the drop-down is then refilled so
                        // it shows the changed order.
                        Entity.Reorder(rootCauseCategories, ordering.NewEntitySequence);
                        categoryEdit.Fill(OwningFile.GetAllEntitiesForBinding(typeof(RcaEventCategory)), true);
                    }
                }
            }
        }

        #endregion

        #region DIS

        /// <summary>
        /// Only the component container is disposed here; the base Control.Dispose disposes the
        /// child controls in Controls.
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

        #endregion
        #region Component Designer generated code

        /// <summary>
        /// The five edit controls dock to the top. WinForms docks them from the last added to the
        /// first, so titleEdit ends up topmost, followed by notes, category, appearance and
        /// diagram, which matches their Location values. The description box and caption label are
        /// not docked and keep fixed positions.
        /// </summary>
        private void InitializeComponent()
        {
            this.descriptionBox = new TextBox();
            this.captionLabel = new Label();
            this.notesEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.titleEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.categoryEdit = new Tordaza.BowTieXP.Controls.DropDownEdit();
            this.appearanceListEdit = new Tordaza.BowTieXP.Controls.ListEdit();
            this.diagramEdit = new Tordaza.BowTieXP.Controls.DropDownEdit();
            this.SuspendLayout();
            // 
            // descriptionBox
            // 
            this.descriptionBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.descriptionBox.Location = new System.Drawing.Point(212, 191);
            this.descriptionBox.Name = StringTable.GetResourceString(234076);
            this.descriptionBox.Size = new System.Drawing.Size(245, 20);
            this.descriptionBox.TabIndex = 5;
            this.descriptionBox.Text = StringTable.GetResourceString(333725);
            // 
            // captionLabel
            // 
            this.captionLabel.Location = new System.Drawing.Point(9, 188);
            this.captionLabel.Name = StringTable.GetResourceString(333742);
            this.captionLabel.Size = new System.Drawing.Size(200, 21);
            this.captionLabel.TabIndex = 4;
            this.captionLabel.Text = StringTable.GetResourceString(333755);
            this.captionLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // notesEdit
            // 
            this.notesEdit.Caption = StringTable.GetResourceString(14444);
            this.notesEdit.CaptionAlign = ContentAlignment.TopLeft;
            this.notesEdit.CaptionClickEnabled = false;
            this.notesEdit.CaptionColor = SystemColors.ControlText;
            this.notesEdit.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.notesEdit.CaptionVisible = true;
            this.notesEdit.CaptionWidth = 175;
            this.notesEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.notesEdit.DisplayOnly = false;
            this.notesEdit.Dock = DockStyle.Top;
            this.notesEdit.Location = new System.Drawing.Point(3, 27);
            this.notesEdit.MultiLine = true;
            this.notesEdit.Name = StringTable.GetResourceString(321711);
            this.notesEdit.Padding = new Padding(2);
            this.notesEdit.ReadOnly = false;
            this.notesEdit.Size = new System.Drawing.Size(473, 81);
            this.notesEdit.TabIndex = 1;
            this.notesEdit.Touched = false;
            this.notesEdit.Value = null;
            // 
            // titleEdit
            // 
            this.titleEdit.Caption = StringTable.GetResourceString(5162);
            this.titleEdit.CaptionAlign = ContentAlignment.MiddleLeft;
            this.titleEdit.CaptionClickEnabled = false;
            this.titleEdit.CaptionColor = SystemColors.ControlText;
            this.titleEdit.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.titleEdit.CaptionVisible = true;
            this.titleEdit.CaptionWidth = 175;
            this.titleEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.titleEdit.DisplayOnly = false;
            this.titleEdit.Dock = DockStyle.Top;
            this.titleEdit.Location = new System.Drawing.Point(3, 3);
            this.titleEdit.MinimumSize = new System.Drawing.Size(0, 24);
            this.titleEdit.MultiLine = false;
            this.titleEdit.Name = StringTable.GetResourceString(328687);
            this.titleEdit.Padding = new Padding(2);
            this.titleEdit.ReadOnly = false;
            this.titleEdit.Size = new System.Drawing.Size(473, 24);
            this.titleEdit.TabIndex = 0;
            this.titleEdit.Touched = false;
            this.titleEdit.Value = null;
            // 
            // categoryEdit
            // 
            this.categoryEdit.Button1Enabled = true;
            this.categoryEdit.Button1ImageTag = StringTable.GetResourceString(42335);
            this.categoryEdit.Button1ToolTip = "";
            this.categoryEdit.Button1Visible = true;
            this.categoryEdit.Button2Enabled = true;
            this.categoryEdit.Button2ImageTag = StringTable.GetResourceString(44000);
            this.categoryEdit.Button2ToolTip = "";
            this.categoryEdit.Button2Visible = true;
            this.categoryEdit.Caption = StringTable.GetResourceString(21996);
            this.categoryEdit.CaptionAlign = ContentAlignment.MiddleLeft;
            this.categoryEdit.CaptionClickEnabled = false;
            this.categoryEdit.CaptionColor = SystemColors.ControlText;
            this.categoryEdit.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.categoryEdit.CaptionVisible = true;
            this.categoryEdit.CaptionWidth = 175;
            this.categoryEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.categoryEdit.DisplayOnly = false;
            this.categoryEdit.Dock = DockStyle.Top;
            this.categoryEdit.DrawItemHandler = null;
            this.categoryEdit.DropDownWidth = 288;
            this.categoryEdit.Location = new System.Drawing.Point(3, 108);
            this.categoryEdit.MinimumSize = new System.Drawing.Size(0, 25);
            this.categoryEdit.Name = StringTable.GetResourceString(329205);
            this.categoryEdit.Padding = new Padding(2);
            this.categoryEdit.ReadOnly = false;
            this.categoryEdit.Size = new System.Drawing.Size(473, 25);
            this.categoryEdit.TabIndex = 2;
            this.categoryEdit.Touched = false;
            this.categoryEdit.Value = null;
            //
            // appearanceListEdit
            //
            this.appearanceListEdit.Caption = StringTable.GetResourceString(22209);
            this.appearanceListEdit.CaptionAlign = ContentAlignment.MiddleLeft;
            this.appearanceListEdit.CaptionClickEnabled = false;
            this.appearanceListEdit.CaptionColor = SystemColors.ControlText;
            this.appearanceListEdit.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.appearanceListEdit.CaptionVisible = false;
            this.appearanceListEdit.CaptionWidth = 175;
            this.appearanceListEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.appearanceListEdit.DisplayOnly = false;
            this.appearanceListEdit.Dock = DockStyle.Top;
            this.appearanceListEdit.Location = new System.Drawing.Point(3, 133);
            this.appearanceListEdit.MinimumSize = new System.Drawing.Size(0, 79);
            this.appearanceListEdit.Name = StringTable.GetResourceString(333766);
            this.appearanceListEdit.Padding = new Padding(2);
            this.appearanceListEdit.ReadOnly = false;
            this.appearanceListEdit.Size = new System.Drawing.Size(473, 79);
            this.appearanceListEdit.TabIndex = 3;
            this.appearanceListEdit.Touched = false;
            this.appearanceListEdit.Value = null;
            // 
            // diagramEdit
            // 
            this.diagramEdit.Button1Enabled = false;
            this.diagramEdit.Button1ImageTag = StringTable.GetResourceString(7380);
            this.diagramEdit.Button1ToolTip = StringTable.GetResourceString(7380);
            this.diagramEdit.Button1Visible = false;
            this.diagramEdit.Button2Enabled = false;
            this.diagramEdit.Button2ImageTag = StringTable.GetResourceString(7380);
            this.diagramEdit.Button2ToolTip = StringTable.GetResourceString(7380);
            this.diagramEdit.Button2Visible = false;
            this.diagramEdit.Caption = StringTable.GetResourceString(333797);
            this.diagramEdit.CaptionAlign = ContentAlignment.MiddleLeft;
            this.diagramEdit.CaptionClickEnabled = false;
            this.diagramEdit.CaptionColor = SystemColors.ControlText;
            this.diagramEdit.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.diagramEdit.CaptionVisible = true;
            this.diagramEdit.CaptionWidth = 175;
            this.diagramEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.diagramEdit.DisplayOnly = false;
            this.diagramEdit.Dock = DockStyle.Top;
            this.diagramEdit.DrawItemHandler = null;
            this.diagramEdit.DropDownWidth = 288;
            this.diagramEdit.Location = new System.Drawing.Point(3, 212);
            this.diagramEdit.MinimumSize = new System.Drawing.Size(0, 25);
            this.diagramEdit.Name = StringTable.GetResourceString(333826);
            this.diagramEdit.Padding = new Padding(2);
            this.diagramEdit.ReadOnly = false;
            this.diagramEdit.Size = new System.Drawing.Size(473, 25);
            this.diagramEdit.TabIndex = 6;
            this.diagramEdit.Touched = false;
            this.diagramEdit.Value = null;
            // 
            // RcaCategoryEditor
            // 
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(473, 315);
            this.Controls.Add(this.diagramEdit);
            this.Controls.Add(this.appearanceListEdit);
            this.Controls.Add(this.categoryEdit);
            this.Controls.Add(this.notesEdit);
            this.Controls.Add(this.titleEdit);
            this.Controls.Add(this.descriptionBox);
            this.Controls.Add(this.captionLabel);
            this.Name = StringTable.GetResourceString(333883);
            this.Padding = new Padding(3);
            this.Size = new System.Drawing.Size(477, 321);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
