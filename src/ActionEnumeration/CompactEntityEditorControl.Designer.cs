using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.XPath;
using Northwoods.Go;
using Tordaza.BowTieXP.Properties;
using Tordaza.BowTieXP.Controls;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    internal sealed class CompactEntityEditorControl : System.Windows.Forms.UserControl, IEntityEditor
    {
        private EditorHelper entityEditorHelper;
        private System.Windows.Forms.Panel panelTop;
        private LinkLabelControl btnViewUrl;
        private TxtEdit txtAssumption;
        private TxtEdit txtInitiatingEvents;
        private TxtEdit txtPreventionBarriers;

        //The controlTags variable maps each captioned field of this view control to its caption.
        private ControlCaptionMap controlTags = new ControlCaptionMap();

        private System.ComponentModel.IContainer components = null;

        public CompactEntityEditorControl()
        {
            SetupUI();

            controlTags.Add(txtPreventionBarriers, IncidentExchange.ID_Context);
            controlTags.Add(txtInitiatingEvents, IncidentExchange.ID_Title);
            controlTags.Add(txtAssumption, IncidentExchange.ID_AssumptionNotation);

            EditorRegistry.Register(this);
        }

        //Note that the below properties and methods of this code file have been optimized for compact
        //presentation.  They are being kept here in the Designer file so that they don't
        //interfere with their placement of controls below.
        #region Public Properties of this View (start)
        /// <summary>
        /// Sets and retrieves the EntityEditorHelper for this View.
        /// This helper class is used by other routines to
        /// communicate to the container application in a uniform way.
        /// </summary>
        public EditorHelper EntityEditorHelper
        {
            get { return entityEditorHelper; }
            set { entityEditorHelper = value; }
        }

        public ControlCaptionMap BindingManager
        {
            get { return controlTags; }
        }

        public TabControl Tabs { get { return null; } }

        /// <summary>
        /// Sets and retrieves the editing state of this view.
        /// </summary>
        private bool editingFlag = false;
        public bool IsReadOnly
        {
            get { return editingFlag; }
            set
            {
                if (value == true)
                {
                    editingFlag = true;
                    ControlStateHelper.SetReadOnly(this, EntityEditorHelper);
                }
                else
                {
                    editingFlag = false;
                    ControlStateHelper.ClearReadOnly(this, EntityEditorHelper);
                }
            }
        }

        #endregion  Public Properties of this View (end)

        #region Standard Editing Behavior (Start)

        public void Reset()
        {
        }
        #endregion  Standard Editing Behavior (end)

        #region Editor Update Events (Start)
        /// <summary>
        /// Passes notification of a change in the selected entities to this view.
        /// This implementation invokes the UpdateUrlButtonVisibility
        /// method to update the displayed data.
        /// </summary>
        /// <param name="selectedEntities"></param>
        /// <param name="bowtie"></param>
        public void LoadEntities(List<Entity> selectedEntities, IBowTieList bowtie)
        {
            UpdateUrlButtonVisibility(selectedEntities);
        }

        /// <summary>
        /// This method updates the visibility of the url button.
        /// Only when a single entity that has a view url is selected
        /// is that button visible.
        /// </summary>
        /// <param name="selectedEntities">The list of entities that 
        /// are currently selected
        /// </param>
        private void UpdateUrlButtonVisibility(List<Entity> selectedEntities)
        {
            bool btnVisible = false;
            string url = "";
            if ((selectedEntities != null) && (selectedEntities.Count == 1))
            {
                Entity selectedEntity = selectedEntities[0];
                url = CurrentSession.EntityUrls.GetControlViewUrl(selectedEntity);
                btnVisible = !String.IsNullOrEmpty(url);
            }
            btnViewUrl.ViewUrl = url;
            btnViewUrl.Enabled = btnVisible;
            btnViewUrl.Visible = btnVisible;
        }
        #endregion Editor Update Events (end)

        private void SetupUI()
        {
            this.btnViewUrl = new LinkLabelControl();
            this.txtAssumption = new TxtEdit();
            this.panelTop = new System.Windows.Forms.Panel();
            this.txtInitiatingEvents = new TxtEdit();
            this.txtPreventionBarriers = new TxtEdit();
            this.panelTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnViewUrl
            // 
            this.btnViewUrl.Location = new System.Drawing.Point(3, 3);
            this.btnViewUrl.Name = "btnViewUrl";
            this.btnViewUrl.Size = new System.Drawing.Size(160, 23);
            this.btnViewUrl.TabIndex = 0;
            this.btnViewUrl.ViewUrl = "";
            // 
            // txtAssumption
            // 
            this.txtAssumption.Caption = IncidentExchange.ID_AssumptionNotation;
            this.txtAssumption.CaptionAlign = ContentAlignment.MiddleLeft;
            this.txtAssumption.CaptionClickEnabled = false;
            this.txtAssumption.CaptionColor = SystemColors.ControlText;
            this.txtAssumption.CaptionFont = new System.Drawing.Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtAssumption.CaptionVisible = true;
            this.txtAssumption.CaptionWidth = 175;
            this.txtAssumption.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            this.txtAssumption.DisplayOnly = false;
            this.txtAssumption.Dock = DockStyle.Fill;
            this.txtAssumption.Location = new System.Drawing.Point(3, 51);
            this.txtAssumption.MultiLine = true;
            this.txtAssumption.Name = "txtConsq_Description";
            this.txtAssumption.Padding = new Padding(2);
            this.txtAssumption.ReadOnly = false;
            this.txtAssumption.Size = new System.Drawing.Size(402, 185);
            this.txtAssumption.TabIndex = 2;
            this.txtAssumption.Touched = false;
            this.txtAssumption.Value = null;
            // 
            // txtInitiatingEvents
            // 
            this.txtInitiatingEvents.Caption = IncidentExchange.ID_Title;
            this.txtInitiatingEvents.CaptionAlign = ContentAlignment.MiddleLeft;
            this.txtInitiatingEvents.CaptionClickEnabled = false;
            this.txtInitiatingEvents.CaptionColor = SystemColors.ControlText;
            this.txtInitiatingEvents.CaptionFont = new System.Drawing.Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtInitiatingEvents.CaptionVisible = true;
            this.txtInitiatingEvents.CaptionWidth = 175;
            this.txtInitiatingEvents.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            this.txtInitiatingEvents.DisplayOnly = false;
            this.txtInitiatingEvents.Dock = DockStyle.Top;
            this.txtInitiatingEvents.Location = new System.Drawing.Point(3, 27);
            this.txtInitiatingEvents.MultiLine = false;
            this.txtInitiatingEvents.Name = "TxtEdit1";
            this.txtInitiatingEvents.Padding = new Padding(2);
            this.txtInitiatingEvents.ReadOnly = false;
            this.txtInitiatingEvents.Size = new System.Drawing.Size(402, 24);
            this.txtInitiatingEvents.TabIndex = 1;
            this.txtInitiatingEvents.Touched = false;
            this.txtInitiatingEvents.Value = null;
            // 
            // txtPreventionBarriers
            // 
            this.txtPreventionBarriers.Caption = IncidentExchange.ID_Context;
            this.txtPreventionBarriers.CaptionAlign = ContentAlignment.MiddleLeft;
            this.txtPreventionBarriers.CaptionClickEnabled = false;
            this.txtPreventionBarriers.CaptionColor = SystemColors.ControlText;
            this.txtPreventionBarriers.CaptionFont = new System.Drawing.Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtPreventionBarriers.CaptionVisible = true;
            this.txtPreventionBarriers.CaptionWidth = 175;
            this.txtPreventionBarriers.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            this.txtPreventionBarriers.DisplayOnly = false;
            this.txtPreventionBarriers.Dock = DockStyle.Top;
            this.txtPreventionBarriers.Location = new System.Drawing.Point(3, 3);
            this.txtPreventionBarriers.MultiLine = false;
            this.txtPreventionBarriers.Name = "TxtEdit2";
            this.txtPreventionBarriers.Padding = new Padding(2);
            this.txtPreventionBarriers.ReadOnly = false;
            this.txtPreventionBarriers.Size = new System.Drawing.Size(402, 24);
            this.txtPreventionBarriers.TabIndex = 0;
            this.txtPreventionBarriers.Touched = false;
            this.txtPreventionBarriers.Value = null;
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.btnViewUrl);
            this.panelTop.Dock = DockStyle.Bottom;
            this.panelTop.Location = new System.Drawing.Point(3, 236);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(402, 29);
            this.panelTop.TabIndex = 3;
            // 
            // CompactEntityEditorControl
            // 
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(395, 235);
            this.AutoSize = true;
            this.Controls.Add(this.txtAssumption);
            this.Controls.Add(this.txtInitiatingEvents);
            this.Controls.Add(this.txtPreventionBarriers);
            this.Controls.Add(this.panelTop);
            this.Name = "ViewControl";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(408, 268);
            this.panelTop.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        //Dispose is last so that it doesn't interfere with the ordering of declarations
        //for the controls above.
        #region Dispose (Start)
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Dispose (End)
    }
}
