/*
 * A WinForms user control that edits where the selected entities sit, both on a plot plan and as
 * geographic coordinates. LoadEntities takes the first selected entity as parentOU, enables the
 * drop-down's add and reorder buttons, and shows a location only when exactly one entity is
 * selected. Edits in either location editor are written back to every selected entity that
 * implements the matching interface, then reported once through
 * EntityEditorHelper.EditValueChanged. EntityEditorHelper must be set before IsReadOnly,
 * LoadEntities or any handler runs, because each of them dereferences it.
 */
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Controls;
using Tordaza.BowTieXP.Data;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ActionEnumeration
{
    internal sealed class PlotPlanEditor2 : UserControl, IEntityEditor
    {
        //
        // Entity editor controls
        //
        private ToolTip EditControlToolTip;
        private DropDownEdit cbOption;
        private TxtEdit txtTag;
        private TxtEdit txtParameters;
        /// <summary>
        /// Despite its name, this panel holds lblPlotPlanLocation and the geographic editor
        /// vbLocation.
        /// </summary>
        private Panel panPlotPlanLocation;
        private Label lblPlotPlanLocation;
        private PlotPlanLocationEditor PropVisualBreakpoint_PlotPlanLocation;
        private DropDownEdit cbPlotPlan;
        /// <summary>
        /// Despite its name, this panel holds lblVB and the plot-plan location editor.
        /// </summary>
        private Panel panVBLocation;
        private Label lblVB;
        private GeoLocationEditor vbLocation;
        //
        // misc controls
        //
        private ControlCaptionMap controlTags = new ControlCaptionMap();

        /// <summary>
        /// First selected entity, cast to OrgUnit. It is null after Reset or an empty load, and
        /// while null a drop-down choice clears the plot-plan editor.
        /// </summary>
        private OrgUnit parentOU = null;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// constructor
        /// </summary>
        public PlotPlanEditor2()
        {
            // InitializeComponent must run first, since BuildControls subscribes to events on the
            // controls it creates.
            InitializeComponent();
            BuildControls();

            // Adjust controls when the DPI-setting is not 96 (= 100%)
            PerformScale(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            // Runs after base rescaling, with the real old and new DPI, while the constructor
            // passes the same DPI twice.
            PerformScale(deviceDpiOld, deviceDpiNew);
        }
        private void PerformScale(int DeviceDpiOld, int DeviceDpiNew)
        {
        }

        // control building
        private void BuildControls()
        {
            // register the controls with their tags
            RegisterControlTags();
            // set up control event handlers
            EditorRegistry.Register(this);

            // Drop-down changes feed the plot-plan location editor, and edits in either location
            // editor write through to the selected entities.
            cbPlotPlan.ValueChanged += new EventHandler(CbPlotPlan_ValueChanged);
            PropVisualBreakpoint_PlotPlanLocation.PlotPlanChanged += new EventHandler(PropVisualBreakpoint_PlotPlanLocation_EditValueChanged);
            vbLocation.CoordinatesChanged += new EventHandler(PropVisualBreakpoint_GeoLocation_EditValueChanged);
            cbPlotPlan.Button1Click += new EventHandler(EditControlButton1Click);
            cbPlotPlan.Button2Click += new EventHandler(EditControlButton2Click);
        }

        /// <summary>
        /// focus the tag field on load
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (Config.Inst.DoNotCodeFocusIfNotMandatory)
                txtTag.Select();
        }

        /// <summary>
        /// Freeze controls if ReadOnly
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                // Backed by editingFlag, where true means read-only.
                return editingFlag;
            }
            set
            {
                //
                // edit control support
                //
                if (value)
                {
                    editingFlag = true;
                    // Needs EntityEditorHelper to be set before this property is assigned.
                    ControlStateHelper.SetReadOnly(this, EntityEditorHelper);
                    cbPlotPlan.Button1Enabled = false;
                    cbPlotPlan.Button2Enabled = false;
                }
                else
                {
                    editingFlag = false;
                    ControlStateHelper.ClearReadOnly(this, EntityEditorHelper);
                    cbPlotPlan.Button1Enabled = true;
                    cbPlotPlan.Button2Enabled = true;
                }
                //
                //form specific controls
                //
                PropVisualBreakpoint_PlotPlanLocation.ReadOnly = editingFlag;
                vbLocation.ReadOnly = editingFlag;
            }
        }

        /// <summary>
        /// True while the control is read-only, not while it is being edited.
        /// </summary>
        private bool editingFlag = false;

        /// <summary>
        /// form specific code should have no child tabs
        /// </summary>
        public TabControl Tabs
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// editor helper
        /// </summary>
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
        private EditorHelper entityEditorHelper;

        public ControlCaptionMap BindingManager
        {
            get
            {
                return controlTags;
            }
        }

        /// <summary>
        /// Only these four controls get captions. The location editors are reached through events
        /// instead.
        /// </summary>
        private void RegisterControlTags()
        {
            controlTags.Add(txtParameters, StringTable.GetResourceString(93651));
            controlTags.Add(txtTag, StringTable.GetResourceString(14444));
            controlTags.Add(cbPlotPlan, StringTable.GetResourceString(325469));
            controlTags.Add(cbOption, StringTable.GetResourceString(21987));
        }

        /// <summary>
        /// Set field values on entity selection 
        /// </summary>
        /// <param name="multipleSelectedEntities"></param>
        public void LoadEntities(List<Entity> multipleSelectedEntities, IBowTieList otherEntities)
        {
            // If the first entity is not an OrgUnit, the cast throws InvalidCastException.
            parentOU = null;
            if (multipleSelectedEntities != null)
            {
                if (multipleSelectedEntities.Count > 0)
                    parentOU = (OrgUnit)multipleSelectedEntities[0];
            }

            if (parentOU != null)
                SetPlotPlanButtonToolTips(parentOU.OwningBowTieCaseFile);

            bool isEnabled = false;
            // The buttons enable only when the control is editable, at least one entity is
            // selected and the case file's plot plans are not read-only.
            if (!IsReadOnly &&
                multipleSelectedEntities?.Count > 0)
                isEnabled = !EntityEditorHelper.CaseFile.PlotPlans.IsReadOnly;
            cbPlotPlan.Button1Enabled = isEnabled;
            cbPlotPlan.Button2Enabled = isEnabled;

            OrgUnit toLocate = parentOU;

            // With one entity selected, the editors show its location. With three, toLocate
            // becomes null, so both editors are cleared rather than showing only the first entity.
            if(parentOU != null)
            {
                if(multipleSelectedEntities.Count > 1)
                {
                    toLocate = null;
                }
            }

            PropVisualBreakpoint_PlotPlanLocation.SetLocation(toLocate, toLocate?.PlotPlan);

            vbLocation.SetLocation(toLocate);

            if (multipleSelectedEntities?.Count > 0)
            {

                // Joins two property descriptions of the first entity with a separator string, for
                // example "A" + " / " + "B".
                lblPlotPlanLocation.Text = multipleSelectedEntities[0].GetPropertyDescription(StringTable.GetResourceString(325486)) +
                    StringTable.GetResourceString(157720) +
                    multipleSelectedEntities[0].GetPropertyDescription(StringTable.GetResourceString(325503));
            }

        }
        /// <summary>
        /// Tooltip text comes through the case file's ToTerm, so it uses that file's terminology.
        /// </summary>
        private void SetPlotPlanButtonToolTips(BowTieCaseFile bowTieCaseFile)
        {
            string addNewTooltip = bowTieCaseFile.ToTerm(UiText.OrgUnitEditor_AddNewCaseFilePlotPlanS);
            string reorderTooltip = bowTieCaseFile.ToTerm(UiText.OrgUnitEditor_ChangeCaseFileOrderOfPlotPlanM);

            cbPlotPlan.Button1ToolTip = addNewTooltip;
            cbPlotPlan.Button2ToolTip = reorderTooltip;
        }

        /// <summary>
        /// Clear field values on entity selection 
        /// </summary>
        public void Reset()
        {
            // Clears only the stored entity and both location editors. Button states, tooltips and
            // the label keep their last values.
            parentOU = null;
            PropVisualBreakpoint_PlotPlanLocation.SetLocation(null, null);
            vbLocation.SetLocation(null);
        }


        private void CbPlotPlan_ValueChanged(object sender, EventArgs e)
        {
            PlotPlan plotPlan = null;

            // Without a loaded OrgUnit, null is passed, which clears the editor's selected plot
            // plan.
            if (parentOU != null)
                plotPlan = cbPlotPlan.Value as PlotPlan;

            PropVisualBreakpoint_PlotPlanLocation.SelectedPlotPlan = plotPlan;
        }


        // Set Visual Breakpoint Location (part of PlotPlan)
        private void PropVisualBreakpoint_PlotPlanLocation_EditValueChanged(object sender, EventArgs e)
        {
            // Copies scale, X and Y to each selected entity that implements IHasPlotPlanLocation
            // and skips all others. BeginEdit is called only for entities not already in edit.
            foreach (Entity ce in EntityEditorHelper.CurrentSelectedEntities)
            {
                IHasPlotPlanLocation ppl = ce as IHasPlotPlanLocation;
                if (ppl != null)
                {
                    if (ce.InEdit == false)
                        ce.BeginEdit();
                    ppl.PPL_S = PropVisualBreakpoint_PlotPlanLocation.Scale;
                    ppl.PPL_X = PropVisualBreakpoint_PlotPlanLocation.X;
                    ppl.PPL_Y = PropVisualBreakpoint_PlotPlanLocation.Y;
                }
            }
            // Called once after the loop, even if no selected entity matched.
            EntityEditorHelper.EditValueChanged();
        }


        // Set Visual Breakpoint Location (part of geo coordinates)
        private void PropVisualBreakpoint_GeoLocation_EditValueChanged(object sender, EventArgs e)
        {
            // Same pattern as the plot-plan handler, but copies latitude and longitude to
            // IHasGeoLocation entities.
            foreach (Entity ce in EntityEditorHelper.CurrentSelectedEntities)
            {
                IHasGeoLocation gh = ce as IHasGeoLocation;
                if (gh != null)
                {
                    if (ce.InEdit == false)
                        ce.BeginEdit();
                    gh.Latitude=vbLocation.Latitude;
                    gh.Longitude=vbLocation.Longitude;
                }
            }
            EntityEditorHelper.EditValueChanged();
        }

        /// <summary>
        /// Add button. It builds a PlotPlan through its case-file constructor and opens the entity
        /// editor. The PendingAction callback adds the plan to the case file's list.
        /// </summary>
        private void EditControlButton1Click(object sender, EventArgs e)
        {
            BowTieCaseFile bowTieCaseFile = EntityEditorHelper.CaseFile;
            IBowTieList plotPlanList = bowTieCaseFile.PlotPlans.PlotPlans;

            PlotPlan newEntity = (PlotPlan)Activator.CreateInstance(
                typeof(PlotPlan),
                new object[] { bowTieCaseFile });

            EntityEditorForm.PendingAction editForm =
                new EntityEditorForm.PendingAction(new EntityEditorForm.ItemActionHandler(AddNewFailureEvent), newEntity, plotPlanList,
               -1, false);

            DialogResult cr =
                EntityEditorForm.ShowEditorWithCallback(ParentForm, newEntity, plotPlanList, editForm, false);

            // Only when the callback actually added the item is the drop-down refilled, the new
            // plan selected and the drop-down marked as touched.
            if (editForm.IsItemAdded)
            {
                cbPlotPlan.Fill(bowTieCaseFile.GetAllEntitiesForBinding(typeof(PlotPlan)), false);

                cbPlotPlan.Value = newEntity;
                cbPlotPlan.Touched = true;
            }
        }
        /// <summary>
        /// Callback for PendingAction. It appends the entity to the list and always reports
        /// success, ignoring the index and override arguments.
        /// </summary>
        private bool AddNewFailureEvent(Entity formEntity, IBowTieList myList, int ignoreParam, bool ignoreOverrideParam)
        {
            myList.Add(formEntity);
            return true;
        }
        /// <summary>
        /// Reorder button. An empty plot-plan list opens no dialog.
        /// </summary>
        private void EditControlButton2Click(object sender, EventArgs e)
        {
            BowTieCaseFile bowTieCaseFile = EntityEditorHelper.CaseFile;
            IBowTieList plotPlanList = bowTieCaseFile.PlotPlans.PlotPlans;
            if (plotPlanList.Count > 0)
            {
                using (ReorderDialog form = new ReorderDialog(plotPlanList))
                {
                    DialogResult cr = form.ShowDialog(this);
                    if (cr == DialogResult.OK)
                    {
                        // The new order is applied only on OK, and then the drop-down is refilled
                        // with its second argument true, unlike the add path.
                        Entity.Reorder(plotPlanList, form.NewEntitySequence);

                        cbPlotPlan.Fill(bowTieCaseFile.GetAllEntitiesForBinding(typeof(PlotPlan)), true);
                    }
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer-owned components, such as the tooltip, only on explicit disposal,
            // not during finalization.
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.EditControlToolTip = new ToolTip(this.components);
            this.cbOption = new DropDownEdit();
            this.txtTag = new TxtEdit();
            this.txtParameters = new TxtEdit();
            this.panPlotPlanLocation = new Panel();
            this.lblPlotPlanLocation = new Label();
            this.cbPlotPlan = new DropDownEdit();
            this.panVBLocation = new Panel();
            this.lblVB = new Label();
            this.PropVisualBreakpoint_PlotPlanLocation = new PlotPlanLocationEditor();
            this.vbLocation = new GeoLocationEditor();
            this.panPlotPlanLocation.SuspendLayout();
            this.panVBLocation.SuspendLayout();
            this.SuspendLayout();
            //
            // cbOption
            //
            this.cbOption.Button1Enabled = true;
            this.cbOption.Button1ImageTag = "";
            this.cbOption.Button1ToolTip = "";
            this.cbOption.Button1Visible = false;
            this.cbOption.Button2Enabled = true;
            this.cbOption.Button2ImageTag = "";
            this.cbOption.Button2ToolTip = "";
            this.cbOption.Button2Visible = false;
            this.cbOption.Caption = StringTable.GetResourceString(21987);
            this.cbOption.CaptionAlign = ContentAlignment.MiddleLeft;
            this.cbOption.CaptionClickEnabled = false;
            this.cbOption.CaptionColor = SystemColors.ControlText;
            this.cbOption.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.cbOption.CaptionVisible = true;
            this.cbOption.CaptionWidth = 175;
            this.cbOption.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            this.cbOption.DisplayOnly = false;
            this.cbOption.Dock = DockStyle.Top;
            this.cbOption.DrawItemHandler = null;
            this.cbOption.DropDownWidth = 288;
            this.cbOption.Location = new Point(3, 51);
            this.cbOption.MinimumSize = new Size(0, 25);
            this.cbOption.Name = StringTable.GetResourceString(325522);
            this.cbOption.Padding = new Padding(2);
            this.cbOption.ReadOnly = false;
            this.cbOption.Size = new Size(492, 25);
            this.cbOption.TabIndex = 2;
            this.cbOption.Touched = false;
            this.cbOption.Value = null;
            //
            // txtTag
            //
            this.txtTag.Caption = StringTable.GetResourceString(5162);
            this.txtTag.CaptionAlign = ContentAlignment.MiddleLeft;
            this.txtTag.CaptionClickEnabled = false;
            this.txtTag.CaptionColor = SystemColors.ControlText;
            this.txtTag.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtTag.CaptionVisible = true;
            this.txtTag.CaptionWidth = 175;
            this.txtTag.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            this.txtTag.DisplayOnly = false;
            this.txtTag.Dock = DockStyle.Top;
            this.txtTag.Location = new Point(3, 27);
            this.txtTag.MultiLine = false;
            this.txtTag.Name = StringTable.GetResourceString(320060);
            this.txtTag.Padding = new Padding(2);
            this.txtTag.ReadOnly = false;
            this.txtTag.Size = new Size(492, 24);
            this.txtTag.TabIndex = 1;
            this.txtTag.Touched = false;
            this.txtTag.Value = null;
            //
            // txtParameters
            //
            this.txtParameters.Caption = StringTable.GetResourceString(93651);
            this.txtParameters.CaptionAlign = ContentAlignment.MiddleLeft;
            this.txtParameters.CaptionClickEnabled = false;
            this.txtParameters.CaptionColor = SystemColors.ControlText;
            this.txtParameters.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtParameters.CaptionVisible = true;
            this.txtParameters.CaptionWidth = 175;
            this.txtParameters.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            this.txtParameters.DisplayOnly = false;
            this.txtParameters.Dock = DockStyle.Top;
            this.txtParameters.Location = new Point(3, 3);
            this.txtParameters.MultiLine = false;
            this.txtParameters.Name = StringTable.GetResourceString(320043);
            this.txtParameters.Padding = new Padding(2);
            this.txtParameters.ReadOnly = false;
            this.txtParameters.Size = new Size(492, 24);
            this.txtParameters.TabIndex = 0;
            this.txtParameters.Touched = false;
            this.txtParameters.Value = null;
            //
            // panPlotPlanLocation
            //
            this.panPlotPlanLocation.Controls.Add(this.lblPlotPlanLocation);
            this.panPlotPlanLocation.Controls.Add(this.vbLocation);
            this.panPlotPlanLocation.Dock = DockStyle.Top;
            this.panPlotPlanLocation.Location = new Point(3, 76);
            this.panPlotPlanLocation.Name = StringTable.GetResourceString(325537);
            this.panPlotPlanLocation.Size = new Size(492, 29);
            this.panPlotPlanLocation.TabIndex = 42;
            //
            // lblPlotPlanLocation
            //
            this.lblPlotPlanLocation.Location = new Point(2, 0);
            this.lblPlotPlanLocation.Name = StringTable.GetResourceString(325558);
            this.lblPlotPlanLocation.Size = new Size(172, 24);
            this.lblPlotPlanLocation.TabIndex = 0;
            this.lblPlotPlanLocation.Text = StringTable.GetResourceString(325571);
            this.lblPlotPlanLocation.TextAlign = ContentAlignment.MiddleLeft;
            //
            // cbPlotPlan
            //
            this.cbPlotPlan.Button1Enabled = true;
            this.cbPlotPlan.Button1ImageTag = StringTable.GetResourceString(325588);
            this.cbPlotPlan.Button1ToolTip = "";
            this.cbPlotPlan.Button1Visible = true;
            this.cbPlotPlan.Button2Enabled = true;
            this.cbPlotPlan.Button2ImageTag = StringTable.GetResourceString(44000);
            this.cbPlotPlan.Button2ToolTip = "";
            this.cbPlotPlan.Button2Visible = true;
            this.cbPlotPlan.Caption = StringTable.GetResourceString(325613);
            this.cbPlotPlan.CaptionAlign = ContentAlignment.MiddleLeft;
            this.cbPlotPlan.CaptionClickEnabled = false;
            this.cbPlotPlan.CaptionColor = SystemColors.ControlText;
            this.cbPlotPlan.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.cbPlotPlan.CaptionVisible = true;
            this.cbPlotPlan.CaptionWidth = 175;
            this.cbPlotPlan.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            this.cbPlotPlan.DisplayOnly = false;
            this.cbPlotPlan.Dock = DockStyle.Top;
            this.cbPlotPlan.DrawItemHandler = null;
            this.cbPlotPlan.DropDownWidth = 386;
            this.cbPlotPlan.Location = new Point(3, 105);
            this.cbPlotPlan.MinimumSize = new Size(0, 25);
            this.cbPlotPlan.Name = StringTable.GetResourceString(325632);
            this.cbPlotPlan.Padding = new Padding(2);
            this.cbPlotPlan.ReadOnly = false;
            this.cbPlotPlan.Size = new Size(492, 25);
            this.cbPlotPlan.TabIndex = 3;
            this.cbPlotPlan.Touched = false;
            this.cbPlotPlan.Value = null;
            //
            // panVBLocation
            //
            this.panVBLocation.Controls.Add(this.lblVB);
            this.panVBLocation.Controls.Add(this.PropVisualBreakpoint_PlotPlanLocation);
            this.panVBLocation.Dock = DockStyle.Top;
            this.panVBLocation.Location = new Point(3, 130);
            this.panVBLocation.Name = StringTable.GetResourceString(4068);
            this.panVBLocation.Size = new Size(492, 29);
            this.panVBLocation.TabIndex = 4;
            //
            // lblVB
            //
            this.lblVB.Location = new Point(3, 0);
            this.lblVB.Name = StringTable.GetResourceString(1437);
            this.lblVB.Size = new Size(172, 24);
            this.lblVB.TabIndex = 0;
            this.lblVB.Text = StringTable.GetResourceString(325655);
            this.lblVB.TextAlign = ContentAlignment.MiddleLeft;
            //
            // PropVisualBreakpoint_PlotPlanLocation
            //
            this.PropVisualBreakpoint_PlotPlanLocation.Location = new Point(179, 3);
            this.PropVisualBreakpoint_PlotPlanLocation.ButtonEnabled = false;
            this.PropVisualBreakpoint_PlotPlanLocation.Name = StringTable.GetResourceString(325692);
            this.PropVisualBreakpoint_PlotPlanLocation.SelectedPlotPlan = null;
            this.PropVisualBreakpoint_PlotPlanLocation.ReadOnly = false;
            this.PropVisualBreakpoint_PlotPlanLocation.Size = new Size(261, 24);
            this.PropVisualBreakpoint_PlotPlanLocation.TabIndex = 1;
            //
            // vbLocation
            //
            this.vbLocation.Location = new Point(179, 3);
            this.vbLocation.ButtonEnabled = false;
            this.vbLocation.Name = StringTable.GetResourceString(325749);
            this.vbLocation.ReadOnly = false;
            this.vbLocation.Size = new Size(250, 24);
            this.vbLocation.TabIndex = 1;
            //
            // PlotPlanEditor2
            //
            this.AutoScroll = true;
            this.AutoScrollMinSize = new Size(478, 163);
            this.Controls.Add(this.panVBLocation);
            this.Controls.Add(this.cbPlotPlan);
            this.Controls.Add(this.panPlotPlanLocation);
            this.Controls.Add(this.cbOption);
            this.Controls.Add(this.txtTag);
            this.Controls.Add(this.txtParameters);
            this.Name = StringTable.GetResourceString(325796);
            this.Padding = new Padding(3);
            this.Size = new Size(498, 166);
            this.panPlotPlanLocation.ResumeLayout(false);
            this.panVBLocation.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
