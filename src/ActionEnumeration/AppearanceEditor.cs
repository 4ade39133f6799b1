/*
 * Builds an editor panel with title, notes and appearance controls for incident entities, where
 * the appearance list's choices depend on the owning diagram's methodology. SetupEditor first maps
 * each control to its caption text and hooks the list's fill callback, then registers the editor.
 * The fill callback always supplies all ten appearance values. LoadEntities then finds the owning
 * incident diagram and shows or hides groups of those values. IsReadOnly keeps its state in a flag
 * and passes the assigned EntityEditorHelper on to ControlStateHelper.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Controls;
using Generic = System.Collections.Generic;
using Tordaza.BowTieXP.Data.Incidents;

namespace ActionEnumeration {
    internal sealed class AppearanceEditor : UserControl, IEntityEditor {
        EditorHelper entityEditorHelper;
        TxtEdit titleEdit, notesEdit;
        ListEdit ImpactType;

        /// <summary>
        /// Backs IsReadOnly: true means the editor is read-only.
        /// </summary>
        bool editingFlag = false;
        /// <summary>
        /// Pairs each edit control with its caption text and is exposed through BindingManager.
        /// </summary>
        ControlCaptionMap controlTags = new ControlCaptionMap();

        /// <summary>
        /// These two arrays are the groups LoadEntities shows or hides together. They
        /// must match the values added in ImpactTypeCustomFillAction.
        /// </summary>
        BbmEvent.Appearances[] incidentEventAppearances = { BbmEvent.Appearances.Hazard,
                                                            BbmEvent.Appearances.Object,
                                                            BbmEvent.Appearances.Event,
                                                            BbmEvent.Appearances.EventHazard,
                                                            BbmEvent.Appearances.EventObject,
                                                          };

        BbmEvent.Appearances[] incidentActivityAppearances = { BbmEvent.Appearances.BscatEvent,
                                                               BbmEvent.Appearances.Threat,
                                                               BbmEvent.Appearances.Consequence,
                                                               BbmEvent.Appearances.TopEvent,
                                                               BbmEvent.Appearances.Potential,
                                                             };

        IContainer components = null;

        public AppearanceEditor() {
            InitializeComponent();

            SetupEditor();
        }

        /// <summary>
        /// Layout runs before registration, so the editor is registered with its caption map and
        /// fill callback already in place.
        /// </summary>
        void SetupEditor() {
            SetupLayout();
            EditorRegistry.Register(this);
        }

        void SetupLayout() {
            controlTags.Add(titleEdit, UiText.IncidentEventEditor_Caption);
            controlTags.Add(notesEdit, UiText.IncidentEventEditor_Description);
            controlTags.Add(ImpactType, UiText.IncidentEventEditor_Appearance);

            // The list gets its values from this callback rather than from a fixed item list, so
            // the labels come from the case file's terms.
            ImpactType.CustomFillAction = ImpactTypeCustomFillAction;
        }

        /// <summary>
        /// Adds all ten appearances whatever the methodology. LoadEntities later hides
        /// the ones that don't apply.
        /// </summary>
        void ImpactTypeCustomFillAction(BowTieCaseFile file, ListEdit l) {


            List<ValueTuple<object, string>> lst = new List<ValueTuple<object, string>>();

            lst.Add(new ValueTuple<object, string>(BbmEvent.Appearances.Hazard, file.ToTerm(UiText.IncidentLevelResults_Shared_Hazard)));
            lst.Add(new ValueTuple<object, string>(BbmEvent.Appearances.Object, file.ToTerm(UiText.IncidentLevelResults_Shared_Target)));
            lst.Add(new ValueTuple<object, string>(BbmEvent.Appearances.Event, file.ToTerm(UiText.IncidentLevelResults_Shared_Event)));
            lst.Add(new ValueTuple<object, string>(BbmEvent.Appearances.EventHazard, file.ToTerm(UiText.IncidentLevelResults_Shared_EventHazard)));
            lst.Add(new ValueTuple<object, string>(BbmEvent.Appearances.EventObject, file.ToTerm(UiText.IncidentLevelResults_Shared_EventTarget)));

            // Event, BscatEvent and TopEvent all take the same shared Event term, so their labels
            // match; only LoadEntities' visibility settings set them apart on screen.
            lst.Add(new ValueTuple<object, string>(BbmEvent.Appearances.BscatEvent, file.ToTerm(UiText.IncidentLevelResults_Shared_Event)));
            lst.Add(new ValueTuple<object, string>(BbmEvent.Appearances.Threat, file.ToTerm(UiText.IncidentLevelResults_Shared_Threat)));
            lst.Add(new ValueTuple<object, string>(BbmEvent.Appearances.Consequence, file.ToTerm(UiText.IncidentLevelResults_Shared_Consequence)));
            lst.Add(new ValueTuple<object, string>(BbmEvent.Appearances.TopEvent, file.ToTerm(UiText.IncidentLevelResults_Shared_Event)));
            lst.Add(new ValueTuple<object, string>(BbmEvent.Appearances.Potential, file.ToTerm(UiText.IncidentLevelResults_Shared_Potential)));

            l.Fill(lst, false);
        }
        #region EditorTemplate Members
        /// <summary>
        /// Reads ents[0], so the list must hold at least one entity. The owning diagram comes from
        /// the list's owner when a list is given, otherwise from the first entity's parent; either
        /// must be an IncidentDiagram or the cast throws.
        /// </summary>
        public void LoadEntities(Generic.List<Entity> ents, IBowTieList listEnt) {
            SetCaption(ents[0].OwningBowTieCaseFile);
            IncidentDiagram inc;
            if (listEnt != null)
                inc = (IncidentDiagram)listEnt.Owner;
            else
                inc = (IncidentDiagram)ents[0].Parent;

            // For example, an Rca diagram hides the five event appearances and shows the five
            // activity ones. A Tripod diagram shows all ten, and the step after the switch then
            // hides BscatEvent, leaving nine.
            switch (inc.MethodologyType) {
                case IncidentDiagram.MethodologyTypes.Bscat:
                case IncidentDiagram.MethodologyTypes.Bfa:
                case IncidentDiagram.MethodologyTypes.Rca:
                case IncidentDiagram.MethodologyTypes.TopSetRca:
                    ImpactType.SetOptionVis(incidentEventAppearances.Cast<Object>(), false);
                    ImpactType.SetOptionVis(incidentActivityAppearances.Cast<Object>(), true);
                    break;
                case IncidentDiagram.MethodologyTypes.Tripod:
                    ImpactType.SetOptionVis(incidentEventAppearances.Cast<Object>(), true);
                    ImpactType.SetOptionVis(incidentActivityAppearances.Cast<Object>(), true);
                    break;
                default:
                    // Any other methodology throws before the final BscatEvent step, so option
                    // visibility stays as the previous load left it.
                    throw new ApplicationException("What methodology?");
            }

            // Applied last, so for Tripod it overrides the visibility the switch set for
            // BscatEvent; for the other four methodologies it sets BscatEvent visible again.
            ImpactType.SetOptionVis(new Object[] { BbmEvent.Appearances.BscatEvent }, !(inc.MethodologyType == IncidentDiagram.MethodologyTypes.Tripod));
        }

        public void SetCaption(BowTieCaseFile file) {
            ImpactType.Caption = UiText.IncidentEventEditor_Appearance;
        }

        public bool IsReadOnly {
            get { return editingFlag; }
            // The flag is set before the helper call in both branches, so the getter already
            // reports the new state while the helper runs.
            set {
                if (value) {
                    editingFlag = true;
                    ControlStateHelper.SetReadOnly(this, EntityEditorHelper);
                } else {
                    editingFlag = false;
                    ControlStateHelper.ClearReadOnly(this, EntityEditorHelper);
                }
            }
        }

        public void Reset() {
        }

        /// <summary>
        /// This editor has no tab pages, so it returns null.
        /// </summary>
        public TabControl Tabs {
            get {
                return null;
            }
        }

        public EditorHelper EntityEditorHelper {
            get { return entityEditorHelper; }
            set { entityEditorHelper = value; }
        }

        public ControlCaptionMap BindingManager {
            get { return controlTags; }
        }
        #endregion

        /// <summary>
        /// Disposes the designer component container, if one exists, before the base control
        /// cleanup.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// All three controls dock to the top, and WinForms places the last added top-docked
        /// control topmost. Adding ImpactType, notesEdit, then titleEdit therefore shows title,
        /// notes and appearance from top to bottom.
        /// </summary>
        void InitializeComponent() {
            titleEdit = new TxtEdit();
            notesEdit = new TxtEdit();
            ImpactType = new ListEdit();
            SuspendLayout();
            // 
            // titleEdit
            // 
            titleEdit.Caption = UiText.IncidentEventEditor_Caption;
            titleEdit.CaptionAlign = ContentAlignment.MiddleLeft;
            titleEdit.CaptionClickEnabled = false;
            titleEdit.CaptionColor = SystemColors.ControlText;
            titleEdit.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            titleEdit.CaptionVisible = true;
            titleEdit.CaptionWidth = 150;
            titleEdit.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            titleEdit.Dock = DockStyle.Top;
            titleEdit.Location = new Point(3, 3);
            titleEdit.MultiLine = false;
            titleEdit.Name = StringTable.GetResourceString(328687);
            titleEdit.Padding = new Padding(2);
            titleEdit.ReadOnly = false;
            titleEdit.Size = new Size(434, 24);
            titleEdit.TabIndex = 11;
            titleEdit.Touched = false;
            titleEdit.Value = null;
            // 
            // notesEdit
            // 
            notesEdit.Caption = UiText.IncidentEventEditor_Description;
            notesEdit.CaptionAlign = ContentAlignment.MiddleLeft;
            notesEdit.CaptionClickEnabled = false;
            notesEdit.CaptionColor = SystemColors.ControlText;
            notesEdit.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            notesEdit.CaptionVisible = true;
            notesEdit.CaptionWidth = 150;
            notesEdit.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            notesEdit.Dock = DockStyle.Top;
            notesEdit.Location = new Point(3, 27);
            notesEdit.MultiLine = true;
            notesEdit.Name = StringTable.GetResourceString(321711);
            notesEdit.Padding = new Padding(2);
            notesEdit.ReadOnly = false;
            notesEdit.Size = new Size(434, 101);
            notesEdit.TabIndex = 12;
            notesEdit.Touched = false;
            notesEdit.Value = null;
            // 
            // ImpactType
            // 
            ImpactType.Caption = UiText.IncidentEventEditor_Appearance;
            ImpactType.CaptionAlign = ContentAlignment.MiddleLeft;
            ImpactType.CaptionClickEnabled = false;
            ImpactType.CaptionColor = SystemColors.ControlText;
            ImpactType.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            ImpactType.CaptionVisible = false;
            ImpactType.CaptionWidth = 150;
            ImpactType.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            ImpactType.Dock = DockStyle.Top;
            ImpactType.Location = new Point(3, 128);
            ImpactType.MinimumSize = new Size(0, 79);
            ImpactType.Name = StringTable.GetResourceString(335072);
            ImpactType.Padding = new Padding(2);
            ImpactType.ReadOnly = false;
            ImpactType.Size = new Size(434, 79);
            ImpactType.TabIndex = 13;
            ImpactType.Touched = false;
            ImpactType.Value = null;
            // 
            // AppearanceEditor
            // 
            AutoScroll = true;
            AutoScrollMinSize = new Size(423, 286);
            Controls.Add(ImpactType);
            Controls.Add(notesEdit);
            Controls.Add(titleEdit);
            Name = StringTable.GetResourceString(335109);
            Padding = new Padding(3);
            Size = new Size(440, 303);
            ResumeLayout(false);
        }
    }
}
