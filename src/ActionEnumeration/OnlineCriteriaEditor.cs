/*
 * Edits the online criteria, availability flag and not-available note of a set of entities of one
 * type, and shows their current online status and subsystem counts. LoadEntities stores the
 * entities, fills the status panel and subscribes to the case file's recalculation event.
 * PopulateControls then copies the values the entities share into the controls and marks the rest
 * as mixed, with indeterminate check boxes and highlighted number boxes. User edits pass through
 * per-control handlers that set a matching Touched flag, clamp percentages to 100 and call
 * NotifyChanged, which refreshes enabled and visible states and raises StateChanged. m_Notifying
 * is cleared around programmatic control updates so those updates neither set Touched flags nor
 * raise StateChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Data = Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
	/// <summary>
	/// Summary description for OnlineCriteriaEditor.
	/// </summary>
    internal sealed partial class OnlineCriteriaEditor : System.Windows.Forms.UserControl
	{

        #region Attributes
        /// <summary>
        /// While false, every change handler returns at once. Code that sets controls itself saves
        /// this flag, clears it and restores the saved value afterwards, so nested updates such as
        /// PopulateControls calling ResetLayout leave it as the outermost caller found it.
        /// </summary>
        bool m_Notifying = true;
        /// <summary>
        /// Set through SetReadOnly. While it is true, UpdatePanelsEnabledState disables the
        /// criteria groups, radio buttons and switch and makes the note box read-only.
        /// </summary>
        bool m_ReadOnly = false;
        /// <summary>
        /// Entities being edited. LoadEntities sets it, PopulateControls and
        /// UpdateDataOnlineBowTieCaseFile read it, and its first element supplies the case file and
        /// the reference values.
        /// </summary>
        List<Data.Entity> m_Entities = null;
        /// <summary>
        /// List of controls whose property has no common value over the shown entities.
        /// </summary>
        List<Control> m_NullControls = new List<Control>();
        /// <summary>
        /// Starts each PopulateControls as a copy of m_NullControls. NotifyChanged removes a
        /// control once the user edits it, and a number box still in the list is drawn with a wheat
        /// background to flag its mixed value.
        /// </summary>
        List<Control> m_ValueSelected = new List<Control>();
        /// <summary>
        /// Case file whose OnlineStatusDataRecalculated event this control listens to; null means
        /// there is no subscription to remove.
        /// </summary>
        Data.BowTieCaseFile m_OnlineBowTieCaseFile = null;
        /// <summary>
        /// Backing delegate for the StateChanged event.
        /// </summary>
        EventHandler m_NotificationOfValueChange;
        #endregion

        #region Constructors
        /// <summary>
		/// Constructor.
		/// </summary>
		public OnlineCriteriaEditor()
		{
			// Required for Windows Form Designer support
			InitializeComponent();
            // Runs once with the initial size; OnUserControl_SizeChanged repeats it on every
            // resize, because the group widths follow the control width.
            AdjustLayout();
            neAtLeastOnlineValue.TextChanged += new System.EventHandler(OnNumericUpDownZoomValueChanged);
            neNoMoreThanOfflineValue.TextChanged += new System.EventHandler(OnNumericUpDownZoomValueChanged);
            // The availability switch gets its handler here rather than in InitializeComponent,
            // which wires the other inputs.
            cbIsAvailable.CheckStateChanged += new EventHandler(OnIsAvailableStateChanged);
            this.SizeChanged += new EventHandler(OnUserControl_SizeChanged);
            OnDeviceDpiChanged(this.GetDeviceDpi(), this.GetDeviceDpi());
        }
        #endregion

        #region RescaleConstantsForDpi
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            // The base rescaling runs first, then the shared DPI hook, which the constructor also
            // calls with the current DPI as both the old and the new value.
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            OnDeviceDpiChanged(deviceDpiOld, deviceDpiNew);
        }

        /// <summary>
        /// Called when RescaleConstantsForDpi is executed and from the constructor.
        /// </summary>
        private void OnDeviceDpiChanged(int deviceDpiOld, int deviceDpiNew)
        {
        }
        #endregion

        private void OnUserControl_SizeChanged(object sender, EventArgs e)
        {
            AdjustLayout();
        }
        #region AdaptLayout
        private void AdjustLayout()
        {
            // Layout is suspended while many bounds change and is resumed at the end without an
            // immediate layout pass.
            SuspendLayout();
            int groupWidth = this.Width;
            int groupHeight = this.Height;
            int groupOffsetLeft = gbOnlineCriteria.Left;
            int groupOffsetRight = Tordaza.Windows.Forms.DpiControlExtensions.From96Dpi(this, 7);
            // The three group boxes get equal left and right margins: with a width of 300 and a
            // margin of 7, each box sits at left 7 and is 286 wide.
            groupWidth -= (2 * groupOffsetRight);
            gbOnlineCriteria.Left = groupOffsetRight;
            gbOnlineCriteria.Width = groupWidth;
            gbAvailability.Left = groupOffsetRight;
            gbAvailability.Width = groupWidth;
            gbStats.Left = groupOffsetRight;
            gbStats.Width = groupWidth;
            // The inner criteria boxes reuse gbCriteria's current left offset as their margin on
            // both sides inside gbOnlineCriteria.
            int controlOffsetRight = gbCriteria.Left;
            groupWidth = gbOnlineCriteria.Width - (2 * controlOffsetRight);
            gbCriteria.Width = groupWidth;
            gbCriteriaAtLeastOnline.Width = groupWidth;
            int leftLabel = lblNotAvailable.Left;

            // The note box stretches from the label's left edge to the inner right margin of
            // gbAvailability.
            tbNotAvailableMessage.Width = gbAvailability.Width - leftLabel - controlOffsetRight;
            int offsetHeight = Tordaza.Windows.Forms.DpiControlExtensions.From96Dpi(this, 4);
            int labelHeight = lblSubSystemsStatusUnknown1.Height;
            // Count rows are stacked upward from the bottom of gbStats. With a box height of 120,
            // a label height of 20 and a spacing of 4, the unknown row sits at 96, the offline row
            // at 72 and the online row at 48.
            int yPos = gbStats.Height - offsetHeight - labelHeight;
            // Count labels stand at the inner margin, and their caption labels start one
            // count-label width plus one spacing further right.
            int xPos = lblSubSystemsStatusUnknown1.Width + controlOffsetRight + offsetHeight;
            lblSubSystemsStatusUnknown1.Top = yPos;
            lblSubSystemsStatusUnknown2.Top = yPos;
            lblSubSystemsStatusUnknown1.Left = controlOffsetRight;
            lblSubSystemsStatusUnknown2.Left = xPos;
            yPos -= (labelHeight + offsetHeight);
            lblSubSystemsStatusOffline1.Top = yPos;
            label4.Top = yPos;
            lblSubSystemsStatusOffline1.Left = controlOffsetRight;
            label4.Left = xPos;
            yPos -= (labelHeight + offsetHeight);
            lblSubSystemsStatusOnline1.Top = yPos;
            label8.Top = yPos;
            lblSubSystemsStatusOnline1.Left = controlOffsetRight;
            label8.Left = xPos;
            // The status text label spans the full inner width of gbStats.
            label3.Left = controlOffsetRight;
            label3.Width = gbStats.Width - (2 * controlOffsetRight);
            // The percentage check boxes extend to a fixed margin from the right edge of their own
            // group.
            cbAtLeastOnlineValueIsPercentage.Width = gbCriteria.Width - cbAtLeastOnlineValueIsPercentage.Left - Tordaza.Windows.Forms.DpiControlExtensions.From96Dpi(this, 7);
            cbNoMoreThanOfflineIsPercentage.Width = gbCriteriaAtLeastOnline.Width - cbNoMoreThanOfflineIsPercentage.Left - Tordaza.Windows.Forms.DpiControlExtensions.From96Dpi(this, 7);

            ResumeLayout(false);
        }
        #endregion

        #region  /* Event Maintenance */
        /// <summary>
        /// Colours the availability switch by its state: a darkened online colour when checked, the
        /// offline colour when unchecked, and a fixed grey for the indeterminate, mixed state.
        /// </summary>
        void UpdateAtLeastOnlineView()
        {
            switch(cbIsAvailable.CheckState)
            {
                case CheckState.Checked:
                    {
                        cbIsAvailable.ShapeColor = ControlPaint.Dark(BowTieCaseFile.ColorOnline);
                        break;
                    }
                case CheckState.Unchecked:
                    {
                        cbIsAvailable.ShapeColor = BowTieCaseFile.ColorOffline;
                        break;
                    }
                default:
                    {
                        cbIsAvailable.ShapeColor = Color.FromArgb(0x50, 0x50, 0x50);
                        break;
                    }
            }
        }
        private void OnNumericUpDownZoomValueChanged(object sender, EventArgs e)
        {
        }

        #region NotificationOfValueChange
        /// <summary>
        /// Raised after each user edit that NotifyChanged accepts; never raised while m_Notifying
        /// is false.
        /// </summary>
        public event EventHandler StateChanged
        {
            add { m_NotificationOfValueChange += value; }
            remove { m_NotificationOfValueChange -= value; }
        }
        private void OnNotificationOfValueChange()
        {
            if (!m_Notifying)
                return;
            // The delegate is copied to a local so that a handler removed between the null check
            // and the call cannot leave a null to invoke.
            EventHandler del = m_NotificationOfValueChange;

            if (null != del)
            {
                del(this, new EventArgs());
            }
        }
        #endregion

        /// <summary>
        /// Stores the flag and reapplies the enabled states at once, so it works whether it is
        /// called before or after entities are loaded.
        /// </summary>
        internal void SetReadOnly(bool readOnly)
        {
            if (readOnly)
            {
                m_ReadOnly = true;
            }
            else
            {
                m_ReadOnly = false;
            }
            UpdatePanelsEnabledState();
        }

        /// <summary>
        /// Derives visibility, enabled state, fonts, captions, decimal places and highlight colours
        /// from the current control states, m_ReadOnly and m_ValueSelected alone, so it can be
        /// rerun after any change.
        /// </summary>
        void UpdatePanelsEnabledState()
        {
            bool comm = m_Notifying;

            // Notifications stay off while controls are adjusted, and the saved value is restored
            // at the end.
            m_Notifying = false;
            // An indeterminate rule box, meaning mixed values, counts as active, so its value
            // fields stay editable.
            bool bAtLeastOnlineIfRuleActive = ((cbAtLeastOnlineIfRuleActive.CheckState == CheckState.Checked) || (cbAtLeastOnlineIfRuleActive.CheckState == CheckState.Indeterminate));
            bool bNoMoreThanOfflineIfRuleActive = ((cbNoMoreThanOfflineIfRuleActive.CheckState == CheckState.Checked) || (cbNoMoreThanOfflineIfRuleActive.CheckState == CheckState.Indeterminate));
            bool bBoth = bAtLeastOnlineIfRuleActive && bNoMoreThanOfflineIfRuleActive;

            // The And/Or choice only matters when both rules are active, so the radio buttons are
            // shown only then.
            if (bBoth)
            {
                rbCriteriaAndRadioButton.Visible = true;
                rbCriteriaAndOnlyRadioButton.Visible = true;
            }
            else
            {
                rbCriteriaAndRadioButton.Visible = false;
                rbCriteriaAndOnlyRadioButton.Visible = false;
            }
            rbCriteriaAndRadioButton.Enabled = !m_ReadOnly;
            rbCriteriaAndOnlyRadioButton.Enabled = !m_ReadOnly;
            cbAtLeastOnlineValueIsPercentage.Enabled = bAtLeastOnlineIfRuleActive && !m_ReadOnly;
            neAtLeastOnlineValue.Enabled = bAtLeastOnlineIfRuleActive && !m_ReadOnly;
            cbNoMoreThanOfflineIsPercentage.Enabled = bNoMoreThanOfflineIfRuleActive && !m_ReadOnly;
            neNoMoreThanOfflineValue.Enabled = bNoMoreThanOfflineIfRuleActive && !m_ReadOnly;
            UpdateAtLeastOnlineView();
            cbIsAvailable.Enabled = !m_ReadOnly;
            // The note label and box are hidden unless the switch is fully unchecked; a mixed,
            // indeterminate availability keeps them hidden.
            lblNotAvailable.Visible = false;
            tbNotAvailableMessage.Visible = false;
            if (cbIsAvailable.CheckState == CheckState.Unchecked)
            {
                lblNotAvailable.Visible = true;
                tbNotAvailableMessage.Visible = true;
                tbNotAvailableMessage.ReadOnly = m_ReadOnly;
            }
            // Active rules are shown in bold; both fonts are derived from the rule check box's
            // current font.
            Font bold = new Font(cbAtLeastOnlineIfRuleActive.Font, FontStyle.Bold);
            Font regular = new Font(cbAtLeastOnlineIfRuleActive.Font, FontStyle.Regular);

            if (bAtLeastOnlineIfRuleActive)
            {
                cbAtLeastOnlineIfRuleActive.Font = bold;
                cbAtLeastOnlineValueIsPercentage.Font = bold;
            }
            else
            {
                cbAtLeastOnlineIfRuleActive.Font = regular;
                cbAtLeastOnlineValueIsPercentage.Font = regular;
            }
            if (bNoMoreThanOfflineIfRuleActive)
            {
                cbNoMoreThanOfflineIfRuleActive.Font = bold;
                cbNoMoreThanOfflineIsPercentage.Font = bold;
            }
            else
            {
                cbNoMoreThanOfflineIfRuleActive.Font = regular;
                cbNoMoreThanOfflineIsPercentage.Font = regular;
            }
            // Absolute counts use whole numbers, while percentages and mixed states show two
            // decimals; the caption text follows the same three states.
            if (cbAtLeastOnlineValueIsPercentage.CheckState==CheckState.Checked)
            {
                cbAtLeastOnlineValueIsPercentage.Text = UiText.OnlineCriteriaEditor_OfTheSubSystemsIsOnline;
                neAtLeastOnlineValue.DecimalPlaces = 2;
            }
            else
            if (cbAtLeastOnlineValueIsPercentage.CheckState == CheckState.Unchecked)
            {
                cbAtLeastOnlineValueIsPercentage.Text = UiText.OnlineCriteriaEditor_SubSystemsAreOnline;
                neAtLeastOnlineValue.DecimalPlaces = 0;
            }
            else
            if (cbAtLeastOnlineValueIsPercentage.CheckState == CheckState.Indeterminate)
            {
                cbAtLeastOnlineValueIsPercentage.Text = UiText.OnlineCriteriaEditor_MultipleValuesOfSubSystemsAreOnline;
                neAtLeastOnlineValue.DecimalPlaces = 2;
            }
            if (cbNoMoreThanOfflineIsPercentage.CheckState == CheckState.Checked)
            {
                cbNoMoreThanOfflineIsPercentage.Text = UiText.OnlineCriteriaEditor_OfTheSubSystemsIsOffline;
                neNoMoreThanOfflineValue.DecimalPlaces = 2;
            }
            else
            if (cbNoMoreThanOfflineIsPercentage.CheckState == CheckState.Unchecked)
            {
                cbNoMoreThanOfflineIsPercentage.Text = UiText.OnlineCriteriaEditor_SubSystemsAreOffline;
                neNoMoreThanOfflineValue.DecimalPlaces = 0;
            }
            else
            if (cbNoMoreThanOfflineIsPercentage.CheckState == CheckState.Indeterminate)
            {
                cbNoMoreThanOfflineIsPercentage.Text = UiText.OnlineCriteriaEditor_MultipleValuesOfSubSystemsAreOffline;
                neNoMoreThanOfflineValue.DecimalPlaces = 2;
            }

            // A number box still in m_ValueSelected has no common value across the entities and
            // stays highlighted until the user edits it.
            if (m_ValueSelected.Contains(neAtLeastOnlineValue)) neAtLeastOnlineValue.BackColor = Color.Wheat;
            else neAtLeastOnlineValue.BackColor = SystemColors.Window;

            if (m_ValueSelected.Contains(neNoMoreThanOfflineValue)) neNoMoreThanOfflineValue.BackColor = Color.Wheat;
            else neNoMoreThanOfflineValue.BackColor = SystemColors.Window;

            gbCriteria.Enabled = !m_ReadOnly;
            gbCriteriaAtLeastOnline.Enabled = !m_ReadOnly;
            cbIsAvailable.Enabled = !m_ReadOnly;
            m_Notifying = comm;
        }


        /// <summary>
        /// Sets the note label's text from a resource string passed through the first entity's case
        /// file ToTerm.
        /// </summary>
        void UpdateStatistics(Entity e)
        {
            Data.BowTieCaseFile tCase = e.OwningBowTieCaseFile;
            lblNotAvailable.Text= tCase.ToTerm(StringTable.GetResourceString(349657));
        }
        #region UpdateByEntity
        /// <summary>
		/// Show the online criteria of the passed entities.
		/// </summary>
		/// <param name="targets">
		/// List of Entity-objects to configure
		/// </param>
		public void LoadEntities(List<Data.Entity> targets, IBowTieList bowTieFileList)
		{
            // A null or empty list only resets the controls; m_Entities and any existing case-file
            // subscription are left as they were.
            if ((targets == null) || (targets.Count == 0))
            {
                ResetLayout();
                return;
            }
            // m_Entities is assigned before the type check, so it already holds the list when the
            // ArgumentException for mixed entity types is thrown.
            m_Entities = targets;
            if (!Data.Entity.AreOfSameEntityType(m_Entities))
                throw new ArgumentException(StringTable.GetResourceString(349730));

            // Forcing the Cast with ToArray throws InvalidCastException if any entity lacks
            // IHasOnlineCriteria. The as-casts in UpdateDataOnlineBowTieCaseFile rely on every
            // entity implementing that interface.
            targets.Cast<IHasOnlineCriteria>().ToArray();
            
            UpdateStatistics(m_Entities[0]);
            m_OnlineBowTieCaseFile = m_Entities[0].OwningBowTieCaseFile;
            // Status and counts are shown now, and the subscription added next refreshes them
            // whenever the case file recalculates online status. The criteria controls themselves
            // are filled only by PopulateControls.
            UpdateDataOnlineBowTieCaseFile();
            AddSelfForRecalculationEvent ();

            // Captions for the three switch states; the indeterminate caption marks an
            // availability that differs across entities.
            cbIsAvailable.TextIntermediate = "[ "+UiText.RiskAssessmentsControl_MultipleValues+ " ]";
            cbIsAvailable.TextChecked = UiText.Onlinecriteriaeditor_Available;
            cbIsAvailable.TextUnChecked = UiText.Onlinecriteriaeditor_OutOfService;
        }

		/// <summary>
		/// Stop listening to the recalculation of the online status data of the case file.
		/// </summary>
		public void Unbind()
        {
            // Detaches from the current case file first; clearing the field afterwards makes a
            // second Unbind do nothing.
            RemoveRecalculationEvent();
            m_OnlineBowTieCaseFile = null;
		}
        #endregion
        #region UpdateDataOnlineBowTieCaseFile
        private void RemoveRecalculationEvent()
        {
            if (m_OnlineBowTieCaseFile == null) return;
            // Removes the handler added by AddSelfForRecalculationEvent; each add needs one
            // matching remove.
            m_OnlineBowTieCaseFile.OnlineStatusDataRecalculated -= OnRecalculate;
        }

        private void AddSelfForRecalculationEvent()
        {
            if (m_OnlineBowTieCaseFile == null) return;
            m_OnlineBowTieCaseFile.OnlineStatusDataRecalculated += OnRecalculate;
        }

        /// <summary>
        /// Fills the controls from the values common to all of m_Entities, after ResetLayout clears
        /// them to defaults. A property missing from the common set, where Find returns null, means
        /// the entities differ: its control goes indeterminate or to 0 and is added to
        /// m_NullControls. Notifications stay off throughout, so none of these assignments marks a
        /// field as touched or raises StateChanged.
        /// </summary>
        public void PopulateControls()
        {
            bool notifying = m_Notifying;
            m_Notifying = false;
            ResetLayout();
            if (m_Entities != null)
            {
                string notAvailableMessageText = "[ " + UiText.RiskAssessmentsControl_MultipleValues + " ]";
                Data.EntityPropertyInfo[] infos = Data.Entity.GetCommonEntityPropertyValues(m_Entities);
                // CheckBoxAtLeastOnlineRuleActive
                Data.EntityPropertyInfo theInfo = Data.EntityPropertyInfo.Find(infos, "AtLeastOnlineRuleActive");
                if (theInfo == null)
                {
                    m_NullControls.Add(cbAtLeastOnlineIfRuleActive);
                    cbAtLeastOnlineIfRuleActive.CheckState = CheckState.Indeterminate;
                }
                else
                    cbAtLeastOnlineIfRuleActive.Checked = (bool)theInfo.PropertyValue;
                // The unboxing casts need the stored value to be exactly that type. A value
                // outside the box's range, 0 to the designer's Maximum of 1000000, makes
                // NumericUpDown throw.
                theInfo = Data.EntityPropertyInfo.Find(infos, "AtLeastOnlineValue");
                if (theInfo == null)
                {
                    m_NullControls.Add(neAtLeastOnlineValue);
                    neAtLeastOnlineValue.Value = 0;
                }
                else
                    neAtLeastOnlineValue.Value = (decimal)theInfo.PropertyValue;
                theInfo = Data.EntityPropertyInfo.Find(infos, "IsAvailable");
                if (theInfo == null)
                {
                    m_NullControls.Add(cbIsAvailable);
                    cbIsAvailable.CheckState = CheckState.Indeterminate;
                }
                else
                {
                    if ((bool)theInfo.PropertyValue)
                    {
                        cbIsAvailable.CheckState = CheckState.Checked;
                    }
                    else
                    {
                        cbIsAvailable.CheckState = CheckState.Unchecked;
                    }
                }

                theInfo = Data.EntityPropertyInfo.Find(infos, "NotAvailableNote");
                if (theInfo == null)
                {
                    // A differing note is shown as the bracketed multiple-values text; because
                    // notifications are off, this text is not reported as a user edit.
                    m_NullControls.Add(tbNotAvailableMessage);
                    tbNotAvailableMessage.Text = notAvailableMessageText;
                }
                else
                {
                    tbNotAvailableMessage.Text = (string)theInfo.PropertyValue;
                }
                theInfo = Data.EntityPropertyInfo.Find(infos, "AtLeastOnlineValueIsPercentage");
                if (theInfo == null)
                {
                    m_NullControls.Add(cbAtLeastOnlineValueIsPercentage);
                    cbAtLeastOnlineValueIsPercentage.CheckState = CheckState.Indeterminate;
                }
                else
                    cbAtLeastOnlineValueIsPercentage.Checked = (bool)theInfo.PropertyValue;
                // With differing rules both radio buttons are cleared, and
                // OnlineCriteriaCombiningRule then reads as Or. An And or Or value checks its
                // button and the radio group clears the other; any other value keeps the And
                // default set by ResetLayout.
                theInfo = Data.EntityPropertyInfo.Find(infos, "CriteriaCombiningRule");
                if (theInfo == null)
                {
                    m_NullControls.Add(rbCriteriaAndRadioButton);
                    m_NullControls.Add(rbCriteriaAndOnlyRadioButton);

                    rbCriteriaAndRadioButton.Checked = false;
                    rbCriteriaAndOnlyRadioButton.Checked = false;
                }
                else
                {
                    Data.OnlineCriteriaCombiningRuleEnum rule = (Data.OnlineCriteriaCombiningRuleEnum)theInfo.PropertyValue;

                    if (rule == Data.OnlineCriteriaCombiningRuleEnum.And)
                    {
                        rbCriteriaAndRadioButton.Checked = true;
                    }
                    else
                    if (rule == Data.OnlineCriteriaCombiningRuleEnum.Or)
                    {
                        rbCriteriaAndOnlyRadioButton.Checked = true;
                    }
                }
                theInfo = Data.EntityPropertyInfo.Find(infos, "NoMoreThanOfflineRuleActive");
                if (theInfo == null)
                {
                    m_NullControls.Add(cbNoMoreThanOfflineIfRuleActive);
                    cbNoMoreThanOfflineIfRuleActive.CheckState = CheckState.Indeterminate;
                }
                else
                    cbNoMoreThanOfflineIfRuleActive.Checked = (bool)theInfo.PropertyValue;
                theInfo = Data.EntityPropertyInfo.Find(infos, "NoMoreThanOfflineValue");
                if (theInfo == null)
                {
                    m_NullControls.Add(neNoMoreThanOfflineValue);
                    neNoMoreThanOfflineValue.Value = 0;
                }
                else
                    neNoMoreThanOfflineValue.Value = (decimal)theInfo.PropertyValue;
                theInfo = Data.EntityPropertyInfo.Find(infos, "NoMoreThanOfflineIsPercentage");
                if (theInfo == null)
                {
                    m_NullControls.Add(cbNoMoreThanOfflineIsPercentage);
                    cbNoMoreThanOfflineIsPercentage.CheckState = CheckState.Indeterminate;
                }
                else
                    cbNoMoreThanOfflineIsPercentage.Checked = (bool)theInfo.PropertyValue;
            }
            // Every mixed control starts out highlighted, and NotifyChanged removes controls from
            // this list as the user edits them.
            m_ValueSelected.AddRange(m_NullControls);
            UpdatePanelsEnabledState();
            m_Notifying = notifying;
		}

        /// <summary>
        /// Returns all inputs to their defaults: rules off, values 0, absolute counts, available,
        /// the And rule and the note hidden. All Touched flags and both control lists are cleared
        /// as well.
        /// </summary>
        void ResetLayout()
		{
            m_NullControls.Clear();
            m_ValueSelected.Clear();
            AtLeastOnlineRuleActiveTouched = false;
            AtLeastOnlineTouched = false;
            AtLeastOnlineIsPercentageTouched = false;
            NoMoreThanOfflineRuleActiveTouched = false;
            NoMoreThanOfflineTouched = false;
            NoMoreThanOfflineIsPercentageTouched = false;
            OnlineCriteriaCombiningRuleTouched = false;
            NotAvailableMessageTouched = false;
            bool notifying = m_Notifying;
            // The control assignments below run with notifications off so that their change
            // handlers do not mark fields as touched again.
            m_Notifying = false;
            cbAtLeastOnlineIfRuleActive.Checked = false;
            neAtLeastOnlineValue.Value = 0;
            cbAtLeastOnlineValueIsPercentage.Checked = false;
            IsAvailableTouched = false;
            cbIsAvailable.Checked = true;
            lblNotAvailable.Visible = false;
            tbNotAvailableMessage.Visible = false;
            rbCriteriaAndRadioButton.Checked = true;
            cbNoMoreThanOfflineIsPercentage.Checked = false;
            neNoMoreThanOfflineValue.Value = 0;
            cbNoMoreThanOfflineIfRuleActive.Checked = false;

            m_Notifying = notifying;
            // Runs after m_Notifying is restored; UpdatePanelsEnabledState suppresses
            // notifications itself.
            UpdatePanelsEnabledState();
		}
        #endregion
        

		/// <summary>
		/// Whether the user changed the AtLeastOnlineRuleActive parameter.
		/// </summary>
		public bool AtLeastOnlineRuleActiveTouched { get; set; } = false;
        /// <summary>
        /// An indeterminate box also reads as true, since CheckBox.Checked is true for every state
        /// except Unchecked; the Touched flag tells whether the user actually set the value.
        /// </summary>
        public bool AtLeastOnlineRuleActive => cbAtLeastOnlineIfRuleActive.Checked;
        void OnAtLeastOnlineIfRuleActiveCheckStateChanged(Object sender, EventArgs e)
        {
            if (!m_Notifying)
                return;
            // Every input handler follows this pattern: it ignores programmatic changes, sets its
            // Touched flag, then lets NotifyChanged refresh the panel and raise StateChanged.
            AtLeastOnlineRuleActiveTouched = true;
            NotifyChanged(sender, e);
        }

        /// <summary>
        /// Whether the user changed the IsAvailable parameter.
        /// </summary>
        public bool IsAvailableTouched { get; set; } = false;
        public bool IsAvailable => cbIsAvailable.Checked;
        void OnIsAvailableStateChanged(Object sender, EventArgs e)
        {
            if (!m_Notifying)
                return;
            IsAvailableTouched = true;
            // The switch colour is refreshed here as well as later in NotifyChanged's call to
            // UpdatePanelsEnabledState.
            UpdateAtLeastOnlineView();
            NotifyChanged(sender, e);
        }

        /// <summary>
        /// Whether the user changed the NotAvailableNote parameter.
        /// </summary>
        public bool NotAvailableMessageTouched { get; set; } = false;
        /// <summary>
        /// Holds the bracketed multiple-values text when the entities' notes differed and the user
        /// left the box unedited; NotAvailableMessageTouched tells the two cases apart.
        /// </summary>
        public string NotAvailableMessage => tbNotAvailableMessage.Text;


        /// <summary>
		/// Whether the user changed the AtLeastOnlineValue parameter.
		/// </summary>
		public bool AtLeastOnlineTouched { get; set; } = false;
        /// <summary>
        /// Returns the raw box value whether it is a count or a percentage;
        /// AtLeastOnlineIsPercentage tells which.
        /// </summary>
        public decimal AtLeastOnlinePercentage => neAtLeastOnlineValue.Value;

        void OnAtLeastOnlineValueValueChanged(Object sender, EventArgs e)
        {
            if (!m_Notifying)
                return;
            AtLeastOnlineTouched = true;
            // The clamp runs before notifying, so StateChanged listeners already see a percentage
            // of at most 100.
            AdjustAtLeastOnline();
            NotifyChanged(sender, e);
        }

        public bool AtLeastOnlineIsPercentage => cbAtLeastOnlineValueIsPercentage.Checked;
        
        /// <summary>
        /// Caps the value at 100 while the percentage box is checked or indeterminate, so 250
        /// becomes 100. The change is made with notifications off, so this method marks the value
        /// touched itself. Counts above 100 are kept, up to the designer's Maximum.
        /// </summary>
        void AdjustAtLeastOnline()
        {
            bool notifying = m_Notifying;
            if (AtLeastOnlineIsPercentage && (neAtLeastOnlineValue.Value > 100))
            {
                AtLeastOnlineTouched = true;
                m_Notifying = false;
                neAtLeastOnlineValue.Value = 100;
                m_Notifying = notifying;
            }
        }

        void OnAtLeastOnlineIsPercentageCheckStateChanged(Object sender, EventArgs e)
        {
            if (!m_Notifying)
                return;
            AtLeastOnlineIsPercentageTouched = true;
            // Turning the percentage box on also clamps an existing value above 100.
            AdjustAtLeastOnline();
            NotifyChanged(sender, e);
        }
        /// <summary>
        /// Whether the user changed the AtLeastOnlineValueIsPercentage parameter.
        /// </summary>
        public bool AtLeastOnlineIsPercentageTouched { get; set; } = false;

        /// <summary>
        /// Whether the user changed the NoMoreThanOfflineRuleActive parameter.
        /// </summary>
        public bool NoMoreThanOfflineRuleActiveTouched { get; set; } = false;
        public bool NoMoreThanOfflineRuleActive => cbNoMoreThanOfflineIfRuleActive.Checked;
        void OnNoMoreThanOfflineIfRuleActiveCheckStateChanged(Object sender, EventArgs e)
        {
            if (!m_Notifying)
                return;
            NoMoreThanOfflineRuleActiveTouched = true;
            NotifyChanged(sender, e);
        }

        /// <summary>
        /// Whether the user changed the NoMoreThanOfflineValue parameter.
        /// </summary>
        public bool NoMoreThanOfflineTouched { get; set; } = false;
        public decimal NoMoreThanOfflinePercentage => neNoMoreThanOfflineValue.Value;

        void OnNoMoreThanOfflineValueValueChanged(Object sender, EventArgs e)
        {
            if (!m_Notifying)
                return;
            NoMoreThanOfflineTouched = true;
            AdjustNoMoreThanOffline();
            NotifyChanged(sender, e);
        }

        public bool NoMoreThanOfflineIsPercentage => cbNoMoreThanOfflineIsPercentage.Checked;

        /// <summary>
        /// Applies the same clamp as AdjustAtLeastOnline, for the offline value.
        /// </summary>
        void AdjustNoMoreThanOffline()
        {
            bool notifying = m_Notifying;
            if (NoMoreThanOfflineIsPercentage && (neNoMoreThanOfflineValue.Value > 100))
            {
                NoMoreThanOfflineTouched = true;
                m_Notifying = false;
                neNoMoreThanOfflineValue.Value = 100;
                m_Notifying = notifying;
            }
        }

        void OnNoMoreThanOfflineIsPercentageCheckStateChanged(Object sender, EventArgs e)
        {
            if (!m_Notifying)
                return;
            NoMoreThanOfflineIsPercentageTouched = true;
            AdjustNoMoreThanOffline();
            NotifyChanged(sender, e);
        }

        /// <summary>
        /// Whether the user changed the NoMoreThanOfflineValueIsPercentage parameter.
        /// </summary>
        public bool NoMoreThanOfflineIsPercentageTouched { get; set; } = false;

        /// <summary>
        /// Flag if user changed the OnlineCriteriaConmbinedRule
        /// </summary>
        public bool OnlineCriteriaCombiningRuleTouched { get; set; } = false;
        /// <summary>
        /// Every state other than rbCriteriaAndRadioButton checked reads as Or. This includes both
        /// buttons cleared after PopulateControls found differing rules.
        /// </summary>
        public Data.OnlineCriteriaCombiningRuleEnum OnlineCriteriaCombiningRule
        {
            get
            {
                if (rbCriteriaAndRadioButton.Checked)
                    return Data.OnlineCriteriaCombiningRuleEnum.And;
                else
                    return Data.OnlineCriteriaCombiningRuleEnum.Or;
            }
        }
        /// <summary>
        /// Both radio buttons share this handler. CheckedChanged fires for the button being cleared
        /// as well as for the one being checked, so one user click calls NotifyChanged twice.
        /// </summary>
        void OnRbCriteriaAndRadioButtonCheckedChanged(Object sender, EventArgs e)
        {
            if (!m_Notifying)
                return;
            OnlineCriteriaCombiningRuleTouched = true;
            NotifyChanged(sender, e);
        }
        /// <summary>
        /// Raised when not available message text changes
        /// </summary>
        void OnTbNotAvailableMessageTextChanged(Object sender, EventArgs e)
        {
            if (!m_Notifying)
                return;
            NotAvailableMessageTouched = true;
            NotifyChanged(sender, e);
            // Focus returns to the note box after the refresh that NotifyChanged runs.
            tbNotAvailableMessage.Focus();
        }
        #endregion
        #region OnControlChanged

        /// <summary>
        /// Execute this method whenever the value of a control was changed by the user.
        /// </summary>
        public void NotifyChanged(Object sender, EventArgs e)
        {
            if (!m_Notifying)
                return;
            if (m_Notifying)
            {
                // The sender must be the edited control because that control is removed from
                // m_ValueSelected. A sender that is not a Control skips that step but still
                // refreshes the panel and notifies.
                Control c = sender as Control;

                if (c != null)
                {
                    m_ValueSelected.Remove(c);

                    // The two radio buttons stand for one property, so editing either clears the
                    // mixed mark on both.
                    if (c == rbCriteriaAndRadioButton)
                    {
                       m_ValueSelected.Remove(rbCriteriaAndOnlyRadioButton);
                    }
                    if (c == rbCriteriaAndOnlyRadioButton)
                        m_ValueSelected.Remove(rbCriteriaAndRadioButton);

                }
                UpdatePanelsEnabledState();

                OnNotificationOfValueChange(); // anything could have changed
            }
        }
        /// <summary>
        /// Recalulate display
        /// </summary>
        void OnRecalculate(Object sender, EventArgs e)
        {
            // Runs on the case file's OnlineStatusDataRecalculated event to refresh the status
            // text, its colour and the counts.
            UpdateDataOnlineBowTieCaseFile();
        }
        #endregion

        #region UpdateDataOnlineBowTieCaseFile
        /// <summary>
        /// Shows the first entity's online status and subsystem counts, or a grey multiple-values
        /// status when the entities differ. A count that differs between entities becomes -1 and
        /// its label is left blank, so a mixed selection shows only the counts all entities share.
        /// </summary>
        void UpdateDataOnlineBowTieCaseFile()
        {
            string Term_CriteriaNotAvailableNote = "";

            if ((m_Entities == null) || (m_Entities.Count == 0))
            {
                label3.Text = Term_CriteriaNotAvailableNote;
                return;
            }
            Tordaza.BowTieXP.Data.BowTieCaseFile tCase = m_Entities[0].OwningBowTieCaseFile;
            // LoadEntities has already checked that every entity implements IHasOnlineCriteria, so
            // these as-casts yield non-null values.
            Data.IHasOnlineCriteria entity0 = m_Entities[0] as Data.IHasOnlineCriteria;
            bool isAvailable = entity0.IsAvailable;
            Data.OnlineStatus status = entity0.Status;
            bool isAmber = entity0.IsAmber;
            bool AtLeastOnlineRuleActive = entity0.AtLeastOnlineRuleActive;
            bool NoMoreThanOfflineRuleActive = entity0.NoMoreThanOfflineRuleActive;
            // The amber variant of the status colour is used when the first entity is flagged
            // amber.
            Color labelLon = isAmber ? status.Amber() : status.Color();
            string statusText = status.Text();
            // With both rules off and the entity available, the status is replaced by the
            // no-criteria text and colour; IsAvailable is taken from the first entity only.
            if (!AtLeastOnlineRuleActive && !NoMoreThanOfflineRuleActive && isAvailable)
            {
                statusText = UiText.OnlineCriteriaEditor_NoCriteriaSet;
                labelLon = BowTieCaseFile.ColorNoOnlineCriteriaSet;
            }
            int subSystemsOnlineCount = entity0.SubSystemsOnlineCount;
            int subSystemsOfflineCount = entity0.SubSystemsOfflineCount;
            int subSystemsUnknownCount = entity0.SubSystemsUnknownCount;
            foreach (Data.Entity e in m_Entities)
            {
                Data.IHasOnlineCriteria entity = e as Data.IHasOnlineCriteria;
                // A differing status or rule flag ends the scan: the status goes grey with the
                // multiple-values text and all three counts are blanked.
                if ((entity.Status != status)
                || (entity.AtLeastOnlineRuleActive != AtLeastOnlineRuleActive)
                || (entity.NoMoreThanOfflineRuleActive!= NoMoreThanOfflineRuleActive)
                )
                {
                    labelLon = System.Drawing.Color.Gray;
                    statusText = "[ " + UiText.RiskAssessmentsControl_MultipleValues + " ]";
                    subSystemsOnlineCount = -1;
                    subSystemsOfflineCount = -1;
                    subSystemsUnknownCount = -1;
                    break;
                }
                int subSystemsOnlineCount1 = entity.SubSystemsOnlineCount;
                int subSystemsOfflineCount1 = entity.SubSystemsOfflineCount;
                int subSystemsUnknownCount1 = entity.SubSystemsUnknownCount;
                // Counts are compared one at a time. Online counts of 3 and 5 give -1, shown
                // blank, while offline counts of 2 and 2 still show 2. Once a count is -1 it stays
                // -1, because no real count equals it.
                if (subSystemsOnlineCount != subSystemsOnlineCount1)
                    subSystemsOnlineCount = -1;
                if (subSystemsOfflineCount != subSystemsOfflineCount1)
                    subSystemsOfflineCount = -1;
                if (subSystemsUnknownCount != subSystemsUnknownCount1)
                    subSystemsUnknownCount = -1;
            }
            label3.Text = statusText;
            label3.ForeColor = labelLon;
            // Count labels use the fixed online, offline and unknown colours regardless of the
            // selection.
            lblSubSystemsStatusOnline1.ForeColor = Data.OnlineStatus.Online.Color();
            lblSubSystemsStatusOffline1.ForeColor = Data.OnlineStatus.Offline.Color();
            lblSubSystemsStatusUnknown1.ForeColor = Data.OnlineStatus.Unknown.Color();
            if (subSystemsOnlineCount >= 0)
                lblSubSystemsStatusOnline1.Text = subSystemsOnlineCount.ToString();
            else
                lblSubSystemsStatusOnline1.Text = "";
            if (subSystemsOfflineCount >= 0)
                lblSubSystemsStatusOffline1.Text = subSystemsOfflineCount.ToString();
            else
                lblSubSystemsStatusOffline1.Text = "";
            if (subSystemsUnknownCount >= 0)
                lblSubSystemsStatusUnknown1.Text = subSystemsUnknownCount.ToString();
            else
                lblSubSystemsStatusUnknown1.Text = "";
        }
        #endregion
	}
}
