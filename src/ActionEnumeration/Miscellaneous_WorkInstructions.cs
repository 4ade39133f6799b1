/*
 * Three modal WinForms dialogs: one edits a user data key's display name and default value, and
 * two edit a work instruction list column or a work instruction, each pairing a text field with a
 * WorkInstructionInputEditor. A caller builds a dialog, loads the current values, shows it, and
 * after OK reads the edits back through properties or a Get method. Control layout and captions
 * come from the form resources through ApplyResources, keyed by StringTable lookups.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Tordaza;
using Tordaza.Windows.Forms;

using BowTieServer.Web.Shared;
using BowTieServer.Web.Shared.Audits;

using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;

#endregion

namespace ActionEnumeration
{
public sealed class UserDataEditorDialog : Form
{
	private Button cancelbutton;

	private Button okbutton;

	private TextBox textBox1;

	private Label label2;

	private Label label3;

	private TextBox textBox2;

	private Label label1;

	/// <summary>
	/// Baseline for the change check; together with DisplayNameBefore it decides whether OK is
	/// enabled.
	/// </summary>
	private string DefaultValueBefore = "";

	private string DisplayNameBefore = "";

	private IContainer components = null;

	public UserDataEditorDialog()
	{
		DpiTools.PatchDpi( this );
	}

	public UserDataEditorDialog( BowTieCaseFile f, Type t, BowTieCaseFile.UserDataDefinition def )
	{
		DpiTools.PatchDpi( this );

		InitializeComponent();

		string msg = UiText.Edituserdatakeydefaults_OptionallySpecifyAdditionalSettingsFor;
		// The format arguments are the key name and the plural description of type t.
		string ss  = string.Format( msg, def.KeyName, f.GetPluralTypeDescription( t ) );
		label1.Text = ss;
		// The baselines and field texts are set before the TextChanged handlers are attached, so
		// filling the fields here does not run the change check.
		DefaultValueBefore = def.DefaultValue;
		DefaultValue       = DefaultValueBefore;
		DisplayNameBefore  = def.DisplayName;
		DisplayName        = DisplayNameBefore;

		textBox1.TextChanged += TextBoxOrComboBox_ValueChanged;
		textBox2.TextChanged += TextBoxOrComboBox_ValueChanged;
	}

	public string DefaultValue
	{
		get { return textBox2.Text; }
		set { textBox2.Text = value; }
	}

	public string DisplayName
	{
		get { return textBox1.Text; }
		set { textBox1.Text = value; }
	}

	private void cancelbutton_Click( object sender, EventArgs e )
	{
		DialogResult = DialogResult.Cancel;
	}
	private void TextBoxOrComboBox_ValueChanged( object sender, EventArgs e )
	{
		// For example, if the name loaded as "A", typing "AB" enables OK, and deleting back to "A"
		// disables it again, provided the default value also matches its baseline.
		okbutton.Enabled = DefaultValueBefore != DefaultValue || DisplayNameBefore != DisplayName;
	}

	private void okbutton_Click( object sender, EventArgs e )
	{
		// Setting DialogResult on a modal form closes it and returns OK to the ShowDialog caller.
		DialogResult = DialogResult.OK;
	}

	protected override void Dispose( bool disposing )
	{
		if( disposing && components != null )
		{
			components.Dispose();
		}
		base.Dispose( disposing );
	}

	private void InitializeComponent()
	{
		ComponentResourceManager resources = new ComponentResourceManager( typeof( UserDataEditorDialog ) );
		cancelbutton = new Button();
		okbutton     = new Button();
		textBox1     = new TextBox();
		label2       = new Label();
		label3       = new Label();
		textBox2     = new TextBox();
		label1       = new Label();
		SuspendLayout();

		cancelbutton.DialogResult = DialogResult.Cancel;
		resources.ApplyResources( cancelbutton, StringTable.GetResourceString( 3913 ) );
		cancelbutton.Name = StringTable.GetResourceString( 3913 );
		cancelbutton.UseVisualStyleBackColor = true;

		resources.ApplyResources( okbutton, StringTable.GetResourceString( 148468 ) );
		okbutton.Name = StringTable.GetResourceString( 148468 );
		okbutton.UseVisualStyleBackColor = true;
		okbutton.Click += okbutton_Click;

		resources.ApplyResources( textBox1, StringTable.GetResourceString( 318615 ) );
		textBox1.Name = StringTable.GetResourceString( 318615 );

		resources.ApplyResources( label2, StringTable.GetResourceString( 318644 ) );
		label2.Name = StringTable.GetResourceString( 318644 );

		resources.ApplyResources( label3, StringTable.GetResourceString( 318673 ) );
		label3.Name = StringTable.GetResourceString( 318673 );

		resources.ApplyResources( textBox2, StringTable.GetResourceString( 318704 ) );
		textBox2.Name = StringTable.GetResourceString( 318704 );

		resources.ApplyResources( label1, StringTable.GetResourceString( 85812 ) );
		label1.Name = StringTable.GetResourceString( 85812 );

		AcceptButton = okbutton;
		resources.ApplyResources( this, StringTable.GetResourceString( 1508 ) );
		AutoScaleMode = AutoScaleMode.Dpi;
		CancelButton  = cancelbutton;
		Controls.Add( label1 );
		Controls.Add( label3 );
		Controls.Add( textBox2 );
		Controls.Add( label2 );
		Controls.Add( cancelbutton );
		Controls.Add( okbutton );
		Controls.Add( textBox1 );
		FormBorderStyle = FormBorderStyle.FixedSingle;
		MaximizeBox     = false;
		MinimizeBox     = false;
		Name            = StringTable.GetResourceString( 318735 );
		ShowIcon        = false;
		ShowInTaskbar   = false;
		SizeGripStyle   = SizeGripStyle.Hide;
		ResumeLayout( false );
		PerformLayout();
	}
}

public sealed class WorkInstructionListColumnDialog : Form
{
	private Button okbutton;

	private Button cancelbutton;

	private TextBox descriptionBox;

	private GroupBox groupBox1;

	/// <summary>
	/// Built with AllowListInput false, whereas the work instruction dialog allows list input.
	/// </summary>
	private WorkInstructionInputEditor inputEditor;

	private IContainer components = null;

	public WorkInstructionListColumnDialog()
	{
		DpiTools.PatchDpi( this );

		InitializeComponent();
	}

	/// <summary>
	/// When isCommon is true, the name box and OK are disabled, so the dialog cannot be confirmed
	/// with OK.
	/// </summary>
	public void LoadColumn( WorkInstructionListColumn v, bool isCommon )
	{
		descriptionBox.Text = v.Name ?? "";
		if( isCommon )
		{
			groupBox1.Enabled   = false;
			okbutton.Enabled    = false;
		}
		inputEditor.LoadInput( v.Input, isCommon ); // Not disabled as we may want to widen it.
	}

	/// <summary>
	/// Builds a new column from the current control values and leaves the loaded column unchanged.
	/// </summary>
	public WorkInstructionListColumn GetColumn()
	{
		return new WorkInstructionListColumn
		{ Name  = descriptionBox.Text
		, Input = inputEditor.GetInput()
		};
	}

	protected override void Dispose( bool disposing )
	{
		if( disposing && components != null )
		{
			components.Dispose();
		}
		base.Dispose( disposing );
	}

	private void InitializeComponent()
	{
		ComponentResourceManager resources = new ComponentResourceManager( typeof( WorkInstructionListColumnDialog ) );
		descriptionBox    = new TextBox();
		okbutton          = new Button();
		cancelbutton      = new Button();
		groupBox1         = new GroupBox();
		inputEditor       = new WorkInstructionInputEditor();
		groupBox1.SuspendLayout();
		SuspendLayout();

		descriptionBox.BackColor = SystemColors.Window;
		resources.ApplyResources( descriptionBox, StringTable.GetResourceString( 234076 ) );
		descriptionBox.Name = StringTable.GetResourceString( 234076 );

		resources.ApplyResources( okbutton, StringTable.GetResourceString( 3945 ) );
		okbutton.DialogResult = DialogResult.OK;
		okbutton.Name = StringTable.GetResourceString( 3945 );
		okbutton.UseVisualStyleBackColor = true;

		resources.ApplyResources( cancelbutton, StringTable.GetResourceString( 3913 ) );
		cancelbutton.CausesValidation = false;
		cancelbutton.DialogResult = DialogResult.Cancel;
		cancelbutton.Name = StringTable.GetResourceString( 3913 );
		cancelbutton.UseVisualStyleBackColor = true;

		resources.ApplyResources( groupBox1, StringTable.GetResourceString( 318782 ) );
		groupBox1.Controls.Add( descriptionBox );
		groupBox1.Name = StringTable.GetResourceString( 318782 );
		groupBox1.TabStop = false;

		inputEditor.AllowListInput = false;
		resources.ApplyResources( inputEditor, StringTable.GetResourceString( 318799 ) );
		inputEditor.Name = StringTable.GetResourceString( 318799 );

		AcceptButton = okbutton;
		resources.ApplyResources( this, StringTable.GetResourceString( 1508 ) );
		AutoScaleMode = AutoScaleMode.Dpi;
		CancelButton  = cancelbutton;
		Controls.Add( groupBox1 );
		Controls.Add( inputEditor );
		Controls.Add( okbutton );
		Controls.Add( cancelbutton );
		MaximizeBox   = false;
		MinimizeBox   = false;
		Name          = StringTable.GetResourceString( 318816 );
		ShowIcon      = false;
		ShowInTaskbar = false;
		groupBox1.ResumeLayout( false );
		groupBox1.PerformLayout();
		ResumeLayout( false );
	}
}

public sealed class WorkInstructionDialog : Form
{
	private Button okbutton;

	private Button cancelbutton;

	private TextBox textBox1;

	private GroupBox groupBox1;

	private WorkInstructionInputEditor inputEditor;

	private Panel panel1;

	private IContainer components = null;

	public WorkInstructionDialog()
	{
		DpiTools.PatchDpi( this );

		InitializeComponent();

		// The title uses the current file's term for "Control".
		Text = string.Format( UiText.EditWorkInstructionDialog_Edit0, Config.Inst.CurrentFile.ToTerm( "Control" ) );
	}

	/// <summary>
	/// Uses the same isCommon handling as the column dialog.
	/// </summary>
	public void LoadInstruction( WorkInstruction v, bool isCommon )
	{
		textBox1.Text = v.Instruction ?? "";
		if( isCommon )
		{
			groupBox1.Enabled   = false;
			okbutton.Enabled    = false;
		}
		inputEditor.LoadInput( v.Input, isCommon ); // Not disabled as we may want to widen it.
	}

	/// <summary>
	/// Returns a new instruction from the current text and input, separate from the instance passed
	/// to LoadInstruction.
	/// </summary>
	public WorkInstruction GetInstruction()
	{
		return new WorkInstruction
		{ Instruction = textBox1.Text
		, Input       = inputEditor.GetInput()
		};
	}

	protected override void Dispose( bool disposing )
	{
		if( disposing && components != null )
		{
			components.Dispose();
		}
		base.Dispose( disposing );
	}

	private void InitializeComponent()
	{
		ComponentResourceManager resources = new ComponentResourceManager( typeof( WorkInstructionDialog ) );
		textBox1          = new TextBox();
		okbutton          = new Button();
		cancelbutton      = new Button();
		groupBox1         = new GroupBox();
		inputEditor       = new WorkInstructionInputEditor();
		panel1            = new Panel();
		groupBox1.SuspendLayout();
		panel1.SuspendLayout();
		SuspendLayout();

		textBox1.AcceptsReturn = true;
		textBox1.BackColor = SystemColors.Window;
		resources.ApplyResources( textBox1, StringTable.GetResourceString( 318879 ) );
		textBox1.Name = StringTable.GetResourceString( 318879 );

		resources.ApplyResources( okbutton, StringTable.GetResourceString( 3945 ) );
		okbutton.DialogResult = DialogResult.OK;
		okbutton.Name = StringTable.GetResourceString( 3945 );
		okbutton.UseVisualStyleBackColor = true;

		resources.ApplyResources( cancelbutton, StringTable.GetResourceString( 3913 ) );
		cancelbutton.CausesValidation = false;
		cancelbutton.DialogResult = DialogResult.Cancel;
		cancelbutton.Name = StringTable.GetResourceString( 3913 );
		cancelbutton.UseVisualStyleBackColor = true;

		resources.ApplyResources( groupBox1, StringTable.GetResourceString( 318906 ) );
		groupBox1.Controls.Add( textBox1 );
		groupBox1.Name = StringTable.GetResourceString( 318906 );
		groupBox1.TabStop = false;

		inputEditor.AllowListInput = true;
		resources.ApplyResources( inputEditor, StringTable.GetResourceString( 318799 ) );
		inputEditor.Name = StringTable.GetResourceString( 318799 );

		resources.ApplyResources( panel1, StringTable.GetResourceString( 1495 ) );
		panel1.Controls.Add( inputEditor );
		panel1.Name = StringTable.GetResourceString( 1495 );

		AcceptButton = okbutton;
		resources.ApplyResources( this, StringTable.GetResourceString( 1508 ) );
		AutoScaleMode = AutoScaleMode.Dpi;
		CancelButton  = cancelbutton;
		Controls.Add( panel1 );
		Controls.Add( groupBox1 );
		Controls.Add( okbutton );
		Controls.Add( cancelbutton );
		MaximizeBox   = false;
		MinimizeBox   = false;
		Name          = StringTable.GetResourceString( 318933 );
		ShowIcon      = false;
		ShowInTaskbar = false;
		groupBox1.ResumeLayout( false );
		groupBox1.PerformLayout();
		panel1.ResumeLayout( false );
		ResumeLayout( false );
	}
}
}
