using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    public sealed partial class HazardSelectionForm : Form
    {
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private static Tordaza.BowTieXP.Data.BowTieCaseFile caseFile;
        /// <summary>
        /// CaseFile must be assigned before construction, because PopulateHazardList reads its
        /// groups and terms. The order matters: the section check boxes must exist before
        /// SetColumnSortTypes and ValidateImportState, which reads sectionCheckBoxesList.
        /// </summary>
        public HazardSelectionForm()
        {
            DpiTools.PatchDpi(this);
            InitializeComponent();
            ApplyDpiChanges(this.GetDeviceDpi(), this.GetDeviceDpi());
            SuspendLayout();
            // Keeps the CheckedChanged handlers idle while the section boxes are filled in.
            // Without this, ValidateImportState would run while sectionCheckBoxesList is still
            // null.
            updateStateFromConfig = false;
            PopulateSectionsControl();
            SetColumnSortTypes();
            PopulateHazardList();
            ValidateImportState();

            ResumeLayout(true);
            updateStateFromConfig = true;
        }

        /// <summary>
        /// Built once and shared by every opening. The Include values written on confirm stay on
        /// these same instances.
        /// </summary>
        private static List<ReportSection> sectionTypes = ReportSection.CreateSections();

  /// <summary>
  /// Static, so checked and expanded states, and section choices, carry over to the next opening of
  /// the dialog within the same process.
  /// </summary>
  private static ViewState stateProvider = new ViewState();

        /****************************************************************************/
        /// <summary>
        /// Gets or (internal) Sets the case file.
        /// </summary>
        public static BowTieCaseFile CaseFile
        {
            get { return caseFile; }
            internal set { caseFile = value; }
        }

        internal ReportSection[] Sections { get; private set; }
        public Hazard[] SelectedHazards { get; private set; }

        #region DPI CODE

#if !MONO
        protected override void OnDpiChanged(DpiChangedEventArgs e)
        {

            base.OnDpiChanged(e);
            ApplyDpiChanges(e.DeviceDpiOld, e.DeviceDpiNew);
        }
#endif

        private void ApplyDpiChanges(int oldDpi, int newDpi)
        {
            // Rebuilt here because the check images are rendered at a fixed size.
            PopulateImageLists();

            // columns are DPI aware, were set in the designer using the base values
            hazardList.Columns[0].Width = this.From96Dpi(120);
            hazardList.Columns[1].Width = this.From96Dpi(225);
            hazardList.Columns[2].Width = this.From96Dpi(225);
            hazardList.Columns[3].Width = this.From96Dpi(175);
        }

        #endregion

        private void PopulateHazardList()
        {
            BowTieCaseFile casefile = HazardSelectionForm.CaseFile;

            // Populate column headers
            hazardList.Columns[0].Text = casefile.ToTerm("Code");
            hazardList.Columns[1].Text = casefile.ToTerm("Name");
            hazardList.Columns[2].Text = casefile.ToTerm("Hazard");
            hazardList.Columns[3].Text = casefile.ToTerm("Phase");

            foreach (BowTieGroup group in CaseFile.BowTieGroupContainer.BowTieGroups)
            {
                // Don't add item if it doesn't have any hazards
                if (!group.Hazards.Any()) continue;

                // Create a new row
                hazardList.BeginUpdate();
                ClvItem groupItem = new ClvItem();
                ClvItemSetColumns(groupItem);
                groupItem.SetItemRowColors(Color.DarkBlue, Color.White);
                groupItem.Font = new Font(groupItem.Font, FontStyle.Bold);
                // Groups start checked when no saved state exists. Image index 0 is unchecked, 1
                // checked and 2 mixed, following the order in PopulateImageLists.
                groupItem.ImageIndex = 1;
                groupItem.SubItems[1].Text = group.Name;
                hazardList.Items.Add(groupItem);
                groupItem.Tag = group;

                Guid itemGuid = group.Guid;
                // Looks up saved state by entity Guid, not by row position, so reordered or new
                // groups still match.
                NodeState groupItemState = stateProvider.nodeStates.FirstOrDefault(itemState => itemState.Guid == itemGuid);
                if (groupItemState != null)
                {
                    groupItem.Expanded = groupItemState.Expanded;
                    groupItem.ImageIndex = groupItemState.Checked ? 1 : 0;
                }
                else
                {
                    groupItem.Expanded = true;
                }

                // Go through all the hazards
                foreach (Hazard haz in group.Hazards)
                {
                    // Create a new row
                    ClvItem item = new ClvItem();
                    ClvItemSetColumns(item);

                    item.SubItems[0].Text = haz.Code;
                    item.SubItems[1].Text = haz.Name;
                    item.SubItems[2].Text = haz.TopEvent;
                    // A hazard with no phase gets a blank white cell instead of the phase colours.
                    if (!haz.BuildPhase.IsNullValue)
                    {
                        item.SubItems[3].Text = haz.BuildPhase.Description;
                        item.SubItems[3].BackColor = haz.BuildPhase.Color;
                        item.SubItems[3].ForeColor = haz.BuildPhase.TextColor;
                    }
                    else
                    {
                        item.SubItems[3].Text = "";
                        item.SubItems[3].BackColor = Color.White;
                        item.SubItems[3].ForeColor = Color.Black;
                    }

                    // Check boxes for certain hazards
                    item.ImageIndex = 1;
                    item.Tag = haz;

                    Guid itemHazardGuid = haz.Guid;
                    // Hazards default to checked unless a saved NodeState says otherwise.
                    NodeState hazardItemState = stateProvider.nodeStates.FirstOrDefault(itemState => itemState.Guid == itemHazardGuid);
                    if (hazardItemState != null)
                    {
                        item.ImageIndex = hazardItemState.Checked ? 1 : 0;
                    }

                    groupItem.Items.Add(item);
                }
                hazardList.EndUpdate();
            }
        }


        /// <summary>
        /// Pads every row to the column count, so SubItems[0] to SubItems[3] can be indexed
        /// directly.
        /// </summary>
        private void ClvItemSetColumns(ClvItem item)
        {
            while (item.SubItems.Count < hazardList.Columns.Count) item.SubItems.Add(new ClvSubItem(""));
        }

        private void SetColumnSortTypes()
        {
            codeHeader.SortDataType = SortDataType.String;
            hazardBuildPhase.SortDataType = SortDataType.String;
            nameHeader.SortDataType = SortDataType.String;
            hazardTopEventHeader.SortDataType = SortDataType.String;
        }

        private bool AreAnyItemsChecked()
        {
            return AreAnyItemsChecked(hazardList.Items);
        }

        private bool AreAnyItemsChecked(ClvItemCollection items)
        {
            foreach (ClvItem item in items)
            {
                // A checked group row counts here as well as a checked hazard row.
                if (item.ImageIndex == 1) return true;

                if (AreAnyItemsChecked(item.Items)) return true;
            }
            return false;
        }

        private void PopulateSectionsControl()
        {
            int y = 0;
            List<CheckBox> sectionCheckBoxes = new List<CheckBox>();
            foreach (ReportSection section in sectionTypes)
            {
                Type sectionType = section.GetType();
                bool enabled = true;
                // An empty map means no earlier closing, so every section starts checked. Once
                // state exists, a section type missing from it starts unchecked.
                if (stateProvider.sectionChecked.Any())
                {
                    if (!stateProvider.sectionChecked.TryGetValue(sectionType, out enabled)) enabled = false;
                }
                CheckBox sectionCheckBox = GenerateSectionCheckBox(section);
                // This overrides the section.Include value set in GenerateSectionCheckBox.
                sectionCheckBox.Checked = enabled;
                sectionCheckBox.Height = this.From96Dpi(22);
                sectionCheckBox.Location = new Point(0, y);
                // At 96 DPI the rows sit at y = 0, 23, 46, and so on.
                y += sectionCheckBox.Height + this.From96Dpi(1);
                sectionCheckBoxes.Add(sectionCheckBox);
            }
            sectionCheckBoxesList = sectionCheckBoxes.ToArray();
            sectionSelectorPanel.Controls.AddRange(sectionCheckBoxesList);
        }

        private CheckBox GenerateSectionCheckBox(ReportSection section)
        {
            CheckBox checkBox = new CheckBox();
            checkBox.Tag = section;
            // Named after the section type, so each section's box gets its own name.
            checkBox.Name = nameof(checkBox) + section.GetType().Name;
            checkBox.Text = CaseFile == null ? section.Text : CaseFile.ToTerm(section.Text);
            checkBox.Checked = section.Include;
            checkBox.UseVisualStyleBackColor = true;
            checkBox.AutoSize = true;
            checkBox.CheckedChanged += sectionCheckBox_CheckedChanged;
            return checkBox;
        }

        #region SAVE AND RESTORE SETTINGS

        /// <summary>
        /// Runs on every close, including Cancel, so unconfirmed choices are remembered too.
        /// </summary>
        private void SaveFormSettings(object sender, FormClosingEventArgs e)
        {
            stateProvider.SaveState(this, hazardList, sectionCheckBoxesList);
        }

        #endregion

        #region SELECTOR CODE

        private void hazardList_ItemIconClick(object sender, ClvEventArgs e)
        {
            if (!updateStateFromConfig) return;

            // Get the hazard that was clicked
            ClvSubItem subItem = hazardList.GetItemUnderMouse();

            // which thing was clicked?
            if (subItem == null || subItem.Item == null) return;

            hazardList.BeginUpdate();

            // get the first column item
            ClvItem item = subItem.Item;
            // Only rows tagged with an Entity, meaning groups or hazards, toggle. Only indexes 0
            // and 1 are swapped.
            if (item.Tag is Entity)
            {
                // Toggle check state
                int checkState = item.ImageIndex;
                if (checkState == 0) checkState = 1;
                else if (checkState == 1) checkState = 0;
                item.ImageIndex = checkState;

                // if a group, toggle all hazards in that group
                if (item.Tag is BowTieGroup)
                {
                    // Only the group's direct children follow the group's new state.
                    foreach (ClvItem itemForHazard in item.Items)
                    {
                        itemForHazard.ImageIndex = checkState;
                    }
                }
            }

            hazardList.EndUpdate();

            ValidateImportState();
        }

        private void includeAllCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!updateStateFromConfig) return;

            // Suppresses reentrant handlers during the bulk change. ValidateImportState then runs
            // once afterwards.
            updateStateFromConfig = false;

            if (includeAllCheckBox.Checked)
                CheckEntities(hazardList.Items);
            else
                UncheckEntities(hazardList.Items);

            updateStateFromConfig = true;

            ValidateImportState();
        }

        public void CheckEntities(ClvItemCollection items)
        {
            foreach (ClvItem item in items)
            {
                if (item.Tag is Entity) item.ImageIndex = 1;

                CheckEntities(item.Items);
            }
        }

        public void UncheckEntities(ClvItemCollection items)
        {
            foreach (ClvItem item in items)
            {
                if (item.Tag is Entity) item.ImageIndex = 0;

                UncheckEntities(item.Items);
            }
        }

        private void includeAndCloseButton_Click(object sender, EventArgs e)
        {
            if (!updateStateFromConfig) return;

            // Get all the section types and save to the list
            List<ReportSection> tempSections = new List<ReportSection>();

            foreach (CheckBox cBox in sectionCheckBoxesList)
            {
                var cBoxSection = cBox.Tag as ReportSection;

                if (cBoxSection != null)
                {
                    // Writes the choice back onto the shared static section instances.
                    cBoxSection.Include = cBox.Checked;
                    tempSections.Add(cBoxSection);
                }
            }

            Sections = tempSections.ToArray();

            // And save the hazards that are checked
            List<Hazard> hazards = new List<Hazard>();
            // Only hazard rows are collected. A group's own check state is not used here.
            AddCheckedHazards(hazardList.Items, hazards);
            SelectedHazards = hazards.ToArray();

            DialogResult = DialogResult.OK;
        }

        private void AddCheckedHazards(ClvItemCollection items, List<Hazard> hazards)
        {
            foreach (ClvItem item in items)
            {
                if (item.ImageIndex == 1 && item.Tag is Hazard)
                {
                    Hazard hazard = (Hazard) item.Tag;
                    hazards.Add(hazard);
                }

                AddCheckedHazards(item.Items, hazards);
            }
        }

        private void sectionCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!updateStateFromConfig) return;

            ValidateImportState();
        }

        private void ValidateImportState()
        {
            bool anySectionIncluded = sectionCheckBoxesList.Any(x => x.Checked);
            bool anyHazardIncluded = AreAnyItemsChecked();

            bool buttonEnabled = anySectionIncluded && anyHazardIncluded;

            includeAndCloseButton.Enabled = buttonEnabled;
        }

        #endregion

        private void PopulateImageLists()
        {
            // The 16-pixel base size is scaled for the current DPI. This runs on every DPI change.
            Size size = this.From96Dpi(new Size(16, 16));

            // Set up the image list
            ImageList newImageList = new ImageList();
            newImageList.ImageSize = size;
            newImageList.ColorDepth = ColorDepth.Depth32Bit;

            // Images need to be DPI-aware so we have to handcode it
            newImageList.Images.Add(CheckBoxRendererExtensions.CreateImage(System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal, 16, this.Handle));
            newImageList.Images.Add(CheckBoxRendererExtensions.CreateImage(System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal, 16, this.Handle));
            newImageList.Images.Add(CheckBoxRendererExtensions.CreateImage(System.Windows.Forms.VisualStyles.CheckBoxState.MixedNormal, 16, this.Handle));

            hazardList.SmallImageList = newImageList;
            hazardList.SelectedImageList = newImageList;

            // Disposed only after the list view has switched to the new list, so the old images
            // are no longer in use.
            imageList?.Dispose();

            imageList = newImageList;
        }
    }
}
