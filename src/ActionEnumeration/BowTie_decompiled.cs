/*
 * Draws a horizontal bar that splits at its centre, with a negative share growing left and a
 * positive share growing right, for one question's answer profile. It can draw onto a given
 * Graphics or into a new bitmap. A range filter panel pairs a clear button with a two-colour range
 * slider spanning -1 to 1, and raises one SelectionChanged event for slider moves and resets. For
 * the bar, SetProfileData must run before Draw, because Draw reads only the values copied there.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
	public sealed class AnswerProfileBar
	{
		/// <summary>
		/// Both bar colours come in through the constructor and never change afterwards; the
		/// neutral marker also uses them.
		/// </summary>
		private Color negativeColor;

		private Color positiveColor;

		private const int BorderWidth = 1;

		private const int InnerMargin = 1;

		private const int VerticalPadding = 2;

		/// <summary>
		/// N from the last profile data; zero makes Draw show the no-data text instead of bars.
		/// </summary>
		private int responseCount;

		private float positiveValue;

		private float negativeValue;

		/// <summary>
		/// Setting this clamps the size, so it can end up larger than the value assigned.
		/// </summary>
		private SizeF barSize = new Size(100, 24);

		private IQuestionAnswerProfileData profileData = null;

		private bool isAggregated = false;

		private bool highlighted = false;

		public AnswerProfileBar(Color positiveColor, Color negativeColor)
		{
			this.FontNoData = new Font(AnswerProfileBar.NoDataFontFamily, 7f, FontStyle.Regular);
			this.BarHeight = 9;
			this.positiveColor = positiveColor;
			this.negativeColor = negativeColor;
		}

		public int BarHeight { get; set; }

		public Font FontNoData { get; set; }

		public static string NoDataText
		{
			get
			{
				return "N/A";
			}
		}

		public SizeF BarSize
		{
			get
			{
				return this.barSize;
			}
			set
			{
				// The minimum height is BarHeight plus 2, which is 11 with the default BarHeight
				// of 9, and the minimum width is 10. For example, assigning 5 x 5 stores 10 x 11.
				if (this.barSize != value)
				{
					this.barSize = value;
					int minHeight = 2 + this.BarHeight;
					if (this.barSize.Height < (float)minHeight)
					{
						this.barSize.Height = (float)minHeight;
					}
					int minWidth = 10;
					if (this.barSize.Width < (float)minWidth)
					{
						this.barSize.Width = (float)minWidth;
					}
				}
			}
		}

		/// <summary>
		/// Copies the values it needs right away, so later changes to the data object show only
		/// after another call. An AggregatedQuestionAnswerProfileData instance turns on the
		/// aggregated style, which darkens both fills in Draw.
		/// </summary>
		public void SetProfileData(IQuestionAnswerProfileData data)
		{
			this.profileData = data;
			this.isAggregated = this.profileData is AggregatedQuestionAnswerProfileData;
			this.positiveValue = this.profileData.PnBarGraphPositiveValue;
			this.negativeValue = this.profileData.PnBarGraphNegativeValue;
			this.responseCount = this.profileData.N;
		}

		public bool Highlighted
		{
			get
			{
				return this.highlighted;
			}
			set
			{
				if (this.highlighted != value)
				{
					this.highlighted = value;
				}
			}
		}

		private void FillBar(Graphics graphics, PointF location, SizeF size, Color color)
		{
			RectangleF rect = new RectangleF(location, size);
			using (SolidBrush solidBrush = new SolidBrush(color))
			{
				graphics.FillRectangle(solidBrush, rect);
			}
		}

		/// <summary>
		/// Because BarSize is clamped, the bar geometry can extend past small bounds, while the
		/// text and the centre point still use bounds. Example with bounds 0,0,100,24 and BarHeight
		/// 9: innerWidth is 98, barTop is 7.5, and the outline rectangle is 98 x 9 at (1, 8).
		/// </summary>
		public void Draw(Graphics graphics, RectangleF bounds)
		{
			this.BarSize = bounds.Size;
			PointF location = bounds.Location;
			float x = location.X;
			float y = location.Y;
			float innerWidth = this.BarSize.Width - 2f;
			Rectangle barRectangle = default(Rectangle);
			float barHeight = (float)this.BarHeight;
			float barLeft = x + 1f;
			float barTop = y + (this.BarSize.Height - barHeight) / 2f;
			float barWidth = innerWidth;
			barRectangle.Location = new Point((int)Math.Round((double)barLeft), (int)Math.Round((double)barTop));
			barRectangle.Size = new Size((int)Math.Round((double)barWidth), (int)Math.Round((double)barHeight));
			GraphicsHelpers.DrawSelectableRectangle(graphics, barRectangle, this.isAggregated);
			bool noResponses = this.responseCount == 0;
			if (noResponses)
			{
				Size textSize = GraphicsHelpers.MeasureTextSize(graphics, AnswerProfileBar.NoDataText, this.FontNoData);
				StringFormat stringFormat = new StringFormat
				{
					Alignment = StringAlignment.Center,
					Trimming = StringTrimming.EllipsisCharacter
				};
				stringFormat.FormatFlags |= StringFormatFlags.NoWrap;
				float textLeft;
				float textTop;
				float textWidth;
				float textHeight;
				// The text box shrinks to fit the bounds; the NoWrap flag and ellipsis trimming
				// then cut the text rather than let it overflow.
				if (textSize.Height > bounds.Height)
				{
					textHeight = bounds.Height;
					textTop = y;
				}
				else
				{
					textHeight = textSize.Height;
					textTop = y + (bounds.Height - textHeight) / 2f;
				}
				if (textSize.Width > innerWidth)
				{
					textWidth = innerWidth;
					textLeft = x;
				}
				else
				{
					textWidth = textSize.Width;
					textLeft = x + (bounds.Width - textWidth) / 2f;
				}
				RectangleF layoutRectangle = new RectangleF(textLeft, textTop, textWidth, textHeight);
				graphics.DrawString(AnswerProfileBar.NoDataText, this.FontNoData, AnswerProfileBar.NoDataBrush, layoutRectangle, stringFormat);
			}
			else
			{
				// Each side can reach half the inner width less a 2-pixel centre gap. With
				// barWidth 98, halfWidth is 48. A negativeValue of -0.5 gives a 24-wide fill from
				// x+25 to x+49, and a positiveValue of 0.25 gives a 12-wide fill starting at x+51.
				float halfWidth = (barWidth - 2f) / 2f;
				float centerX = x + bounds.Width / 2f;
				float centerY = y + bounds.Height / 2f;
				// Math.Abs accepts the negative value with either sign, while the positive value
				// is used as given. A negative positiveValue therefore gives a width at or below
				// zero, and the check below skips it.
				float negativeWidth = halfWidth * Math.Abs(this.negativeValue);
				float positiveWidth = halfWidth * this.positiveValue;
				PointF negativeLocation = new PointF(centerX - negativeWidth - 1f, barTop);
				SizeF negativeSize = new SizeF(negativeWidth, barHeight);
				Color negativeFill = this.negativeColor;
				if (this.isAggregated)
				{
					negativeFill = ColorExtensions.AdjustBrightness(negativeFill, -0.6f);
				}
				if (negativeSize.Width > 0f)
				{
					this.FillBar(graphics, negativeLocation, negativeSize, negativeFill);
				}
				PointF positiveLocation = new PointF(centerX + 1f, barTop);
				SizeF positiveSize = new SizeF(positiveWidth, barHeight);
				Color positiveFill = this.positiveColor;
				if (this.isAggregated)
				{
					positiveFill = ColorExtensions.AdjustBrightness(positiveFill, -0.6f);
				}
				if (positiveSize.Width > 0f)
				{
					this.FillBar(graphics, positiveLocation, positiveSize, positiveFill);
				}
				// The marker appears only when both widths are exactly zero, so a non-empty
				// profile with no lean still shows something.
				if (positiveWidth == 0f && negativeWidth == 0f)
				{
					this.DrawNeutralMarker(graphics, new PointF(centerX, centerY), barHeight);
				}
			}
			// The overlay covers the full bounds, drawn after everything else.
			if (this.Highlighted)
			{
				graphics.FillRectangle(GraphicsHelpers.OverlayBrush, bounds);
			}
		}

		/// <summary>
		/// Draws two chevrons back to back, each 2 px from the centre. The positive-coloured one
		/// points left with its arms reaching right, and the negative-coloured one mirrors it. With
		/// a bar height of 9, each arm rises or falls 3.5 px over 5 px.
		/// </summary>
		private void DrawNeutralMarker(Graphics graphics, PointF center, float height)
		{
			height -= 2f;
			PointF origin = new PointF(center.X, center.Y + 0.5f);
			float armLength = 5f;
			float halfHeight = height / 2f;
			using (Pen pen = new Pen(this.positiveColor, 2f))
			{
				float left = origin.X + 1f;
				float top = origin.Y;
				pen.EndCap = LineCap.Round;
				pen.StartCap = LineCap.Round;
				graphics.DrawLine(pen, left, top, left + armLength, top - halfHeight);
				graphics.DrawLine(pen, left, top, left + armLength, top + halfHeight);
			}
			using (Pen pen2 = new Pen(this.negativeColor, 2f))
			{
				float right = origin.X - 1f;
				float top2 = origin.Y;
				pen2.EndCap = LineCap.Round;
				pen2.StartCap = LineCap.Round;
				graphics.DrawLine(pen2, right, top2, right - armLength, top2 - halfHeight);
				graphics.DrawLine(pen2, right, top2, right - armLength, top2 + halfHeight);
			}
		}

		/// <summary>
		/// The caller owns the returned bitmap. Its size rounds each dimension up, so bounds of
		/// 10.2 x 23.5 give an 11 x 24 image. The translation maps the corner of the bounds to
		/// pixel (0, 0).
		/// </summary>
		public Image RenderToImage(RectangleF bounds)
		{
			Bitmap bitmap = new Bitmap((int)Math.Ceiling((double)bounds.Width), (int)Math.Ceiling((double)bounds.Height), PixelFormat.Format32bppArgb);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.Clear(AnswerProfileBar.BackgroundColor);
				graphics.TranslateTransform(-bounds.X, -bounds.Y);
				this.Draw(graphics, bounds);
			}
			return bitmap;
		}

		private static readonly Color NoDataColor = Color.Gray;

		private static readonly Brush NoDataBrush = new SolidBrush(AnswerProfileBar.NoDataColor);

		private static readonly FontFamily NoDataFontFamily = new FontFamily(StringTable.GetResourceString(288877));

		private static readonly Color BackgroundColor = Color.White;
	}

	public sealed class RangeFilterPanel : UserControl
	{
		private Tordaza.Windows.Forms.HorizontalRangeSliderControl rangeSlider;

		private Button clearButton;

		private ToolTip toolTip;

		/// <summary>
		/// Set false while ResetRange runs, so the slider's own change notifications during a reset
		/// don't reach subscribers.
		/// </summary>
		private bool raiseEvents = true;

		/// <summary>
		/// A value of -1 means no override; SetSliderBounds sets these and ClearSliderBounds resets
		/// them.
		/// </summary>
		private int sliderLeft = -1;

		private int sliderWidth = -1;

		private System.ComponentModel.IContainer components = null;

		public RangeFilterPanel()
		{
			this.InitializeComponent();
			this.ApplyRangeColors();
			this.LayoutControls();
			this.UpdateClearButtonVisibility();
			// These replace the 0 to 1 range set in InitializeComponent, so the slider spans
			// negative to positive answers.
			this.rangeSlider.MinimumValue = (float)(-1);
			this.rangeSlider.MaximumValue = (float)1;
			this.rangeSlider.SelectionChanged += new EventHandler(this.OnSliderSelectionChanged);
			this.rangeSlider.EndSlide += new EventHandler(this.OnSliderEndSlide);
			this.SetToolTips();
			this.UpdateDpiImages(this.GetDeviceDpi(), this.GetDeviceDpi());
		}

		protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
		{
			base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
			this.UpdateDpiImages(deviceDpiOld, deviceDpiNew);
		}

		private void UpdateDpiImages(int deviceDpiOld, int deviceDpiNew)
		{
			this.clearButton.UpdateOptionalImageFromSvg(16);
		}

		/// <summary>
		/// Subscribers get the event both while dragging and when the drag ends; IsSliding lets
		/// them tell the two apart.
		/// </summary>
		private void OnSliderEndSlide(object sender, EventArgs e)
		{
			this.RaiseSelectionChanged();
		}

		private void OnSliderSelectionChanged(object sender, EventArgs e)
		{
			this.UpdateClearButtonVisibility();
			this.RaiseSelectionChanged();
		}

		public event EventHandler SelectionChanged;

		private void RaiseSelectionChanged()
		{
			if (this.raiseEvents)
			{
				EventHandler eventHandler = this.SelectionChanged;
				if (eventHandler != null)
				{
					eventHandler(this, new EventArgs());
				}
			}
		}

		public float SelectedMinimum
		{
			get
			{
				return this.rangeSlider.SelectedRangeMinimum;
			}
			set
			{
				this.rangeSlider.SelectedRangeMinimum = value;
			}
		}

		public float SelectedMaximum
		{
			get
			{
				return this.rangeSlider.SelectedRangeMaximum;
			}
			set
			{
				this.rangeSlider.SelectedRangeMaximum = value;
			}
		}

		/// <summary>
		/// Colours come from global configuration and are applied again each time the panel gains
		/// focus, so a change in configuration shows on the next Enter.
		/// </summary>
		private void ApplyRangeColors()
		{
			this.rangeSlider.SetTwoSelectedRangeColorsWithSplit(Config.Inst.QnnNegativeColor, Config.Inst.QnnPositiveColor);
		}

		private void UpdateClearButtonVisibility()
		{
			this.clearButton.Visible = this.ShouldShowClearButton();
		}

		private bool ShouldShowClearButton()
		{
			return this.IsRangeFiltered;
		}

		/// <summary>
		/// Compares floats exactly, so any selection not equal to the full range counts as
		/// filtered.
		/// </summary>
		public bool IsRangeFiltered
		{
			get
			{
				if (this.rangeSlider.SelectedRangeMaximum != this.rangeSlider.MaximumValue)
				{
					return true;
				}
				if (this.rangeSlider.SelectedRangeMinimum != this.rangeSlider.MinimumValue)
				{
					return true;
				}
				return false;
			}
		}

		public bool IsSliding
		{
			get
			{
				return this.rangeSlider.IsSliding;
			}
		}

		private void RangeFilterPanel_SizeChanged(object sender, EventArgs e)
		{
			this.LayoutControls();
		}

		/// <summary>
		/// Skips layout entirely when half the width is below 20 px at 96 DPI, scaled to the
		/// current DPI. The clear button sits at the left, centred vertically. The slider starts 2
		/// px after the button unless sliderLeft lies further right but no closer than 6 px to the
		/// right edge. Example: Width 300, button 24, SetSliderBounds(100, 150) gives left 100 and
		/// width 150, as 150 fits in the 200 px left.
		/// </summary>
		private void LayoutControls()
		{
			int halfWidth = (int)Math.Floor((double)((float)this.Width / 2f));
			int minimumHalfWidth = Tordaza.Windows.Forms.DpiControlExtensions.From96Dpi(this, 20);
			if (halfWidth >= minimumHalfWidth)
			{
				float top = (float)(this.Height - this.clearButton.Height) / 2f;
				this.clearButton.Location = new Point(0, (int)Math.Round((double)top));
				top = (float)(this.Height - this.rangeSlider.Height) / 2f;
				int left = this.clearButton.Width + 2;
				if (this.sliderLeft > left)
				{
					if (this.sliderLeft <= this.Width - 6)
					{
						left = this.sliderLeft;
					}
				}
				int availableWidth = this.Width - left;
				bool tooNarrow = availableWidth < 0;
				if (!tooNarrow)
				{
					int width = availableWidth;
					if (this.sliderWidth > 0 && this.sliderWidth <= width)
					{
						width = this.sliderWidth;
					}
					Size size = new Size(width, this.rangeSlider.Height);
					int y = (int)Math.Round((double)top);
					Point location = new Point(left, y);
					this.rangeSlider.Location = location;
					this.rangeSlider.Size = size;
				}
			}
		}

		private void RangeFilterPanel_Enter(object sender, EventArgs e)
		{
			this.ApplyRangeColors();
		}

		private void ClearButton_Click(object sender, EventArgs e)
		{
			this.ResetRange();
		}

		/// <summary>
		/// The slider reset runs with events suppressed, then exactly one SelectionChanged follows,
		/// even if the range was already full.
		/// </summary>
		public void ResetRange()
		{
			this.raiseEvents = false;
			this.rangeSlider.ResetSelectedRange();
			this.raiseEvents = true;
			this.RaiseSelectionChanged();
		}

		public void SetSliderBounds(int left, int width)
		{
			this.sliderLeft = left;
			this.sliderWidth = width;
			this.LayoutControls();
		}

		public void ClearSliderBounds()
		{
			this.SetSliderBounds(-1, -1);
		}

		private void SetToolTips()
		{
			this.toolTip.SetToolTip(this.clearButton, LocalizedStrings2.QuestionResultRangeFilterControl_TurnOffRangeFiltering);
			this.toolTip.SetToolTip(this.rangeSlider, LocalizedStrings2.QuestionResultRangeFilterControl_RangeFilter);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The range and colours set here are overridden by the constructor afterwards.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(RangeFilterPanel));
			this.rangeSlider = new Tordaza.Windows.Forms.HorizontalRangeSliderControl();
			this.clearButton = new Button();
			this.toolTip = new ToolTip(this.components);
			base.SuspendLayout();
			this.rangeSlider.ArrowKeyDivisions = 50;
			this.rangeSlider.IsSliding = false;
			componentResourceManager.ApplyResources(this.rangeSlider, "qnnRangeSliderControl");
			this.rangeSlider.MaximumValue = 1f;
			this.rangeSlider.MinimumValue = 0f;
			this.rangeSlider.Name = "qnnRangeSliderControl";
			this.rangeSlider.SelectedRangeColor = Color.Blue;
			this.rangeSlider.SelectedRangeLeftCornerRounded = false;
			this.rangeSlider.SelectedRangeMaximum = 1f;
			this.rangeSlider.SelectedRangeMinimum = 0f;
			this.rangeSlider.SelectedRangeRightCornerRounded = false;
			this.rangeSlider.Tag = "";
			this.clearButton.FlatAppearance.BorderColor = SystemColors.Control;
			this.clearButton.FlatAppearance.BorderSize = 0;
			this.clearButton.FlatAppearance.MouseDownBackColor = SystemColors.Control;
			this.clearButton.FlatAppearance.MouseOverBackColor = SystemColors.GradientInactiveCaption;
			componentResourceManager.ApplyResources(this.clearButton, "clearButton");
			this.clearButton.Name = "clearButton";
			this.clearButton.Tag = "unneutered";
			this.clearButton.Click += new EventHandler(this.ClearButton_Click);
			this.AutoScaleMode = AutoScaleMode.Inherit;
			this.Controls.Add(this.clearButton);
			this.Controls.Add(this.rangeSlider);
			this.Name = "RangeFilterControl";
			componentResourceManager.ApplyResources(this, "$this");
			this.SizeChanged += new EventHandler(this.RangeFilterPanel_SizeChanged);
			this.Enter += new EventHandler(this.RangeFilterPanel_Enter);
			base.ResumeLayout(false);
		}
	}
}
