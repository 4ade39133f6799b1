/*
 * Shows the X and Y of an IHasPlotPlanLocation item on a given PlotPlan, with a button that opens
 * PlotPlanLocationDialog to pick a new point. SetLocation binds the item and plan and copies the
 * scale and coordinates. The dialog replaces only these cached floats, and PlotPlanChanged tells
 * the owner to read X, Y and Scale back. The button is usable only when the requested state is
 * true and the selected plan is present and not a null value.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration;

public sealed class PlotPlanLocationEditor : UserControl
{
	private IHasPlotPlanLocation location;
	private PlotPlan plotPlan;
	private bool buttonEnabled = false;
	/// <summary>
	/// Cached values from the item or the dialog; scale is kept and exposed but never shown in a
	/// label.
	/// </summary>
	private float scale = 0f;
	private float x = 0f;
	private float y = 0f;
	private bool readOnly;
	private Label yLabel;
	private Label xLabel;
	private Button dialogButton;
	private ToolTip toolTip;
	private IContainer components = null;

	public PlotPlanLocationEditor()
	{
		InitializeComponent();
		UpdateDpiImages(this.GetDeviceDpi(), this.GetDeviceDpi());
	}

	protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
	{
		base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
		UpdateDpiImages(deviceDpiOld, deviceDpiNew);
	}

	private void UpdateDpiImages(int oldDpi, int newDpi)
	{
		dialogButton.UpdateOptionalImageFromSvg(16);
	}

	public bool ButtonEnabled
	{
		get
		{
			return buttonEnabled;
		}
		set
		{
			if (value != buttonEnabled)
			{
				buttonEnabled = value;
			}
			// The stored flag is only the request; the real Enabled state also needs a plan that
			// is present and not IsNullValue.
			dialogButton.Enabled = buttonEnabled && plotPlan != null && !plotPlan.IsNullValue;
		}
	}

	public void SetLocation(IHasPlotPlanLocation item, PlotPlan selectedPlotPlan)
	{
		ClearLabels();
		ButtonEnabled = false;
		toolTip.SetToolTip(dialogButton, UiText.PlotPlanLocationEditControl_SelectALocation);
		location = item;
		plotPlan = selectedPlotPlan;
		// Both an item and a plan are needed before values are copied and the button is requested
		// on.
		if (location != null && plotPlan != null)
		{
			scale = item.PPL_S;
			x = item.PPL_X;
			y = item.PPL_Y;
			ButtonEnabled = true;
			UpdateLabels();
		}
	}

	public float Scale
	{
		get
		{
			return scale;
		}
	}

	public float X
	{
		get
		{
			return x;
		}
	}

	public float Y
	{
		get
		{
			return y;
		}
	}

	public PlotPlan SelectedPlotPlan
	{
		get
		{
			return plotPlan;
		}
		set
		{
			// Compares references through object so any equality operator on PlotPlan is bypassed;
			// reassigning ButtonEnabled then re-evaluates the button against the new plan.
			if ((object)plotPlan != value)
			{
				plotPlan = value;
				ButtonEnabled = buttonEnabled;
			}
		}
	}

	public bool ReadOnly
	{
		get
		{
			return readOnly;
		}
		set
		{
			readOnly = value;
		}
	}

	private void DialogButton_Click(object sender, EventArgs e)
	{
		using PlotPlanLocationDialog dialog = new PlotPlanLocationDialog(location, plotPlan);
		// ReadOnly only reaches the dialog; the button itself stays clickable.
		dialog.ReadOnly = ReadOnly;
		if (dialog.ShowDialog(this) == DialogResult.OK)
		{
			x = dialog.PickedX;
			y = dialog.PickedY;
			scale = dialog.PickedScale;
			UpdateLabels();
			OnPlotPlanChanged();
		}
	}

	private void ClearLabels()
	{
		xLabel.Text = "";
		yLabel.Text = "";
	}

	public void ReloadLocation()
	{
		if (location != null)
		{
			scale = location.PPL_S;
			x = location.PPL_X;
			y = location.PPL_Y;
		}
		UpdateLabels();
	}

	private void UpdateLabels()
	{
		if (location == null)
		{
			ClearLabels();
			return;
		}
		string text = "";
		string text2 = "";
		if (location != null)
		{
			// NaN coordinates show as empty; other values use invariant culture, so 12.5 reads
			// "12.5" rather than "12,5" on any locale.
			if (!float.IsNaN(X))
			{
				text = Convert.ToString(X, CultureInfo.InvariantCulture);
			}
			if (!float.IsNaN(Y))
			{
				text2 = Convert.ToString(Y, CultureInfo.InvariantCulture);
			}
		}
		xLabel.Text = text;
		yLabel.Text = text2;
	}

	public event EventHandler PlotPlanChanged;

	private void OnPlotPlanChanged()
	{
		EventHandler eventHandler = PlotPlanChanged;
		eventHandler?.Invoke(this, new EventArgs());
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.components = new Container();
		ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(PlotPlanLocationEditor));
		this.yLabel = new Label();
		this.xLabel = new Label();
		this.dialogButton = new Button();
		this.toolTip = new ToolTip(this.components);
		base.SuspendLayout();
		this.yLabel.BorderStyle = BorderStyle.Fixed3D;
		this.yLabel.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
		componentResourceManager.ApplyResources(this.yLabel, StringTable.GetResourceString(349257));
		this.yLabel.Name = StringTable.GetResourceString(349257);
		this.xLabel.BorderStyle = BorderStyle.Fixed3D;
		this.xLabel.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
		componentResourceManager.ApplyResources(this.xLabel, StringTable.GetResourceString(349270));
		this.xLabel.Name = StringTable.GetResourceString(349270);
		componentResourceManager.ApplyResources(this.dialogButton, StringTable.GetResourceString(349283));
		this.dialogButton.Name = StringTable.GetResourceString(349283);
		this.dialogButton.Tag = StringTable.GetResourceString(349330);
		this.dialogButton.UseVisualStyleBackColor = true;
		this.dialogButton.Click += this.DialogButton_Click;
		base.AutoScaleMode = AutoScaleMode.Inherit;
		base.Controls.Add(this.yLabel);
		base.Controls.Add(this.xLabel);
		base.Controls.Add(this.dialogButton);
		this.Name = StringTable.GetResourceString(349359);
		componentResourceManager.ApplyResources(this, StringTable.GetResourceString(1508));
		base.ResumeLayout(false);
	}
}
