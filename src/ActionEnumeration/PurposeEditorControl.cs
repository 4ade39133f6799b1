/*
 * Hosts an editor panel with a title field, a notes field and a list for choosing a basic purpose
 * usage. The constructor builds the child controls, maps each one to its caption, attaches the
 * list's fill callback, and registers the panel with EditorRegistry. Loading a non-empty selection
 * sets the list's caption. The read-only flag is applied to the child controls through
 * ControlStateHelper.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Tordaza.BowTieXP.Controls;
using Tordaza.BowTieXP.Data;
using D = Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    internal sealed class PurposeEditorControl : UserControl, IEntityEditor
    {
        private EditorHelper entityEditorHelper;
        private ListEdit cmbBasicPurposeUsage;
        private TxtEdit titleEdit;
        private TxtEdit notesEdit;

        private bool editingFlag = false;
        private ControlCaptionMap controlTags = new ControlCaptionMap();
        private System.ComponentModel.IContainer components = null;


        #region Initialisation

        public PurposeEditorControl()
        {
            InitializeComponent();
            // Initialise must run after InitializeComponent, because the caption map and the fill
            // callback use the child controls that InitializeComponent creates; run in the other
            // order, those fields would still be null.
            Initialise();
        }
        private void Initialise()
        {
            InitialiseBowTieEditControlLookups();
            EditorRegistry.Register(this);
        }
        /// <summary>
        /// The getter returns the stored flag. The setter stores the flag, then sets or clears
        /// read-only on the panel through ControlStateHelper, passing in whatever helper is
        /// assigned at that moment.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return editingFlag;
            }
            set
            {
                if (value == true)
                {
                    editingFlag = true;
                    ControlStateHelper.SetReadOnly(this, entityEditorHelper);
                }
                else
                {
                    editingFlag = false;
                    ControlStateHelper.ClearReadOnly(this, entityEditorHelper);
                }
            }
        }

        #endregion Initialisation

        public void Reset()
        { }

        /// <summary>
        /// Returns null, since this editor has no tab pages.
        /// </summary>
        public TabControl Tabs
        {
            get
            {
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
        public ControlCaptionMap BindingManager
        {
            get
            {
                return controlTags;
            }
        }

        /// <summary>
        /// Pairs each child control with its caption in the map that BindingManager exposes.
        /// </summary>
        private void InitialiseBowTieEditControlLookups()
        {
            controlTags.Add(titleEdit, StringTable.GetResourceString(5162));
            controlTags.Add(notesEdit, StringTable.GetResourceString(14444));
            controlTags.Add(cmbBasicPurposeUsage, StringTable.GetResourceString(332811));
            cmbBasicPurposeUsage.CustomFillAction = FillBasicPurposeUsageControl;
        }
        public void LoadEntities(List<Entity> selectedItems, IBowTieList allItems)
        {
            UpdateHazard(selectedItems);
        }


        /// <summary>
        /// Builds two value-and-label pairs for the list: auditing and SIR barrier questions. Each
        /// label is passed through the case file's ToTerm before display.
        /// </summary>
        private void FillBasicPurposeUsageControl(BowTieCaseFile currBowTie, ListEdit listEdit)
        {
            List<(object value, string display)> _items = new List<(object value, string display)>();

            _items.Add((D.Audit.IntendedPurposes.Auditing, currBowTie.ToTerm(StringTable.GetResourceString(332842))));
            _items.Add((D.Audit.IntendedPurposes.SIRBarrierQuestions, currBowTie.ToTerm(StringTable.GetResourceString(332927))));

            listEdit.Fill(_items, true);
        }

        private void UpdateHazard(List<Entity> selectedItems)
        {
            // When the selection is null or empty, the method returns early and leaves the caption
            // as it was.
            if (selectedItems == null || selectedItems.Count == 0) return;
            BowTieCaseFile currBowTie = selectedItems[0].OwningBowTieCaseFile;
            cmbBasicPurposeUsage.Caption = UiText.Hazardeditor_BasicPurposeUsage;
        }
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

        /// <summary>
        /// All three child controls dock to the top at a width of 500, and the panel scrolls once
        /// it is smaller than 500 by 164.
        /// </summary>
        private void InitializeComponent()
        {
            this.cmbBasicPurposeUsage = new ListEdit();
            this.titleEdit = new TxtEdit();
            this.notesEdit = new TxtEdit();
            this.SuspendLayout();
            // 
            // cmbBasicPurposeUsage
            // 
            this.cmbBasicPurposeUsage.Caption = StringTable.GetResourceString(333038);
            this.cmbBasicPurposeUsage.CaptionAlign = ContentAlignment.MiddleLeft;
            this.cmbBasicPurposeUsage.CaptionClickEnabled = false;
            this.cmbBasicPurposeUsage.CaptionColor = SystemColors.ControlText;
            this.cmbBasicPurposeUsage.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.cmbBasicPurposeUsage.CaptionVisible = false;
            this.cmbBasicPurposeUsage.CaptionWidth = 175;
            this.cmbBasicPurposeUsage.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            this.cmbBasicPurposeUsage.Dock = DockStyle.Top;
            this.cmbBasicPurposeUsage.Location = new Point(0, 0);
            this.cmbBasicPurposeUsage.MinimumSize = new Size(0, 39);
            this.cmbBasicPurposeUsage.Name = StringTable.GetResourceString(333077);
            this.cmbBasicPurposeUsage.Padding = new Padding(2);
            this.cmbBasicPurposeUsage.ReadOnly = false;
            this.cmbBasicPurposeUsage.Size = new Size(500, 39);
            this.cmbBasicPurposeUsage.TabIndex = 24;
            this.cmbBasicPurposeUsage.Touched = false;
            this.cmbBasicPurposeUsage.Value = null;
            // 
            // titleEdit
            // 
            this.titleEdit.Caption = StringTable.GetResourceString(5162);
            this.titleEdit.CaptionAlign = ContentAlignment.MiddleLeft;
            this.titleEdit.CaptionClickEnabled = false;
            this.titleEdit.CaptionColor = SystemColors.ControlText;
            this.titleEdit.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.titleEdit.CaptionVisible = true;
            this.titleEdit.CaptionWidth = 175;
            this.titleEdit.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            this.titleEdit.Dock = DockStyle.Top;
            this.titleEdit.Location = new Point(0, 39);
            this.titleEdit.MultiLine = false;
            this.titleEdit.Name = StringTable.GetResourceString(328687);
            this.titleEdit.Padding = new Padding(2);
            this.titleEdit.ReadOnly = false;
            this.titleEdit.Size = new Size(500, 24);
            this.titleEdit.TabIndex = 25;
            this.titleEdit.Touched = false;
            this.titleEdit.Value = null;
            // 
            // notesEdit
            // 
            this.notesEdit.Caption = StringTable.GetResourceString(14444);
            this.notesEdit.CaptionAlign = ContentAlignment.MiddleLeft;
            this.notesEdit.CaptionClickEnabled = false;
            this.notesEdit.CaptionColor = SystemColors.ControlText;
            this.notesEdit.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.notesEdit.CaptionVisible = true;
            this.notesEdit.CaptionWidth = 175;
            this.notesEdit.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            this.notesEdit.Dock = DockStyle.Top;
            this.notesEdit.Location = new Point(0, 63);
            this.notesEdit.MultiLine = false;
            this.notesEdit.Name = StringTable.GetResourceString(321711);
            this.notesEdit.Padding = new Padding(2);
            this.notesEdit.ReadOnly = false;
            this.notesEdit.Size = new Size(500, 24);
            this.notesEdit.TabIndex = 26;
            this.notesEdit.Touched = false;
            this.notesEdit.Value = null;
            // 
            // PurposeEditorControl
            // 
            this.AutoScroll = true;
            this.AutoScrollMinSize = new Size(500, 164);
            this.Controls.Add(this.cmbBasicPurposeUsage);
            this.Controls.Add(this.notesEdit);
            this.Controls.Add(this.titleEdit);
            this.Name = StringTable.GetResourceString(333096);
            this.Size = new Size(500, 263);
            this.ResumeLayout(false);
        }
    }
}
