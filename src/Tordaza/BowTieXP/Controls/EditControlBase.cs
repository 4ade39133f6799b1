using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Tordaza.BowTieXP.Controls
{
    /// <summary>
    /// Base of the property edit controls: draws a caption on the left and lays out the value
    /// control(s) of the subclass in the area to the right of it. Value holds the edited value;
    /// a change made in the value control raises ValueChanged and marks the control Touched.
    /// </summary>
    public abstract partial class EditControlBase : UserControl
    {
        public enum CaptionWidthModes
        {
            Absolute,
            Percentage
        }

        protected object _value;
        protected bool handleUIEvents = true;
        protected bool useReadOnlyOverlayLabel = false;

        private string caption = "";
        private ContentAlignment captionAlign = ContentAlignment.MiddleLeft;
        private Color captionColor = SystemColors.ControlText;
        private Font captionFont;
        private bool captionVisible = true;
        private int captionWidth = 150;
        private CaptionWidthModes captionWidthMode = CaptionWidthModes.Absolute;
        private bool readOnly = false;
        private bool displayOnly = false;
        private Color displayOnlyBackGroundColor = SystemColors.Control;
        private Control valueControl;
        private Rectangle captionArea;
        private int updateCount = 0;
        private Label readOnlyLabel;

        public event EventHandler ValueChanged;

        protected EditControlBase()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        #region Caption

        [Localizable(true)]
        public string Caption
        {
            get { return caption; }
            set { caption = value ?? ""; Invalidate(); }
        }

        public ContentAlignment CaptionAlign
        {
            get { return captionAlign; }
            set { captionAlign = value; Invalidate(); }
        }

        public bool CaptionClickEnabled { get; set; }

        public Color CaptionColor
        {
            get { return captionColor; }
            set { captionColor = value; Invalidate(); }
        }

        public Font CaptionFont
        {
            get { return captionFont ?? Font; }
            set { captionFont = value; Invalidate(); }
        }

        public bool CaptionVisible
        {
            get { return captionVisible; }
            set { captionVisible = value; PerformLayoutChildControls(); }
        }

        /// <summary>
        /// Pixels in Absolute mode, percent of the control width in Percentage mode.
        /// </summary>
        public int CaptionWidth
        {
            get { return captionWidth; }
            set { captionWidth = Math.Max(0, value); PerformLayoutChildControls(); }
        }

        public CaptionWidthModes CaptionWidthMode
        {
            get { return captionWidthMode; }
            set { captionWidthMode = value; PerformLayoutChildControls(); }
        }

        #endregion

        #region State

        public virtual bool ReadOnly
        {
            get { return readOnly || displayOnly; }
            set
            {
                readOnly = value;
                PerformLayoutChildControls();
                ShowReadOnlyText();
            }
        }

        /// <summary>
        /// Shows the value without letting it be edited, on DisplayOnlyBackGroundColor; the
        /// editor never writes a display-only control back.
        /// </summary>
        public bool DisplayOnly
        {
            get { return displayOnly; }
            set
            {
                displayOnly = value;
                PerformLayoutChildControls();
                ShowReadOnlyText();
            }
        }

        public Color DisplayOnlyBackGroundColor
        {
            get { return displayOnlyBackGroundColor; }
            set { displayOnlyBackGroundColor = value; PerformLayoutChildControls(); }
        }

        protected Color ReadOnlyBackGroundColor
        {
            get { return displayOnly ? displayOnlyBackGroundColor : SystemColors.Control; }
        }

        /// <summary>
        /// Set when the value was changed in the value control since it was last set.
        /// </summary>
        public bool Touched { get; set; }

        public virtual object Value
        {
            get { return _value; }
            set
            {
                bool changed = !Equals(_value, value);
                _value = value;
                bool old = handleUIEvents;
                handleUIEvents = false;
                SetValueControlUIValue();
                handleUIEvents = old;
                if (changed) OnValueChanged();
            }
        }

        #endregion

        #region Value control

        public Control ValueControl
        {
            get { return valueControl; }
            protected set { valueControl = value; PerformLayoutChildControls(); }
        }

        /// <summary>
        /// The area right of the caption, inside the padding.
        /// </summary>
        protected Rectangle ValueControlsArea
        {
            get
            {
                Rectangle client = ClientRectangle;
                int left = Padding.Left + (captionVisible ? captionArea.Width : 0);
                return new Rectangle(left, Padding.Top,
                    Math.Max(0, client.Width - left - Padding.Right),
                    Math.Max(0, client.Height - Padding.Top - Padding.Bottom));
            }
        }

        /// <summary>
        /// Shows the current _value in the value control. Subclasses override it and call the
        /// base first.
        /// </summary>
        protected virtual void SetValueControlUIValue()
        {
        }

        /// <summary>
        /// Places the value control(s) of the subclass in the given area.
        /// </summary>
        protected virtual void LayoutChildControls(Rectangle area)
        {
            if (valueControl == null) return;
            valueControl.Location = area.Location;
            valueControl.Size = new Size(area.Width, valueControl.Height);
            valueControl.Enabled = true;
            valueControl.BackColor = ReadOnly ? ReadOnlyBackGroundColor : SystemColors.Window;
        }

        /// <summary>
        /// Empties the value control's choices.
        /// </summary>
        public virtual void Clear()
        {
        }

        /// <summary>
        /// Called by a subclass when the user changed the value control: takes the value, marks
        /// the control touched and raises ValueChanged. Ignored while UI events are off.
        /// </summary>
        protected void HandleValueControlUIValueChanged(object value)
        {
            if (!handleUIEvents) return;
            if (Equals(_value, value)) return;
            _value = value;
            Touched = true;
            OnValueChanged();
        }

        protected virtual void OnValueChanged()
        {
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Read-only overlay

        /// <summary>
        /// Subclasses that use the overlay label give it the text of the current value here.
        /// </summary>
        protected virtual void ShowReadOnlyText()
        {
            if (!useReadOnlyOverlayLabel) return;
            SetReadOnlyText(valueControl?.Text ?? "");
        }

        /// <summary>
        /// Shows the text on a label over the value control while read-only (when the subclass
        /// uses the overlay label), so the value stays readable where a disabled control greys it.
        /// </summary>
        protected void SetReadOnlyText(string text)
        {
            if (!useReadOnlyOverlayLabel || valueControl == null) return;
            if (!ReadOnly)
            {
                if (readOnlyLabel != null) readOnlyLabel.Visible = false;
                return;
            }
            if (readOnlyLabel == null)
            {
                readOnlyLabel = new Label { AutoSize = false, TextAlign = ContentAlignment.MiddleLeft, AutoEllipsis = true };
                Controls.Add(readOnlyLabel);
            }
            readOnlyLabel.Text = text ?? "";
            readOnlyLabel.BackColor = ReadOnlyBackGroundColor;
            readOnlyLabel.Bounds = valueControl.Bounds;
            readOnlyLabel.Visible = true;
            readOnlyLabel.BringToFront();
        }

        #endregion

        #region Layout

        protected void BeginUpdate()
        {
            updateCount++;
        }

        protected void EndUpdate()
        {
            if (updateCount > 0) updateCount--;
            if (updateCount == 0) PerformLayoutChildControls();
        }

        protected void PerformLayoutChildControls()
        {
            if (updateCount > 0) return;
            LayoutCaption(false);
            LayoutChildControls(ValueControlsArea);
            if (readOnlyLabel != null && readOnlyLabel.Visible && valueControl != null)
                readOnlyLabel.Bounds = valueControl.Bounds;
            Invalidate();
        }

        /// <summary>
        /// Works out the caption rectangle from the width mode; with invalidate the caption is
        /// redrawn.
        /// </summary>
        protected void LayoutCaption(bool invalidate)
        {
            int width = 0;
            if (captionVisible)
            {
                width = captionWidthMode == CaptionWidthModes.Absolute
                    ? captionWidth
                    : (ClientRectangle.Width - Padding.Horizontal) * captionWidth / 100;
            }
            captionArea = new Rectangle(Padding.Left, Padding.Top, width,
                Math.Max(0, ClientRectangle.Height - Padding.Vertical));
            if (invalidate) Invalidate(captionArea);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            PerformLayoutChildControls();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!captionVisible || captionArea.Width <= 0 || string.IsNullOrEmpty(caption)) return;
            TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.WordBreak;
            switch (captionAlign)
            {
                case ContentAlignment.TopLeft: flags |= TextFormatFlags.Top | TextFormatFlags.Left; break;
                case ContentAlignment.TopCenter: flags |= TextFormatFlags.Top | TextFormatFlags.HorizontalCenter; break;
                case ContentAlignment.TopRight: flags |= TextFormatFlags.Top | TextFormatFlags.Right; break;
                case ContentAlignment.MiddleCenter: flags |= TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter; break;
                case ContentAlignment.MiddleRight: flags |= TextFormatFlags.VerticalCenter | TextFormatFlags.Right; break;
                case ContentAlignment.BottomLeft: flags |= TextFormatFlags.Bottom | TextFormatFlags.Left; break;
                case ContentAlignment.BottomCenter: flags |= TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter; break;
                case ContentAlignment.BottomRight: flags |= TextFormatFlags.Bottom | TextFormatFlags.Right; break;
                default: flags |= TextFormatFlags.VerticalCenter | TextFormatFlags.Left; break;
            }
            // A multi-line control keeps its caption on the first line.
            Rectangle r = captionArea;
            if (valueControl != null && r.Height > 2 * CaptionFont.Height)
                r.Height = Math.Max(CaptionFont.Height + 4, valueControl.Top + 20 - r.Top);
            TextRenderer.DrawText(e.Graphics, caption, CaptionFont, r, Enabled ? captionColor : SystemColors.GrayText, flags);
        }

        #endregion
    }
}
