/*
 * Edits one or more selected hazards on a set of tab pages and pairs each editing control with a
 * localized caption in a map that callers read through BindingManager. The constructor builds the
 * controls, fills that map, drops the criteria tab when its feature flag is off, and registers the
 * editor. LoadEntities is the main entry point. It stores the selection, shows or hides the
 * references tab and the server panels according to the case file's server checkout, applies
 * case-file terms to captions, passes the hazards to the risk assessments control and decides
 * whether that control is editable. The valueChangeEnabled flag mutes the risk checkbox handler
 * while loading runs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Controls;
using Tordaza.Windows.Forms;

using BowTieServer.Shared.Cfe;

namespace ActionEnumeration
{
    internal sealed partial class HazardEditor : UserControl, IEntityEditor
    {
        #region variables
        /// <summary>
        /// Backing field for EntityEditorHelper. LoadEntities reads its IsReadOnly without a null
        /// check, so it must be assigned before the first load.
        /// </summary>
        private EditorHelper entityEditorHelper;

        /// <summary>
        /// Backing field for IsReadOnly; true means the editor is read-only.
        /// </summary>
        private bool editingFlag = false;
        /// <summary>
        /// Filled once by CurrentTabControls and handed out unchanged by BindingManager.
        /// </summary>
        private ControlCaptionMap controlTags = new ControlCaptionMap();
        /// <summary>
        /// The list passed to the last LoadEntities call, or null before the first load and after
        /// Reset. FollowLinkClicked and RiskHasBeenSetFromConsequences both read it.
        /// </summary>
        private List<Entity> selectedHazards = null;

        /// <summary>
        /// LoadEntities sets this to false for its whole run, so value changes raised while
        /// controls are filled do not toggle the risk assessments.
        /// </summary>
        bool valueChangeEnabled = true;
        /// <summary>
        /// Starts true because the designer adds tabPageReferences to the tab control.
        /// FillTabbedPages keeps it in step with the page's presence, and ApplyCaseFileTerms only
        /// sets the page's title while it is shown.
        /// </summary>
        bool referencesTabShown = true;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public HazardEditor()
            : base()
        {
            // Must run first, because the steps below use the controls it creates.
            InitializeComponent();
            InitializeComponentPostWinformDesigner();
            // Passing the same DPI twice loads the picture box image once at startup.
            OnDpiChangedBeforeParent(this.GetDeviceDpi(), this.GetDeviceDpi());
            // Subscribed after setup, so designer-time value assignments do not reach the handler.
            boolEditSetRisk.ValueChanged += new EventHandler(boolEditSetRisk_ValueChanged);
        }

        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            // The base class rescales first, then the server-fetching image is rebuilt for the new
            // DPI.
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);

            OnDpiChangedBeforeParent(deviceDpiOld, deviceDpiNew);
        }

        private void OnDpiChangedBeforeParent(int deviceDpiOld, int deviceDpiNew)
        {
            // 32 matches the picture box's designed 32 by 32 size.
            pictureBoxServerFetching.UpdateOptionalImageFromSvg(32);
        }

        private void InitializeComponentPostWinformDesigner()
        {
            CurrentTabControls();
            // The criteria tab is removed from view, but its controls stay registered in
            // controlTags.
            if (!FeatureFlags.Options.CriteriaEnabled)
                tabControlEditorTabs.TabPages.Remove(tabPageSD);
            EditorRegistry.Register(this);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Only when this configuration option is set does the location field take focus on
            // load.
            if (Config.Inst.DoNotCodeFocusIfNotMandatory)
                txtEditLocation.Select();
        }

        /// <summary>
        /// Gets/sets whether the editor is in editing (read-only) mode
        /// </summary>
        public bool IsReadOnly
        {
            get { return editingFlag; }
            // Pushes the mode to the risk assessments control and to ControlStateHelper. This is
            // separate from EntityEditorHelper.IsReadOnly, which LoadEntities uses for the tag
            // field.
            set
            {
                if (value)
                {
                    editingFlag = true;
                    riskAssessmentsControl.SetReadOnly(true);
                    ControlStateHelper.SetReadOnly(this, EntityEditorHelper);
                }
                else
                {
                    editingFlag = false;
                    riskAssessmentsControl.SetReadOnly(false);
                    ControlStateHelper.ClearReadOnly(this, EntityEditorHelper);
                }
            }
        }

        public void Reset()
        {
            // After this, RiskHasBeenSetFromConsequences returns false until LoadEntities is called
            // again.
            selectedHazards = null;
            riskAssessmentsControl.ClearEntities();
        }

        /// <summary>
        /// Registers the controls on the tabs with their tags.
        /// </summary>
        private void CurrentTabControls()
        {
            // Each entry pairs a control with a caption fetched from StringTable by id. The risk
            // assessments control gets an empty caption.
            controlTags.Add(txtEditHazardDescription, StringTable.GetResourceString(93651));
            controlTags.Add(txtEditLocation, StringTable.GetResourceString(5162));
            controlTags.Add(txtEditComments, StringTable.GetResourceString(14444));
            controlTags.Add(txtEditECRMarea, StringTable.GetResourceString(160640));
            controlTags.Add(categoryEdit, StringTable.GetResourceString(21996));
            controlTags.Add(dropDownEditKeeper, StringTable.GetResourceString(21987));
            controlTags.Add(dropDownTreeEditHazardType, StringTable.GetResourceString(185671));
            controlTags.Add(txtEditHazardTag, StringTable.GetResourceString(185694));
            controlTags.Add(boolEditSetRisk, StringTable.GetResourceString(341535));
            controlTags.Add(riskAssessmentsControl, "");
            controlTags.Add(txtEditReferences, StringTable.GetResourceString(293393));
            controlTags.Add(dropDownTreeEditSignedOffBy, StringTable.GetResourceString(93894));
            controlTags.Add(dropDownEditSignOffStatus, StringTable.GetResourceString(341578));
            controlTags.Add(txtEditSignOffComments, StringTable.GetResourceString(93749));
            controlTags.Add(boolEditIsGlobal, StringTable.GetResourceString(93685));
            controlTags.Add(dateEditSignOffDate, StringTable.GetResourceString(93726));
            controlTags.Add(dropDownDocumentStatus, StringTable.GetResourceString(341599));
            controlTags.Add(txtEditDocumentNumber, StringTable.GetResourceString(341648));
            controlTags.Add(txtEditLibraryReference, StringTable.GetResourceString(341681));
            controlTags.Add(dropDownEditRevisionNumber, StringTable.GetResourceString(341714));
            controlTags.Add(txtEditRevisionDate, StringTable.GetResourceString(246652));
            controlTags.Add(txtEditLastReviewedBy, StringTable.GetResourceString(246679));
            controlTags.Add(dateEditLastReviewDate, StringTable.GetResourceString(246712));
            controlTags.Add(txtEditRevisionAuthoriser, StringTable.GetResourceString(246741));
            controlTags.Add(txtEditRevisionDescription, StringTable.GetResourceString(246774));
            controlTags.Add(listEditIntendedPurposes, StringTable.GetResourceString(332811));
            controlTags.Add(dropDownCatalogueHazard, StringTable.GetResourceString(10559));
            controlTags.Add(doubleEditHazardEffectiveness, StringTable.GetResourceString(15302));
            controlTags.Add(txtEditHazEffAndCredCategory, StringTable.GetResourceString(15357));
            controlTags.Add(txtEditCurrentRiskLevel, StringTable.GetResourceString(15400));
            controlTags.Add(txtEditHazEffAndMaxCredCategory, StringTable.GetResourceString(15515));
            controlTags.Add(txtEditFutureRiskLevel, StringTable.GetResourceString(15558));

            // These two controls get their option lists from the handlers below. The handlers
            // receive the case file and the control being filled.
            listEditIntendedPurposes.CustomFillAction = new Action<BowTieCaseFile, ListEdit>(listEditIntendedPurposes_CustomFillAction);
            dropDownCatalogueHazard.CustomFillAction = new Action<BowTieCaseFile, DropDownEdit>(dropDownCatalogueHazard_CustomFillAction);
        }

        public ControlCaptionMap BindingManager
        {
            get { return controlTags; }
        }

        public TabControl Tabs
        {
            get { return tabControlEditorTabs; }
        }

        /// <summary>
        /// Gets/sets theEntityEditorHelper
        /// </summary>
        public EditorHelper EntityEditorHelper
        {
            get { return entityEditorHelper; }
            set { entityEditorHelper = value; }
        }

        /// <summary>
        /// Sets tab titles from UiText and derives two captions from the case file's own terms.
        /// </summary>
        void ApplyCaseFileTerms(BowTieCaseFile caseFile)
        {
            tabPageGeneral.Text = UiText.HazardEditor_tabPageGeneralText;
            tabPageSignOff.Text = UiText.HazardEditor_tabPageSignOffText;
            tabPageRAs.Text = UiText.ConsequenceEditor_GroupBoxRiskAssessmentsText;
            tabPageHeadersFooters.Text = UiText.HazardEditor_tabPageHeadersFootersText;
            tabPageRevisionInfo.Text = UiText.HazardEditor_tabPageRevisionInfoText;
            tabPageOther.Text = UiText.Hazardeditor_Other;
            if (referencesTabShown)
            {
                // If the term lookup throws, the exception is swallowed and the references tab
                // keeps its previous title.
                try
                {
                    tabPageReferences.Text = caseFile.ToTerm(StringTable.GetResourceString(341480));
                }
                catch
                {
                }
            }
            linkLabelBowtieServer.Text = UiText.HazardEditor_BowtieServerReviewInformation;

            // The Hazard property description is looked up first and then passed through ToTerm to
            // produce the label text.
            string hazardDescriptionTerm = caseFile.GetPropertyDescription(typeof(Hazard), StringTable.GetResourceString(15087));
            labelMaxHazEffAndCredCategory.Text = caseFile.ToTerm(hazardDescriptionTerm);
        }

        private void FillTabbedPages(List<Entity> hazards)
        {
            // A null or empty selection returns at once, so the tabs and panels keep whatever
            // state the previous load left.
            if (hazards == null || hazards.Count == 0) return;

            // Only the first hazard's case file is checked, and its result applies to the whole
            // selection.
            var checkedOutToMe = hazards[0].OwningBowTieCaseFile.HasBowTieServerCheckout;
            if (!checkedOutToMe && referencesTabShown)
            {
                tabControlEditorTabs.TabPages.Remove(tabPageReferences);
                referencesTabShown = false;
            }

            if (checkedOutToMe && !referencesTabShown)
            {
                // Index 2 puts the page back after General and Risk Assessments, its place in the
                // designer order.
                tabControlEditorTabs.TabPages.Insert(2, tabPageReferences);
                referencesTabShown = true;
            }

            //Hides the sign-off panel and shows the server panel if this file is checked out from the server.
            panelServerCheckInAndOut.Visible = !checkedOutToMe;

            if (checkedOutToMe)
            {
                // The button panel copies the sign-off panel's location, size, anchor and dock so
                // it sits exactly where the hidden panel was.
                panelCheckInOutButtons.Location = panelServerCheckInAndOut.Location;
                panelCheckInOutButtons.Size = panelServerCheckInAndOut.Size;
                panelCheckInOutButtons.Anchor = panelServerCheckInAndOut.Anchor;
                panelCheckInOutButtons.Dock = panelServerCheckInAndOut.Dock;
                // Enabled only for a single hazard, since the link handler opens the first
                // selected hazard.
                panelCheckInOutButtons.Enabled = hazards.Count == 1;
            }

            panelCheckInOutButtons.Visible = checkedOutToMe;
        }

        private void FollowLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens documentation for the first hazard in the current selection.
            CurrentSession.ShowFullDocumentationForCurrentLink(selectedHazards[0]);
        }

        /// <summary>
        /// makes the risk assessments read-only when the checkbox is set
        /// </summary>
        void boolEditSetRisk_ValueChanged(object sender, EventArgs e)
        {
            // Ignored while LoadEntities is loading values.
            if (!valueChangeEnabled) return;

            object propValue = boolEditSetRisk.Value;
            if (propValue != null)
            {
                // A null Value leaves the risk assessments unchanged. A checked box makes them
                // read-only.
                bool status = Convert.ToBoolean(propValue);

                SetRiskAssessmentsEnabled(!status);
            }
        }

        private void dropDownCatalogueHazard_CustomFillAction(BowTieCaseFile sender, DropDownEdit ddn)
        {
            EditorHelper h = EntityEditorHelper;

            // Only a single selection gets options. No helper, no selection, or several selected
            // hazards clear and disable the list.
            if (h?.CurrentSelectedEntities?.Count == 1)
            {
                var haz = (Hazard)EntityEditorHelper?.CurrentSelectedEntities[0];

                bool b = !haz.HasLocalHazard;

                // Even with no local hazard, a read-only helper still allows editing only under a
                // FullRepositoryReadWrite checkout. For example, with no local hazard, a read-only
                // helper and a null spec, b becomes false and the list is disabled.
                if (b && EntityEditorHelper.IsReadOnly)
                {
                    var spec = CurrentSession.EntityUrls.CheckoutSpec;
                    b = spec?.Type == CheckoutSpec.Types.FullRepositoryReadWrite;
                }

                // The editor's own IsReadOnly overrides everything above.
                ddn.Enabled = b && !IsReadOnly;

                var ar = haz.GetGlobalHazardOptionsForBinding();
                ddn.Fill(ar, true);
            }
            else
            {
                ddn.Clear();
                ddn.Enabled = false;
            }
        }

        private void listEditIntendedPurposes_CustomFillAction(BowTieCaseFile sender, ListEdit listEdit)
        {
            // The three purposes are fixed. Only their labels are adapted through the case file's
            // ToTerm.
            var intendedPurposeInfo = new List<(object value, string text)>();
            //gets the relevant info from the text rep so the terms can be replaced
            intendedPurposeInfo.Add((Hazard.IntendedPurposes.MajorRiskAssessment, sender.ToTerm(StringTable.GetResourceString(341747))));
            intendedPurposeInfo.Add((Hazard.IntendedPurposes.TemplatedIncidentReporting, sender.ToTerm(StringTable.GetResourceString(341860))));
            intendedPurposeInfo.Add((Hazard.IntendedPurposes.Audits, sender.ToTerm(StringTable.GetResourceString(341987))));
            
            listEdit.Fill(intendedPurposeInfo, true);
        }

        /// <summary>
        /// Returns false when nothing is loaded or when any loaded Hazard has SetRAFromConsequences
        /// set. Otherwise it returns true, including for an empty list. Entities that are not
        /// Hazards are skipped; for example, hazards with flags false and true give false.
        /// </summary>
        private bool RiskHasBeenSetFromConsequences()
        {
            bool returnValue = true;
            if (selectedHazards == null) returnValue = false;
            else 
            {
                foreach (Entity entity in selectedHazards)
                {
                    Hazard item = entity as Hazard;
                    if (item != null && item.SetRAFromConsequences)
                    {
                        returnValue=false;
                        break; 
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// The control ends up editable only when enable is true and IsReadOnly is false; every
        /// other combination makes it read-only.
        /// </summary>
        private void SetRiskAssessmentsEnabled(bool enable)
        {
            // IsReadOnly means read-only mode, so the risk assessments stay read-only whenever
            // IsReadOnly is set or enable is false.
            if (IsReadOnly || !enable) riskAssessmentsControl.SetReadOnly(true);
            else riskAssessmentsControl.SetReadOnly(IsReadOnly);
        }

        #region IEntityEdtior methods
        /// <summary>
        /// Implements the IEntityEditor.SetEntities method
        /// </summary>
        /// <param name="hazards">The entity or entities being manipulated in this case hazards/mechanisms</param>
        /// <param name="bowtieListView">For forms that need to delete then requerry this needs to be supplied</param>
        public void LoadEntities(List<Entity> hazards, IBowTieList bowtieListView)
        {
            // Mutes boolEditSetRisk_ValueChanged until the final step of this method.
            valueChangeEnabled = false;

            this.selectedHazards = hazards;

            // Uses the helper's read-only state, not this editor's IsReadOnly property.
            bool disabled = EntityEditorHelper.IsReadOnly;

            txtEditHazardTag.DisplayOnly = disabled;

            // Runs before ApplyCaseFileTerms so referencesTabShown already reflects the current
            // checkout when that method decides whether to set the references tab title.
            FillTabbedPages(hazards);

            if (hazards != null && hazards.Count > 0)
                ApplyCaseFileTerms(hazards[0].OwningBowTieCaseFile);

            // Receives the list even when it is null or empty.
            riskAssessmentsControl.SetEntities(hazards, bowtieListView);

            if (hazards != null)
            {
                // The risk level fields are coloured only for a single selection. With several
                // hazards selected, the colours from an earlier load remain.
                if (hazards.Count == 1)
                {
                    var hazard = (Hazard)hazards[0];
                    txtEditCurrentRiskLevel.DisplayOnlyBackGroundColor = hazard.LP_CurHazardAcceptanceCriteriaMet.Color;
                    txtEditFutureRiskLevel.DisplayOnlyBackGroundColor = hazard.LP_FutHazardAcceptanceCriteriaMet.Color;
                }
            }

            // The risk assessments become editable only when no selected hazard takes its risk
            // assessment from consequences and the editor is not read-only.
            SetRiskAssessmentsEnabled(RiskHasBeenSetFromConsequences());

            // Re-enabled only after all values are loaded, so later user changes to the checkbox
            // take effect.
            valueChangeEnabled = true;
        }

        #endregion
    }
}
