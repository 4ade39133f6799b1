/*
 * Shows a cached latitude and longitude pair for one IHasGeoLocation item in two labels, with a
 * button that opens GeoLocationPickerDialog to change them. SetLocation binds the item and copies
 * its strings. The dialog overwrites only these cached copies, and CoordinatesChanged tells the
 * owner to read Latitude and Longitude back. ReloadLocation re-reads the item and drops any
 * unsaved picks. SetLocation enables the button only when an item is given.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration;

public sealed class GeoLocationEditor : UserControl
{
	/// <summary>
	/// The bound item; while it is null, UpdateLabels blanks both labels.
	/// </summary>
	private IHasGeoLocation location;
	private bool buttonEnabled = false;
	/// <summary>
	/// Cached coordinate strings, filled from the item or the dialog; nothing in this class writes
	/// them back to the item.
	/// </summary>
	private string latitude = "";
	private string longitude = "";
	private bool readOnly;
	private Label longitudeLabel;
	private Label latitudeLabel;
	private Button dialogButton;
	private ToolTip toolTip;
	private IContainer components = null;

	public GeoLocationEditor()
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
			// Pushed to the button on every set, even when the value is unchanged.
			dialogButton.Enabled = buttonEnabled;
		}
	}

	public void SetLocation(IHasGeoLocation item)
	{
		ClearLabels();
		ButtonEnabled = false;
		toolTip.SetToolTip(dialogButton, UiText.GeoLocationEditControl_SelectAGeoLocation);
		location = item;
		// With a null item the cached strings keep their earlier values, but the labels stay blank
		// because ClearLabels already ran and UpdateLabels is skipped.
		if (location != null)
		{
			latitude = item.Latitude;
			longitude = item.Longitude;
			ButtonEnabled = true;
			UpdateLabels();
		}
	}

	public string Latitude
	{
		get
		{
			return latitude;
		}
	}

	public string Longitude
	{
		get
		{
			return longitude;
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
		using GeoLocationPickerDialog dialog = new GeoLocationPickerDialog(location);
		// ReadOnly only reaches the dialog; the button itself stays clickable.
		dialog.IsReadOnly = ReadOnly;
		if (dialog.ShowDialog(this) == DialogResult.OK)
		{
			latitude = dialog.Latitude;
			longitude = dialog.Longitude;
			UpdateLabels();
			OnCoordinatesChanged();
		}
	}

	private void ClearLabels()
	{
		latitudeLabel.Text = "";
		longitudeLabel.Text = "";
	}

	public void ReloadLocation()
	{
		if (location != null)
		{
			latitude = location.Latitude;
			longitude = location.Longitude;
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
			text = latitude;
			text2 = longitude;
		}
		if (!string.IsNullOrEmpty(text))
		{
			// Labels show at most 8 characters, e.g. "51.123456789" becomes "51.12345", while the
			// full string stays cached.
			if (text.Length > 8)
			{
				text = text.Substring(0, 8);
			}
		}
		if (!string.IsNullOrEmpty(text2))
		{
			if (text2.Length > 8)
			{
				text2 = text2.Substring(0, 8);
			}
		}
		latitudeLabel.Text = text;
		longitudeLabel.Text = text2;
	}

	public event EventHandler CoordinatesChanged;

	private void OnCoordinatesChanged()
	{
		EventHandler eventHandler = CoordinatesChanged;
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
		ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(GeoLocationEditor));
		this.longitudeLabel = new Label();
		this.latitudeLabel = new Label();
		this.dialogButton = new Button();
		this.toolTip = new ToolTip(this.components);
		base.SuspendLayout();
		this.longitudeLabel.BorderStyle = BorderStyle.Fixed3D;
		this.longitudeLabel.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
		componentResourceManager.ApplyResources(this.longitudeLabel, StringTable.GetResourceString(319766));
		this.longitudeLabel.Name = StringTable.GetResourceString(319766);
		this.latitudeLabel.BorderStyle = BorderStyle.Fixed3D;
		this.latitudeLabel.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
		componentResourceManager.ApplyResources(this.latitudeLabel, StringTable.GetResourceString(319743));
		this.latitudeLabel.Name = StringTable.GetResourceString(319743);
		componentResourceManager.ApplyResources(this.dialogButton, StringTable.GetResourceString(349156));
		this.dialogButton.Name = StringTable.GetResourceString(349156);
		this.dialogButton.Tag = StringTable.GetResourceString(349193);
		this.dialogButton.UseVisualStyleBackColor = true;
		this.dialogButton.Click += this.DialogButton_Click;
		base.AutoScaleMode = AutoScaleMode.Inherit;
		base.Controls.Add(this.longitudeLabel);
		base.Controls.Add(this.latitudeLabel);
		base.Controls.Add(this.dialogButton);
		this.Name = StringTable.GetResourceString(349212);
		componentResourceManager.ApplyResources(this, StringTable.GetResourceString(1508));
		base.ResumeLayout(false);
	}
}
