using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Tordaza.BowTieXP.Data;
using Config = Tordaza.BowTieXP.Config;

namespace ActionEnumeration
{
	/// <summary>
	/// The panel's fields (the controls InitializeComponent creates, and its state), its constructor
	/// and the DisplayOptions property that loads a set of display options into the controls.
	/// </summary>
	public sealed partial class DiagramOptionsPanel : UserControl
	{
		#region controls
		private System.Windows.Forms.GroupBox GroupArrows;
		private Tordaza.Windows.Forms.ClvListView ListTypes;
		private Tordaza.Windows.Forms.ClvColumnHeader ColumnHeaderLabel;
		private Tordaza.Windows.Forms.ClvColumnHeader ColumnHeaderFirst;
		private Tordaza.Windows.Forms.ClvColumnHeader ColumnHeaderSecond;
		private Tordaza.Windows.Forms.ClvColumnHeader ColumnHeaderWidth;
		private System.Windows.Forms.GroupBox GroupColors;
		private System.Windows.Forms.RadioButton RadioColorAuto;
		private System.Windows.Forms.RadioButton RadioColorCustom;
		private System.Windows.Forms.RadioButton RadioColorNone;
		private System.Windows.Forms.GroupBox GroupWindowMode;
		private System.Windows.Forms.CheckBox CheckShowHidden;
		private System.Windows.Forms.CheckBox CheckShowLabels;
		private System.Windows.Forms.CheckBox CheckShowLinks;
		private System.Windows.Forms.CheckBox CheckShowNotes;
		private System.Windows.Forms.GroupBox GroupLineStyle;
		private System.Windows.Forms.RadioButton RadioLineDotted;
		private System.Windows.Forms.RadioButton RadioLineDashed;
		private System.Windows.Forms.RadioButton RadioLineSolid;
		private System.Windows.Forms.RadioButton RadioLayoutTop;
		private System.Windows.Forms.RadioButton RadioLayoutLeft;
		private System.Windows.Forms.RadioButton RadioToggleOn;
		private System.Windows.Forms.RadioButton RadioLayoutRight;
		private System.Windows.Forms.GroupBox GroupFontSize;
		private System.Windows.Forms.RadioButton RadioModeOne;
		private System.Windows.Forms.RadioButton RadioModeTwo;
		private System.Windows.Forms.GroupBox GroupFontStyle;
		private System.Windows.Forms.CheckBox CheckUnderline;
		private System.Windows.Forms.CheckBox CheckItalic;
		private System.Windows.Forms.CheckBox CheckBold;
		private System.Windows.Forms.GroupBox GroupSpacing;
		private System.Windows.Forms.RadioButton RadioHeaderCaps;
		private System.Windows.Forms.RadioButton RadioHeaderPlain;
		private System.Windows.Forms.RadioButton RadioHeaderBold;
		private System.Windows.Forms.GroupBox GroupShapes;
		private System.Windows.Forms.RadioButton RadioShapeDiamond;
		private System.Windows.Forms.RadioButton RadioShapeOval;
		private System.Windows.Forms.RadioButton RadioToggleOff;
		private System.Windows.Forms.RadioButton RadioShapeRect;
		private Tordaza.Windows.Forms.ClvColumnHeader ColumnHeaderName;
		private System.Windows.Forms.GroupBox GroupDefaultFont;
		private Tordaza.Windows.Forms.ClvListView ListCaseFiles;
		private Tordaza.Windows.Forms.ClvColumnHeader ColumnHeaderType;
		private Tordaza.Windows.Forms.ClvColumnHeader ColumnHeaderDepth;
		private System.Windows.Forms.GroupBox GroupExtraInfoFont;
		private System.Windows.Forms.Button ButtonApply;
		private System.Windows.Forms.Button ButtonExtraInfoFont;
		private System.Windows.Forms.Button ButtonDefaultFontPreview;
		private System.Windows.Forms.Button ButtonDefaultFont;
		private System.Windows.Forms.GroupBox GroupIndent;
		private System.Windows.Forms.NumericUpDown NumericMargin;
		private System.Windows.Forms.Label LabelIndent;
		private System.Windows.Forms.GroupBox GroupTextAlign;
		private System.Windows.Forms.RadioButton RadioAlignCenter;
		private System.Windows.Forms.RadioButton RadioAlignLeft;
		private System.Windows.Forms.RadioButton RadioBorderThick;
		private System.Windows.Forms.CheckBox compactDiagramCheck;
		private System.Windows.Forms.TabControl OptionsTabs;
		private System.Windows.Forms.TabPage TabGeneral;
		private System.Windows.Forms.GroupBox GroupPreview;
		private System.Windows.Forms.GroupBox GroupToggles;
		private System.Windows.Forms.CheckBox CheckToggleOne;
		private System.Windows.Forms.CheckBox CheckToggleTwo;
		private System.Windows.Forms.GroupBox GroupSideBar;
		private System.Windows.Forms.RadioButton RadioPreviewOne;
		private System.Windows.Forms.RadioButton RadioSideLeft;
		private System.Windows.Forms.RadioButton RadioSideRight;
		private System.Windows.Forms.RadioButton RadioSideHidden;
		private System.Windows.Forms.TabPage TabAppearance;
		private System.Windows.Forms.GroupBox GroupGrid;
		private System.Windows.Forms.RadioButton RadioGridOn;
		private System.Windows.Forms.RadioButton RadioGridOff;
		private System.Windows.Forms.TabPage TabDiagnostics;
		private System.Windows.Forms.GroupBox GroupDiagnosticFlags;
		private System.Windows.Forms.CheckBox CheckFlagOne;
		private System.Windows.Forms.CheckBox CheckFlagTwo;
		private System.Windows.Forms.CheckBox CheckFlagThree;
		private System.Windows.Forms.CheckBox CheckFlagFour;
		private System.Windows.Forms.CheckBox CheckFlagFive;
		private System.Windows.Forms.GroupBox GroupDiagnosticLevel;
		private System.Windows.Forms.RadioButton RadioLevelInfo;
		private System.Windows.Forms.RadioButton RadioLevelWarn;
		private System.Windows.Forms.RadioButton RadioLevelError;
		private System.Windows.Forms.RadioButton RadioLevelFatal;
		private System.Windows.Forms.RadioButton RadioLevelTrace;
		private System.Windows.Forms.RadioButton RadioLevelOff;
		private System.Windows.Forms.RadioButton RadioLevelDebug;
		private System.Windows.Forms.RadioButton RadioLevelAll;
		private System.Windows.Forms.RadioButton RadioLevelNone;
		private System.Windows.Forms.TabPage TabLayout;
		private System.Windows.Forms.TabPage TabAdvanced;
		private System.Windows.Forms.GroupBox GroupHeaders;
		private System.Windows.Forms.CheckBox CheckPreviewEnabled;
		private System.Windows.Forms.CheckBox CheckVisibleOnly;
		private System.Windows.Forms.GroupBox GroupCaptions;
		private System.Windows.Forms.Panel PanelSummary;
		private System.Windows.Forms.CheckBox CheckAutoSize;
		private System.Windows.Forms.Button ButtonReset;
		private System.Windows.Forms.Label LabelWidth;
		private System.Windows.Forms.Panel PanelFooter;
		private System.Windows.Forms.Label LabelTitle;
		private System.Windows.Forms.Label LabelScale;
		private System.Windows.Forms.NumericUpDown NumericScale;
		private System.Windows.Forms.Label LabelSampleTwo;
		private System.Windows.Forms.Label LabelNote;
		private System.Windows.Forms.Label LabelLimit;
		private System.Windows.Forms.NumericUpDown NumericLimit;
		private System.Windows.Forms.Panel PanelDetails;
		private System.Windows.Forms.Label LabelSubtitle;
		private System.Windows.Forms.Label LabelCaptionFour;
		private System.Windows.Forms.Label LabelCaptionThree;
		private System.Windows.Forms.Label LabelCaptionTwo;
		private System.Windows.Forms.Label LabelCaptionOne;
		private System.Windows.Forms.Label LabelCaptionFive;
		private System.Windows.Forms.Label LabelCaptionSeven;
		private System.Windows.Forms.Label LabelCaptionSix;
		private System.Windows.Forms.NumericUpDown NumericSpacingY;
		private System.Windows.Forms.NumericUpDown NumericSpacingX;
		private System.Windows.Forms.NumericUpDown NumericHeight;
		private System.Windows.Forms.Label LabelHeight;
		private System.Windows.Forms.NumericUpDown NumericWidth;
		private System.Windows.Forms.Label LabelSpacingX;
		private System.Windows.Forms.NumericUpDown NumericOffset;
		private System.Windows.Forms.Label LabelSpacingY;
		private System.Windows.Forms.NumericUpDown NumericPadding;
		private System.Windows.Forms.Label LabelPadding;
		private System.Windows.Forms.NumericUpDown NumericRadius;
		private System.Windows.Forms.Label LabelOffset;
		private System.Windows.Forms.Label LabelSample;
		private System.Windows.Forms.Label LabelRadius;
		private System.Windows.Forms.GroupBox GroupBorders;
		private System.Windows.Forms.RadioButton RadioBorderThin;
		private System.Windows.Forms.RadioButton RadioBorderNone;
		private System.Windows.Forms.RadioButton RadioPreviewTwo;
		private System.ComponentModel.IContainer components = null;
		#endregion

		#region state
		/// <summary>
		/// Null while no options are shown.
		/// </summary>
		private DiagramDisplayOptions currentDisplayOptions;
		// False while the controls are being set from currentDisplayOptions, so the change handlers
		// do not write those values back.
		private bool isLoaded;
		// Set once the colour tree has been filled the first time (its first column is sized then).
		private bool colorTreeSized;
		// Backs RaiseFontChanges.
		private bool raiseFontChanges;
		// Set once the extra-info tree has been filled the first time (its columns are sized then).
		private bool typeListSized;
		// The marker drawn in a tree cell that is on, and the one drawn in a cell that is off.
		private Image cachedImageSmall;
		private Image cachedImageLarge;
		private DefaultFontsChangedHandler defaultFontsChanged;
		// Expanded states of the two trees by tag text, kept for the whole session and in the config.
		private static Dictionary<string, string> barrierTreeStates = new Dictionary<string, string>();
		private static Dictionary<string, string> shapeTreeStates = new Dictionary<string, string>();
		#endregion

		/// <summary>
		/// Runs once per process. The tree states are loaded here and written back into the config
		/// each time it is about to be serialized. The handler is never removed.
		/// </summary>
		static DiagramOptionsPanel()
		{
			LoadTreeStatesFromConfig();
			Config.BeforeSerialize += SaveTreeStatesToConfig;
		}

		public DiagramOptionsPanel()
		{
			InitializeComponent();
			// The checked look is the on marker and the unchecked look the off marker. Both are
			// built after InitializeComponent, so the size is taken from the control as set up.
			cachedImageSmall = CreateCheckBoxImage(CheckBoxState.CheckedNormal);
			cachedImageLarge = CreateCheckBoxImage(CheckBoxState.UncheckedNormal);
		}

		private Image CreateCheckBoxImage(CheckBoxState state)
		{
			// 13 is a size at 96 DPI; From96Dpi converts it for this control.
			int size = this.From96Dpi(13);
			// The bitmap is kept in a field and not disposed here.
			Bitmap bitmap = new Bitmap(size, size);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				CheckBoxRenderer.DrawCheckBox(g, new Point(0, 0), state);
			}
			return bitmap;
		}

		/// <summary>
		/// The display options shown and edited. Setting them fills every control and both trees;
		/// null empties the trees.
		/// </summary>
		public DiagramDisplayOptions DisplayOptions
		{
			get
			{
				return currentDisplayOptions;
			}
			set
			{
				// Unhooking the old options stops them refreshing this panel, and avoids a double
				// subscription when the same object is set again.
				if (currentDisplayOptions != null)
					currentDisplayOptions.Changed -= OnDisplayOptionsChanged;
				// Cleared before the swap so that change handlers fired while the controls are
				// rebuilt do not write into the new options.
				isLoaded = false;
				currentDisplayOptions = value;
				if (currentDisplayOptions != null)
				{
					RefreshLabelTexts();
					BuildGroupingRadioButtons();
				}
				// Runs for null too, which empties the trees.
				RebuildAll();
				// With null options RefreshView returns at once. isLoaded then stays false, so the
				// change handlers do nothing until options are set.
				RefreshView();
				// Subscribed only after loading, so the panel's own loading changes are not
				// received.
				if (currentDisplayOptions != null)
					currentDisplayOptions.Changed += OnDisplayOptionsChanged;
			}
		}

		/// <summary>
		/// Changes made while the controls are being loaded are the panel's own echoes and are not
		/// shown again.
		/// </summary>
		private void OnDisplayOptionsChanged(object sender, EventArgs e)
		{
			if (!isLoaded)
				return;
			RefreshView();
		}

		/// <summary>
		/// Sets the controls and the tree marks from currentDisplayOptions again.
		/// </summary>
		private void RefreshView()
		{
			if (currentDisplayOptions == null)
				return;
			// Every control change made during the steps below is an echo of the options and must
			// not be written back.
			isLoaded = false;
			// The finally step turns the handlers back on even when a loading step throws.
			try
			{
				ApplyOptionsToControls();
				RefreshExtraInfoItems();
				RefreshColorItems();
				UpdateAssessmentCheckStates();
			}
			finally
			{
				isLoaded = true;
			}
		}
	}
}

namespace ActionEnumeration
{
	internal static class FontDpiExtensions
	{
		/// <summary>The font scaled from 96 DPI to the control's DPI.</summary>
		public static Font From96Dpi(this Control control, Font font)
		{
			// Only the size is scaled; family, style and unit are kept. The Font returned is new
			// and belongs to the caller.
			return new Font(font.FontFamily, Tordaza.Windows.Forms.DpiTools.From96Dpi(control, font.Size), font.Style, font.Unit);
		}
	}
}
