/*
 * A Windows Forms panel with three captioned text fields (name, probability and mitigating
 * factors) that takes part in the editor framework through IEntityEditor. The constructor builds
 * the fields first, then maps each one to a caption key and registers the panel with
 * EditorRegistry. Read-only state is kept as a flag, and ControlStateHelper applies it. Loading
 * entities and resetting do nothing here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Controls;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
	internal sealed class EntityEditorControl4 : System.Windows.Forms.UserControl, IEntityEditor
	{
		private EditorHelper entityEditorHelper;
		private TxtEdit teName;
		private TxtEdit teProbabilityIfOccurred;
		private TxtEdit teMitigatingFactors;
		private bool editingFlag = false;
		private ControlCaptionMap controlTags = new ControlCaptionMap();
		private System.ComponentModel.IContainer components = null;

		public EntityEditorControl4()
		{
			InitializeComponent();
			// Init must follow InitializeComponent because RegisterCaptions adds the text fields
			// to the caption map, and those fields are null until InitializeComponent creates
			// them.
			Init();
		}

		private void Init()
		{
			RegisterCaptions();
			EditorRegistry.Register(this);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Focus moves to the probability field on load only when this configuration flag is
			// set.
			if(Config.Inst.DoNotCodeFocusIfNotMandatory)
				teProbabilityIfOccurred.Select();
		}

		#region IEntityEditor Members

		public bool IsReadOnly
		{
			get{return editingFlag;}
			set
			{
				// The flag and the helper call change together, and both read the
				// EntityEditorHelper property, which is null unless a caller has already assigned
				// it.
				if(value)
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

		public void Reset()
		{

		}

		public TabControl Tabs
		{
			// This editor has no tab control, so callers always get null.
			get{return null;}
		}

		public EditorHelper EntityEditorHelper
		{
			get{return entityEditorHelper;}
			set{entityEditorHelper = value;}
		}

		public ControlCaptionMap BindingManager
		{
			get{ return controlTags;}
		}

		private void RegisterCaptions()
		{
			controlTags.Add(teName, "NAME");
			controlTags.Add(teProbabilityIfOccurred, "PROBABILITY");
			controlTags.Add(teMitigatingFactors, "MITIGATING FACTORS");
		}

		public void LoadEntities(List<Entity> entities, IBowTieList parent)
		{

		}

		#endregion
		
	    /// <summary>
	    /// Clean up any resources being used.
	    /// </summary>
	    protected override void Dispose( bool disposing )
	    {
	        // Owned components are released only on an explicit Dispose, not during finalization.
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
			this.teName = new Tordaza.BowTieXP.Controls.TxtEdit();
			this.teProbabilityIfOccurred = new Tordaza.BowTieXP.Controls.TxtEdit();
			this.teMitigatingFactors = new Tordaza.BowTieXP.Controls.TxtEdit();
			this.SuspendLayout();
			// 
			// teName
			// 
			this.teName.Caption = "NAME";
			this.teName.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.teName.CaptionClickEnabled = false;
			this.teName.CaptionColor = System.Drawing.SystemColors.ControlText;
			this.teName.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.teName.CaptionVisible = true;
			this.teName.CaptionWidth = 150;
			this.teName.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
			this.teName.DisplayOnly = false;
			this.teName.Dock = System.Windows.Forms.DockStyle.Top;
			this.teName.Location = new System.Drawing.Point(3, 3);
			this.teName.MultiLine = false;
			this.teName.Name = "teName";
			this.teName.Padding = new System.Windows.Forms.Padding(2);
			this.teName.ReadOnly = false;
			this.teName.Size = new System.Drawing.Size(401, 24);
			this.teName.TabIndex = 0;
			this.teName.Touched = false;
			this.teName.Value = null;
			// 
			// teProbabilityIfOccurred
			// 
			this.teProbabilityIfOccurred.Caption = "PROBABILITY";
			this.teProbabilityIfOccurred.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.teProbabilityIfOccurred.CaptionClickEnabled = false;
			this.teProbabilityIfOccurred.CaptionColor = System.Drawing.SystemColors.ControlText;
			this.teProbabilityIfOccurred.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.teProbabilityIfOccurred.CaptionVisible = true;
			this.teProbabilityIfOccurred.CaptionWidth = 150;
			this.teProbabilityIfOccurred.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
			this.teProbabilityIfOccurred.DisplayOnly = false;
			this.teProbabilityIfOccurred.Dock = System.Windows.Forms.DockStyle.Top;
			this.teProbabilityIfOccurred.Location = new System.Drawing.Point(3, 27);
			this.teProbabilityIfOccurred.MultiLine = false;
			this.teProbabilityIfOccurred.Name = "teProbabilityIfOccurred";
			this.teProbabilityIfOccurred.Padding = new System.Windows.Forms.Padding(2);
			this.teProbabilityIfOccurred.ReadOnly = false;
			this.teProbabilityIfOccurred.Size = new System.Drawing.Size(401, 24);
			this.teProbabilityIfOccurred.TabIndex = 1;
			this.teProbabilityIfOccurred.Touched = false;
			this.teProbabilityIfOccurred.Value = null;
			// 
			// teMitigatingFactors
			// 
			this.teMitigatingFactors.Caption = "MITIGATING FACTORS";
			this.teMitigatingFactors.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.teMitigatingFactors.CaptionClickEnabled = false;
			this.teMitigatingFactors.CaptionColor = System.Drawing.SystemColors.ControlText;
			this.teMitigatingFactors.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.teMitigatingFactors.CaptionVisible = true;
			this.teMitigatingFactors.CaptionWidth = 150;
			this.teMitigatingFactors.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
			this.teMitigatingFactors.DisplayOnly = false;
			this.teMitigatingFactors.Dock = System.Windows.Forms.DockStyle.Fill;
			this.teMitigatingFactors.Location = new System.Drawing.Point(3, 51);
			this.teMitigatingFactors.MultiLine = true;
			this.teMitigatingFactors.Name = "teMitigatingFactors";
			this.teMitigatingFactors.Padding = new System.Windows.Forms.Padding(2);
			this.teMitigatingFactors.ReadOnly = false;
			this.teMitigatingFactors.Size = new System.Drawing.Size(401, 78);
			this.teMitigatingFactors.TabIndex = 2;
			this.teMitigatingFactors.Touched = false;
			this.teMitigatingFactors.Value = null;
			// 
			// ConsequenceCategoryDetailPanel
			// 
			this.AutoScroll = true;
			this.AutoScrollMinSize = new System.Drawing.Size(390, 115);
			this.Controls.Add(this.teMitigatingFactors);
			this.Controls.Add(this.teProbabilityIfOccurred);
			this.Controls.Add(this.teName);
			this.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Name = "ConsequenceCategoryDetailPanel";
			this.Padding = new System.Windows.Forms.Padding(3);
			this.Size = new System.Drawing.Size(407, 132);
			this.ResumeLayout(false);
		}

		#endregion

	}
}
