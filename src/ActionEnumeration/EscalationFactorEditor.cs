/*
 * A WinForms user control edits escalation-factor entities through six caption-labelled edit
 * controls and a button that opens an acceptance criteria dialog. The constructor builds the
 * controls, pairs each edit control with a caption in the map exposed as BindingManager, registers
 * the editor, and sizes the button image for the current DPI. LoadEntities decides from the
 * selection whether the button shows and which group the dialog receives. The click handler passes
 * that group and the helper's current selection to the dialog.
 */
namespace ActionEnumeration
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Tordaza.BowTieXP.Controls;
    using Tordaza.BowTieXP.Data;
    using Tordaza.Windows.Forms;

    internal sealed partial class EscalationFactorEditor : UserControl, IEntityEditor
    {
        private System.Windows.Forms.Button btnViewCriteria;
        private Tordaza.BowTieXP.Controls.TxtEdit txtExpectedFatalities;
        private Tordaza.BowTieXP.Controls.TxtEdit txtConsequenceTooBad;
        private Tordaza.BowTieXP.Controls.DropDownEdit categoryEdit;
        private Tordaza.BowTieXP.Controls.DropDownEdit cboSuccessLikelihood;
        private Tordaza.BowTieXP.Controls.BoolEdit chkRequiresConsequenceTables;
        private Tordaza.BowTieXP.Controls.TxtEdit txtAcceptableFatalities;

        /// <summary>
        /// True while the editor is read-only; IsReadOnly reads and writes only this flag plus the
        /// ControlStateHelper calls.
        /// </summary>
        private bool editingFlag = false;

        private ControlCaptionMap controlTags = new ControlCaptionMap();
        /// <summary>
        /// Holds the nearest BowTieGroup above the owning list's owner, found only when one
        /// top-level entity is selected; otherwise it stays null. Reset also clears it.
        /// </summary>
        private BowTieGroup overrideGroup = null;

        private EditorHelper entityEditorHelper;
        public EscalationFactorEditor()
        {
            InitializeComponent();
            InitializeBindings();
            // The same DPI is passed as old and new, since there is no earlier value at
            // construction.
            UpdateDpiImages(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);

            UpdateDpiImages(deviceDpiOld, deviceDpiNew);
        }

        /// <summary>
        /// Both DPI arguments are ignored; the button image is regenerated at size 16 whenever this
        /// runs.
        /// </summary>
        private void UpdateDpiImages(int deviceDpiOld, int deviceDpiNew)
        {
            btnViewCriteria.UpdateOptionalImageFromSvg(16);
        }
        private void InitializeBindings()
        {
            InitializeBindingsList();
            btnViewCriteria.Text = UiText.EscalationFactorEditor_btnViewCriteriaText;
            EditorRegistry.Register(this);
        }

        public bool IsReadOnly
        {
            get { return editingFlag; }
            set
            {
                if (value)
                {
                    editingFlag = true;
                    // Whichever EntityEditorHelper is assigned at the time is handed to
                    // ControlStateHelper.
                    ControlStateHelper.SetReadOnly(this, EntityEditorHelper);
                }
                else
                {
                    editingFlag = false;
                    ControlStateHelper.ClearReadOnly(this, EntityEditorHelper);
                }
            }
        }

        public void Reset()
        {
            overrideGroup = null;
        }

        public TabControl Tabs
        {
            // This editor has no tab pages, so callers get null.
            get { return null; }
        }

        public EditorHelper EntityEditorHelper
        {
            get { return entityEditorHelper; }
            set
            {
                entityEditorHelper = value;
            }
        }

        public ControlCaptionMap BindingManager
        {
            get { return controlTags; }
        }

        private void InitializeBindingsList()
        {
            // Each edit control is paired with the same caption resource it shows, and callers
            // read the pairs through BindingManager.
            controlTags.Add(txtAcceptableFatalities, StringTable.GetResourceString(93651));
            controlTags.Add(txtExpectedFatalities, StringTable.GetResourceString(5162));
            controlTags.Add(txtConsequenceTooBad, StringTable.GetResourceString(14444));
            controlTags.Add(categoryEdit, StringTable.GetResourceString(21996));
            controlTags.Add(cboSuccessLikelihood, StringTable.GetResourceString(21987));
            controlTags.Add(chkRequiresConsequenceTables, StringTable.GetResourceString(185718));
        }

        public void LoadEntities(List<Entity> selectedEntities, IBowTieList owningList)
        {
            overrideGroup = null;
            // Example: one entity with no parent shows the button only if the owner has a
            // BowTieGroup ancestor. Two entities, or one with a parent, always show it with
            // overrideGroup left null.
            if (selectedEntities.Count == 1 && selectedEntities[0].Parent == null)
            {
                if (owningList != null && owningList.Owner != null)
                    overrideGroup = owningList.Owner.GetNearestParent<BowTieGroup>();
                btnViewCriteria.Enabled = overrideGroup != null;
                btnViewCriteria.Visible = overrideGroup != null;
            }
            else
            {
                btnViewCriteria.Enabled = true;
                btnViewCriteria.Visible = true;
            }
        }

        private void btnViewCriteria_Click(object sender, EventArgs e)
        {
            // Without a current selection, no dialog is opened.
            if (EntityEditorHelper.CurrentSelectedEntities == null) return;

            // The using block disposes the dialog once the modal ShowDialog call returns.
            using (AcceptanceCriteriaDialog dlg = new AcceptanceCriteriaDialog())
            {
                dlg.OverrideGroup = overrideGroup;
                dlg.Entities = EntityEditorHelper.CurrentSelectedEntities;
                dlg.ShowDialog(this);
            }
        }
    }
}
