namespace ActionEnumeration
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Windows.Forms;
    using Tordaza;
    using Tordaza.BowTieXP;
    using Tordaza.BowTieXP.Data;
    using Tordaza.Windows.Forms;

    /// <summary>
    /// Serves as the base User Control for diagram controls.
    /// </summary>
    internal sealed class DiagramControl : UserControl
    {
        private EventHandler diagramSizeChanged;
        private Size diagramSize;
        private readonly List<Entity> entitySelection;
        private Action<Graphics, Rectangle> drawDiagramAction;
        private System.ComponentModel.IContainer components = null;

        #region Construction

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public DiagramControl()
            : base()
        {
            InitializeComponent();

            this.SetAutoScaleProps();
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            diagramSize = Size;
            entitySelection = new List<Entity>();
        }

        #endregion Construction

        /// <summary>
        /// Occurs when the diagram size changes.
        /// </summary>
        public event EventHandler DiagramSizeChanged
        {
            add
            {
                EventHandler handler = diagramSizeChanged;
                EventHandler assumed;

                do
                {
                    assumed = handler;
                    EventHandler desired = (EventHandler)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref diagramSizeChanged, desired, assumed);
                }
                while (handler != assumed);
            }
            remove
            {
                EventHandler handler = diagramSizeChanged;
                EventHandler assumed;

                do
                {
                    assumed = handler;
                    EventHandler desired = (EventHandler)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref diagramSizeChanged, desired, assumed);
                }
                while (handler != assumed);
            }
        }

        /// <summary>
        /// Gets or sets the size of the diagram.
        /// </summary>
        /// <value>The diagram's dimensions; negative values are set to zero.</value>
        /// <seealso cref="DiagramSizeChanged"/>
        public Size DiagramSize
        {
            get
            {
                return diagramSize;
            }
            set
            {
                diagramSize = value;
                if (diagramSize.Height < 0)
                    diagramSize.Height = 0;
                if (diagramSize.Width < 0)
                    diagramSize.Width = 0;

                if (diagramSizeChanged != null)
                    diagramSizeChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Gets the list of selected entities maintained by the diagram control.
        /// </summary>
        /// <seealso cref="DrawDiagramAction"/>
        public List<Entity> EntitySelection
        {
            get
            {
                return entitySelection;
            }
        }


        /// <summary>
        /// Clears the selected entities and the drawing action.
        /// </summary>
        /// <seealso cref="EntitySelection"/>
        public void ResetSelection()
        {
            EntitySelection.Clear();
            DrawDiagramAction = null;
        }


        /// <summary>
        /// Gets or sets the action to be performed at the time the diagram should be drawn.
        /// </summary>
        /// <value>A delegate that draws the diagram display into a given graphics region.</value>
        /// <seealso cref="EntitySelection"/>
        public Action<Graphics, Rectangle> DrawDiagramAction
        {
            get
            {
                return drawDiagramAction;
            }
            set
            {
                drawDiagramAction = value;
            }
        }

        /// <summary>
        /// Retrieves a rendering of the contained diagram. A metafile is generated if the ImageFormat is EMF.
        /// </summary>
        /// <param name="fif">The expected image type.</param>
        /// <param name="sif">Pre-set Stream in which to save the image bits.</param>
        /// <returns>An Image that represents the diagram.</returns>
        private Image GetImageDirect(ImageFormat fif, Stream sif)
        {
            if (DrawDiagramAction == null)
                return null;

            Image i = null;
            Metafile m = null;

            if (fif == ImageFormat.Emf)
            {
                using (Bitmap bogus = new Bitmap(1, 1))
                {
                    using (Graphics dummy = Graphics.FromImage(bogus))
                    {
                        RectangleF animationArea = new RectangleF(0.0f, 0.0f, Width, Height);
                        IntPtr hdc = dummy.GetHdc();
                        m = new Metafile(sif, hdc, animationArea, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
                        dummy.ReleaseHdc(hdc);
                        i = m;
                    }
                }
            }
            else
            {
                i = new Bitmap(Width, Height);
            }

            using (Graphics g = Graphics.FromImage(i))
            {
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;

                if (fif != ImageFormat.Emf && fif != ImageFormat.Wmf && fif != ImageFormat.Tiff && fif != ImageFormat.Png)
                {
                    g.Clear(Color.White);
                }

                DrawDiagramAction(g, Rectangle.Empty);
            }

            return i;
        }

        /// <summary>
        /// Asks for a target file and saves a rendering of the diagram to it.
        /// </summary>
        /// <param name="sFileName">The proposed output file name.</param>
        public void SaveImage(string sFileName)
        {
            string name = FileDialogHelper.Instance.ShowSaveDialogWithName(this, FileDialogHelper.FileDialogKind.Image, sFileName);

            if (name == null)
            {
                return;
            }

            ImageFormat imageformat;
            
            if (!ImageFormatFromFileName(name, out imageformat))
            {
                Config.Inst.OnSetStatusBarRequest(DiagramStrings.FormMain_UnknownGraphicsFileExtensionNotSaved);

                MessageBox.Show(this, DiagramStrings.FormMain_TheFileExtensionTypeWasNotRecognized, DiagramStrings.FormMain_UnknownFileTypeSelected, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            try
            {
                SaveImage(name, imageformat);
            }
            catch (Exception gex)
            {
                string sPrompt = DiagramStrings.BaseDiagramControl_ErrorWritingImage;
                string sAppName = LicenseManager2.Instance.GetLicenseName();
                string sDesc = string.Format(DiagramStrings.BaseDiagramControl_TheImageCouldNotBeWrittenItMightBeOpenedIn, sAppName);

                Config.Inst.OnSetStatusBarRequest(sPrompt);

                ErrorReporter2.Instance.ShowReport(gex, sDesc, sPrompt);
            }
        }

        /// <summary>
        /// Saves a rendering of the diagram to a file.
        /// </summary>
        /// <param name="sFileName">The target output file's path and file name.</param>
        /// <param name="imageformat">Predetermined ImageFormat with which to save the image bits.</param>
        public void SaveImage(string sFileName, ImageFormat imageformat)
        {
            using (FileStream sif = File.Create(sFileName))
            {
                SaveImageDirect(sif, imageformat);
            }
        }
        /// <summary>
        /// Saves a rendering of the diagram to a Stream.
        /// </summary>
        /// <param name="sif">Target stream to which the bits will be saved.</param>
        /// <param name="imageformat">Predetermined ImageFormat with which to save the image bits.</param>
        private void SaveImageDirect(Stream sif, ImageFormat imageformat)
        {

            using (Image i = GetImageDirect(imageformat, sif))
            {
                if (i != null)
                {
                    if (imageformat != ImageFormat.Emf)
                    {
                        i.Save(sif, imageformat);
                    }
                }
            }
        }

        /// <summary>
        /// Retrieves the image format from the given file name.
        /// </summary>
        /// <param name="sFileName">The file name from which to derive the new image format.</param>
        /// <param name="imageformat">The resultant ImageFormat from the derivation.</param>
        /// <returns><c>False</c> if the image format cannot be determined, otherwise <c>True</c>.</returns>
        internal static bool ImageFormatFromFileName(string sFileName, out ImageFormat imageformat)
        {
            string s = Path.GetExtension(sFileName);
            string s1 = s.ToLower();

            switch (s1)
            {
                case ".gif":
                    imageformat = ImageFormat.Gif;
                    return true;

                case ".png":
                    imageformat = ImageFormat.Png;
                    return true;

                case ".bmp":
                    imageformat = ImageFormat.Bmp;
                    return true;

                case ".jpg":
                case ".jpeg":
                    imageformat = ImageFormat.Jpeg;
                    return true;

                case ".tiff":
                    imageformat = ImageFormat.Tiff;
                    return true;

                case ".emf":
                case ".wmf":
                    imageformat = ImageFormat.Emf;
                    return true;

                default:
                    if (s1 == StringTable.GetResourceString(244839))
                    {
                        imageformat = ImageFormat.Tiff;
                        return true;
                    }

                    imageformat = null;
                    return false;
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">Indicates whether the Dispose method was invoked directly.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // BaseDiagramControl
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            BackColor = SystemColors.Window;
            Name = "BaseDiagramControl";
            ResumeLayout(false);
        }
        #endregion
    }
}
