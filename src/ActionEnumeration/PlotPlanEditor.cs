/*
 * A WinForms user control that edits location and related fields of incidents. It implements
 * IEntityEditor, so a host supplies an EditorHelper through EntityEditorHelper and the entities
 * through LoadEntities. LoadEntities keeps the single shown incident in _incident and decides
 * whether the default-diagram panel appears. While it loads it clears _editorIsReady, so the plot
 * plan and org unit ValueChanged handlers do not write to the entity. Edits in the plot plan and
 * geo location editors go to every selected entity, while the org unit dropdown and the two set
 * buttons copy the org unit's nearest plot plan position or latitude/longitude into that single
 * incident. The add and reorder buttons of the plot plan dropdown change the case file's plot plan
 * list and refill the dropdown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Controls;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// Edits one or more incidents. Location changes apply to every edited entity. Copying from a
    /// org unit and default diagram selection apply only when a single incident is shown.
    /// </summary>
    internal sealed class PlotPlanEditor : UserControl, IEntityEditor
    {
        #region Members
        /// <summary>
        /// Backing field of EntityEditorHelper. It must be set before LoadEntities runs on an
        /// editable editor, because LoadEntities reads its CaseFile and the handlers read
        /// IsSettingInitialControlValues and CurrentSelectedEntities from it.
        /// </summary>
        private EditorHelper entityEditorHelper;
        /// <summary>
        /// The one incident being edited, or null when several entities or none are loaded. Every
        /// org-unit copy and button update returns early while it is null.
        /// </summary>
        private Incident _incident;
        private DateTimeOffsetEdit guiBeganOnDateTime;
        private Label guiLatLongLabel;
        private PlotPlanLocationEditor guiPlotPlanLocationEditor;
        private Button guiSetPlotPlanXYButton;
        private ToolTip guiToolTip;
        private Button guiSetLatLongButton;
        private GeoLocationEditor guiLocationEditableControl;
        private TxtEdit guiSummary;
        private TxtEdit guiTitle;
        private DropDownEdit guiEnvironmentalCondition;
        private DropDownEdit categoryEdit;
        private DropDownEdit guiEventType;
        private TxtEdit guiDescription;
        private TxtEdit guiSpecificLocation;
        private Panel guiPlotPlanLocationPanel;
        private Label guiPlotPlanLocationLabel;
        private Panel guiPlotPlanPanel;
        private Panel guiLatLongPanel;
        private Panel guiOrgUnitPanel;
        private DropDownTreeEdit guiOrgUnitDropdown;
        private Panel guiDiagramTypePanel;
        private Label guiDiagramTypeLabel;
        private ListEdit guiDiagramTypeDropdown;
        private DropDownEdit guiPlotPlanDropDown;
        /// <summary>
        /// Backing field of IsReadOnly; the button update methods and LoadEntities read it through
        /// the property.
        /// </summary>
        private bool editingFlag = false;
        private ControlCaptionMap controlTags = new ControlCaptionMap();
        /// <summary>
        /// Holds the incident only when it has no parent and no incident diagrams yet. The diagram
        /// type dropdown writes its choice into this incident's DefaultDiagramsAfterCreation.
        /// </summary>
        private Incident _newIncident = null;
        /// <summary>
        /// False from the start of LoadEntities until its controls are set. Both ValueChanged
        /// handlers, both set-button clicks and both button updaters check it, so values pushed
        /// into controls during loading are not treated as user edits.
        /// </summary>
        private bool _editorIsReady = false; // for initialization
        private IContainer components = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of PlotPlanEditor
        /// </summary>
        public PlotPlanEditor()
        {
            // InitializeComponent must run first, because InitializeEditor and the handler hookups
            // below use the controls it creates.
            InitializeComponent();
            InitializeEditor();

            // These two handlers are hooked here; the other control events are hooked in
            // InitializeEditor.
            guiOrgUnitDropdown.ValueChanged += new EventHandler(guiOrgUnitDropdown_ValueChanged);
            guiDiagramTypeDropdown.ValueChanged += new EventHandler(IncidentEditor_DiagramTypeValueChanged);

            // Loads the button images once at construction; RescaleConstantsForDpi repeats this
            // when the DPI changes.
            CommonControlsConstructor(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

        /// <summary>
        /// WinForms calls this when the control moves to a display with a different DPI. The base
        /// scaling runs first, then the two button images are rebuilt from SVG at 16 px.
        /// </summary>
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            CommonControlsConstructor(deviceDpiOld, deviceDpiNew);
        }

        private void CommonControlsConstructor(int deviceDpiOld, int deviceDpiNew)
        {
            this.guiSetLatLongButton.UpdateOptionalImageFromSvg(16);
            this.guiSetPlotPlanXYButton.UpdateOptionalImageFromSvg(16);
        }

        /// <summary>
        /// Builds the caption map, registers this editor with EditorRegistry, and wires the plot
        /// plan dropdown, its two extra buttons and both location editors to their handlers.
        /// </summary>
        private void InitializeEditor()
        {
            InitializeControlSet();
            EditorRegistry.Register(this);

            guiPlotPlanDropDown.ValueChanged += new EventHandler(guiPlotPlanDropDown_ValueChanged);
            guiPlotPlanLocationEditor.PlotPlanChanged += new EventHandler(guiPlotPlanLocationEditor_PlotPlanChanged);
            guiLocationEditableControl.CoordinatesChanged += new EventHandler(guiLocationEditableControl_CoordinatesChanged);
            guiPlotPlanDropDown.Button1Click += new EventHandler(guiPlotPlanDropDown_Button1Click);
            guiPlotPlanDropDown.Button2Click += new EventHandler(guiPlotPlanDropDown_Button2Click);
        }

        /// <summary>
        /// Initialize the collection of controls bound to properties of an Incident
        /// </summary>
        void InitializeControlSet()
        {
            // These captions map each bound control to the text BindingManager reports for it.
            controlTags.Add(guiTitle, "Title");
            controlTags.Add(guiSummary, "Summary(ies)");
            controlTags.Add(guiDescription, "Began");
            controlTags.Add(guiSpecificLocation, "Specific Location");
            controlTags.Add(guiBeganOnDateTime, "Security Classification");
            controlTags.Add(guiEventType, "Event Type");
            controlTags.Add(categoryEdit, "Facilitating Condition");
            controlTags.Add(guiEnvironmentalCondition, "Environmental Condition");
            // Uses the same string table entry that InitializeComponent assigns as this dropdown's
            // Caption, so both show the same text.
            controlTags.Add(guiOrgUnitDropdown, StringTable.GetResourceString(154971));
            controlTags.Add(guiPlotPlanDropDown, "Observation");
        }

        #endregion

        #region Methods

        /// <summary>
        /// The setter switches every control between read-only and editable through
        /// ControlStateHelper. Both branches disable the add/reorder plot plan buttons.
        /// LoadEntities sets them again for each selection.
        /// </summary>
        public bool IsReadOnly
        {
            get { return editingFlag; }
            set
            {
                // Both branches turn off the plot plan dropdown's two buttons. An editable editor
                // gets them back only through LoadEntities.
                if ( value )
                {
                    editingFlag = true;
                    ControlStateHelper.SetReadOnly(this, EntityEditorHelper);
                    guiPlotPlanDropDown.Button1Enabled = false;
                    guiPlotPlanDropDown.Button2Enabled = false;
                }
                else
                {
                    editingFlag = false;
                    ControlStateHelper.ClearReadOnly(this, EntityEditorHelper);
                    guiPlotPlanDropDown.Button1Enabled = false;
                    guiPlotPlanDropDown.Button2Enabled = false;
                }

                // The two location editors receive the flag directly in either branch, after
                // ControlStateHelper has run.
                guiPlotPlanLocationEditor.ReadOnly = editingFlag;
                guiLocationEditableControl.ReadOnly = editingFlag;
            }

        }

        /// <summary>
        /// Drops both incident references and clears the two location editors. The other bound
        /// controls are left as they are.
        /// </summary>
        public void Reset()
        {
            _incident = null;
            _newIncident = null;
            guiPlotPlanLocationEditor.SetLocation(null, null);
            guiLocationEditableControl.SetLocation(null);
        }

        /// <summary>
        /// This editor has no tab pages, so it returns null.
        /// </summary>
        public TabControl Tabs => null;

        public EditorHelper EntityEditorHelper
        {
            get
            {
                return entityEditorHelper;
            }
            set
            {
                entityEditorHelper = value;
            }
        }

        /// <summary>
        /// Defines an object that stores a collection of controls and their captions that are
        /// bound to properties of an Incident entity object
        /// </summary>
        public ControlCaptionMap BindingManager => controlTags;

        /// <summary>
        /// Refreshes every part of the editor for a new selection. A null or empty list returns at
        /// once and leaves the previous state, including _editorIsReady, untouched. The order
        /// matters: _editorIsReady goes false, the incident fields are set, the location editors
        /// and the plot plan buttons are updated, _editorIsReady goes true, and only then are the
        /// set buttons recomputed, because the updaters disable everything while it is false.
        /// </summary>
        public void LoadEntities(List<Entity> entities, IBowTieList list)
        {
            if (entities == null || entities.Count == 0)
                return;

            _editorIsReady = false;

            // Tooltips for the add/reorder buttons are worded with the case file of the first
            // entity.
            SetNominatorInformation(entities[0].OwningBowTieCaseFile);

            // _incident is set only when exactly one entity is shown. With several, the location
            // editors get null and copying from the org unit does nothing.
            _incident = (entities.Count == 1 ? (
                    (Incident)entities[0]) : null);

            // A single incident with no parent and no diagrams counts as new. Only then does the
            // diagram type panel show, filled from the feature flags and Config.
            if (_incident != null
                && _incident.Parent == null
                && !_incident.IncidentDiagrams.Any()
                )
            {
                _newIncident = _incident;
                guiDiagramTypePanel.Visible = true;
                guiDiagramTypePanel.Enabled = true;

                SetupMethodologyDropDown();
            }
            else
            {
                _newIncident = null;
                guiDiagramTypePanel.Visible = false;
                guiDiagramTypePanel.Enabled = false;
            }

            // Must follow the branch above, because it reads the _newIncident value just set.
            ChangeCommentsPanelDockAppearanceBasedOnDiagramEntitySelectedStatus();

            // With several entities both editors receive null, so no single location is shown.
            guiPlotPlanLocationEditor.SetLocation(_incident, _incident?.PlotPlan);
            guiLocationEditableControl.SetLocation(_incident);

            if (entities.Count > 0)
            {
                // Builds the label text from two property descriptions of the first entity, joined
                // by a space.
                guiLatLongLabel.Text = entities[0].GetPropertyDescription("Incident") + " " + entities[0].GetPropertyDescription("Number");

                // The first pass gives the add/reorder buttons the opposite of IsReadOnly. When
                // editable, the block below overrides this with whether the case file's plot plan
                // list can be changed.
                guiPlotPlanDropDown.Button1Enabled = !IsReadOnly;
                guiPlotPlanDropDown.Button2Enabled = !IsReadOnly;
            }
            else
            {
                guiPlotPlanDropDown.Button1Enabled = !IsReadOnly;
                guiPlotPlanDropDown.Button2Enabled = !IsReadOnly;
            }

            // rule: if we are read-only, we are done!
            if (!IsReadOnly)
            {
                bool tempB = !EntityEditorHelper.CaseFile.PlotPlans.IsReadOnly;
                guiPlotPlanDropDown.Button1Enabled = tempB;
                guiPlotPlanDropDown.Button2Enabled = tempB;
            }

            _editorIsReady = true;

            UpdateSetLatLongButton();
            UpdateSetPlotPlanXYButton();

            // Passes true when no Incident in the selection has an ObservationId. Entities that
            // are not Incidents are skipped by OfType, so a selection without incidents also
            // passes true.
            SetStatusOfControlsAffectedByMethodology(
                entities.OfType<Incident>().All(je => !je.ObservationId.HasValue)
                );
        }

        /// <summary>
        /// With a null case file the tooltips keep their previous text. Otherwise both texts go
        /// through the case file's ToTerm before being shown.
        /// </summary>
        private void SetButtonHoverTextNominatorInfo(BowTieCaseFile bowtieCaseFile)
        {
            if (bowtieCaseFile == null)
            {
                return;
            }

            string button1Text = bowtieCaseFile.ToTerm(UiText.OrgUnitEditor_AddNewCaseFilePlotPlanS);
            string button2Text = bowtieCaseFile.ToTerm(UiText.OrgUnitEditor_ChangeCaseFileOrderOfPlotPlanM);
            guiPlotPlanDropDown.Button1ToolTip = button1Text;
            guiPlotPlanDropDown.Button2ToolTip = button2Text;
        }

        /// <summary>
        /// Fill lets the description take the remaining height when the diagram panel is hidden.
        /// Top keeps it at its fixed height so the visible diagram type panel, docked Top below it,
        /// keeps its space.
        /// </summary>
        private void ChangeCommentsPanelDockAppearanceBasedOnDiagramEntitySelectedStatus()
        {
            if (_newIncident == null)
                guiDescription.Dock = DockStyle.Fill;
            else
                guiDescription.Dock = DockStyle.Top;
        }

        /// <summary>
        /// Only forwards to SetButtonHoverTextNominatorInfo.
        /// </summary>
        private void SetNominatorInformation(BowTieCaseFile bowtieCaseFile)
        {
            SetButtonHoverTextNominatorInfo(bowtieCaseFile);
        }

        /// <summary>
        /// Fills the diagram type list with one (value, text) pair for each methodology whose
        /// feature flag is on, then preselects from Config.Inst.DiagramTypesToAdd. That setting is
        /// the ';'-joined list of enum names written by IncidentEditor_DiagramTypeValueChanged.
        /// Without it, SetupDefaultMethodologyDropDownList picks the selection.
        /// </summary>
        void SetupMethodologyDropDown()
        {
            List<(object, string)> methodologyItems = new List<(object, string)>();

            // Rule: Only display provisioned items.
            if (FeatureFlags.Options.IsRuntime) methodologyItems.Add((IncidentDiagram.MethodologyTypes.Timeline, UiText.IncidentDiagramEditor_Timeline));
            if (FeatureFlags.Options.TripodEnabled)    methodologyItems.Add((IncidentDiagram.MethodologyTypes.Tripod, "Tripod Beta"));
            if (FeatureFlags.Options.BscatEnabled)     methodologyItems.Add((IncidentDiagram.MethodologyTypes.Bscat, "BSCAT"));
            if (FeatureFlags.Options.BfaEnabled)       methodologyItems.Add((IncidentDiagram.MethodologyTypes.Bfa, "Basic Factors Analysis"));
            if (FeatureFlags.Options.RcaEnabled)       methodologyItems.Add((IncidentDiagram.MethodologyTypes.Rca, "RCA"));
            if (FeatureFlags.Options.IsTopSetRca)    methodologyItems.Add((IncidentDiagram.MethodologyTypes.TopSetRca, "TopSET RCA"));

            guiDiagramTypeDropdown.Fill(methodologyItems, true);

            if (!string.IsNullOrWhiteSpace(Config.Inst.DiagramTypesToAdd))
            {
                // Example: "Tripod;Rca" with both flags on selects Tripod after the first name and
                // then Tripod and Rca after the second.
                string[] diagramTypeNames = Config.Inst.DiagramTypesToAdd.Split(';');
                List<object> diagramTypesEnabled = new List<object>();

                foreach (string methodologyTypeName in diagramTypeNames)
                {
                    // Names are compared with the enum member names. A name that matches none of
                    // them, or whose feature flag is off, adds nothing.
                    switch (methodologyTypeName)
                    {
                        case nameof(IncidentDiagram.MethodologyTypes.Timeline):
                            if (FeatureFlags.Options.IsRuntime) diagramTypesEnabled.Add(IncidentDiagram.MethodologyTypes.Timeline);
                            break;
                        case nameof(IncidentDiagram.MethodologyTypes.Tripod):
                            if (FeatureFlags.Options.TripodEnabled) diagramTypesEnabled.Add(IncidentDiagram.MethodologyTypes.Tripod);
                            break;
                        case nameof(IncidentDiagram.MethodologyTypes.Bscat):
                            if (FeatureFlags.Options.BscatEnabled) diagramTypesEnabled.Add(IncidentDiagram.MethodologyTypes.Bscat);
                            break;
                        case nameof(IncidentDiagram.MethodologyTypes.Bfa):
                            if (FeatureFlags.Options.BfaEnabled) diagramTypesEnabled.Add(IncidentDiagram.MethodologyTypes.Bfa);
                            break;
                        case nameof(IncidentDiagram.MethodologyTypes.Rca):
                            if (FeatureFlags.Options.RcaEnabled) diagramTypesEnabled.Add(IncidentDiagram.MethodologyTypes.Rca);
                            break;
                        case nameof(IncidentDiagram.MethodologyTypes.TopSetRca):
                            if (FeatureFlags.Options.IsTopSetRca) diagramTypesEnabled.Add(IncidentDiagram.MethodologyTypes.TopSetRca);
                            break;
                    }

                    if (diagramTypesEnabled.Any() == false) // always add something
                        SetupDefaultMethodologyDropDownList();
                    else
                        guiDiagramTypeDropdown.Value = diagramTypesEnabled.ToArray();
                }
            }
            else
                SetupDefaultMethodologyDropDownList();
        }

        /// <summary>
        /// Selects Timeline when IsRuntime is set, plus the first enabled type in the order Tripod,
        /// Bscat, Bfa, Rca, TopSetRca. diagramsAdded stops further types once one is added, and
        /// Timeline does not count toward it. Example: IsRuntime, Bscat and Rca on gives Timeline
        /// and Bscat. With no flags on, the selection is an empty array.
        /// </summary>
        private void SetupDefaultMethodologyDropDownList()
        {
            List<object> diagramTypesEnabled = new List<object>();
            int diagramsAdded = 0;

            if (FeatureFlags.Options.IsRuntime)
            {
                diagramTypesEnabled.Add(IncidentDiagram.MethodologyTypes.Timeline);
            }
            if (FeatureFlags.Options.TripodEnabled && diagramsAdded == 0)
            {
                diagramTypesEnabled.Add(IncidentDiagram.MethodologyTypes.Tripod);
                diagramsAdded++;
            }
            if (FeatureFlags.Options.BscatEnabled && diagramsAdded == 0)
            {
                diagramTypesEnabled.Add(IncidentDiagram.MethodologyTypes.Bscat);
                diagramsAdded++;
            }
            if (FeatureFlags.Options.BfaEnabled && diagramsAdded == 0)
            {
                diagramTypesEnabled.Add(IncidentDiagram.MethodologyTypes.Bfa);
                diagramsAdded++;
            }
            if (FeatureFlags.Options.RcaEnabled && diagramsAdded == 0)
            {
                diagramTypesEnabled.Add(IncidentDiagram.MethodologyTypes.Rca);
                diagramsAdded++;
            }
            if (FeatureFlags.Options.IsTopSetRca && diagramsAdded == 0)
            {
                diagramTypesEnabled.Add(IncidentDiagram.MethodologyTypes.TopSetRca);
            }

            guiDiagramTypeDropdown.Value = diagramTypesEnabled.ToArray();
        }

        /// <summary>
        /// Acts only for a new incident. It rebuilds DefaultDiagramsAfterCreation from the current
        /// selection: a missing list is created, an existing one is cleared, and only
        /// MethodologyTypes values are copied. A null or empty selection leaves the list empty.
        /// </summary>
        private void IncidentEditor_DiagramTypeValueChanged(object sender, EventArgs e)
        {
            var incident = _newIncident;
            if (incident != null)
            {
                if (incident.DefaultDiagramsAfterCreation == null)
                    incident.DefaultDiagramsAfterCreation = new List<IncidentDiagram.MethodologyTypes>();

                var ldiagramsToAdd = incident.DefaultDiagramsAfterCreation;
                ldiagramsToAdd.Clear();

                var lvalues = guiDiagramTypeDropdown.Value as object[];
                if (lvalues != null)
                {
                    if (lvalues.Any())
                    {
                        foreach (var value in lvalues)
                        {
                            if (value is IncidentDiagram.MethodologyTypes methodologyTypes)
                                incident.DefaultDiagramsAfterCreation.Add(methodologyTypes);
                        }
                    }
                }

                // Stores the choice as enum names joined by ';'; SetupMethodologyDropDown reads it
                // back when the next new incident is loaded.
                Config.Inst.DiagramTypesToAdd = string.Join(";", ldiagramsToAdd.Select(mt => mt.ToString()));
            }
        }

        /// <summary>
        /// The location editor and the plot plan button are updated on every change, even during
        /// loading or with several entities. Editing the incident itself waits until those guards
        /// pass.
        /// </summary>
        void guiPlotPlanDropDown_ValueChanged(object sender, EventArgs e)
        {
            PlotPlan plotPlan = null;
            if (_incident != null)
            {
                plotPlan = GetSelectedPlotPlan();
            }

            guiPlotPlanLocationEditor.SelectedPlotPlan = plotPlan;

            UpdateSetPlotPlanXYButton();

            if (_incident == null)
                return;
            if (!_editorIsReady)
                return; // don't run this until after initialization has occurred.
            if (entityEditorHelper.IsSettingInitialControlValues)
                return;

            // Choosing the empty plot plan entry resets scale, X and Y of the incident to 0. The
            // location editor then reloads to show the cleared position.
            if (plotPlan != null && plotPlan.IsNullValue)
            {
                if (!_incident.InEdit)
                    _incident.BeginEdit();

                _incident.PlotPlanScale = 0;
                _incident.PlotPlanX = 0;
                _incident.PlotPlanY = 0;

                guiPlotPlanLocationEditor.ReloadLocation();
            }
        }

        /// <summary>
        /// Copies the plot plan location shown in the location editor to all entities being edited.
        /// </summary>
        void guiPlotPlanLocationEditor_PlotPlanChanged(object sender, EventArgs e)
        {
            // Every selected entity that has a plot plan location gets the same scale, X and Y
            // from the editor. Entities without one are skipped, and BeginEdit is called only on
            // entities not already in edit.
            foreach (var entity in EntityEditorHelper.CurrentSelectedEntities)
            {
                var plotPlanLocationObject = entity as IHasPlotPlanLocation;
                if (plotPlanLocationObject == null)
                    continue;

                if (!entity.InEdit)
                    entity.BeginEdit();

                plotPlanLocationObject.PPL_S = guiPlotPlanLocationEditor.Scale;
                plotPlanLocationObject.PPL_X = guiPlotPlanLocationEditor.X;
                plotPlanLocationObject.PPL_Y = guiPlotPlanLocationEditor.Y;
            }

            // After all entities have changed, the helper is told an edit is under way and the set
            // button is recomputed against the new position.
            EntityEditorHelper.BeginEditNow();
            UpdateSetPlotPlanXYButton();
        }

        /// <summary>
        /// Works like the plot plan handler: each selected entity with a geo location gets the
        /// editor's latitude and longitude. Then the helper is notified and the lat/long button is
        /// recomputed.
        /// </summary>
        void guiLocationEditableControl_CoordinatesChanged(object sender, EventArgs e)
        {
            foreach (var entity in EntityEditorHelper.CurrentSelectedEntities)
            {
                var geoEntity = entity as IHasGeoLocation;
                if (geoEntity == null)
                    continue;

                if (!entity.InEdit)
                    entity.BeginEdit();

                geoEntity.Latitude = (guiLocationEditableControl.Latitude);
                geoEntity.Longitude = (guiLocationEditableControl.Longitude);
            }

            EntityEditorHelper.BeginEditNow();
            UpdateSetLatLongButton();
        }

        /// <summary>
        /// Both buttons are recomputed before the guards so they follow the new org unit even
        /// during loading. Only outside loading, with a single incident, is the org unit's plot
        /// plan position and then its geo location copied into the incident, and each button
        /// refreshed after its copy.
        /// </summary>
        void guiOrgUnitDropdown_ValueChanged(object sender, EventArgs e)
        {
            UpdateSetPlotPlanXYButton();
            UpdateSetLatLongButton();

            if (_incident == null)
                return;
            if (!_editorIsReady)
                return; // don't run this until after initialization has occurred.
            if (entityEditorHelper.IsSettingInitialControlValues)
                return;

            SetPlotPlanFromOrgUnit();
            UpdateSetPlotPlanXYButton();
            SetLatLongFromOrgUnit();
            UpdateSetLatLongButton();
        }

        /// <summary>
        /// Enables and highlights the button when the plot plan location of the selected
        /// org unit differs from the one of the incident.
        /// </summary>
        private void UpdateSetPlotPlanXYButton()
        {
            // The tooltip and back color are reset first, so every early return below leaves the
            // button grey with no tooltip.
            guiToolTip.SetToolTip(guiSetPlotPlanXYButton, "");

            guiSetPlotPlanXYButton.BackColor = System.Drawing.SystemColors.ButtonFace;

            if (!_editorIsReady)
            {
                guiSetPlotPlanXYButton.Enabled = false;
                return;
            }

            if (IsReadOnly)
            {
                guiSetPlotPlanXYButton.Enabled = false;
                return;
            }

            var incident = _incident;
            if (incident == null)
            {
                guiSetPlotPlanXYButton.Enabled = false;
                return;
            }

            // May be null when the dropdown's value is not a PlotPlan.
            var currentPlotPlan = GetSelectedPlotPlan();

            var orgUnit = GetSelectedOrgUnit();
            // An org unit without a plot plan gives nothing to copy.
            if (orgUnit == null || orgUnit.IsNullValue || orgUnit.PlotPlan.IsNullValue)
            {
                guiSetPlotPlanXYButton.Enabled = false;
                return;
            }

            // These receive the org unit's nearest plot plan and the position on it.
            PlotPlan nearestPlotPlan;
            float nearestPlotPlanX;
            float nearestPlotPlanY;
            float nearestPlotPlanS;

            // Gets the org unit's nearest plot plan with its X, Y and scale.
            orgUnit.GetNearestPlotPlanLocation(out nearestPlotPlan, out nearestPlotPlanX, out nearestPlotPlanY,
                                               out nearestPlotPlanS);

            // nothing to do if the incident is already as close to the org unit as possible
            if (currentPlotPlan != null
                && currentPlotPlan == nearestPlotPlan
                && DifferByRelativeError(nearestPlotPlanX, incident.PlotPlanX)
                && DifferByRelativeError(nearestPlotPlanY, incident.PlotPlanY)
                && DifferByRelativeError(nearestPlotPlanS, incident.PlotPlanScale)
                )
            {
                guiSetPlotPlanXYButton.Enabled = false;
                return;
            }

            // Orange marks a plot plan or position that differs from the org unit's nearest
            // location.
            guiSetPlotPlanXYButton.Enabled = true;
            guiSetPlotPlanXYButton.BackColor = System.Drawing.Color.Orange;

            // The tooltip names the org unit's own plot plan and goes through the case file's
            // ToTerm.
            var bowTieFile = incident.OwningBowTieCaseFile;
            string orangeTip = bowTieFile.ToTerm(string.Format(
                                         UiText.IncidentEditor_TheSelectedPlotPlanSDoesNotMatchThePlotPlanSOf,
                                                    orgUnit.PlotPlan.Text
                                                    )
                                                    );
            guiToolTip.SetToolTip(guiSetPlotPlanXYButton, orangeTip);

        }

        /// <summary>
        /// Enables and highlights the button when the latitude/longitude of the selected
        /// org unit differs from the one of the incident.
        /// </summary>
        private void UpdateSetLatLongButton()
        {
            // return button attributes and state to defaults
            guiToolTip.SetToolTip(guiSetLatLongButton, "");

            // As in UpdateSetPlotPlanXYButton, the default look is restored before any early
            // return.
            guiSetLatLongButton.BackColor = System.Drawing.SystemColors.ButtonFace;

            if (!_editorIsReady)
            {
                guiSetLatLongButton.Enabled = false;
                return;
            }

            // nothing to do if this editor is read-only
            if (IsReadOnly)
            {
                guiSetLatLongButton.Enabled = false;
                return;
            }

            var incident = _incident;
            if (incident == null)
            {
                // nothing to do if there is no incident
                guiSetLatLongButton.Enabled = false;
                return;
            }

            // nothing to do if there is no org unit selected
            var orgUnit = GetSelectedOrgUnit();
            if (orgUnit == null || orgUnit.IsNullValue)
            {
                guiSetLatLongButton.Enabled = false;
                return;
            }

            // nothing to do if the incident is already as close to the org unit as possible
            string nearestLat;
            string nearestLong;
            // Latitude and longitude are compared as strings, ignoring case. Values equal as
            // numbers but written differently, such as "12.5" and "12.50", count as different and
            // turn the button orange.
            orgUnit.GetNearestGeoLocation(out nearestLat, out nearestLong);

            if (incident != null && String.Compare(incident.Longitude, nearestLong, true) != 0
                || String.Compare(incident.Latitude, nearestLat, true) != 0)
            {
                guiSetLatLongButton.Enabled = true;
                guiSetLatLongButton.BackColor = System.Drawing.Color.Orange;

                var bowTieFile = incident.OwningBowTieCaseFile;
                string orangeTip = bowTieFile.ToTerm(
                                             UiText.IncidentEditor_TheSelectedLatitudeLongitudeValuesDifferFromThe);
                guiToolTip.SetToolTip(guiSetLatLongButton, orangeTip);
                return;
            }

            // Reached when both strings match, so there is nothing left to copy.
            guiSetLatLongButton.Enabled = false;
        }

        /// <summary>
        /// true enables the controls, false disables them. LoadEntities passes true only when no
        /// incident has an ObservationId.
        /// </summary>
        void SetStatusOfControlsAffectedByMethodology(bool flag)
        {
            // The plot plan dropdown, specific location and description are not among the controls
            // switched here.
            guiOrgUnitDropdown.Enabled = flag;
            guiBeganOnDateTime.Enabled = flag;
            guiTitle.Enabled = flag;
            guiSummary.Enabled = flag;
            guiLocationEditableControl.Enabled = flag;
            guiLatLongLabel.Enabled = flag;
        }

        /// <summary>
        /// Gets the current plotplan selected
        /// </summary>
        PlotPlan GetSelectedPlotPlan()
        {
            // The as cast gives null when the dropdown holds no value or a value that is not a
            // PlotPlan.
            var plotPlan = guiPlotPlanDropDown.Value as PlotPlan;
            return plotPlan;
        }

        /// <summary>
        /// Gets the org unit object currently selected.
        /// </summary>
        OrgUnit GetSelectedOrgUnit()
        {
            // Null when nothing is selected or the value is not an OrgUnit; callers also check
            // IsNullValue separately.
            var orgUnit = guiOrgUnitDropdown.Value as OrgUnit;
            return (orgUnit);
        }

        /// <summary>
        /// Copies the org unit's plot plan position, then recomputes the button, which normally
        /// leaves it disabled once the position matches.
        /// </summary>
        private void guiSetPlotPlanXYButton_Click(object sender, EventArgs e)
        {
            if (!_editorIsReady)
                return;
            SetPlotPlanFromOrgUnit();
            UpdateSetPlotPlanXYButton();
        }

        /// <summary>
        /// Updates the incident's plot plan location based on the choice of an org unit.
        /// </summary>
        void SetPlotPlanFromOrgUnit()
        {
            if (_incident == null)
                return;

            var orgUnit = GetSelectedOrgUnit();
            if (orgUnit == null)
                return;

            if (orgUnit.IsNullValue)
                return;

            // update the position only if the org unit's nearest plot plan is one of the listed plot plans
            PlotPlan plotPlan;
            float nearestX, nearestY, nearestS;

            // The nearest plot plan comes from the org unit; the loop below decides whether it can
            // be used.
            orgUnit.GetNearestPlotPlanLocation(out plotPlan, out nearestX, out nearestY, out nearestS);

            // Copies nothing unless the org unit's nearest plot plan is one of the dropdown items.
            foreach (var observer in guiPlotPlanDropDown.DropDownItems)
            {
                // Items that are not the org unit's nearest plot plan are skipped. If none
                // matches, neither the dropdown nor the incident changes.
                if (observer != plotPlan)
                    continue;

                // aha - we found it - update the plot plan control and entity
                guiPlotPlanDropDown.Value = observer;
                // Marked Touched, as Button1Click does after selecting a new plot plan.
                guiPlotPlanDropDown.Touched = true;

                if (!_incident.InEdit)
                    _incident.BeginEdit();
                _incident.PlotPlanScale = nearestS;
                _incident.PlotPlanX = nearestX;
                _incident.PlotPlanY = nearestY;

                guiPlotPlanLocationEditor.ReloadLocation();
                break;
            }
        }

        /// <summary>
        /// Updates the incident's Lat and Long attributes based on the choice of an org unit.
        /// </summary>
        void SetLatLongFromOrgUnit()
        {
            // Unlike SetPlotPlanFromOrgUnit, this always copies whatever GetNearestGeoLocation
            // returns into the incident, with no check against a list. The location editor is then
            // reloaded to show it.
            if (_incident == null)
                return;

            var orgUnit = GetSelectedOrgUnit();
            if (orgUnit == null)
                return;

            if (orgUnit.IsNullValue)
                return;

            if (!_incident.InEdit)
                _incident.BeginEdit();

            string lat, lon;
            orgUnit.GetNearestGeoLocation(out lat, out lon);

            if (!_incident.InEdit)
                _incident.BeginEdit();

            _incident.Latitude = lat;
            _incident.Longitude = lon;
            guiLocationEditableControl.ReloadLocation();
        }

        /// <summary>
        /// Copies the org unit's latitude/longitude and recomputes the button, which then compares
        /// the incident with the values just copied.
        /// </summary>
        private void guiSetLatLongButton_Click(object sender, EventArgs e)
        {
            if (!_editorIsReady)
                return;
            SetLatLongFromOrgUnit();
            UpdateSetLatLongButton();
        }


        /// <summary>
        /// Checks for approximate equality of numbers.
        /// </summary>
        bool DifferByRelativeError(float expected, float actual)
        {
            // Returns true when actual lies within 0.01% of expected. Example: expected 200 gives
            // delta 0.02, so 200.015 returns true and 200.03 returns false. With expected 0 the
            // delta is 0, so only an exact 0 returns true.
            var delta = Math.Abs(expected * .0001F);
            return Math.Abs(expected - actual) <= delta;
        }

        /// <summary>
        /// Adds a new plot plan to the case file.
        /// </summary>
        void guiPlotPlanDropDown_Button1Click(object sender, EventArgs e)
        {
            // The new plot plan is created for the case file but is put into its plot plan list
            // only through the AddNewBowTieFileObject callback that the editor form runs.
            BowTieCaseFile entity = this.EntityEditorHelper.CaseFile;
            IBowTieList list = entity.PlotPlans.PlotPlans;

            PlotPlan item = new PlotPlan(entity);
            EntityEditorForm.PendingAction initializerParams = new EntityEditorForm.PendingAction(new EntityEditorForm.ItemActionHandler(AddNewBowTieFileObject), item, list, -1, false);

            DialogResult result = EntityEditorForm.ShowEditorWithCallback(ParentForm, item, list, initializerParams, false);
            // The dropdown is refilled and the new item selected only if the callback added it. A
            // cancelled dialog leaves the dropdown as it was.
            if (initializerParams.IsItemAdded)
            {
                guiPlotPlanDropDown.Fill(entity.GetAllEntitiesForBinding(typeof(PlotPlan)), true);
                guiPlotPlanDropDown.Value = item;
                guiPlotPlanDropDown.Touched = true;
            }
        }

        /// <summary>
        /// Adds the new plot plan to the list.
        /// </summary>
        bool AddNewBowTieFileObject(Entity entity, IBowTieList list, int initialSelectedIndex, bool itemAdded)
        {
            // Appends the entity and reports success. The index and flag arguments are not used.
            list.Add(entity);
            return true;
        }

        /// <summary>
        /// Lets the user change the order of the plot plans.
        /// </summary>
        void guiPlotPlanDropDown_Button2Click(object sender, EventArgs e)
        {
            BowTieCaseFile entity = this.EntityEditorHelper.CaseFile;
            IBowTieList list = entity.PlotPlans.PlotPlans;

            // With no plot plans there is nothing to reorder, so no dialog opens.
            if (list.Count > 0)
            {
                // The using block disposes the dialog whatever the result.
                using (ReorderDialog editor = new ReorderDialog(list))
                {
                    DialogResult result = editor.ShowDialog(this);
                    if (result == DialogResult.OK)
                    {
                        // The new order is applied only on OK, then the dropdown is refilled so
                        // its items follow that order.
                        Entity.Reorder(list, editor.NewEntitySequence);
                        guiPlotPlanDropDown.Fill(entity.GetAllEntitiesForBinding(typeof(PlotPlan)), true);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Disposes the components container, which owns the tooltip, before the base class
        /// disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the child controls. Most sections are docked Top and added to
        /// Controls in reverse of their on-screen order. WinForms stacks the last-added Top-docked
        /// control highest, which is why guiTitle is added last and sits at 0,0. The set buttons
        /// sit beside the org unit and plot plan dropdowns inside their panels, anchored to the
        /// right edge.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PlotPlanEditor));
            this.guiSetLatLongButton = new Button();
            this.guiSetPlotPlanXYButton = new Button();
            this.guiLatLongLabel = new Label();
            this.guiBeganOnDateTime = new DateTimeOffsetEdit();
            this.guiToolTip = new ToolTip(this.components);
            this.guiTitle = new TxtEdit();
            this.guiSummary = new TxtEdit();
            this.guiEventType = new DropDownEdit();
            this.categoryEdit = new DropDownEdit();
            this.guiEnvironmentalCondition = new DropDownEdit();
            this.guiOrgUnitDropdown = new DropDownTreeEdit();
            this.guiOrgUnitPanel = new Panel();
            this.guiLatLongPanel = new Panel();
            this.guiPlotPlanPanel = new Panel();
            this.guiPlotPlanDropDown = new DropDownEdit();
            this.guiPlotPlanLocationPanel = new Panel();
            this.guiPlotPlanLocationLabel = new Label();
            this.guiSpecificLocation = new TxtEdit();
            this.guiDescription = new TxtEdit();
            this.guiDiagramTypePanel = new Panel();
            this.guiDiagramTypeLabel = new Label();
            this.guiDiagramTypeDropdown = new ListEdit();
            this.guiPlotPlanLocationEditor = new PlotPlanLocationEditor();
            this.guiLocationEditableControl = new GeoLocationEditor();
            this.guiOrgUnitPanel.SuspendLayout();
            this.guiLatLongPanel.SuspendLayout();
            this.guiPlotPlanPanel.SuspendLayout();
            this.guiPlotPlanLocationPanel.SuspendLayout();
            this.guiDiagramTypePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // guiSetLatLongButton
            // 
            this.guiSetLatLongButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.guiSetLatLongButton.Image = (Image)resources.GetObject(StringTable.GetResourceString(336375));
            this.guiSetLatLongButton.Location = new Point(415, 1);
            this.guiSetLatLongButton.Name = StringTable.GetResourceString(336440);
            this.guiSetLatLongButton.Size = new Size(32, 24);
            this.guiSetLatLongButton.TabIndex = 1;
            this.guiSetLatLongButton.Tag = StringTable.GetResourceString(336493);
            this.guiSetLatLongButton.UseVisualStyleBackColor = true;
            this.guiSetLatLongButton.Click += new EventHandler(this.guiSetLatLongButton_Click);
            // 
            // guiSetPlotPlanXYButton
            // 
            this.guiSetPlotPlanXYButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.guiSetPlotPlanXYButton.Image = (Image)resources.GetObject(StringTable.GetResourceString(336524));
            this.guiSetPlotPlanXYButton.Location = new Point(415, 2);
            this.guiSetPlotPlanXYButton.Name = StringTable.GetResourceString(336583);
            this.guiSetPlotPlanXYButton.Size = new Size(32, 24);
            this.guiSetPlotPlanXYButton.TabIndex = 1;
            this.guiSetPlotPlanXYButton.Tag = StringTable.GetResourceString(336493);
            this.guiSetPlotPlanXYButton.UseVisualStyleBackColor = true;
            this.guiSetPlotPlanXYButton.Click += new EventHandler(this.guiSetPlotPlanXYButton_Click);
            // 
            // guiLatLongLabel
            // 
            this.guiLatLongLabel.Location = new Point(2, 0);
            this.guiLatLongLabel.Name = StringTable.GetResourceString(325558);
            this.guiLatLongLabel.Size = new Size(172, 24);
            this.guiLatLongLabel.TabIndex = 0;
            this.guiLatLongLabel.Text = StringTable.GetResourceString(325571);
            this.guiLatLongLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // guiBeganOnDateTime
            // 
            this.guiBeganOnDateTime.Caption = StringTable.GetResourceString(336630);
            this.guiBeganOnDateTime.CaptionAlign = ContentAlignment.MiddleLeft;
            this.guiBeganOnDateTime.CaptionClickEnabled = false;
            this.guiBeganOnDateTime.CaptionColor = SystemColors.ControlText;
            this.guiBeganOnDateTime.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.guiBeganOnDateTime.CaptionVisible = true;
            this.guiBeganOnDateTime.CaptionWidth = 175;
            this.guiBeganOnDateTime.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            this.guiBeganOnDateTime.DisplayOnly = false;
            this.guiBeganOnDateTime.Dock = DockStyle.Top;
            this.guiBeganOnDateTime.DtpMaxWidth = 0;
            this.guiBeganOnDateTime.Format = "";
            this.guiBeganOnDateTime.Location = new Point(0, 48);
            this.guiBeganOnDateTime.MinimumSize = new Size(0, 24);
            this.guiBeganOnDateTime.Name = StringTable.GetResourceString(160697);
            this.guiBeganOnDateTime.Padding = new Padding(2);
            this.guiBeganOnDateTime.ReadOnly = false;
            this.guiBeganOnDateTime.Size = new Size(450, 24);
            this.guiBeganOnDateTime.TabIndex = 2;
            this.guiBeganOnDateTime.TimeZoneId = "";
            this.guiBeganOnDateTime.Touched = false;
            this.guiBeganOnDateTime.Value = new DateTimeOffset(1, 1, 1, 0, 0, 0, 0, TimeSpan.Parse(StringTable.GetResourceString(8816)));
            // 
            // guiTitle
            // 
            this.guiTitle.Caption = "Title";
            this.guiTitle.CaptionAlign = ContentAlignment.MiddleLeft;
            this.guiTitle.CaptionClickEnabled = false;
            this.guiTitle.CaptionColor = SystemColors.ControlText;
            this.guiTitle.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.guiTitle.CaptionVisible = true;
            this.guiTitle.CaptionWidth = 175;
            this.guiTitle.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            this.guiTitle.DisplayOnly = false;
            this.guiTitle.Dock = DockStyle.Top;
            this.guiTitle.Location = new Point(0, 0);
            this.guiTitle.MultiLine = false;
            this.guiTitle.Name = StringTable.GetResourceString(320043);
            this.guiTitle.Padding = new Padding(2);
            this.guiTitle.ReadOnly = false;
            this.guiTitle.Size = new Size(450, 24);
            this.guiTitle.TabIndex = 0;
            this.guiTitle.Touched = false;
            this.guiTitle.Value = null;
            // 
            // guiSummary
            // 
            this.guiSummary.Caption = StringTable.GetResourceString(5162);
            this.guiSummary.CaptionAlign = ContentAlignment.MiddleLeft;
            this.guiSummary.CaptionClickEnabled = false;
            this.guiSummary.CaptionColor = SystemColors.ControlText;
            this.guiSummary.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.guiSummary.CaptionVisible = true;
            this.guiSummary.CaptionWidth = 175;
            this.guiSummary.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            this.guiSummary.DisplayOnly = false;
            this.guiSummary.Dock = DockStyle.Top;
            this.guiSummary.Location = new Point(0, 24);
            this.guiSummary.MultiLine = false;
            this.guiSummary.Name = StringTable.GetResourceString(320060);
            this.guiSummary.Padding = new Padding(2);
            this.guiSummary.ReadOnly = false;
            this.guiSummary.Size = new Size(450, 24);
            this.guiSummary.TabIndex = 1;
            this.guiSummary.Touched = false;
            this.guiSummary.Value = null;
            // 
            // guiEventType
            // 
            this.guiEventType.Button1Enabled = true;
            this.guiEventType.Button1ImageTag = "";
            this.guiEventType.Button1ToolTip = "";
            this.guiEventType.Button1Visible = false;
            this.guiEventType.Button2Enabled = true;
            this.guiEventType.Button2ImageTag = "";
            this.guiEventType.Button2ToolTip = "";
            this.guiEventType.Button2Visible = false;
            this.guiEventType.Caption = StringTable.GetResourceString(21987);
            this.guiEventType.CaptionAlign = ContentAlignment.MiddleLeft;
            this.guiEventType.CaptionClickEnabled = false;
            this.guiEventType.CaptionColor = SystemColors.ControlText;
            this.guiEventType.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.guiEventType.CaptionVisible = true;
            this.guiEventType.CaptionWidth = 175;
            this.guiEventType.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            this.guiEventType.DisplayOnly = false;
            this.guiEventType.Dock = DockStyle.Top;
            this.guiEventType.DrawItemHandler = null;
            this.guiEventType.DropDownWidth = 386;
            this.guiEventType.Location = new Point(0, 72);
            this.guiEventType.MinimumSize = new Size(0, 25);
            this.guiEventType.Name = StringTable.GetResourceString(325522);
            this.guiEventType.Padding = new Padding(2);
            this.guiEventType.ReadOnly = false;
            this.guiEventType.Size = new Size(450, 25);
            this.guiEventType.TabIndex = 3;
            this.guiEventType.Touched = false;
            this.guiEventType.Value = null;
            // 
            // categoryEdit
            // 
            this.categoryEdit.Button1Enabled = true;
            this.categoryEdit.Button1ImageTag = "";
            this.categoryEdit.Button1ToolTip = "";
            this.categoryEdit.Button1Visible = false;
            this.categoryEdit.Button2Enabled = true;
            this.categoryEdit.Button2ImageTag = "";
            this.categoryEdit.Button2ToolTip = "";
            this.categoryEdit.Button2Visible = false;
            this.categoryEdit.Caption = StringTable.GetResourceString(21996);
            this.categoryEdit.CaptionAlign = ContentAlignment.MiddleLeft;
            this.categoryEdit.CaptionClickEnabled = false;
            this.categoryEdit.CaptionColor = SystemColors.ControlText;
            this.categoryEdit.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.categoryEdit.CaptionVisible = true;
            this.categoryEdit.CaptionWidth = 175;
            this.categoryEdit.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            this.categoryEdit.DisplayOnly = false;
            this.categoryEdit.Dock = DockStyle.Top;
            this.categoryEdit.DrawItemHandler = null;
            this.categoryEdit.DropDownWidth = 386;
            this.categoryEdit.Location = new Point(0, 97);
            this.categoryEdit.MinimumSize = new Size(0, 25);
            this.categoryEdit.Name = StringTable.GetResourceString(329205);
            this.categoryEdit.Padding = new Padding(2);
            this.categoryEdit.ReadOnly = false;
            this.categoryEdit.Size = new Size(450, 25);
            this.categoryEdit.TabIndex = 4;
            this.categoryEdit.Touched = false;
            this.categoryEdit.Value = null;
            // 
            // guiEnvironmentalCondition
            // 
            this.guiEnvironmentalCondition.Button1Enabled = true;
            this.guiEnvironmentalCondition.Button1ImageTag = "";
            this.guiEnvironmentalCondition.Button1ToolTip = "";
            this.guiEnvironmentalCondition.Button1Visible = false;
            this.guiEnvironmentalCondition.Button2Enabled = true;
            this.guiEnvironmentalCondition.Button2ImageTag = "";
            this.guiEnvironmentalCondition.Button2ToolTip = "";
            this.guiEnvironmentalCondition.Button2Visible = false;
            this.guiEnvironmentalCondition.Caption = StringTable.GetResourceString(336657);
            this.guiEnvironmentalCondition.CaptionAlign = ContentAlignment.MiddleLeft;
            this.guiEnvironmentalCondition.CaptionClickEnabled = false;
            this.guiEnvironmentalCondition.CaptionColor = SystemColors.ControlText;
            this.guiEnvironmentalCondition.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.guiEnvironmentalCondition.CaptionVisible = true;
            this.guiEnvironmentalCondition.CaptionWidth = 175;
            this.guiEnvironmentalCondition.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            this.guiEnvironmentalCondition.DisplayOnly = false;
            this.guiEnvironmentalCondition.Dock = DockStyle.Top;
            this.guiEnvironmentalCondition.DrawItemHandler = null;
            this.guiEnvironmentalCondition.DropDownWidth = 386;
            this.guiEnvironmentalCondition.Location = new Point(0, 122);
            this.guiEnvironmentalCondition.MinimumSize = new Size(0, 25);
            this.guiEnvironmentalCondition.Name = StringTable.GetResourceString(336666);
            this.guiEnvironmentalCondition.Padding = new Padding(2);
            this.guiEnvironmentalCondition.ReadOnly = false;
            this.guiEnvironmentalCondition.Size = new Size(450, 25);
            this.guiEnvironmentalCondition.TabIndex = 5;
            this.guiEnvironmentalCondition.Touched = false;
            this.guiEnvironmentalCondition.Value = null;
            // 
            // guiOrgUnitDropdown
            // 
            this.guiOrgUnitDropdown.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.guiOrgUnitDropdown.Button1Enabled = false;
            this.guiOrgUnitDropdown.Button1ImageTag = StringTable.GetResourceString(156606);
            this.guiOrgUnitDropdown.Button1ToolTip = "";
            this.guiOrgUnitDropdown.Button1Visible = false;
            this.guiOrgUnitDropdown.Button2Enabled = false;
            this.guiOrgUnitDropdown.Button2ImageTag = StringTable.GetResourceString(44000);
            this.guiOrgUnitDropdown.Button2ToolTip = "";
            this.guiOrgUnitDropdown.Button2Visible = false;
            this.guiOrgUnitDropdown.Caption = StringTable.GetResourceString(154971);
            this.guiOrgUnitDropdown.CaptionAlign = ContentAlignment.MiddleLeft;
            this.guiOrgUnitDropdown.CaptionClickEnabled = false;
            this.guiOrgUnitDropdown.CaptionColor = SystemColors.ControlText;
            this.guiOrgUnitDropdown.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.guiOrgUnitDropdown.CaptionVisible = true;
            this.guiOrgUnitDropdown.CaptionWidth = 175;
            this.guiOrgUnitDropdown.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            this.guiOrgUnitDropdown.DisplayOnly = false;
            this.guiOrgUnitDropdown.DropDownWidth = 150;
            this.guiOrgUnitDropdown.Location = new Point(0, 0);
            this.guiOrgUnitDropdown.MinimumSize = new Size(0, 25);
            this.guiOrgUnitDropdown.Name = StringTable.GetResourceString(336681);
            this.guiOrgUnitDropdown.Padding = new Padding(2);
            this.guiOrgUnitDropdown.ReadOnly = false;
            this.guiOrgUnitDropdown.Size = new Size(414, 25);
            this.guiOrgUnitDropdown.TabIndex = 0;
            this.guiOrgUnitDropdown.Touched = false;
            this.guiOrgUnitDropdown.Value = null;
            // 
            // guiOrgUnitPanel
            // 
            this.guiOrgUnitPanel.Controls.Add(this.guiOrgUnitDropdown);
            this.guiOrgUnitPanel.Controls.Add(this.guiSetLatLongButton);
            this.guiOrgUnitPanel.Dock = DockStyle.Top;
            this.guiOrgUnitPanel.Location = new Point(0, 147);
            this.guiOrgUnitPanel.Name = StringTable.GetResourceString(336702);
            this.guiOrgUnitPanel.Size = new Size(450, 27);
            this.guiOrgUnitPanel.TabIndex = 40;
            // 
            // guiLatLongPanel
            // 
            this.guiLatLongPanel.Controls.Add(this.guiLatLongLabel);
            this.guiLatLongPanel.Controls.Add(this.guiLocationEditableControl);
            this.guiLatLongPanel.Dock = DockStyle.Top;
            this.guiLatLongPanel.Location = new Point(0, 174);
            this.guiLatLongPanel.Name = StringTable.GetResourceString(325537);
            this.guiLatLongPanel.Size = new Size(450, 29);
            this.guiLatLongPanel.TabIndex = 41;
            // 
            // guiPlotPlanPanel
            // 
            this.guiPlotPlanPanel.Controls.Add(this.guiPlotPlanDropDown);
            this.guiPlotPlanPanel.Controls.Add(this.guiSetPlotPlanXYButton);
            this.guiPlotPlanPanel.Dock = DockStyle.Top;
            this.guiPlotPlanPanel.Location = new Point(0, 203);
            this.guiPlotPlanPanel.Name = StringTable.GetResourceString(336723);
            this.guiPlotPlanPanel.Size = new Size(450, 28);
            this.guiPlotPlanPanel.TabIndex = 42;
            // 
            // guiPlotPlanDropDown
            // 
            this.guiPlotPlanDropDown.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.guiPlotPlanDropDown.Button1Enabled = true;
            this.guiPlotPlanDropDown.Button1ImageTag = StringTable.GetResourceString(325588);
            this.guiPlotPlanDropDown.Button1ToolTip = "";
            this.guiPlotPlanDropDown.Button1Visible = true;
            this.guiPlotPlanDropDown.Button2Enabled = true;
            this.guiPlotPlanDropDown.Button2ImageTag = StringTable.GetResourceString(44000);
            this.guiPlotPlanDropDown.Button2ToolTip = "";
            this.guiPlotPlanDropDown.Button2Visible = true;
            this.guiPlotPlanDropDown.Caption = StringTable.GetResourceString(325613);
            this.guiPlotPlanDropDown.CaptionAlign = ContentAlignment.MiddleLeft;
            this.guiPlotPlanDropDown.CaptionClickEnabled = false;
            this.guiPlotPlanDropDown.CaptionColor = SystemColors.ControlText;
            this.guiPlotPlanDropDown.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.guiPlotPlanDropDown.CaptionVisible = true;
            this.guiPlotPlanDropDown.CaptionWidth = 175;
            this.guiPlotPlanDropDown.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            this.guiPlotPlanDropDown.DisplayOnly = false;
            this.guiPlotPlanDropDown.DrawItemHandler = null;
            this.guiPlotPlanDropDown.DropDownWidth = 386;
            this.guiPlotPlanDropDown.Location = new Point(0, 2);
            this.guiPlotPlanDropDown.MinimumSize = new Size(0, 25);
            this.guiPlotPlanDropDown.Name = StringTable.GetResourceString(325632);
            this.guiPlotPlanDropDown.Padding = new Padding(2);
            this.guiPlotPlanDropDown.ReadOnly = false;
            this.guiPlotPlanDropDown.Size = new Size(414, 25);
            this.guiPlotPlanDropDown.TabIndex = 0;
            this.guiPlotPlanDropDown.Touched = false;
            this.guiPlotPlanDropDown.Value = null;
            // 
            // guiPlotPlanLocationPanel
            // 
            this.guiPlotPlanLocationPanel.Controls.Add(this.guiPlotPlanLocationLabel);
            this.guiPlotPlanLocationPanel.Controls.Add(this.guiPlotPlanLocationEditor);
            this.guiPlotPlanLocationPanel.Dock = DockStyle.Top;
            this.guiPlotPlanLocationPanel.Location = new Point(0, 231);
            this.guiPlotPlanLocationPanel.Name = StringTable.GetResourceString(4068);
            this.guiPlotPlanLocationPanel.Size = new Size(450, 29);
            this.guiPlotPlanLocationPanel.TabIndex = 43;
            // 
            // guiPlotPlanLocationLabel
            // 
            this.guiPlotPlanLocationLabel.Location = new Point(3, 0);
            this.guiPlotPlanLocationLabel.Name = StringTable.GetResourceString(336746);
            this.guiPlotPlanLocationLabel.Size = new Size(172, 24);
            this.guiPlotPlanLocationLabel.TabIndex = 0;
            this.guiPlotPlanLocationLabel.Text = StringTable.GetResourceString(325655);
            this.guiPlotPlanLocationLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // guiSpecificLocation
            // 
            this.guiSpecificLocation.Caption = StringTable.GetResourceString(336785);
            this.guiSpecificLocation.CaptionAlign = ContentAlignment.MiddleLeft;
            this.guiSpecificLocation.CaptionClickEnabled = false;
            this.guiSpecificLocation.CaptionColor = SystemColors.ControlText;
            this.guiSpecificLocation.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.guiSpecificLocation.CaptionVisible = true;
            this.guiSpecificLocation.CaptionWidth = 175;
            this.guiSpecificLocation.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            this.guiSpecificLocation.DisplayOnly = false;
            this.guiSpecificLocation.Dock = DockStyle.Top;
            this.guiSpecificLocation.Location = new Point(0, 260);
            this.guiSpecificLocation.MultiLine = false;
            this.guiSpecificLocation.Name = StringTable.GetResourceString(336812);
            this.guiSpecificLocation.Padding = new Padding(2);
            this.guiSpecificLocation.ReadOnly = false;
            this.guiSpecificLocation.Size = new Size(450, 24);
            this.guiSpecificLocation.TabIndex = 6;
            this.guiSpecificLocation.Touched = false;
            this.guiSpecificLocation.Value = null;
            // 
            // guiDescription
            // 
            this.guiDescription.Caption = "Summary(ies)";
            this.guiDescription.CaptionAlign = ContentAlignment.MiddleLeft;
            this.guiDescription.CaptionClickEnabled = false;
            this.guiDescription.CaptionColor = SystemColors.ControlText;
            this.guiDescription.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.guiDescription.CaptionVisible = true;
            this.guiDescription.CaptionWidth = 175;
            this.guiDescription.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            this.guiDescription.DisplayOnly = false;
            this.guiDescription.Dock = DockStyle.Top;
            this.guiDescription.Location = new Point(0, 284);
            this.guiDescription.MultiLine = true;
            this.guiDescription.Name = StringTable.GetResourceString(336845);
            this.guiDescription.Padding = new Padding(2);
            this.guiDescription.ReadOnly = false;
            this.guiDescription.Size = new Size(450, 93);
            this.guiDescription.TabIndex = 7;
            this.guiDescription.Touched = false;
            this.guiDescription.Value = null;
            // 
            // guiDiagramTypePanel
            // 
            this.guiDiagramTypePanel.Controls.Add(this.guiDiagramTypeLabel);
            this.guiDiagramTypePanel.Controls.Add(this.guiDiagramTypeDropdown);
            this.guiDiagramTypePanel.Dock = DockStyle.Top;
            this.guiDiagramTypePanel.Location = new Point(0, 377);
            this.guiDiagramTypePanel.Name = StringTable.GetResourceString(336884);
            this.guiDiagramTypePanel.Size = new Size(450, 180);
            this.guiDiagramTypePanel.TabIndex = 46;
            // 
            // guiDiagramTypeLabel
            // 
            this.guiDiagramTypeLabel.Location = new Point(3, 13);
            this.guiDiagramTypeLabel.Name = StringTable.GetResourceString(5380);
            this.guiDiagramTypeLabel.Size = new Size(171, 23);
            this.guiDiagramTypeLabel.TabIndex = 1;
            this.guiDiagramTypeLabel.Text = StringTable.GetResourceString(336919);
            // 
            // guiDiagramTypeDropdown
            // 
            this.guiDiagramTypeDropdown.Caption = "";
            this.guiDiagramTypeDropdown.CaptionAlign = ContentAlignment.MiddleLeft;
            this.guiDiagramTypeDropdown.CaptionClickEnabled = false;
            this.guiDiagramTypeDropdown.CaptionColor = SystemColors.ControlText;
            this.guiDiagramTypeDropdown.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.guiDiagramTypeDropdown.CaptionVisible = false;
            this.guiDiagramTypeDropdown.CaptionWidth = 175;
            this.guiDiagramTypeDropdown.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            this.guiDiagramTypeDropdown.DisplayOnly = false;
            this.guiDiagramTypeDropdown.Dock = DockStyle.Top;
            this.guiDiagramTypeDropdown.Location = new Point(0, 0);
            this.guiDiagramTypeDropdown.MinimumSize = new Size(0, 79);
            this.guiDiagramTypeDropdown.Name = StringTable.GetResourceString(336980);
            this.guiDiagramTypeDropdown.Padding = new Padding(2);
            this.guiDiagramTypeDropdown.ReadOnly = false;
            this.guiDiagramTypeDropdown.Size = new Size(450, 79);
            this.guiDiagramTypeDropdown.TabIndex = 0;
            this.guiDiagramTypeDropdown.Touched = false;
            this.guiDiagramTypeDropdown.Value = null;
            // 
            // guiPlotPlanLocationEditor
            // 
            this.guiPlotPlanLocationEditor.Location = new Point(179, 3);
            this.guiPlotPlanLocationEditor.ButtonEnabled = false;
            this.guiPlotPlanLocationEditor.Name = StringTable.GetResourceString(325692);
            this.guiPlotPlanLocationEditor.SelectedPlotPlan = null;
            this.guiPlotPlanLocationEditor.ReadOnly = false;
            this.guiPlotPlanLocationEditor.Size = new Size(261, 24);
            this.guiPlotPlanLocationEditor.TabIndex = 1;
            // 
            // guiLocationEditableControl
            // 
            this.guiLocationEditableControl.Location = new Point(179, 3);
            this.guiLocationEditableControl.ButtonEnabled = false;
            this.guiLocationEditableControl.Name = StringTable.GetResourceString(325749);
            this.guiLocationEditableControl.ReadOnly = false;
            this.guiLocationEditableControl.Size = new Size(250, 24);
            this.guiLocationEditableControl.TabIndex = 1;
            // 
            // PlotPlanEditor
            // 
            this.AutoScroll = true;
            this.AutoScrollMinSize = new Size(433, 544);
            this.Controls.Add(this.guiDiagramTypePanel);
            this.Controls.Add(this.guiDescription);
            this.Controls.Add(this.guiSpecificLocation);
            this.Controls.Add(this.guiPlotPlanLocationPanel);
            this.Controls.Add(this.guiPlotPlanPanel);
            this.Controls.Add(this.guiLatLongPanel);
            this.Controls.Add(this.guiOrgUnitPanel);
            this.Controls.Add(this.guiEnvironmentalCondition);
            this.Controls.Add(this.categoryEdit);
            this.Controls.Add(this.guiEventType);
            this.Controls.Add(this.guiBeganOnDateTime);
            this.Controls.Add(this.guiSummary);
            this.Controls.Add(this.guiTitle);
            this.Name = StringTable.GetResourceString(337013);
            this.Size = new Size(450, 561);
            this.guiOrgUnitPanel.ResumeLayout(false);
            this.guiLatLongPanel.ResumeLayout(false);
            this.guiPlotPlanPanel.ResumeLayout(false);
            this.guiPlotPlanLocationPanel.ResumeLayout(false);
            this.guiDiagramTypePanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
