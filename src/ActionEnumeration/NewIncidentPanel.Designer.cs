using System;
using System.Windows.Forms;
using System.Drawing;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;


namespace ActionEnumeration
{
    internal sealed class NewIncidentPanel : DpiScaledUserControl
    {
        private System.Windows.Forms.Button newIncidentButton;
        private System.Windows.Forms.ToolTip toolTip;
        private System.ComponentModel.IContainer components = null;

        public NewIncidentPanel()
        {
            InitializeComponent();
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            UpdateSizeRelatedConstants(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

        static Brush borderBrush = new SolidBrush(Color.DarkGray);
        static Pen borderPen = new Pen(borderBrush, 2) {
            DashCap = System.Drawing.Drawing2D.DashCap.Round,
            DashPattern = new float[] { 4, 3 },
        };

        /// <summary>
        /// NOTE: it is necessary to rescale these resources with UpdateSizeRelatedConstants otherwise
        /// we'll get wrong scaling for different resolutions.
        /// </summary>
        protected override void RescaleConstantsForDpi( int deviceDpiOld, int deviceDpiNew )
        {
            base.RescaleConstantsForDpi( deviceDpiOld, deviceDpiNew );
            UpdateSizeRelatedConstants( deviceDpiOld, deviceDpiNew );
        }

        /// <summary>
        /// NOTE: it is necessary to rescale these resources with UpdateSizeRelatedConstants otherwise
        /// we'll get wrong scaling for different resolutions.
        /// </summary>
        private void UpdateSizeRelatedConstants( int deviceDpiOld,
                                                              int deviceDpiNew )
        {
            newIncidentButton.UpdateOptionalImageFromSvg( 16, deviceDpiNew );
        }

        public override void RefreshContent( Control control )
        {
            BowTieCaseFile cur = Config.Inst.EmptyCaseFile;
            if (Config.Inst.CurrentFile != null)
                cur = Config.Inst.CurrentFile;
            newIncidentButton.Text = cur.ToTerm(UiText.Squarenewincident_NewIncidentS) + StringTable.GetResourceString( 9720 );

            Invalidate();
        }

        protected override bool IsAddBlocked
        {
            get
            {
                return (Config.Inst.CurrentFile == null || !Config.Inst.CurrentFile.Incidents.AllowAddChildren);
            }
        }

        protected override void OnPaint( PaintEventArgs e )
        {
            e.Graphics.Clear( BackColor );
            Rectangle rect = new Rectangle( new Point( 0, 0 ), Size );
            rect.Inflate( -ScaledMargin, -ScaledMargin );
            e.Graphics.DrawRectangle( borderPen, rect );

            base.OnPaint( e );
        }


        /// <summary>
        /// Request a new incident in the current file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnNewIncidentButtonClick( object sender, EventArgs e )
        {
            if (!IsAddBlocked)
            {
                BowTieCaseFile band = Config.Inst.CurrentFile;
                if (band != null)
                {
                    RequestAddNewEntityEventArgs c = new RequestAddNewEntityEventArgs( band.Incidents.Incidents );
                    DiagramSelectionPanel.Instance.RaiseAddNewEntityRequest( c );
                }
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( NewIncidentPanel ) );
            this.newIncidentButton = new System.Windows.Forms.Button();
            this.toolTip =
                new System.Windows.Forms.ToolTip( this.components );
            this.SuspendLayout();
            // 
            // button1
            // 
            resources.ApplyResources( this.newIncidentButton, "button1" );
            this.newIncidentButton.Name = "button1";
            this.newIncidentButton.Tag = "Does not modify CurrentFile, Notification: \'NotificationsExceptArms\'";
            this.newIncidentButton.UseVisualStyleBackColor = true;
            this.newIncidentButton.Click += new System.EventHandler( this.OnNewIncidentButtonClick );
            // 
            // this
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.newIncidentButton);
            this.Name = "NewIncidentPanel";
            this.ResumeLayout( false );

        }
        #endregion

    }
}
