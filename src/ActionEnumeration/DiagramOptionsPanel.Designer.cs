using System;
using System.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// Summary description for DiagramOptionsPanel.
    /// </summary>
    public sealed partial class DiagramOptionsPanel : System.Windows.Forms.UserControl
    {

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiagramOptionsPanel));
			this.GroupArrows = new System.Windows.Forms.GroupBox();
			this.ListTypes = new Tordaza.Windows.Forms.ClvListView();
			this.ColumnHeaderLabel = new Tordaza.Windows.Forms.ClvColumnHeader();
			this.ColumnHeaderFirst = new Tordaza.Windows.Forms.ClvColumnHeader();
			this.ColumnHeaderSecond = new Tordaza.Windows.Forms.ClvColumnHeader();
			this.ColumnHeaderWidth = new Tordaza.Windows.Forms.ClvColumnHeader();
			this.GroupColors = new System.Windows.Forms.GroupBox();
			this.RadioColorAuto = new System.Windows.Forms.RadioButton();
			this.RadioColorCustom = new System.Windows.Forms.RadioButton();
			this.RadioColorNone = new System.Windows.Forms.RadioButton();
			this.GroupWindowMode = new System.Windows.Forms.GroupBox();
			this.CheckShowHidden = new System.Windows.Forms.CheckBox();
			this.CheckShowLabels = new System.Windows.Forms.CheckBox();
			this.CheckShowLinks = new System.Windows.Forms.CheckBox();
			this.CheckShowNotes = new System.Windows.Forms.CheckBox();
			this.GroupLineStyle = new System.Windows.Forms.GroupBox();
			this.RadioLineDotted = new System.Windows.Forms.RadioButton();
			this.RadioLineDashed = new System.Windows.Forms.RadioButton();
			this.RadioLineSolid = new System.Windows.Forms.RadioButton();
			this.RadioLayoutTop = new System.Windows.Forms.RadioButton();
			this.RadioLayoutLeft = new System.Windows.Forms.RadioButton();
			this.RadioToggleOn = new System.Windows.Forms.RadioButton();
			this.RadioLayoutRight = new System.Windows.Forms.RadioButton();
			this.GroupFontSize = new System.Windows.Forms.GroupBox();
			this.RadioModeOne = new System.Windows.Forms.RadioButton();
			this.RadioModeTwo = new System.Windows.Forms.RadioButton();
			this.GroupFontStyle = new System.Windows.Forms.GroupBox();
			this.CheckUnderline = new System.Windows.Forms.CheckBox();
			this.CheckItalic = new System.Windows.Forms.CheckBox();
			this.CheckBold = new System.Windows.Forms.CheckBox();
			this.GroupSpacing = new System.Windows.Forms.GroupBox();
			this.RadioHeaderCaps = new System.Windows.Forms.RadioButton();
			this.RadioHeaderPlain = new System.Windows.Forms.RadioButton();
			this.RadioHeaderBold = new System.Windows.Forms.RadioButton();
			this.GroupShapes = new System.Windows.Forms.GroupBox();
			this.RadioShapeDiamond = new System.Windows.Forms.RadioButton();
			this.RadioShapeOval = new System.Windows.Forms.RadioButton();
			this.RadioToggleOff = new System.Windows.Forms.RadioButton();
			this.RadioShapeRect = new System.Windows.Forms.RadioButton();
			this.ColumnHeaderName = new Tordaza.Windows.Forms.ClvColumnHeader();
			this.GroupDefaultFont = new System.Windows.Forms.GroupBox();
			this.ListCaseFiles = new Tordaza.Windows.Forms.ClvListView();
			this.ColumnHeaderType = new Tordaza.Windows.Forms.ClvColumnHeader();
			this.ColumnHeaderDepth = new Tordaza.Windows.Forms.ClvColumnHeader();
			this.GroupExtraInfoFont = new System.Windows.Forms.GroupBox();
			this.ButtonApply = new System.Windows.Forms.Button();
			this.ButtonExtraInfoFont = new System.Windows.Forms.Button();
			this.ButtonDefaultFontPreview = new System.Windows.Forms.Button();
			this.ButtonDefaultFont = new System.Windows.Forms.Button();
			this.GroupIndent = new System.Windows.Forms.GroupBox();
			this.NumericMargin = new System.Windows.Forms.NumericUpDown();
			this.LabelIndent = new System.Windows.Forms.Label();
			this.GroupTextAlign = new System.Windows.Forms.GroupBox();
			this.RadioAlignCenter = new System.Windows.Forms.RadioButton();
			this.RadioAlignLeft = new System.Windows.Forms.RadioButton();
			this.RadioBorderThick = new System.Windows.Forms.RadioButton();
			this.compactDiagramCheck = new System.Windows.Forms.CheckBox();
			this.OptionsTabs = new System.Windows.Forms.TabControl();
			this.TabGeneral = new System.Windows.Forms.TabPage();
			this.GroupPreview = new System.Windows.Forms.GroupBox();
			this.GroupToggles = new System.Windows.Forms.GroupBox();
			this.CheckToggleOne = new System.Windows.Forms.CheckBox();
			this.CheckToggleTwo = new System.Windows.Forms.CheckBox();
			this.GroupSideBar = new System.Windows.Forms.GroupBox();
			this.RadioPreviewOne = new System.Windows.Forms.RadioButton();
			this.RadioSideLeft = new System.Windows.Forms.RadioButton();
			this.RadioSideRight = new System.Windows.Forms.RadioButton();
			this.RadioSideHidden = new System.Windows.Forms.RadioButton();
			this.TabAppearance = new System.Windows.Forms.TabPage();
			this.GroupGrid = new System.Windows.Forms.GroupBox();
			this.RadioGridOn = new System.Windows.Forms.RadioButton();
			this.RadioGridOff = new System.Windows.Forms.RadioButton();
			this.TabDiagnostics = new System.Windows.Forms.TabPage();
			this.GroupDiagnosticFlags = new System.Windows.Forms.GroupBox();
			this.CheckFlagOne = new System.Windows.Forms.CheckBox();
			this.CheckFlagTwo = new System.Windows.Forms.CheckBox();
			this.CheckFlagThree = new System.Windows.Forms.CheckBox();
			this.CheckFlagFour = new System.Windows.Forms.CheckBox();
			this.CheckFlagFive = new System.Windows.Forms.CheckBox();
			this.GroupDiagnosticLevel = new System.Windows.Forms.GroupBox();
			this.RadioLevelInfo = new System.Windows.Forms.RadioButton();
			this.RadioLevelWarn = new System.Windows.Forms.RadioButton();
			this.RadioLevelError = new System.Windows.Forms.RadioButton();
			this.RadioLevelFatal = new System.Windows.Forms.RadioButton();
			this.RadioLevelTrace = new System.Windows.Forms.RadioButton();
			this.RadioLevelOff = new System.Windows.Forms.RadioButton();
			this.RadioLevelDebug = new System.Windows.Forms.RadioButton();
			this.RadioLevelAll = new System.Windows.Forms.RadioButton();
			this.RadioLevelNone = new System.Windows.Forms.RadioButton();
			this.TabLayout = new System.Windows.Forms.TabPage();
			this.TabAdvanced = new System.Windows.Forms.TabPage();
			this.GroupHeaders = new System.Windows.Forms.GroupBox();
			this.CheckPreviewEnabled = new System.Windows.Forms.CheckBox();
			this.CheckVisibleOnly = new System.Windows.Forms.CheckBox();
			this.GroupCaptions = new System.Windows.Forms.GroupBox();
			this.PanelSummary = new System.Windows.Forms.Panel();
			this.CheckAutoSize = new System.Windows.Forms.CheckBox();
			this.ButtonReset = new System.Windows.Forms.Button();
			this.LabelWidth = new System.Windows.Forms.Label();
			this.PanelFooter = new System.Windows.Forms.Panel();
			this.LabelTitle = new System.Windows.Forms.Label();
			this.LabelScale = new System.Windows.Forms.Label();
			this.NumericScale = new System.Windows.Forms.NumericUpDown();
			this.LabelSampleTwo = new System.Windows.Forms.Label();
			this.LabelNote = new System.Windows.Forms.Label();
			this.LabelLimit = new System.Windows.Forms.Label();
			this.NumericLimit = new System.Windows.Forms.NumericUpDown();
			this.PanelDetails = new System.Windows.Forms.Panel();
			this.LabelSubtitle = new System.Windows.Forms.Label();
			this.LabelCaptionFour = new System.Windows.Forms.Label();
			this.LabelCaptionThree = new System.Windows.Forms.Label();
			this.LabelCaptionTwo = new System.Windows.Forms.Label();
			this.LabelCaptionOne = new System.Windows.Forms.Label();
			this.LabelCaptionFive = new System.Windows.Forms.Label();
			this.LabelCaptionSeven = new System.Windows.Forms.Label();
			this.LabelCaptionSix = new System.Windows.Forms.Label();
			this.NumericSpacingY = new System.Windows.Forms.NumericUpDown();
			this.NumericSpacingX = new System.Windows.Forms.NumericUpDown();
			this.NumericHeight = new System.Windows.Forms.NumericUpDown();
			this.LabelHeight = new System.Windows.Forms.Label();
			this.NumericWidth = new System.Windows.Forms.NumericUpDown();
			this.LabelSpacingX = new System.Windows.Forms.Label();
			this.NumericOffset = new System.Windows.Forms.NumericUpDown();
			this.LabelSpacingY = new System.Windows.Forms.Label();
			this.NumericPadding = new System.Windows.Forms.NumericUpDown();
			this.LabelPadding = new System.Windows.Forms.Label();
			this.NumericRadius = new System.Windows.Forms.NumericUpDown();
			this.LabelOffset = new System.Windows.Forms.Label();
			this.LabelSample = new System.Windows.Forms.Label();
			this.LabelRadius = new System.Windows.Forms.Label();
			this.GroupBorders = new System.Windows.Forms.GroupBox();
			this.RadioBorderThin = new System.Windows.Forms.RadioButton();
			this.RadioBorderNone = new System.Windows.Forms.RadioButton();
			this.RadioPreviewTwo = new System.Windows.Forms.RadioButton();

			this.GroupArrows.SuspendLayout();
			this.GroupColors.SuspendLayout();
			this.GroupWindowMode.SuspendLayout();
			this.GroupLineStyle.SuspendLayout();
			this.GroupFontSize.SuspendLayout();
			this.GroupFontStyle.SuspendLayout();
			this.GroupSpacing.SuspendLayout();
			this.GroupShapes.SuspendLayout();
			this.GroupDefaultFont.SuspendLayout();
			this.GroupExtraInfoFont.SuspendLayout();
			this.GroupIndent.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.NumericMargin)).BeginInit();
			this.GroupTextAlign.SuspendLayout();
			this.OptionsTabs.SuspendLayout();
			this.TabGeneral.SuspendLayout();
			this.GroupPreview.SuspendLayout();
			this.GroupToggles.SuspendLayout();
			this.GroupSideBar.SuspendLayout();
			this.TabAppearance.SuspendLayout();
			this.GroupGrid.SuspendLayout();
			this.TabDiagnostics.SuspendLayout();
			this.GroupDiagnosticFlags.SuspendLayout();
			this.GroupDiagnosticLevel.SuspendLayout();
			this.TabLayout.SuspendLayout();
			this.TabAdvanced.SuspendLayout();
			this.GroupHeaders.SuspendLayout();
			this.GroupCaptions.SuspendLayout();
			this.PanelSummary.SuspendLayout();
			this.PanelFooter.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.NumericScale)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NumericLimit)).BeginInit();
			this.PanelDetails.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.NumericSpacingY)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NumericSpacingX)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NumericHeight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NumericWidth)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NumericOffset)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NumericPadding)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NumericRadius)).BeginInit();
			this.GroupBorders.SuspendLayout();
			this.SuspendLayout();
			// 
			// GroupArrows
			// 
			resources.ApplyResources(this.GroupArrows, StringTable.GetResourceString(281587));
			this.GroupArrows.Controls.Add(this.ListTypes);
			this.GroupArrows.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.GroupArrows.Name = StringTable.GetResourceString(281587);
			this.GroupArrows.TabStop = false;
			// 
			// ListTypes
			// 
			this.ListTypes.Columns.AddRange(new Tordaza.Windows.Forms.ClvColumnHeader[] {
																						  this.ColumnHeaderLabel,
																						  this.ColumnHeaderFirst,
																						  this.ColumnHeaderSecond,
																						  this.ColumnHeaderWidth});
			resources.ApplyResources(this.ListTypes, StringTable.GetResourceString(281616));
			this.ListTypes.HideSelection = false;
			this.ListTypes.Name = StringTable.GetResourceString(281616);
			this.ListTypes.NonReorderableColumnsFromLeft = 1;
			this.ListTypes.ShowPlusMinus = true;
			this.ListTypes.ShowRootTreeLines = true;
			this.ListTypes.ShowTreeLines = true;
			this.ListTypes.VerticalScrollBarValue = 0;
			this.ListTypes.Click += new System.EventHandler(this.SetExtraInfoFormat);
			// 
			// ColumnHeaderLabel
			// 
			this.ColumnHeaderLabel.BackColor = System.Drawing.SystemColors.Control;
			this.ColumnHeaderLabel.Tag = null;
			resources.ApplyResources(this.ColumnHeaderLabel, StringTable.GetResourceString(243364));
			this.ColumnHeaderLabel.Width = 170;
			// 
			// ColumnHeaderFirst
			// 
			this.ColumnHeaderFirst.BackColor = System.Drawing.SystemColors.Control;
			this.ColumnHeaderFirst.DisplayIndex = 1;
			this.ColumnHeaderFirst.Tag = null;
			resources.ApplyResources(this.ColumnHeaderFirst, StringTable.GetResourceString(281641));
			this.ColumnHeaderFirst.Width = 40;
			// 
			// ColumnHeaderSecond
			// 
			this.ColumnHeaderSecond.BackColor = System.Drawing.SystemColors.Control;
			this.ColumnHeaderSecond.DisplayIndex = 2;
			this.ColumnHeaderSecond.Tag = null;
			resources.ApplyResources(this.ColumnHeaderSecond, StringTable.GetResourceString(281658));
			this.ColumnHeaderSecond.Width = 40;
			// 
			// ColumnHeaderWidth
			// 
			this.ColumnHeaderWidth.BackColor = System.Drawing.SystemColors.Control;
			this.ColumnHeaderWidth.DisplayIndex = 3;
			this.ColumnHeaderWidth.Tag = null;
			resources.ApplyResources(this.ColumnHeaderWidth, StringTable.GetResourceString(281673));
			this.ColumnHeaderWidth.Width = 30;
			// 
			// GroupColors
			// 
			this.GroupColors.Controls.Add(this.RadioColorAuto);
			this.GroupColors.Controls.Add(this.RadioColorCustom);
			this.GroupColors.Controls.Add(this.RadioColorNone);
			this.GroupColors.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			resources.ApplyResources(this.GroupColors, StringTable.GetResourceString(281686));
			this.GroupColors.Name = StringTable.GetResourceString(281686);
			this.GroupColors.TabStop = false;
			// 
			// RadioColorAuto
			// 
			this.RadioColorAuto.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioColorAuto, StringTable.GetResourceString(281717));
			this.RadioColorAuto.Name = StringTable.GetResourceString(281717);
			this.RadioColorAuto.Tag = StringTable.GetResourceString(281762);
			this.RadioColorAuto.CheckedChanged += new System.EventHandler(this.BowTieGroupNameChanged);
			// 
			// RadioColorCustom
			// 
			this.RadioColorCustom.Checked = true;
			this.RadioColorCustom.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioColorCustom, StringTable.GetResourceString(281765));
			this.RadioColorCustom.Name = StringTable.GetResourceString(281765);
			this.RadioColorCustom.TabStop = true;
			this.RadioColorCustom.Tag = StringTable.GetResourceString(187054);
			this.RadioColorCustom.CheckedChanged += new System.EventHandler(this.BowTieGroupNameChanged);
			// 
			// RadioColorNone
			// 
			this.RadioColorNone.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioColorNone, StringTable.GetResourceString(281808));
			this.RadioColorNone.Name = StringTable.GetResourceString(281808);
			this.RadioColorNone.Tag = StringTable.GetResourceString(54506);
			this.RadioColorNone.CheckedChanged += new System.EventHandler(this.BowTieGroupNameChanged);
			// 
			// GroupWindowMode
			// 
			this.GroupWindowMode.Controls.Add(this.CheckShowHidden);
			this.GroupWindowMode.Controls.Add(this.CheckShowLabels);
			this.GroupWindowMode.Controls.Add(this.CheckShowLinks);
			this.GroupWindowMode.Controls.Add(this.CheckShowNotes);
			this.GroupWindowMode.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			resources.ApplyResources(this.GroupWindowMode, StringTable.GetResourceString(281845));
			this.GroupWindowMode.Name = StringTable.GetResourceString(281845);
			this.GroupWindowMode.TabStop = false;
			// 
			// CheckShowHidden
			// 
			this.CheckShowHidden.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.CheckShowHidden, StringTable.GetResourceString(281900));
			this.CheckShowHidden.Name = StringTable.GetResourceString(281900);
			this.CheckShowHidden.CheckedChanged += new System.EventHandler(this.ShowHazardAssessmentsOnTopEventChanged);
			// 
			// CheckShowLabels
			// 
			this.CheckShowLabels.Checked = true;
			this.CheckShowLabels.CheckState = System.Windows.Forms.CheckState.Checked;
			this.CheckShowLabels.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.CheckShowLabels, StringTable.GetResourceString(281971));
			this.CheckShowLabels.Name = StringTable.GetResourceString(281971);
			this.CheckShowLabels.CheckedChanged += new System.EventHandler(this.ShowEmptyHazardAssessmentsChanged);
			// 
			// CheckShowLinks
			// 
			this.CheckShowLinks.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.CheckShowLinks, StringTable.GetResourceString(282046));
			this.CheckShowLinks.Name = StringTable.GetResourceString(282046);
			this.CheckShowLinks.CheckedChanged += new System.EventHandler(this.RiskAssessmentsOnHazardChanged);
			// 
			// CheckShowNotes
			// 
			this.CheckShowNotes.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.CheckShowNotes, StringTable.GetResourceString(282117));
			this.CheckShowNotes.Name = StringTable.GetResourceString(282117);
			this.CheckShowNotes.CheckedChanged += new System.EventHandler(this.RiskAssessmentsOnHazardChanged);
			// 
			// GroupLineStyle
			// 
			this.GroupLineStyle.Controls.Add(this.RadioLineDotted);
			this.GroupLineStyle.Controls.Add(this.RadioLineDashed);
			this.GroupLineStyle.Controls.Add(this.RadioLineSolid);
			this.GroupLineStyle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			resources.ApplyResources(this.GroupLineStyle, StringTable.GetResourceString(282188));
			this.GroupLineStyle.Name = StringTable.GetResourceString(282188);
			this.GroupLineStyle.TabStop = false;
			// 
			// RadioLineDotted
			// 
			this.RadioLineDotted.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioLineDotted, StringTable.GetResourceString(282223));
			this.RadioLineDotted.Name = StringTable.GetResourceString(282223);
			this.RadioLineDotted.Tag = StringTable.GetResourceString(54506);
			this.RadioLineDotted.CheckedChanged += new System.EventHandler(this.HazardCodeDisplayChanged);
			// 
			// RadioLineDashed
			// 
			this.RadioLineDashed.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioLineDashed, StringTable.GetResourceString(282264));
			this.RadioLineDashed.Name = StringTable.GetResourceString(282264);
			this.RadioLineDashed.Tag = StringTable.GetResourceString(187054);
			this.RadioLineDashed.CheckedChanged += new System.EventHandler(this.HazardCodeDisplayChanged);
			// 
			// RadioLineSolid
			// 
			this.RadioLineSolid.Checked = true;
			this.RadioLineSolid.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioLineSolid, StringTable.GetResourceString(282311));
			this.RadioLineSolid.Name = StringTable.GetResourceString(282311);
			this.RadioLineSolid.TabStop = true;
			this.RadioLineSolid.Tag = StringTable.GetResourceString(281762);
			this.RadioLineSolid.CheckedChanged += new System.EventHandler(this.HazardCodeDisplayChanged);
			// 
			// RadioLayoutTop
			// 
			this.RadioLayoutTop.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioLayoutTop, StringTable.GetResourceString(282360));
			this.RadioLayoutTop.Name = StringTable.GetResourceString(282360);
			this.RadioLayoutTop.Tag = StringTable.GetResourceString(282393);
			this.RadioLayoutTop.CheckedChanged += new System.EventHandler(this.ShowActionStateChanged);
			// 
			// RadioLayoutLeft
			// 
			this.RadioLayoutLeft.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioLayoutLeft, StringTable.GetResourceString(282396));
			this.RadioLayoutLeft.Name = StringTable.GetResourceString(282396);
			this.RadioLayoutLeft.Tag = StringTable.GetResourceString(281762);
			this.RadioLayoutLeft.CheckedChanged += new System.EventHandler(this.ShowActionStateChanged);
			// 
			// RadioToggleOn
			// 
			this.RadioToggleOn.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioToggleOn, StringTable.GetResourceString(282445));
			this.RadioToggleOn.Name = StringTable.GetResourceString(282445);
			this.RadioToggleOn.Tag = StringTable.GetResourceString(187054);
			this.RadioToggleOn.CheckedChanged += new System.EventHandler(this.ShowActionStateChanged);
			// 
			// RadioLayoutRight
			// 
			this.RadioLayoutRight.Checked = true;
			this.RadioLayoutRight.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioLayoutRight, StringTable.GetResourceString(282486));
			this.RadioLayoutRight.Name = StringTable.GetResourceString(282486);
			this.RadioLayoutRight.TabStop = true;
			this.RadioLayoutRight.Tag = StringTable.GetResourceString(54506);
			this.RadioLayoutRight.CheckedChanged += new System.EventHandler(this.ShowActionStateChanged);
			// 
			// GroupFontSize
			// 
			this.GroupFontSize.Controls.Add(this.RadioModeOne);
			this.GroupFontSize.Controls.Add(this.RadioModeTwo);
			this.GroupFontSize.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			resources.ApplyResources(this.GroupFontSize, StringTable.GetResourceString(282521));
			this.GroupFontSize.Name = StringTable.GetResourceString(282521);
			this.GroupFontSize.TabStop = false;
			// 
			// RadioModeOne
			// 
			this.RadioModeOne.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioModeOne, StringTable.GetResourceString(282574));
			this.RadioModeOne.Name = StringTable.GetResourceString(282574);
			this.RadioModeOne.Tag = StringTable.GetResourceString(54506);
			this.RadioModeOne.CheckedChanged += new System.EventHandler(this.ShowActivitiesChanged);
			// 
			// RadioModeTwo
			// 
			this.RadioModeTwo.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioModeTwo, StringTable.GetResourceString(282633));
			this.RadioModeTwo.Name = StringTable.GetResourceString(282633);
			this.RadioModeTwo.Tag = StringTable.GetResourceString(54506);
			this.RadioModeTwo.CheckedChanged += new System.EventHandler(this.ShowActivitiesChanged);
			// 
			// GroupFontStyle
			// 
			this.GroupFontStyle.Controls.Add(this.CheckUnderline);
			this.GroupFontStyle.Controls.Add(this.CheckItalic);
			this.GroupFontStyle.Controls.Add(this.CheckBold);
			this.GroupFontStyle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			resources.ApplyResources(this.GroupFontStyle, StringTable.GetResourceString(282690));
			this.GroupFontStyle.Name = StringTable.GetResourceString(282690);
			this.GroupFontStyle.TabStop = false;
			// 
			// CheckUnderline
			// 
			this.CheckUnderline.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.CheckUnderline, StringTable.GetResourceString(282747));
			this.CheckUnderline.Name = StringTable.GetResourceString(282747);
			this.CheckUnderline.CheckedChanged += new System.EventHandler(this.RiskAssessmentsOnConsequencesChanged);
			// 
			// CheckItalic
			// 
			this.CheckItalic.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.CheckItalic, StringTable.GetResourceString(282820));
			this.CheckItalic.Name = StringTable.GetResourceString(282820);
			this.CheckItalic.CheckedChanged += new System.EventHandler(this.RiskAssessmentsOnConsequencesChanged);
			// 
			// CheckBold
			// 
			this.CheckBold.Checked = true;
			this.CheckBold.CheckState = System.Windows.Forms.CheckState.Checked;
			this.CheckBold.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.CheckBold, StringTable.GetResourceString(282893));
			this.CheckBold.Name = StringTable.GetResourceString(282893);
			this.CheckBold.CheckedChanged += new System.EventHandler(this.ShowEmptyConsequenceAssessmentsChanged);
			// 
			// GroupSpacing
			// 
			this.GroupSpacing.Controls.Add(this.RadioHeaderCaps);
			this.GroupSpacing.Controls.Add(this.RadioHeaderPlain);
			this.GroupSpacing.Controls.Add(this.RadioHeaderBold);
			this.GroupSpacing.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			resources.ApplyResources(this.GroupSpacing, StringTable.GetResourceString(282970));
			this.GroupSpacing.Name = StringTable.GetResourceString(282970);
			this.GroupSpacing.TabStop = false;
			// 
			// RadioHeaderCaps
			// 
			this.RadioHeaderCaps.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioHeaderCaps, StringTable.GetResourceString(283017));
			this.RadioHeaderCaps.Name = StringTable.GetResourceString(283017);
			this.RadioHeaderCaps.TabStop = true;
			this.RadioHeaderCaps.CheckedChanged += new System.EventHandler(this.ColorizeExtraInfoChanged);
			// 
			// RadioHeaderPlain
			// 
			this.RadioHeaderPlain.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioHeaderPlain, StringTable.GetResourceString(283074));
			this.RadioHeaderPlain.Name = StringTable.GetResourceString(283074);
			this.RadioHeaderPlain.TabStop = true;
			this.RadioHeaderPlain.CheckedChanged += new System.EventHandler(this.ColorizeExtraInfoChanged);
			// 
			// RadioHeaderBold
			// 
			this.RadioHeaderBold.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioHeaderBold, StringTable.GetResourceString(283135));
			this.RadioHeaderBold.Name = StringTable.GetResourceString(283135);
			this.RadioHeaderBold.TabStop = true;
			this.RadioHeaderBold.CheckedChanged += new System.EventHandler(this.ColorizeExtraInfoChanged);
			// 
			// GroupShapes
			// 
			this.GroupShapes.Controls.Add(this.RadioPreviewTwo);
			this.GroupShapes.Controls.Add(this.RadioShapeDiamond);
			this.GroupShapes.Controls.Add(this.RadioShapeOval);
			this.GroupShapes.Controls.Add(this.RadioToggleOff);
			this.GroupShapes.Controls.Add(this.RadioShapeRect);
			this.GroupShapes.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			resources.ApplyResources(this.GroupShapes, StringTable.GetResourceString(283204));
			this.GroupShapes.Name = StringTable.GetResourceString(283204);
			this.GroupShapes.TabStop = false;
			// 
			// RadioShapeDiamond
			// 
			this.RadioShapeDiamond.Checked = true;
			this.RadioShapeDiamond.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioShapeDiamond, StringTable.GetResourceString(283235));
			this.RadioShapeDiamond.Name = StringTable.GetResourceString(283235);
			this.RadioShapeDiamond.TabStop = true;
			this.RadioShapeDiamond.CheckedChanged += new System.EventHandler(this.ActionColorStyleChanged);
			// 
			// RadioShapeOval
			// 
			this.RadioShapeOval.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioShapeOval, StringTable.GetResourceString(283278));
			this.RadioShapeOval.Name = StringTable.GetResourceString(283278);
			this.RadioShapeOval.CheckedChanged += new System.EventHandler(this.ActionColorStyleChanged);
			// 
			// RadioToggleOff
			// 
			this.RadioToggleOff.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioToggleOff, StringTable.GetResourceString(283323));
			this.RadioToggleOff.Name = StringTable.GetResourceString(283323);
			this.RadioToggleOff.CheckedChanged += new System.EventHandler(this.ActionColorStyleChanged);
			// 
			// RadioShapeRect
			// 
			this.RadioShapeRect.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioShapeRect, StringTable.GetResourceString(283366));
			this.RadioShapeRect.Name = StringTable.GetResourceString(283366);
			this.RadioShapeRect.CheckedChanged += new System.EventHandler(this.ActionColorStyleChanged);
			// 
			// ColumnHeaderName
			// 
			this.ColumnHeaderName.BackColor = System.Drawing.SystemColors.Control;
			this.ColumnHeaderName.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
			this.ColumnHeaderName.Tag = null;
			this.ColumnHeaderName.Width = 229;
			// 
			// GroupDefaultFont
			// 
			resources.ApplyResources(this.GroupDefaultFont, StringTable.GetResourceString(283413));
			this.GroupDefaultFont.Controls.Add(this.ListCaseFiles);
			this.GroupDefaultFont.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.GroupDefaultFont.Name = StringTable.GetResourceString(283413);
			this.GroupDefaultFont.TabStop = false;
			// 
			// ListCaseFiles
			// 
			this.ListCaseFiles.AllowColumnResize = false;
			this.ListCaseFiles.AutoSizeLastColumn = true;
			this.ListCaseFiles.Columns.AddRange(new Tordaza.Windows.Forms.ClvColumnHeader[] {
																						  this.ColumnHeaderType,
																						  this.ColumnHeaderDepth});
			resources.ApplyResources(this.ListCaseFiles, StringTable.GetResourceString(283432));
			this.ListCaseFiles.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.ListCaseFiles.HideSelection = false;
			this.ListCaseFiles.Name = StringTable.GetResourceString(283432);
			this.ListCaseFiles.NonReorderableColumnsFromLeft = 1;
			this.ListCaseFiles.ShowPlusMinus = true;
			this.ListCaseFiles.ShowRootTreeLines = true;
			this.ListCaseFiles.ShowTreeLines = true;
			this.ListCaseFiles.VerticalScrollBarValue = 0;
			this.ListCaseFiles.Click += new System.EventHandler(this.PickColorOnClick);
			// 
			// ColumnHeaderType
			// 
			this.ColumnHeaderType.BackColor = System.Drawing.SystemColors.Control;
			this.ColumnHeaderType.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
			this.ColumnHeaderType.Tag = null;
			this.ColumnHeaderType.Width = 427;
			// 
			// ColumnHeaderDepth
			// 
			this.ColumnHeaderDepth.BackColor = System.Drawing.SystemColors.Control;
			this.ColumnHeaderDepth.DisplayIndex = 1;
			this.ColumnHeaderDepth.Tag = null;
			this.ColumnHeaderDepth.Width = 377;
			// 
			// GroupExtraInfoFont
			// 
			resources.ApplyResources(this.GroupExtraInfoFont, StringTable.GetResourceString(283451));
			this.GroupExtraInfoFont.Controls.Add(this.ButtonApply);
			this.GroupExtraInfoFont.Controls.Add(this.ButtonExtraInfoFont);
			this.GroupExtraInfoFont.Controls.Add(this.ButtonDefaultFontPreview);
			this.GroupExtraInfoFont.Controls.Add(this.ButtonDefaultFont);
			this.GroupExtraInfoFont.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.GroupExtraInfoFont.Name = StringTable.GetResourceString(283451);
			this.GroupExtraInfoFont.TabStop = false;
			// 
			// ButtonApply
			// 
			resources.ApplyResources(this.ButtonApply, StringTable.GetResourceString(283492));
			this.ButtonApply.FlatAppearance.BorderSize = 0;
			this.ButtonApply.Name = StringTable.GetResourceString(283492);
			this.ButtonApply.Click += new System.EventHandler(this.DefaultFontsRequested);
			// 
			// ButtonExtraInfoFont
			// 
			resources.ApplyResources(this.ButtonExtraInfoFont, StringTable.GetResourceString(283559));
			this.ButtonExtraInfoFont.ForeColor = System.Drawing.SystemColors.ControlText;
			this.ButtonExtraInfoFont.Name = StringTable.GetResourceString(283559);
			this.ButtonExtraInfoFont.Click += new System.EventHandler(this.EditDefaultExtraInfoFont);
			// 
			// ButtonDefaultFontPreview
			// 
			resources.ApplyResources(this.ButtonDefaultFontPreview, StringTable.GetResourceString(283600));
			this.ButtonDefaultFontPreview.ForeColor = System.Drawing.SystemColors.ControlText;
			this.ButtonDefaultFontPreview.Name = StringTable.GetResourceString(283600);
			this.ButtonDefaultFontPreview.Click += new System.EventHandler(this.EditDefaultFont);
			// 
			// ButtonDefaultFont
			// 
			resources.ApplyResources(this.ButtonDefaultFont, StringTable.GetResourceString(283637));
			this.ButtonDefaultFont.FlatAppearance.BorderSize = 0;
			this.ButtonDefaultFont.Name = StringTable.GetResourceString(283637);
			this.ButtonDefaultFont.Click += new System.EventHandler(this.ResetDefaults);
			// 
			// GroupIndent
			// 
			this.GroupIndent.Controls.Add(this.NumericMargin);
			this.GroupIndent.Controls.Add(this.LabelIndent);
			this.GroupIndent.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			resources.ApplyResources(this.GroupIndent, StringTable.GetResourceString(283702));
			this.GroupIndent.Name = StringTable.GetResourceString(283702);
			this.GroupIndent.TabStop = false;
			// 
			// NumericMargin
			// 
			resources.ApplyResources(this.NumericMargin, StringTable.GetResourceString(283747));
			this.NumericMargin.Maximum = new System.Decimal(new int[] {
																				   4,
																				   0,
																				   0,
																				   0});
			this.NumericMargin.Minimum = new System.Decimal(new int[] {
																				   1,
																				   0,
																				   0,
																				   0});
			this.NumericMargin.Name = StringTable.GetResourceString(283747);
			this.NumericMargin.Value = new System.Decimal(new int[] {
																					1,
																					0,
																					0,
																					0});
			this.NumericMargin.ValueChanged += new System.EventHandler(this.LineThicknessChanged);
			// 
			// LabelIndent
			// 
			this.LabelIndent.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.LabelIndent, StringTable.GetResourceString(283806));
			this.LabelIndent.Name = StringTable.GetResourceString(283806);
			// 
			// GroupTextAlign
			// 
			this.GroupTextAlign.Controls.Add(this.RadioAlignCenter);
			this.GroupTextAlign.Controls.Add(this.RadioAlignLeft);
			this.GroupTextAlign.Controls.Add(this.RadioBorderThick);
			this.GroupTextAlign.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			resources.ApplyResources(this.GroupTextAlign, StringTable.GetResourceString(283865));
			this.GroupTextAlign.Name = StringTable.GetResourceString(283865);
			this.GroupTextAlign.TabStop = false;
			// 
			// RadioAlignCenter
			// 
			this.RadioAlignCenter.Checked = true;
			this.RadioAlignCenter.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioAlignCenter, StringTable.GetResourceString(283898));
			this.RadioAlignCenter.Name = StringTable.GetResourceString(283898);
			this.RadioAlignCenter.TabStop = true;
			this.RadioAlignCenter.CheckedChanged += new System.EventHandler(this.ShapeSizingChanged);
			// 
			// RadioAlignLeft
			// 
			this.RadioAlignLeft.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioAlignLeft, StringTable.GetResourceString(283955));
			this.RadioAlignLeft.Name = StringTable.GetResourceString(283955);
			this.RadioAlignLeft.CheckedChanged += new System.EventHandler(this.ShapeSizingChanged);
			// 
			// RadioBorderThick
			// 
			this.RadioBorderThick.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioBorderThick, StringTable.GetResourceString(284008));
			this.RadioBorderThick.Name = StringTable.GetResourceString(284008);
			this.RadioBorderThick.CheckedChanged += new System.EventHandler(this.ShapeSizingChanged);
			// 
			// compactDiagramCheck
			// 
			this.compactDiagramCheck.Checked = true;
			this.compactDiagramCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this.compactDiagramCheck, StringTable.GetResourceString(284083));
			this.compactDiagramCheck.Name = StringTable.GetResourceString(284083);
			this.compactDiagramCheck.CheckedChanged += new System.EventHandler(this.CompactDiagramChanged);
			// 
			// OptionsTabs
			// 
			resources.ApplyResources(this.OptionsTabs, StringTable.GetResourceString(284152));
			this.OptionsTabs.Controls.Add(this.TabGeneral);
			this.OptionsTabs.Controls.Add(this.TabAppearance);
			this.OptionsTabs.Controls.Add(this.TabDiagnostics);
			this.OptionsTabs.Controls.Add(this.TabLayout);
			this.OptionsTabs.Controls.Add(this.TabAdvanced);
			this.OptionsTabs.Name = StringTable.GetResourceString(284152);
			this.OptionsTabs.SelectedIndex = 0;
			// 
			// TabGeneral
			// 
			this.TabGeneral.Controls.Add(this.GroupPreview);
			this.TabGeneral.Controls.Add(this.GroupToggles);
			this.TabGeneral.Controls.Add(this.GroupSideBar);
			this.TabGeneral.Controls.Add(this.GroupArrows);
			this.TabGeneral.Controls.Add(this.GroupLineStyle);
			this.TabGeneral.Controls.Add(this.GroupColors);
			this.TabGeneral.Controls.Add(this.GroupFontStyle);
			this.TabGeneral.Controls.Add(this.GroupWindowMode);
			this.TabGeneral.Controls.Add(this.GroupFontSize);
			resources.ApplyResources(this.TabGeneral, StringTable.GetResourceString(284173));
			this.TabGeneral.Name = StringTable.GetResourceString(284173);
			// 
			// GroupPreview
			// 
			this.GroupPreview.Controls.Add(this.RadioLayoutTop);
			this.GroupPreview.Controls.Add(this.RadioLayoutLeft);
			this.GroupPreview.Controls.Add(this.RadioToggleOn);
			this.GroupPreview.Controls.Add(this.RadioLayoutRight);
			this.GroupPreview.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			resources.ApplyResources(this.GroupPreview, StringTable.GetResourceString(284186));
			this.GroupPreview.Name = StringTable.GetResourceString(284186);
			this.GroupPreview.TabStop = false;
			// 
			// GroupToggles
			// 
			this.GroupToggles.Controls.Add(this.CheckToggleOne);
			this.GroupToggles.Controls.Add(this.CheckToggleTwo);
			this.GroupToggles.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			resources.ApplyResources(this.GroupToggles, StringTable.GetResourceString(284215));
			this.GroupToggles.Name = StringTable.GetResourceString(284215);
			this.GroupToggles.TabStop = false;
			// 
			// CheckToggleOne
			// 
			this.CheckToggleOne.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.CheckToggleOne, StringTable.GetResourceString(284264));
			this.CheckToggleOne.Name = StringTable.GetResourceString(284264);
			this.CheckToggleOne.CheckedChanged += new System.EventHandler(this.BacklinkedEquivalentChanged);
			// 
			// CheckToggleTwo
			// 
			this.CheckToggleTwo.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.CheckToggleTwo, StringTable.GetResourceString(284335));
			this.CheckToggleTwo.Name = StringTable.GetResourceString(284335);
			this.CheckToggleTwo.CheckedChanged += new System.EventHandler(this.DirectEquivalentChanged);
			// 
			// GroupSideBar
			// 
			this.GroupSideBar.Controls.Add(this.RadioPreviewOne);
			this.GroupSideBar.Controls.Add(this.RadioSideLeft);
			this.GroupSideBar.Controls.Add(this.RadioSideRight);
			this.GroupSideBar.Controls.Add(this.RadioSideHidden);
			this.GroupSideBar.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			resources.ApplyResources(this.GroupSideBar, StringTable.GetResourceString(284398));
			this.GroupSideBar.Name = StringTable.GetResourceString(284398);
			this.GroupSideBar.TabStop = false;
			// 
			// RadioPreviewOne
			// 
			this.RadioPreviewOne.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioPreviewOne, StringTable.GetResourceString(284447));
			this.RadioPreviewOne.Name = StringTable.GetResourceString(284447);
			this.RadioPreviewOne.Tag = StringTable.GetResourceString(281762);
			this.RadioPreviewOne.CheckedChanged += new System.EventHandler(this.CausationDescriptionHideCategoriesClicked);
			// 
			// RadioSideLeft
			// 
			this.RadioSideLeft.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioSideLeft, StringTable.GetResourceString(284530));
			this.RadioSideLeft.Name = StringTable.GetResourceString(284530);
			this.RadioSideLeft.Tag = StringTable.GetResourceString(281762);
			this.RadioSideLeft.CheckedChanged += new System.EventHandler(this.CausationDescriptionBelowClicked);
			// 
			// RadioSideRight
			// 
			this.RadioSideRight.Checked = true;
			this.RadioSideRight.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioSideRight, StringTable.GetResourceString(284595));
			this.RadioSideRight.Name = StringTable.GetResourceString(284595);
			this.RadioSideRight.TabStop = true;
			this.RadioSideRight.Tag = StringTable.GetResourceString(187054);
			this.RadioSideRight.CheckedChanged += new System.EventHandler(this.CausationDescriptionAboveClicked);
			// 
			// RadioSideHidden
			// 
			this.RadioSideHidden.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioSideHidden, StringTable.GetResourceString(284660));
			this.RadioSideHidden.Name = StringTable.GetResourceString(284660);
			this.RadioSideHidden.Tag = StringTable.GetResourceString(54506);
			this.RadioSideHidden.CheckedChanged += new System.EventHandler(this.CausationDescriptionOffClicked);
			// 
			// TabAppearance
			// 
			this.TabAppearance.Controls.Add(this.GroupGrid);
			this.TabAppearance.Controls.Add(this.GroupSpacing);
			this.TabAppearance.Controls.Add(this.GroupShapes);
			this.TabAppearance.Controls.Add(this.GroupDefaultFont);
			this.TabAppearance.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.TabAppearance, StringTable.GetResourceString(284721));
			this.TabAppearance.Name = StringTable.GetResourceString(284721);
			// 
			// GroupGrid
			// 
			this.GroupGrid.Controls.Add(this.RadioGridOn);
			this.GroupGrid.Controls.Add(this.RadioGridOff);
			this.GroupGrid.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			resources.ApplyResources(this.GroupGrid, StringTable.GetResourceString(284738));
			this.GroupGrid.Name = StringTable.GetResourceString(284738);
			this.GroupGrid.TabStop = false;
			// 
			// RadioGridOn
			// 
			this.RadioGridOn.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioGridOn, StringTable.GetResourceString(284799));
			this.RadioGridOn.Name = StringTable.GetResourceString(284799);
			this.RadioGridOn.TabStop = true;
			this.RadioGridOn.CheckedChanged += new System.EventHandler(this.ExtraInfoColorChanged);
			// 
			// RadioGridOff
			// 
			this.RadioGridOff.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioGridOff, StringTable.GetResourceString(284874));
			this.RadioGridOff.Name = StringTable.GetResourceString(284874);
			this.RadioGridOff.TabStop = true;
			this.RadioGridOff.CheckedChanged += new System.EventHandler(this.ExtraInfoColorChanged);
			// 
			// TabDiagnostics
			// 
			this.TabDiagnostics.Controls.Add(this.GroupDiagnosticFlags);
			this.TabDiagnostics.Controls.Add(this.GroupDiagnosticLevel);
			resources.ApplyResources(this.TabDiagnostics, StringTable.GetResourceString(284953));
			this.TabDiagnostics.Name = StringTable.GetResourceString(284953);
			this.TabDiagnostics.UseVisualStyleBackColor = true;
			// 
			// GroupDiagnosticFlags
			// 
			this.GroupDiagnosticFlags.Controls.Add(this.CheckFlagOne);
			this.GroupDiagnosticFlags.Controls.Add(this.CheckFlagTwo);
			this.GroupDiagnosticFlags.Controls.Add(this.CheckFlagThree);
			this.GroupDiagnosticFlags.Controls.Add(this.CheckFlagFour);
			this.GroupDiagnosticFlags.Controls.Add(this.CheckFlagFive);
			this.GroupDiagnosticFlags.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			resources.ApplyResources(this.GroupDiagnosticFlags, StringTable.GetResourceString(284988));
			this.GroupDiagnosticFlags.Name = StringTable.GetResourceString(284988);
			this.GroupDiagnosticFlags.TabStop = false;
			// 
			// CheckFlagOne
			// 
			this.CheckFlagOne.Checked = true;
			this.CheckFlagOne.CheckState = System.Windows.Forms.CheckState.Checked;
			this.CheckFlagOne.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.CheckFlagOne, StringTable.GetResourceString(285061));
			this.CheckFlagOne.Name = StringTable.GetResourceString(285061);
			this.CheckFlagOne.CheckedChanged += new System.EventHandler(this.BarrierGroupingColorizeMainChanged);
			// 
			// CheckFlagTwo
			// 
			this.CheckFlagTwo.Checked = true;
			this.CheckFlagTwo.CheckState = System.Windows.Forms.CheckState.Checked;
			this.CheckFlagTwo.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.CheckFlagTwo, StringTable.GetResourceString(285154));
			this.CheckFlagTwo.Name = StringTable.GetResourceString(285154);
			this.CheckFlagTwo.CheckedChanged += new System.EventHandler(this.BarrierGroupingColorizeMemberChanged);
			// 
			// CheckFlagThree
			// 
			this.CheckFlagThree.Checked = true;
			this.CheckFlagThree.CheckState = System.Windows.Forms.CheckState.Checked;
			this.CheckFlagThree.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.CheckFlagThree, StringTable.GetResourceString(285261));
			this.CheckFlagThree.Name = StringTable.GetResourceString(285261);
			this.CheckFlagThree.CheckedChanged += new System.EventHandler(this.BarrierGroupingAggregateInfoChanged);
			// 
			// CheckFlagFour
			// 
			this.CheckFlagFour.Checked = true;
			this.CheckFlagFour.CheckState = System.Windows.Forms.CheckState.Checked;
			this.CheckFlagFour.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.CheckFlagFour, StringTable.GetResourceString(285364));
			this.CheckFlagFour.Name = StringTable.GetResourceString(285364);
			this.CheckFlagFour.CheckedChanged += new System.EventHandler(this.BarrierGroupingControlCountChanged);
			// 
			// CheckFlagFive
			// 
			this.CheckFlagFive.Checked = true;
			this.CheckFlagFive.CheckState = System.Windows.Forms.CheckState.Checked;
			this.CheckFlagFive.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.CheckFlagFive, StringTable.GetResourceString(285455));
			this.CheckFlagFive.Name = StringTable.GetResourceString(285455);
			this.CheckFlagFive.CheckedChanged += new System.EventHandler(this.BarrierGroupingLongTextChanged);
			// 
			// GroupDiagnosticLevel
			// 
			this.GroupDiagnosticLevel.Controls.Add(this.RadioLevelInfo);
			this.GroupDiagnosticLevel.Controls.Add(this.RadioLevelWarn);
			this.GroupDiagnosticLevel.Controls.Add(this.RadioLevelError);
			this.GroupDiagnosticLevel.Controls.Add(this.RadioLevelFatal);
			this.GroupDiagnosticLevel.Controls.Add(this.RadioLevelTrace);
			this.GroupDiagnosticLevel.Controls.Add(this.RadioLevelOff);
			this.GroupDiagnosticLevel.Controls.Add(this.RadioLevelDebug);
			this.GroupDiagnosticLevel.Controls.Add(this.RadioLevelAll);
			this.GroupDiagnosticLevel.Controls.Add(this.RadioLevelNone);
			this.GroupDiagnosticLevel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			resources.ApplyResources(this.GroupDiagnosticLevel, StringTable.GetResourceString(285534));
			this.GroupDiagnosticLevel.Name = StringTable.GetResourceString(285534);
			this.GroupDiagnosticLevel.TabStop = false;
			// 
			// RadioLevelInfo
			// 
			this.RadioLevelInfo.Checked = true;
			this.RadioLevelInfo.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioLevelInfo, StringTable.GetResourceString(285601));
			this.RadioLevelInfo.Name = StringTable.GetResourceString(285601);
			this.RadioLevelInfo.TabStop = true;
			this.RadioLevelInfo.Tag = StringTable.GetResourceString(281762);
			// 
			// RadioLevelWarn
			// 
			this.RadioLevelWarn.Checked = true;
			this.RadioLevelWarn.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioLevelWarn, StringTable.GetResourceString(285660));
			this.RadioLevelWarn.Name = StringTable.GetResourceString(285660);
			this.RadioLevelWarn.TabStop = true;
			this.RadioLevelWarn.Tag = StringTable.GetResourceString(281762);
			// 
			// RadioLevelError
			// 
			this.RadioLevelError.Checked = true;
			this.RadioLevelError.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioLevelError, StringTable.GetResourceString(285711));
			this.RadioLevelError.Name = StringTable.GetResourceString(285711);
			this.RadioLevelError.TabStop = true;
			this.RadioLevelError.Tag = StringTable.GetResourceString(281762);
			// 
			// RadioLevelFatal
			// 
			this.RadioLevelFatal.Checked = true;
			this.RadioLevelFatal.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioLevelFatal, StringTable.GetResourceString(285766));
			this.RadioLevelFatal.Name = StringTable.GetResourceString(285766);
			this.RadioLevelFatal.TabStop = true;
			this.RadioLevelFatal.Tag = StringTable.GetResourceString(281762);
			// 
			// RadioLevelTrace
			// 
			this.RadioLevelTrace.Checked = true;
			this.RadioLevelTrace.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioLevelTrace, StringTable.GetResourceString(285829));
			this.RadioLevelTrace.Name = StringTable.GetResourceString(285829);
			this.RadioLevelTrace.TabStop = true;
			this.RadioLevelTrace.Tag = StringTable.GetResourceString(281762);
			// 
			// RadioLevelOff
			// 
			this.RadioLevelOff.Checked = true;
			this.RadioLevelOff.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioLevelOff, StringTable.GetResourceString(285882));
			this.RadioLevelOff.Name = StringTable.GetResourceString(285882);
			this.RadioLevelOff.TabStop = true;
			this.RadioLevelOff.Tag = StringTable.GetResourceString(281762);
			// 
			// RadioLevelDebug
			// 
			this.RadioLevelDebug.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioLevelDebug, StringTable.GetResourceString(285927));
			this.RadioLevelDebug.Name = StringTable.GetResourceString(285927);
			this.RadioLevelDebug.Tag = StringTable.GetResourceString(54506);
			// 
			// RadioLevelAll
			// 
			this.RadioLevelAll.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioLevelAll, StringTable.GetResourceString(285970));
			this.RadioLevelAll.Name = StringTable.GetResourceString(285970);
			this.RadioLevelAll.Tag = StringTable.GetResourceString(187054);
			// 
			// RadioLevelNone
			// 
			this.RadioLevelNone.Checked = true;
			this.RadioLevelNone.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioLevelNone, StringTable.GetResourceString(286019));
			this.RadioLevelNone.Name = StringTable.GetResourceString(286019);
			this.RadioLevelNone.TabStop = true;
			this.RadioLevelNone.Tag = StringTable.GetResourceString(281762);
			// 
			// TabLayout
			// 
			this.TabLayout.Controls.Add(this.GroupExtraInfoFont);
			resources.ApplyResources(this.TabLayout, StringTable.GetResourceString(286064));
			this.TabLayout.Name = StringTable.GetResourceString(286064);
			// 
			// TabAdvanced
			// 
			this.TabAdvanced.Controls.Add(this.GroupHeaders);
			resources.ApplyResources(this.TabAdvanced, StringTable.GetResourceString(286079));
			this.TabAdvanced.Name = StringTable.GetResourceString(286079);
			// 
			// GroupHeaders
			// 
			this.GroupHeaders.Controls.Add(this.CheckPreviewEnabled);
			this.GroupHeaders.Controls.Add(this.CheckVisibleOnly);
			this.GroupHeaders.Controls.Add(this.GroupCaptions);
			this.GroupHeaders.Controls.Add(this.GroupBorders);
			this.GroupHeaders.Controls.Add(this.GroupTextAlign);
			this.GroupHeaders.Controls.Add(this.GroupIndent);
			this.GroupHeaders.Controls.Add(this.compactDiagramCheck);
			resources.ApplyResources(this.GroupHeaders, StringTable.GetResourceString(286096));
			this.GroupHeaders.Name = StringTable.GetResourceString(286096);
			this.GroupHeaders.TabStop = false;
			// 
			// CheckPreviewEnabled
			// 
			this.CheckPreviewEnabled.Checked = true;
			this.CheckPreviewEnabled.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this.CheckPreviewEnabled, StringTable.GetResourceString(286115));
			this.CheckPreviewEnabled.Name = StringTable.GetResourceString(286115);
			this.CheckPreviewEnabled.CheckedChanged += new System.EventHandler(this.BezierEdgesChanged);
			// 
			// CheckVisibleOnly
			// 
			resources.ApplyResources(this.CheckVisibleOnly, StringTable.GetResourceString(286144));
			this.CheckVisibleOnly.Name = StringTable.GetResourceString(286144);
			this.CheckVisibleOnly.CheckedChanged += new System.EventHandler(this.HideBarrierExtraInfoChanged);
			// 
			// GroupCaptions
			// 
			this.GroupCaptions.Controls.Add(this.PanelSummary);
			this.GroupCaptions.Controls.Add(this.PanelFooter);
			this.GroupCaptions.Controls.Add(this.PanelDetails);
			this.GroupCaptions.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			resources.ApplyResources(this.GroupCaptions, StringTable.GetResourceString(286217));
			this.GroupCaptions.Name = StringTable.GetResourceString(286217);
			this.GroupCaptions.TabStop = false;
			// 
			// PanelSummary
			// 
			this.PanelSummary.Controls.Add(this.CheckAutoSize);
			this.PanelSummary.Controls.Add(this.ButtonReset);
			this.PanelSummary.Controls.Add(this.LabelWidth);
			resources.ApplyResources(this.PanelSummary, StringTable.GetResourceString(286284));
			this.PanelSummary.Name = StringTable.GetResourceString(286284);
			// 
			// CheckAutoSize
			// 
			resources.ApplyResources(this.CheckAutoSize, StringTable.GetResourceString(286339));
			this.CheckAutoSize.Name = StringTable.GetResourceString(286339);
			this.CheckAutoSize.CheckedChanged += new System.EventHandler(this.DropShadowsChanged);
			// 
			// ButtonReset
			// 
			this.ButtonReset.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.ButtonReset, StringTable.GetResourceString(286386));
			this.ButtonReset.Name = StringTable.GetResourceString(286386);
			this.ButtonReset.Click += new System.EventHandler(this.ResetDimensionsClicked);
			// 
			// LabelWidth
			// 
			this.LabelWidth.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.LabelWidth, StringTable.GetResourceString(286449));
			this.LabelWidth.Name = StringTable.GetResourceString(286449);
			// 
			// PanelFooter
			// 
			this.PanelFooter.Controls.Add(this.LabelTitle);
			this.PanelFooter.Controls.Add(this.LabelScale);
			this.PanelFooter.Controls.Add(this.NumericScale);
			this.PanelFooter.Controls.Add(this.LabelSampleTwo);
			this.PanelFooter.Controls.Add(this.LabelNote);
			this.PanelFooter.Controls.Add(this.LabelLimit);
			this.PanelFooter.Controls.Add(this.NumericLimit);
			resources.ApplyResources(this.PanelFooter, StringTable.GetResourceString(286496));
			this.PanelFooter.Name = StringTable.GetResourceString(286496);
			// 
			// LabelTitle
			// 
			resources.ApplyResources(this.LabelTitle, StringTable.GetResourceString(286553));
			this.LabelTitle.ForeColor = System.Drawing.SystemColors.ControlText;
			this.LabelTitle.Name = StringTable.GetResourceString(286553);
			// 
			// LabelScale
			// 
			this.LabelScale.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.LabelScale, StringTable.GetResourceString(286604));
			this.LabelScale.Name = StringTable.GetResourceString(286604);
			// 
			// NumericScale
			// 
			this.NumericScale.ForeColor = System.Drawing.SystemColors.ControlText;
			this.NumericScale.Increment = new System.Decimal(new int[] { 10, 0, 0, 0 });
			resources.ApplyResources(this.NumericScale, StringTable.GetResourceString(286673));
			this.NumericScale.Maximum = new System.Decimal(new int[] { 500, 0, 0, 0 });
			this.NumericScale.Minimum = new System.Decimal(new int[] { 50, 0, 0, 0 });
			this.NumericScale.Name = StringTable.GetResourceString(286673);
			this.NumericScale.Value = new System.Decimal(new int[] { 150, 0, 0, 0 });
			this.NumericScale.ValueChanged += new System.EventHandler(this.BarrierDimensionsChanged);
			// 
			// LabelSampleTwo
			// 
			resources.ApplyResources(this.LabelSampleTwo, StringTable.GetResourceString(286728));
			this.LabelSampleTwo.ForeColor = System.Drawing.SystemColors.ControlText;
			this.LabelSampleTwo.Name = StringTable.GetResourceString(286728);
			// 
			// LabelNote
			// 
			resources.ApplyResources(this.LabelNote, StringTable.GetResourceString(286793));
			this.LabelNote.ForeColor = System.Drawing.SystemColors.ControlText;
			this.LabelNote.Name = StringTable.GetResourceString(286793);
			// 
			// LabelLimit
			// 
			this.LabelLimit.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.LabelLimit, StringTable.GetResourceString(286848));
			this.LabelLimit.Name = StringTable.GetResourceString(286848);
			// 
			// NumericLimit
			// 
			this.NumericLimit.ForeColor = System.Drawing.SystemColors.ControlText;
			this.NumericLimit.Increment = new System.Decimal(new int[] { 10, 0, 0, 0 });
			resources.ApplyResources(this.NumericLimit, StringTable.GetResourceString(286903));
			this.NumericLimit.Maximum = new System.Decimal(new int[] { 500, 0, 0, 0 });
			this.NumericLimit.Minimum = new System.Decimal(new int[] { 50, 0, 0, 0 });
			this.NumericLimit.Name = StringTable.GetResourceString(286903);
			this.NumericLimit.Value = new System.Decimal(new int[] { 150, 0, 0, 0 });
			this.NumericLimit.ValueChanged += new System.EventHandler(this.BarrierDimensionsChanged);
			// 
			// PanelDetails
			// 
			this.PanelDetails.Controls.Add(this.LabelSubtitle);
			this.PanelDetails.Controls.Add(this.LabelCaptionFour);
			this.PanelDetails.Controls.Add(this.LabelCaptionThree);
			this.PanelDetails.Controls.Add(this.LabelCaptionTwo);
			this.PanelDetails.Controls.Add(this.LabelCaptionOne);
			this.PanelDetails.Controls.Add(this.LabelCaptionFive);
			this.PanelDetails.Controls.Add(this.LabelCaptionSeven);
			this.PanelDetails.Controls.Add(this.LabelCaptionSix);
			this.PanelDetails.Controls.Add(this.NumericSpacingY);
			this.PanelDetails.Controls.Add(this.NumericSpacingX);
			this.PanelDetails.Controls.Add(this.NumericHeight);
			this.PanelDetails.Controls.Add(this.LabelHeight);
			this.PanelDetails.Controls.Add(this.NumericWidth);
			this.PanelDetails.Controls.Add(this.LabelSpacingX);
			this.PanelDetails.Controls.Add(this.NumericOffset);
			this.PanelDetails.Controls.Add(this.LabelSpacingY);
			this.PanelDetails.Controls.Add(this.NumericPadding);
			this.PanelDetails.Controls.Add(this.LabelPadding);
			this.PanelDetails.Controls.Add(this.NumericRadius);
			this.PanelDetails.Controls.Add(this.LabelOffset);
			this.PanelDetails.Controls.Add(this.LabelSample);
			this.PanelDetails.Controls.Add(this.LabelRadius);
			resources.ApplyResources(this.PanelDetails, StringTable.GetResourceString(286958));
			this.PanelDetails.Name = StringTable.GetResourceString(286958);
			// 
			// LabelSubtitle
			// 
			resources.ApplyResources(this.LabelSubtitle, StringTable.GetResourceString(287011));
			this.LabelSubtitle.ForeColor = System.Drawing.SystemColors.ControlText;
			this.LabelSubtitle.Name = StringTable.GetResourceString(287011);
			// 
			// LabelCaptionFour
			// 
			this.LabelCaptionFour.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.LabelCaptionFour, StringTable.GetResourceString(287058));
			this.LabelCaptionFour.Name = StringTable.GetResourceString(287058);
			// 
			// LabelCaptionThree
			// 
			this.LabelCaptionThree.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.LabelCaptionThree, StringTable.GetResourceString(287101));
			this.LabelCaptionThree.Name = StringTable.GetResourceString(287101);
			// 
			// LabelCaptionTwo
			// 
			this.LabelCaptionTwo.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.LabelCaptionTwo, StringTable.GetResourceString(287140));
			this.LabelCaptionTwo.Name = StringTable.GetResourceString(287140);
			// 
			// LabelCaptionOne
			// 
			this.LabelCaptionOne.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.LabelCaptionOne, StringTable.GetResourceString(287191));
			this.LabelCaptionOne.Name = StringTable.GetResourceString(287191);
			// 
			// LabelCaptionFive
			// 
			this.LabelCaptionFive.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.LabelCaptionFive, StringTable.GetResourceString(287240));
			this.LabelCaptionFive.Name = StringTable.GetResourceString(287240);
			// 
			// LabelCaptionSeven
			// 
			this.LabelCaptionSeven.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.LabelCaptionSeven, StringTable.GetResourceString(287293));
			this.LabelCaptionSeven.Name = StringTable.GetResourceString(287293);
			// 
			// LabelCaptionSix
			// 
			this.LabelCaptionSix.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.LabelCaptionSix, StringTable.GetResourceString(287330));
			this.LabelCaptionSix.Name = StringTable.GetResourceString(287330);
			// 
			// NumericSpacingY
			// 
			this.NumericSpacingY.ForeColor = System.Drawing.SystemColors.ControlText;
			this.NumericSpacingY.Increment = new System.Decimal(new int[] { 10, 0, 0, 0 });
			resources.ApplyResources(this.NumericSpacingY, StringTable.GetResourceString(287367));
			this.NumericSpacingY.Maximum = new System.Decimal(new int[] { 500, 0, 0, 0 });
			this.NumericSpacingY.Minimum = new System.Decimal(new int[] { 50, 0, 0, 0 });
			this.NumericSpacingY.Name = StringTable.GetResourceString(287367);
			this.NumericSpacingY.Value = new System.Decimal(new int[] { 150, 0, 0, 0 });
			this.NumericSpacingY.ValueChanged += new System.EventHandler(this.BarrierDimensionsChanged);
			// 
			// NumericSpacingX
			// 
			this.NumericSpacingX.ForeColor = System.Drawing.SystemColors.ControlText;
			this.NumericSpacingX.Increment = new System.Decimal(new int[] { 10, 0, 0, 0 });
			resources.ApplyResources(this.NumericSpacingX, StringTable.GetResourceString(287410));
			this.NumericSpacingX.Maximum = new System.Decimal(new int[] { 500, 0, 0, 0 });
			this.NumericSpacingX.Minimum = new System.Decimal(new int[] { 10, 0, 0, 0 });
			this.NumericSpacingX.Name = StringTable.GetResourceString(287410);
			this.NumericSpacingX.Value = new System.Decimal(new int[] { 50, 0, 0, 0 });
			this.NumericSpacingX.ValueChanged += new System.EventHandler(this.BarrierDimensionsChanged);
			// 
			// NumericHeight
			// 
			this.NumericHeight.ForeColor = System.Drawing.SystemColors.ControlText;
			this.NumericHeight.Increment = new System.Decimal(new int[] { 10, 0, 0, 0 });
			resources.ApplyResources(this.NumericHeight, StringTable.GetResourceString(287465));
			this.NumericHeight.Maximum = new System.Decimal(new int[] { 1000, 0, 0, 0 });
			this.NumericHeight.Minimum = new System.Decimal(new int[] { 10, 0, 0, 0 });
			this.NumericHeight.Name = StringTable.GetResourceString(287465);
			this.NumericHeight.Value = new System.Decimal(new int[] { 100, 0, 0, 0 });
			this.NumericHeight.ValueChanged += new System.EventHandler(this.BarrierDimensionsChanged);
			// 
			// LabelHeight
			// 
			resources.ApplyResources(this.LabelHeight, StringTable.GetResourceString(287518));
			this.LabelHeight.ForeColor = System.Drawing.SystemColors.ControlText;
			this.LabelHeight.Name = StringTable.GetResourceString(287518);
			// 
			// NumericWidth
			// 
			this.NumericWidth.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.NumericWidth, StringTable.GetResourceString(287565));
			this.NumericWidth.Maximum = new System.Decimal(new int[] { 50, 0, 0, 0 });
			this.NumericWidth.Minimum = new System.Decimal(new int[] { 2, 0, 0, 0 });
			this.NumericWidth.Name = StringTable.GetResourceString(287565);
			this.NumericWidth.Value = new System.Decimal(new int[] { 10, 0, 0, 0 });
			this.NumericWidth.ValueChanged += new System.EventHandler(this.BarrierDimensionsChanged);
			// 
			// LabelSpacingX
			// 
			resources.ApplyResources(this.LabelSpacingX, StringTable.GetResourceString(287612));
			this.LabelSpacingX.ForeColor = System.Drawing.SystemColors.ControlText;
			this.LabelSpacingX.Name = StringTable.GetResourceString(287612);
			// 
			// NumericOffset
			// 
			this.NumericOffset.ForeColor = System.Drawing.SystemColors.ControlText;
			this.NumericOffset.Increment = new System.Decimal(new int[] { 10, 0, 0, 0 });
			resources.ApplyResources(this.NumericOffset, StringTable.GetResourceString(287659));
			this.NumericOffset.Maximum = new System.Decimal(new int[] { 500, 0, 0, 0 });
			this.NumericOffset.Minimum = new System.Decimal(new int[] { 50, 0, 0, 0 });
			this.NumericOffset.Name = StringTable.GetResourceString(287659);
			this.NumericOffset.Value = new System.Decimal(new int[] { 150, 0, 0, 0 });
			this.NumericOffset.ValueChanged += new System.EventHandler(this.BarrierDimensionsChanged);
			// 
			// LabelSpacingY
			// 
			resources.ApplyResources(this.LabelSpacingY, StringTable.GetResourceString(287698));
			this.LabelSpacingY.ForeColor = System.Drawing.SystemColors.ControlText;
			this.LabelSpacingY.Name = StringTable.GetResourceString(287698);
			// 
			// NumericPadding
			// 
			this.NumericPadding.ForeColor = System.Drawing.SystemColors.ControlText;
			this.NumericPadding.Increment = new System.Decimal(new int[] { 10, 0, 0, 0 });
			resources.ApplyResources(this.NumericPadding, StringTable.GetResourceString(287753));
			this.NumericPadding.Maximum = new System.Decimal(new int[] { 500, 0, 0, 0 });
			this.NumericPadding.Minimum = new System.Decimal(new int[] { 50, 0, 0, 0 });
			this.NumericPadding.Name = StringTable.GetResourceString(287753);
			this.NumericPadding.Value = new System.Decimal(new int[] { 150, 0, 0, 0 });
			this.NumericPadding.ValueChanged += new System.EventHandler(this.BarrierDimensionsChanged);
			// 
			// LabelPadding
			// 
			resources.ApplyResources(this.LabelPadding, StringTable.GetResourceString(287804));
			this.LabelPadding.ForeColor = System.Drawing.SystemColors.ControlText;
			this.LabelPadding.Name = StringTable.GetResourceString(287804);
			// 
			// NumericRadius
			// 
			this.NumericRadius.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.NumericRadius, StringTable.GetResourceString(287855));
			this.NumericRadius.Maximum = new System.Decimal(new int[] { 50, 0, 0, 0 });
			this.NumericRadius.Minimum = new System.Decimal(new int[] { 2, 0, 0, 0 });
			this.NumericRadius.Name = StringTable.GetResourceString(287855);
			this.NumericRadius.Value = new System.Decimal(new int[] { 10, 0, 0, 0 });
			this.NumericRadius.ValueChanged += new System.EventHandler(this.BarrierDimensionsChanged);
			// 
			// LabelOffset
			// 
			resources.ApplyResources(this.LabelOffset, StringTable.GetResourceString(287902));
			this.LabelOffset.ForeColor = System.Drawing.SystemColors.ControlText;
			this.LabelOffset.Name = StringTable.GetResourceString(287902);
			// 
			// LabelSample
			// 
			resources.ApplyResources(this.LabelSample, StringTable.GetResourceString(287965));
			this.LabelSample.ForeColor = System.Drawing.SystemColors.ControlText;
			this.LabelSample.Name = StringTable.GetResourceString(287965);
			// 
			// LabelRadius
			// 
			resources.ApplyResources(this.LabelRadius, StringTable.GetResourceString(288014));
			this.LabelRadius.ForeColor = System.Drawing.SystemColors.ControlText;
			this.LabelRadius.Name = StringTable.GetResourceString(288014);
			// 
			// GroupBorders
			// 
			this.GroupBorders.Controls.Add(this.RadioBorderThin);
			this.GroupBorders.Controls.Add(this.RadioBorderNone);
			this.GroupBorders.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			resources.ApplyResources(this.GroupBorders, StringTable.GetResourceString(288063));
			this.GroupBorders.Name = StringTable.GetResourceString(288063);
			this.GroupBorders.TabStop = false;
			// 
			// RadioBorderThin
			// 
			this.RadioBorderThin.Checked = true;
			this.RadioBorderThin.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioBorderThin, StringTable.GetResourceString(288096));
			this.RadioBorderThin.Name = StringTable.GetResourceString(288096);
			this.RadioBorderThin.TabStop = true;
			this.RadioBorderThin.CheckedChanged += new System.EventHandler(this.BowTieAlignmentChanged);
			// 
			// RadioBorderNone
			// 
			this.RadioBorderNone.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioBorderNone, StringTable.GetResourceString(288141));
			this.RadioBorderNone.Name = StringTable.GetResourceString(288141);
			this.RadioBorderNone.CheckedChanged += new System.EventHandler(this.BowTieAlignmentChanged);
			// 
			// RadioPreviewTwo
			// 
			this.RadioPreviewTwo.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.RadioPreviewTwo, StringTable.GetResourceString(288204));
			this.RadioPreviewTwo.Name = StringTable.GetResourceString(288204);
			this.RadioPreviewTwo.CheckedChanged += new System.EventHandler(this.ActionColorStyleChanged);
			// 
			// DiagramOptionsPanel
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.OptionsTabs);
			this.Name = StringTable.GetResourceString(288249);
			resources.ApplyResources(this, StringTable.GetResourceString(1508));

			this.GroupArrows.ResumeLayout(false);
			this.GroupColors.ResumeLayout(false);
			this.GroupWindowMode.ResumeLayout(false);
			this.GroupLineStyle.ResumeLayout(false);
			this.GroupFontSize.ResumeLayout(false);
			this.GroupFontStyle.ResumeLayout(false);
			this.GroupSpacing.ResumeLayout(false);
			this.GroupShapes.ResumeLayout(false);
			this.GroupDefaultFont.ResumeLayout(false);
			this.GroupExtraInfoFont.ResumeLayout(false);
			this.GroupIndent.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.NumericMargin)).EndInit();
			this.GroupTextAlign.ResumeLayout(false);
			this.OptionsTabs.ResumeLayout(false);
			this.TabGeneral.ResumeLayout(false);
			this.GroupPreview.ResumeLayout(false);
			this.GroupToggles.ResumeLayout(false);
			this.GroupSideBar.ResumeLayout(false);
			this.TabAppearance.ResumeLayout(false);
			this.GroupGrid.ResumeLayout(false);
			this.TabDiagnostics.ResumeLayout(false);
			this.GroupDiagnosticFlags.ResumeLayout(false);
			this.GroupDiagnosticLevel.ResumeLayout(false);
			this.TabLayout.ResumeLayout(false);
			this.TabAdvanced.ResumeLayout(false);
			this.GroupHeaders.ResumeLayout(false);
			this.GroupCaptions.ResumeLayout(false);
			this.PanelSummary.ResumeLayout(false);
			this.PanelFooter.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.NumericScale)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NumericLimit)).EndInit();
			this.PanelDetails.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.NumericSpacingY)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NumericSpacingX)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NumericHeight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NumericWidth)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NumericOffset)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NumericPadding)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NumericRadius)).EndInit();
			this.GroupBorders.ResumeLayout(false);
			this.ResumeLayout(false);

		}
    }
}
