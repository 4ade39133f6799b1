using System;
using System.Drawing;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.Windows.Forms;


namespace ActionEnumeration
{
    /// <summary>
    /// A base class for panels whose margin scales with the screen resolution
    /// </summary>
    internal class DpiScaledUserControl : UserControl
    {

        /// <summary>
        /// Static, so every panel shares one margin, and whichever instance last ran
        /// UpdateSizeRelatedConstants sets it for all of them.
        /// </summary>
        protected static int ScaledMargin;
        protected Boolean IsLoaded = false;
        private System.ComponentModel.IContainer components = null;

        public DpiScaledUserControl()
        {
            InitializeComponent();

            // Sets the margin at creation, before any DPI change arrives. Old and new DPI are both
            // the current DPI because nothing has been rescaled yet.
            UpdateSizeRelatedConstants( this.GetDeviceDpi(), this.GetDeviceDpi() );
        }

        /// <summary>
        /// NOTE: it is necessary to rescale these resources with UpdateSizeRelatedConstants otherwise
        /// we'll get wrong scaling for different resolutions.
        /// </summary>
        protected override void RescaleConstantsForDpi( int deviceDpiOld, int deviceDpiNew )
        {
            base.RescaleConstantsForDpi( deviceDpiOld, deviceDpiNew );
            // Recomputes the margin after the base rescale whenever the control's DPI changes.
            UpdateSizeRelatedConstants( deviceDpiOld, deviceDpiNew );
        }

        /// <summary>
        /// NOTE: it is necessary to rescale these resources with UpdateSizeRelatedConstants otherwise
        /// we'll get wrong scaling for different resolutions.
        /// </summary>
        private void UpdateSizeRelatedConstants( int deviceDpiOld,
                                                              int deviceDpiNew )
        {
            // The 10 is a margin given in 96-DPI pixels.
            ScaledMargin = this.From96Dpi( 10 );
        }

        /// <summary>
        /// Updates the static content of the button solely dependent on change of language setting.
        /// </summary>
        public virtual void RefreshContent( Control control )
        {
        }

        /// <summary>
        /// Whether adding is blocked; true when no file is open. 
        /// </summary>
        protected virtual Boolean IsAddBlocked 
        {
            get
            {
                // Derived panels may override this to add further conditions.
                return (Config.Inst.CurrentFile == null);
            }
        }

        protected override void Dispose( bool disposing )
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( DpiScaledUserControl ) );
            this.SuspendLayout();
            // 
            // this
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Name = "DpiScaledUserControl";
            resources.ApplyResources( this, "$this" );
            this.ResumeLayout( false );

        }
        #endregion

    }
}
