namespace BowTieReports {
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using Tordaza.Windows.Forms;


    #endregion

    /// <summary>
    /// The status bar seen at the bottom of BowTieXP with a text field on the left and a status icon on the right. 
    /// </summary>
    public sealed class GroupStatusBar : UserControl {

        private Label statusLabel;
        private ToolTip toolTipControl;
        private Button statusImageButton;

        // Some groupings parameters: 
        private Dictionary<string, List<Tordaza.BowTieXP.Data.Entity>> _editingGroupContents = new Dictionary<string, List<Tordaza.BowTieXP.Data.Entity>>();
        private string _editedGroupKey = "";
        private string _editedEntityID = "";
        private Tordaza.BowTieXP.Data.Entity _editedEntity = null;
        private int _editedGroupCount = 0;

        private IContainer components = null;

        /// <summary>
        /// Create a new control
        /// </summary>
        public GroupStatusBar() {
            InitializeComponent();
            Text = "";
            // This must come after InitializeComponent, because the tooltip and button are created
            // there.
            SetTooltipText("");
            SetScaledConstants(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew) {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            SetScaledConstants(deviceDpiOld, deviceDpiNew);
        }

        /// <summary>
        /// Only the new DPI is used. The image is requested at a logical size of 16 for that DPI.
        /// </summary>
        private void SetScaledConstants(int pDeviceDpiOld, int pDeviceDpiNew) {
            statusImageButton.UpdateOptionalImageFromSvg(16, pDeviceDpiNew);
        }

        /// <summary>
        /// Alignment to use for the text
        /// </summary>
        public ContentAlignment TextAlignment {
            get {
                return statusLabel.TextAlign;
            }
            set {
                statusLabel.TextAlign = value;
            }
        }

        public override string Text {
            get {
                return statusLabel.Text;
            }
            // The button is only shown and clickable while there is status text.
            set {
                statusLabel.Text = value;
                if (string.IsNullOrEmpty(statusLabel.Text)) {
                    statusImageButton.Visible = false;
                    statusImageButton.Enabled = false;
                } else {
                    statusImageButton.Visible = true;
                    statusImageButton.Enabled = true;
                }
            }
        }

        /// <summary>
        /// This is a method for showing how many BowTieXP elements are selected
        /// In cases where the currentlySelected list contains more than 1 element, the statuslabel text is replaced
        /// </summary>
        public void ShowSelectionStatus( List<Tordaza.BowTieXP.Data.Entity> currentlySelected) {

            Text = "";
            if (currentlySelected == null) return;
            // An empty, null or single selection leaves the text empty, which also hides and
            // disables the status button.
            if (currentlySelected.Count <= 1) return;

            // This must run before IsEditedGroup, which reads the register dictionary that this
            // call collects from the first selected entity.
            SetCurrentEntity(currentlySelected[0]);

            // Set the formatting of the display to red and bold
            ForeColor = Color.Red;
            Label systemDefaultLabel = new Label(); // We need to know what the windows font size etc is
            this.Font = new Font(systemDefaultLabel.Font, systemDefaultLabel.Font.Style | FontStyle.Bold);
            String label = "";
            // Display group identifier
            if (IsEditedGroup(currentlySelected)) label = UiText.StatusLabelControl_Group + StringTable.GetResourceString(3451);
            string selectedLabel = string.Format(StringTable.GetResourceString(349576) + UiText.StatusLabelControl_Selected, currentlySelected.Count, currentlySelected[0].GetPluralTypeDescription(), label); 
            Text = selectedLabel;
        }

        public void ClearCurrentGroup() {
            _editingGroupContents.Clear();
            _editedGroupKey = "";
            _editedEntityID = "";
            _editedEntity = null;
            _editedGroupCount = 0;
        }

        /// <param name="pEditingEntity"></param>
        public void SetCurrentEntity(Tordaza.BowTieXP.Data.Entity pEditingEntity) {
            // Clearing first means an unsupported entity or a disabled feature leaves
            // _editedEntity null, so ShowGroupEditorInfo returns an empty string.
            ClearCurrentGroup();
            if (FeatureFlags.Options.GroupEndpointMode == false) return;
            if (!(pEditingEntity is Tordaza.BowTieXP.Data.Action || pEditingEntity is Tordaza.BowTieXP.Data.BowTieControl || pEditingEntity is Tordaza.BowTieXP.Data.Threat || pEditingEntity is Tordaza.BowTieXP.Data.Consequence)
                && !(pEditingEntity is Tordaza.BowTieXP.Data.EscalationFactor)
                ) return;
            _editedEntity = pEditingEntity;
            _editedGroupKey = getEntityKey(_editedEntity);
            _editedEntityID = pEditingEntity.Text;
            _editingGroupContents = GetGlobalDictionary();
            // When the key has no entry, _editedGroupCount stays 0 and no group message is shown.
            if (_editingGroupContents.ContainsKey(_editedGroupKey)) {
                _editedGroupCount = _editingGroupContents[_editedGroupKey].Count;
            }
        }

        private string ShowGroupEditorInfo() {
            if (_editedEntity == null) return string.Empty;
            // The key is read again because editing may have changed it since SetCurrentEntity
            // captured _editedGroupKey; a difference means the entity is moving to another group.
            string nowKey = getEntityKey(_editedEntity);
            if (nowKey == _editedGroupKey) {
                string txt = "";
                txt = UiText.StatusLabelControl_FromTheGroupOf0OnlyThis1IsBeingEdited;
                if (_editedGroupCount > 1) return string.Format(txt, _editedGroupCount, _editedEntity.GetTypeDescription());
                return string.Empty;
            }

            int joiningCount = 0;
            // The lookup uses the dictionary captured at SetCurrentEntity, so it reflects groups
            // as they were when editing began.
            if (_editingGroupContents.ContainsKey(nowKey)) joiningCount = _editingGroupContents[nowKey].Count;
            if (joiningCount == 1) {
                return string.Format(UiText.StatusLabelControl_AboutToJoinAGroupTogetherWithOneOther0, _editedEntity.GetTypeDescription());
            } else if (joiningCount > 1) {
                return string.Format(UiText.StatusLabelControl_AboutToJoinANewGroupTogetherWith0Other1, joiningCount, _editedEntity.GetPluralTypeDescription());
            } else {
                if (_editedGroupCount > 1) return string.Format(UiText.StatusLabelControl_AboutToLeaveTheGroup0, limitChars(_editedGroupKey, 25));
                return "";
            }
        }

        #region Horrors

        /// <summary>
        /// Returns the register key of the entity, or an empty string if it has none.
        /// </summary>
        private string getEntityKey(Tordaza.BowTieXP.Data.Entity pEntity) {
            if (pEntity == null) return "";
            if (pEntity is Tordaza.BowTieXP.Data.Action) {
                return ((Tordaza.BowTieXP.Data.Action)pEntity).GetRegisterKey();
            } else if (pEntity is Tordaza.BowTieXP.Data.BowTieControl) {
                return ((Tordaza.BowTieXP.Data.BowTieControl)pEntity).GetRegisterKey();
            } else if (pEntity is Tordaza.BowTieXP.Data.Threat) {
                return ((Tordaza.BowTieXP.Data.Threat)pEntity).GetRegisterKey();
            } else if (pEntity is Tordaza.BowTieXP.Data.Consequence) {
                return ((Tordaza.BowTieXP.Data.Consequence)pEntity).GetRegisterKey();
            } else if (pEntity is Tordaza.BowTieXP.Data.EscalationFactor) {
                return ((Tordaza.BowTieXP.Data.EscalationFactor)pEntity).GetRegisterKey();
            }
            return "";
        }

        /// <summary>
        /// Returns a dictionary of register keys vs the list of entities that belong to that register entry,
        /// as collected for the entity being edited.
        /// </summary>
        private Dictionary<string, List<Tordaza.BowTieXP.Data.Entity>> GetGlobalDictionary() {
            Dictionary<string, List<Tordaza.BowTieXP.Data.Entity>> result = new Dictionary<string, List<Tordaza.BowTieXP.Data.Entity>>();
            if (_editedEntity == null) return result;

            List<string> registerGroup = new List<string>();
            Tordaza.BowTieXP.Data.Entity g = _editedEntity;
            Tordaza.BowTieXP.Data.Entity.GetRegister(g, registerGroup, result);    
            return result;
        }

        /// <summary>
        /// Returns whether all entities provided share one register key and together make up the whole group of that key.
        /// 
        /// Should see GetGlobalDictionary(), GetSameEndpoint()
        /// </summary>
        /// <param name="pEntityList"></param>
        /// <returns></returns>
        private bool IsEditedGroup(List<Tordaza.BowTieXP.Data.Entity> pEntityList) {
            if (FeatureFlags.Options.GroupEndpointMode == false) return false;

            if (pEntityList == null) return false;
            if (pEntityList.Count <= 1) return false;

            string joiningKey = GetSameEndpoint(pEntityList);
            if (joiningKey == "") return false;

            // Starting at -1 means a key missing from the dictionary can never match the selection
            // size, which is at least 2 here.
            int joiningCount = -1;
            if (_editingGroupContents.ContainsKey(joiningKey)) joiningCount = _editingGroupContents[joiningKey].Count;
            // True only when the selection is the whole group. For example, 3 selected entities
            // sharing a key whose group holds 3 gives true, but a group of 4 gives false.
            return joiningCount == pEntityList.Count;
        }


        /// <summary>
        /// Returns the register key that each entity provided refers to, or an empty string if they are not all the same.
        /// Note, this makes no checks on whether the register parent is appropriate to the entities, but rather
        /// whether they all have the same parent
        /// 
        /// Should see getEntityKey()
        /// </summary>
        /// <param name="pEntityList"></param>
        /// <returns></returns>
        private string GetSameEndpoint(List<Tordaza.BowTieXP.Data.Entity> pEntityList) {
            if (pEntityList == null) return "";
            if (pEntityList.Count <= 1) return "";
            string sameEndpoint = getEntityKey(pEntityList[0]);
            // An entity without a register key never forms a group, so an empty first key ends the
            // check at once.
            if (sameEndpoint == "") return sameEndpoint;

            foreach (Tordaza.BowTieXP.Data.Entity item in pEntityList) {
                string this_endpoint = getEntityKey(item);
                if (this_endpoint != sameEndpoint) return "";
            }
            return sameEndpoint;
        }
        #endregion


        #region Endorphins

        public void RefreshStatus() {
            string txt =  "" ;
            if (FeatureFlags.Options.GroupEndpointMode == false) {
                Text = txt;
                return;
            }
            txt = ShowGroupEditorInfo();
            // Colour and font are only reset when the message changes. The text is blue while the
            // key is unchanged and red once it differs.
            if (Text != txt) {
                Color col = Color.Blue;
                if (getEntityKey(_editedEntity) != _editedGroupKey) col = Color.Red;
                this.ForeColor = col;
                Label systemDefaultLabel = new Label(); // We need to know what the windows font size etc is
                // A fresh Label supplies the default system font, so the bold font set by
                // ShowSelectionStatus does not carry over.
                this.Font = new Font(systemDefaultLabel.Font, systemDefaultLabel.Font.Style);
                Text = txt;
            }
        }


        /// <summary>
        /// For example, a 30-character key becomes its first 25 characters plus "...", which is 28
        /// characters in all.
        /// </summary>
        private string limitChars(string value, int maxChars) {
            if (value.Length > maxChars) return value.Substring(0, maxChars) + "..."; else return value;
        }

        /// <summary>
        /// Set the text to be used for the tooltip of the status button
        /// </summary>
        /// <param name="value"></param>
        public void SetTooltipText(string value) {
            toolTipControl.SetToolTip(this.statusImageButton, value);
        }

        /// <summary>
        /// Raised when the status button is clicked
        /// </summary>
        public event EventHandler StatusChanged;

        private void statusImageButton_Click(object sender, EventArgs e) {
            // The handler is copied to a local so that an unsubscribe between the null check and
            // the call cannot cause a null reference.
            EventHandler handler = StatusChanged;
            if (handler != null) handler(this, new EventArgs());
        }
        #endregion

        protected override void Dispose(bool disposing) {
            // components owns the tooltip, so disposing it releases the tooltip too.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(GroupStatusBar));
            statusLabel = new Label();
            toolTipControl = new ToolTip(components);
            statusImageButton = new Button();
            this.SuspendLayout();
            resources.ApplyResources(statusLabel, StringTable.GetResourceString(173912));
            statusLabel.Name = StringTable.GetResourceString(173912);
            resources.ApplyResources(statusImageButton, StringTable.GetResourceString(349599));
            statusImageButton.FlatAppearance.BorderColor = SystemColors.ControlDark;
            statusImageButton.FlatAppearance.BorderSize = 0;
            statusImageButton.Name = StringTable.GetResourceString(349599);
            statusImageButton.Tag = StringTable.GetResourceString(157267);
            statusImageButton.UseVisualStyleBackColor = true;
            statusImageButton.Click += new EventHandler(statusImageButton_Click);
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(statusLabel);
            this.Controls.Add(statusImageButton);
            this.Name = StringTable.GetResourceString(349620);
            resources.ApplyResources(this, StringTable.GetResourceString(1508));
            this.ResumeLayout(false);
        }
    }
}
