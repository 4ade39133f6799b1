/*
 * Edits a single plot plan entity: it shows the plan's stored drawing in a map location viewer and
 * lets the user replace it through a file dialog or by dropping one image file. LoadEntities takes
 * the first entity as the current plan, sets the button state and pushes the stored picture into
 * the viewer. A new picture is loaded from disk, checked by extension, and becomes the control's
 * single owned image. It is then converted to bytes, written to the plan and saved through the
 * editor helper. Picking or dropping a file relies on LoadEntities having set a plan first.
 */
namespace ActionEnumeration
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using Tordaza.BowTieXP.Controls;
    using Tordaza.BowTieXP.Data;
    using Tordaza.Windows.Forms;

    /// <summary>
	/// The visual editor user control to attach to the owner form's TabControl.
	/// </summary>
	internal sealed class PlotPlanEditorControl : UserControl, IEntityEditor
	{
        // ------------------------------------------------------
        #region Fields
        // ------------------------------------------------------

        private EditorHelper entityEditorHelper;
        /// <summary>
        /// Controls built in InitializeComponent; the change-picture button is enabled only while
        /// the plan is editable and loaded.
        /// </summary>
        private Button btnChangePicture;
        private MapLocationPickerControl imgvwPlanDrawing;
        private Button btnFitPictureToPanel;
        private ToolTip toolTipMain;
        private Panel pnlDrawing;
        private TxtEdit txtPlanDescription;
        private TxtEdit txtPlanName;

        /// <summary>
        /// True means read-only; IsReadOnly returns this flag directly.
        /// </summary>
        private bool editingFlag = false;
        private ControlCaptionMap controlTags = new ControlCaptionMap();
        /// <summary>
        /// Null until LoadEntities receives a non-empty list; Reset sets it back to null.
        /// </summary>
        private PlotPlan m_currentPlotPlan = null;
        private string m_OpenDialogImagesFilter = StringTable.GetResourceString(324003);
        /// <summary>
        /// LoadImageFromFile matches a file's extension against these entries exactly, after
        /// lowercasing it, so only entries in the dot-prefixed lowercase form returned by
        /// Path.GetExtension can ever match.
        /// </summary>
        private string[] m_ValidPlotPlanImageFileExtensions = new string[]
        {
            StringTable.GetResourceString(244792),
            StringTable.GetResourceString(244783),
            StringTable.GetResourceString(244801),
            StringTable.GetResourceString(244821),
            StringTable.GetResourceString(244810),
            StringTable.GetResourceString(244830),
            StringTable.GetResourceString(244839),
            StringTable.GetResourceString(244850)
        };
        /// <summary>
        /// The one image this control owns; it is shared with the viewer and disposed whenever it
        /// is replaced, cleared or the control is disposed.
        /// </summary>
        private Image m_loadedImage = null;
        private IContainer components = null;
        #endregion

        // ------------------------------------------------------
        #region Construction
        // ------------------------------------------------------

        /// <summary>
        /// Constructor for the plot plan editor control.
        /// </summary>
        public PlotPlanEditorControl()
        {
            // Must run first, because the caption bindings and icon scaling below touch the
            // controls it creates.
            InitializeComponent();
            AddControlInfoBindings();

            // Setup optional icons.
            DpiControlChanged(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

        /// <summary>
        /// Automatically re-sizes optional images according to the screen DPI scaling factor.
        /// </summary>
        /// <param name="deviceDpiOld">The former screen DPI.</param>
        /// <param name="deviceDpiNew">The new screen DPI.</param>
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            // The base class rescales first, and then the button icons are rebuilt for the new
            // DPI.
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);

            DpiControlChanged(deviceDpiOld, deviceDpiNew);
        }

        /// <summary>
        /// Only the new DPI is used; both button icons are re-rendered from SVG at that DPI.
        /// </summary>
        private void DpiControlChanged(int deviceDpiOld, int deviceDpiNew)
        {
            btnFitPictureToPanel.UpdateOptionalImageFromSvg(16, deviceDpiNew);
            btnChangePicture.UpdateOptionalImageFromSvg(16, deviceDpiNew);
        }

        private void AddControlInfoBindings()
        {
            InitControlInformationBindings();
            this.MakeNonTabbableControlsSupportTooltips();
        }
        #endregion

        // --------------------------------------------------------------
        #region IEntityEditor Members (Editing Enable/Disable)
        // --------------------------------------------------------------

        public bool IsReadOnly
        {
            get { return editingFlag; }

            set
            {
                // Setting true applies read-only state to this control through the shared helper,
                // and setting false clears it. Either way the flag is updated before the helper
                // call.
                if (value)
                {
                    editingFlag = true;
                    ControlStateHelper.SetReadOnly(this, EntityEditorHelper);
                    return;
                }

                editingFlag = false;
                ControlStateHelper.ClearReadOnly(this, EntityEditorHelper);
            }
        }

        /// <summary>
        /// Only the plan reference is dropped; the viewer and the loaded image keep their content
        /// until the next load.
        /// </summary>
        public void Reset()
        {
            m_currentPlotPlan = null;
        }

        /// <summary>
        /// No inner tab pages are exposed.
        /// </summary>
        public TabControl Tabs => null;

        public EditorHelper EntityEditorHelper { get => entityEditorHelper; set => entityEditorHelper = value; }
        #endregion

        // ----------------------------------------------------------
        #region Control Information Interface Wiring (F1 Popup)
        // ----------------------------------------------------------

        public ControlCaptionMap BindingManager => controlTags;

        /// <summary>
        /// Gives the two text fields the captions used for the F1 information popup.
        /// </summary>
        private void InitControlInformationBindings()
        {
            controlTags.Add(this.txtPlanDescription, StringTable.GetResourceString(14444));
            controlTags.Add(this.txtPlanName, StringTable.GetResourceString(93651));
        }
        #endregion
        // ------------------------------------------------------
        #region Data Management
        // ------------------------------------------------------

        public void UpdateFitButtonTooltip(List<Entity> allEntities)
        {
            // With no plan loaded, the tooltip keeps its designer value.
            if (m_currentPlotPlan == null)
                return;
            toolTipMain.SetToolTip(btnFitPictureToPanel, UiText.Plotplaneditor_FitPictureToBounds);
        }

        public void LoadEntities(List<Entity> allEntities, IBowTieList maps)
        {
            // Cleared first, so a null or empty list leaves no current plan.
            m_currentPlotPlan = null;

            if (allEntities != null)
            {
                // Only the first entity is used. The cast throws if that entity is not a PlotPlan.
                if (allEntities.Count > 0)
                    m_currentPlotPlan = (PlotPlan)allEntities[0];
            }

            // Tooltip and button state are set after the plan is chosen, because both read
            // m_currentPlotPlan.
            UpdateFitButtonTooltip(allEntities);

            EnableDrawingPictureControls();

            // With no plan, the viewer is not touched and still shows whatever picture was there
            // before.
            if (m_currentPlotPlan != null)
            {
                LoadImageIntoViewer();
            }
        }
        #endregion

        // ------------------------------------------------------
        #region Change Drawing and Marker Locations
        // ------------------------------------------------------

		/// <summary>
		/// Picks the plan drawing image file.
		/// </summary>
        private void OnPickPlanDrawing(object sender, EventArgs e)
        {
            // The using block disposes the dialog once the user has chosen or cancelled.
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = m_OpenDialogImagesFilter;

                dlg.CheckFileExists = true;
                dlg.CheckPathExists = true;
                dlg.Multiselect = false;
                dlg.RestoreDirectory = true;
                dlg.Title = UiText.DocumentLinkEditor_SelectAFileToAssign;
                dlg.ValidateNames = true;
                // The default extension is taken from the same resource as the first entry of the
                // valid extension list.
                dlg.DefaultExt = StringTable.GetResourceString(244792);

				DialogResult result = dlg.ShowDialog(this);

                if (result == DialogResult.OK)
                {
					// The plan is saved only after a successful load. A rejected file leaves the
					// previous picture shown and nothing saved.
					if (LoadImageFromFile(dlg.FileName))
                        SaveLoadedImageOnDataModel();
                }
            }
        }

        /// <summary>
        /// Handles dropping a single image file onto the editor.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDragDrop(object sender, DragEventArgs e)
        {
            // Same guard as OnDragEnter: drops are ignored while read-only or before a plan is
            // loaded.
            bool moveAllowed = (!IsReadOnly && m_currentPlotPlan != null);

            if (!moveAllowed) 
                return;

            var fileNames = ShellDragDropHelper.GetFileNamesFromDrop(e);

			// Drops of several files, or of none, are ignored.
			if (fileNames.Length == 1)
			{
                var firstFile = fileNames[0];

                if (LoadImageFromFile(firstFile))
                    SaveLoadedImageOnDataModel();
            }
        }

        /// <summary>
        /// Saves the current image and associated info to the datamodel so that it persists 
        /// along with the workbook data.
        /// </summary>
        private void SaveLoadedImageOnDataModel()
        {
            // Callers reach this only after LoadImageFromFile returned true, so the image is set.
            if(m_loadedImage == null)
                throw new ApplicationException(StringTable.GetResourceString(323752));

            // If conversion fails, null comes back and the plan is neither changed nor saved, with
            // no message.
            byte[] asBytes = TryConvertImageToByteArray(m_loadedImage);

            if (asBytes != null)
            {
                // The bytes are stored on the plan first, then SaveActiveEntity persists the
                // active entity.
                m_currentPlotPlan.ImageBytes = asBytes;
                EntityEditorHelper.SaveActiveEntity();
            }
        }

        /// <summary>
        /// Returns true when the plan yields a drawing and it is now shown. Otherwise the viewer is
        /// emptied and false is returned.
        /// </summary>
        private bool LoadImageIntoViewer()
        {
            if (m_currentPlotPlan == null)
                return false;

            // The returned image becomes owned by this control and is disposed on the next
            // replacement or on Dispose.
            Image planDrawing = m_currentPlotPlan.GetPlanAsDrawingImage();

            if (planDrawing != null)
            {
                // Dispose the original image, if any.
                if (m_loadedImage != null)
                    m_loadedImage.Dispose();

                // Load the new image.
                m_loadedImage = planDrawing;

                // Assign to the viewer.
                imgvwPlanDrawing.Image = planDrawing;
                // We triggered an image change, so clear the selected location.
                imgvwPlanDrawing.ClearSelectedLocation();

                return true;
            }

            // This plan has no picture, so take the previous one out of the viewer and release it.
            imgvwPlanDrawing.Image = null;
            // The viewer is emptied before the old image is disposed, so it never holds a released
            // image.
            imgvwPlanDrawing.ClearSelectedLocation();
            if (m_loadedImage != null)
            {
                m_loadedImage.Dispose();
                m_loadedImage = null;
            }

            return false;
        }

        /// <summary>
        /// Converts an image to a byte array so that it can be stored with the
        /// plot plan and re-created later.
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        private byte[] TryConvertImageToByteArray(Image image)
        {
            // ImageConverter encodes the image into a byte array. Any exception during encoding is
            // turned into a null result.
            try
            {
                ImageConverter converter = new ImageConverter();
                byte[] result = (byte[])converter.ConvertTo(image, typeof(byte[]));
                return result;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Handles drag an drop
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDragEnter(object sender, DragEventArgs e)
        {
            bool moveAllowed = (!IsReadOnly && m_currentPlotPlan != null);

            if (!moveAllowed)
                return;

            // The effect is reset to None, then raised to Link only for a drag the helper accepts
            // as a single shell location.
            e.Effect = DragDropEffects.None;

            if (ShellDragDropHelper.IsValidSingleLocationShellDrag(e))
                e.Effect = DragDropEffects.Link;
        }

		/// <summary>
		/// Takes the supplied image, tests it, and if it is of the supported image types
		/// it loads it, otherwise it fails. In case of failure, the original image is
		/// left in place.
		/// </summary>
		/// <param name="imageFile"></param>
        private bool LoadImageFromFile(string imageFile)
        {
            // Lowercasing makes, for example, "plan.PNG" give ".png", so upper-case extensions
            // still match.
            string fileExt = Path.GetExtension(imageFile).ToLower();

			if(m_ValidPlotPlanImageFileExtensions.Contains(fileExt))
            {
				try
				{
					// Image.FromFile keeps the file open for as long as the image lives, which is
					// until it is disposed here later.
					Image newImage = Image.FromFile(imageFile);

					// The old image is disposed only after the new one has loaded, so a failed
					// load leaves it in place.
					if (m_loadedImage != null)
						m_loadedImage.Dispose();

					m_loadedImage = newImage;

					imgvwPlanDrawing.Image = newImage;
					// We triggered an image change, so clear the selected location.
					imgvwPlanDrawing.ClearSelectedLocation();

                    return true;
				}
				catch
				{
                    // Any load error, such as an unreadable or corrupt file, shows a warning and
                    // falls through to return false.
                    MessageBox.Show(this, UiText.Plotplaneditor_CanNotLoadPicture, UiText.Plotplaneditor_ErrorLoadingPicture, 
					MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1); 
				}
            }

            // Also reached when the extension is not in the list, in which case no message is
            // shown.
            return false;
        }

        private void EnableDrawingPictureControls()
        {
            // Recomputed only from LoadEntities, using the read-only flag and current plan at that
            // moment.
            bool editAllowed = (!IsReadOnly && m_currentPlotPlan != null);
            btnChangePicture.Enabled = editAllowed;
        }

        private void OnFitPictureToPanel(object sender, EventArgs e)
        {
            // Re-centres the current picture in the viewer.
            imgvwPlanDrawing.Center();
        }

        private void OnFormLoaded(object sender, EventArgs e)
        {
            // Centres once when the control first loads, after layout has given the viewer its
            // size.
            imgvwPlanDrawing.Center();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            // The owned image is released whether or not disposing is true, so it is not left to
            // finalization.
            if (m_loadedImage != null)
            {
                m_loadedImage.Dispose();
                m_loadedImage = null;
            }

            base.Dispose(disposing);
        }
        #endregion

        // ------------------------------------------------------
        #region Component Designer generated code
        // ------------------------------------------------------

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PlotPlanEditorControl));
            this.btnChangePicture = new Button();
            this.imgvwPlanDrawing = new MapLocationPickerControl();
            this.btnFitPictureToPanel = new Button();
            this.toolTipMain = new ToolTip(this.components);
            this.pnlDrawing = new Panel();
            this.txtPlanDescription = new TxtEdit();
            this.txtPlanName = new TxtEdit();
            this.pnlDrawing.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnChangePicture
            // 
            this.btnChangePicture.AllowDrop = true;
            this.btnChangePicture.Image = (Image)resources.GetObject(StringTable.GetResourceString(323803));
            this.btnChangePicture.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnChangePicture.Location = new Point(3, 19);
            this.btnChangePicture.Name = StringTable.GetResourceString(2473);
            this.btnChangePicture.Size = new Size(149, 23);
            this.btnChangePicture.TabIndex = 0;
            this.btnChangePicture.Tag = StringTable.GetResourceString(7113);
            this.btnChangePicture.Text = StringTable.GetResourceString(323834);
            this.btnChangePicture.UseVisualStyleBackColor = true;
            this.btnChangePicture.Click += new EventHandler(this.OnPickPlanDrawing);
            // 
            // imgvwPlanDrawing
            // 
            this.imgvwPlanDrawing.AllowPickLocation = false;
            this.imgvwPlanDrawing.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.imgvwPlanDrawing.BackColor = SystemColors.WindowFrame;
            this.imgvwPlanDrawing.BorderStyle = BorderStyle.FixedSingle;
            this.imgvwPlanDrawing.CenterAfterResizing = true;
            this.imgvwPlanDrawing.Image = null;
            this.imgvwPlanDrawing.Location = new Point(3, 48);
            this.imgvwPlanDrawing.LocationPickedMarkerColor = Color.Red;
            this.imgvwPlanDrawing.MarkerScale = 1f;
            this.imgvwPlanDrawing.MaxScale = 5f;
            this.imgvwPlanDrawing.MinScale = 0.3f;
            this.imgvwPlanDrawing.Name = StringTable.GetResourceString(6456);
            this.imgvwPlanDrawing.Size = new Size(423, 284);
            this.imgvwPlanDrawing.TabIndex = 2;
            this.imgvwPlanDrawing.TabStop = false;
            this.imgvwPlanDrawing.ZoomAroundSelectionScaleFraction = 0.38f;
            this.imgvwPlanDrawing.DragDrop += new DragEventHandler(this.OnDragDrop);
            this.imgvwPlanDrawing.DragEnter += new DragEventHandler(this.OnDragEnter);
            // 
            // btnFitPictureToPanel
            // 
            this.btnFitPictureToPanel.AllowDrop = true;
            this.btnFitPictureToPanel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnFitPictureToPanel.Image = (Image)resources.GetObject(StringTable.GetResourceString(323867));
            this.btnFitPictureToPanel.Location = new Point(402, 19);
            this.btnFitPictureToPanel.Name = StringTable.GetResourceString(319594);
            this.btnFitPictureToPanel.Size = new Size(24, 23);
            this.btnFitPictureToPanel.TabIndex = 1;
            this.btnFitPictureToPanel.Tag = StringTable.GetResourceString(323898);
            this.toolTipMain.SetToolTip(this.btnFitPictureToPanel, StringTable.GetResourceString(323931));
            this.btnFitPictureToPanel.UseVisualStyleBackColor = true;
            this.btnFitPictureToPanel.Click += new EventHandler(this.OnFitPictureToPanel);
            // 
            // pnlDrawing
            // 
            this.pnlDrawing.Controls.Add(this.btnChangePicture);
            this.pnlDrawing.Controls.Add(this.imgvwPlanDrawing);
            this.pnlDrawing.Controls.Add(this.btnFitPictureToPanel);
            this.pnlDrawing.Dock = DockStyle.Fill;
            this.pnlDrawing.Location = new Point(3, 51);
            this.pnlDrawing.Name = StringTable.GetResourceString(1495);
            this.pnlDrawing.Size = new Size(429, 335);
            this.pnlDrawing.TabIndex = 2;
            // 
            // txtPlanDescription
            // 
            this.txtPlanDescription.Caption = StringTable.GetResourceString(5162);
            this.txtPlanDescription.CaptionAlign = ContentAlignment.MiddleLeft;
            this.txtPlanDescription.CaptionClickEnabled = false;
            this.txtPlanDescription.CaptionColor = SystemColors.ControlText;
            this.txtPlanDescription.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.txtPlanDescription.CaptionVisible = true;
            this.txtPlanDescription.CaptionWidth = 175;
            this.txtPlanDescription.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            this.txtPlanDescription.DisplayOnly = false;
            this.txtPlanDescription.Dock = DockStyle.Top;
            this.txtPlanDescription.Location = new Point(3, 27);
            this.txtPlanDescription.MultiLine = false;
            this.txtPlanDescription.Name = StringTable.GetResourceString(320077);
            this.txtPlanDescription.Padding = new Padding(2);
            this.txtPlanDescription.ReadOnly = false;
            this.txtPlanDescription.Size = new Size(429, 24);
            this.txtPlanDescription.TabIndex = 1;
            this.txtPlanDescription.Touched = false;
            this.txtPlanDescription.Value = null;
            // 
            // txtPlanName
            // 
            this.txtPlanName.Caption = StringTable.GetResourceString(93651);
            this.txtPlanName.CaptionAlign = ContentAlignment.MiddleLeft;
            this.txtPlanName.CaptionClickEnabled = false;
            this.txtPlanName.CaptionColor = SystemColors.ControlText;
            this.txtPlanName.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.txtPlanName.CaptionVisible = true;
            this.txtPlanName.CaptionWidth = 175;
            this.txtPlanName.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
            this.txtPlanName.DisplayOnly = false;
            this.txtPlanName.Dock = DockStyle.Top;
            this.txtPlanName.Location = new Point(3, 3);
            this.txtPlanName.MultiLine = false;
            this.txtPlanName.Name = StringTable.GetResourceString(320043);
            this.txtPlanName.Padding = new Padding(2);
            this.txtPlanName.ReadOnly = false;
            this.txtPlanName.Size = new Size(429, 24);
            this.txtPlanName.TabIndex = 0;
            this.txtPlanName.Touched = false;
            this.txtPlanName.Value = null;
            // 
            // PlotPlanEditorControl
            // 
            this.AllowDrop = true;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new Size(429, 369);
            this.Controls.Add(this.pnlDrawing);
            this.Controls.Add(this.txtPlanDescription);
            this.Controls.Add(this.txtPlanName);
            this.Name = StringTable.GetResourceString(323974);
            this.Padding = new Padding(3);
            this.Size = new Size(432, 389);
            this.Load += new EventHandler(this.OnFormLoaded);
            this.DragDrop += new DragEventHandler(this.OnDragDrop);
            this.DragEnter += new DragEventHandler(this.OnDragEnter);
            this.pnlDrawing.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
