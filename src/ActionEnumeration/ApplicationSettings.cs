using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Diagram;

namespace ActionEnumeration
{
    /// <summary>
    /// The user's diagram display preferences, kept in the user's settings (Config) under
    /// "Diagram." keys. Every change raises SettingsChanged.
    /// </summary>
    internal sealed class ApplicationSettings
    {
        /// <summary>
        /// One shared instance, created when the type is first used; the constructor is private.
        /// </summary>
        private static readonly ApplicationSettings instance = new ApplicationSettings();
        /// <summary>
        /// Starts true in every session and is only held in memory.
        /// </summary>
        private bool correctMinimumBoundingBox = true;

        private ApplicationSettings()
        {
        }

        public static ApplicationSettings Instance
        {
            get { return instance; }
        }

        public event EventHandler SettingsChanged;

        /// <summary>
        /// The grid of incident diagrams.
        /// </summary>
        public static class BscatGridSettings
        {
            public static IncidentGridRenderModes RenderMode
            {
                // Read through the singleton on every access, so it follows changes at once.
                get { return Instance.IncidentGridRenderMode; }
            }

            public static IncidentGridVisbilityModes VisibilityMode
            {
                // ShowGrid chooses between these two modes only: true shows the grid while
                // dragging, not permanently.
                get { return Instance.ShowGrid ? IncidentGridVisbilityModes.VisibleWhenDragging : IncidentGridVisbilityModes.Invisible; }
            }
        }

        private static string Key(string name)
        {
            // For example "GridSize" is stored as "Diagram.GridSize".
            return "Diagram." + name;
        }

        private bool GetBool(string name, bool defaultValue)
        {
            bool value;
            // A missing or unreadable value gives the default; nothing is written back.
            return bool.TryParse(Config.Inst.GetValue(Key(name), null), out value) ? value : defaultValue;
        }

        private int GetInt(string name, int defaultValue)
        {
            int value;
            // Parsed with the invariant culture to match Set, so a value saved under one regional
            // format reads back under another.
            return int.TryParse(Config.Inst.GetValue(Key(name), null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        private float GetFloat(string name, float defaultValue)
        {
            float value;
            // Example: 1.5 is stored as "1.5" even where the user's culture writes "1,5", and
            // parses back as 1.5.
            return float.TryParse(Config.Inst.GetValue(Key(name), null), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        private void Set(string name, IConvertible value)
        {
            // Written with the invariant culture; a bool becomes "True" or "False", which
            // bool.TryParse reads back. SettingsChanged is raised only when SetValue returns true,
            // on the calling thread.
            if (Config.Inst.SetValue(Key(name), value.ToString(CultureInfo.InvariantCulture)))
                SettingsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Whether an exported picture is padded to a minimum size; image export switches it off
        /// while it renders. Not kept between sessions.
        /// </summary>
        public bool CorrectMinimumBoundingBox
        {
            get { return correctMinimumBoundingBox; }
            // Unlike the stored settings, setting this raises no SettingsChanged.
            set { correctMinimumBoundingBox = value; }
        }

        /// <summary>Extra zoom factor of diagrams, 1 to 4.</summary>
        public float DiagramZoomModification
        {
            // Defaults to 1 when unset or unreadable.
            get { return GetFloat("DiagramZoomModification", 1f); }
            set { Set("DiagramZoomModification", value); }
        }

        public IncidentGridRenderModes IncidentGridRenderMode
        {
            // Enums are stored as their integer value, so renumbering IncidentGridRenderModes
            // members changes what a saved setting means.
            get { return (IncidentGridRenderModes)GetInt("IncidentGridRenderMode", (int)IncidentGridRenderModes.Dots); }
            set { Set("IncidentGridRenderMode", (int)value); }
        }

        public SmoothingMode RenderQuality
        {
            // SmoothingMode is stored as its number too; AntiAlias is the default.
            get { return (SmoothingMode)GetInt("RenderQuality", (int)SmoothingMode.AntiAlias); }
            set { Set("RenderQuality", (int)value); }
        }

        public int GridSize
        {
            // Defaults to 10 when unset or unreadable.
            get { return GetInt("GridSize", 10); }
            set { Set("GridSize", value); }
        }

        public int DiagramStyle
        {
            get { return GetInt("DiagramStyle", 0); }
            set { Set("DiagramStyle", value); }
        }

        public int ConnectorMode
        {
            get { return GetInt("ConnectorMode", 0); }
            set { Set("ConnectorMode", value); }
        }

        public int LabelMode
        {
            get { return GetInt("LabelMode", 0); }
            set { Set("LabelMode", value); }
        }

        public int BarrierMode
        {
            get { return GetInt("BarrierMode", 0); }
            set { Set("BarrierMode", value); }
        }

        public int ScrollBehavior
        {
            get { return GetInt("ScrollBehavior", 0); }
            set { Set("ScrollBehavior", value); }
        }

        public int ZoomBehavior
        {
            get { return GetInt("ZoomBehavior", 0); }
            set { Set("ZoomBehavior", value); }
        }

        public int GridBehavior
        {
            get { return GetInt("GridBehavior", 0); }
            set { Set("GridBehavior", value); }
        }

        public bool AnimationsEnabled
        {
            get { return GetBool("AnimationsEnabled", true); }
            set { Set("AnimationsEnabled", value); }
        }

        public bool EditModeEnabled
        {
            get { return GetBool("EditModeEnabled", false); }
            set { Set("EditModeEnabled", value); }
        }

        public bool ExpandAll
        {
            get { return GetBool("ExpandAll", false); }
            set { Set("ExpandAll", value); }
        }

        public bool FreezeHeaders
        {
            get { return GetBool("FreezeHeaders", true); }
            set { Set("FreezeHeaders", value); }
        }

        public bool LongExtraInfoFormat
        {
            get { return GetBool("LongExtraInfoFormat", true); }
            set { Set("LongExtraInfoFormat", value); }
        }

        public bool OnlyShowBrfSummary
        {
            get { return GetBool("OnlyShowBrfSummary", false); }
            set { Set("OnlyShowBrfSummary", value); }
        }

        public bool ReadMessageOnStartup
        {
            get { return GetBool("ReadMessageOnStartup", true); }
            set { Set("ReadMessageOnStartup", value); }
        }

        public bool ShowAllTimelineActors
        {
            get { return GetBool("ShowAllTimelineActors", true); }
            set { Set("ShowAllTimelineActors", value); }
        }

        public bool ShowBarriers
        {
            get { return GetBool("ShowBarriers", true); }
            set { Set("ShowBarriers", value); }
        }

        public bool ShowCauses
        {
            get { return GetBool("ShowCauses", true); }
            set { Set("ShowCauses", value); }
        }

        public bool ShowCodesOnly
        {
            get { return GetBool("ShowCodesOnly", false); }
            set { Set("ShowCodesOnly", value); }
        }

        public bool ShowConsequences
        {
            get { return GetBool("ShowConsequences", true); }
            set { Set("ShowConsequences", value); }
        }

        public bool ShowFreeText
        {
            get { return GetBool("ShowFreeText", true); }
            set { Set("ShowFreeText", value); }
        }

        public bool ShowGrid
        {
            get { return GetBool("ShowGrid", true); }
            set { Set("ShowGrid", value); }
        }

        public bool ShowHazards
        {
            get { return GetBool("ShowHazards", true); }
            set { Set("ShowHazards", value); }
        }

        public bool ShowLabels
        {
            get { return GetBool("ShowLabels", true); }
            set { Set("ShowLabels", value); }
        }

        public bool ShowLegend
        {
            get { return GetBool("ShowLegend", true); }
            set { Set("ShowLegend", value); }
        }

        public bool ShowLinkedItems
        {
            get { return GetBool("ShowLinkedItems", true); }
            set { Set("ShowLinkedItems", value); }
        }

        public bool ShowLinks
        {
            get { return GetBool("ShowLinks", true); }
            set { Set("ShowLinks", value); }
        }

        public bool ShowNotes
        {
            get { return GetBool("ShowNotes", true); }
            set { Set("ShowNotes", value); }
        }

        public bool ShowText
        {
            get { return GetBool("ShowText", true); }
            set { Set("ShowText", value); }
        }

        public bool ShowTooltips
        {
            get { return GetBool("ShowTooltips", true); }
            set { Set("ShowTooltips", value); }
        }

        public bool ShowTopLevelLinksOnly
        {
            get { return GetBool("ShowTopLevelLinksOnly", false); }
            set { Set("ShowTopLevelLinksOnly", value); }
        }

        public bool ShowTripodCausations
        {
            get { return GetBool("ShowTripodCausations", true); }
            set { Set("ShowTripodCausations", value); }
        }

        public bool ShowZones
        {
            get { return GetBool("ShowZones", true); }
            set { Set("ShowZones", value); }
        }

        public bool SnapToGrid
        {
            get { return GetBool("SnapToGrid", true); }
            set { Set("SnapToGrid", value); }
        }
    }
}
