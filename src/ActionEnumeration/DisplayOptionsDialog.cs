using System;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
	/// <summary>
	/// The dialog to choose the Options that are valid for a specific part of the diagram
	/// </summary>
	public sealed partial class DisplayOptionsDialog : Form
	{
		#region private members

		private DiagramDisplayOptions mModel = null;
		private BowTieCaseFile mOpenFile = null;

		#endregion

		#region construction and destruction

		/// <summary>
		/// Constructor
		/// </summary>
		public DisplayOptionsDialog()
		{
            // Patched before InitializeComponent, so the controls are created under the patched
            // DPI settings.
            DpiTools.PatchDpi(this);

            InitializeComponent();
            // Assigned only after InitializeComponent, because the setter writes to the options
            // control, the combo box and the buttons.
            CurrentCaseFile = Config.Inst.CurrentFile;
            ApplyDpiScaling(this.GetDeviceDpi(), this.GetDeviceDpi());

            // The dialog follows whichever case file becomes current while it stays open.
            Config.Inst.CurrentFileChanged += new EventHandler(Inst_CurrentFileChanged);
		}

#if !MONO
        protected override void OnDpiChanged(DpiChangedEventArgs e)
        {
	        base.OnDpiChanged(e);
            ApplyDpiScaling(e.DeviceDpiOld, e.DeviceDpiNew);
        }
#endif

        private void ApplyDpiScaling(int pDpiOld, int pDpiNew)
        {
            this.buttonSetOptions.UpdateOptionalImageFromSvg(16);
        }

		#endregion

		#region properties

		/// <summary>
		/// The File that is being operated upon right now
		/// </summary>
		public BowTieCaseFile CurrentCaseFile
		{
			get
			{
				return mOpenFile;
			}
			set
			{
				// Compared as object references, so any equality operator overloaded on the file
				// type is bypassed.
				if ((object)value != (object)mOpenFile)
				{
					// Detached from the old options before the file is swapped, so the panel never
					// edits a file that is being dropped.
					this.diagramDisplayOptionsControl1.DisplayOptions = null;
					this.buttonApply.Enabled = false;

					if (mOpenFile != null)
					{
						// Must run while mOpenFile still holds the old file, since it unsubscribes
						// that file's events.
						DeRegisterWithOpenFile();
					}

					mOpenFile = value;

					// Runs after the swap; with a null file it clears and disables the profile
					// list.
					FillProfileList();

					if (mOpenFile != null)
					{
						mModel = new DiagramDisplayOptions(mOpenFile);
						mModel.CopyValuesFrom(mOpenFile.DisplayOptions);
						this.diagramDisplayOptionsControl1.DisplayOptions = mModel;
						RegisterWithOpenFile();
					}
										UpdateApplyButtonState();
				}
			}

		}

		/// <summary>
		/// Register for events from the current open file
		/// </summary>
		private void RegisterWithOpenFile()
		{
			mOpenFile.DisplayOptions.Changed += new EventHandler(Model_Changed);
			mModel.Changed += new EventHandler(Model_Changed);
			mOpenFile.DisplayOptionsProfilesChanged += new EventHandler(mOpenFile_DisplayOptionsProfilesChanged);
			mOpenFile.EntityPropertiesChanged += new EventHandler(mOpenFile_EntityPropertiesChanged);
		}

		void mOpenFile_EntityPropertiesChanged(object sender, EventArgs e)
		{
			// Only group changes rebuild the list, because a group's text appears in its profiles'
			// labels.
			if (sender is BowTieGroup) FillProfileList();
		}

		/// <summary>
		/// Deregister for events from the current open file
		/// </summary>
		private void DeRegisterWithOpenFile()
		{
			mOpenFile.DisplayOptions.Changed -= new EventHandler(Model_Changed);
			if (mModel != null) mModel.Changed -= new EventHandler(Model_Changed);
			mOpenFile.DisplayOptionsProfilesChanged -= new EventHandler(mOpenFile_DisplayOptionsProfilesChanged);
			mOpenFile.EntityPropertiesChanged -= new EventHandler(mOpenFile_EntityPropertiesChanged);
		}

		void mOpenFile_DisplayOptionsProfilesChanged(object sender, EventArgs e)
		{
			FillProfileList();
		}

		private void FillProfileList()
		{
			if (mOpenFile == null)
			{
				this.comboBoxProfile.Items.Clear();
				this.buttonSetOptions.Enabled = false;
				this.comboBoxProfile.Enabled = false;
			}
			else
			{
				// Keeps the selected profile across rebuilds, matched by name. If two profiles
				// share a name, the first match wins, and file-level profiles come before group
				// ones.
				string lsName = "";
				if (this.comboBoxProfile.SelectedItem != null) lsName = (this.comboBoxProfile.SelectedItem as ProfileItem).Profile.Name;

				this.comboBoxProfile.Items.Clear();
				foreach (DiagramDisplayOptionsProfile x in mOpenFile.DisplayOptionsProfiles)
				{
					ProfileItem ph = new ProfileItem(x);
					this.comboBoxProfile.Items.Add(ph);
				}

				foreach (BowTieGroup lg in mOpenFile.BowTieGroupContainer.BowTieGroups)
				{
					foreach (DiagramDisplayOptionsProfile x in lg.DisplayOptionsProfiles)
					{
						ProfileItem ph = new ProfileItem(lg, x);
						this.comboBoxProfile.Items.Add(ph);
					}
				}


				// If the old name is no longer found, nothing is selected; the Set Options handler
				// then does nothing.
				if (lsName != "")
				{
					foreach (ProfileItem ph in this.comboBoxProfile.Items)
					{
						if (ph.Profile.Name == lsName)
						{
							this.comboBoxProfile.SelectedItem = ph;
							break;
						}
					}
				}
				else
				{
					if (this.comboBoxProfile.Items.Count > 0)
					{
						this.comboBoxProfile.SelectedItem = this.comboBoxProfile.Items[0];
					}
				}

				this.comboBoxProfile.Enabled = this.comboBoxProfile.Items.Count > 0;
				this.buttonSetOptions.Enabled = this.comboBoxProfile.Items.Count > 0;
			}
		}

		private void buttonSetOptions_Click(object sender, EventArgs e)
		{
			if (this.comboBoxProfile.SelectedItem != null)
			{
				ProfileItem ph = this.comboBoxProfile.SelectedItem as ProfileItem;
				// Overwrites the file's live options, which raises Changed and so updates the
				// Apply button.
				mModel.CopyValuesFrom(ph.Profile.DisplayOptions);
				mOpenFile.DisplayOptions.CopyValuesFrom(ph.Profile.DisplayOptions);
			}
		}

		/// <summary>
		/// Combo box entry; ToString supplies the text shown in the list.
		/// </summary>
		private sealed class ProfileItem
		{
			private DiagramDisplayOptionsProfile mProfile;
			private BowTieGroup mBowTieGroup = null;

			public ProfileItem(DiagramDisplayOptionsProfile pProfile)
			{
				Profile = pProfile;
			}
			public ProfileItem(BowTieGroup pBowTieGroup, DiagramDisplayOptionsProfile pProfile)
			{
				this.mBowTieGroup = pBowTieGroup;
				Profile = pProfile;
			}
			public DiagramDisplayOptionsProfile Profile
			{
				get { return mProfile; }
				private set
				{
					mProfile = value;
				}
			}
			public override string ToString()
			{
				if (Profile == null)
				{
					return base.ToString();
				}
				else
				{
					if (mBowTieGroup == null) return Profile.Name;
					// Group profiles are labelled with the group text, then a colon, then the
					// profile name.
					return mBowTieGroup.Text + " " + DiagramStrings.ColonChar + Profile.Name;
				}
			}
		}

		#endregion

		#region event handlers

		void Model_Changed(object sender, EventArgs e)
		{
			UpdateApplyButtonState();
		}

		private void UpdateApplyButtonState()
		{
			// Apply is enabled only while the file's options differ from mModel.
			this.buttonApply.Enabled = mOpenFile != null && !mOpenFile.DisplayOptions.Equals(mModel);
		}

		private void buttonClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void buttonApply_Click(object sender, EventArgs e)
		{
			if (mOpenFile != null && mModel != null) mOpenFile.DisplayOptions.CopyValuesFrom(mModel);
		}

		void Inst_CurrentFileChanged(object sender, EventArgs e)
		{
			CurrentCaseFile = Config.Inst.CurrentFile;
		}

		private void DisplayOptionsDialog_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Setting the file to null unsubscribes from its events when the dialog closes.
			CurrentCaseFile = null;
		}

		private void DisplayOptionsDialog_Load(object sender, EventArgs e)
		{
			this.diagramDisplayOptionsControl1.RestoreTreeStates();
		}

		private void DisplayOptionsDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
			this.diagramDisplayOptionsControl1.SaveTreeStates();
		}

		#endregion
	}
}
